/*
 * Drives WelnoTroControl against the device image behind its transfer object. Tests connect
 * through the host window, select groups in the tree, and trigger reads by the refresh button, F5,
 * the context menu or the timer. They then pump messages until the list shows the expected rows.
 * The control's private fields and handlers are reached by name through Host.Field and Host.Call,
 * and writes are checked in DeviceImage, indexed by space then address. The later tests swap in
 * RecordingTransfer to log each block request or corrupt replies, and call ReadSnapshotsEx and
 * WriteSnapshots directly on hand-built views.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MT_um;
using MT_vc;
using WelnoTro;
using Xunit;

namespace WelnoTro.Tests
{
    /// <summary>Talking to the device: connecting, reading each group, writing outputs and registers.</summary>
    public class TalkTests
    {
        /// <summary>Connects, picks a group and waits for the first read: the init frame, no values yet.</summary>
        private static void ConnectAndSelect(Host host, params string[] path)
        {
            host.Window.Connect();
            host.Select(path);
            // Done once InitRsStringSent is set and ReadDataRequest has cleared; the Assert fails
            // the test if PumpUntil returns false.
            Assert.True(Host.PumpUntil(() => Host.Field<bool>(host.Monitor, "InitRsStringSent") &&
                                             !Host.Field<bool>(host.Monitor, "ReadDataRequest")));
        }

        private static void Refresh(Host host)
        {
            // The button is a private field of the control, clicked through the host's top bar,
            // where OpensTheSampleDevice found the plug-in's buttons.
            ToolStripItem refresh = Host.Field<ToolStripItem>(host.Monitor, "RefreshButton");
            host.ClickTopBar(refresh);
        }

        /// <summary>Waits until the list shows the rows (after reads and the view's refresh); empty last cells aside.</summary>
        private static void AssertRows(Host host, params string[] rows)
        {
            // Trailing empty cells are trimmed, so 'Q1|1|On|' and 'Q1|1|On' compare equal.
            Func<string[]> shown = () => host.Rows().Select(r => r.TrimEnd('|')).ToArray();
            // The wait's result is ignored; if the rows never match, the Assert below reports what
            // is actually shown.
            Host.PumpUntil(() => shown().SequenceEqual(rows));
            Assert.Equal(rows, shown());
        }

        [Fact]
        public void RefreshButtonF5AndContextMenuEachReadTheSelectedGroup()
        {
            using (Host host = new Host())
            {
                ConnectAndSelect(host, "Pump station", "Resources", "Binary inputs");
                // Connected and initialised, but nothing read yet, so every row still holds ??.
                Assert.All(host.Rows(), r => Assert.Contains("??", r));

                Refresh(host);
                // I1 shows Alarm, the custom status name kept for it in the user's file.
                AssertRows(host, "I1|1|Alarm", "I2|0|Off", "I3|1|On", "Input 4|1|On");

                DeviceImage device = host.Monitor.transfer.Device;
                // Space 2 holds the binary inputs, so address 1 is I2.
                device[2, 1] = 1;
                // F5 is handled in the list's KeyUp handler, called directly here.
                Host.Call(host.Monitor, "RightListView_KeyUp", host.List, new KeyEventArgs(Keys.F5));
                AssertRows(host, "I1|1|Alarm", "I2|1|On", "I3|1|On", "Input 4|1|On");

                device[2, 2] = 0;
                ToolStripItem menuRefresh = host.Monitor.cm_dll.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Refresh");
                menuRefresh.PerformClick();
                AssertRows(host, "I1|1|Alarm", "I2|1|On", "I3|0|Off", "Input 4|1|On");

                // Connected again while the host's current node carries no tag: the link still reads.
                host.ClickTopBar(host.Window.DisconnectButton);
                host.Monitor.CurrentNode = null;
                // Input 4 changes while disconnected, so the final rows prove that a read took
                // place after reconnecting.
                device[2, 3] = 0;
                host.Window.Connect();
                Refresh(host);   // the init frame
                Assert.True(Host.PumpUntil(() => Host.Field<bool>(host.Monitor, "InitRsStringSent") && !Host.Field<bool>(host.Monitor, "ReadDataRequest")));
                // The second click is the one that reads values.
                Refresh(host);
                AssertRows(host, "I1|1|Alarm", "I2|1|On", "I3|0|Off", "Input 4|0|Off");
            }
        }

        [Fact]
        public void EveryGroupShowsTheDevicesValues()
        {
            using (Host host = new Host())
            {
                ConnectAndSelect(host, "Pump station", "Resources", "Binary outputs");
                Refresh(host);
                AssertRows(host, "Q1|1|On", "Q2|0|Off");

                // The representation is set on the data before selecting, so the group's rows are
                // built with it: 42 shows as 2A#H.
                host.Data.Counters[1].Repr = view_repr.HEX_repr;
                host.Select("Pump station", "Resources", "Counters");
                AssertRows(host, "C1|Dec|100000", "C2|Hex|2A#H");

                host.Data.AnalogInputs[0].Repr = view_repr.BIN_repr;
                host.Select("Pump station", "Resources", "Analog inputs");
                // 512 is shown in 16 binary digits; AI2 is signed, so it shows -10; each row's set
                // points follow its value.
                AssertRows(host, "AI1|Bin|0000001000000000|50|200|800|950|5", "AI2|Dec|-10|0|0|0|0|0");

                host.Select("Pump station", "Resources", "Built-in");
                AssertRows(host, "Supply voltage [mV]|12400", "Temperature [C]|-15", "Uptime [s]|3600", "Power failure|OK|OK");
                host.Select("Pump station", "Resources", "Flow");
                AssertRows(host, "Flow rate [m3/h]|12.5", "Flow total [m3]|1250");
                host.Select("Pump station", "Resources", "1-Wire");
                // The expected text is formatted with N in the current culture, so it matches the
                // machine's number format.
                AssertRows(host, "1-Wire temperature 1 [C]|" + (21.5).ToString("N"));
                host.Select("Pump station", "Resources", "RFID");
                AssertRows(host, "Last tag|4A1B2C3D4E5F6#H", "Tag present|Yes|Yes");
                host.Select("Pump station", "Resources", "Analog snapshots");
                AssertRows(host, "AI1 average|431", "AI1 maximum|987");

                host.Select("Pump station", "Views", "Overview");
                // View bits show their status names in both the value and status cells: Running
                // for the coil, Open for the door.
                AssertRows(host, "Pump running|Bi Out|0#D|BOOL||Dec|Running|Running", "Door|Bi In|0#D|BOOL||Dec|Open|Open",
                                 "Set point|Hold Reg.|13#D|UINT16|FFFF#H|Dec|42", "Level|Inp. Reg.|0#D|UINT16|FFFF#H|Dec|512");
                host.Select("Pump station", "Views", "Registers");
                // The FLOAT at 12C#H, register 300, shows 12.5.
                AssertRows(host, "Flow rate|Hold Reg.|12C#H|FLOAT|FFFFFFFF#H|Dec|12.5");
            }
        }

        [Fact]
        public void AutomaticRefreshReadsOnItsTimer()
        {
            using (Host host = new Host())
            {
                ConnectAndSelect(host, "Pump station", "Resources", "Binary inputs");
                // Selecting the root shows the refresh settings whose controls are changed next.
                host.Select("Pump station");
                ComboBox mode = Host.Field<ComboBox>(host.Monitor, "comboBoxSelectRefreshType");
                // Index 0 is the mode that starts the timer; the Leave handler applies the choice.
                mode.SelectedIndex = 0;
                Host.Call(host.Monitor, "comboBoxSelectRefreshType_Leave", mode, EventArgs.Empty);
                Timer timer = Host.Field<Timer>(host.Monitor, "MonRefreshTimer");
                Assert.True(timer.Enabled);
                Assert.Equal(60000, timer.Interval);   // the floor of 60 s while connected

                host.Select("Pump station", "Resources", "Binary outputs");
                AssertRows(host, "Q1|1|On", "Q2|0|Off");
                // Space 1 holds the coils, so this switches Q2 on, and only the tick below can
                // show it.
                host.Monitor.transfer.Device[1, 1] = 1;
                // The tick is raised directly instead of waiting 60 s.
                Host.Call(host.Monitor, "MonRefreshTimer_Tick", timer, EventArgs.Empty);
                AssertRows(host, "Q1|1|On", "Q2|1|On");

                // With nothing selected in the tree, a tick asks for no read.
                host.Tree.SelectedNode = null;
                Host.Call(host.Monitor, "MonRefreshTimer_Tick", timer, EventArgs.Empty);
                // ReadDataRequest stays false, so no read was queued.
                Assert.False(Host.Field<bool>(host.Monitor, "ReadDataRequest"));
            }
        }

        [Fact]
        public void DisconnectFallsBackToUnknownValues()
        {
            using (Host host = new Host())
            {
                ConnectAndSelect(host, "Pump station", "Resources", "Binary outputs");
                Refresh(host);
                AssertRows(host, "Q1|1|On", "Q2|0|Off");

                host.ClickTopBar(host.Window.DisconnectButton);
                Assert.False(host.Monitor.Connected);
                // When disconnected, the interval may go down to 1 s; the 60 s floor holds only
                // while connected.
                Assert.Equal(1, Host.Field<NumericUpDown>(host.Monitor, "textRefreshInterval").Minimum);
                // The rows fall back to ?? without any new selection.
                AssertRows(host, "Q1|??|??", "Q2|??|??");
            }
        }

        [Fact]
        public void MonitorThreadDisconnectsWhenTheUdpSocketIsClosed()
        {
            using (Host host = new Host())
            {
                WelnoTroControl monitor = host.Monitor;
                monitor.Udp = new MtcUDP();   // never opened
                monitor.transfer.Link = monitor.Udp;
                // The control is put into the UDP state by hand, so its monitor thread meets the
                // socket that was never opened.
                monitor.Connected = true;
                monitor.ConnMode = ConnState.STATE_UDP;
                // The test fails if the mode never drops to DISCONNECTED.
                Assert.True(Host.PumpUntil(() => monitor.ConnMode == ConnState.DISCONNECTED));
                Assert.False(monitor.Connected);
                // After the failure, the transfer's local address is the loopback address.
                Assert.Equal(System.Net.IPAddress.Loopback, monitor.transfer.LocalIP);
            }
        }

        [Fact]
        public void DoubleClickOnABinaryOutputTogglesTheCoil()
        {
            using (Host host = new Host())
            {
                ConnectAndSelect(host, "Pump station", "Resources", "Binary outputs");
                Refresh(host);
                AssertRows(host, "Q1|1|On", "Q2|0|Off");

                // Row 1, column 1 is Q2's value cell; a double-click there writes the opposite
                // value to coil 1.
                host.DoubleClick(1, 1);
                // The write must reach the device image before the rows are checked.
                Assert.True(Host.PumpUntil(() => host.Monitor.transfer.Device[1, 1] == 1));
                AssertRows(host, "Q1|1|On", "Q2|1|On");
            }
        }

        [Fact]
        public void UserViewParametersTakeWrittenValues()
        {
            using (Host host = new Host())
            {
                DeviceImage device = host.Monitor.transfer.Device;
                ConnectAndSelect(host, "Pump station", "Views", "Overview");
                Refresh(host);
                AssertRows(host, "Pump running|Bi Out|0#D|BOOL||Dec|Running|Running", "Door|Bi In|0#D|BOOL||Dec|Open|Open",
                                 "Set point|Hold Reg.|13#D|UINT16|FFFF#H|Dec|42", "Level|Inp. Reg.|0#D|UINT16|FFFF#H|Dec|512");

                host.DoubleClick(0, 6);   // space 1: toggles
                // Pump running was 1 (Running), so the toggle writes 0 to coil 0.
                Assert.True(Host.PumpUntil(() => device[1, 0] == 0));

                // The editor is a private text box; each pass of the loop opens it by
                // double-click, types, and leaves it to commit the value.
                TextBox edit = Host.Field<TextBox>(host.Monitor, "uiSnapshotNewValueTextEdit");
                // 33 binary digits: 2^32, held at the register's 0xFFFF.
                foreach (var typed in new[] { Tuple.Create("1234", 1234), Tuple.Create("7B#H", 0x7B), Tuple.Create("1" + new string('0', 32) + "#B", 0xFFFF) })
                {
                    host.DoubleClick(2, 6);   // space 3: the value editor
                    Assert.True(edit.Visible);
                    edit.Text = typed.Item1;
                    // Leaving the box writes the typed text, read as decimal, #H hex or #B binary.
                    Host.Call(host.Monitor, "uiSnapshotNewValueTextEdit_Leave", edit, EventArgs.Empty);
                    // Set point is holding register 13 (13#D): 1234 stays 1234, and 7B#H becomes
                    // 123.
                    Assert.True(Host.PumpUntil(() => device[3, 13] == typed.Item2));
                }

                host.Select("Pump station", "Views", "Registers");
                AssertRows(host, "Flow rate|Hold Reg.|12C#H|FLOAT|FFFFFFFF#H|Dec|12.5");
                host.DoubleClick(0, 6);
                // The value is typed in the current culture's format.
                edit.Text = (3.5f).ToString();
                Host.Call(host.Monitor, "uiSnapshotNewValueTextEdit_Leave", edit, EventArgs.Empty);
                // 3.5 as an IEEE float is 0x40600000; the high word goes to register 300 and the
                // low word, 0, to 301.
                Assert.True(Host.PumpUntil(() => device[3, 300] == 0x4060 && device[3, 301] == 0));
                Refresh(host);
                AssertRows(host, "Flow rate|Hold Reg.|12C#H|FLOAT|FFFFFFFF#H|Dec|3.5");

                // Shown again with that value, then put in a binary output's space: a bit, and
                // the view gains its status column.
                host.Select("Pump station", "Views", "Overview");
                host.Select("Pump station", "Views", "Registers");
                // Waits for the reads of both selections to finish before editing the row.
                Assert.True(Host.PumpUntil(() => !Host.Field<bool>(host.Monitor, "ReadDataRequest")));
                Action<Form> ok = null;
                // The handler presses OK and registers itself again, so every box that appears is
                // answered, not just the first.
                ok = box => { Host.Press(box, "OK"); Host.Answer(ok); };   // an error box fails the rows below
                Host.Answer(ok);
                // Column 1 is the space cell; the double-click opens the space combo.
                host.DoubleClick(0, 1);
                // Index 1 is Bi Out, as the expected row shows.
                Host.Field<ComboBox>(host.Monitor, "comboBoxSnapshotSpace").SelectedIndex = 1;
                // Gives the change time to reach the list.
                Host.Pump(50);
                // As a bit, the mask is empty and the value and status both show True.
                AssertRows(host, "Flow rate|Bi Out|12C#H|BOOL||Dec|True|True");
            }
        }

        /// <summary>Keeps the requests that reach the device; can spoil the answers' checks.</summary>
        private class RecordingTransfer : MtcTransfer
        {
            /// <summary>
            /// One entry per request, as space:address+count, in the order the control sends them.
            /// </summary>
            public readonly List<string> Requests = new List<string>();
            /// <summary>
            /// Added to the reply's Ans1 after each read; the tests use it to spoil the byte count.
            /// </summary>
            public int SpoilCount;
            /// <summary>
            /// Added to Ans0; the tests use it to make the reply claim another space.
            /// </summary>
            public int SpoilSpace;

            public override bool ReadRtu(RtuData request)
            {
                Requests.Add(request.Space + ":" + request.Addr + "+" + request.Num);
                // The real read runs first, so the device still answers and only the checked bytes
                // are altered.
                bool ok = base.ReadRtu(request);
                request.Ans1 = (byte)(request.Ans1 + SpoilCount);
                request.Ans0 = (byte)(request.Ans0 + SpoilSpace);
                return ok;
            }
        }

        /// <summary>
        /// Builds a view of items of one type and space at the given addresses, kept in the order
        /// given, so tests can pass unsorted addresses.
        /// </summary>
        private static CSnapshotContainer View(Snapshot_type type, int space, params uint[] addresses)
        {
            CSnapshotContainer view = new CSnapshotContainer();
            foreach (uint address in addresses)
                view.Add(new CSnapshotItem { Type = type, Space = space, Address = address });
            return view;
        }

        private static RecordingTransfer Record(Host host)
        {
            // The recorder shares the host transfer's device image, so the sample's values stay
            // readable, and talks over a new MtcIO link.
            RecordingTransfer transfer = new RecordingTransfer { Device = host.Monitor.transfer.Device, Link = new MtcIO() };
            transfer.Link.Open();
            // From here on, every read and write of the control goes through the recorder.
            host.Monitor.transfer = transfer;
            host.Monitor.ConnMode = ConnState.STATE_TCP;   // no UDP pass of the monitor thread
            return transfer;
        }

        [Theory]
        [InlineData(EndianType.Big)]
        [InlineData(EndianType.Little)]
        [InlineData(EndianType.Mixed)]
        public void WrittenRegistersReadBackInEachByteOrder(EndianType endian)
        {
            using (Host host = new Host())
            {
                Record(host);
                // The byte order is set on the data, and both WriteSnapshots and ReadSnapshotsEx
                // follow it.
                host.Data.Endian = endian;
                // Holding registers: a UINT16 at 20, a UINT32 over 21 and 22, and a BOOL at 23,
                // all contiguous.
                CSnapshotContainer view = View(Snapshot_type.SNTYPE_UINT16, 3, 20);
                view.Add(new CSnapshotItem { Type = Snapshot_type.SNTYPE_UINT32, Space = 3, Address = 21 });
                view.Add(new CSnapshotItem { Type = Snapshot_type.SNTYPE_BOOL, Space = 3, Address = 23 });
                view[0].NewValue = 0x1234;
                view[1].NewValue = 0x12345678;
                view[2].NewValue = 1;
                Host.Call(host.Monitor, "WriteSnapshots", host.Monitor, view);
                // After writing, no item still asks to be written.
                Assert.False(view[0].RequestToWriteValue || view[1].RequestToWriteValue || view[2].RequestToWriteValue);
                // A bit takes one register, in the same byte order.
                Assert.Equal(endian == EndianType.Little ? 0x0100 : 1, host.Monitor.transfer.Device[3, 23]);
                // The bit is dropped, so the read-back compares only the two numbers.
                view.Remove(2);

                // The values are zeroed, so the read-back must come from the device.
                view[0].SetValue(0);
                view[1].SetValue(0);
                Host.Call(host.Monitor, "ReadSnapshotsEx", host.Monitor, view);
                // 4660 is 0x1234 and 305419896 is 0x12345678, both unchanged by the round trip.
                Assert.Equal(new[] { "4660", "305419896" }, new[] { view[0].GetValue(), view[1].GetValue() });
            }
        }

        [Fact]
        public void ViewsAreReadInBlocksOfAtMost2034BitsAnd124Registers()
        {
            using (Host host = new Host())
            {
                RecordingTransfer transfer = Record(host);
                // Bits at 2034, 0, 2033 and 4100, given unsorted.
                CSnapshotContainer bits = View(Snapshot_type.SNTYPE_BOOL, 2, 2034, 0, 2033, 4100);
                Host.Call(host.Monitor, "ReadSnapshotsEx", host.Monitor, bits);
                // Addresses 0 to 2033 fit one request of 2034 bits; 2034 falls just outside it,
                // and 4100 is read alone.
                Assert.Equal(new[] { "2:0+2034", "2:2034+1", "2:4100+1" }, transfer.Requests);

                transfer.Requests.Clear();
                // Holding registers at 0, 122 and 123, plus two UINT32 input registers at 10 and
                // 132.
                CSnapshotContainer registers = View(Snapshot_type.SNTYPE_UINT16, 3, 0, 122, 123);
                registers.Add(new CSnapshotItem { Type = Snapshot_type.SNTYPE_UINT32, Space = 4, Address = 10 });
                registers.Add(new CSnapshotItem { Type = Snapshot_type.SNTYPE_UINT32, Space = 4, Address = 132 });
                Host.Call(host.Monitor, "ReadSnapshotsEx", host.Monitor, registers);
                // Input registers are requested before holding registers, 10 and 132 each alone;
                // holding registers 0 to 122 make one request of 123, leaving 123 to a request of
                // its own.
                Assert.Equal(new[] { "4:10+2", "4:132+2", "3:0+123", "3:123+1" }, transfer.Requests);
                for (int i = 0; i < registers.Count; i++)
                    Assert.True(registers[i].NoError);
            }
        }

        [Fact]
        public void RepliesThatDoNotMatchTheRequestMarkTheBlockUnknown()
        {
            using (Host host = new Host())
            {
                RecordingTransfer transfer = Record(host);
                CSnapshotContainer bits = View(Snapshot_type.SNTYPE_BOOL, 2, 0, 1);
                CSnapshotContainer inputs = View(Snapshot_type.SNTYPE_UINT16, 4, 0, 1);
                CSnapshotContainer holding = View(Snapshot_type.SNTYPE_UINT16, 3, 10, 11);
                // Each view is spoiled two ways and then read cleanly, so NoError is seen to go
                // false and come back.
                foreach (CSnapshotContainer view in new[] { bits, inputs, holding })
                {
                    transfer.SpoilCount = 1;   // a byte count that doesn't fit the request
                    Host.Call(host.Monitor, "ReadSnapshotsEx", host.Monitor, view);
                    Assert.False(view[0].NoError || view[1].NoError);

                    transfer.SpoilCount = 0;
                    transfer.SpoilSpace = 1;   // an answer for another space
                    Host.Call(host.Monitor, "ReadSnapshotsEx", host.Monitor, view);
                    Assert.False(view[0].NoError || view[1].NoError);

                    transfer.SpoilSpace = 0;
                    Host.Call(host.Monitor, "ReadSnapshotsEx", host.Monitor, view);
                    Assert.True(view[0].NoError && view[1].NoError);
                }
                // Input register 0 holds 512, the same value shown as Level in the Overview view.
                Assert.Equal("512", inputs[0].GetValue());
            }
        }
    }
}
