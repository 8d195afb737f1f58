/*
 * A monitoring panel hosted as a RightControl. When the selected tree node changes, it builds a
 * MonContainer from that node's XML document, fills the monitor tree and list view, and points the
 * transfer's host endpoint at the target IP read from the document. Connection-state changes raise
 * the refresh interval to at least 60 seconds while connected and set the interval control's
 * minimum to match. Toolbar clicks are routed to per-button handlers. ReleaseResources saves the
 * splitter width, stops the monitor thread and disables the refresh timer.
 */
using System.Windows.Forms;
using System.Net;
using System;
using System.Xml;
using System.Collections.Specialized;
using MT_vc;
using MT_cs;
using System.Drawing;
using System.Resources;
using System.Threading;
using System.Collections.Generic;



namespace WelnoTro
{
    public partial class WelnoTroControl : RightControl
    {


        private List<object> PinComboBoxList;
        private List<CMTcPinXmlNodeItem> MTcPinNodesList;
        private Thread MonThread;
        private object EditedItem;
        private ListViewItem.ListViewSubItem ReprListItem;
        private Panel EditValuesPanel;
        private byte[] barData;
        private Point ListViewDragDropStartingPos;
        private Point TreeViewDragDropStartingPos;
        private ListViewItem GrayedDraggedListViewItem;
        private TreeNode GrayedDraggedTreeNode;
        /// <summary>
        /// Set to true in ReleaseResources just before the monitor thread is aborted.
        /// </summary>
        private bool AbortingThread;
        private bool ReadDataRequest;
        private bool UdpTransferIp;
        /// <summary>
        /// Set by ExtStateChange when it raises the refresh interval while the container's root
        /// node is the current node.
        /// </summary>
        private bool RefreshViewRequest;
        /// <summary>
        /// Cleared on every tree node change in ExtTreeViewChange and in the constructor.
        /// </summary>
        private bool InitRsStringSent;
        /// <summary>
        /// MaxSnapshots and MaxSnapshotParams both default to 100 in the constructor.
        /// </summary>
        private int MaxSnapshots;
        private int MaxSnapshotParams;
        /// <summary>
        /// HoldRegDataSize and InputRegDataSize both default to 2 in the constructor.
        /// </summary>
        private uint HoldRegDataSize;
        private uint InputRegDataSize;
        /// <summary>
        /// Replaced by a new container on every call to ExtTreeViewChange; the constructor's empty
        /// container stands until then.
        /// </summary>
        private MonContainer monDataContainer;
        private ComboBox comboBoxSelectRefreshType;
        private System.Windows.Forms.Timer MonRefreshTimer;
        private NumericUpDown textRefreshInterval;
        private ComboBox comboBoxRepresentation;
        private ComboBox comboBoxSnapshotType;
        private System.Windows.Forms.Timer RefreshViewTimer;
        private ComboBox comboBoxSnapshotSpace;
        private ContextMenuStrip ContextMenu;
        private ToolStripMenuItem wstawToolStripMenuItem;
        private ToolStripMenuItem dodajToolStripMenuItem;
        private ToolStripMenuItem usunToolStripMenuItem;
        private ToolStripMenuItem cm_add_snapshot;
        private ToolStripMenuItem cm_del_snapshot;
        private ToolStripMenuItem cm_add_parameter;
        private ToolStripMenuItem cm_add_collection;
        private ToolStripMenuItem cm_del_param;
        private ToolStripMenuItem cm_refresh;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ToolStrip MonToolBar;
        private ToolStripButton AddSnapshotButton;
        private ToolStripButton DeleteSnapshotButton;
        private ToolStripButton AddButton;
        private ToolStripButton AddCollectionButton;
        private ToolStripButton DeleteParamButton;
        private TextBox uiSnapshotNewValueTextEdit;
        private ComboBox uiMaskComboBox;
        private ToolStripMenuItem uiCopySnapshotMenuItem;
        private ToolStripMenuItem uiPasteSnapshotMenuItem;
        private ToolStripButton RefreshButton;
        private TextBox textTrue;
        private Label uiFalseLabel;
        private Label uiTrueLabel;
        private TextBox textEdit;
        private ComboBox comboBoxPins;
        private TextBox textBoxEditAdress;
        private TextBox textFalse;
        private SplitContainer splitContainer1;
        private TreeView MonTreeView;
        private ListViewEx RightListView;
        private MT_cs.ListViewExGrid RightListViewExGrid;
        private ContextMenuStrip MonContextMenu;
        private ComboBox MonComboBox;
        private System.ComponentModel.IContainer components;
        private List<string> _logCache;


