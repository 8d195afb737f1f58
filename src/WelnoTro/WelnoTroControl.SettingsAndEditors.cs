/*
 * Handles settings and inline editors for the monitor control. Column widths are read from and
 * written to a per-user registry key. Module nodes are pruned from a project tree when neither
 * their own view file nor a matching template exists. Pin XML nodes are classified by name and
 * looked up by type and index. The mask and new-value editors commit when they lose focus, and
 * pressing Return moves focus away to trigger that commit, after which the view is refreshed at
 * once. Snapshots can be dragged out of the list, copied to the clipboard and pasted back, and
 * disposal releases the control's resources before the base class.
 */
using Microsoft.Win32;
using MT_cs;
using MT_vc;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Text;
using System.Text.RegularExpressions;
using System.Runtime.ExceptionServices;
using MT_um;
using WelnoTro.Properties;

namespace WelnoTro
{
    public partial class WelnoTroControl : MT_vc.RightControl
    {
        // classes
        private delegate WelnoTroControl _delMon();
        private delegate TreeNode _delTreeNode();
        private delegate ArrayList _delsetInputsNode();

        // get column width from property list, if not valid, return default value
        private Int32 GetColWidth(String ColName, Int32 DefaultValue)
        {
            Int32 returnValue;
            RegistryKey regkey = (Registry.CurrentUser).OpenSubKey(@"Software\Norvevel\MTM\5.0\Windows", true);
            returnValue = DefaultValue;
            try
            {
                // A missing key leaves regkey null, and a missing or non-integer value fails the
                // cast; either way the exception is swallowed and the DefaultValue assigned just
                // above is returned.
                returnValue = (Int32)regkey.GetValue(ColName);
            }
            catch (Exception)
            { }

            // OpenSubKey returns null when the key does not exist, so the handle is closed only if
            // one was actually opened.
            if (regkey != null)
                regkey.Close(); // close the handle
            return returnValue;
        }

        // set column width property in property list
        private void SetColWidth(String ColName, Int32 Width)
        {
            RegistryKey regkey = (Registry.CurrentUser).OpenSubKey(@"Software\Norvevel\MTM\5.0\Windows", true);
            // Writing an Int32 stores an integer value, which is the type GetColWidth casts back
            // to.
            regkey.SetValue(ColName, Width);
            regkey.Close(); // close the handle
        }

        public override void ExtTreeViewAfterCheck(Object sender, TreeViewEventArgs e)
        {
        }

        /// <summary>
        /// Recurses down to the leaves and collects only leaf nodes tagged as modules; a node with
        /// children is never collected itself, even if it is a module. Removal is left to the
        /// caller, so no Nodes collection changes while it is being enumerated.
        /// </summary>
        private void CheckAndRemoveNonMonitorableModules(TreeNode Node, List<TreeNode> NodesToRemove)
        {
            if (Node.Nodes.Count > 0)
            {
                foreach (TreeNode Subnode in Node.Nodes)
                {
                    CheckAndRemoveNonMonitorableModules(Subnode, NodesToRemove);
                }
                return;
            }

            MtcTag Tag = Node.Tag as MtcTag;
            if (Tag != null)
            {
                if (Tag.type == MtcType.MTC_MOD)
                {
                    NodesToRemove.Add(Node);
                }
            }
        }

        public void RemoveNonMonitorableModules(TreeView ProjectTree)
        {
            // Candidates are gathered first and removed afterwards, which keeps the foreach loops
            // over Nodes valid.
            List<TreeNode> NodesToRemove = new List<TreeNode>();

            foreach (TreeNode Node in ProjectTree.Nodes)
            {
                CheckAndRemoveNonMonitorableModules(Node, NodesToRemove);
            }

            string FileName = null;
            foreach (TreeNode NodeToRemove in NodesToRemove)
            {
                MtcTag PrjTag = NodeToRemove.Tag as MtcTag;
                MtcXml Xml = MtcXml.GetMtcXml(NodeToRemove);

                if (Xml != null)
                {
                    XmlDocument Doc = Xml.DocTag;
                    if (Doc != null)
                    {
                        if (Doc.DocumentElement == null)
                        {
                            Xml.GetFileName();
                        }
                        // Each module is checked against its own file name.
                        FileName = Xml.FileName;

                        // A module is kept whenever a file with the same name and a .mtv extension
                        // exists beside its own file; only otherwise are templates searched.
                        string MtvFileName = Path.ChangeExtension(FileName, ".mtv");
                        if (!File.Exists(MtvFileName))
                        {
                            XmlNode ProjConfigNode = PrjTag.PrjTag;
                            if (ProjConfigNode != null)
                            {
                                // Templates are looked up in TemplateDir under the name type + "."
                                // + ver + ".mtv", read from the project configuration node's
                                // attributes.
                                string checkVersion = "." + PrjTag.PrjTag.Attributes["ver"].Value;
                                string checkTemplatePath = Path.Combine(TemplateDir, PrjTag.PrjTag.Attributes["type"].Value + checkVersion + ".mtv");

                                if (!File.Exists(checkTemplatePath))
                                {
                                    bool templateFound = false;
                                    // Trailing version parts are dropped one at a time. With type
                                    // X and ver 2.1.3 the search tries X.2.1.3.mtv, then
                                    // X.2.1.mtv, X.2.mtv and finally X.mtv once checkVersion has
                                    // shrunk to an empty string; the loop then ends because no dot
                                    // remains.
                                    while (checkVersion.Contains("."))
                                    {
                                        checkVersion = checkVersion.Remove(checkVersion.LastIndexOf("."));
                                        checkTemplatePath = Path.Combine(TemplateDir, PrjTag.PrjTag.Attributes["type"].Value + checkVersion + ".mtv");
                                        if (File.Exists(checkTemplatePath))
                                        {
                                            templateFound = true;
                                            break;
                                        }
                                    }

                                    // The node is removed only when no version prefix and no bare
                                    // type template is found.
                                    if (!templateFound)
                                    {
                                        NodeToRemove.Remove();
                                    }
                                }
                            }
                            else
                            {
                                // A module without a project configuration node has no type or
                                // version to match a template against, so it is removed.
                                NodeToRemove.Remove();
                            }
                        }
                    }
                }
            }
        }

