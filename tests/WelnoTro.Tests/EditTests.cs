/*
 * Drives the monitor plug-in's editing of views, parameters, resources and refresh settings inside
 * the host window, through the plug-in's private handlers and fields, which the Host helper
 * reaches by reflection. Most tests go through EditAndReopen: the edit and a first check run in
 * one window, then the same check runs in a second window opened on the same .mtc file, so each
 * expectation must hold both in memory and after reopening. A modal dialog is answered by a timer
 * that Host.Answer arms before the click that opens it. In the sample, Overview starts with Pump
 * running, Door, Set point and Level, and Registers holds Flow rate. The last tests check naming,
 * limits and address parsing in one window, without reopening.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using MT_um;
using WelnoTro;
using Xunit;

namespace WelnoTro.Tests
{
    /// <summary>Editing views, parameters and settings, and what the user's file keeps of it.</summary>
    public class EditTests
    {
        /// <summary>
        /// The names come from the plug-in's data container, not from the tree, so the check sees
        /// what the data holds, in its stored order.
        /// </summary>
        private static string[] Views(Host host)
        {
            return host.Data.UserSnapshots.Select(v => v.Name).ToArray();
        }

        /// <summary>
        /// The index counts in the data's list of views: 0 is Overview and 1 is Registers in the
        /// sample.
        /// </summary>
        private static string[] Params(Host host, int view)
        {
            CSnapshotContainer c = host.Data.UserSnapshots[view];
            return Enumerable.Range(0, c.Count).Select(i => c.Item(i).Name).ToArray();
        }

        /// <summary>
        /// Reads a toolbar item of the plug-in by its field name; ClickTopBar then asserts that the
        /// item sits on the host's top bar.
        /// </summary>
        private static ToolStripItem Button(Host host, string name)
        {
            return Host.Field<ToolStripItem>(host.Monitor, name);
        }

        /// <summary>Does the edit in a window on a copy of the sample, then opens the device again for the check.</summary>
        private static void EditAndReopen(Action<Host> edit, Action<Host> check)
        {
            string mtc;
            using (Host host = new Host())
            {
                edit(host);
                check(host);
                // The path is kept before the window is disposed, so the second Host opens the
                // edited project and not a new copy of the sample.
                mtc = host.MtcFile;
            }
            // Running the same check on the reopened device means it passes only if the edit
            // outlived closing the first window.
            using (Host again = new Host(mtc))
                check(again);
        }

        private static void FocusTree(Host host)
        {
            // Pumping after the focus call lets the tree's focus handlers run before the next
            // step.
            host.Tree.Focus();
            Host.Pump(50);
        }

        [Fact]
        public void AddViewFromTheToolbarAndTheMenu()
        {
            EditAndReopen(host =>
            {
                // As on a fresh start: nothing on the clipboard, and the click focuses the tree.
                Clipboard.Clear();
                FocusTree(host);
                // Views is selected before each add, so both adds act on the same node.
                host.Select("Pump station", "Views");
                host.ClickTopBar(Button(host, "AddSnapshotButton"));
                FocusTree(host);
                host.Select("Pump station", "Views");
                // The same command from the plug-in's menu: with two views in the sample the top
                // bar gives View 3 and this gives View 4, so the number is one more than the count
                // of views.
                host.Monitor.cm_dll.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Add view").PerformClick();
            }, host => Assert.Equal(new[] { "Overview", "Registers", "View 3", "View 4" }, Views(host)));
        }

        [Fact]
        public void RenameAView()
        {
            EditAndReopen(host =>
            {
                TreeNode node = host.Select("Pump station", "Views", "Registers");
                FocusTree(host);
                // A released F2 in the tree starts a label edit on the selected view.
                Host.Call(host.Monitor, "MonTreeView_KeyUp", host.Tree, new KeyEventArgs(Keys.F2));
                Assert.True(node.IsEditing);
                node.EndEdit(true);
                // The edit is ended without saving, and the handler then gets an empty label; the
                // view keeps its name, so an empty name is refused.
                Host.Call(host.Monitor, "MonTreeView_AfterLabelEdit", host.Tree, new NodeLabelEditEventArgs(node, ""));
                Assert.Equal("Registers", host.Data.UserSnapshots[1].Name);
                // A real label renames the view, and after reopening the order is still Overview,
                // then Flows.
                Host.Call(host.Monitor, "MonTreeView_AfterLabelEdit", host.Tree, new NodeLabelEditEventArgs(node, "Flows"));
            }, host => Assert.Equal(new[] { "Overview", "Flows" }, Views(host)));
        }

        [Fact]
        public void InsertAViewBeforeAnother()
        {
            EditAndReopen(host =>
            {
                host.Select("Pump station", "Views", "Registers");
                FocusTree(host);
                // The handler is called with no sender; it puts a new view ahead of the selected
                // one, and with two views that new view is View 3 at index 1.
                Host.Call(host.Monitor, "wstawToolStripMenuItem_Click", null, EventArgs.Empty);
            }, host => Assert.Equal(new[] { "Overview", "View 3", "Registers" }, Views(host)));
        }

        [Fact]
        public void DeleteAView()
        {
            EditAndReopen(host =>
            {
                host.Select("Pump station", "Views", "Overview");
                host.ClickTopBar(Button(host, "DeleteSnapshotButton"));
                // Nothing is selected in the rebuilt tree; the context menu stays shut.
                Assert.Null(host.Tree.SelectedNode);
                System.ComponentModel.CancelEventArgs opening = new System.ComponentModel.CancelEventArgs();
                Host.Call(host.Monitor, "ContextMenu_Opening", host.Tree.ContextMenuStrip, opening);
                Assert.True(opening.Cancel);
            }, host => Assert.Equal(new[] { "Registers" }, Views(host)));
        }

        private static DragEventArgs DropOn(Host host, object data, System.Drawing.Rectangle target, Control on)
        {
            // DragEventArgs carries screen coordinates, so the point is taken 2 pixels inside the
            // target's left edge and halfway down, then converted; for a 16-pixel row at top 40 it
            // is client (left + 2, 48) before PointToScreen.
            System.Drawing.Point p = on.PointToScreen(new System.Drawing.Point(target.Left + 2, target.Top + target.Height / 2));
            // The dragged object is wrapped in a DataObject, Move is both the allowed and the
            // chosen effect, and the key state is 0.
            return new DragEventArgs(new DataObject(data), 0, p.X, p.Y, DragDropEffects.Move, DragDropEffects.Move);
        }

        [Fact]
        public void DragAViewToAnotherPlace()
        {
            EditAndReopen(host =>
            {
                TreeNode overview = host.Select("Pump station", "Views", "Overview");
                TreeNode registers = overview.NextNode;
                // Overview dropped on the Registers node swaps the two views.
                Host.Call(host.Monitor, "MonTreeView_DragDrop", host.Tree, DropOn(host, overview, registers.Bounds, host.Tree));
            }, host => Assert.Equal(new[] { "Registers", "Overview" }, Views(host)));
        }

        [Fact]
        public void CopyAViewAndPasteIt()
        {
            EditAndReopen(host =>
            {
                host.Select("Pump station", "Views", "Registers");
                Host.Call(host.Monitor, "uiCopySnapshotMenuItem_Click", null, EventArgs.Empty);
                host.Select("Pump station", "Views");
                // Copy takes the selected view; the paste, with the Views node selected, appends a
                // copy that keeps the name Registers and its Flow rate parameter.
                Host.Call(host.Monitor, "uiPasteSnapshotMenuItem_Click", null, EventArgs.Empty);
            }, host =>
            {
                Assert.Equal(new[] { "Overview", "Registers", "Registers" }, Views(host));
                Assert.Equal(new[] { "Flow rate" }, Params(host, 2));
                // The tree is checked as well as the data: the second child of the first root node
                // holds three nodes, matching the three views.
                Assert.Equal(3, host.Tree.Nodes[0].Nodes[1].Nodes.Count);
            });
        }

        [Fact]
        public void AddBlankParametersFromTheToolbarAndTheInsertKey()
        {
            EditAndReopen(host =>
            {
                host.Select("Pump station", "Views", "Registers");
                host.ClickTopBar(Button(host, "AddButton"));
                // With Flow rate already in the view, the top bar's add makes Parameter 2 and the
                // Insert key makes Parameter 3.
                Host.Call(host.Monitor, "RightListView_KeyUp", host.List, new KeyEventArgs(Keys.Insert));
                Assert.Equal(3, host.List.Items.Count);
            }, host => Assert.Equal(new[] { "Flow rate", "Parameter 2", "Parameter 3" }, Params(host, 1)));
        }

        private static void FillCollection(Form dialog, int address, int count, string space, string type)
        {
            // The dialog is filled by control order: the first NumericUpDown is the start address
            // and the second the count, the first ComboBox the space and the second the type.
            // Space and type are picked by item text, so the texts must match the dialog's entries
            // exactly.
            NumericUpDown[] numbers = dialog.Controls.OfType<NumericUpDown>().ToArray();
            ComboBox[] combos = dialog.Controls.OfType<ComboBox>().ToArray();
            numbers[0].Value = address;
            numbers[1].Value = count;
            combos[0].SelectedItem = space;
            combos[1].SelectedItem = type;
        }

        [Fact]
        public void AddACollectionThroughTheDialog()
        {
            EditAndReopen(host =>
            {
                host.Select("Pump station", "Views", "Registers");
                // The answer is armed before the click because the modal dialog keeps the click
                // from returning until it closes; the timer ticks inside the dialog's message
                // loop.
                Host.Answer(dialog =>
                {
                    FillCollection(dialog, 500, 3, "Hold Reg.", "UINT32");
                    Host.Press(dialog, "Cancel");
                });
                host.ClickTopBar(Button(host, "AddCollectionButton"));
                // Cancel adds nothing, so only Flow rate is left.
                Assert.Single(host.List.Items);

                Host.Answer(dialog =>
                {
                    FillCollection(dialog, 500, 3, "Hold Reg.", "UINT32");
                    Host.Press(dialog, "OK");
                });
                // OK through the plug-in's menu adds three parameters after Flow rate, giving four
                // rows.
                host.Monitor.cm_dll.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Add collection").PerformClick();
                Assert.Equal(4, host.List.Items.Count);
            }, host =>
            {
                CSnapshotContainer view = host.Data.UserSnapshots[1];
                Assert.Equal(new[] { "Flow rate", "Parameter 2", "Parameter 3", "Parameter 4" }, Params(host, 1));
                // Three UINT32 parameters from address 500 step by 2: 500, 502, 504.
                Assert.Equal(new uint[] { 500, 502, 504 }, new[] { view[1].Address, view[2].Address, view[3].Address });
                Assert.All(new[] { view[1], view[2], view[3] }, p => Assert.Equal(Snapshot_type.SNTYPE_UINT32, p.Type));
                // Hold Reg. is stored as space 3.
                Assert.All(new[] { view[1], view[2], view[3] }, p => Assert.Equal(3, p.Space));
            });
        }

        [Fact]
        public void DeleteSelectedParametersWhenConfirmed()
        {
            EditAndReopen(host =>
            {
                host.Select("Pump station", "Views", "Overview");
                host.List.Items[0].Selected = true;
                host.List.Items[2].Selected = true;
                Host.Answer(box => Host.Press(box, "No"));
                // Rows 0 and 2 are Pump running and Set point; answering No leaves all four.
                Host.Call(host.Monitor, "RightListView_KeyUp", host.List, new KeyEventArgs(Keys.Delete));
                Assert.Equal(4, host.List.Items.Count);

                // The rows are selected again, so the second delete does not rest on what the list
                // kept after the refused one; Yes removes them and leaves Door and Level.
                host.List.Items[0].Selected = true;
                host.List.Items[2].Selected = true;
                Host.Answer(box => Host.Press(box, "Yes"));
                Host.Call(host.Monitor, "RightListView_KeyUp", host.List, new KeyEventArgs(Keys.Delete));
            }, host => Assert.Equal(new[] { "Door", "Level" }, Params(host, 0)));
        }

        [Fact]
        public void DragAParameterToAnotherPlaceAndToAnotherView()
        {
            EditAndReopen(host =>
            {
                host.Select("Pump station", "Views", "Overview");
                ListViewItem first = host.List.Items[0];
                // Pump running (row 0) dropped on Set point (row 2) is taken out and put after Set
                // point: Pump running, Door, Set point, Level becomes Door, Set point, Pump
                // running, Level.
                Host.Call(host.Monitor, "RightListView_DragDrop", host.List, DropOn(host, first, host.List.Items[2].Bounds, host.List));
                Assert.Equal(new[] { "Door", "Set point", "Pump running", "Level" }, Params(host, 0));

                ListViewItem level = host.List.Items[3];
                // The selected node is still Overview, so NextNode is Registers; dropping Level
                // there moves it to the end of Registers and out of Overview.
                TreeNode registers = host.Tree.SelectedNode.NextNode;
                Host.Call(host.Monitor, "MonTreeView_DragDrop", host.Tree, DropOn(host, level, registers.Bounds, host.Tree));
            }, host =>
            {
                Assert.Equal(new[] { "Door", "Set point", "Pump running" }, Params(host, 0));
                Assert.Equal(new[] { "Flow rate", "Level" }, Params(host, 1));
            });
        }

        [Fact]
        public void EditAParametersPinOrNameSpaceAndAddress()
        {
            EditAndReopen(host =>
            {
                host.Select("Pump station", "Views", "Overview");
                ComboBox pins = Host.Field<ComboBox>(host.Monitor, "comboBoxPins");
                host.DoubleClick(3, 0);
                Assert.True(pins.Visible);
                // Picking the pin Q2 for Level turns it into that output, and the reopened row
                // shows Bi Out, address 1#D and BOOL.
                pins.SelectedIndex = pins.Items.IndexOf("Q2");
                host.Commit();

                host.DoubleClick(2, 0);
                // A text that is not a pin renames the parameter: Set point becomes Pressure.
                pins.Text = "Pressure";
                host.Commit();

                // Space 1 or 2 makes the parameter a bit; back in a register space it is a word.
                ComboBox space = Host.Field<ComboBox>(host.Monitor, "comboBoxSnapshotSpace");
                host.DoubleClick(2, 1);
                space.SelectedIndex = 0;
                Host.Pump(50);
                Assert.Equal(Snapshot_type.SNTYPE_BOOL, host.Data.UserSnapshots[0][2].Type);
                host.DoubleClick(2, 1);
                // Index 2 moves the parameter to Inp. Reg., and its type goes back to UINT16 with
                // the full mask 65535#D, as the reopened row shows.
                space.SelectedIndex = 2;
                Host.Pump(50);

                TextBox address = Host.Field<TextBox>(host.Monitor, "textBoxEditAdress");
                host.DoubleClick(2, 2);
                // An address is shown with its base: #D for decimal, #H for hex.
                Assert.Equal("13#D", address.Text);
                address.Text = "7B#H";
                host.Commit();
                host.DoubleClick(2, 2);
                // G is not a hex digit, so 12G#H is refused and 7B#H stays.
                address.Text = "12G#H";
                host.Commit();
            }, host =>
            {
                host.Select("Pump station", "Views", "Overview");
                Assert.Equal(new[] { "Pump running|Bi Out|0#D|BOOL||Dec|??|??", "Door|Bi In|0#D|BOOL||Dec|??|??",
                                     "Pressure|Inp. Reg.|7B#H|UINT16|65535#D|Dec|??|", "Q2|Bi Out|1#D|BOOL||Dec|??|??" }, host.Rows());
            });
        }

        [Fact]
        public void EditAParametersTypeMaskAndRepresentation()
        {
            EditAndReopen(host =>
            {
                host.Select("Pump station", "Views", "Overview");
                ComboBox type = Host.Field<ComboBox>(host.Monitor, "comboBoxSnapshotType");
                host.DoubleClick(2, 3);
                // A register parameter's type list has no BOOL.
                Assert.Equal(new[] { "UINT16", "INT16", "FLOAT", "UINT32", "UINT64", "DOUBLE", "INT32" }, type.Items.Cast<string>().ToArray());
                type.SelectedItem = "DOUBLE";   // a full mask follows the type to 64 bits
                Host.Pump(50);

                ComboBox mask = Host.Field<ComboBox>(host.Monitor, "uiMaskComboBox");
                host.DoubleClick(3, 4);
                mask.Text = "F0#H";
                // F0#H is accepted and shown as 00F0#H, four hex digits for the 16-bit Level.
                host.Commit();
                host.DoubleClick(3, 4);
                // F0#Q is refused, and 00F0#H stays.
                mask.Text = "F0#Q";
                host.Commit();

                ComboBox repr = Host.Field<ComboBox>(host.Monitor, "comboBoxRepresentation");
                host.DoubleClick(3, 5);
                // Index 1 of the representation list shows as Bin.
                repr.SelectedIndex = 1;
                Host.Pump(50);
            }, host =>
            {
                host.Select("Pump station", "Views", "Overview");
                string[] rows = host.Rows();
                // TrimEnd drops the empty cells at the end of the row, so the check does not
                // depend on how many trailing columns the row has.
                Assert.Equal("Set point|Hold Reg.|13#D|DOUBLE|FFFFFFFFFFFFFFFF#H|Dec|??", rows[2].TrimEnd('|'));
                Assert.Equal("Level|Inp. Reg.|0#D|UINT16|00F0#H|Bin|??", rows[3].TrimEnd('|'));
            });
        }

        [Fact]
        public void EditAParametersStatusNames()
        {
            EditAndReopen(host =>
            {
                host.Select("Pump station", "Views", "Overview");
                // Column 7 of a bit parameter's row opens the panel for its two status names.
                host.DoubleClick(0, 7);
                Assert.True(Host.Field<Panel>(host.Monitor, "EditValuesPanel").Visible);
                Host.Field<TextBox>(host.Monitor, "textTrue").Text = "On duty";
                Host.Field<TextBox>(host.Monitor, "textFalse").Text = "Idle";
                host.Commit();
            }, host =>
            {
                CSnapshotItem pump = host.Data.UserSnapshots[0][0];
                Assert.Equal(new[] { "On duty", "Idle" }, new[] { pump.StatusName_true, pump.StatusName_false });
            });
        }

        [Fact]
        public void EditResourcesStatusNamesFriendlyNameAndRepresentation()
        {
            EditAndReopen(host =>
            {
                host.Select("Pump station", "Resources", "Binary outputs");
                // On a binary output's row, column 2 edits the status names.
                host.DoubleClick(0, 2);
                Host.Field<TextBox>(host.Monitor, "textTrue").Text = "Open";
                Host.Field<TextBox>(host.Monitor, "textFalse").Text = "Shut";
                host.Commit();

                // Friendly names and a resource's representation stay on the template's nodes.
                TextBox name = Host.Field<TextBox>(host.Monitor, "textEdit");
                host.DoubleClick(1, 0);
                Assert.True(name.Visible);
                name.Text = "Valve";
                host.Commit();
                // A friendly name is shown in brackets after the resource's own name.
                Assert.Equal("Q2 (Valve)", host.List.Items[1].Text);

                host.Select("Pump station", "Resources", "Counters");
                host.DoubleClick(0, 1);
                Host.Field<ComboBox>(host.Monitor, "comboBoxRepresentation").SelectedIndex = 0;
                // Index 0 of the representation list shows as Hex; the check after reopening
                // covers only the status names.
                Assert.Equal("C1|Hex|??", host.Rows()[0]);
            }, host =>
            {
                CBinaryIOItem q1 = host.Data.BinaryOutputs[0];
                Assert.Equal(new[] { "Open", "Shut" }, new[] { q1.StatusName_true, q1.StatusName_false });
            });
        }

        [Fact]
        public void ChangeTheRefreshModeAndInterval()
        {
            EditAndReopen(host =>
            {
                host.Select("Pump station");
                ComboBox mode = Host.Field<ComboBox>(host.Monitor, "comboBoxSelectRefreshType");
                // With the device node selected, the list shows settings: row 0 is the refresh
                // mode and row 1 the interval, both edited in column 1.
                host.DoubleClick(0, 1);
                Assert.True(mode.Visible);
                mode.SelectedIndex = 0;
                Host.Pump(50);
                NumericUpDown interval = Host.Field<NumericUpDown>(host.Monitor, "textRefreshInterval");
                host.DoubleClick(1, 1);
                interval.Value = 5;
                host.Commit();
            }, host =>
            {
                host.Select("Pump station");
                Assert.Equal(new[] { "Refresh mode|Automatic", "Interval [s]|5" }, host.Rows());
            });
        }

        [Fact]
        public void NewParameterNamesAreUniqueInTheirView()
        {
            using (Host host = new Host())
            {
                host.Select("Pump station", "Views", "Registers");
                CSnapshotContainer view = host.Data.UserSnapshots[1];
                // The existing parameter takes, in lower case, the name the next blank one would
                // get; the new one skips to Parameter 3, so names in use are matched without
                // regard to case.
                view[0].Name = "parameter 2";
                host.ClickTopBar(Button(host, "AddButton"));
                Assert.Equal("Parameter 3", view[1].Name);
            }
        }

        [Fact]
        public void AtMost100ViewsAnd100ParametersAView()
        {
            using (Host host = new Host())
            {
                host.Select("Pump station", "Views", "Registers");
                CSnapshotContainer view = host.Data.UserSnapshots[1];
                // Parameters go straight into the data up to 99, so the one add from the top bar
                // reaches 100.
                while (view.Count < 99)
                    view.Add(new CSnapshotItem { Name = "p" + view.Count });
                host.ClickTopBar(Button(host, "AddButton"));
                Assert.Equal(100, view.Count);
                // At 100 the add button is disabled, and the Insert key adds nothing more either.
                Assert.False(Button(host, "AddButton").Enabled);
                Host.Call(host.Monitor, "RightListView_KeyUp", host.List, new KeyEventArgs(Keys.Insert));
                Assert.Equal(100, view.Count);

                host.Select("Pump station", "Views");
                while (host.Data.UserSnapshots.Count < 99)
                    host.Data.UserSnapshots.Add(new CSnapshotContainer { Name = "v" });
                host.ClickTopBar(Button(host, "AddSnapshotButton"));
                // Views is selected again, so the second add acts on the same node, and it is
                // refused at 100.
                host.Select("Pump station", "Views");
                host.ClickTopBar(Button(host, "AddSnapshotButton"));
                Assert.Equal(100, host.Data.UserSnapshots.Count);
            }
        }

        [Theory]
        [InlineData("123", true, 123, false)]
        [InlineData("123#D", true, 123, false)]
        [InlineData("7B#H", true, 0x7B, true)]
        [InlineData("7B", false, 0, false)]
        [InlineData("#H", false, 0, false)]
        [InlineData("-1#D", false, 0, false)]
        [InlineData("99999999999#D", false, 0, false)]
        public void AddressesAreDecimalOrHex(string text, bool valid, int address, bool hex)
        {
            using (Host host = new Host())
            {
                // The address and the hex flag come back through ref or out parameters: Invoke
                // writes their new values into the args array, and the asserts read them from
                // there, starting from a boxed 0 and false.
                object[] args = { text, (ValueType)0, (ValueType)false };
                Assert.Equal(valid, Host.Call(host.Monitor, "ValidSnapshotAddress", args));
                Assert.Equal(address, args[1]);
                Assert.Equal(hex, args[2]);
            }
        }
    }
}