        /// <summary>
        /// Rebuilds the monitor view for the current node and always returns an empty string. Only
        /// MTE-type nodes get a container built from their document; any other node gets an empty
        /// container and a zero endpoint address.
        /// </summary>
        public override string ExtTreeViewChange(TreeNode lCurrentNode, string lFileName, string lType)
        {
            #region Variable declarations
            IPEndPoint EP = null;
            #endregion

            #region Command execution
		    InitRsStringSent = false;

            MtcXml MxCurrentNode = MtcXml.GetMtcXml(CurrentNode);
            if (MxCurrentNode != null && MxCurrentNode.type == MtcType.MTE)
            {

                XmlDocument MXCurrentDoc = MxCurrentNode.DocTag;
                // A document that exists but has no root element is read first, because the
                // container and GetTargetIP below use its contents and DocumentElement.
                if (MXCurrentDoc != null && MXCurrentDoc.DocumentElement == null)
                {
                    MxCurrentNode.ReadModule(true);
                }


                String lTreeBasePath = MxCurrentNode.FileName;
                monDataContainer = new MonContainer(TemplateDir, lTreeBasePath, MXCurrentDoc);

                // BeginUpdate and EndUpdate bracket the tree and list rebuild so the list view is
                // not redrawn for each change.
                RightListView.BeginUpdate();


                FillTree();
                // If FillTree left nothing selected, the container's root node is selected so the
                // list view is built for a definite node.
                if (MonTreeView.SelectedNode == null)
                {
                    MonTreeView.SelectedNode = monDataContainer.RootNode;
                }
                BuildListViewView(MonTreeView.SelectedNode, false);

                RightListView.EndUpdate();


                if (transfer != null)
                {
                    EP = transfer.HostEndPoint;
            	
                    String strHostIP = EP.Address.ToString();
                    IPAddress TargetIP = MtcTransfer.GetTargetIP(MXCurrentDoc.DocumentElement);
                    String strIP = TargetIP.ToString();
                    EP.Address = TargetIP;
                    if (String.Compare(strHostIP, strIP) != 0)
                        transfer.HostEndPoint = EP;
                }

            }else{
                // EP is still null on this branch, so a new endpoint on port 7110 is created and
                // its address set to 0.0.0.0.
                monDataContainer = new MonContainer(TemplateDir, "", null);
                FillTree();
                if(EP == null)
                    EP = new IPEndPoint(IPAddress.Any,7110);
                EP.Address = new IPAddress(0);
                if (transfer != null)
                    transfer.HostEndPoint = EP;
            }
            // The gprs data held by the transfer is cleared on every node change, whichever branch
            // ran.
            if (transfer != null)
                transfer.data.gprs.Clear();
            MonTreeView.Focus();
            return "";
            #endregion
        }

        /// <summary>
        /// Focus returns to the tree first. The clicked item is then compared with each toolbar
        /// button and the matching handler runs.
        /// </summary>
        public override void ExtBarClick(object sender, ToolStripItemClickedEventArgs e)
        {

            MonTreeView.Focus();

            #region Command execution
            if (e.ClickedItem== AddButton) AddButtonClicked();
            if (e.ClickedItem == RefreshButton) RefreshButtonClicked();
            if (e.ClickedItem == DeleteSnapshotButton) DeleteSnapshotButtonClicked();
            if (e.ClickedItem == DeleteParamButton) DeleteParamButtonClicked();
            if (e.ClickedItem == AddCollectionButton) AddCollectionButtonClicked();
            if (e.ClickedItem == AddSnapshotButton) AddSnapshotButtonClicked();
            #endregion
        }


