/*
 * Builds the monitor's navigation tree for the selected device and fills the right-hand list view
 * with the rows of the group being shown: binary outputs, counters, user snapshot views, built-in
 * snapshots or flow snapshots. FillTree loads pin configuration, snapshots and templates into
 * monDataContainer, creates one node per resource group, removes empty groups, restores the
 * remembered selection and sets up MonRefreshTimer from the container's settings. Each Fill...View
 * method takes RefreshOnly: false rebuilds columns and rows, true rewrites existing rows by index,
 * so a refresh depends on rows built earlier from the same list in the same order. Failed reads
 * show "??", pending writes show "old->new", and output and counter rows are coloured yellow when
 * their PIN_MODE node's text differs from its v0 attribute.
 */
using MT_cs;
using MT_um;
using MT_vc;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;


namespace WelnoTro
{
    /// <summary>
    /// Monitor sterownika.
    /// </summary>
    public partial class WelnoTroControl : RightControl
    {
        /// <summary>
        /// Wypełnienie drzewa.
        /// </summary>
        /// <returns><c>True</c> jeżeli wszystko powiodło się.</returns>
        private bool FillTree()
        {
            // Every call rebuilds the tree from scratch, and the branch below reassigns all the
            // group node references held in monDataContainer.
            MonTreeView.Nodes.Clear();

            // A tree is built only for a device node whose tag is an MtcTag of type MTE; no
            // selection, or any other tag, takes the else branch.
            if (CurrentNode != null && CurrentNode.Tag is MtcTag && (CurrentNode.Tag as MtcTag).type == MtcType.MTE)
            {
                // Pins of the device's configuration: rows whose pin mode differs from its default turn yellow.
                ReadMTcPinNodesList();
                // The root carries the device node's text and is selected first, so it stays
                // selected unless a remembered group is restored further down.
                TreeNode root = MonTreeView.Nodes.Add(CurrentNode.Text);
                this.monDataContainer.RootNode = root;
                MonTreeView.SelectedNode = root;
                // The resources node becomes the parent of the nine group nodes added next; each
                // one is stored in monDataContainer so the pruning steps below can reach it.
                TreeNode node = root.Nodes.Add(this.AppTxt("txtMon.Zasoby"));
                this.monDataContainer.ResourceNode = node;
                this.monDataContainer.BinaryInputsNode = node.Nodes.Add(AppTxt("txtMon.BinInputs"));
                this.monDataContainer.BinaryOutputsNode = node.Nodes.Add(AppTxt("txtMon.BinOutputs"));
                this.monDataContainer.CountersNode = node.Nodes.Add(AppTxt("txtMon.Liczniki"));
                this.monDataContainer.AnalogInputsNode = node.Nodes.Add(AppTxt("txtMon.AnalogInputs"));
                this.monDataContainer.BuildInSnapshotsNode = node.Nodes.Add(AppTxt("txtMon.BuildInSnapshots"));
                this.monDataContainer.OneWireSnapshotsNode = node.Nodes.Add(AppTxt("txtMon.OneWireSnapshotsNode"));
                this.monDataContainer.AnalogSnapshotsNode = node.Nodes.Add(AppTxt("txtMon.AnalogSnapshotsNode"));
                this.monDataContainer.FlowSnapshotsNode = node.Nodes.Add(AppTxt("txtMon.FlowSnapshotsNode"));
                this.monDataContainer.RFIDSnapshotsNode = node.Nodes.Add(AppTxt("txtMon.RfidSnapshotsNode"));
                
                // Clearing comes before the snapshot and template reads, and all group counts
                // tested below are taken after these calls.
                this.monDataContainer.ClearTemplateData();
                this.monDataContainer.ClearUserData();
                this.monDataContainer.ReadSnapshots();
                this.monDataContainer.ReadTemplatesFile();
                // RefreshInterval is in seconds while Timer.Interval is in milliseconds, so a
                // value of 5 becomes 5000.
                MonRefreshTimer.Enabled = this.monDataContainer.AutoRefresh;
                MonRefreshTimer.Interval = this.monDataContainer.RefreshInterval * 1000;
                // The views node is added to the root after the resources node, so in the tree it
                // follows the resources branch.
                this.monDataContainer.SnapshotsNode = root.Nodes.Add(this.AppTxt("txtMon.Widoki"));
                this.BuildTreeViewSnapshotsStruct();
                // The tree is expanded before pruning; nodes removed later simply disappear from
                // the expanded tree.
                MonTreeView.ExpandAll();

                // Each group follows one rule: an empty group's node is removed, otherwise the
                // node is selected when MonContainer.SelectedTreeNode names that group.
                // SelectedTreeNode holds one value, so at most one of these checks can change the
                // selection away from the root.
                if (this.monDataContainer.BinaryInputs.Count == 0)
                {
                    this.monDataContainer.BinaryInputsNode.Remove();
                }
                else if (MonContainer.SelectedTreeNode == SelectedNode.BinaryInputsNode)
                {
                    MonTreeView.SelectedNode = this.monDataContainer.BinaryInputsNode;
                }

                if (this.monDataContainer.BinaryOutputs.Count == 0)
                {
                    this.monDataContainer.BinaryOutputsNode.Remove();
                }
                else if (MonContainer.SelectedTreeNode == SelectedNode.BinaryOutputsNode)
                {
                    MonTreeView.SelectedNode = this.monDataContainer.BinaryOutputsNode;
                }

                if (this.monDataContainer.Counters.Count == 0)
                {
                    this.monDataContainer.CountersNode.Remove();
                }
                else if (MonContainer.SelectedTreeNode == SelectedNode.CountersNode)
                {
                    MonTreeView.SelectedNode = this.monDataContainer.CountersNode;
                }

                if (this.monDataContainer.AnalogInputs.Count == 0)
                {
                    this.monDataContainer.AnalogInputsNode.Remove();
                }
                else if (MonContainer.SelectedTreeNode == SelectedNode.AnalogInputsNode)
                {
                    MonTreeView.SelectedNode = this.monDataContainer.AnalogInputsNode;
                }

                if (this.monDataContainer.BuildInSnapshots.Count == 0)
                {
                    this.monDataContainer.BuildInSnapshotsNode.Remove();
                }
                else if (MonContainer.SelectedTreeNode == SelectedNode.BuildInSnapshotsNode)
                {
                    MonTreeView.SelectedNode = this.monDataContainer.BuildInSnapshotsNode;
                }

                if (this.monDataContainer.FlowSnapshots.Count == 0)
                {
                    this.monDataContainer.FlowSnapshotsNode.Remove();
                }
                else if (MonContainer.SelectedTreeNode == SelectedNode.FlowSnapshotsNode)
                {
                    MonTreeView.SelectedNode = this.monDataContainer.FlowSnapshotsNode;
                }

                if (this.monDataContainer.RFIDSnapshots.Count == 0)
                {
                    this.monDataContainer.RFIDSnapshotsNode.Remove();
                }
                else if (MonContainer.SelectedTreeNode == SelectedNode.RFIDSnapshotsNode)
                {
                    MonTreeView.SelectedNode = this.monDataContainer.RFIDSnapshotsNode;
                }

                // OneWire and analog snapshots are tested after flow and RFID, unlike the order
                // the nodes were added in; since at most one comparison can match, the order does
                // not change the result.
                if (this.monDataContainer.OneWireSnapshots.Count == 0)
                {
                    this.monDataContainer.OneWireSnapshotsNode.Remove();
                }
                else if (MonContainer.SelectedTreeNode == SelectedNode.OneWireSnapshotsNode)
                {
                    MonTreeView.SelectedNode = this.monDataContainer.OneWireSnapshotsNode;
                }

                if (this.monDataContainer.AnalogSnapshots.Count == 0)
                {
                    this.monDataContainer.AnalogSnapshotsNode.Remove();
                }
                else if (MonContainer.SelectedTreeNode == SelectedNode.AnalogSnapshotsNode)
                {
                    MonTreeView.SelectedNode = this.monDataContainer.AnalogSnapshotsNode;
                }

                // This runs after the IO and snapshot groups are handled. If all of them were
                // removed, the Resources node is removed too.
                if (this.monDataContainer.ResourceNode.Nodes.Count == 0)
                {
                    this.monDataContainer.ResourceNode.Remove();
                }

                // The true result is returned only from this branch, after the tree has been
                // built, pruned and focused.
                MonTreeView.Focus();
                return true;
            }
            else
            {
                // With no MTE device selected both the columns and rows are cleared, so no table
                // from an earlier device remains, and false reports that no tree was built.
                RightListView.Items.Clear();
                RightListView.Columns.Clear();
                return false;
            }
        }

