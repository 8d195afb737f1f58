// Stand-in for the host program's main window (see README.md): its menu and top bar, its project
// tree on the left and the plug-in on the right, and the connection to the device.
using System.Configuration;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using MT_vc;
using WelnoTro;

namespace WelnoTroHost
{
    public class HostWindow : Form
    {
        public readonly TreeView ProjectTree = new TreeView();
        public readonly WelnoTroControl Monitor;
        public readonly MenuStrip MainMenu = new MenuStrip();
        public readonly ToolStrip TopBar = new ToolStrip();
        public readonly ToolStripButton ConnectButton = new ToolStripButton("Connect");
        public readonly ToolStripButton DisconnectButton = new ToolStripButton("Disconnect");
        public readonly TreeNode DeviceNode;

        public HostWindow(string mtcFile, string templateDir)
        {
            Text = "Host - " + mtcFile;
            Width = 1000;
            Height = 650;

            RightLink link = new RightLink { TopBar = TopBar, PluginMenu = new ToolStripMenuItem("Plug-in") };
            BuildMenu(link);
            BuildTopBar(link);

            SplitContainer split = new SplitContainer { Dock = DockStyle.Fill, FixedPanel = FixedPanel.Panel1 };
            ProjectTree.Dock = DockStyle.Fill;
            ProjectTree.HideSelection = false;
            split.Panel1.Controls.Add(ProjectTree);
            Controls.Add(split);
            Controls.Add(TopBar);
            Controls.Add(MainMenu);
            PerformLayout();
            split.SplitterDistance = 220;

            Monitor = new WelnoTroControl(this, ConfigurationManager.AppSettings);
            Monitor.TemplateDir = templateDir;
            Monitor.transfer = new MtcTransfer();
            string data = Path.ChangeExtension(mtcFile, ".dat");
            Monitor.transfer.Device = File.Exists(data) ? DeviceImage.Load(data) : new DeviceImage();
            split.Panel2.Controls.Add(Monitor);
            Monitor.Initialization(link);

            DeviceNode = BuildProjectTree(mtcFile);
            Monitor.RemoveNonMonitorableModules(ProjectTree);
            ProjectTree.ExpandAll();
            ProjectTree.AfterSelect += ProjectTree_AfterSelect;
            ProjectTree.SelectedNode = DeviceNode;
        }

        /// <summary>The host's menus: 25 items; the plug-in hides some of them by index.</summary>
        private void BuildMenu(RightLink link)
        {
            string[][] menus =
            {
                new[] { "File", "New", "Open", "Save", "Save as", "Close", "Print", "Exit" },
                new[] { "Edit", "Undo", "Redo", "Cut", "Copy", "Paste", "Delete", "Find" },
                new[] { "Project", "Add device", "Add module", "Remove", "Properties", "Read", "Write" },
                new[] { "Device", "Connect", "Disconnect", "Settings" },
                new[] { "Help", "Contents", "About" }
            };
            foreach (string[] menu in menus)
            {
                ToolStripMenuItem top = new ToolStripMenuItem(menu[0]);
                for (int i = 1; i < menu.Length; i++)
                {
                    ToolStripMenuItem item = new ToolStripMenuItem(menu[i]) { Enabled = false };
                    top.DropDownItems.Add(item);
                    link.MainMenuItems.Add(item);
                }
                MainMenu.Items.Add(top);
            }
            Enable(link, "Exit", delegate { Close(); });
            Enable(link, "Connect", delegate { Connect(); });
            Enable(link, "Disconnect", delegate { Disconnect(); });
            MainMenu.Items.Add(link.PluginMenu);
        }

        private static void Enable(RightLink link, string text, System.EventHandler click)
        {
            foreach (ToolStripItem item in link.MainMenuItems)
                if (item.Text == text)
                {
                    item.Enabled = true;
                    item.Click += click;
                }
        }

        /// <summary>The host's top bar: ten buttons of its own (the plug-in hides them), then Connect and Disconnect.</summary>
        private void BuildTopBar(RightLink link)
        {
            foreach (string text in new[] { "New", "Open", "Save", "Cut", "Copy", "Paste", "Undo", "Redo", "Print", "Find" })
            {
                ToolStripButton button = new ToolStripButton(text) { Enabled = false };
                TopBar.Items.Add(button);
                link.TopBarButtons.Add(button);
            }
            ConnectButton.Click += delegate { Connect(); };
            DisconnectButton.Click += delegate { Disconnect(); };
            TopBar.Items.Add(ConnectButton);
            TopBar.Items.Add(DisconnectButton);
            link.TopBarButtons.Add(ConnectButton);
            link.TopBarButtons.Add(DisconnectButton);
        }

        /// <summary>The project: the device, and the modules that its configuration lists.</summary>
        private TreeNode BuildProjectTree(string mtcFile)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(mtcFile);
            TreeNode project = ProjectTree.Nodes.Add("Project");
            XmlNode name = doc.SelectSingleNode("/MTC/NAME");
            TreeNode device = project.Nodes.Add(name != null ? name.InnerText : Path.GetFileName(mtcFile));
            device.Tag = new MtcXml { type = MtcType.MTE, DocTag = doc, FileName = mtcFile, PrjTag = doc.DocumentElement };
            string dir = Path.GetDirectoryName(mtcFile);
            foreach (XmlElement module in doc.SelectNodes("/MTC/MODULES/MODULE"))
            {
                TreeNode node = project.Nodes.Add(module.InnerText);
                node.Tag = new MtcXml
                {
                    type = MtcType.MTC_MOD,
                    DocTag = new XmlDocument(),
                    FileName = Path.Combine(dir, module.GetAttribute("file")),
                    PrjTag = module
                };
            }
            return device;
        }

        private void ProjectTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            Monitor.CurrentNode = e.Node;
            MtcXml tag = MtcXml.GetMtcXml(e.Node);
            Monitor.ExtTreeViewChange(e.Node, tag == null ? "" : tag.FileName, tag == null ? "" : tag.type.ToString());
        }

        /// <summary>Opens the UDP link to the device and tells the plug-in.</summary>
        public void Connect()
        {
            if (Monitor.Connected)
                return;
            Monitor.Udp = new MtcUDP();
            Monitor.Udp.Open();
            Monitor.transfer.Link = Monitor.Udp;
            Monitor.ConnMode = ConnState.STATE_UDP;
            Monitor.Connected = true;
            unsafe
            {
                Monitor.ExtStateChange(true, ConnState.CONNECTED, null, Monitor.transfer.HostEndPoint.ToString(), false);
            }
        }

        public void Disconnect()
        {
            Monitor.Disconnect();
        }
    }
}