        /// <summary>
        /// While ACTIVE or CONNECTED, an interval below 60 is raised to 60 seconds. For example, an
        /// interval of 10 becomes 60 and the timer is set to 60000 ms. Other states leave the
        /// interval untouched and only lower the editor's minimum to 1.
        /// </summary>
        public override unsafe void ExtStateChange(bool connected, ConnState state, void* lCData, string lAddress, bool lOnlyUpdate)
        {

            int min_interval = 0;

            if (state == ConnState.ACTIVE || state == ConnState.CONNECTED)
            {
                if (monDataContainer.RefreshInterval < 60)
                {
                    monDataContainer.RefreshInterval =60;

                    // The view refresh is requested only when the current node is the container's
                    // root node.
                    if (CurrentNode != null)
                    {
                        if (CurrentNode == monDataContainer.RootNode)
                        {
                            RefreshViewRequest = true;
                        }
                    }
                    MonRefreshTimer.Interval = monDataContainer.RefreshInterval * 1000;
                }

            }
            // The minimum is set on every state change, so the interval editor cannot go below 60
            // while connected.
            if (state == ConnState.ACTIVE || state == ConnState.CONNECTED) min_interval = 60;
            else min_interval = 1;
            textRefreshInterval.Minimum = min_interval;
        }

        /// <summary>
        /// Both parameters are ignored. The result is true only when a current node exists and its
        /// Tag is an MtcTag.
        /// </summary>
        public bool GetMtcDoc(XmlDocument lXMLdoc, XmlNode lXmlNode)
        {

    
            #region Command execution
            if(CurrentNode != null)
                return (CurrentNode.Tag as MtcTag) != null;
            else
                return false;
            #endregion
        }


        /// <summary>
        /// Steps run in this order: save the splitter position, flag the abort, abort the thread,
        /// poll every 100 ms until it has ended, then disable the timer and dispose the components.
        /// </summary>
        private void ReleaseResources()
        {
            // The splitter width is written only if the registry key already exists, because
            // OpenSubKey returns null rather than creating it.
            Microsoft.Win32.RegistryKey Tmp_Key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\Norvevel\\MTM\\5.0\\Windows", true);
    if (Tmp_Key != null)
    {
        Tmp_Key.SetValue("MonControl_Width", splitContainer1.SplitterDistance);
        Tmp_Key.Close();
    }
			AbortingThread = true;

			MonThread.Abort();

			if(MonThread.IsAlive)
			{
				while(MonThread.IsAlive)
				{
					Thread.Sleep(100);
				}
			}

			this.MonRefreshTimer.Enabled = false;

            if(components != null)
                        components.Dispose();
		}

        /// <summary>
        /// The loop runs ten times, with i going from 10 down to 1. Each pass adds one item to each
        /// of the four collections, so each collection gains ten items.
        /// </summary>
        public void FillTestData()
        {
            UInt32 i = 10;
            do
            {
                monDataContainer.BinaryInputs.Add(new CBinaryIOItem());
                monDataContainer.BinaryOutputs.Add(new CBinaryIOItem());
                monDataContainer.Counters.Add(new CCounterItem());
                monDataContainer.AnalogInputs.Add(new CAIItem());
                i--;
            }
            while(!(i == 0));
        }
        /// <summary>
        /// Defaults are set before InitializeComponent, and the container and timer are configured
        /// after it because they use the designer-created controls. If any step throws, bSucceeded
        /// stays false and the finally block disposes the base control.
        /// </summary>
        public WelnoTroControl(Form lOwner, System.Collections.Specialized.NameValueCollection lAppSet)
        {
            bool bSucceeded = false;
            try
            {

                MTcPinNodesList = new System.Collections.Generic.List<CMTcPinXmlNodeItem>();

			    //Init the default values
			    HoldRegDataSize = 2;
			    InputRegDataSize = 2;
			    MaxSnapshots = 100;
			    MaxSnapshotParams = 100;
            	
			    InitializeComponent();
			    monDataContainer = new MonContainer("", "", null);
			    monDataContainer.AutoRefresh = false;
            	
			    barData = null;

                AppSet = lAppSet;
                Owner = lOwner;
                monDataContainer.RefreshInterval = 60;
                // The refresh interval is in seconds, so 60 becomes a timer interval of 60000 ms.
                MonRefreshTimer.Interval = monDataContainer.RefreshInterval * 1000;

			    //default endian
                monDataContainer.Endian = EndianType.Little;
			    ReadDataRequest = false;
			    RefreshViewRequest = false;
			    UdpTransferIp = false;
			    InitRsStringSent = false;

			    PinComboBoxList = new System.Collections.Generic.List<object>();

			    //filling comboboxes
			    comboBoxSelectRefreshType.Items.Clear();

			    // Index 0 is automatic update and index 1 is manual update.
			    comboBoxSelectRefreshType.Items.Add(AppTxt("txtMon.AutoUpdate"));
			    comboBoxSelectRefreshType.Items.Add(AppTxt("txtMon.ManualUpdate"));
			

                FillTree();

                
                bSucceeded = true;
            }
            finally
            {
                if (!bSucceeded)
                {
                    // Required to avoid hungling resourcecs in case of wxception.
                    base.Dispose(true);
                }
            }
        }




