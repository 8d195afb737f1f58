/*
 * Handles in-place editing of the right-hand list view. A double-click finds the clicked row and
 * column and, based on which tree node is selected (the root settings, binary inputs/outputs,
 * counters, analog inputs or a snapshot group), places an editor control over that cell and
 * records the row or cell in EditedItem. That editor's Leave, KeyUp or SelectedIndexChanged
 * handler later reads EditedItem back. It writes the new value into the model object and its XML
 * node, saves the container, rebuilds the list with BuildListViewView and clears EditedItem.
 * Pressing Return in a text editor only moves focus back to the list, which raises the editor's
 * Leave and commits the edit. The file also holds the list's hotkeys and a helper that formats
 * integers as fixed-width binary strings.
 */
namespace WelnoTro
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Xml;

	using MT_vc;
	using MT_um;

	public partial class WelnoTroControl : RightControl
	{
		/// <summary>
		/// Opens the editor that fits the double-clicked cell. Several independent if blocks are
		/// tested in turn, so a cell can match more than one block. For example, column 0 of a
		/// binary-input row matches the friendly-name block and then enters the binary I/O block
		/// without matching a column there.
		/// </summary>
		private void RightListView_DoubleClick(object sender, EventArgs e)
		{
			// Show editing controls if needed
			Point pm = System.Windows.Forms.Control.MousePosition;
			// MousePosition is in screen coordinates, so it is converted to list-view client
			// coordinates before GetItemAt and GetSubItemAt hit-test it.
			Point p = RightListView.PointToClient(pm);
			int x = p.X;
			int y = p.Y;
			ListViewItem item = RightListView.GetItemAt(x, y);
			if (item != null)
			{
				ListViewItem.ListViewSubItem subItem = item.GetSubItemAt(x, y);
				if (subItem != null)
				{
					// ColNumber stays -1 when the hit sub-item is not found among the row's
					// SubItems. No branch below handles -1, so nothing opens in that case.
					int j, ColNumber = -1;
					for (j = 0; j < item.SubItems.Count; j++)
					{
						if (subItem == item.SubItems[j])
						{ ColNumber = j; break; }
					}

					// Prepare data edit controls
					if (MonTreeView.SelectedNode == monDataContainer.RootNode)
					{
						// On the root node, column 1 of row 0 edits the auto-refresh setting and
						// column 1 of row 1 edits the refresh interval.
						if (ColNumber == 1)
						{
							int ItemIndex = item.Index;
							switch (ItemIndex)
							{
								// Refresh type enabled/disabled
								case 0:
									{
										// Combo index 0 means AutoRefresh is on and index 1 means
										// it is off.
										comboBoxSelectRefreshType.SelectedIndex = ((monDataContainer.AutoRefresh) ? 0 : 1);
										comboBoxSelectRefreshType.Left = subItem.Bounds.Left + 3;
										comboBoxSelectRefreshType.Top = subItem.Bounds.Top;
										comboBoxSelectRefreshType.Visible = true;
										comboBoxSelectRefreshType.Focus();
										break;
									}
								// Refresh interval
								case 1:
									{
										// Both Value and Text are set, so the control shows the
										// current interval as soon as it appears.
										textRefreshInterval.Value = monDataContainer.RefreshInterval;
										textRefreshInterval.Text = monDataContainer.RefreshInterval.ToString();
										textRefreshInterval.Left = subItem.Bounds.Left + 3;
										textRefreshInterval.Top = subItem.Bounds.Top + 2;
										textRefreshInterval.Width = subItem.Bounds.Width;
										textRefreshInterval.Visible = true;
										textRefreshInterval.Focus();
										break;
									}
							}

						}
					}

					// Friendly name of a resource
					if ((ColNumber == 0) && ((MonTreeView.SelectedNode == monDataContainer.BinaryInputsNode) || (MonTreeView.SelectedNode == monDataContainer.BinaryOutputsNode) ||
						(MonTreeView.SelectedNode == monDataContainer.CountersNode) || (MonTreeView.SelectedNode == monDataContainer.AnalogInputsNode)))
					{
						// The friendly name is read from the row's Tag, which holds a binary I/O,
						// counter or analog input item depending on the selected node.
						if (item.Tag is CBinaryIOItem) textEdit.Text = (item.Tag as CBinaryIOItem).FriendlyName;
						else if (item.Tag is CCounterItem) textEdit.Text = (item.Tag as CCounterItem).FriendlyName;
						else textEdit.Text = (item.Tag as CAIItem).FriendlyName;
						textEdit.Left = item.Bounds.Left + 3;
						textEdit.Top = item.Bounds.Top + 2;
						textEdit.Width = RightListView.Columns[0].Width - 3;
						textEdit.Visible = true;
						// EditedItem holds the whole row here, and Save_textEditData casts it back
						// to a ListViewItem when textEdit loses focus.
						EditedItem = item;
						textEdit.Focus();
					}

					// Binary I/O data
					if ((MonTreeView.SelectedNode == monDataContainer.BinaryInputsNode) || (MonTreeView.SelectedNode == monDataContainer.BinaryOutputsNode))
					{
						// Column 1 of a binary output does not open an editor. It only records the
						// inverted Value as NewValue and sets RefreshViewRequest; no device value
						// is written here.
						if (ColNumber == 1)
						{
							int ItemIndex = item.Index;
							if (MonTreeView.SelectedNode == monDataContainer.BinaryOutputsNode)
							{
								// The row index is used directly as an index into BinaryOutputs,
								// so the list rows must be in the same order as that collection.
								CBinaryIOItem Item = monDataContainer.BinaryOutputs[ItemIndex];
								Item.NewValue = !Item.Value;
								RefreshViewRequest = true;
							}
						}
						// Column 2 opens the panel with the true and false status names.
						// EditValuesPanel_Leave writes the edited names back.
						if (ColNumber == 2) // status names
						{
							int ItemIndex = item.Index;
							if (MonTreeView.SelectedNode == monDataContainer.BinaryInputsNode)
							{
								CBinaryIOItem Item = monDataContainer.BinaryInputs[ItemIndex];
								textTrue.Text = Item.StatusName_true;
								textFalse.Text = monDataContainer.BinaryInputs[ItemIndex].StatusName_false;
							}
							if (MonTreeView.SelectedNode == monDataContainer.BinaryOutputsNode)
							{
								CBinaryIOItem Item = monDataContainer.BinaryOutputs[ItemIndex];
								textTrue.Text = Item.StatusName_true;
								textFalse.Text = monDataContainer.BinaryOutputs[ItemIndex].StatusName_false;
							}

							// Make the panel stayinside the listview
							if ((EditValuesPanel.Width + subItem.Bounds.Left + 2) > RightListView.Width)
								EditValuesPanel.Left = (RightListView.Width - EditValuesPanel.Width);
							else
								EditValuesPanel.Left = subItem.Bounds.Left + 2;

							// Left was clamped above so the panel fits inside the list. For
							// example, with a list width of 400, a panel width of 150 and a cell
							// at x=300, 150+300+2=452 exceeds 400, so Left becomes 250.
							EditValuesPanel.Top = subItem.Bounds.Top;
							EditValuesPanel.Visible = true;

							// The row is stored, not the cell, because EditValuesPanel_Leave casts
							// EditedItem to ListViewItem to get its index.
							EditedItem = item;
							textTrue.Focus();
						}
					}

					// Counters
					if (MonTreeView.SelectedNode == monDataContainer.CountersNode)
					{
						int ItemIndex = item.Index;

						// Representation 
						if (ColNumber == 1)
						{
							// The counter is read from the cell's own Tag rather than the row's
							// Tag.
							view_repr repr = (subItem.Tag as CCounterItem).Repr;
							switch (repr)
							{
								// Combo order is 0=HEX, 1=BIN, 2=DEC.
								// comboBoxAnalogRepresent_SelectedIndexChanged maps the indexes
								// back with the same order, so the two places must stay in step.
								case view_repr.BIN_repr: comboBoxRepresentation.SelectedIndex = 1; break;
								case view_repr.DEC_repr: comboBoxRepresentation.SelectedIndex = 2; break;
								case view_repr.HEX_repr: comboBoxRepresentation.SelectedIndex = 0; break;
							}

							comboBoxRepresentation.Left = subItem.Bounds.Left + 2;
							comboBoxRepresentation.Width = subItem.Bounds.Width;
							comboBoxRepresentation.Top = subItem.Bounds.Top;
							comboBoxRepresentation.Visible = true;
							comboBoxRepresentation.Focus();
							// EditedItem holds the sub-item here, and the representation handler
							// casts it to ListViewSubItem.
							EditedItem = subItem;
						}
					}

					// Analog inputs
					if (MonTreeView.SelectedNode == monDataContainer.AnalogInputsNode)
					{
						int ItemIndex = item.Index;

						// Representation 
						if (ColNumber == 1)
						{
							view_repr repr = (subItem.Tag as CAIItem).Repr;
							switch (repr)
							{
								case view_repr.BIN_repr: comboBoxRepresentation.SelectedIndex = 1; break;
								case view_repr.DEC_repr: comboBoxRepresentation.SelectedIndex = 2; break;
								case view_repr.HEX_repr: comboBoxRepresentation.SelectedIndex = 0; break;
							}

							comboBoxRepresentation.Left = subItem.Bounds.Left + 2;
							comboBoxRepresentation.Width = subItem.Bounds.Width;
							comboBoxRepresentation.Top = subItem.Bounds.Top;
							comboBoxRepresentation.Visible = true;
							comboBoxRepresentation.Focus();
							EditedItem = subItem;
						}
					}

					// Snapshot rows are shown when the selected tree node is a child of the
					// snapshots node, meaning one snapshot group.
					if (MonTreeView.SelectedNode.Parent == monDataContainer.SnapshotsNode)
					{
						if (ColNumber == 0)
						{
							// Snapshots pin selection
							FillWithPinData();
							comboBoxPins.Left = subItem.Bounds.Left + 2;
							comboBoxPins.Top = subItem.Bounds.Top;
							// The pin combo is sized to reach the left edge of the second column.
							comboBoxPins.Width = item.SubItems[1].Bounds.Left;
							comboBoxPins.Height = subItem.Bounds.Height + 0;
							comboBoxPins.Text = (item.Tag as CSnapshotItem).Name;
							comboBoxPins.Visible = true;
							EditedItem = item;
							comboBoxPins.Focus();
						}
						if (ColNumber == 3)
						{
							// Type
							CSnapshotItem snap = item.Tag as CSnapshotItem;
							// The type combo is refilled for this snapshot. The loop below then
							// tries to preselect the entry matching the snapshot's current type
							// string.
							FillSnapshotsTypeCombo(snap);
							comboBoxSnapshotType.Left = subItem.Bounds.Left + 2;
							comboBoxSnapshotType.Top = subItem.Bounds.Top;
							comboBoxSnapshotType.Width = subItem.Bounds.Width;
							comboBoxSnapshotType.Height = subItem.Bounds.Height;
							comboBoxSnapshotType.Visible = true;
							string sns = Mon_Utils.SnapshotTypeToString(snap.Type);

							int i;
							for (i = 0; i < comboBoxSnapshotType.Items.Count; i++)
							{
								if (comboBoxSnapshotType.Items[i] == (object)sns) { comboBoxSnapshotType.SelectedIndex = i; }
							}
							EditedItem = item;
							comboBoxSnapshotType.Focus();

						}
						if (ColNumber == 2)
						{
							// Address
							// Edit address if needed
							CSnapshotItem snap = item.Tag as CSnapshotItem;

							// Position the edit control
							textBoxEditAdress.Left = subItem.Bounds.Left + 3;
							textBoxEditAdress.Top = subItem.Bounds.Top + 2;
							textBoxEditAdress.Width = subItem.Bounds.Width - 1;
							textBoxEditAdress.Height = subItem.Bounds.Height;
							// Set proper text in edit control
							string s;
							// Decimal addresses get a #D suffix and hex addresses a #H suffix. For
							// example, address 255 shows as 255#D, or FF#H when HexAddress is set.
							if (snap.HexAddress == false) { s = Convert.ToString(snap.Address) + "#D"; }
							else { s = string.Format("{0:X}#H", snap.Address).ToUpper(); }
							textBoxEditAdress.Text = s;
							textBoxEditAdress.Visible = true;
							EditedItem = item;
							textBoxEditAdress.Focus();
						}
						if (ColNumber == 1) // Space
						{

							// The space column reads the snapshot from the cell's Tag and opens
							// the combo only when the Tag holds a snapshot.
							CSnapshotItem snap = subItem.Tag as CSnapshotItem;
							if (snap != null)
							{
								comboBoxSnapshotSpace.Left = subItem.Bounds.Left + 2;
								comboBoxSnapshotSpace.Top = subItem.Bounds.Top;
								comboBoxSnapshotSpace.Width = subItem.Bounds.Width;
								comboBoxSnapshotSpace.SelectedIndex = SpaceToSpaceComboIndex(snap.Space);
								comboBoxSnapshotSpace.Visible = true;
								comboBoxSnapshotSpace.Focus();
								EditedItem = subItem;
							}
						}
						if (ColNumber == 4) // Mask edit
						{
							CSnapshotItem snap = subItem.Tag as CSnapshotItem;
							// The mask editor opens only for the numeric snapshot types listed
							// here. BOOL and STRING snapshots get no mask editor.
							if ((snap.Type == Snapshot_type.SNTYPE_INT16) ||
								(snap.Type == Snapshot_type.SNTYPE_UINT16) ||
								(snap.Type == Snapshot_type.SNTYPE_UINT32) ||
								(snap.Type == Snapshot_type.SNTYPE_INT64) ||
								(snap.Type == Snapshot_type.SNTYPE_INT32) ||
								(snap.Type == Snapshot_type.SNTYPE_UINT64) ||
								(snap.Type == Snapshot_type.SNTYPE_DOUBLE) ||
								(snap.Type == Snapshot_type.SNTYPE_FLOAT))
							{

								if (snap != null)
								{
									uiMaskComboBox.Left = subItem.Bounds.Left + 3;
									uiMaskComboBox.Top = subItem.Bounds.Top + 3;
									uiMaskComboBox.Width = subItem.Bounds.Width;
									uiMaskComboBox.Visible = true;
									uiMaskComboBox.Text = snap.MaskString;
									uiMaskComboBox.Focus();
									// The mask combo keeps its snapshot in its own Tag, and
									// EditedItem is not set for this editor.
									uiMaskComboBox.Tag = snap;
								}
							}
						}
						if (ColNumber == 5) // Representation
						{
							// Representation 
							view_repr repr = (subItem.Tag as CSnapshotItem).Repr;
							switch (repr)
							{
								case view_repr.BIN_repr: comboBoxRepresentation.SelectedIndex = 1; break;
								case view_repr.DEC_repr: comboBoxRepresentation.SelectedIndex = 2; break;
								case view_repr.HEX_repr: comboBoxRepresentation.SelectedIndex = 0; break;
							}

							comboBoxRepresentation.Left = subItem.Bounds.Left + 2;
							comboBoxRepresentation.Top = subItem.Bounds.Top;
							comboBoxRepresentation.Width = subItem.Bounds.Width;
							comboBoxRepresentation.Visible = true;
							comboBoxRepresentation.Focus();
							EditedItem = subItem;
						}
						if (ColNumber == 6) // Value
						{
							CSnapshotItem snap = item.Tag as CSnapshotItem;
							// A value can be edited only for binary-output or counter snapshots
							// whose CanEdit is true.
							if ((snap != null) && ((snap.Space == (int)CSnapshotItem.SnapshotItemSpaces.BinaryOutput) ||
								(snap.Space == (int)CSnapshotItem.SnapshotItemSpaces.Counter)) && (snap.CanEdit == true))
							{
								if (snap.Space == (int)CSnapshotItem.SnapshotItemSpaces.BinaryOutput)
								{
									// A binary-output snapshot is toggled at once: NewValue
									// becomes 1 when the current value is zero, and 0 otherwise.
									snap.NewValue = snap.IsZero ? 1UL : 0UL;
								}
								else
								{
									if ((EditValuesPanel.Width + subItem.Bounds.Left + 2) > RightListView.Width)
										uiSnapshotNewValueTextEdit.Left = RightListView.Width - EditValuesPanel.Width;
									else
										uiSnapshotNewValueTextEdit.Left = subItem.Bounds.Left + 2;

									uiSnapshotNewValueTextEdit.Left = subItem.Bounds.Left + 2;
									uiSnapshotNewValueTextEdit.Top = subItem.Bounds.Top;
									uiSnapshotNewValueTextEdit.Width = subItem.Bounds.Width;
									uiSnapshotNewValueTextEdit.Visible = true;
									uiSnapshotNewValueTextEdit.Focus();
									// The counter editor starts with the snapshot's current value
									// text and keeps the snapshot in its Tag.
									uiSnapshotNewValueTextEdit.Text = snap.GetValue();
									uiSnapshotNewValueTextEdit.Tag = snap;
									EditedItem = subItem;
								}
							}
						}
						if (ColNumber == 7) // Status Names
						{
							CSnapshotItem snap = item.Tag as CSnapshotItem;
							// Status names apply only to BOOL snapshots. Other types ignore a
							// double-click on column 7.
							if ((snap != null) && (snap.Type == Snapshot_type.SNTYPE_BOOL))
							{
								textTrue.Text = snap.StatusName_true;
								textFalse.Text = snap.StatusName_false;

								// Make the panel stayinside the listview
								if ((EditValuesPanel.Width + subItem.Bounds.Left + 2) > RightListView.Width)
									EditValuesPanel.Left = (RightListView.Width - EditValuesPanel.Width);
								else
									EditValuesPanel.Left = subItem.Bounds.Left + 2;

								EditValuesPanel.Top = subItem.Bounds.Top;
								EditValuesPanel.Visible = true;

								// As for binary I/O, the row is stored so EditValuesPanel_Leave
								// can read the snapshot from its Tag.
								EditedItem = item;
								textTrue.Focus();
							}
						}
					}
				} // end if (subItem != null)
			} // end if (item != null)
		}

		private void MonComboBox_Leave(object sender, EventArgs e)
		{
		}

		private void EditValuesPanel_Leave(object sender, EventArgs e)
		{
			// The panel is hidden first; the rest of the handler commits the two status names.
			EditValuesPanel.Visible = false;

			int ItemIndex = (EditedItem as ListViewItem).Index;
			if (EditedItem != null)
			{
				// Binary I/O
				if (MonTreeView.SelectedNode == monDataContainer.BinaryInputsNode)
				{
					// The row index is used directly as the index into BinaryInputs, which relies
					// on the list order matching the collection.
					CBinaryIOItem Bi = monDataContainer.BinaryInputs[ItemIndex];
					Bi.StatusName_true = textTrue.Text;
					Bi.StatusName_false = textFalse.Text;
					BuildListViewView(MonTreeView.SelectedNode, true);
					// Each commit updates the model, rebuilds the list, writes the status names to
					// XML and saves.
					monDataContainer.SaveStatusToXml(Bi.Id, textTrue.Text, textFalse.Text);
					monDataContainer.Save();
				}
				if (MonTreeView.SelectedNode == monDataContainer.BinaryOutputsNode)
				{
					CBinaryIOItem Bi = monDataContainer.BinaryOutputs[ItemIndex];
					Bi.StatusName_true = textTrue.Text;
					Bi.StatusName_false = textFalse.Text;
					BuildListViewView(MonTreeView.SelectedNode, true);
					monDataContainer.SaveStatusToXml(Bi.Id, textTrue.Text, textFalse.Text);
					monDataContainer.Save();
				}

				// Snapshots
				if (MonTreeView.SelectedNode.Parent == monDataContainer.SnapshotsNode)
				{
					// For snapshots, the snapshot is taken from the edited row's Tag instead of by
					// index.
					ListViewItem item = EditedItem as ListViewItem;
					if (item != null)
					{
						CSnapshotItem snap = item.Tag as CSnapshotItem;
						if (snap != null)
						{
							snap.StatusName_true = textTrue.Text;
							snap.StatusName_false = textFalse.Text;
							BuildListViewView(MonTreeView.SelectedNode, true);
							monDataContainer.SaveStatusToXml(snap.Id, textTrue.Text, textFalse.Text);
							monDataContainer.Save();
						}
					}
				}
			}
			EditedItem = null;
		}

		private void comboBoxAnalogRepresent_Leave(object sender, EventArgs e)
		{
			// Hides the representation combo; the value itself is committed by
			// comboBoxAnalogRepresent_SelectedIndexChanged.
			comboBoxRepresentation.Visible = false;
		}

		/// <summary>
		/// Converting function
		/// </summary>
		private string GetBinaryString(long val, Snapshot_type type)
		{

			// Builds the binary digit string of val and left-pads it with zeros to the bit width
			// of the type. UNKNOWN, STRING and unlisted types throw.
			int BinLen;

			switch (type)
			{
				case Snapshot_type.SNTYPE_UNKNOWN: throw (new Exception("#UNKNOWN"));
				case Snapshot_type.SNTYPE_BOOL: BinLen = 1; break;
				case Snapshot_type.SNTYPE_INT16: BinLen = 16; break; // 16
				case Snapshot_type.SNTYPE_UINT16: BinLen = 16; break; // 16
				case Snapshot_type.SNTYPE_INT32: BinLen = 32; break; // 32
				case Snapshot_type.SNTYPE_UINT32: BinLen = 32; break; // 32
				case Snapshot_type.SNTYPE_INT64: BinLen = 64; break; // 64
				case Snapshot_type.SNTYPE_UINT64: BinLen = 64; break; // 64
				case Snapshot_type.SNTYPE_FLOAT: BinLen = 16; break; // 16
				case Snapshot_type.SNTYPE_STRING: throw (new Exception("#11"));
				case Snapshot_type.SNTYPE_DOUBLE: BinLen = 64; break; // 64
				default: throw (new Exception("#11"));
			}

			string s = string.Empty;
			long r, o;
			r = val;
			// Takes the remainder by 2 and prepends it, then halves. For val=5 with INT16 this
			// gives 1, 01 and 101, which is then padded to 0000000000000101.
			do
			{
				o = r % 2;
				// For a negative val, % gives -1 and / truncates toward zero, so the digits are
				// those of the absolute value. For example, -5 also yields 101 before padding.
				if (o == -1) { o = 1; }
				s = o.ToString() + s;
				r = r / 2;
			}
			while (r != 0);

			if (s == "") { s = "0"; }
			// The string is padded but never cut. A value with more digits than BinLen, such as 2
			// for BOOL giving 10, comes back longer than the width.
			if (s.Length < BinLen) { do { s = "0" + s; } while (s.Length < BinLen); }
			return s;
		}

		private void comboBoxAnalogRepresent_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Runs only when EditedItem holds a sub-item, which the counter, analog input and
			// snapshot representation editors set.
			ListViewItem.ListViewSubItem subItem = EditedItem as ListViewItem.ListViewSubItem;
			if (subItem != null)
			{
				if (MonTreeView.SelectedNode == monDataContainer.AnalogInputsNode)
				{
					CAIItem analog = subItem.Tag as CAIItem;
					// Index 0=HEX, 1=BIN, 2=DEC, the same order used when the combo was opened.
					switch (comboBoxRepresentation.SelectedIndex)
					{
						case 0: analog.Repr = view_repr.HEX_repr; break;
						case 1: analog.Repr = view_repr.BIN_repr; break;
						case 2: analog.Repr = view_repr.DEC_repr; break;
					}
					SaveReprToXml(analog.Node, analog.Repr);
					monDataContainer.Save();
				}

				else if (MonTreeView.SelectedNode.Parent == monDataContainer.SnapshotsNode)
				{
					CSnapshotItem snap = subItem.Tag as CSnapshotItem;
					switch (comboBoxRepresentation.SelectedIndex) // converting mode by combobox
					{
						case 0: snap.Repr = view_repr.HEX_repr; break;
						case 1:
							{
								snap.Repr = view_repr.BIN_repr;
								// For snapshots, switching to BIN or DEC also turns a FLOAT type
								// into INT32. That is why the type is written to XML below along
								// with the representation.
								if (snap.Type == Snapshot_type.SNTYPE_FLOAT)
								{ snap.Type = Snapshot_type.SNTYPE_INT32; }
							}; break;
						case 2:
							{
								snap.Repr = view_repr.DEC_repr;
								if (snap.Type == Snapshot_type.SNTYPE_FLOAT) { snap.Type = Snapshot_type.SNTYPE_INT32; }
							}; break;
					}
					// The representation goes to the snapshot's XML node, then the type, then the
					// container is saved.
					SaveReprToXml(snap.Node, snap.Repr);
					SnapshotTypeToXml(snap);
					monDataContainer.Save();
				}

				else if (MonTreeView.SelectedNode == monDataContainer.CountersNode)
				{
					CCounterItem cntr = subItem.Tag as CCounterItem;
					switch (comboBoxRepresentation.SelectedIndex) // converting mode by combobox
					{
						case 0: cntr.Repr = view_repr.HEX_repr; break;
						case 1: cntr.Repr = view_repr.BIN_repr; break;
						case 2: cntr.Repr = view_repr.DEC_repr; break;
					}
					SaveReprToXml(cntr.Node, cntr.Repr);
					monDataContainer.Save();
				}
				// The list is rebuilt so the new representation shows, and the edit is closed.
				BuildListViewView(MonTreeView.SelectedNode, true);
				EditedItem = null;
			}
			// Focus returns to the list even when no edit was in progress.
			RightListView.Focus();

		}

		private void RightListView_KeyUp(object sender, KeyEventArgs e) // hotkeys
		{
			// Ctrl+A selects every row in the list.
			if ((e.KeyCode == Keys.A) && (e.Control == true))
			{
				int z = 0;
				while (z < RightListView.Items.Count) { RightListView.Items[z].Selected = true; z++; }
			}
			if (e.KeyCode == Keys.F5)
			{
				// F5 only raises ReadDataRequest; the read itself is not started here.
				ReadDataRequest = true;
			}
			if (e.KeyCode == Keys.Delete)
			{
				DeleteParamButtonClicked();
			}
			// Insert adds a blank snapshot only when the selected tree node's Tag is a snapshot
			// container.
			CSnapshotContainer o = MonTreeView.SelectedNode.Tag as CSnapshotContainer;
			if (o != null)
			{
				if (e.KeyCode == Keys.Insert) { AddNewBlankSnapshot(o, null); }
			}
		}

		private void textEdit_Leave(object sender, EventArgs e)
		{
			// Commits before hiding, because Save_textEditData reads textEdit.Text and EditedItem.
			Save_textEditData();
			textEdit.Visible = false;
		}

		private void textEdit_KeyUp(object sender, KeyEventArgs e)
		{
			// Return moves focus to the list, which raises textEdit's Leave and commits the name.
			if (e.KeyCode == Keys.Return)
			{
				RightListView.Focus();
			}
		}

		/// <summary>
		/// Fills Pin-selecting combobox with pin data.
		/// </summary>
		private void FillWithPinData()
		{
			// comboBoxPins.Items and PinComboBoxList are filled in the same order, so a combo
			// index picks the matching object. Both are cleared first to keep them aligned.
			comboBoxPins.Items.Clear();
			PinComboBoxList.Clear();

			// Add binary intput pins
			for (int i = 0; i < monDataContainer.BinaryInputs.Count; i++)
			{
				CBinaryIOItem bi = monDataContainer.BinaryInputs[i];
				// The label is Name, or Name (FriendlyName) when a friendly name is set.
				string str = (bi.FriendlyName != "") ? (bi.Name + " (" + bi.FriendlyName + ")") : (bi.Name);
				comboBoxPins.Items.Add(str);
				PinComboBoxList.Add(bi);
			}

			// Add Binary outputs
			for (int i = 0; i < monDataContainer.BinaryOutputs.Count; i++)
			{
				CBinaryIOItem bo = monDataContainer.BinaryOutputs[i];
				string str = (bo.FriendlyName != "") ? (bo.Name + " (" + bo.FriendlyName + ")") : (bo.Name);
				comboBoxPins.Items.Add(str);
				PinComboBoxList.Add(bo);
			}

			// Add counters
			for (int i = 0; i < monDataContainer.Counters.Count; i++)
			{
				CCounterItem cntr = monDataContainer.Counters[i];
				string str = (cntr.FriendlyName != "") ? (cntr.Name + " (" + cntr.FriendlyName + ")") : (cntr.Name);
				comboBoxPins.Items.Add(str);
				PinComboBoxList.Add(cntr);
			}

			// Add analog inputs
			for (int i = 0; i < monDataContainer.AnalogInputs.Count; i++)
			{
				CAIItem ai = monDataContainer.AnalogInputs[i];
				string str = (ai.FriendlyName != "") ? (ai.Name + " (" + ai.FriendlyName + ")") : (ai.Name);
				comboBoxPins.Items.Add(str);
				PinComboBoxList.Add(ai);
			}

			// Add snapshot items
			for (int i = 0; i < monDataContainer.UserSnapshots.Count; i++)
			{
				CSnapshotContainer scont = monDataContainer.UserSnapshots[i];
				if (scont != null)
				{
					for (int j = 0; j < scont.Count; j++)
					{
						CSnapshotItem item = scont.Item(j);
						// Snapshot entries are labelled with the group name and item name,
						// separated by a backslash.
						comboBoxPins.Items.Add(scont.Name + "\\" + item.Name);
						PinComboBoxList.Add(scont.Item(j));
					}
				}
			}
		}

		private void Save_textEditData()
		{
			if (EditedItem != null)
			{
				ListViewItem item;
				// Item editing saving
				TreeNode node = MonTreeView.SelectedNode;
				// Friendly names are edited on whole rows, so EditedItem must be a ListViewItem
				// here. The target item type is chosen by the selected tree node.
				item = EditedItem as ListViewItem;
				if (item != null)
				{
					// Binary I/O
					if (node == monDataContainer.BinaryInputsNode)
					{
						CBinaryIOItem bi = (item.Tag as CBinaryIOItem);
						bi.FriendlyName = textEdit.Text;
						SaveFriendlyNameToXml(bi.Node, textEdit.Text);
					}
					else if (node == monDataContainer.BinaryOutputsNode)
					{
						CBinaryIOItem bo = (item.Tag as CBinaryIOItem);
						bo.FriendlyName = textEdit.Text;
						SaveFriendlyNameToXml(bo.Node, textEdit.Text);
					}

					// Counters
					else if (node == monDataContainer.CountersNode)
					{
						CCounterItem cn = (item.Tag as CCounterItem);
						cn.FriendlyName = textEdit.Text;
						SaveFriendlyNameToXml(cn.Node, textEdit.Text);
					}

					// Analog Inputs
					else if (node == monDataContainer.AnalogInputsNode)
					{
						CAIItem ai = (item.Tag as CAIItem);
						ai.FriendlyName = textEdit.Text;
						SaveFriendlyNameToXml(ai.Node, textEdit.Text);
					}

				}
				// The list is rebuilt and the edit is cleared whenever an edit was pending, even
				// if EditedItem was not a row.
				BuildListViewView(MonTreeView.SelectedNode, true);
				EditedItem = null;
			}
		}

		private void comboBoxPins_SelectedIndexChanged(object sender, EventArgs e)
		{
			comboBoxPins.Visible = false;
		}

		private void comboBoxPins_Leave(object sender, EventArgs e)
		{
			// Commits the pin choice before hiding, while EditedItem still points to the edited
			// row.
			SaveComboBoxPinsData();
			comboBoxPins.Visible = false;
			EditedItem = null;
		}

		/// <summary>
		/// requires "EditedItem"
		/// </summary>
		private void SaveComboBoxPinsData()
		{
			// Expects EditedItem to hold the snapshot row set by the double-click on column 0.
			CSnapshotItem snap = ((EditedItem as ListViewItem).Tag as CSnapshotItem);
			if (snap != null)
			{
				// save name of pin as shown in combobox
				XmlNode xn = snap.Node; ;
				// Writes the combo text into the snapshot's Name XML child, creating that child
				// when it is missing.
				xn = Mon_Utils.GetXmlNodeByName(xn, "Name");
				if (xn != null)
				{
					snap.Name = comboBoxPins.Text;
					xn.InnerText = comboBoxPins.Text;
				}
				else
				{
					snap.Name = comboBoxPins.Text;
					xn = Mon_Utils.CreateXmlChild(snap.Node, "Name");
					xn.InnerText = comboBoxPins.Text;
				}

				// Set address and space
				if (comboBoxPins.SelectedIndex != -1)
				{
					// Text typed by hand leaves SelectedIndex at -1, so only the name changes. A
					// chosen entry is looked up in the parallel PinComboBoxList.
					object SelectedObject = PinComboBoxList[comboBoxPins.SelectedIndex];

					// Analog input and counter pins copy the address and set an INT16 type.
					if (SelectedObject is CAIItem)
					{
						CAIItem ai = SelectedObject as CAIItem;
						snap.Name = comboBoxPins.Text;
						snap.Space = (int)CSnapshotItem.SnapshotItemSpaces.AnalogInput;
						snap.Address = ai.Address;
						snap.Type = Snapshot_type.SNTYPE_INT16;
					}
					else if (SelectedObject is CCounterItem)
					{
						CCounterItem cn = SelectedObject as CCounterItem;
						snap.Name = comboBoxPins.Text;
						snap.Address = cn.Address;
						snap.Space = (int)CSnapshotItem.SnapshotItemSpaces.AnalogInput;
						snap.Type = Snapshot_type.SNTYPE_INT16;
					}
					else if (SelectedObject is CSnapshotItem)
					{
						// If snapshot is assigned, all properties gets from it
						CSnapshotItem sss = SelectedObject as CSnapshotItem;
						// Choosing another snapshot copies all its properties, so the name becomes
						// that snapshot's name rather than the combo text.
						snap.Name = sss.Name;
						snap.Address = sss.Address;
						snap.Space = sss.Space;
						snap.Type = sss.Type;
						snap.StatusName_false = sss.StatusName_false;
						snap.StatusName_true = sss.StatusName_true;
						snap.HexAddress = sss.HexAddress;
						snap.Repr = sss.Repr;
					}
					else if (SelectedObject is CBinaryIOItem)
					{
						CBinaryIOItem bi = SelectedObject as CBinaryIOItem;
						snap.Name = comboBoxPins.Text;
						// Binary pins take the BinaryInput or BinaryOutput space according to
						// which collection holds them, with a BOOL type.
						if (monDataContainer.BinaryInputs.Contains(bi))
						{
							snap.Address = bi.Address;
							snap.Space = (int)CSnapshotItem.SnapshotItemSpaces.BinaryInput;
							snap.Type = Snapshot_type.SNTYPE_BOOL;
						}
						if (monDataContainer.BinaryOutputs.Contains(bi))
						{
							snap.Address = bi.Address;
							snap.Space = (int)CSnapshotItem.SnapshotItemSpaces.BinaryOutput;
							snap.Type = Snapshot_type.SNTYPE_BOOL;
						}
					}
				}
				// The whole snapshot is written back to XML, saved, and the list rebuilt.
				snap.SaveToXml(null);
				monDataContainer.Save();

				BuildListViewView(MonTreeView.SelectedNode, true);
			}
		}

		private void textBoxEditAdress_Leave(object sender, EventArgs e)
		{
			// The address and hex flag are boxed so ValidSnapshotAddress can return them by ref as
			// ValueType.
			ValueType address = 0;
			ValueType hex = false;
			if (ValidSnapshotAddress(textBoxEditAdress.Text, ref address, ref hex))
			{
				ListViewItem item = EditedItem as ListViewItem;
				if (item != null)
				{
					CSnapshotItem snap = item.Tag as CSnapshotItem;
					snap.Address = (uint)(int)address;
					snap.HexAddress = (bool)hex;

					XmlNode NodeAdd;
					// Only Address and ShowAddAsHex nodes that already exist are updated; missing
					// nodes are not created.
					NodeAdd = Mon_Utils.GetXmlNodeByName(snap.Node, "Address");
					if (NodeAdd != null)
					{ NodeAdd.InnerText = Convert.ToString(snap.Address); }
					NodeAdd = Mon_Utils.GetXmlNodeByName(snap.Node, "ShowAddAsHex");
					if (NodeAdd != null) { NodeAdd.InnerText = ((snap.HexAddress) ? "True" : "False"); }
					monDataContainer.Save();
				}
			}
			// The editor is hidden and the list rebuilt whether or not the text parsed, so invalid
			// text is dropped.
			textBoxEditAdress.Visible = false;
			BuildListViewView(MonTreeView.SelectedNode, true);
		}

		private void textBoxEditAdress_KeyUp(object sender, KeyEventArgs e)
		{
			// Return moves focus to the list, which raises the address box's Leave and commits the
			// address.
			if (e.KeyCode == Keys.Return)
			{
				RightListView.Focus();
			}
		}

		private void comboBoxPins_KeyUp(object sender, KeyEventArgs e)
		{
			// Return moves focus to the list, which raises comboBoxPins_Leave and saves the pin.
			if (e.KeyCode == Keys.Return)
			{
				RightListView.Focus();
			}
		}
	}
}
