/*
 * Handles the user events of a monitoring control that shows a tree of data nodes and user-defined
 * snapshot views next to a list view. Small editors (combo boxes and text boxes) are shown over
 * the list; when they lose focus, the chosen value is applied to the in-memory object, written
 * into its XML node, and persisted with monDataContainer.Save before the list is rebuilt. Two
 * timers only raise or consume request flags (ReadDataRequest, RefreshViewRequest), so the
 * rebuilding happens on the UI thread. Drag and drop reorders rows inside a view, reorders views
 * in the tree, or moves a row to another view. It relies on shared fields: the recorded press
 * point (-1 meaning no press), the currently greyed drop target, and EditedItem, which holds the
 * row or sub-item being edited.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml;
using System.Windows.Forms;
using System.Drawing;
using MT_um;
using MT_vc;
using Microsoft.Win32;

namespace WelnoTro
{
    public partial class WelnoTroControl : RightControl
    {
        //---------------------------------------------------------------------
        //-- 3 -------- Metody prywatne---------------------------------
        //---------------------------------------------------------------------


        //-------------------------------------------
        //--------- RootModbusNode --------
        //-------------------------------------------

        private void FillRootNodeView(Boolean RefreshOnly)
        {
            // Holds the localized label for the refresh mode; both branches choose it by the same
            // AutoRefresh test.
            string MsgString;

            // Redrawing is suspended until EndUpdate below, so the whole change is painted once.
            RightListView.BeginUpdate();

            // A refresh rewrites the existing rows in place instead of clearing and re-adding
            // them, which avoids flicker on periodic updates. It addresses rows 0 and 1 by index,
            // so it relies on the row order that the else branch builds.
            if (RefreshOnly && RightListView.Items.Count > 0)
            { //requested only index changed - quickfix - no flikering
                ListViewItem RowDataUpdate = RightListView.Items[0];
                RowDataUpdate.Text = AppTxt("txtMon.DataUpdate");
                if (monDataContainer.AutoRefresh)
                    MsgString = AppTxt("txtMon.AutoUpdate");
                else
                    MsgString = AppTxt("txtMon.ManualUpdate");
                // SubItems[1] is the value column, created by the SubItems.Add call in the
                // full-build branch.
                RowDataUpdate.SubItems[1].Text = MsgString;

                ListViewItem RowSp100 = RightListView.Items[1];
                RowSp100.Text = AppTxt("txtMon.Okres [s]");
                // The interval is shown as a whole number of seconds, e.g. 4 gives "4".
                RowSp100.SubItems[1].Text = monDataContainer.RefreshInterval.ToString();

            }
            else
            {
                // A full build replaces the columns, passing 100 with each width key, and then
                // clears all rows before adding the two fixed rows.
                RightListView.Columns.Clear();
                RightListView.Columns.Add(AppTxt("txtMon.Parametr"), GetColWidth("MonRoot0", 100));
                RightListView.Columns.Add(AppTxt("txtMon.Value"), GetColWidth("MonRoot1", 100));
                RightListView.Items.Clear();

                // Row 0 must be the update-mode row and row 1 the interval row, because the
                // refresh branch finds them by these positions.
                ListViewItem Row1 = RightListView.Items.Add(AppTxt("txtMon.DataUpdate"));
                if (monDataContainer.AutoRefresh)
                    MsgString = AppTxt("txtMon.AutoUpdate");
                else
                    MsgString = AppTxt("txtMon.ManualUpdate");
                Row1.SubItems.Add(MsgString);

                ListViewItem Row2 = RightListView.Items.Add(AppTxt("txtMon.Okres [s]"));
                Row2.SubItems.Add(monDataContainer.RefreshInterval.ToString());
            }
            RightListView.EndUpdate();
        }
        //---------------------------------------------------------------------
        //-- 3 -------- Zdarzenia---------------------------------
        //---------------------------------------------------------------------

        //LeaveText - tutaj używa tylko dla refresh type
        //gdyż lista .index (lista w przegladarce) musi pamiętać  snapshot type tylko
        //modb korzysta liste .value (właściwa)
        private void comboBoxSelectRefreshType_Leave(object sender, EventArgs e)
        {
            // Any exception while applying or saving the choice is only logged, so it never leaves
            // this Leave handler.
            try
            {
                XmlNode NodeValue;
                // Combo index 0 means automatic refresh. Every other index, including -1, means
                // manual.
                monDataContainer.AutoRefresh = comboBoxSelectRefreshType.SelectedIndex == 0;

                // The combo is an in-place editor; leaving it hides it again.
                comboBoxSelectRefreshType.Visible = false;
                // The context-menu refresh entry follows the toolbar button's enabled state.
                cm_refresh.Enabled = RefreshButton.Enabled ;
                // The current node's view is rebuilt with the refresh flag so the new mode text
                // appears.
                BuildListViewView(MonTreeView.SelectedNode,/*Refresh*/ true);
                // The periodic read timer runs only in automatic mode. Its interval converts
                // seconds to milliseconds, e.g. 4 s gives 4000 ms.
                MonRefreshTimer.Enabled = monDataContainer.AutoRefresh;
                MonRefreshTimer.Interval = monDataContainer.RefreshInterval * 1000;

                //save
                NodeValue = Mon_Utils.GetXmlNodeByName(monDataContainer.XmlGeneralNode, @"Refresh");
                // The mode is persisted as "Auto" or "Manual" only when a Refresh element exists.
                // Without one, nothing is written and Save is not called.
                if (NodeValue != null)
                {
                    if (monDataContainer.AutoRefresh)
                        NodeValue.InnerText = @"Auto";
                    else
                        NodeValue.InnerText = @"Manual";
                    monDataContainer.Save();
                }
            }
            catch (System.Exception ex)
            {
                // Only the exception message is recorded.
                log(ex.Message);
            }
        }


        //lista nieaktywasna
        private void comboBoxSelectRefreshType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Moving focus away from the combo raises its Leave handler, so picking an item
            // applies it at once.
            RightListView.Focus();
        }

        private void textRefreshInterval_Leave(object sender, EventArgs e)
        {
            // Applies the interval edited in place. Unlike the refresh-type handler, it has no
            // exception handling, and Save runs even when no RefreshInterval element exists.
            XmlNode NodeValue;

            // The control's Value becomes whole seconds through Convert.ToInt32.
            monDataContainer.RefreshInterval = Convert.ToInt32(textRefreshInterval.Value);
            textRefreshInterval.Visible = false;         
            // The view is redrawn with the refresh flag before the timer is given its new period,
            // in milliseconds.
            BuildListViewView(MonTreeView.SelectedNode, /*Refresh*/ true);    
            MonRefreshTimer.Interval = monDataContainer.RefreshInterval * 1000;

            // The text is written only into an existing RefreshInterval element; a missing element
            // is not created.
            NodeValue = Mon_Utils.GetXmlNodeByName(monDataContainer.XmlGeneralNode, @"RefreshInterval");

            if (NodeValue != null)
            {
                //<RefreshInterval icon="0">4</RefreshInterval>
                NodeValue.InnerText = Convert.ToString(textRefreshInterval.Value);
            }
            monDataContainer.Save();
        }

        private void textRefreshInterval_KeyUp(object sender, KeyEventArgs e)
        {
            // Enter commits the value by moving focus away, which triggers
            // textRefreshInterval_Leave.
            if (e.KeyCode == Keys.Return)
            {
                RightListView.Focus();
            }
        }

        //Obsluga klikniecia na przycisk w TooBarze
        private void MonToolBar_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Items are matched by reference. Clicks on any other toolbar item are ignored.
            if (e.ClickedItem == RefreshButton)
            {
                RefreshButtonClicked();
            }
            else if (e.ClickedItem == AddButton)
            {
                AddButtonClicked();
            }

        }

        //Odświeżenie jest na żadanie
        private void RefreshViewTimer_Tick(object sender, EventArgs e)
        {
            // A view rebuild happens only when another part of the code has set RefreshViewRequest
            // and the selection is a data node, the root, or a user view under SnapshotsNode. The
            // flag is cleared before rebuilding, so one request causes exactly one rebuild.
            if (MonTreeView.SelectedNode != null)
            {
                if (MonTreeView.SelectedNode == monDataContainer.BinaryInputsNode ||
                    MonTreeView.SelectedNode == monDataContainer.BinaryOutputsNode ||
                    MonTreeView.SelectedNode == monDataContainer.AnalogInputsNode ||
                    MonTreeView.SelectedNode == monDataContainer.CountersNode ||
                    MonTreeView.SelectedNode == monDataContainer.BuildInSnapshotsNode ||
                    MonTreeView.SelectedNode == monDataContainer.OneWireSnapshotsNode ||
                    MonTreeView.SelectedNode == monDataContainer.FlowSnapshotsNode ||
                    MonTreeView.SelectedNode == monDataContainer.RFIDSnapshotsNode ||
                    MonTreeView.SelectedNode == monDataContainer.AnalogSnapshotsNode ||
                    MonTreeView.SelectedNode == monDataContainer.RootNode ||
                    MonTreeView.SelectedNode.Parent == monDataContainer.SnapshotsNode)
                {
                    // No rebuild happens until the snapshots node exists.
                    if (monDataContainer.SnapshotsNode != null && RefreshViewRequest == true)
                    {
                        RefreshViewRequest = false;
                        BuildListViewView(MonTreeView.SelectedNode, true);
                    }
                }
            }
        }

        private void MonRefreshTimer_Tick(object sender, EventArgs e)
        {
            // This tick reads nothing itself; it sets ReadDataRequest for the reading side started
            // by StartThread. The root node is not in this list, so the root view never requests
            // reads. The null test is needed only before .Parent, because the equality tests
            // accept a null selection.
            if (MonTreeView.SelectedNode == monDataContainer.BinaryInputsNode ||
                MonTreeView.SelectedNode == monDataContainer.BinaryOutputsNode ||
                MonTreeView.SelectedNode == monDataContainer.AnalogInputsNode ||
                MonTreeView.SelectedNode == monDataContainer.CountersNode ||
                MonTreeView.SelectedNode == monDataContainer.BuildInSnapshotsNode ||
                (MonTreeView.SelectedNode != null && MonTreeView.SelectedNode.Parent == monDataContainer.SnapshotsNode) ||
                MonTreeView.SelectedNode == monDataContainer.OneWireSnapshotsNode ||
                MonTreeView.SelectedNode == monDataContainer.RFIDSnapshotsNode ||
                MonTreeView.SelectedNode == monDataContainer.AnalogSnapshotsNode ||
                MonTreeView.SelectedNode == monDataContainer.FlowSnapshotsNode)
            {
                ReadDataRequest = true;
            }

        }

        /// <summary>
        /// The delete button state follows every change of row selection.
        /// </summary>
        private void RightListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            //Ustaw przycisk dostweny gdy zaznaczony element z linii
            SetDeleteButtonStatus();
        }

        private void comboBoxSnapshotType_Leave(object sender, EventArgs e)
        {
            // The type editor is hidden first, whatever happens next.
            comboBoxSnapshotType.Visible = false;

            //for snapshot items
            ListViewItem Row = EditedItem as ListViewItem;

            // For type editing, EditedItem holds the whole row, whose Tag carries the snapshot
            // item. Any other content skips the update.
            if (Row != null)
            {
                CSnapshotItem SnapshotItemInTag = Row.Tag as CSnapshotItem;

                if (SnapshotItemInTag != null)
                {
                    // The new type is parsed from the text of the selected combo entry.
                    Snapshot_type NewType = Mon_Utils.StringToSnapshotType(comboBoxSnapshotType.Items[comboBoxSnapshotType.SelectedIndex].ToString());

                    SnapshotItemInTag.Type = NewType;
                    // A BOOL type always shows in decimal. The representation is then
                    // written to XML together with the type.
                    if (NewType == Snapshot_type.SNTYPE_BOOL)
                        SnapshotItemInTag.Repr = view_repr.DEC_repr;
                    // Assigning the property to itself runs its setter again after Type has
                    // changed, and the resulting mask text is what gets saved just below.
                    SnapshotItemInTag.MaskString = SnapshotItemInTag.MaskString;//refresh Bool interpretation

                    // Representation, mask and type are written to the item's XML node in that
                    // order. SnapshotTypeToXml also calls Save, so the file is saved twice on this
                    // path.
                    SaveReprToXml(SnapshotItemInTag.Node, SnapshotItemInTag.Repr);
                    Mon_Utils.SaveMaskToXml(SnapshotItemInTag.Node, SnapshotItemInTag.MaskString);
                    SnapshotTypeToXml(SnapshotItemInTag);

                    monDataContainer.Save();
                }
            }
            // The view is rebuilt even when no snapshot item was edited.
            BuildListViewView(MonTreeView.SelectedNode, true);
        }

        private void comboBoxSnapshotType_SelectedIndexChanged(object sender, EventArgs e)
        {
            RightListView.Focus();
        }

        /// <summary>
        /// On load, the view-refresh timer starts ticking and StartThread is called; _logCache is
        /// created after both.
        /// </summary>
        private void WelnoTroControl_Load(object sender, EventArgs e)
        {
            //Uruchomienie watów
            RefreshViewTimer.Enabled = true;
            StartThread();
             
            //cache for log messages
            _logCache = new List<string>();

            //Ustawienia rozmiaru podziału
            object splitter_width;
            // The key is opened writable. When the key or its MonControl_Width value is absent,
            // the splitter keeps its designer position.
            RegistryKey regKey = Registry.CurrentUser.OpenSubKey(@"Software\Norvevel\MTM\5.0\Windows", true);
            if (regKey != null)
            {
                splitter_width = regKey.GetValue("MonControl_Width");
                if (splitter_width != null)
                    splitContainer1.SplitterDistance = Convert.ToInt32(splitter_width);
                // The key is closed only on the branch where it was opened.
                regKey.Close();
            }
        }

        
        private void MonTreeView_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Only user views, whose Tag is a CSnapshotContainer, can be renamed by double click.
            if ((e.Node.Tag as CSnapshotContainer) != null) e.Node.BeginEdit();
        }

        private void MonTreeView_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            // LabelEdit is switched for each node before the edit starts, so edits on other nodes
            // are refused.
            MonTreeView.LabelEdit = (e.Node.Tag as CSnapshotContainer) != null;
        }

        private void MonTreeView_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            // WinForms passes a null Label when the user cancels or leaves the text unchanged.
            // Cancelling the edit here keeps the old text for both null and empty labels.
            if (String.IsNullOrEmpty(e.Label))
                e.CancelEdit = true;
            else
            {
                CSnapshotContainer editedSnapshot = e.Node.Tag as CSnapshotContainer;
                if (editedSnapshot != null)
                {
                    // The new name is stored on the object and in its Name XML element, which is
                    // created when missing, and then the file is saved.
                    editedSnapshot.Name = e.Label;

                    XmlNode NameNode = Mon_Utils.GetXmlNodeByName(editedSnapshot.MtvXmlNode, "Name");
                    if (NameNode == null)
                        NameNode = Mon_Utils.CreateXmlChild(editedSnapshot.MtvXmlNode, "Name");

                    NameNode.InnerText = e.Label;
                    monDataContainer.Save();
                }
            }
        }

        private void MonTreeView_KeyUp(object sender, KeyEventArgs e)
        {
            // F2 starts a rename under the same rule as double click: only user view nodes.
            if ((e.KeyCode == Keys.F2) &&
                (MonTreeView.SelectedNode != null) &&
                ((MonTreeView.SelectedNode.Tag as CSnapshotContainer) != null))
                MonTreeView.SelectedNode.BeginEdit();
        }

        //********************************************************
        //*** Gdy zmieniony space w snapshot'cie omasz type bool
        //*********************************************************
        private void comboBoxSnapshotSpace_Leave(object sender, EventArgs e)
        {
            // For space editing, EditedItem holds a sub-item rather than a row, and the sub-item's
            // Tag carries the snapshot item.
            ListViewItem.ListViewSubItem subItem = EditedItem as ListViewItem.ListViewSubItem;
            if (subItem != null)
            {
                CSnapshotItem snItem = subItem.Tag as CSnapshotItem;
                if (snItem != null)
                {
                    // The combo index is mapped to a space number by SpaceComboIndexToSpace.
                    snItem.Space = SpaceComboIndexToSpace(comboBoxSnapshotSpace.SelectedIndex);

                    XmlNode Node = Mon_Utils.GetXmlNodeByName(snItem.Node, @"Space");
                    if (Node != null)
                    {
                        // The space is stored as a decimal string and saved right away only when
                        // the Space element exists.
                        Node.InnerText = Convert.ToString(snItem.Space);
                        monDataContainer.Save();
                    }

                    //SAVE modified PROPERTIES TO MTV
                    //Wyświetlaj jako: powinno w przypadku modbusa zawsze stać Boolean Bit dla kodów funkcyjnych 1,2.
                    //Nie powinno być możliwości zmiany na: dziesitny, szestnatkowy ani binrany dla tych funkcji.
                    if (snItem.Space == 1 || snItem.Space == 2)
                    {
                        // Spaces 1 and 2 force the BOOL type. The else branch handles leaving
                        // those spaces: a BOOL item falls back to UINT16, e.g. changing space from
                        // 1 to 3 turns BOOL into UINT16. That branch does not save on its own; the
                        // Save after the mask write covers it.
                        snItem.Type = Snapshot_type.SNTYPE_BOOL;

                        Node = Mon_Utils.GetXmlNodeByName(snItem.Node, @"Type");
                        if (Node != null)
                        {
                            Node.InnerText = Mon_Utils.SnapshotTypeToString(Snapshot_type.SNTYPE_BOOL);
                            monDataContainer.Save();
                        }
                    }
                    else if (snItem.Type == Snapshot_type.SNTYPE_BOOL)
                    {
                        snItem.Type = Snapshot_type.SNTYPE_UINT16;

                        Node = Mon_Utils.GetXmlNodeByName(snItem.Node, @"Type");
                        if (Node != null)
                            Node.InnerText = Mon_Utils.SnapshotTypeToString(Snapshot_type.SNTYPE_UINT16);
                    }
                    //reset mask
                    snItem.MaskString = snItem.MaskString;
                    // The mask setter is rerun for the possibly new type, and its result is
                    // written to XML.
                    Mon_Utils.SaveMaskToXml(snItem.Node, snItem.MaskString);
                    monDataContainer.Save();

                    // The rebuild shows the new space, type and mask together.
                    BuildListViewView(MonTreeView.SelectedNode, true);
                }
            }

            // The editor is hidden on every path, after any rebuild.
            comboBoxSnapshotSpace.Visible = false;
        }

        //Lista nie aktywna
        private void comboBoxSnapshotSpace_SelectedIndexChanged(object sender, EventArgs e)
        {
            RightListView.Focus();
        }

        private void textTrue_KeyUp(object sender, KeyEventArgs e)
        {
            // Enter moves focus to the list, which makes this text editor lose focus.
            if (e.KeyCode == Keys.Return)
            {
                RightListView.Focus();
            }
        }

        private void textFalse_KeyUp(object sender, KeyEventArgs e)
        {
            // Enter moves focus to the list, which makes this text editor lose focus.
            if (e.KeyCode == Keys.Return)
            {
                RightListView.Focus();
            }
        }
        //Klik na 'wstaw' w menu View--> Insert--> Snapshot
        //-wstaw pusty snapshot
        private void wstawToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // With the list focused and exactly one row selected, a blank snapshot item is added
            // relative to that row. With the tree focused, a new view is inserted before the
            // selected one.
            if (RightListView.Focused == true && RightListView.SelectedItems.Count == 1)
            {
                int index = RightListView.SelectedItems[0].Index;
                CSnapshotItem snItem = RightListView.Items[index].Tag as CSnapshotItem;
                if (snItem != null)
                {
                    // The selected tree node must be a user view; otherwise nothing is added.
                    CSnapshotContainer container = MonTreeView.SelectedNode.Tag as CSnapshotContainer;
                    if (container != null)
                        AddNewBlankSnapshot(container, snItem);
                }
            }
            else if (MonTreeView.Focused == true)
            {
                CSnapshotContainer container = MonTreeView.SelectedNode.Tag as CSnapshotContainer;
                if (container != null)
                {
                    // The view's position is found by reference. If the view is not in
                    // UserSnapshots, nothing is inserted.
                    int currentIndex = 0;
                    while (currentIndex < monDataContainer.UserSnapshots.Count &&
                           monDataContainer.UserSnapshots[currentIndex] != container)
                        currentIndex++;
                    if (currentIndex >= monDataContainer.UserSnapshots.Count)
                        return;
                    CSnapshotContainer newContainer = new CSnapshotContainer();
                    // Inserting at the found index places the new view before the selected one,
                    // e.g. selected at 2 gives the new view 2 and moves the old one to 3.
                    monDataContainer.UserSnapshots.Insert(currentIndex, newContainer);
                    // The new container gets default values, with the localized view name passed
                    // as the name argument.
                    monDataContainer.SnapshotContainerDefaultValues(newContainer, AppTxt("txtMon.Widok"));
                    // The new view's node was appended; the file keeps the views in the tree's order.
                    Mon_Utils.SaveCollectionsCollectionToXml(monDataContainer.UserSnapshots, monDataContainer.XmlSnapshotsContainerParentNode);
                    // After saving, the tree is rebuilt so the new view node appears.
                    monDataContainer.Save();
                    BuildTreeViewSnapshotsStruct();
                }
            }
        }
        //Klik na 'dodaj' w menu View--> Insert--> Snapshot
        private void dodajToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // One menu entry serves both panes, dispatched by focus. If neither pane has focus,
            // nothing happens.
            if (RightListView.Focused == true)
                AddButtonClicked();
            else if (MonTreeView.Focused == true)
                AddSnapshotButtonClicked();
        }

        //Opening
        private void ContextMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The menu opens only on SnapshotsNode or a direct child of it, e.g. with the root
            // node selected, Cancel becomes true.
            e.Cancel = (MonTreeView.SelectedNode != monDataContainer.SnapshotsNode &&
                       (MonTreeView.SelectedNode == null || MonTreeView.SelectedNode.Parent == null ||
                        MonTreeView.SelectedNode.Parent != monDataContainer.SnapshotsNode));

            // Insert needs a user view in the focused tree, or exactly one selected row in the
            // focused list.
            wstawToolStripMenuItem.Enabled = ((MonTreeView.SelectedNode != null) &&
                                              (MonTreeView.SelectedNode.Parent == monDataContainer.SnapshotsNode) &&
                                              MonTreeView.Focused) ||
                                              (RightListView.Focused == true &&
                                              RightListView.SelectedItems.Count == 1);

            // Delete allows any number of selected rows, unlike insert.
            usunToolStripMenuItem.Enabled = ((MonTreeView.SelectedNode != null) &&
                                             (MonTreeView.SelectedNode.Parent == monDataContainer.SnapshotsNode) &&
                                             MonTreeView.Focused) ||
                                             (RightListView.Focused == true &&
                                             RightListView.SelectedItems.Count > 0);


            // Add ignores focus and needs a user view or SnapshotsNode itself.
            dodajToolStripMenuItem.Enabled = ((MonTreeView.SelectedNode != null) &&
                                              (MonTreeView.SelectedNode.Parent == monDataContainer.SnapshotsNode)) ||
                                              MonTreeView.SelectedNode == monDataContainer.SnapshotsNode;

            // Copy is enabled under the same conditions as delete.
            uiCopySnapshotMenuItem.Enabled = ((MonTreeView.SelectedNode != null) &&
                                              (MonTreeView.SelectedNode.Parent == monDataContainer.SnapshotsNode) &&
                                              MonTreeView.Focused) ||
                                              (RightListView.Focused == true &&
                                              RightListView.SelectedItems.Count > 0);

            // Paste needs the focused tree with SnapshotsNode selected and a view held in the
            // clipboard, as reported by CClipboardView.IsViewInClipboard.
            uiPasteSnapshotMenuItem.Enabled = ((MonTreeView.SelectedNode != null) &&
                                               (MonTreeView.SelectedNode == monDataContainer.SnapshotsNode) &&
                                               MonTreeView.Focused &&
                                               MonTreeView.Focused &&
                                               CClipboardView.IsViewInClipboard());
        }
        //Klik na 'usuń' w menu View--> Snapshotvui
        private void usunToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Delete is dispatched by focus, like the add entry.
            if (RightListView.Focused == true)
                DeleteParamButtonClicked();
            else if (MonTreeView.Focused == true)
                DeleteSnapshotButtonClicked();
        }


        /// <summary>
        /// Only ListViewItem payloads are accepted. The row under the pointer is greyed as the drop
        /// target, and the move effect is allowed only over a row.
        /// </summary>
        private void RightListView_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(ListViewItem)))
            {
                Point cp = new Point(e.X, e.Y);
                cp = RightListView.PointToClient(cp);
                ListViewItem dragToItem = RightListView.GetItemAt(cp.X, cp.Y);

                // A previously greyed row is reset to white when the pointer is over another row.
                // If it is the same row, only the reference is cleared, and the row is greyed and
                // stored again below.
                if (GrayedDraggedListViewItem != null && GrayedDraggedListViewItem != dragToItem)
                    GrayedDraggedListViewItem.BackColor = Color.White;
                else
                    GrayedDraggedListViewItem = null;

                if (dragToItem != null)
                {
                    e.Effect = DragDropEffects.Move;
                    dragToItem.BackColor = Color.LightGray;
                    GrayedDraggedListViewItem = dragToItem;
                }
                else
                    e.Effect = DragDropEffects.None;
            }
            else
                e.Effect = DragDropEffects.None;
        }

        /// <summary>
        /// Records where the mouse was pressed. MouseUp resets it to -1, meaning no press.
        /// </summary>
        private void RightListView_MouseDown(object sender, MouseEventArgs e)
        {
            //Starting point of DragDrop
            ListViewDragDropStartingPos.X = e.X;
            ListViewDragDropStartingPos.Y = e.Y;
        }

        /// <summary>
        /// Restores the greyed row to white and forgets it, so no highlight stays behind.
        /// </summary>
        private void RightListView_DragLeave(object sender, EventArgs e)
        {
            if (GrayedDraggedListViewItem != null)
            {
                GrayedDraggedListViewItem.BackColor = Color.White;
                GrayedDraggedListViewItem = null;
            }

        }


        /// <summary>
        /// The highlight is cleared before the drop is handled.
        /// </summary>
        private void RightListView_DragDrop(object sender, DragEventArgs e)
        {
            RightListView_DragLeave(sender, e);
            //Receiving side of DragDrop
            if (e.Data.GetDataPresent(typeof(ListViewItem)))
            {
                Point cp = new Point(e.X, e.Y);
                cp = RightListView.PointToClient(cp);
                ListViewItem  dragToItem = RightListView.GetItemAt(cp.X, cp.Y);

                // The dragged row is the same ListViewItem that MouseMove handed to DoDragDrop.
                ListViewItem dragFromItem = e.Data.GetData(typeof(ListViewItem)) as ListViewItem;
                if (dragToItem != null && dragFromItem != null)
                {
                    // Rows are reordered inside the view shown in the list, which is the selected
                    // tree node's container, by moving the dragged item relative to the target
                    // item.
                    CSnapshotContainer mContainer = MonTreeView.SelectedNode.Tag as CSnapshotContainer;
                    if (mContainer != null)
                        mContainer.Move(dragFromItem.Tag as CSnapshotItem, dragToItem.Tag as CSnapshotItem);

                    // The list is fully rebuilt, not refreshed, because the row order changed.
                    BuildListViewView(MonTreeView.SelectedNode, false);

                    //Save in the .mtv file
                    mContainer.SaveContainerToXml(mContainer.MtvXmlNode);
                    // The container is written back to its XML node and the file is saved.
                    monDataContainer.Save();
                }
            }
        }

        private void RightListView_MouseUp(object sender, MouseEventArgs e)
        {
            // -1 marks that no press is in progress, which stops MouseMove from starting a drag.
            ListViewDragDropStartingPos.X = -1;
            ListViewDragDropStartingPos.Y = -1;

        }

        /// <summary>
        /// A drag starts only after a recorded press, while a user view is shown, when the press
        /// was on a row, the pointer is now over a different row (or none), and exactly one row is
        /// selected. E.g. pressing on row 2 and moving onto row 3 drags the selected row.
        /// </summary>
        private void RightListView_MouseMove(object sender, MouseEventArgs e)
        {
            //Dragging supported only for snapshots
            if (ListViewDragDropStartingPos.X != -1 &&
                ListViewDragDropStartingPos.X != -1 &&
                MonTreeView.SelectedNode != null &&
                MonTreeView.SelectedNode.Parent == monDataContainer.SnapshotsNode)
            {
                Point cp = new Point(e.X, e.Y);

                if ((RightListView.GetItemAt(
                        ListViewDragDropStartingPos.X,
                        ListViewDragDropStartingPos.Y) !=
                         null &&
                        RightListView.GetItemAt(
                        ListViewDragDropStartingPos.X,
                        ListViewDragDropStartingPos.Y) !=
                        RightListView.GetItemAt(cp.X, cp.Y) &&
                        RightListView.SelectedItems.Count == 1))
                {
                    ListViewItem selectedItem = RightListView.SelectedItems[0];
                    // DoDragDrop blocks until the drop finishes or is cancelled.
                    RightListView.DoDragDrop(selectedItem, DragDropEffects.Move);
                }
            }
        }

        //Metody TreeView drag and drop
        private void MonTreeView_DragDrop(object sender, DragEventArgs e)
        {
            // The highlight is cleared first. Two payload kinds follow: a tree node reorders
            // views, and a list row moves a snapshot item into another view.
            MonTreeView_DragLeave(sender, e);
            if (e.Data.GetDataPresent(typeof(TreeNode)))
            {
                Point cp = new Point(e.X, e.Y);
                cp = MonTreeView.PointToClient(cp);
                TreeNode dragToNode = MonTreeView.GetNodeAt(cp.X, cp.Y);

                TreeNode dragFromNode = e.Data.GetData(typeof(TreeNode)) as TreeNode;
                if (dragToNode != null && dragFromNode!= null)
                {
                    // Positions are found by reference; a Tag that is not a container gives -1,
                    // and then nothing changes.
                    int from_index = monDataContainer.UserSnapshots.IndexOf(dragFromNode.Tag as CSnapshotContainer);
                    int to_index = monDataContainer.UserSnapshots.IndexOf(dragToNode.Tag as CSnapshotContainer);
                    // The drag direction is taken before removal, because removing the dragged
                    // view shifts the target's index.
                    int reverse = to_index > from_index ? 1 : 0;

                    if (from_index != -1 && to_index != -1)
                    {
                        monDataContainer.UserSnapshots.Remove(dragFromNode.Tag as CSnapshotContainer);
                        int calculatedNewIndex =
                            monDataContainer.UserSnapshots.IndexOf(dragToNode.Tag as CSnapshotContainer);

                        // A downward drag inserts after the target, e.g. A,B,C,D dragging A onto C
                        // gives B,C,A,D. An upward drag inserts before it, e.g. dragging D onto B
                        // gives A,D,B,C. When the target is last, the view is appended.
                        if (reverse != 0)
                        {
                            if (calculatedNewIndex + 1 == monDataContainer.UserSnapshots.Count)
                                monDataContainer.UserSnapshots.Add(dragFromNode.Tag as CSnapshotContainer);
                            else
                                monDataContainer.UserSnapshots.Insert(calculatedNewIndex + 1, dragFromNode.Tag as CSnapshotContainer);
                        }
                        else
                        {
                            monDataContainer.UserSnapshots.Insert(calculatedNewIndex, dragFromNode.Tag as CSnapshotContainer);
                        }

                        //Save Position in the .mtv file
                        CSnapshotContainer dragFromContainer = dragFromNode.Tag as CSnapshotContainer;
                        // Both containers write their own XML and the file is saved before the
                        // tree is rebuilt.
                        dragFromContainer.SaveContainerToXml(dragFromContainer.MtvXmlNode);
                        CSnapshotContainer dragToContainer = dragToNode.Tag as CSnapshotContainer;
                        dragToContainer.SaveContainerToXml(dragToContainer.MtvXmlNode);

                        monDataContainer.Save();

                        // The rebuild replaces the tree nodes, so the dragged view's node is found
                        // again by its Tag.
                        BuildTreeViewSnapshotsStruct();
                        // The rebuilt tree selects the dragged view again.
                        foreach (TreeNode viewNode in monDataContainer.SnapshotsNode.Nodes)
                            if (viewNode.Tag == dragFromNode.Tag) MonTreeView.SelectedNode = viewNode;
                        // The list is rebuilt for the reselected view.
                        BuildListViewView(MonTreeView.SelectedNode, /*Refresh*/ false);

                        //Save container order in the .mtv file
                        Mon_Utils.SaveCollectionsCollectionToXml(monDataContainer.UserSnapshots, monDataContainer.XmlSnapshotsContainerParentNode);
                        // The new view order is written to the collection's parent XML node and
                        // saved a second time.
                        monDataContainer.Save();
                    }
                }
            }

            //ListViewItem
            if (e.Data.GetDataPresent(typeof(ListViewItem)))
            {
                // A dropped row moves its snapshot item from the view shown in the list to the
                // view under the pointer.
                Point cp = new Point(e.X, e.Y);
                cp = MonTreeView.PointToClient(cp);
                TreeNode dragToNode = MonTreeView.GetNodeAt(cp.X, cp.Y);

                ListViewItem dragFromItem = e.Data.GetData(typeof(ListViewItem)) as ListViewItem;
                CSnapshotContainer fromContainer = MonTreeView.SelectedNode.Tag as CSnapshotContainer;
                CSnapshotContainer toContainer = dragToNode.Tag as CSnapshotContainer;
                // Both containers are written and saved even when the dragged row carries no
                // snapshot item.
                if (dragFromItem != null && fromContainer != null)
                {
                    CSnapshotItem snItem = dragFromItem.Tag as CSnapshotItem;

                    if (snItem != null)
                    {
                        fromContainer.Remove(snItem);
                        toContainer.Add(snItem);
                        // The list shows the source view, so it is rebuilt without the moved row.
                        BuildListViewView(MonTreeView.SelectedNode, /*Refresh*/ false);
                    }

                    //Save snapshot in the .mtv file
                    fromContainer.SaveContainerToXml(fromContainer.MtvXmlNode);
                    toContainer.SaveContainerToXml(toContainer.MtvXmlNode);

                    monDataContainer.Save();
                }
            }
        }

        /// <summary>
        /// Also called from DragOver, so the effect and the grey highlight follow the pointer.
        /// Tree-node payloads may target any node. List-row payloads may target only a user view
        /// other than the one currently shown.
        /// </summary>
        private void MonTreeView_DragEnter(object sender, DragEventArgs e)
        {
            Trace.WriteLine("AA");
            if (e.Data.GetDataPresent(typeof(TreeNode)))
            {
                Point cp = new Point(e.X, e.Y);
                cp = MonTreeView.PointToClient(cp);
                TreeNode dragToNode = MonTreeView.GetNodeAt(cp.X, cp.Y);

                // This uses the same highlight hand-over as the list: a different previous target
                // is reset to white, and the same target only has its reference cleared.
                TreeNode dragFromNode = GrayedDraggedTreeNode;
                if (dragFromNode != null && dragFromNode != dragToNode)
                    GrayedDraggedTreeNode.BackColor = Color.White;
                else
                    GrayedDraggedTreeNode = null;

                if (dragToNode != null)
                {
                    e.Effect = DragDropEffects.Move;
                    dragToNode.BackColor = Color.LightGray;
                    GrayedDraggedTreeNode = dragToNode;
                }
                else
                    e.Effect = DragDropEffects.None;
            }
            else if (e.Data.GetDataPresent(typeof(ListViewItem)))
            {
                Point cp = new Point(e.X, e.Y);
                cp = MonTreeView.PointToClient(cp);
                TreeNode dragToNode = MonTreeView.GetNodeAt(cp.X, cp.Y);

                TreeNode dragFromNode = GrayedDraggedTreeNode;
                if (dragFromNode != null && dragFromNode != dragToNode)
                    GrayedDraggedTreeNode.BackColor = Color.White;
                else
                    GrayedDraggedTreeNode = null;

                // A row cannot be dropped on its own view or on nodes outside SnapshotsNode.
                if (dragToNode != null &&
                    MonTreeView.SelectedNode != dragToNode && 
                    dragToNode.Parent == monDataContainer.SnapshotsNode )
                {
                    Trace.WriteLine("BB");
                    e.Effect = DragDropEffects.Move;
                    dragToNode.BackColor = Color.LightGray;
                    GrayedDraggedTreeNode = dragToNode;
                }
                else
                    e.Effect = DragDropEffects.None;
            }
            else
                e.Effect = DragDropEffects.None;
        }

        /// <summary>
        /// Restores the greyed tree node to white and forgets it, so no highlight stays behind.
        /// </summary>
        private void MonTreeView_DragLeave(object sender, EventArgs e)
        {
            if (GrayedDraggedTreeNode != null)
            {
                GrayedDraggedTreeNode.BackColor = Color.White;
                GrayedDraggedTreeNode = null;
            }
        }

        /// <summary>
        /// Forwarding keeps the effect and highlight updated on every pointer move, not only on
        /// entry.
        /// </summary>
        private void MonTreeView_DragOver(object sender, DragEventArgs e)
        {
            MonTreeView_DragEnter(sender, e);
        }

        /// <summary>
        /// Records the press point. MouseUp resets it to -1, meaning no press.
        /// </summary>
        private void MonTreeView_MouseDown(object sender, MouseEventArgs e)
        {
            //Starting point of DragDrop
            TreeViewDragDropStartingPos.X = e.X;
            TreeViewDragDropStartingPos.Y = e.Y;
        }

        /// <summary>
        /// A tree drag starts only after a recorded press, while a user view is selected, when both
        /// the press point and the current point are on nodes and those nodes differ. The payload
        /// is the selected node.
        /// </summary>
        private void MonTreeView_MouseMove(object sender, MouseEventArgs e)
        {
            //Dragging supported only for snapshots
            if (TreeViewDragDropStartingPos.X != -1 &&
                TreeViewDragDropStartingPos.X != -1 &&
                MonTreeView.SelectedNode != null &&
                MonTreeView.SelectedNode.Parent == monDataContainer.SnapshotsNode)
            {
                Point cp = new Point(e.X, e.Y);

                if ((MonTreeView.GetNodeAt(TreeViewDragDropStartingPos) != null &&
                    MonTreeView.GetNodeAt(cp) != null &&
                    MonTreeView.GetNodeAt(TreeViewDragDropStartingPos) != MonTreeView.GetNodeAt(cp)))
                {
                    // DoDragDrop blocks until the drop completes.
                    MonTreeView.DoDragDrop(MonTreeView.SelectedNode, DragDropEffects.Move);
                }
            }
        }

        private void MonTreeView_MouseUp(object sender, MouseEventArgs e)
        {
            // -1 stops MouseMove from starting a drag until the next press.
            TreeViewDragDropStartingPos.X = -1;
            TreeViewDragDropStartingPos.Y = -1;
        }

        //----------------------------
        //Selected Snapshot Type property was changed - save to xml
        private void SnapshotTypeToXml(CSnapshotItem Item)
        {
            // The Type element is updated, or created when missing, with the item's current type
            // as text, and then the file is saved.
            XmlNode Node = Item.Node;
            XmlNode idNode = Mon_Utils.GetXmlNodeByName(Node, @"Type");
            if (idNode != null)
                idNode.InnerText = Mon_Utils.SnapshotTypeToString(Item.Type);
            else
                Mon_Utils.CreateXmlChild(Node, @"Type").InnerText = Mon_Utils.SnapshotTypeToString(Item.Type);

            monDataContainer.Save();
        }


        //---------------  EOF   ------------------
    }
}
