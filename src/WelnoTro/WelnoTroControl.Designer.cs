using MT_vc;
namespace WelnoTro
{
    public partial class WelnoTroControl : MT_vc.RightControl
    {
        /// <summary>
        ///  ridanie schematu składowych kontrolki
        /// </summary>
        private void InitializeComponent( )
        {
            this.components = new System.ComponentModel.Container();
            System.Configuration.AppSettingsReader configurationAppSettings = new System.Configuration.AppSettingsReader();
            System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem( "" );
            System.Windows.Forms.ListViewItem listViewItem2 = new System.Windows.Forms.ListViewItem( "" );
            System.Windows.Forms.ListViewItem listViewItem3 = new System.Windows.Forms.ListViewItem( "" );
            System.Windows.Forms.ListViewItem listViewItem4 = new System.Windows.Forms.ListViewItem( "" );
            System.Windows.Forms.ListViewItem listViewItem5 = new System.Windows.Forms.ListViewItem( "" );
            System.Windows.Forms.ListViewItem listViewItem6 = new System.Windows.Forms.ListViewItem( "" );
            System.Windows.Forms.ListViewItem listViewItem7 = new System.Windows.Forms.ListViewItem( "" );
            System.Windows.Forms.ListViewItem listViewItem8 = new System.Windows.Forms.ListViewItem( "" );
            System.Windows.Forms.ListViewItem listViewItem9 = new System.Windows.Forms.ListViewItem( "" );
            System.Windows.Forms.ListViewItem listViewItem10 = new System.Windows.Forms.ListViewItem( "" );
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( WelnoTroControl ) );
            this.comboBoxRepresentation = new System.Windows.Forms.ComboBox();
            this.textFalse = new System.Windows.Forms.TextBox();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.MonTreeView = new System.Windows.Forms.TreeView();
            this.ContextMenu = new System.Windows.Forms.ContextMenuStrip( this.components );
            this.wstawToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dodajToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.usunToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.uiCopySnapshotMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.uiPasteSnapshotMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.uiMaskComboBox = new System.Windows.Forms.ComboBox();
            this.uiSnapshotNewValueTextEdit = new System.Windows.Forms.TextBox();
            this.comboBoxSnapshotSpace = new System.Windows.Forms.ComboBox();
            this.comboBoxSnapshotType = new System.Windows.Forms.ComboBox();
            this.textRefreshInterval = new System.Windows.Forms.NumericUpDown();
            this.comboBoxSelectRefreshType = new System.Windows.Forms.ComboBox();
            this.textBoxEditAdress = new System.Windows.Forms.TextBox();
            this.comboBoxPins = new System.Windows.Forms.ComboBox();
            this.textEdit = new System.Windows.Forms.TextBox();
            this.EditValuesPanel = new System.Windows.Forms.Panel();
            this.textTrue = new System.Windows.Forms.TextBox();
            this.uiFalseLabel = new System.Windows.Forms.Label();
            this.uiTrueLabel = new System.Windows.Forms.Label();
            this.MonComboBox = new System.Windows.Forms.ComboBox();
            this.RightListView = new WelnoTro.ListViewEx();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.MonContextMenu = new System.Windows.Forms.ContextMenuStrip( this.components );
            this.cm_add_snapshot = new System.Windows.Forms.ToolStripMenuItem();
            this.cm_del_snapshot = new System.Windows.Forms.ToolStripMenuItem();
            this.cm_add_collection = new System.Windows.Forms.ToolStripMenuItem();
            this.cm_add_parameter = new System.Windows.Forms.ToolStripMenuItem();
            this.cm_del_param = new System.Windows.Forms.ToolStripMenuItem();
            this.cm_refresh = new System.Windows.Forms.ToolStripMenuItem();
            this.MonRefreshTimer = new System.Windows.Forms.Timer( this.components );
            this.RefreshViewTimer = new System.Windows.Forms.Timer( this.components );
            this.MonToolBar = new System.Windows.Forms.ToolStrip();
            this.AddSnapshotButton = new System.Windows.Forms.ToolStripButton();
            this.DeleteSnapshotButton = new System.Windows.Forms.ToolStripButton();
            this.AddButton = new System.Windows.Forms.ToolStripButton();
            this.AddCollectionButton = new System.Windows.Forms.ToolStripButton();
            this.DeleteParamButton = new System.Windows.Forms.ToolStripButton();
            this.RefreshButton = new System.Windows.Forms.ToolStripButton();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.ContextMenu.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textRefreshInterval)).BeginInit();
            this.EditValuesPanel.SuspendLayout();
            this.MonContextMenu.SuspendLayout();
            this.MonToolBar.SuspendLayout();
            this.SuspendLayout();
            // 
            // comboBoxRepresentation
            // 
            this.comboBoxRepresentation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxRepresentation.FormattingEnabled = true;
            this.comboBoxRepresentation.Items.AddRange( new object[] {
            "Dec",
            "Hex",
            "Bin"} );
            this.comboBoxRepresentation.Location = new System.Drawing.Point( 142, 50 );
            this.comboBoxRepresentation.Name = "comboBoxRepresentation";
            this.comboBoxRepresentation.Size = new System.Drawing.Size( 165, 21 );
            this.comboBoxRepresentation.TabIndex = 3;
            this.comboBoxRepresentation.Visible = false;
            this.comboBoxRepresentation.SelectedIndexChanged += new System.EventHandler( this.comboBoxAnalogRepresent_SelectedIndexChanged );
            this.comboBoxRepresentation.Leave += new System.EventHandler( this.comboBoxAnalogRepresent_Leave );
            // 
            // textFalse
            // 
            this.textFalse.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textFalse.Location = new System.Drawing.Point( 49, 26 );
            this.textFalse.Name = "textFalse";
            this.textFalse.Size = new System.Drawing.Size( 87, 20 );
            this.textFalse.TabIndex = 3;
            this.textFalse.KeyUp += new System.Windows.Forms.KeyEventHandler( this.textFalse_KeyUp );
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.Location = new System.Drawing.Point( 0, 25 );
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add( this.MonTreeView );
            this.splitContainer1.Panel1MinSize = 100;
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add( this.uiMaskComboBox );
            this.splitContainer1.Panel2.Controls.Add( this.uiSnapshotNewValueTextEdit );
            this.splitContainer1.Panel2.Controls.Add( this.comboBoxSnapshotSpace );
            this.splitContainer1.Panel2.Controls.Add( this.comboBoxSnapshotType );
            this.splitContainer1.Panel2.Controls.Add( this.textRefreshInterval );
            this.splitContainer1.Panel2.Controls.Add( this.comboBoxSelectRefreshType );
            this.splitContainer1.Panel2.Controls.Add( this.textBoxEditAdress );
            this.splitContainer1.Panel2.Controls.Add( this.comboBoxPins );
            this.splitContainer1.Panel2.Controls.Add( this.textEdit );
            this.splitContainer1.Panel2.Controls.Add( this.comboBoxRepresentation );
            this.splitContainer1.Panel2.Controls.Add( this.EditValuesPanel );
            this.splitContainer1.Panel2.Controls.Add( this.MonComboBox );
            this.splitContainer1.Panel2.Controls.Add( this.RightListView );
            this.splitContainer1.Panel2MinSize = 100;
            this.splitContainer1.Size = new System.Drawing.Size( 599, 364 );
            this.splitContainer1.SplitterDistance = 207;
            this.splitContainer1.SplitterWidth = 5;
            this.splitContainer1.TabIndex = 0;
            this.splitContainer1.SplitterMoved += new System.Windows.Forms.SplitterEventHandler( this.splitContainer1_SplitterMoved );
            // 
            // MonTreeView
            // 
            this.MonTreeView.AllowDrop = true;
            this.MonTreeView.ContextMenuStrip = this.ContextMenu;
            this.MonTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MonTreeView.HideSelection = false;
            this.MonTreeView.LabelEdit = true;
            this.MonTreeView.Location = new System.Drawing.Point( 0, 0 );
            this.MonTreeView.Name = "MonTreeView";
            this.MonTreeView.Size = new System.Drawing.Size( 207, 364 );
            this.MonTreeView.TabIndex = 0;
            this.MonTreeView.BeforeLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler( this.MonTreeView_BeforeLabelEdit );
            this.MonTreeView.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler( this.MonTreeView_AfterLabelEdit );
            this.MonTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler( this.MonTreeView_AfterSelect );
            this.MonTreeView.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler( this.MonTreeView_NodeMouseDoubleClick );
            this.MonTreeView.DragDrop += new System.Windows.Forms.DragEventHandler( this.MonTreeView_DragDrop );
            this.MonTreeView.DragEnter += new System.Windows.Forms.DragEventHandler( this.MonTreeView_DragEnter );
            this.MonTreeView.DragOver += new System.Windows.Forms.DragEventHandler( this.MonTreeView_DragOver );
            this.MonTreeView.DragLeave += new System.EventHandler( this.MonTreeView_DragLeave );
            this.MonTreeView.KeyUp += new System.Windows.Forms.KeyEventHandler( this.MonTreeView_KeyUp );
            this.MonTreeView.MouseDown += new System.Windows.Forms.MouseEventHandler( this.MonTreeView_MouseDown );
            this.MonTreeView.MouseMove += new System.Windows.Forms.MouseEventHandler( this.MonTreeView_MouseMove );
            this.MonTreeView.MouseUp += new System.Windows.Forms.MouseEventHandler( this.MonTreeView_MouseUp );
            // 
            // ContextMenu
            // 
            this.ContextMenu.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.wstawToolStripMenuItem,
            this.dodajToolStripMenuItem,
            this.usunToolStripMenuItem,
            this.uiCopySnapshotMenuItem,
            this.uiPasteSnapshotMenuItem} );
            this.ContextMenu.Name = "ContextMenu";
            this.ContextMenu.Size = new System.Drawing.Size( 154, 136 );
            this.ContextMenu.Opening += new System.ComponentModel.CancelEventHandler( this.ContextMenu_Opening );
            // 
            // wstawToolStripMenuItem
            // 
            this.wstawToolStripMenuItem.Name = "wstawToolStripMenuItem";
            this.wstawToolStripMenuItem.Size = new System.Drawing.Size( 153, 22 );
            this.wstawToolStripMenuItem.Text = ( (string)( configurationAppSettings.GetValue( "MonwstawToolStripMenuItem.Text", typeof( string ) ) ) );
            this.wstawToolStripMenuItem.Click += new System.EventHandler( this.wstawToolStripMenuItem_Click );
            // 
            // dodajToolStripMenuItem
            // 
            this.dodajToolStripMenuItem.Name = "dodajToolStripMenuItem";
            this.dodajToolStripMenuItem.Size = new System.Drawing.Size( 153, 22 );
            this.dodajToolStripMenuItem.Text = ( (string)( configurationAppSettings.GetValue( "MondodajToolStripMenuItem.Text", typeof( string ) ) ) );
            this.dodajToolStripMenuItem.Click += new System.EventHandler( this.dodajToolStripMenuItem_Click );
            // 
            // usunToolStripMenuItem
            // 
            this.usunToolStripMenuItem.Name = "usunToolStripMenuItem";
            this.usunToolStripMenuItem.Size = new System.Drawing.Size( 153, 22 );
            this.usunToolStripMenuItem.Text = ( (string)( configurationAppSettings.GetValue( "MonusunToolStripMenuItem.Text", typeof( string ) ) ) );
            this.usunToolStripMenuItem.Click += new System.EventHandler( this.usunToolStripMenuItem_Click );
            // 
            // uiCopySnapshotMenuItem
            // 
            this.uiCopySnapshotMenuItem.Name = "uiCopySnapshotMenuItem";
            this.uiCopySnapshotMenuItem.ShortcutKeys = ( (System.Windows.Forms.Keys)( ( System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C ) ) );
            this.uiCopySnapshotMenuItem.Size = new System.Drawing.Size( 153, 22 );
            this.uiCopySnapshotMenuItem.Text = "Kopiuj";
            this.uiCopySnapshotMenuItem.Click += new System.EventHandler( this.uiCopySnapshotMenuItem_Click );
            // 
            // uiPasteSnapshotMenuItem
            // 
            this.uiPasteSnapshotMenuItem.Name = "uiPasteSnapshotMenuItem";
            this.uiPasteSnapshotMenuItem.ShortcutKeys = ( (System.Windows.Forms.Keys)( ( System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.V ) ) );
            this.uiPasteSnapshotMenuItem.Size = new System.Drawing.Size( 153, 22 );
            this.uiPasteSnapshotMenuItem.Text = "Wklej";
            this.uiPasteSnapshotMenuItem.Click += new System.EventHandler( this.uiPasteSnapshotMenuItem_Click );
            // 
            // uiMaskComboBox
            // 
            this.uiMaskComboBox.FormattingEnabled = true;
            this.uiMaskComboBox.Items.AddRange( new object[] {
            "FFFFFFFFFFFFFFFF#H"} );
            this.uiMaskComboBox.Location = new System.Drawing.Point( 142, 158 );
            this.uiMaskComboBox.Name = "uiMaskComboBox";
            this.uiMaskComboBox.Size = new System.Drawing.Size( 165, 21 );
            this.uiMaskComboBox.TabIndex = 3;
            this.uiMaskComboBox.Visible = false;
            this.uiMaskComboBox.KeyUp += new System.Windows.Forms.KeyEventHandler( this.uiMaskTextEdit_KeyUp );
            this.uiMaskComboBox.Leave += new System.EventHandler( this.uiMaskTextEdit_Leave );
            // 
            // uiSnapshotNewValueTextEdit
            // 
            this.uiSnapshotNewValueTextEdit.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.uiSnapshotNewValueTextEdit.Location = new System.Drawing.Point( 109, 176 );
            this.uiSnapshotNewValueTextEdit.Name = "uiSnapshotNewValueTextEdit";
            this.uiSnapshotNewValueTextEdit.Size = new System.Drawing.Size( 169, 13 );
            this.uiSnapshotNewValueTextEdit.TabIndex = 13;
            this.uiSnapshotNewValueTextEdit.Visible = false;
            this.uiSnapshotNewValueTextEdit.KeyUp += new System.Windows.Forms.KeyEventHandler( this.uiSnapshotNewValueTextEdit_KeyUp );
            this.uiSnapshotNewValueTextEdit.Leave += new System.EventHandler( this.uiSnapshotNewValueTextEdit_Leave );
            // 
            // comboBoxSnapshotSpace
            // 
            this.comboBoxSnapshotSpace.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSnapshotSpace.Items.AddRange( new object[] {
            "Bi In",
            "Bi Out",
            "Inp. Reg.",
            "Hold Reg."} );
            this.comboBoxSnapshotSpace.Location = new System.Drawing.Point( 142, 365 );
            this.comboBoxSnapshotSpace.Name = "comboBoxSnapshotSpace";
            this.comboBoxSnapshotSpace.Size = new System.Drawing.Size( 164, 21 );
            this.comboBoxSnapshotSpace.TabIndex = 11;
            this.comboBoxSnapshotSpace.Visible = false;
            this.comboBoxSnapshotSpace.SelectedIndexChanged += new System.EventHandler( this.comboBoxSnapshotSpace_SelectedIndexChanged );
            this.comboBoxSnapshotSpace.Leave += new System.EventHandler( this.comboBoxSnapshotSpace_Leave );
            // 
            // comboBoxSnapshotType
            // 
            this.comboBoxSnapshotType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSnapshotType.FormattingEnabled = true;
            this.comboBoxSnapshotType.Location = new System.Drawing.Point( 180, 226 );
            this.comboBoxSnapshotType.Name = "comboBoxSnapshotType";
            this.comboBoxSnapshotType.Size = new System.Drawing.Size( 127, 21 );
            this.comboBoxSnapshotType.TabIndex = 10;
            this.comboBoxSnapshotType.Visible = false;
            this.comboBoxSnapshotType.SelectedIndexChanged += new System.EventHandler( this.comboBoxSnapshotType_SelectedIndexChanged );
            this.comboBoxSnapshotType.Leave += new System.EventHandler( this.comboBoxSnapshotType_Leave );
            // 
            // textRefreshInterval
            // 
            this.textRefreshInterval.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textRefreshInterval.Location = new System.Drawing.Point( 149, 310 );
            this.textRefreshInterval.Maximum = new decimal( new int[] {
            1000,
            0,
            0,
            0} );
            this.textRefreshInterval.Minimum = new decimal( new int[] {
            1,
            0,
            0,
            0} );
            this.textRefreshInterval.Name = "textRefreshInterval";
            this.textRefreshInterval.Size = new System.Drawing.Size( 158, 16 );
            this.textRefreshInterval.TabIndex = 9;
            this.textRefreshInterval.Value = new decimal( new int[] {
            1,
            0,
            0,
            0} );
            this.textRefreshInterval.Visible = false;
            this.textRefreshInterval.KeyUp += new System.Windows.Forms.KeyEventHandler( this.textRefreshInterval_KeyUp );
            this.textRefreshInterval.Leave += new System.EventHandler( this.textRefreshInterval_Leave );
            // 
            // comboBoxSelectRefreshType
            // 
            this.comboBoxSelectRefreshType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSelectRefreshType.FormattingEnabled = true;
            this.comboBoxSelectRefreshType.Location = new System.Drawing.Point( 142, 131 );
            this.comboBoxSelectRefreshType.Name = "comboBoxSelectRefreshType";
            this.comboBoxSelectRefreshType.Size = new System.Drawing.Size( 165, 21 );
            this.comboBoxSelectRefreshType.TabIndex = 7;
            this.comboBoxSelectRefreshType.Visible = false;
            this.comboBoxSelectRefreshType.SelectedIndexChanged += new System.EventHandler( this.comboBoxSelectRefreshType_SelectedIndexChanged );
            this.comboBoxSelectRefreshType.Leave += new System.EventHandler( this.comboBoxSelectRefreshType_Leave );
            // 
            // textBoxEditAdress
            // 
            this.textBoxEditAdress.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxEditAdress.Location = new System.Drawing.Point( 138, 207 );
            this.textBoxEditAdress.Name = "textBoxEditAdress";
            this.textBoxEditAdress.Size = new System.Drawing.Size( 169, 13 );
            this.textBoxEditAdress.TabIndex = 6;
            this.textBoxEditAdress.Visible = false;
            this.textBoxEditAdress.KeyUp += new System.Windows.Forms.KeyEventHandler( this.textBoxEditAdress_KeyUp );
            this.textBoxEditAdress.Leave += new System.EventHandler( this.textBoxEditAdress_Leave );
            // 
            // comboBoxPins
            // 
            this.comboBoxPins.FormattingEnabled = true;
            this.comboBoxPins.ItemHeight = 13;
            this.comboBoxPins.Location = new System.Drawing.Point( 142, 104 );
            this.comboBoxPins.MaxLength = 32;
            this.comboBoxPins.Name = "comboBoxPins";
            this.comboBoxPins.Size = new System.Drawing.Size( 165, 21 );
            this.comboBoxPins.TabIndex = 5;
            this.comboBoxPins.Visible = false;
            this.comboBoxPins.SelectedIndexChanged += new System.EventHandler( this.comboBoxPins_SelectedIndexChanged );
            this.comboBoxPins.KeyUp += new System.Windows.Forms.KeyEventHandler( this.comboBoxPins_KeyUp );
            this.comboBoxPins.Leave += new System.EventHandler( this.comboBoxPins_Leave );
            // 
            // textEdit
            // 
            this.textEdit.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textEdit.Location = new System.Drawing.Point( 138, 176 );
            this.textEdit.Margin = new System.Windows.Forms.Padding( 2 );
            this.textEdit.MaxLength = 32;
            this.textEdit.Name = "textEdit";
            this.textEdit.Size = new System.Drawing.Size( 169, 13 );
            this.textEdit.TabIndex = 4;
            this.textEdit.Visible = false;
            this.textEdit.KeyUp += new System.Windows.Forms.KeyEventHandler( this.textEdit_KeyUp );
            this.textEdit.Leave += new System.EventHandler( this.textEdit_Leave );
            // 
            // EditValuesPanel
            // 
            this.EditValuesPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.EditValuesPanel.Controls.Add( this.textFalse );
            this.EditValuesPanel.Controls.Add( this.textTrue );
            this.EditValuesPanel.Controls.Add( this.uiFalseLabel );
            this.EditValuesPanel.Controls.Add( this.uiTrueLabel );
            this.EditValuesPanel.Location = new System.Drawing.Point( 168, 253 );
            this.EditValuesPanel.Name = "EditValuesPanel";
            this.EditValuesPanel.Size = new System.Drawing.Size( 139, 51 );
            this.EditValuesPanel.TabIndex = 2;
            this.EditValuesPanel.Visible = false;
            this.EditValuesPanel.Leave += new System.EventHandler( this.EditValuesPanel_Leave );
            // 
            // textTrue
            // 
            this.textTrue.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textTrue.Location = new System.Drawing.Point( 49, 4 );
            this.textTrue.Name = "textTrue";
            this.textTrue.Size = new System.Drawing.Size( 87, 20 );
            this.textTrue.TabIndex = 2;
            this.textTrue.KeyUp += new System.Windows.Forms.KeyEventHandler( this.textTrue_KeyUp );
            // 
            // uiFalseLabel
            // 
            this.uiFalseLabel.AutoSize = true;
            this.uiFalseLabel.Location = new System.Drawing.Point( 3, 28 );
            this.uiFalseLabel.Name = "uiFalseLabel";
            this.uiFalseLabel.Size = new System.Drawing.Size( 32, 13 );
            this.uiFalseLabel.TabIndex = 1;
            this.uiFalseLabel.Text = "False";
            // 
            // uiTrueLabel
            // 
            this.uiTrueLabel.AutoSize = true;
            this.uiTrueLabel.Location = new System.Drawing.Point( 3, 6 );
            this.uiTrueLabel.Name = "uiTrueLabel";
            this.uiTrueLabel.Size = new System.Drawing.Size( 29, 13 );
            this.uiTrueLabel.TabIndex = 0;
            this.uiTrueLabel.Text = "True";
            // 
            // MonComboBox
            // 
            this.MonComboBox.FormattingEnabled = true;
            this.MonComboBox.Items.AddRange( new object[] {
            "Coś1",
            "Coś2",
            "asdasd",
            "fasdggg",
            "asdsdfas",
            "sdfasdf",
            "asdfasdf",
            "sadf"} );
            this.MonComboBox.Location = new System.Drawing.Point( 142, 77 );
            this.MonComboBox.Name = "MonComboBox";
            this.MonComboBox.Size = new System.Drawing.Size( 165, 21 );
            this.MonComboBox.TabIndex = 1;
            this.MonComboBox.Visible = false;
            this.MonComboBox.Leave += new System.EventHandler( this.MonComboBox_Leave );
            // 
            // RightListView
            // 
            this.RightListView.AllowDrop = true;
            this.RightListView.Columns.AddRange( new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2} );
            this.RightListView.ContextMenuStrip = this.ContextMenu;
            this.RightListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.RightListView.FullRowSelect = true;
            this.RightListView.GridLines = true;
            this.RightListView.HideSelection = false;
            this.RightListView.Items.AddRange( new System.Windows.Forms.ListViewItem[] {
            listViewItem1,
            listViewItem2,
            listViewItem3,
            listViewItem4,
            listViewItem5,
            listViewItem6,
            listViewItem7,
            listViewItem8,
            listViewItem9,
            listViewItem10} );
            this.RightListView.Location = new System.Drawing.Point( 0, 0 );
            this.RightListView.Name = "RightListView";
            this.RightListView.Size = new System.Drawing.Size( 387, 364 );
            this.RightListView.TabIndex = 0;
            this.RightListView.UseCompatibleStateImageBehavior = false;
            this.RightListView.View = System.Windows.Forms.View.Details;
            this.RightListView.ColumnWidthChanged += new System.Windows.Forms.ColumnWidthChangedEventHandler( this.RightListView_ColumnWidthChanged );
            this.RightListView.SelectedIndexChanged += new System.EventHandler( this.RightListView_SelectedIndexChanged );
            this.RightListView.DragDrop += new System.Windows.Forms.DragEventHandler( this.RightListView_DragDrop );
            this.RightListView.DragEnter += new System.Windows.Forms.DragEventHandler( this.RightListView_DragEnter );
            this.RightListView.DragOver += new System.Windows.Forms.DragEventHandler( this.RightListView_DragEnter );
            this.RightListView.DragLeave += new System.EventHandler( this.RightListView_DragLeave );
            this.RightListView.DoubleClick += new System.EventHandler( this.RightListView_DoubleClick );
            this.RightListView.KeyUp += new System.Windows.Forms.KeyEventHandler( this.RightListView_KeyUp );
            this.RightListView.MouseDown += new System.Windows.Forms.MouseEventHandler( this.RightListView_MouseDown );
            this.RightListView.MouseLeave += new System.EventHandler( this.RightListView_MouseLeave );
            this.RightListView.MouseMove += new System.Windows.Forms.MouseEventHandler( this.RightListView_MouseMove );
            this.RightListView.MouseUp += new System.Windows.Forms.MouseEventHandler( this.RightListView_MouseUp );
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "";
            this.columnHeader1.Width = 336;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "";
            // 
            // MonContextMenu
            // 
            this.MonContextMenu.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.cm_add_snapshot,
            this.cm_del_snapshot,
            this.cm_add_collection,
            this.cm_add_parameter,
            this.cm_del_param,
            this.cm_refresh} );
            this.MonContextMenu.Name = "MonContextMenu";
            this.MonContextMenu.Size = new System.Drawing.Size( 165, 136 );
            // 
            // cm_add_snapshot
            // 
            this.cm_add_snapshot.Name = "cm_add_snapshot";
            this.cm_add_snapshot.Size = new System.Drawing.Size( 164, 22 );
            this.cm_add_snapshot.Text = ( (string)( configurationAppSettings.GetValue( "cm_add_snapshot.Text", typeof( string ) ) ) );            this.cm_add_snapshot.Click += new System.EventHandler( this.cm_add_snapshot_Click );
            // 
            // cm_del_snapshot
            // 
            this.cm_del_snapshot.Name = "cm_del_snapshot";
            this.cm_del_snapshot.Size = new System.Drawing.Size( 164, 22 );
            this.cm_del_snapshot.Text = ( (string)( configurationAppSettings.GetValue( "cm_del_snapshot.Text", typeof( string ) ) ) );
            this.cm_del_snapshot.Click += new System.EventHandler( this.cm_del_snapshot_Click );
            // 
            // cm_add_collection
            // 
            this.cm_add_collection.Name = "cm_add_collection";
            this.cm_add_collection.Size = new System.Drawing.Size( 164, 22 );
            this.cm_add_collection.Text = ( (string)( configurationAppSettings.GetValue( "cm_add_collection.Text", typeof( string ) ) ) );
            this.cm_add_collection.Click += new System.EventHandler( this.cm_add_collection_Click );
            // 
            // cm_add_parameter
            // 
            this.cm_add_parameter.Name = "cm_add_parameter";
            this.cm_add_parameter.Size = new System.Drawing.Size( 164, 22 );
            this.cm_add_parameter.Text = ( (string)( configurationAppSettings.GetValue( "cm_add_parameter.Text", typeof( string ) ) ) );
            this.cm_add_parameter.Click += new System.EventHandler( this.cm_add_parameter_Click );
            // 
            // cm_del_param
            // 
            this.cm_del_param.Name = "cm_del_param";
            this.cm_del_param.Size = new System.Drawing.Size( 164, 22 );
            this.cm_del_param.Text = ( (string)( configurationAppSettings.GetValue( "cm_del_parameter.Text", typeof( string ) ) ) );
            this.cm_del_param.Click += new System.EventHandler( this.cm_del_param_Click );
            // 
            // cm_refresh
            // 
            this.cm_refresh.Name = "cm_refresh";
            this.cm_refresh.Size = new System.Drawing.Size( 164, 22 );
            this.cm_refresh.Text = ( (string)( configurationAppSettings.GetValue( "cm_refresh.Text", typeof( string ) ) ) );
            this.cm_refresh.Click += new System.EventHandler( this.cm_refresh_Click );
            // 
            // MonRefreshTimer
            // 
            this.MonRefreshTimer.Tick += new System.EventHandler( this.MonRefreshTimer_Tick );
            // 
            // RefreshViewTimer
            // 
            this.RefreshViewTimer.Enabled = true;
            this.RefreshViewTimer.Interval = 800;
            this.RefreshViewTimer.Tick += new System.EventHandler( this.RefreshViewTimer_Tick );
            // 
            // MonToolBar
            // 
            this.MonToolBar.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.AddSnapshotButton,
            this.DeleteSnapshotButton,
            this.AddButton,
            this.AddCollectionButton,
            this.DeleteParamButton,
            this.RefreshButton} );
            this.MonToolBar.Location = new System.Drawing.Point( 0, 0 );
            this.MonToolBar.Name = "MonToolBar";
            this.MonToolBar.Size = new System.Drawing.Size( 599, 25 );
            this.MonToolBar.TabIndex = 2;
            this.MonToolBar.Text = "toolStrip1";
            this.MonToolBar.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler( this.MonToolBar_ItemClicked );
            // 
            // AddSnapshotButton
            // 
            this.AddSnapshotButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.AddSnapshotButton.Enabled = false;
            this.AddSnapshotButton.Image = ( (System.Drawing.Image)( resources.GetObject( "AddSnapshotButton.Image" ) ) );
            this.AddSnapshotButton.ImageTransparentColor = System.Drawing.Color.Silver;
            this.AddSnapshotButton.Name = "AddSnapshotButton";
            this.AddSnapshotButton.Size = new System.Drawing.Size( 23, 22 );
            this.AddSnapshotButton.Text = "toolStripButton1";
            this.AddSnapshotButton.ToolTipText = ( (string)( configurationAppSettings.GetValue( "cm_add_snapshot.Text", typeof( string ) ) ) );
            // 
            // DeleteSnapshotButton
            // 
            this.DeleteSnapshotButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.DeleteSnapshotButton.Enabled = false;
            this.DeleteSnapshotButton.Image = ( (System.Drawing.Image)( resources.GetObject( "DeleteSnapshotButton.Image" ) ) );
            this.DeleteSnapshotButton.ImageTransparentColor = System.Drawing.Color.Silver;
            this.DeleteSnapshotButton.Name = "DeleteSnapshotButton";
            this.DeleteSnapshotButton.Size = new System.Drawing.Size( 23, 22 );
            this.DeleteSnapshotButton.Text = "toolStripButton2";
            this.DeleteSnapshotButton.ToolTipText = ( (string)( configurationAppSettings.GetValue( "cm_del_snapshot.Text", typeof( string ) ) ) );
            // 
            // AddButton
            // 
            this.AddButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.AddButton.Enabled = false;
            this.AddButton.Image = ( (System.Drawing.Image)( resources.GetObject( "AddButton.Image" ) ) );
            this.AddButton.ImageTransparentColor = System.Drawing.Color.Silver;
            this.AddButton.Name = "AddButton";
            this.AddButton.Size = new System.Drawing.Size( 23, 22 );
            this.AddButton.Text = "toolStripButton3";
            this.AddButton.ToolTipText = ( (string)( configurationAppSettings.GetValue( "cm_add_parameter.Text", typeof( string ) ) ) );
            // 
            // AddCollectionButton
            // 
            this.AddCollectionButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.AddCollectionButton.Enabled = false;
            this.AddCollectionButton.Image = ( (System.Drawing.Image)( resources.GetObject( "AddCollectionButton.Image" ) ) );
            this.AddCollectionButton.ImageTransparentColor = System.Drawing.Color.Silver;
            this.AddCollectionButton.Name = "AddCollectionButton";
            this.AddCollectionButton.Size = new System.Drawing.Size( 23, 22 );
            this.AddCollectionButton.Text = "toolStripButton4";
            this.AddCollectionButton.ToolTipText = ( (string)( configurationAppSettings.GetValue( "cm_add_collection.Text", typeof( string ) ) ) );
            // 
            // DeleteParamButton
            // 
            this.DeleteParamButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.DeleteParamButton.Enabled = false;
            this.DeleteParamButton.Image = ( (System.Drawing.Image)( resources.GetObject( "DeleteParamButton.Image" ) ) );
            this.DeleteParamButton.ImageTransparentColor = System.Drawing.Color.Silver;
            this.DeleteParamButton.Name = "DeleteParamButton";
            this.DeleteParamButton.Size = new System.Drawing.Size( 23, 22 );
            this.DeleteParamButton.Text = "toolStripButton5";
            this.DeleteParamButton.ToolTipText = ( (string)( configurationAppSettings.GetValue( "cm_del_parameter.Text", typeof( string ) ) ) );
            // 
            // RefreshButton
            // 
            this.RefreshButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.RefreshButton.Image = ( (System.Drawing.Image)( resources.GetObject( "RefreshButton.Image" ) ) );
            this.RefreshButton.ImageTransparentColor = System.Drawing.Color.Silver;
            this.RefreshButton.Name = "RefreshButton";
            this.RefreshButton.Size = new System.Drawing.Size( 23, 22 );
            this.RefreshButton.Text = ( (string)( configurationAppSettings.GetValue( "cm_refresh.Text", typeof( string ) ) ) );
            this.RefreshButton.ToolTipText = ( (string)( configurationAppSettings.GetValue( "cm_refresh.Text", typeof( string ) ) ) );
            // 
            // WelnoTroControl
            // 
            this.Controls.Add( this.splitContainer1 );
            this.Controls.Add( this.MonToolBar );
            this.Name = "WelnoTroControl";
            this.Size = new System.Drawing.Size( 599, 389 );
            this.Load += new System.EventHandler( this.WelnoTroControl_Load );
            this.splitContainer1.Panel1.ResumeLayout( false );
            this.splitContainer1.Panel2.ResumeLayout( false );
            this.splitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout( false );
            this.ContextMenu.ResumeLayout( false );
            ((System.ComponentModel.ISupportInitialize)(this.textRefreshInterval)).EndInit();
            this.EditValuesPanel.ResumeLayout( false );
            this.EditValuesPanel.PerformLayout();
            this.MonContextMenu.ResumeLayout( false );
            this.MonToolBar.ResumeLayout( false );
            this.MonToolBar.PerformLayout();
            this.ResumeLayout( false );
            this.PerformLayout();

        }
    }
}
