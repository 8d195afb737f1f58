/*
 * Checks what opening the sample pump-station device produces, through a Host fixture that is
 * disposed at the end of each test. The tests read the plug-in's tree and the list's rows, which
 * come back as strings with cells separated by '|'. They also read the data held in MonContainer
 * and the host window's project tree, top bar and menu. One test saves status names and then opens
 * a second Host on the same .mtc path to see them again. The last test builds its own directory of
 * templates and constructs MonContainer without a Host, to check which .mtv file ReadTemplatesFile
 * picks.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using WelnoTro;
using Xunit;

namespace WelnoTro.Tests
{
    /// <summary>Opening a device: the tree, each group's rows, the user's file, the template.</summary>
    public class OpenDeviceTests
    {
        /// <summary>
        /// Returns each node's text in order, so a whole tree level can be compared with one
        /// expected array.
        /// </summary>
        private static string[] Texts(TreeNodeCollection nodes)
        {
            return nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
        }

        [Fact]
        public void OpensTheSampleDevice()
        {
            using (Host host = new Host())
            {
                TreeNode root = host.Tree.Nodes[0];
                Assert.Equal("Pump station", root.Text);
                // The root has exactly two children: the resource groups, then the user's views.
                Assert.Equal(new[] { "Resources", "Views" }, Texts(root.Nodes));
                Assert.Equal(new[] { "Binary inputs", "Binary outputs", "Counters", "Analog inputs", "Built-in",
                                     "1-Wire", "Analog snapshots", "Flow", "RFID" }, Texts(root.Nodes[0].Nodes));
                Assert.Equal(new[] { "Overview", "Registers" }, Texts(root.Nodes[1].Nodes));
                // With only the device opened, the list shows the root's two settings: the refresh
                // mode and the interval in seconds.
                Assert.Equal(new[] { "Refresh mode|Manual", "Interval [s]|60" }, host.Rows());

                // The module without a template is gone from the host's project tree.
                Assert.Equal(new[] { "Pump station", "Expansion unit" }, Texts(host.Window.ProjectTree.Nodes[0].Nodes));
                // A module already read, with no template but its own .mtv file, stays.
                string gateway = Path.Combine(Path.GetDirectoryName(host.MtcFile), "gateway.mtc");
                // Writes gateway.mtv where gateway.mtc would sit; gateway.mtc itself is never
                // written.
                File.WriteAllText(Path.ChangeExtension(gateway, ".mtv"), "<MON/>");
                XmlDocument read = new XmlDocument();
                read.LoadXml("<MTC><MODULE type=\"MT-XYZ\" ver=\"1.0\"/></MTC>");
                TreeView project = new TreeView();
                // The tag ties the node to the read document: type MTC_MOD, the MODULE element as
                // PrjTag, and the gateway path whose .mtv now exists.
                project.Nodes.Add("Gateway").Tag = new MT_vc.MtcXml { type = MT_vc.MtcType.MTC_MOD, DocTag = read, FileName = gateway, PrjTag = read.DocumentElement.FirstChild };
                host.Monitor.RemoveNonMonitorableModules(project);
                // RemoveNonMonitorableModules left the single Gateway node in place.
                Assert.Single(project.Nodes);
                // The plug-in's buttons and menu items are in the host's window.
                Assert.Equal(6, host.Window.TopBar.Items.Cast<ToolStripItem>().Count(i => i.Text.StartsWith("toolStripButton") || i.Text == "Refresh"));
                Assert.Equal("Monitor", host.Monitor.cm_dll.Text);
                // The menu's Refresh item is the one TalkTests clicks to read a group.
                Assert.Equal(6, host.Monitor.cm_dll.DropDownItems.Count);
            }
        }

        [Fact]
        public void EachGroupShowsItsRowsBeforeAnyRead()
        {
            using (Host host = new Host())
            {
                host.Select("Pump station", "Resources", "Binary inputs");
                // Before any read, every value and status cell shows ??; the fourth input carries
                // the name Input 4 rather than I4.
                Assert.Equal(new[] { "I1|??|??", "I2|??|??", "I3|??|??", "Input 4|??|??" }, host.Rows());
                // Only the second row, I2, is checked to be yellow, and the first row is checked
                // not to be.
                Assert.Equal(Color.Yellow, host.List.Items[1].BackColor);
                Assert.NotEqual(Color.Yellow, host.List.Items[0].BackColor);

                host.Select("Pump station", "Resources", "Binary outputs");
                Assert.Equal(new[] { "Q1|??|??", "Q2|??|??" }, host.Rows());
                host.Select("Pump station", "Resources", "Counters");
                // Counter rows show their representation, Dec, before the value cell.
                Assert.Equal(new[] { "C1|Dec|??", "C2|Dec|??" }, host.Rows());
                host.Select("Pump station", "Resources", "Analog inputs");
                // Eight cells per analog input: name, representation, value, then five cells that
                // show the set points and deadband once the device is read, as TalkTests asserts.
                Assert.Equal(new[] { "AI1|Dec|??|??|??|??|??|??", "AI2|Dec|??|??|??|??|??|??" }, host.Rows());
                host.Select("Pump station", "Resources", "Built-in");
                // Rows with a status cell end in ??, the others in an empty cell; Power failure is
                // the only built-in row with a status.
                Assert.Equal(new[] { "Supply voltage [mV]|??|", "Temperature [C]|??|", "Uptime [s]|??|", "Power failure|??|??" }, host.Rows());
                host.Select("Pump station", "Resources", "Flow");
                Assert.Equal(new[] { "Flow rate [m3/h]|??|", "Flow total [m3]|??|" }, host.Rows());
                host.Select("Pump station", "Resources", "1-Wire");
                Assert.Equal(new[] { "1-Wire temperature 1 [C]|??|" }, host.Rows());
                host.Select("Pump station", "Resources", "RFID");
                Assert.Equal(new[] { "Last tag|??|", "Tag present|??|??" }, host.Rows());
                host.Select("Pump station", "Resources", "Analog snapshots");
                Assert.Equal(new[] { "AI1 average|??|", "AI1 maximum|??|" }, host.Rows());
                host.Select("Pump station", "Views", "Overview");
                // View rows show name, space, address with its base, type, mask, representation,
                // value and status; BOOL rows have an empty mask, and register rows an empty
                // status.
                Assert.Equal(new[] { "Pump running|Bi Out|0#D|BOOL||Dec|??|??", "Door|Bi In|0#D|BOOL||Dec|??|??",
                                     "Set point|Hold Reg.|13#D|UINT16|FFFF#H|Dec|??|", "Level|Inp. Reg.|0#D|UINT16|FFFF#H|Dec|??|" }, host.Rows());
            }
        }

        [Fact]
        public void AnalogInputsTakeTheirSetPointsFromTheConfiguration()
        {
            using (Host host = new Host())
            {
                CAIItem ai = host.Data.AnalogInputs[0];
                // The first input's thresholds come from the sample configuration, rising from
                // LoLo to HiHi, with deadband 5.
                Assert.Equal(new[] { 50, 200, 800, 950, 5 }, new[] { ai.LoLo, ai.Lo, ai.Hi, ai.HiHi, ai.Db });
                // The second input is read as signed, and its Hi set point is 0.
                Assert.True(host.Data.AnalogInputs[1].Signed);
                Assert.Equal(0, host.Data.AnalogInputs[1].Hi);
            }
        }

        [Fact]
        public void UserFileViewsAndCustomStatusNames()
        {
            string mtc;
            using (Host host = new Host())
            {
                MonContainer data = host.Data;
                // The user's file supplies both views, in the order they appear under Views in the
                // tree.
                Assert.Equal(new[] { "Overview", "Registers" }, data.UserSnapshots.Select(v => v.Name).ToArray());
                // CUSTOM keeps status names by id, for a resource of the template and a parameter of a view.
                Assert.Equal(new[] { "Alarm", "Normal" }, new[] { data.BinaryInputs[0].StatusName_true, data.BinaryInputs[0].StatusName_false });
                // Item(1) is the second parameter of Overview, the Door bit.
                CSnapshotItem door = data.UserSnapshots[0].Item(1);
                Assert.Equal(new[] { "Open", "Closed" }, new[] { door.StatusName_true, door.StatusName_false });

                // Stores new names for Q2 under its id; Save writes them to the user's file, which
                // the second Host reads.
                data.SaveStatusToXml(data.BinaryOutputs[1].Id, "Closed", "Open");
                data.Save();
                // Keeps the .mtc path so the next Host opens the same device after this one is
                // disposed.
                mtc = host.MtcFile;
            }
            // Opened again, the device shows the names kept in the user's file.
            using (Host again = new Host(mtc))
            {
                CBinaryIOItem q2 = again.Data.BinaryOutputs[1];
                // The names read back in the order they were saved: Closed for true, Open for
                // false.
                Assert.Equal(new[] { "Closed", "Open" }, new[] { q2.StatusName_true, q2.StatusName_false });
            }
        }

        [Fact]
        public void TemplateFollowsTheFirmwareVersionAndFallsBackToTheBareType()
        {
            // A fresh directory for each run keeps template files from other runs out of the
            // search.
            string dir = Path.Combine(Path.GetTempPath(), "WelnoTroTemplates-" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string mtc = Path.Combine(dir, "unit.mtc");
            // The device reports type MT and firmware 2.1.3; the template files below are named
            // after these.
            File.WriteAllText(mtc, "<MTC><MT_TYP>MT</MT_TYP><MT_VER>2.1.3</MT_VER></MTC>");
            string template = "<MTV><BINARY_INPUTS><INPUT><Name>{0}</Name><Address>0</Address></INPUT></BINARY_INPUTS></MTV>";
            File.WriteAllText(Path.Combine(dir, "MT.2.1.mtv"), string.Format(template, "V21"));
            // This .bak file is never picked: with MT.2.1.mtv gone, the second case falls through
            // to MT.mtv even though it is present.
            File.WriteAllText(Path.Combine(dir, "MT.2.mtv.bak"), string.Format(template, "NOT"));
            File.WriteAllText(Path.Combine(dir, "MT.mtv"), string.Format(template, "BARE"));
            XmlDocument doc = new XmlDocument();
            doc.Load(mtc);

            // Each case gets a new MonContainer, because ReadTemplatesFile fills the BinaryInputs
            // of the instance it runs on.
            MonContainer data = new MonContainer(dir, mtc, doc);
            Assert.True(data.ReadTemplatesFile());
            // MT.2.1.mtv matches the type and the first two parts of 2.1.3, and is taken over the
            // bare MT.mtv.
            Assert.Equal("V21", data.BinaryInputs[0].Name);

            File.Delete(Path.Combine(dir, "MT.2.1.mtv"));
            data = new MonContainer(dir, mtc, doc);
            Assert.True(data.ReadTemplatesFile());
            // With the versioned file gone, the bare type's template is used.
            Assert.Equal("BARE", data.BinaryInputs[0].Name);

            File.Delete(Path.Combine(dir, "MT.mtv"));
            data = new MonContainer(dir, mtc, doc);
            // With no template left, ReadTemplatesFile returns false and no inputs are created.
            Assert.False(data.ReadTemplatesFile());
            Assert.Empty(data.BinaryInputs);
        }
    }
}