        /// <summary>
        /// Returns the inner text of the first child whose name starts with PIN_NAME_, or an empty
        /// string if there is none.
        /// </summary>
        public string GetPinNodeName(System.Xml.XmlNode PinNode)
        {
            for (int i = 0; i < PinNode.ChildNodes.Count; i++)
            {
                if ((PinNode.ChildNodes.Item(i).Name.StartsWith("PIN_NAME_")))
                {
                    return PinNode.ChildNodes.Item(i).InnerText;
                }
            }
            return "";
        }

        /// <summary>
        /// Only the first PIN_MODE_ child is examined. Character index 9 is the first character
        /// after the nine-character prefix "PIN_MODE_". For example, PIN_MODE_1 with value "4"
        /// gives BinaryInput, while PIN_MODE_0 with "4" gives Unknown. PIN_MODE_2 is CounterTrigger
        /// whatever its value, and any other suffix is Unknown. A node with no PIN_MODE_ child
        /// gives Unresolved.
        /// </summary>
        public PINNODETYPE GetPinXmlNodeType(System.Xml.XmlNode PinNode)
        {
            for (int i = 0; i < PinNode.ChildNodes.Count; i++)
            {
                String NodeName = PinNode.ChildNodes.Item(i).Name;
                if ((NodeName.StartsWith("PIN_MODE_")))
                {
                    String NodeValue = PinNode.ChildNodes.Item(i).InnerText;
                    switch (NodeName[9])
                    {
                        case '0':
                            if (NodeValue == "1") return PINNODETYPE.BinaryOutput;
                            if (NodeValue == "2") return PINNODETYPE.CounterTrigger;
                            if (NodeValue == "3") return PINNODETYPE.SyncMaster;
                            return PINNODETYPE.Unknown;
                        case '1':
                            if (NodeValue == "1") return PINNODETYPE.BinaryOutput;
                            if (NodeValue == "2") return PINNODETYPE.CounterTrigger;
                            if (NodeValue == "3") return PINNODETYPE.SyncMaster;
                            if (NodeValue == "4") return PINNODETYPE.BinaryInput;
                            return PINNODETYPE.Unknown;
                        case '2':
                            return PINNODETYPE.CounterTrigger;
                        case 'Q':
                            if (NodeValue == "1") return PINNODETYPE.BinaryOutput;
                            if (NodeValue == "2") return PINNODETYPE.CounterTrigger;
                            if (NodeValue == "3") return PINNODETYPE.SyncMaster;
                            if (NodeValue == "4") return PINNODETYPE.BinaryInput;
                            return PINNODETYPE.Unknown;
                    }
                    return PINNODETYPE.Unknown;
                }
            }
            return PINNODETYPE.Unresolved;
        }
    
        /// <summary>
        /// The local toolbar and context menu are assigned before base.Initialization is called
        /// with the link.
        /// </summary>
        public override void Initialization(RightLink lLink)
        {
            #region Command execution
            this.Dock = DockStyle.Fill;
			this.localToolBar = MonToolBar;
            this.localContextMenu = MonContextMenu;

            base.Initialization(lLink);
            cm_dll.Text = AppTxt("Moncm_dll.Text");
            AbortingThread = false;
            // Main menu items 1, 7 and 24 are hidden, and every top bar button from index 0
            // through 9 is hidden.
            this.MainMenuItems[24].Visible = false;
            this.MainMenuItems[7].Visible = false;
            this.MainMenuItems[1].Visible = false;
            this.TopBarButtons[3].Visible = false;
            this.TopBarButtons[1].Visible = false;
            this.TopBarButtons[0].Visible = false;
            this.TopBarButtons[4].Visible = false;
            this.TopBarButtons[5].Visible = false;
            this.TopBarButtons[6].Visible = false;
            this.TopBarButtons[7].Visible = false;
            this.TopBarButtons[8].Visible = false;
            this.TopBarButtons[2].Visible = false;
            this.TopBarButtons[9].Visible = false;
            #endregion
        }
    }
}