        /// <summary>Wypełnia widok wyjść binarnych</summary>
        private void FillBinaryOutputsView(bool RefreshOnly)
        {
            // A changed number of outputs cannot be patched row by row, so RefreshOnly is
            // overridden; e.g. 8 existing rows but 10 outputs forces a full rebuild.
            if (RightListView.Items.Count != monDataContainer.BinaryOutputs.Count)
            {
                RefreshOnly = false;
            }

            // A full rebuild recreates the name, value and status columns, with widths read by
            // GetColWidth under keys MonBO0 to MonBO2 and a default of 100, then empties the rows.
            if (!RefreshOnly)
            {
                RightListView.BeginUpdate();
                RightListView.Columns.Clear();
                RightListView.Columns.Add(AppTxt("txtMon.Nazwa"), GetColWidth("MonBO0", 100), HorizontalAlignment.Left);
                RightListView.Columns.Add(AppTxt("txtMon.Value"), GetColWidth("MonBO1", 100), HorizontalAlignment.Left);
                RightListView.Columns.Add(AppTxt("txtMon.Stan"), GetColWidth("MonBO2", 100), HorizontalAlignment.Left);
                RightListView.Items.Clear();
            }

            // i0 is advanced at the end of the body, after the highlight check has read row i0, so
            // the row index and the output index always match.
            for (int i0 = 0; i0 < monDataContainer.BinaryOutputs.Count; )
            {
                CBinaryIOItem pout = monDataContainer.BinaryOutputs[i0];

                string pinName;
                // A non-empty friendly name is appended in brackets, e.g. Name "Q1" with
                // FriendlyName "Pump" gives "Q1 (Pump)"; an empty one leaves the bare name.
                if (pout.FriendlyName != "")
                {
                    pinName = pout.Name + " (" + pout.FriendlyName + ")";
                }
                else
                {
                    pinName = pout.Name;
                }

                if (!RefreshOnly)
                {
                    //przygotuj wiersz do wstawienia danych
                    ListViewItem item = RightListView.Items.Add(pinName);
                    // The row and every cell carry the output object in Tag, so the output can be
                    // recovered from the row or from any of its cells.
                    item.Tag = pout;

                    //Uzupełnij wartość, jeśli nie wystąpił błąd
                    if (pout.NoError)
                    {
                        // The value cell shows the current state as 0 or 1, or "old->new" while a
                        // change is pending; e.g. Value false, NewValue true and ValueChanged true
                        // give "0->1".
                        var oldValue = pout.Value == true ? "1" : "0";
                        var newValue = pout.NewValue == true ? "1" : "0";
                        var valueStr = pout.ValueChanged == true ? oldValue + "->" + newValue: oldValue;
                        item.SubItems.Add(valueStr).Tag = pout;

                        // The status text follows the current Value, not NewValue, so during a
                        // pending change it still describes the old state.
                        var stanStr = pout.Value == true ? pout.StatusName_true : pout.StatusName_false;
                        item.SubItems.Add(stanStr).Tag = pout;
                    }
                    else
                    {
                        //zwróć błąd jako wartość
                        item.SubItems.Add("??").Tag = pout;
                        item.SubItems.Add("??").Tag = pout;

                    }
                }
                else
                {
                    //wyciagnij element do uzupełnienia
                    ListViewItem item = RightListView.Items[i0];

                    // Refresh reuses row i0 and overwrites its text and the cells at indexes 1 and
                    // 2; index 0 of SubItems is the row text itself.
                    item.Text = pinName;

                    //Uzupełnij wartość, jeśli nie wystąpił błąd
                    if (pout.NoError)
                    {
                        var oldValue = pout.Value == true ? "1" : "0";
                        var newValue = pout.NewValue == true ? "1" : "0";
                        var valueStr = pout.ValueChanged == true ? oldValue + "->" + newValue : oldValue;
                        item.SubItems[1].Text = valueStr;

                        var stanStr = pout.Value == true ? pout.StatusName_true : pout.StatusName_false;
                        item.SubItems[2].Text = stanStr;
                        
                    }
                    else
                    {
                        //zwróć błąd jako wartość
                        item.SubItems[1].Text = "??";
                        item.SubItems[2].Text = "??";
                    }
                }

                //pobierz item z xml'a
                CMTcPinXmlNodeItem xmlItem = SearchForPinXmlNodeItem(pout.Name);
                // Outputs with no matching pin entry, or with no PIN_MODE node under it, keep
                // their colour unchanged.
                if (xmlItem != null)
                {
                    XmlNode inode = Mon_Utils.GetXmlNodeByNameStart(xmlItem.Node, "PIN_MODE");
                    if (inode != null)
                    {
						// Only an attribute named v0 is compared: when its text differs from the
						// PIN_MODE node's inner text, e.g. inner text "2" against v0 "0", the row
						// turns yellow and the scan stops; every other attribute is stepped over.
						for (int k0 = 0; k0 < inode.Attributes.Count; )
						{
							if (inode.Attributes[k0].LocalName != "v0" || inode.InnerText == inode.Attributes[k0].InnerText)
							{
								k0++;
							}
							else
							{
								// Row i0 is the row just created or rewritten for this output in
								// either branch above.
								ListViewItem item = RightListView.Items[i0];
								item.BackColor = Color.Yellow;
								break;
							}
						}
                    }
                }
                i0++;
            }
            RightListView.EndUpdate();
        }

