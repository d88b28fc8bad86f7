namespace Lormerio.CprManager
{
    partial class FormMain
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            System.Windows.Forms.TreeListViewItemCollection.TreeListViewItemCollectionComparer treeListViewItemCollectionComparer1 = new System.Windows.Forms.TreeListViewItemCollection.TreeListViewItemCollectionComparer();
            System.Windows.Forms.TreeListViewItemCollection.TreeListViewItemCollectionComparer treeListViewItemCollectionComparer2 = new System.Windows.Forms.TreeListViewItemCollection.TreeListViewItemCollectionComparer();
            this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
            this.splMain = new System.Windows.Forms.SplitContainer();
            this.splRightPane = new System.Windows.Forms.SplitContainer();
            this.treeViewControl1 = new Lormerio.CprLib.TreeViewControl();
            this.toolStripComPort = new System.Windows.Forms.ToolStrip();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.tsbHideComPorts = new System.Windows.Forms.ToolStripButton();
            this.tsbShowComPorts = new System.Windows.Forms.ToolStripButton();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPageComPorts = new System.Windows.Forms.TabPage();
            this.tlvComPorts = new System.Windows.Forms.TreeListView();
            this.tlvCpColumnComPort = new System.Windows.Forms.ColumnHeader();
            this.tlvCpColumnIpAddress = new System.Windows.Forms.ColumnHeader();
            this.tlvCpColumnTcpPort = new System.Windows.Forms.ColumnHeader();
            this.tlvCpColumnComStatus = new System.Windows.Forms.ColumnHeader();
            this.tlvCpColumnNetworkStatus = new System.Windows.Forms.ColumnHeader();
            this.tlvCpColumn2217 = new System.Windows.Forms.ColumnHeader();
            this.tlvCpColumnBfrWr = new System.Windows.Forms.ColumnHeader();
            this.tlvCpColumnSvrRec = new System.Windows.Forms.ColumnHeader();
            this.tlvCpColumnNoCls = new System.Windows.Forms.ColumnHeader();
            this.tlvCpColumnCntTO = new System.Windows.Forms.ColumnHeader();
            this.tlvCpColumnTORec = new System.Windows.Forms.ColumnHeader();
            this.tlvCpColumnKpAlv = new System.Windows.Forms.ColumnHeader();
            this.imageListComPort = new System.Windows.Forms.ImageList(this.components);
            this.tabPageSettings = new System.Windows.Forms.TabPage();
            this.panel3 = new System.Windows.Forms.Panel();
            this.configControl1 = new Lormerio.CprLib.ConfigControl();
            this.tabPageGeneralTests = new System.Windows.Forms.TabPage();
            this.tabControlGeneralTests = new System.Windows.Forms.TabControl();
            this.tabPageComTests = new System.Windows.Forms.TabPage();
            this.tabControlComTests = new System.Windows.Forms.TabControl();
            this.tlvDevices = new System.Windows.Forms.TreeListView();
            this.tlvColumnIpAddress = new System.Windows.Forms.ColumnHeader();
            this.tlvColumnNumPorts = new System.Windows.Forms.ColumnHeader();
            this.tlvColumnTcpPort = new System.Windows.Forms.ColumnHeader();
            this.tlvColumnProduct = new System.Windows.Forms.ColumnHeader();
            this.tlvColumnID = new System.Windows.Forms.ColumnHeader();
            this.tlvColumnHwAddress = new System.Windows.Forms.ColumnHeader();
            this.tlvColumnInterface = new System.Windows.Forms.ColumnHeader();
            this.tlvColumnName = new System.Windows.Forms.ColumnHeader();
            this.tlvColumnDeviceName = new System.Windows.Forms.ColumnHeader();
            this.ctxMenuDevices = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.addToSettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.nameDeviceAndPortToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.launchWebInterfaceToDeviceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.imageListDevices = new System.Windows.Forms.ImageList(this.components);
            this.toolStripDevice = new System.Windows.Forms.ToolStrip();
            this.toolStripLabel2 = new System.Windows.Forms.ToolStripLabel();
            this.tsbDeviceCollapse = new System.Windows.Forms.ToolStripButton();
            this.tsbDeviceExpand = new System.Windows.Forms.ToolStripButton();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.textStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.modifiedStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.progressBar = new System.Windows.Forms.ToolStripProgressBar();
            this.tsMain = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonComPort = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonSave = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonRefresh = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonSearch = new System.Windows.Forms.ToolStripButton();
            this.tsbExclude = new System.Windows.Forms.ToolStripButton();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.comPortToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveSettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveComPortConfigToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openComPortConfigToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addRemoveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.refreshViewOfComPortsOnTheSystemToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cancelAllEditsToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.releasePortToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.closeComPortToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.disconnectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deviceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.searchToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.optionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.resetApplicationDefaultsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.updatePIBFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.launchCPRMonitorToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.cPRInterfaceLoggingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxMenuTree = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.whattoputhereToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.bgWrkr_Progress = new System.ComponentModel.BackgroundWorker();
            this.bgWrkr_Search = new System.ComponentModel.BackgroundWorker();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.bgWrkr_SaveSettings = new System.ComponentModel.BackgroundWorker();
            this.bgWrkr_Status = new System.ComponentModel.BackgroundWorker();
            this.timer_Status = new System.Windows.Forms.Timer(this.components);
            this.bgWrkr_ChangeNames = new System.ComponentModel.BackgroundWorker();
            this.saveFileDialog_CpConfig = new System.Windows.Forms.SaveFileDialog();
            this.openFileDialog_CpConfig = new System.Windows.Forms.OpenFileDialog();
            this.timer_adminMsg = new System.Windows.Forms.Timer(this.components);
            this.bgWrkr_Evolution = new System.ComponentModel.BackgroundWorker();
            this.bgWrkr_LogViewer = new System.ComponentModel.BackgroundWorker();
            this.toolStripContainer1.ContentPanel.SuspendLayout();
            this.toolStripContainer1.TopToolStripPanel.SuspendLayout();
            this.toolStripContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splMain)).BeginInit();
            this.splMain.Panel1.SuspendLayout();
            this.splMain.Panel2.SuspendLayout();
            this.splMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splRightPane)).BeginInit();
            this.splRightPane.Panel1.SuspendLayout();
            this.splRightPane.Panel2.SuspendLayout();
            this.splRightPane.SuspendLayout();
            this.toolStripComPort.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPageComPorts.SuspendLayout();
            this.tabPageSettings.SuspendLayout();
            this.panel3.SuspendLayout();
            this.tabPageGeneralTests.SuspendLayout();
            this.tabPageComTests.SuspendLayout();
            this.ctxMenuDevices.SuspendLayout();
            this.toolStripDevice.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.tsMain.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.ctxMenuTree.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripContainer1
            // 
            this.toolStripContainer1.BottomToolStripPanelVisible = false;
            // 
            // toolStripContainer1.ContentPanel
            // 
            this.toolStripContainer1.ContentPanel.Controls.Add(this.splMain);
            this.toolStripContainer1.ContentPanel.Controls.Add(this.statusStrip1);
            resources.ApplyResources(this.toolStripContainer1.ContentPanel, "toolStripContainer1.ContentPanel");
            resources.ApplyResources(this.toolStripContainer1, "toolStripContainer1");
            this.toolStripContainer1.LeftToolStripPanelVisible = false;
            this.toolStripContainer1.Name = "toolStripContainer1";
            this.toolStripContainer1.RightToolStripPanelVisible = false;
            // 
            // toolStripContainer1.TopToolStripPanel
            // 
            this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.tsMain);
            // 
            // splMain
            // 
            resources.ApplyResources(this.splMain, "splMain");
            this.splMain.Name = "splMain";
            // 
            // splMain.Panel1
            // 
            this.splMain.Panel1.Controls.Add(this.splRightPane);
            // 
            // splMain.Panel2
            // 
            this.splMain.Panel2.Controls.Add(this.tlvDevices);
            this.splMain.Panel2.Controls.Add(this.toolStripDevice);
            this.splMain.SplitterMoving += new System.Windows.Forms.SplitterCancelEventHandler(this.splMain_SplitterMoving);
            this.splMain.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splMain_SplitterMoved);
            // 
            // splRightPane
            // 
            resources.ApplyResources(this.splRightPane, "splRightPane");
            this.splRightPane.Name = "splRightPane";
            // 
            // splRightPane.Panel1
            // 
            this.splRightPane.Panel1.Controls.Add(this.treeViewControl1);
            this.splRightPane.Panel1.Controls.Add(this.toolStripComPort);
            // 
            // splRightPane.Panel2
            // 
            this.splRightPane.Panel2.Controls.Add(this.tabControl1);
            // 
            // treeViewControl1
            // 
            resources.ApplyResources(this.treeViewControl1, "treeViewControl1");
            this.treeViewControl1.InaccessibleHideStatus = Lormerio.CprLib.HideStatus.Exclude;
            this.treeViewControl1.Name = "treeViewControl1";
            // 
            // toolStripComPort
            // 
            this.toolStripComPort.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripComPort.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabel1,
            this.tsbHideComPorts,
            this.tsbShowComPorts});
            resources.ApplyResources(this.toolStripComPort, "toolStripComPort");
            this.toolStripComPort.Name = "toolStripComPort";
            // 
            // toolStripLabel1
            // 
            resources.ApplyResources(this.toolStripLabel1, "toolStripLabel1");
            this.toolStripLabel1.Name = "toolStripLabel1";
            // 
            // tsbHideComPorts
            // 
            this.tsbHideComPorts.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            resources.ApplyResources(this.tsbHideComPorts, "tsbHideComPorts");
            this.tsbHideComPorts.Name = "tsbHideComPorts";
            this.tsbHideComPorts.Click += new System.EventHandler(this.tsbHideComPorts_Click);
            // 
            // tsbShowComPorts
            // 
            this.tsbShowComPorts.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            resources.ApplyResources(this.tsbShowComPorts, "tsbShowComPorts");
            this.tsbShowComPorts.Name = "tsbShowComPorts";
            this.tsbShowComPorts.Click += new System.EventHandler(this.tsbShowComPorts_Click);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPageComPorts);
            this.tabControl1.Controls.Add(this.tabPageSettings);
            this.tabControl1.Controls.Add(this.tabPageGeneralTests);
            this.tabControl1.Controls.Add(this.tabPageComTests);
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Selected += new System.Windows.Forms.TabControlEventHandler(this.tabControl1_Selected_1);
            // 
            // tabPageComPorts
            // 
            resources.ApplyResources(this.tabPageComPorts, "tabPageComPorts");
            this.tabPageComPorts.Controls.Add(this.tlvComPorts);
            this.tabPageComPorts.Name = "tabPageComPorts";
            this.tabPageComPorts.UseVisualStyleBackColor = true;
            // 
            // tlvComPorts
            // 
            this.tlvComPorts.AllowDrop = true;
            this.tlvComPorts.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.tlvCpColumnComPort,
            this.tlvCpColumnIpAddress,
            this.tlvCpColumnTcpPort,
            this.tlvCpColumnComStatus,
            this.tlvCpColumnNetworkStatus,
            this.tlvCpColumn2217,
            this.tlvCpColumnBfrWr,
            this.tlvCpColumnSvrRec,
            this.tlvCpColumnNoCls,
            this.tlvCpColumnCntTO,
            this.tlvCpColumnTORec,
            this.tlvCpColumnKpAlv});
            treeListViewItemCollectionComparer1.Column = 0;
            treeListViewItemCollectionComparer1.SortOrder = System.Windows.Forms.SortOrder.None;
            this.tlvComPorts.Comparer = treeListViewItemCollectionComparer1;
            resources.ApplyResources(this.tlvComPorts, "tlvComPorts");
            this.tlvComPorts.GridLines = true;
            this.tlvComPorts.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.tlvComPorts.HideSelection = false;
            this.tlvComPorts.LabelEdit = true;
            this.tlvComPorts.Name = "tlvComPorts";
            this.tlvComPorts.SmallImageList = this.imageListComPort;
            this.tlvComPorts.Sorting = System.Windows.Forms.SortOrder.None;
            this.tlvComPorts.UseCompatibleStateImageBehavior = false;
            this.tlvComPorts.DragDrop += new System.Windows.Forms.DragEventHandler(this.tlvComPorts_DragDrop);
            this.tlvComPorts.DragEnter += new System.Windows.Forms.DragEventHandler(this.tlvComPorts_DragEnter);
            this.tlvComPorts.DragOver += new System.Windows.Forms.DragEventHandler(this.tlvComPorts_DragOver);
            this.tlvComPorts.DoubleClick += new System.EventHandler(this.tlvComPorts_DoubleClick);
            this.tlvComPorts.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tlvComPorts_KeyPress);
            this.tlvComPorts.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.tlvComPorts_MouseDoubleClick);
            this.tlvComPorts.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tlvComPorts_MouseDown);
            this.tlvComPorts.Resize += new System.EventHandler(this.tlvComPorts_Resize);
            // 
            // tlvCpColumnComPort
            // 
            resources.ApplyResources(this.tlvCpColumnComPort, "tlvCpColumnComPort");
            // 
            // tlvCpColumnIpAddress
            // 
            resources.ApplyResources(this.tlvCpColumnIpAddress, "tlvCpColumnIpAddress");
            // 
            // tlvCpColumnTcpPort
            // 
            resources.ApplyResources(this.tlvCpColumnTcpPort, "tlvCpColumnTcpPort");
            // 
            // tlvCpColumnComStatus
            // 
            resources.ApplyResources(this.tlvCpColumnComStatus, "tlvCpColumnComStatus");
            // 
            // tlvCpColumnNetworkStatus
            // 
            resources.ApplyResources(this.tlvCpColumnNetworkStatus, "tlvCpColumnNetworkStatus");
            // 
            // tlvCpColumn2217
            // 
            resources.ApplyResources(this.tlvCpColumn2217, "tlvCpColumn2217");
            // 
            // tlvCpColumnBfrWr
            // 
            resources.ApplyResources(this.tlvCpColumnBfrWr, "tlvCpColumnBfrWr");
            // 
            // tlvCpColumnSvrRec
            // 
            resources.ApplyResources(this.tlvCpColumnSvrRec, "tlvCpColumnSvrRec");
            // 
            // tlvCpColumnNoCls
            // 
            resources.ApplyResources(this.tlvCpColumnNoCls, "tlvCpColumnNoCls");
            // 
            // tlvCpColumnCntTO
            // 
            resources.ApplyResources(this.tlvCpColumnCntTO, "tlvCpColumnCntTO");
            // 
            // tlvCpColumnTORec
            // 
            resources.ApplyResources(this.tlvCpColumnTORec, "tlvCpColumnTORec");
            // 
            // tlvCpColumnKpAlv
            // 
            resources.ApplyResources(this.tlvCpColumnKpAlv, "tlvCpColumnKpAlv");
            // 
            // imageListComPort
            // 
            this.imageListComPort.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListComPort.ImageStream")));
            this.imageListComPort.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListComPort.Images.SetKeyName(0, "cable_16x16.ico");
            // 
            // tabPageSettings
            // 
            resources.ApplyResources(this.tabPageSettings, "tabPageSettings");
            this.tabPageSettings.Controls.Add(this.panel3);
            this.tabPageSettings.Name = "tabPageSettings";
            this.tabPageSettings.UseVisualStyleBackColor = true;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.configControl1);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // configControl1
            // 
            resources.ApplyResources(this.configControl1, "configControl1");
            this.configControl1.DefaultComPort = null;
            this.configControl1.Name = "configControl1";
            this.configControl1.Options = null;
            this.configControl1.Populated = false;
            this.configControl1.VisibleChanged += new System.EventHandler(this.configControl1_VisibleChanged);
            // 
            // tabPageGeneralTests
            // 
            resources.ApplyResources(this.tabPageGeneralTests, "tabPageGeneralTests");
            this.tabPageGeneralTests.BackColor = System.Drawing.Color.Gray;
            this.tabPageGeneralTests.Controls.Add(this.tabControlGeneralTests);
            this.tabPageGeneralTests.Name = "tabPageGeneralTests";
            this.tabPageGeneralTests.UseVisualStyleBackColor = true;
            // 
            // tabControlGeneralTests
            // 
            resources.ApplyResources(this.tabControlGeneralTests, "tabControlGeneralTests");
            this.tabControlGeneralTests.Multiline = true;
            this.tabControlGeneralTests.Name = "tabControlGeneralTests";
            this.tabControlGeneralTests.SelectedIndex = 0;
            // 
            // tabPageComTests
            // 
            resources.ApplyResources(this.tabPageComTests, "tabPageComTests");
            this.tabPageComTests.Controls.Add(this.tabControlComTests);
            this.tabPageComTests.Name = "tabPageComTests";
            this.tabPageComTests.UseVisualStyleBackColor = true;
            // 
            // tabControlComTests
            // 
            resources.ApplyResources(this.tabControlComTests, "tabControlComTests");
            this.tabControlComTests.Name = "tabControlComTests";
            this.tabControlComTests.SelectedIndex = 0;
            // 
            // tlvDevices
            // 
            this.tlvDevices.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.tlvColumnIpAddress,
            this.tlvColumnNumPorts,
            this.tlvColumnTcpPort,
            this.tlvColumnProduct,
            this.tlvColumnID,
            this.tlvColumnHwAddress,
            this.tlvColumnInterface,
            this.tlvColumnName,
            this.tlvColumnDeviceName});
            treeListViewItemCollectionComparer2.Column = 0;
            treeListViewItemCollectionComparer2.SortOrder = System.Windows.Forms.SortOrder.None;
            this.tlvDevices.Comparer = treeListViewItemCollectionComparer2;
            this.tlvDevices.ContextMenuStrip = this.ctxMenuDevices;
            resources.ApplyResources(this.tlvDevices, "tlvDevices");
            this.tlvDevices.GridLines = true;
            this.tlvDevices.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.tlvDevices.HideSelection = false;
            this.tlvDevices.Name = "tlvDevices";
            this.tlvDevices.SmallImageList = this.imageListDevices;
            this.tlvDevices.Sorting = System.Windows.Forms.SortOrder.None;
            this.tlvDevices.UseCompatibleStateImageBehavior = false;
            this.tlvDevices.BeforeExpand += new System.Windows.Forms.TreeListViewCancelEventHandler(this.tlvDevices_BeforeExpand);
            this.tlvDevices.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.tlvDevices_ItemDrag);
            this.tlvDevices.DoubleClick += new System.EventHandler(this.tlvDevices_DoubleClick);
            this.tlvDevices.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.tlvDevices_MouseDoubleClick);
            this.tlvDevices.Resize += new System.EventHandler(this.tlvDevices_Resize);
            // 
            // tlvColumnIpAddress
            // 
            resources.ApplyResources(this.tlvColumnIpAddress, "tlvColumnIpAddress");
            // 
            // tlvColumnNumPorts
            // 
            resources.ApplyResources(this.tlvColumnNumPorts, "tlvColumnNumPorts");
            // 
            // tlvColumnTcpPort
            // 
            resources.ApplyResources(this.tlvColumnTcpPort, "tlvColumnTcpPort");
            // 
            // tlvColumnProduct
            // 
            resources.ApplyResources(this.tlvColumnProduct, "tlvColumnProduct");
            // 
            // tlvColumnID
            // 
            resources.ApplyResources(this.tlvColumnID, "tlvColumnID");
            // 
            // tlvColumnHwAddress
            // 
            resources.ApplyResources(this.tlvColumnHwAddress, "tlvColumnHwAddress");
            // 
            // tlvColumnInterface
            // 
            resources.ApplyResources(this.tlvColumnInterface, "tlvColumnInterface");
            // 
            // tlvColumnName
            // 
            resources.ApplyResources(this.tlvColumnName, "tlvColumnName");
            // 
            // tlvColumnDeviceName
            // 
            resources.ApplyResources(this.tlvColumnDeviceName, "tlvColumnDeviceName");
            // 
            // ctxMenuDevices
            // 
            this.ctxMenuDevices.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addToSettingsToolStripMenuItem,
            this.nameDeviceAndPortToolStripMenuItem,
            this.launchWebInterfaceToDeviceToolStripMenuItem});
            this.ctxMenuDevices.Name = "ctxMenuDevices";
            resources.ApplyResources(this.ctxMenuDevices, "ctxMenuDevices");
            this.ctxMenuDevices.Opening += new System.ComponentModel.CancelEventHandler(this.ctxMenuDevices_Opening);
            // 
            // addToSettingsToolStripMenuItem
            // 
            this.addToSettingsToolStripMenuItem.Name = "addToSettingsToolStripMenuItem";
            resources.ApplyResources(this.addToSettingsToolStripMenuItem, "addToSettingsToolStripMenuItem");
            this.addToSettingsToolStripMenuItem.Click += new System.EventHandler(this.addToSettingsToolStripMenuItem_Click);
            // 
            // nameDeviceAndPortToolStripMenuItem
            // 
            this.nameDeviceAndPortToolStripMenuItem.Name = "nameDeviceAndPortToolStripMenuItem";
            resources.ApplyResources(this.nameDeviceAndPortToolStripMenuItem, "nameDeviceAndPortToolStripMenuItem");
            this.nameDeviceAndPortToolStripMenuItem.Click += new System.EventHandler(this.nameDeviceAndPortToolStripMenuItem_Click);
            // 
            // launchWebInterfaceToDeviceToolStripMenuItem
            // 
            this.launchWebInterfaceToDeviceToolStripMenuItem.Name = "launchWebInterfaceToDeviceToolStripMenuItem";
            resources.ApplyResources(this.launchWebInterfaceToDeviceToolStripMenuItem, "launchWebInterfaceToDeviceToolStripMenuItem");
            this.launchWebInterfaceToDeviceToolStripMenuItem.Click += new System.EventHandler(this.launchWebInterfaceToDeviceToolStripMenuItem_Click);
            // 
            // imageListDevices
            // 
            this.imageListDevices.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListDevices.ImageStream")));
            this.imageListDevices.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListDevices.Images.SetKeyName(0, "online16x16.ico");
            // 
            // toolStripDevice
            // 
            this.toolStripDevice.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripDevice.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabel2,
            this.tsbDeviceCollapse,
            this.tsbDeviceExpand});
            resources.ApplyResources(this.toolStripDevice, "toolStripDevice");
            this.toolStripDevice.Name = "toolStripDevice";
            // 
            // toolStripLabel2
            // 
            resources.ApplyResources(this.toolStripLabel2, "toolStripLabel2");
            this.toolStripLabel2.Name = "toolStripLabel2";
            // 
            // tsbDeviceCollapse
            // 
            this.tsbDeviceCollapse.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            resources.ApplyResources(this.tsbDeviceCollapse, "tsbDeviceCollapse");
            this.tsbDeviceCollapse.Name = "tsbDeviceCollapse";
            this.tsbDeviceCollapse.Click += new System.EventHandler(this.tsbDeviceCollapse_Click);
            // 
            // tsbDeviceExpand
            // 
            this.tsbDeviceExpand.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            resources.ApplyResources(this.tsbDeviceExpand, "tsbDeviceExpand");
            this.tsbDeviceExpand.Name = "tsbDeviceExpand";
            this.tsbDeviceExpand.Click += new System.EventHandler(this.tsbDeviceExpand_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.textStatus,
            this.modifiedStatus,
            this.progressBar});
            resources.ApplyResources(this.statusStrip1, "statusStrip1");
            this.statusStrip1.Name = "statusStrip1";
            // 
            // textStatus
            // 
            this.textStatus.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.textStatus.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenInner;
            this.textStatus.Name = "textStatus";
            this.textStatus.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            resources.ApplyResources(this.textStatus, "textStatus");
            this.textStatus.Spring = true;
            // 
            // modifiedStatus
            // 
            this.modifiedStatus.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.modifiedStatus.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenInner;
            resources.ApplyResources(this.modifiedStatus, "modifiedStatus");
            this.modifiedStatus.ForeColor = System.Drawing.Color.Red;
            this.modifiedStatus.Name = "modifiedStatus";
            this.modifiedStatus.Click += new System.EventHandler(this.modifiedStatus_Click);
            // 
            // progressBar
            // 
            this.progressBar.Name = "progressBar";
            resources.ApplyResources(this.progressBar, "progressBar");
            // 
            // tsMain
            // 
            resources.ApplyResources(this.tsMain, "tsMain");
            this.tsMain.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tsMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonComPort,
            this.toolStripButtonSave,
            this.toolStripButtonRefresh,
            this.toolStripButtonSearch,
            this.tsbExclude});
            this.tsMain.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.tsMain.Name = "tsMain";
            this.tsMain.Stretch = true;
            // 
            // toolStripButtonComPort
            // 
            resources.ApplyResources(this.toolStripButtonComPort, "toolStripButtonComPort");
            this.toolStripButtonComPort.Margin = new System.Windows.Forms.Padding(0, 1, 5, 2);
            this.toolStripButtonComPort.Name = "toolStripButtonComPort";
            this.toolStripButtonComPort.Click += new System.EventHandler(this.toolStripButtonComPort_Click);
            // 
            // toolStripButtonSave
            // 
            resources.ApplyResources(this.toolStripButtonSave, "toolStripButtonSave");
            this.toolStripButtonSave.Margin = new System.Windows.Forms.Padding(0, 1, 5, 2);
            this.toolStripButtonSave.Name = "toolStripButtonSave";
            this.toolStripButtonSave.Click += new System.EventHandler(this.toolStripButtonSave_Click);
            // 
            // toolStripButtonRefresh
            // 
            resources.ApplyResources(this.toolStripButtonRefresh, "toolStripButtonRefresh");
            this.toolStripButtonRefresh.Margin = new System.Windows.Forms.Padding(0, 1, 5, 2);
            this.toolStripButtonRefresh.Name = "toolStripButtonRefresh";
            this.toolStripButtonRefresh.Click += new System.EventHandler(this.toolStripButtonRefresh_Click);
            // 
            // toolStripButtonSearch
            // 
            resources.ApplyResources(this.toolStripButtonSearch, "toolStripButtonSearch");
            this.toolStripButtonSearch.Margin = new System.Windows.Forms.Padding(0, 1, 5, 2);
            this.toolStripButtonSearch.Name = "toolStripButtonSearch";
            this.toolStripButtonSearch.Click += new System.EventHandler(this.toolStripButtonSearch_Click);
            this.toolStripButtonSearch.MouseLeave += new System.EventHandler(this.toolStripButtonSearch_MouseLeave);
            this.toolStripButtonSearch.MouseHover += new System.EventHandler(this.toolStripButtonSearch_MouseHover);
            // 
            // tsbExclude
            // 
            resources.ApplyResources(this.tsbExclude, "tsbExclude");
            this.tsbExclude.Name = "tsbExclude";
            this.tsbExclude.Click += new System.EventHandler(this.tsbExclude_Click);
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem1,
            this.comPortToolStripMenuItem,
            this.deviceToolStripMenuItem,
            this.toolsToolStripMenuItem,
            this.helpToolStripMenuItem});
            resources.ApplyResources(this.menuStrip1, "menuStrip1");
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.menuStrip1_MouseClick);
            // 
            // fileToolStripMenuItem1
            // 
            this.fileToolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem1.Name = "fileToolStripMenuItem1";
            resources.ApplyResources(this.fileToolStripMenuItem1, "fileToolStripMenuItem1");
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            resources.ApplyResources(this.exitToolStripMenuItem, "exitToolStripMenuItem");
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // comPortToolStripMenuItem
            // 
            this.comPortToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.saveSettingsToolStripMenuItem,
            this.saveComPortConfigToolStripMenuItem,
            this.openComPortConfigToolStripMenuItem,
            this.addRemoveToolStripMenuItem,
            this.refreshViewOfComPortsOnTheSystemToolStripMenuItem,
            this.cancelAllEditsToolStripMenuItem1,
            this.releasePortToolStripMenuItem,
            this.toolStripSeparator1,
            this.closeComPortToolStripMenuItem,
            this.disconnectToolStripMenuItem});
            this.comPortToolStripMenuItem.Name = "comPortToolStripMenuItem";
            resources.ApplyResources(this.comPortToolStripMenuItem, "comPortToolStripMenuItem");
            this.comPortToolStripMenuItem.DropDownOpened += new System.EventHandler(this.comPortToolStripMenuItem_DropDownOpened);
            // 
            // saveSettingsToolStripMenuItem
            // 
            this.saveSettingsToolStripMenuItem.Name = "saveSettingsToolStripMenuItem";
            resources.ApplyResources(this.saveSettingsToolStripMenuItem, "saveSettingsToolStripMenuItem");
            this.saveSettingsToolStripMenuItem.Click += new System.EventHandler(this.saveSettingsToolStripMenuItem_Click);
            // 
            // saveComPortConfigToolStripMenuItem
            // 
            this.saveComPortConfigToolStripMenuItem.Name = "saveComPortConfigToolStripMenuItem";
            resources.ApplyResources(this.saveComPortConfigToolStripMenuItem, "saveComPortConfigToolStripMenuItem");
            this.saveComPortConfigToolStripMenuItem.Click += new System.EventHandler(this.saveComPortConfigToolStripMenuItem_Click);
            // 
            // openComPortConfigToolStripMenuItem
            // 
            this.openComPortConfigToolStripMenuItem.Name = "openComPortConfigToolStripMenuItem";
            resources.ApplyResources(this.openComPortConfigToolStripMenuItem, "openComPortConfigToolStripMenuItem");
            this.openComPortConfigToolStripMenuItem.Click += new System.EventHandler(this.openComPortConfigToolStripMenuItem_Click);
            // 
            // addRemoveToolStripMenuItem
            // 
            this.addRemoveToolStripMenuItem.Name = "addRemoveToolStripMenuItem";
            resources.ApplyResources(this.addRemoveToolStripMenuItem, "addRemoveToolStripMenuItem");
            this.addRemoveToolStripMenuItem.Click += new System.EventHandler(this.addRemoveToolStripMenuItem_Click);
            // 
            // refreshViewOfComPortsOnTheSystemToolStripMenuItem
            // 
            this.refreshViewOfComPortsOnTheSystemToolStripMenuItem.Name = "refreshViewOfComPortsOnTheSystemToolStripMenuItem";
            resources.ApplyResources(this.refreshViewOfComPortsOnTheSystemToolStripMenuItem, "refreshViewOfComPortsOnTheSystemToolStripMenuItem");
            this.refreshViewOfComPortsOnTheSystemToolStripMenuItem.Click += new System.EventHandler(this.refreshViewOfComPortsOnTheSystemToolStripMenuItem_Click);
            // 
            // cancelAllEditsToolStripMenuItem1
            // 
            this.cancelAllEditsToolStripMenuItem1.Name = "cancelAllEditsToolStripMenuItem1";
            resources.ApplyResources(this.cancelAllEditsToolStripMenuItem1, "cancelAllEditsToolStripMenuItem1");
            this.cancelAllEditsToolStripMenuItem1.Click += new System.EventHandler(this.cancelAllEditsToolStripMenuItem1_Click);
            // 
            // releasePortToolStripMenuItem
            // 
            resources.ApplyResources(this.releasePortToolStripMenuItem, "releasePortToolStripMenuItem");
            this.releasePortToolStripMenuItem.Name = "releasePortToolStripMenuItem";
            this.releasePortToolStripMenuItem.Click += new System.EventHandler(this.releasePortToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // closeComPortToolStripMenuItem
            // 
            resources.ApplyResources(this.closeComPortToolStripMenuItem, "closeComPortToolStripMenuItem");
            this.closeComPortToolStripMenuItem.Name = "closeComPortToolStripMenuItem";
            this.closeComPortToolStripMenuItem.Click += new System.EventHandler(this.closeComPortToolStripMenuItem_Click);
            // 
            // disconnectToolStripMenuItem
            // 
            resources.ApplyResources(this.disconnectToolStripMenuItem, "disconnectToolStripMenuItem");
            this.disconnectToolStripMenuItem.Name = "disconnectToolStripMenuItem";
            this.disconnectToolStripMenuItem.Click += new System.EventHandler(this.disconnectToolStripMenuItem_Click);
            // 
            // deviceToolStripMenuItem
            // 
            this.deviceToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.searchToolStripMenuItem});
            this.deviceToolStripMenuItem.Name = "deviceToolStripMenuItem";
            resources.ApplyResources(this.deviceToolStripMenuItem, "deviceToolStripMenuItem");
            // 
            // searchToolStripMenuItem
            // 
            this.searchToolStripMenuItem.Name = "searchToolStripMenuItem";
            resources.ApplyResources(this.searchToolStripMenuItem, "searchToolStripMenuItem");
            this.searchToolStripMenuItem.Click += new System.EventHandler(this.searchToolStripMenuItem_Click);
            // 
            // toolsToolStripMenuItem
            // 
            this.toolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.optionsToolStripMenuItem,
            this.resetApplicationDefaultsToolStripMenuItem,
            this.updatePIBFileToolStripMenuItem,
            this.toolStripMenuItem1,
            this.launchCPRMonitorToolStripMenuItem1,
            this.cPRInterfaceLoggingToolStripMenuItem});
            this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
            resources.ApplyResources(this.toolsToolStripMenuItem, "toolsToolStripMenuItem");
            // 
            // optionsToolStripMenuItem
            // 
            this.optionsToolStripMenuItem.Name = "optionsToolStripMenuItem";
            resources.ApplyResources(this.optionsToolStripMenuItem, "optionsToolStripMenuItem");
            this.optionsToolStripMenuItem.Click += new System.EventHandler(this.optionsToolStripMenuItem_Click);
            // 
            // resetApplicationDefaultsToolStripMenuItem
            // 
            this.resetApplicationDefaultsToolStripMenuItem.Name = "resetApplicationDefaultsToolStripMenuItem";
            resources.ApplyResources(this.resetApplicationDefaultsToolStripMenuItem, "resetApplicationDefaultsToolStripMenuItem");
            this.resetApplicationDefaultsToolStripMenuItem.Click += new System.EventHandler(this.resetApplicationDefaultsToolStripMenuItem_Click);
            // 
            // updatePIBFileToolStripMenuItem
            // 
            this.updatePIBFileToolStripMenuItem.Name = "updatePIBFileToolStripMenuItem";
            resources.ApplyResources(this.updatePIBFileToolStripMenuItem, "updatePIBFileToolStripMenuItem");
            this.updatePIBFileToolStripMenuItem.Click += new System.EventHandler(this.updatePIBFileToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            resources.ApplyResources(this.toolStripMenuItem1, "toolStripMenuItem1");
            // 
            // launchCPRMonitorToolStripMenuItem1
            // 
            this.launchCPRMonitorToolStripMenuItem1.Name = "launchCPRMonitorToolStripMenuItem1";
            resources.ApplyResources(this.launchCPRMonitorToolStripMenuItem1, "launchCPRMonitorToolStripMenuItem1");
            this.launchCPRMonitorToolStripMenuItem1.Click += new System.EventHandler(this.launchCPRMonitorToolStripMenuItem_Click);
            // 
            // cPRInterfaceLoggingToolStripMenuItem
            // 
            this.cPRInterfaceLoggingToolStripMenuItem.Name = "cPRInterfaceLoggingToolStripMenuItem";
            resources.ApplyResources(this.cPRInterfaceLoggingToolStripMenuItem, "cPRInterfaceLoggingToolStripMenuItem");
            this.cPRInterfaceLoggingToolStripMenuItem.Click += new System.EventHandler(this.cPRInterfaceLoggingToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.helpToolStripMenuItem1,
            this.aboutToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            resources.ApplyResources(this.helpToolStripMenuItem, "helpToolStripMenuItem");
            // 
            // helpToolStripMenuItem1
            // 
            this.helpToolStripMenuItem1.Name = "helpToolStripMenuItem1";
            resources.ApplyResources(this.helpToolStripMenuItem1, "helpToolStripMenuItem1");
            this.helpToolStripMenuItem1.Click += new System.EventHandler(this.helpToolStripMenuItem1_Click);
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            resources.ApplyResources(this.aboutToolStripMenuItem, "aboutToolStripMenuItem");
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // ctxMenuTree
            // 
            this.ctxMenuTree.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.whattoputhereToolStripMenuItem});
            this.ctxMenuTree.Name = "ctxMenuTree";
            resources.ApplyResources(this.ctxMenuTree, "ctxMenuTree");
            // 
            // whattoputhereToolStripMenuItem
            // 
            this.whattoputhereToolStripMenuItem.Name = "whattoputhereToolStripMenuItem";
            resources.ApplyResources(this.whattoputhereToolStripMenuItem, "whattoputhereToolStripMenuItem");
            // 
            // bgWrkr_Progress
            // 
            this.bgWrkr_Progress.WorkerReportsProgress = true;
            this.bgWrkr_Progress.WorkerSupportsCancellation = true;
            this.bgWrkr_Progress.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgWrkr_Progress_DoWork);
            this.bgWrkr_Progress.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.bgWrkr_Progress_ProgressChanged);
            this.bgWrkr_Progress.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgWrkr_Progress_RunWorkerCompleted);
            // 
            // bgWrkr_Search
            // 
            this.bgWrkr_Search.WorkerReportsProgress = true;
            this.bgWrkr_Search.WorkerSupportsCancellation = true;
            this.bgWrkr_Search.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgWrkr_Search_DoWork);
            this.bgWrkr_Search.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.bgWrkr_Search_ProgressChanged);
            this.bgWrkr_Search.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgWrkr_Search_RunWorkerCompleted);
            // 
            // bgWrkr_SaveSettings
            // 
            this.bgWrkr_SaveSettings.WorkerSupportsCancellation = true;
            this.bgWrkr_SaveSettings.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgWrkr_SaveSettings_DoWork);
            this.bgWrkr_SaveSettings.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgWrkr_SaveSettings_RunWorkerCompleted);
            // 
            // bgWrkr_Status
            // 
            this.bgWrkr_Status.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgWrkr_Status_DoWork);
            this.bgWrkr_Status.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgWrkr_Status_RunWorkerCompleted);
            // 
            // timer_Status
            // 
            this.timer_Status.Interval = 5000;
            this.timer_Status.Tick += new System.EventHandler(this.timer_Status_Tick);
            // 
            // bgWrkr_ChangeNames
            // 
            this.bgWrkr_ChangeNames.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgWrkr_ChangeNames_DoWork);
            this.bgWrkr_ChangeNames.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgWrkr_ChangeNames_RunWorkerCompleted);
            // 
            // saveFileDialog_CpConfig
            // 
            this.saveFileDialog_CpConfig.DefaultExt = "cpc";
            this.saveFileDialog_CpConfig.FileName = "ComPorts1";
            resources.ApplyResources(this.saveFileDialog_CpConfig, "saveFileDialog_CpConfig");
            // 
            // openFileDialog_CpConfig
            // 
            this.openFileDialog_CpConfig.DefaultExt = "cpc";
            this.openFileDialog_CpConfig.FileName = "ComPorts1";
            resources.ApplyResources(this.openFileDialog_CpConfig, "openFileDialog_CpConfig");
            // 
            // timer_adminMsg
            // 
            this.timer_adminMsg.Interval = 1000;
            this.timer_adminMsg.Tick += new System.EventHandler(this.timer_adminMsg_Tick);
            // 
            // bgWrkr_Evolution
            // 
            this.bgWrkr_Evolution.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgWrkr_Evolution_DoWork);
            this.bgWrkr_Evolution.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgWrkr_Evolution_RunWorkerCompleted);
            // 
            // bgWrkr_LogViewer
            // 
            this.bgWrkr_LogViewer.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgWrkr_LogViewer_DoWork);
            // 
            // FormMain
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.toolStripContainer1);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "FormMain";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormMain_FormClosing);
            this.VisibleChanged += new System.EventHandler(this.FormMain_VisibleChanged);
            this.toolStripContainer1.ContentPanel.ResumeLayout(false);
            this.toolStripContainer1.ContentPanel.PerformLayout();
            this.toolStripContainer1.TopToolStripPanel.ResumeLayout(false);
            this.toolStripContainer1.TopToolStripPanel.PerformLayout();
            this.toolStripContainer1.ResumeLayout(false);
            this.toolStripContainer1.PerformLayout();
            this.splMain.Panel1.ResumeLayout(false);
            this.splMain.Panel2.ResumeLayout(false);
            this.splMain.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splMain)).EndInit();
            this.splMain.ResumeLayout(false);
            this.splRightPane.Panel1.ResumeLayout(false);
            this.splRightPane.Panel1.PerformLayout();
            this.splRightPane.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splRightPane)).EndInit();
            this.splRightPane.ResumeLayout(false);
            this.toolStripComPort.ResumeLayout(false);
            this.toolStripComPort.PerformLayout();
            this.tabControl1.ResumeLayout(false);
            this.tabPageComPorts.ResumeLayout(false);
            this.tabPageSettings.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.tabPageGeneralTests.ResumeLayout(false);
            this.tabPageComTests.ResumeLayout(false);
            this.ctxMenuDevices.ResumeLayout(false);
            this.toolStripDevice.ResumeLayout(false);
            this.toolStripDevice.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.tsMain.ResumeLayout(false);
            this.tsMain.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ctxMenuTree.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

    }
}
