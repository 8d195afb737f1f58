// Stand-in for the host program's base of the panel that it shows right of its project tree
// (MT_vc.RightControl, RightLink): the host program can't be had (see README.md). It holds what the
// host hands a plug-in and does the host's part of the calls that the plug-in makes.
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows.Forms;

namespace MT_vc
{
    /// <summary>The host's window parts that a plug-in may use.</summary>
    public class RightLink
    {
        public List<ToolStripItem> MainMenuItems = new List<ToolStripItem>();
        public List<ToolStripItem> TopBarButtons = new List<ToolStripItem>();
        /// <summary>The host's top bar; the plug-in's toolbar buttons join it.</summary>
        public ToolStrip TopBar;
        /// <summary>The host's menu for the plug-in; the plug-in's context menu items join it.</summary>
        public ToolStripMenuItem PluginMenu;
    }

    public class RightControl : UserControl
    {
        public TreeNode CurrentNode;
        public string TemplateDir;
        public MtcTransfer transfer;
        public NameValueCollection AppSet;
        public Form Owner;
        public ToolStrip localToolBar;
        public ContextMenuStrip localContextMenu;
        public ToolStripMenuItem cm_dll;
        public List<ToolStripItem> MainMenuItems;
        public List<ToolStripItem> TopBarButtons;
        public ConnState ConnMode;
        public MtcUDP Udp;
        public bool Connected;

        private readonly List<ToolStripItem> pluginButtons = new List<ToolStripItem>();

        /// <summary>The application's text for a key, or the key itself.</summary>
        public string AppTxt(string key)
        {
            string text = AppSet == null ? null : AppSet[key];
            return text ?? key;
        }

        /// <summary>
        /// Takes the plug-in into the host's window: its toolbar buttons into the host's top bar
        /// (a click there reaches ExtBarClick) and its context menu items into the plug-in menu.
        /// </summary>
        public virtual void Initialization(RightLink lLink)
        {
            MainMenuItems = lLink.MainMenuItems;
            TopBarButtons = lLink.TopBarButtons;
            cm_dll = lLink.PluginMenu;
            if (localToolBar != null && lLink.TopBar != null)
            {
                lLink.TopBar.Items.Add(new ToolStripSeparator());
                while (localToolBar.Items.Count > 0)
                {
                    ToolStripItem button = localToolBar.Items[0];
                    localToolBar.Items.RemoveAt(0);
                    lLink.TopBar.Items.Add(button);
                    pluginButtons.Add(button);
                }
                lLink.TopBar.ItemClicked += TopBar_ItemClicked;
                localToolBar.Visible = false;
            }
            if (localContextMenu != null && cm_dll != null)
            {
                while (localContextMenu.Items.Count > 0)
                {
                    ToolStripItem item = localContextMenu.Items[0];
                    localContextMenu.Items.RemoveAt(0);
                    cm_dll.DropDownItems.Add(item);
                }
            }
        }

        private void TopBar_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (pluginButtons.Contains(e.ClickedItem))
                ExtBarClick(sender, e);
        }

        /// <summary>
        /// Closes the link to the device and tells the plug-in, on the window's thread (the
        /// plug-in's monitor thread calls this when it finds the UDP socket closed).
        /// </summary>
        public void Disconnect()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(Disconnect));
                return;
            }
            if (Udp != null)
                Udp.Close();
            ConnMode = ConnState.DISCONNECTED;
            Connected = false;
            unsafe
            {
                ExtStateChange(false, ConnState.DISCONNECTED, null, "", false);
            }
        }

        public virtual string ExtTreeViewChange(TreeNode lCurrentNode, string lFileName, string lType)
        {
            return "";
        }

        public virtual void ExtBarClick(object sender, ToolStripItemClickedEventArgs e)
        {
        }

        public virtual unsafe void ExtStateChange(bool connected, ConnState state, void* lCData, string lAddress, bool lOnlyUpdate)
        {
        }

        public virtual void ExtTreeViewAfterCheck(object sender, TreeViewEventArgs e)
        {
        }
    }
}