        private PINNODETYPE GetPinType(string xPath)
        {
            MtcTag Tag;

            // Resolves xPath against the root of the selected node's document. No current node, a
            // tag that is not an MtcTag, or no matching node each give NONE.
            if (CurrentNode != null)
            {
                Tag = CurrentNode.Tag as MtcTag;
            }
            else
            {
                Tag = null;
            }

            if (Tag != null)
            {
                XmlNode Node = Tag.DocTag.DocumentElement.SelectSingleNode(xPath);
                if (Node == null)
                {
                    return PINNODETYPE.NONE;
                }
                else
                {
                    return GetPinXmlNodeType(Node);
                }
            }

            return PINNODETYPE.NONE;
        }

        private CMTcPinXmlNodeItem SearchForPinXmlNodeItem(PINNODETYPE ConfigPinType, PINNODETYPE PinType, Int32 Index)
        {
            int i;

            // Linear search that stops at the first entry whose name-derived direction, XML pin
            // type and index all match; if the loop runs to the end, null is returned.
            for (i = 0; i < MTcPinNodesList.Count; i++)
            {
                PINNODETYPE curNodePinType = PINNODETYPE.NONE;

                // Names are classified by exact pattern. PIN_0 or ARM is an input. PIN_1, or PIN_Q
                // followed by digits such as PIN_Q12, is an output. Any other name ending in 2,
                // such as PIN_12, is a parameter. Anything else, such as PIN_Q, stays NONE and
                // matches only a NONE request.
                if (Regex.IsMatch(MTcPinNodesList[i].Node.Name, "^PIN_0$") || MTcPinNodesList[i].Node.Name == "ARM")
                {
                    curNodePinType = PINNODETYPE.INPUT;
                }
                else
                {
                    if (Regex.IsMatch(MTcPinNodesList[i].Node.Name, "^PIN_1$") || Regex.IsMatch(MTcPinNodesList[i].Node.Name, "^PIN_Q\\d+$"))
                    {
                        curNodePinType = PINNODETYPE.OUTPUT;
                    }
                    else
                    {
                        if (MTcPinNodesList[i].Node.Name.EndsWith("2"))
                        {
                            curNodePinType = PINNODETYPE.PARAMETER;
                        }
                    }
                }

                if (GetPinXmlNodeType(MTcPinNodesList[i].Node) == ConfigPinType && MTcPinNodesList[i].Index == Index && PinType == curNodePinType)
                {
                    break;
                }
            }

            if (i < MTcPinNodesList.Count)
            {
                return MTcPinNodesList[i];
            }

            return null;
        }

        private void RightListView_MouseLeave(Object sender, EventArgs e)
        {
            // A value of -1 marks no recorded start position, so leaving the list starts a drag
            // only after a press was recorded.
            if (ListViewDragDropStartingPos.X != -1 && ListViewDragDropStartingPos.X != -1)
            {
                if (MonTreeView.SelectedNode != null)
                {
                    // Dragging is offered only for views under the snapshots node, and only for a
                    // single selected item while an item lies under the recorded start point.
                    if (MonTreeView.SelectedNode.Parent == monDataContainer.SnapshotsNode)
                    {
                        if (RightListView.GetItemAt(ListViewDragDropStartingPos.X, ListViewDragDropStartingPos.Y) != null)
                        {
                            if (RightListView.SelectedItems.Count == 1)
                            {
                                ListViewItem listItem = RightListView.SelectedItems[0];
                                RightListView.DoDragDrop(listItem, DragDropEffects.Move);
                            }
                        }
                    }
                }
            }
        }