        /// <summary>Wypełnia widok liczników</summary>
        /// <param name="RefreshOnly">Odśwież część elementów</param>
        private void FillCountersView(bool RefreshOnly)
        {
            // No row count check is made here, unlike the binary outputs view: a refresh indexes
            // rows by position and expects one existing row per counter in the same order.
            RightListView.BeginUpdate();
            if (!RefreshOnly)
            {
                RightListView.Columns.Clear();
                // Three columns are laid out: name, representation and value, with width keys
                // MonCs0 to MonCs2 and a default of 100.
                RightListView.Columns.Add(AppTxt("txtMon.Nazwa"), GetColWidth("MonCs0", 100), HorizontalAlignment.Left);
                RightListView.Columns.Add(AppTxt("txtMon.Reprezentacja"), GetColWidth("MonCs1", 100), HorizontalAlignment.Left);
                RightListView.Columns.Add(AppTxt("txtMon.Value"), GetColWidth("MonCs2", 100), HorizontalAlignment.Left);
                RightListView.Items.Clear();
            }

            for (Int32 i0 = 0; i0 < monDataContainer.Counters.Count; ++i0)
            {
                CCounterItem pout = monDataContainer.Counters[i0];

                string pinName;
                if (pout.FriendlyName != "")
                {
                    pinName = pout.Name + " (" + pout.FriendlyName + ")";
                }
                else
                {
					pinName = pout.Name;
                }

                if (!RefreshOnly)
                {
                    //przygotuj wiersz do wstawienia danych
                    ListViewItem item = RightListView.Items.Add(pinName);
                    item.Tag = pout;

                    //Uzupełnij reprezentację
                    string reprName;
                    // The representation cell reads Hex, Bin or Dec; any other view_repr value
                    // shows "#unknown".
                    switch (pout.Repr)
                    {
                        case MT_um.view_repr.HEX_repr:
                            reprName = "Hex";
                            break;
                        case MT_um.view_repr.BIN_repr:
                            reprName = "Bin";
                            break;
                        case MT_um.view_repr.DEC_repr:
                            reprName = "Dec";
                            break;
                        default:
                            reprName = "#unknown";
                            break;
                    }
                    item.SubItems.Add(reprName).Tag = pout;

                    //Uzupełnij wartość, jeśli nie wystąpił błąd
                    if (pout.NoError)
                    {
                        // The counter value is formatted according to its representation, with
                        // INT32 passed as the value type.
                        item.SubItems.Add(GetAnalogValue(pout.Value, pout.Repr, Snapshot_type.SNTYPE_INT32)).Tag = pout;
                    }
                    else
                    {
                        //zwróć błąd jako wartość
                        item.SubItems.Add("??").Tag = pout;
                    }
                }
                else
                {
                    //wyciagnij element do uzupełnienia
                    ListViewItem item = RightListView.Items[i0];

                    item.Text = pinName;

                    //Uzupełnij reprezentację
                    string reprName;
                    // Refresh recomputes the representation as well, so a changed Repr is shown
                    // without a full rebuild.
                    switch (pout.Repr)
                    {
                        case MT_um.view_repr.HEX_repr:
                            reprName = "Hex";
                            break;
                        case MT_um.view_repr.BIN_repr:
                            reprName = "Bin";
                            break;
                        case MT_um.view_repr.DEC_repr:
                            reprName = "Dec";
                            break;
                        default:
                            reprName = "#unknown";
                            break;
                    }
                    item.SubItems[1].Text = reprName;

                    //Uzupełnij wartość, jeśli nie wystąpił błąd
                    if (pout.NoError)
                    {
                        // Same formatting as the full build, written into the value cell at index
                        // 2.
                        item.SubItems[2].Text = GetAnalogValue(pout.Value, pout.Repr, Snapshot_type.SNTYPE_INT32);
                    }
                    else
                    {
                        //zwróć błąd jako wartość
                        item.SubItems[2].Text = "??";
                    }

                }

                //pobierz item z xml'a
                CMTcPinXmlNodeItem xmlItem = SearchForPinXmlNodeItem(pout.Name);
                if (xmlItem != null)
                {
                    // Same highlight rule as for binary outputs: a v0 attribute whose text differs
                    // from the PIN_MODE inner text marks the row yellow and ends the scan.
                    XmlNode inode = Mon_Utils.GetXmlNodeByNameStart(xmlItem.Node, "PIN_MODE");
                    if (inode != null)
                    {
						for (Int32 k0 = 0; k0 < inode.Attributes.Count; ++k0)
						{
							if (inode.Attributes[k0].LocalName == "v0" && inode.InnerText != inode.Attributes[k0].InnerText)
							{
								ListViewItem item = RightListView.Items[i0];
								item.BackColor = Color.Yellow;
								break;
							}
						}
                    }
                }
            }
            RightListView.EndUpdate();
			
        }

        /// <summary>
        /// Wypełnia widok snapshotów.
        /// </summary>
        /// <param name="RefreshOnly">Odśwież część elementów.</param>
        private void FillSnapshotsView(bool RefreshOnly)
        {
            RightListView.BeginUpdate();

            try
            {
                CSnapshotItem snp;
                ListViewItem item;
                ListViewItem.ListViewSubItem subItem;

                // The rows come from the snapshot container tagged on the currently selected tree
                // node, so this view always shows whichever view node is selected; a tag of
                // another type gives null.
                CSnapshotContainer snapshots = MonTreeView.SelectedNode.Tag as CSnapshotContainer;

                // The Stan column exists only when at least one snapshot is a bit (BOOL). The
                // status texts describe a zero or non-zero state, which applies only to bits.
                bool StatusVisible = false;
                for (int f = 0; f < snapshots.Count; ++f)
                {
                    if (snapshots[f].Type == Snapshot_type.SNTYPE_BOOL)
                    {
                        StatusVisible = true;
                        break;
                    }
                }
                // A full build lays out seven fixed columns (name, space, address, type, mask,
                // representation, value) plus Stan when a bit is present, with width keys MonSnp0
                // to MonSnp7.
                if (!RefreshOnly)
                {
                    RightListView.Columns.Clear();                    
                    RightListView.Columns.Add(AppTxt("txtMon.Nazwa"), GetColWidth("MonSnp0", 100), HorizontalAlignment.Left);
                    RightListView.Columns.Add(AppTxt("txtMon.Space"), GetColWidth("MonSnp1", 100), HorizontalAlignment.Left);
                    RightListView.Columns.Add(AppTxt("txtMon.Adres"), GetColWidth("MonSnp2", 100), HorizontalAlignment.Left);
                    RightListView.Columns.Add(AppTxt("txtMon.Typ"), GetColWidth("MonSnp3", 100), HorizontalAlignment.Left);
                    RightListView.Columns.Add(AppTxt("txtMon.Maska"), GetColWidth("MonSnp4", 100), HorizontalAlignment.Right);
                    RightListView.Columns.Add(AppTxt("txtMon.Reprezentacja"), GetColWidth("MonSnp5", 100), HorizontalAlignment.Left);
                    RightListView.Columns.Add(AppTxt("txtMon.Value"), GetColWidth("MonSnp6", 100), HorizontalAlignment.Left);
                    if (StatusVisible)
                    {
                        RightListView.Columns.Add(AppTxt("txtMon.Stan"), GetColWidth("MonSnp7", 100), HorizontalAlignment.Left);
                    }
                    RightListView.Items.Clear();
                }
                else if (RightListView.Columns.Count == 7)
                {
                    // In refresh mode the column set may need to change: with exactly seven
                    // columns and a bit now present, Stan is appended, without a width from
                    // GetColWidth.
                    if (StatusVisible)
                    {
                        RightListView.Columns.Add(AppTxt("txtMon.Stan"));
                    }
                }

                // When no bit remains and an eighth column exists it is removed at index 7; with
                // the step above, the column count stays at 7 or 8.
                if (!StatusVisible)
                {
                    if (RightListView.Columns.Count == 8)
                    {
                        RightListView.Columns.RemoveAt(7);
                    }
                }

                if (snapshots != null)
                {
                    for (int i0 = 0; i0 < snapshots.Count; ++i0)
                    {
                        snp = snapshots[i0];
                        if (!RefreshOnly)
                        {
                            // A full build adds one row per snapshot; the row is white when the
                            // snapshot can be edited and light grey otherwise.
                            item = RightListView.Items.Add(snp.Name);

                            item.BackColor = snp.CanEdit ? Color.White : Color.LightGray;
                            item.Tag = snp;
                            // The space cell shows comboBoxSnapshotSpace's text for the item at
                            // SpaceToSpaceComboIndex(snp.Space), so the table uses the same labels
                            // as that combo box.
                            subItem = item.SubItems.Add(comboBoxSnapshotSpace.GetItemText(comboBoxSnapshotSpace.Items[SpaceToSpaceComboIndex(snp.Space)]));
                            subItem.Tag = snp;
                            // Addresses show in hex with a #H suffix or in decimal with #D, e.g.
                            // 255 gives "FF#H" or "255#D"; subItem still refers to this address
                            // cell when its Tag is set after the type cell is added.
                            subItem = item.SubItems.Add(snp.HexAddress ? string.Format("{0:X}#H", snp.Address).ToUpper() : Convert.ToString(snp.Address) + "#D");
                            item.SubItems.Add(Mon_Utils.SnapshotTypeToString(snp.Type)).Tag = snp;
                            subItem.Tag = snp;
                            // A mask is shown only for the listed multi-byte numeric types; any
                            // other type, BOOL among them, gets an empty mask cell so the
                            // following cells keep their positions.
                            if (snp.Type == Snapshot_type.SNTYPE_INT16 ||
                                snp.Type == Snapshot_type.SNTYPE_UINT16 ||
                                snp.Type == Snapshot_type.SNTYPE_UINT32 ||
                                snp.Type == Snapshot_type.SNTYPE_UINT64 ||
                                snp.Type == Snapshot_type.SNTYPE_INT32 ||
                                snp.Type == Snapshot_type.SNTYPE_INT64 ||
                                snp.Type == Snapshot_type.SNTYPE_DOUBLE ||
                                snp.Type == Snapshot_type.SNTYPE_FLOAT)
                            {
                                item.SubItems.Add(snp.MaskString).Tag = snp;
                            }
                            else
                            {
                                item.SubItems.Add("").Tag = snp;
                            }
                            item.SubItems.Add(Mon_Utils.GetRepString(snp.Repr)).Tag = snp;
                            // The value cell shows GetValue, or "old->new" built from GetValue and
                            // GetNewValue while a write is requested.
                            if (snp.NoError)
                            {
                                string snpText = snp.GetValue();
                                if(snp.RequestToWriteValue)
                                {
                                    snpText = string.Format("{0}->{1}", snp.GetValue(), snp.GetNewValue());
                                }
                                    subItem = item.SubItems.Add(snpText);
                                subItem.Tag = snp;
                                // The status cell is filled only for spaces 1 and 2, other spaces
                                // get an empty cell; IsZero picks StatusName_false and any
                                // non-zero value StatusName_true.
                                if (StatusVisible)
                                {
                                    if (snp.Space == 1 || snp.Space == 2)
                                    {
                                        string stan;
                                        if (snp.IsZero)
                                        {
                                            stan = snp.StatusName_false;
                                        }
                                        else
                                        {
                                            stan = snp.StatusName_true;
                                        }
                                        item.SubItems.Add(stan).Tag = snp;
                                    }
                                    else
                                    {
                                        item.SubItems.Add("");
                                    }
                                }
                            }
                            else
                            {
                                // On a read error the value shows "??", and the status cell gets
                                // "??" for spaces 1 and 2 or an empty text otherwise.
                                item.SubItems.Add("??").Tag = snp;
                                if (snp.Space == 1 || snp.Space == 2)
                                {
                                    item.SubItems.Add("??").Tag = snp;
                                }
                                else
                                {
                                    item.SubItems.Add("");
                                }
                            }
                        }
                        else
                        {
                            //Front - podmiana tylko wartości
                            item = RightListView.Items[i0];

                            // Refresh rewrites every cell, not just the value, so changes to a
                            // snapshot's name, space, address, type, mask or representation appear
                            // without a rebuild.
                            item.BackColor = snp.CanEdit ? Color.White : Color.LightGray;
                            item.Text = snp.Name;
                            // A row built before the status column was added has no cell for it.
                            if (StatusVisible && item.SubItems.Count < 8)
                                item.SubItems.Add("").Tag = snp;

                            // Cells are addressed by fixed index: 1 space, 2 address, 3 type, 4
                            // mask, 5 representation, 6 value, 7 status; index 0 is the row text,
                            // which is why a row with Stan holds 8 sub-items.
                            item.SubItems[1].Text = comboBoxSnapshotSpace.GetItemText(comboBoxSnapshotSpace.Items[SpaceToSpaceComboIndex(snp.Space)]);

                            item.SubItems[2].Text = snp.HexAddress ? string.Format("{0:X}#H", snp.Address).ToUpper() : Convert.ToString(snp.Address) + "#D";
                            item.SubItems[3].Text = Mon_Utils.SnapshotTypeToString(snp.Type);
                            if (snp.Type == Snapshot_type.SNTYPE_INT16 ||
                                snp.Type == Snapshot_type.SNTYPE_UINT16 ||
                                snp.Type == Snapshot_type.SNTYPE_UINT32 ||
                                snp.Type == Snapshot_type.SNTYPE_UINT64 ||
                                snp.Type == Snapshot_type.SNTYPE_INT32 ||
                                snp.Type == Snapshot_type.SNTYPE_INT64 ||
                                snp.Type == Snapshot_type.SNTYPE_DOUBLE ||
                                snp.Type == Snapshot_type.SNTYPE_FLOAT)
                            {
                                item.SubItems[4].Text = snp.MaskString;
                            }
                            else
                            {
                                item.SubItems[4].Text = "";
                            }
                            item.SubItems[5].Text = Mon_Utils.GetRepString(snp.Repr);
                            if (snp.NoError)
                            {
                                string snpText = snp.GetValue();
                                if (snp.RequestToWriteValue)
                                {
                                    snpText = string.Format("{0}->{1}", snp.GetValue(), snp.GetNewValue());
                                }
                                item.SubItems[6].Text = snpText;
                                // Index 7 is written only when StatusVisible, and the top-up step
                                // above makes sure that cell exists.
                                if (StatusVisible)
                                {
                                    if (snp.Space == 1 || snp.Space == 2)
                                    {
                                        string stan;
                                        if (snp.IsZero)
                                        {
                                            stan = snp.StatusName_false;
                                        }
                                        else
                                        {
                                            stan = snp.StatusName_true;
                                        }
                                        item.SubItems[7].Text = stan;
                                    }
                                    else
                                    {
                                        item.SubItems[7].Text = "";
                                    }
                                }
                            }
                            else
                            {
                                // Read errors mirror the full build: "??" in the value cell and,
                                // for spaces 1 and 2, in the status cell too.
                                item.SubItems[6].Text = "??";
                                if (StatusVisible)
                                {
                                    if (snp.Space == 1 || snp.Space == 2)
                                    {
                                        item.SubItems[7].Text = "??";
                                    }
                                    else
                                    {
                                        item.SubItems[7].Text = "";
                                    }
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception err)
            {
                // Any exception, such as an out-of-range row index in refresh mode, is shown in a
                // message box instead of propagating to the caller.
                MessageBox.Show(err.Message);
            }
            // EndUpdate sits after the try/catch, so the list view is redrawn whether or not an
            // exception was caught.
            RightListView.EndUpdate();
        }

        /// <summary>
        /// Wypełnia widok snapshotów wbudowanych w sterownik.
        /// </summary>
        /// <param name="RefreshOnly">Odśwież część elementów.</param>
        private void FillBuildinSnapshotsView(bool RefreshOnly)
        {
            // The built-in view follows the snapshot view's rules with only name, value and
            // optional Stan columns, reading its rows from monDataContainer.BuildInSnapshots.
            RightListView.BeginUpdate();

            try
            {
                CSnapshotItem snp;
                ListViewItem item;
                ListViewItem.ListViewSubItem subItem;

                bool StatusVisible = false;

                for (int f = 0; f < monDataContainer.BuildInSnapshots.Count; ++f)
                {
                    if (monDataContainer.BuildInSnapshots[f].Type == Snapshot_type.SNTYPE_BOOL)
                    {
                        StatusVisible = true;
                        break;
                    }
                }

                if (!RefreshOnly)
                {
                    RightListView.Columns.Clear();
                    // The name column defaults to 400 wide under key MonSnp8, while the value and
                    // status columns reuse the snapshot view's keys MonSnp6 and MonSnp7.
                    RightListView.Columns.Add(AppTxt("txtMon.Nazwa"), GetColWidth("MonSnp8", 400), HorizontalAlignment.Left);

                    RightListView.Columns.Add(AppTxt("txtMon.Value"), GetColWidth("MonSnp6", 100), HorizontalAlignment.Left);

                    if (StatusVisible)
                    {
                        RightListView.Columns.Add(AppTxt("txtMon.Stan"), GetColWidth("MonSnp7", 100), HorizontalAlignment.Left);
                    }
                    RightListView.Items.Clear();
                }
                else if (RightListView.Columns.Count == 2)
                {
                    // Refresh mode adjusts the columns: two columns plus a bit adds Stan, three
                    // columns without a bit drops it, so the count stays at 2 or 3.
                    if (StatusVisible)
                    {
                        RightListView.Columns.Add(AppTxt("txtMon.Stan"));
                    }
                }

                if (!StatusVisible)
                {
                    if (RightListView.Columns.Count == 3)
                    {
                        RightListView.Columns.RemoveAt(2);
                    }
                }

                if (monDataContainer.BuildInSnapshots != null)
                {
                    for (int i0 = 0; i0 < monDataContainer.BuildInSnapshots.Count; ++i0)
                    {
                        snp = monDataContainer.BuildInSnapshots[i0];
                        if (!RefreshOnly)
                        {
                            // The displayed name is looked up as text key "txtMon." plus the
                            // snapshot's name, so each built-in snapshot name is used as a text
                            // key.
                            item = RightListView.Items.Add(AppTxt("txtMon." + snp.Name));
                            item.Tag = snp;
                            
                            // Value and status follow the same rules as in FillSnapshotsView:
                            // "old->new" while a write is requested, and status only for spaces 1
                            // and 2.
                            if (snp.NoError)
                            {
                                string snpText = snp.GetValue();
                                if (snp.RequestToWriteValue)
                                {
                                    snpText = string.Format("{0}->{1}", snp.GetValue(), snp.GetNewValue());
                                }
                                subItem = item.SubItems.Add(snpText);
                                subItem.Tag = snp;
                                if (StatusVisible)
                                {
                                    if (snp.Space == 1 || snp.Space == 2)
                                    {
                                        string stan;
                                        if (snp.IsZero)
                                        {
                                            stan = snp.StatusName_false;
                                        }
                                        else
                                        {
                                            stan = snp.StatusName_true;
                                        }
                                        item.SubItems.Add(stan).Tag = snp;
                                    }
                                    else
                                    {
                                        item.SubItems.Add("");
                                    }
                                }
                            }
                            else
                            {
                                item.SubItems.Add("??").Tag = snp;
                                if (snp.Space == 1 || snp.Space == 2)
                                {
                                    item.SubItems.Add("??").Tag = snp;
                                }
                                else
                                {
                                    item.SubItems.Add("");
                                }

                            }
                        }
                        else
                        {
                            //Front - podmiana tylko wartości
                            // A refresh reuses rows by position, so BuildInSnapshots must keep the
                            // order it had when the rows were created.
                            item = RightListView.Items[i0];

                            // Here SubItems[1] is the value and SubItems[2] the status; with the
                            // row text as cell 0 a full row has 3 entries, which the check below
                            // tops up.
                            item.Text = AppTxt("txtMon." + snp.Name);
                            // A row built before the status column was added has no cell for it.
                            if (StatusVisible && item.SubItems.Count < 3)
                                item.SubItems.Add("").Tag = snp;

                            if (snp.NoError)
                            {
                                string snpText = snp.GetValue();
                                if (snp.RequestToWriteValue)
                                {
                                    snpText = string.Format("{0}->{1}", snp.GetValue(), snp.GetNewValue());
                                }
                                item.SubItems[1].Text = snpText;
                                if (StatusVisible)
                                {
                                    if (snp.Space == 1 || snp.Space == 2)
                                    {
                                        string stan;
                                        if (snp.IsZero)
                                        {
                                            stan = snp.StatusName_false;
                                        }
                                        else
                                        {
                                            stan = snp.StatusName_true;
                                        }
                                        item.SubItems[2].Text = stan;
                                    }
                                    else
                                    {
                                        item.SubItems[2].Text = "";
                                    }
                                }
                            }
                            else
                            {
                                // Read errors put "??" in the value cell; the status cell is
                                // touched only when the Stan column exists.
                                item.SubItems[1].Text = "??";
                                if (StatusVisible)
                                {
                                    if (snp.Space == 1 || snp.Space == 2)
                                    {
                                        item.SubItems[2].Text = "??";
                                    }
                                    else
                                    {
                                        item.SubItems[2].Text = "";
                                    }

                                }
                            }
                        }

                    }
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }
            // As in the other snapshot views, an error is only shown and EndUpdate still runs.
            RightListView.EndUpdate();
        }

        /// <summary>
        /// Wypełnia widok snapshotów przepływu.
        /// </summary>
        /// <param name="RefreshOnly">Odśwież część elementów.</param>
        private void FillFlowSnapshotsView(bool RefreshOnly)
        {
            // Same layout and rules as the built-in view, applied to
            // monDataContainer.FlowSnapshots, with widths read under the same keys MonSnp8,
            // MonSnp6 and MonSnp7.
            RightListView.BeginUpdate();

            try
            {
                CSnapshotItem snp;
                ListViewItem item;
                ListViewItem.ListViewSubItem subItem;

                bool StatusVisible = false;

                // The Stan column appears only when at least one flow snapshot is a bit.
                for (int f = 0; f < monDataContainer.FlowSnapshots.Count; ++f)
                {
                    if (monDataContainer.FlowSnapshots[f].Type == Snapshot_type.SNTYPE_BOOL)
                    {
                        StatusVisible = true;
                        break;
                    }
                }

                if (!RefreshOnly)
                {
                    RightListView.Columns.Clear();
                    RightListView.Columns.Add(AppTxt("txtMon.Nazwa"), GetColWidth("MonSnp8", 400), HorizontalAlignment.Left);

                    RightListView.Columns.Add(AppTxt("txtMon.Value"), GetColWidth("MonSnp6", 100), HorizontalAlignment.Left);

                    if (StatusVisible)
                    {
                        RightListView.Columns.Add(AppTxt("txtMon.Stan"), GetColWidth("MonSnp7", 100), HorizontalAlignment.Left);
                    }
                    RightListView.Items.Clear();
                }
                else if (RightListView.Columns.Count == 2)
                {
                    // In refresh mode the column count is adjusted exactly as in the built-in
                    // view, ending at 2 or 3 columns.
                    if (StatusVisible)
                    {
                        RightListView.Columns.Add(AppTxt("txtMon.Stan"));
                    }
                }

                if (!StatusVisible)
                {
                    if (RightListView.Columns.Count == 3)
                    {
                        RightListView.Columns.RemoveAt(2);
                    }
                }

                if (monDataContainer.FlowSnapshots != null)
                {
                    for (int i0 = 0; i0 < monDataContainer.FlowSnapshots.Count; ++i0)
                    {
                        snp = monDataContainer.FlowSnapshots[i0];
                        if (!RefreshOnly)
                        {
                            // Names are text lookups with key "txtMon." plus the snapshot name, as
                            // in the built-in view.
                            item = RightListView.Items.Add(AppTxt("txtMon." + snp.Name));
                            item.Tag = snp;

                            if (snp.NoError)
                            {
                                string snpText = snp.GetValue();
                                if (snp.RequestToWriteValue)
                                {
                                    snpText = string.Format("{0}->{1}", snp.GetValue(), snp.GetNewValue());
                                }
                                subItem = item.SubItems.Add(snpText);
                                subItem.Tag = snp;
                                // The status cell is filled only for spaces 1 and 2; a zero value
                                // picks StatusName_false and any other value StatusName_true.
                                if (StatusVisible)
                                {
                                    if (snp.Space == 1 || snp.Space == 2)
                                    {
                                        string stan;
                                        if (snp.IsZero)
                                        {
                                            stan = snp.StatusName_false;
                                        }
                                        else
                                        {
                                            stan = snp.StatusName_true;
                                        }
                                        item.SubItems.Add(stan).Tag = snp;
                                    }
                                    else
                                    {
                                        item.SubItems.Add("");
                                    }
                                }
                            }
                            else
                            {
                                // On a read error the value shows "??", and so does the status
                                // cell for spaces 1 and 2; other spaces get an empty cell.
                                item.SubItems.Add("??").Tag = snp;
                                if (snp.Space == 1 || snp.Space == 2)
                                {
                                    item.SubItems.Add("??").Tag = snp;
                                }
                                else
                                {
                                    item.SubItems.Add("");
                                }

                            }
                        }
                        else
                        {
                            //Front - podmiana tylko wartości
                            // A refresh overwrites existing rows by index, in the same order as
                            // FlowSnapshots.
                            item = RightListView.Items[i0];

                            // Cells are indexed as 1 for the value and 2 for the status; the check
                            // below adds a missing status cell so index 2 is valid.
                            item.Text = AppTxt("txtMon." + snp.Name);
                            // A row built before the status column was added has no cell for it.
                            if (StatusVisible && item.SubItems.Count < 3)
                                item.SubItems.Add("").Tag = snp;
                            if (snp.NoError)
                            {
                                string snpText = snp.GetValue();
                                if (snp.RequestToWriteValue)
                                {
                                    snpText = string.Format("{0}->{1}", snp.GetValue(), snp.GetNewValue());
                                }
                                item.SubItems[1].Text = snpText;
                                if (StatusVisible)
                                {
                                    if (snp.Space == 1 || snp.Space == 2)
                                    {
                                        string stan;
                                        if (snp.IsZero)
                                        {
                                            stan = snp.StatusName_false;
                                        }
                                        else
                                        {
                                            stan = snp.StatusName_true;
                                        }
                                        item.SubItems[2].Text = stan;
                                    }
                                    else
                                    {
                                        item.SubItems[2].Text = "";
                                    }
                                }
                            }
                            else
                            {
                                // A read error overwrites the value with "??", and the status as
                                // well when the Stan column is shown.
                                item.SubItems[1].Text = "??";
                                if (StatusVisible)
                                {
                                    if (snp.Space == 1 || snp.Space == 2)
                                    {
                                        item.SubItems[2].Text = "??";
                                    }
                                    else
                                    {
                                        item.SubItems[2].Text = "";
                                    }

                                }
                            }
                        }

                    }
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }
            // EndUpdate runs after the catch in every case, so the list view is always released
            // from update mode.
            RightListView.EndUpdate();
        }
    }
} // namespace WelnoTro