        private void uiMaskTextEdit_Leave(Object sender, EventArgs e)
        {
            CSnapshotItem SnapshotItem = uiMaskComboBox.Tag as CSnapshotItem;

            try
            {
                // The parsed result is discarded, so this call only validates the text; if it
                // throws, nothing is saved and the message and stack trace are logged.
                _parseUserValue(uiMaskComboBox.Text);

                SnapshotItem.MaskString = uiMaskComboBox.Text;
                Mon_Utils.SaveMaskToXml(SnapshotItem.Node, uiMaskComboBox.Text);
                // The mask goes to the item, then into its XML node, and then the container is
                // persisted before the refresh.
                monDataContainer.Save();
                // Setting the flag and then calling the tick handler directly makes the refresh
                // happen now rather than on the next timer tick.
                RefreshViewRequest = true;
                this.RefreshViewTimer_Tick(null, null);
            }
            catch (Exception ex)
            {
                log(ex.Message);
                log(ex.StackTrace);
            }

            // The editor is hidden whether or not the commit succeeded.
            uiMaskComboBox.Visible = false;
        }

        private void uiMaskTextEdit_KeyUp(Object sender, KeyEventArgs e)
        {
            // Return moves focus to the list, which fires Leave on the editor and so commits the
            // edit.
            if (e.KeyCode == Keys.Return)
            {
                RightListView.Focus();
            }
        }

        private void uiSnapshotNewValueTextEdit_KeyUp(Object sender, KeyEventArgs e)
        {
            // Same as the mask editor: Return commits the value through the Leave handler.
            if (e.KeyCode == Keys.Return)
            {
                RightListView.Focus();
            }
        }

        private void uiSnapshotNewValueTextEdit_Leave(Object sender, EventArgs e)
        {
            try
            {
                CSnapshotItem SnapshotItem = uiSnapshotNewValueTextEdit.Tag as CSnapshotItem;

                if (SnapshotItem.Type == Snapshot_type.SNTYPE_FLOAT)
                {
                    float floatValue;
                    // Text that does not parse as a float leaves NewValue unchanged, and nothing
                    // is logged.
                    if (float.TryParse(uiSnapshotNewValueTextEdit.Text, out floatValue))
                    {
                        // Store the raw IEEE 754 bits of the float, not its numeric value, in the
                        // low 32 bits only, so a negative float such as -1.0f leaves the upper
                        // bits clear.
                        SnapshotItem.NewValue = BitConverter.ToUInt32(BitConverter.GetBytes(floatValue), 0);
                    }
                }
                else
                {
                    // Parse errors from _parseUserValue are logged by the catch. The edit box is
                    // hidden anyway, and the old value stays.
                    SnapshotItem.NewValue = _parseUserValue(uiSnapshotNewValueTextEdit.Text);
                }

                // The refresh is forced immediately, as in the mask editor.
                RefreshViewRequest = true;
                this.RefreshViewTimer_Tick(null, null);
            }
            catch (Exception ex)
            {
                log(ex.Message);
            }

            uiSnapshotNewValueTextEdit.Visible = false;
        }

        private void uiCopySnapshotMenuItem_Click(Object sender, EventArgs e)
        {
            TreeNode SnapshotNode = MonTreeView.SelectedNode;

            if (SnapshotNode != null)
            {
                // The selected node's tag is taken as the snapshot container, and a node without a
                // tag copies nothing.
                CSnapshotContainer SnapshotContainer = (CSnapshotContainer)SnapshotNode.Tag;
                if (SnapshotContainer != null)
                {
                    CClipboardView ClipboardView = new CClipboardView(SnapshotContainer);
                    ClipboardView.CopyToClipboard();
                }
            }
        }

        private void uiPasteSnapshotMenuItem_Click(Object sender, EventArgs e)
        {
			// A null result means the clipboard holds no usable view, so nothing is pasted and the
			// tree stays as it is.
			CClipboardView ClipboardView = CClipboardView.GetFromClipboard();
			if (ClipboardView != null)
			{
                monDataContainer.PasteView(ClipboardView);
				// The snapshots tree is rebuilt from the container so that it shows the pasted
				// view.
				BuildTreeViewSnapshotsStruct();
			}
        }

        //////////////////////////////////
        // dispose vs finalize pattern  //
        //////////////////////////////////
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            // Only the explicit dispose path calls ReleaseResources, while the finalizer path goes
            // straight to the base class.
            if (disposing)
            {
                // The finally block makes sure base disposal still runs if ReleaseResources
                // throws.
                try
                {
                    this.ReleaseResources();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
                base.Dispose(false);
        }
    }
}
