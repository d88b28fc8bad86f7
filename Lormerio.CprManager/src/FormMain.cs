/*
 * Main window of the CPR manager: it connects a tree of com port groups and ports
 * (treeViewControl1), a com port list view, a configuration control and test tabs, and keeps menu,
 * toolbar and status text in step with them. The constructor builds the global CPR interface
 * wrapper, loads products and options, subscribes this form's handlers to the tree, its group and
 * port nodes and the config control, and then loads the system's com ports. Most handlers below
 * only pass tree or node events on to other form methods, or update the list view rows and the
 * Close and Disconnect menu items for the selected port. Editing is allowed only when the wrapper
 * reports administrative rights; otherwise the save, add/remove and config import/export commands
 * stay disabled and Modified ignores writes.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using System.IO;
using System.Reflection;
using System.Security;
using System.Drawing;

using Lormerio.CprLib;
using Lormerio.Common;

namespace Lormerio.CprManager
{
    public partial class FormMain : System.Windows.Forms.Form
    {
        /// <summary>
        /// Products catalogue built from the PIBX file; UpdateProducts replaces this instance, so
        /// do not keep references to an older one.
        /// </summary>
        public Common.Products m_products;
        /// <summary>
        /// Com ports read from the CPR interface in the constructor and handed to the tree control.
        /// </summary>
        public ComPortList m_comPorts;
        public ComPortList m_cpModList;
        public ComPortList m_cpNewList;
        private bool[] toolStripButtonsState;

        private String m_selText = "";
        bool m_isGroupNode;

        /// <summary>
        /// Progress, search and test flags; the worker code that reads them is elsewhere in the
        /// class.
        /// </summary>
        int m_step;
        bool m_endProgress;
        private bool m_searchInProgress = false;
        public bool m_doNotSave = false;

        /// <summary>
        /// Application options filled from stored settings by GetAppValues and shared with
        /// ConfigControl through its static Options property.
        /// </summary>
        public Options options;
        /// <summary>
        /// Created in the constructor; guards access to the com port list view.
        /// </summary>
        private Mutex lvwComPortMutex;
        private bool m_testInProgress = false;
        private bool m_modified = false;
        /// <summary>
        /// Reset to false in the constructor just before the pending com status request is
        /// cancelled.
        /// </summary>
        private bool m_quitComStatus;
        /// <summary>
        /// Taken once from the CPR interface; it decides which editing commands are enabled and
        /// whether Modified has any effect.
        /// </summary>
        private bool m_isAdmin;
        private bool m_displayAdmin;
        /// <summary>
        /// Default tab caption color, read from a new TabPage so tab titles can be set back to it
        /// later.
        /// </summary>
        private Color m_tabTitleColor;
        bool m_needToRefreshTests;
        /// <summary>
        /// True only while the constructor runs; comPortNode_UpdateComPortTestTabEvent checks it to
        /// skip test tab rebuilds during startup.
        /// </summary>
        bool m_initializing;

        private bool m_deviceListExpanded = true;
        /// <summary>
        /// Allocated in the constructor with eight entries.
        /// </summary>
        private uint[] m_comStatus;
        private Type[] m_comPortTestTypes;
        private TestPluginControl[] m_generalTests;
        private TestPluginControl m_runningTest;
        /// <summary>
        /// Splitter position restored when the device list is expanded again; in the collapsed
        /// state it holds the form height.
        /// </summary>
        private int m_tsbSplitterDistance;
        /// <summary>
        /// Registry key paths built by SetupRegistryPaths before anything reads settings or copies
        /// the PIBX file.
        /// </summary>
        private String m_appKeyPath;
        private String m_pibxKeyPath;

        private TreeListViewItem prevTreeListViewItem;

        private String ExcludedIds = "";
        private String unkStr = "Unknown";
        private String expandStr = "Expand...";
        private String noneStr = "None";          // No full Id, usually if device is INACCESSIBLE

        // Required designer variable.
        System.ComponentModel.IContainer components;

        private MenuStrip menuStrip1;
        private ToolStripMenuItem fileToolStripMenuItem1;
        private ToolStripContainer toolStripContainer1;
        private ToolStrip tsMain;
        private ToolStripButton toolStripButtonSearch;
        private ToolStripMenuItem exitToolStripMenuItem;
        private ToolStripButton toolStripButtonComPort;
        private ContextMenuStrip ctxMenuDevices;
        private ContextMenuStrip ctxMenuTree;
        private ToolStripMenuItem whattoputhereToolStripMenuItem;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel textStatus;
        private ToolStripProgressBar progressBar;
        private ToolStripStatusLabel modifiedStatus;
        private ToolStripButton toolStripButtonSave;
        private BackgroundWorker bgWrkr_Progress;
        private BackgroundWorker bgWrkr_Search;
        private ToolTip toolTip1;
        private ToolStripMenuItem toolsToolStripMenuItem;
        private ToolStripMenuItem optionsToolStripMenuItem;
        private BackgroundWorker bgWrkr_SaveSettings;
        private SplitContainer splMain;
        private SplitContainer splRightPane;
        public TreeViewControl treeViewControl1;
        public TabControl tabControl1;
        private TabPage tabPageSettings;
        private Panel panel3;
        private ConfigControl configControl1;
        private ToolStripMenuItem resetApplicationDefaultsToolStripMenuItem;
        private ToolStripMenuItem launchCPRMonitorToolStripMenuItem1;
        private ToolStripMenuItem helpToolStripMenuItem;
        private ToolStripMenuItem helpToolStripMenuItem1;
        private ToolStripMenuItem aboutToolStripMenuItem;
        private ToolStripMenuItem addToSettingsToolStripMenuItem;
        private BackgroundWorker bgWrkr_Status;
        private System.Windows.Forms.Timer timer_Status;
        private ToolStripButton toolStripButtonRefresh;
        private ToolStripMenuItem nameDeviceAndPortToolStripMenuItem;
        private BackgroundWorker bgWrkr_ChangeNames;
        private SaveFileDialog saveFileDialog_CpConfig;
        private OpenFileDialog openFileDialog_CpConfig;
        private TabPage tabPageGeneralTests;
        private TabControl tabControlGeneralTests;
        private TabPage tabPageComPorts;
        private TabPage tabPageComTests;
        private TabControl tabControlComTests;
        private ToolStripMenuItem comPortToolStripMenuItem;
        private ToolStripMenuItem saveSettingsToolStripMenuItem;
        private ToolStripMenuItem addRemoveToolStripMenuItem;
        private ToolStripMenuItem refreshViewOfComPortsOnTheSystemToolStripMenuItem;
        private ToolStripMenuItem deviceToolStripMenuItem;
        private ToolStripMenuItem searchToolStripMenuItem;
        private ToolStripMenuItem cancelAllEditsToolStripMenuItem1;
        private ToolStripMenuItem openComPortConfigToolStripMenuItem;
        private ToolStripMenuItem saveComPortConfigToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem closeComPortToolStripMenuItem;
        private ToolStripMenuItem disconnectToolStripMenuItem;
        private System.Windows.Forms.Timer timer_adminMsg;
        private ToolStripMenuItem updatePIBFileToolStripMenuItem;
        private ToolStrip toolStripComPort;
        private ToolStripLabel toolStripLabel1;
        private ToolStripButton tsbHideComPorts;
        private ToolStrip toolStripDevice;
        private ToolStripLabel toolStripLabel2;
        private ToolStripButton tsbDeviceCollapse;
        private ToolStripButton tsbShowComPorts;
        private ToolStripButton tsbDeviceExpand;
        private TreeListView tlvDevices;
        private ColumnHeader tlvColumnIpAddress;
        private ColumnHeader tlvColumnTcpPort;
        private ColumnHeader tlvColumnName;
        private ColumnHeader tlvColumnHwAddress;
        private ColumnHeader tlvColumnID;
        private ColumnHeader tlvColumnProduct;
        private ColumnHeader tlvColumnNumPorts;
        private TreeListView tlvComPorts;
        private ColumnHeader tlvCpColumnComPort;
        private ColumnHeader tlvCpColumnIpAddress;
        private ColumnHeader tlvCpColumnTcpPort;
        private ColumnHeader tlvCpColumnComStatus;
        private ColumnHeader tlvCpColumnNetworkStatus;
        private ColumnHeader tlvCpColumn2217;
        private ColumnHeader tlvCpColumnBfrWr;
        private ColumnHeader tlvCpColumnSvrRec;
        private ColumnHeader tlvCpColumnNoCls;
        private ColumnHeader tlvCpColumnCntTO;
        private ColumnHeader tlvCpColumnTORec;
        private ColumnHeader tlvCpColumnKpAlv;
        private ImageList imageListComPort;
        private ImageList imageListDevices;
        private ColumnHeader tlvColumnDeviceName;
        private ToolStripButton tsbExclude;
        private BackgroundWorker bgWrkr_Evolution;
        private ColumnHeader tlvColumnInterface;
        private ToolStripMenuItem launchWebInterfaceToDeviceToolStripMenuItem;
        private ToolStripMenuItem releasePortToolStripMenuItem;
        private ToolStripMenuItem cPRInterfaceLoggingToolStripMenuItem;
        private BackgroundWorker bgWrkr_LogViewer;
        private ToolStripSeparator toolStripMenuItem1;

        public FormMain()
        {
            // Set first so that port node events raised while the form is being built do not
            // trigger test tab updates.
            m_initializing = true;

			// Required for Windows Form Designer support
            InitializeComponent();

            // Any failure in the steps below is reported through ClsGlobal.ShowError at the end,
            // and the form is still created, only partly set up.
            try
            {
                // Must run before CopyPibx, which is passed m_pibxKeyPath.
                SetupRegistryPaths();
                UpdateProducts();

                // When CopyPibx reports it brought in a PIBX file, the products are loaded again
                // so the catalogue reflects the new file.
                if (m_products.CopyPibx(m_pibxKeyPath))
                {
                    // Invalidate products if new pibx path if found, i.e. update products!
                    UpdateProducts();
                }
                
                tsbHideComPorts.Visible = true;
                tsbShowComPorts.Visible = false;
                m_needToRefreshTests = true;
                // Create the ipop cprmanager singleton
                ClsGlobal.g_cprIf = new CprIfWrapper();
                m_isAdmin = ClsGlobal.g_cprIf.IsAdmin;
                m_displayAdmin = false;
                // Every editing command is tied to administrative rights; without them these items
                // stay disabled.
                addRemoveToolStripMenuItem.Enabled = m_isAdmin;
                toolStripButtonComPort.Enabled = m_isAdmin;
                saveSettingsToolStripMenuItem.Enabled = m_isAdmin;
                toolStripButtonSave.Enabled = m_isAdmin;
                saveComPortConfigToolStripMenuItem.Enabled = m_isAdmin;
                openComPortConfigToolStripMenuItem.Enabled = m_isAdmin;

                m_runningTest = null;

                TabPage defaultTab = new TabPage();
                m_tabTitleColor = defaultTab.ForeColor;

                // A missing icon resource is ignored and the default form icon is kept.
                try
                {
                    this.Icon = CprManager.Properties.Resources.MainIcon_16x16;
                }
                catch
                { }

                // appName is static (it is read as FormMain.appName below); if the version lookup
                // fails the caption is just the plain name.
                try
                {
                    appName = appName + " " + Lormerio.Common.EvletixCommon.GetVersion(Assembly.GetExecutingAssembly().GetName().Version);
                }
                catch
                { }
                
                this.Text = FormMain.appName;

                // A failure here is shown to the user but startup goes on, and the file dialogs
                // below still point at this directory.
                try
                {
                    Directory.CreateDirectory(DataDirectory);
                }
                catch (Exception e)
                {
                    ClsGlobal.ShowError("Creating Data Directory", "Error creating data directory " + DataDirectory + "\n" +
                                        e.Message, e.ToString());
                }
                saveFileDialog_CpConfig.InitialDirectory = DataDirectory;
                openFileDialog_CpConfig.InitialDirectory = DataDirectory;
                lvwComPortMutex = new Mutex();

                options = new Options();
                SetDefaultTreeViewColumnWidths();

                // Options must be loaded before the ComPort static colors are copied from them;
                // those colors are shared by every ComPort and used for the list view rows.
                GetAppValues(options);

                ComPort.ForeOpenColor = options.ComPortForeOpenColor;
                ComPort.BackOpenColor = options.ComPortBackOpenColor;
                ComPort.ModifiedColor = options.ComPortModifiedColor;
                ComPort.InaccessibleColor = options.ComPortInaccessibleColor;

                ConfigControl.Options = options;
                // Editing checks, modification notices and resets from the config control are sent
                // to this form, so it can enforce admin rights and track Modified.
                configControl1.CanModifyEvent += new CanModifyEventHandler(CanModify);
                configControl1.ModifyEvent += new ModifyEventHandler(SetModified);
                configControl1.ResetEvent += new ResetEventHandler(ResetComPort);
                configControl1.ProcessControlArrow += new ProcessControlArrowHandler(configControl1_ProcessControlArrow);

                // This is the only interface between serviceControl1 & treeView1 (the only serviceControl!)
                //   serviceControl1 is attached via configControl1.  Each serverice is one serviceControl(!)
			    configControl1.ServiceControl.ServiceIpAddrEvent += new ServiceIpAddrEventHandler(SetServiceIpAddr);
                configControl1.ServiceControl.ServicePortEvent += new ServicePortEventHandler(SetServicePort);
                configControl1.ServiceControl.CheckForRemovals += new CheckForRemovalsEventHandler(CheckForRemovals);

                // All tree and node event handlers are attached before AddComPorts runs further
                // down, so any events that call raises reach this form.
                treeViewControl1.RemovePortInListViewEvent += new RemovePortInListViewHandler(treeViewControl1_RemovePortInListView);
                treeViewControl1.UpdatePortInListViewEvent += new UpdatePortInListViewHandler(treeViewControl1_UpdatePortInListView);

                treeViewControl1.StatusText += new StatusTextHandler(treeViewControl1_StatusText);
                treeViewControl1.SetupGroupEvent += new SetupGroupHandlers(treeViewControl1_SetupGroupEvent);
                treeViewControl1.SetupPortEvent += new SetupPortHandlers(treeViewControl1_SetupPortEvent);
                treeViewControl1.ProcessDisconnectCommandEvent += new ProcessDisconnectCommandHandler(treeViewControl1_ProcessDisconnectCommandEvent);
                treeViewControl1.ProcessCloseCommandEvent += new ProcessCloseCommandHandler(treeViewControl1_ProcessCloseCommandEvent);
                treeViewControl1.ReleasePortEvent += new ReleasePortHandler(treeViewControl1_ReleasePortEvent);

                tlvComPorts.Visible = true;

                m_testInProgress = false;
                m_modified = false;
                cancelAllEditsToolStripMenuItem1.Enabled = false;
                closeComPortToolStripMenuItem.Enabled = false;
                disconnectToolStripMenuItem.Visible = false;
                disconnectToolStripMenuItem.Enabled = false;
                SetShowHideTSB(treeViewControl1.InaccessibleHideStatus);

                // Static event: password prompts from EvolutionPorts reach this form no matter
                // which instance raised them.
                EvolutionPorts.promptPasswordEvent += new PromptPasswordHandler(EvolutionPorts_promptPasswordEvent);

                LoadPlugins();
                
                try
                {
                    // PIB path is cleared before the com ports are read.
                    m_products.PibInformation.PibPath = "";
                    options.DefaultComPort = ClsGlobal.g_cprIf.GetDefaultComPort();
                    configControl1.DefaultComPort = options.DefaultComPort;

                    // If this throws, the tree stays empty and the status bar shows the error, but
                    // the constructor carries on.
                    m_comPorts = ClsGlobal.g_cprIf.GetComPorts();
                    treeViewControl1.AddComPorts(m_comPorts);
                    timer_Status.Enabled = true;
                    if (m_isAdmin)
                        Status = "Ready";
                    else
                       Status = "Running without administrative privileges. Editing has been disabled!";
                }
                catch (Exception e)
                {
                    Error.Message(ErrorLevel.Severe, "Error retrieving com ports!", new StatusTextHandler(this.StatusTextHandler), new ToolTipTextHandler(this.ToolTipTextHandler), true, e);
                    Status = "Error retrieving com ports!";
                }

                // Clears the modified state; for non-admin users the setter does nothing, so
                // m_modified keeps its initial false.
                Modified = false;

                m_comStatus = new uint[8];
                m_quitComStatus = false;
                // Cancels any com status request still pending in the CPR interface before the
                // status timer starts polling.
                ClsGlobal.g_cprIf._CancelComStatus();

                timer_Status.Enabled = true;

                // Both branches set the same minimum so that the device toolstrip stays visible.
                // Expanded keeps the designer's splitter distance; collapsed pushes the splitter
                // to the form height so only the toolstrip shows.
                if (m_deviceListExpanded)
                {
                    splMain.Panel2MinSize = toolStripDevice.Height;
                    m_tsbSplitterDistance = splMain.SplitterDistance;
                    tsbDeviceCollapse.Visible = true;
                    tsbDeviceExpand.Visible = false;
                }
                else
                {
                    splMain.Panel2MinSize = toolStripDevice.Height;
                    m_tsbSplitterDistance = this.Height;
                    tsbDeviceCollapse.Visible = false;
                    tsbDeviceExpand.Visible = true;
                }

                splMain.SplitterDistance = m_tsbSplitterDistance;

                // Called directly with null arguments to size the list view columns once before
                // the form is shown.
                tlvDevices_Resize(null, null);
                tlvComPorts_Resize(null, null);
            }

            catch (Exception e)
            {
                ClsGlobal.ShowError("An error occurred in the main form", e);
            }

            // Cleared whether or not startup succeeded, so later test tab events are processed
            // normally.
            m_initializing = false;
        }

        /// <summary>
        /// Gives "Software\Lormerio\CPR\4.3" for application settings and
        /// "Software\Lormerio\PIBX\4.3" for PIBX. Both share the vendor prefix taken before the
        /// product segment is appended.
        /// </summary>
        private void SetupRegistryPaths()
        {
            m_appKeyPath = "Software";
            m_appKeyPath += "\\Lormerio";
            m_pibxKeyPath = m_appKeyPath;
            m_appKeyPath += "\\CPR\\4.3";
            m_pibxKeyPath += "\\PIBX\\4.3";
        }

        private void treeViewControl1_ReleasePortEvent(ComPort comPort)
        {
            ReleasePort(comPort);
        }

        private void UpdateProducts()
        {
            // Rebuilt from the per-user PIBX directory and file name given by the properties
            // below.
            m_products = new Common.Products(LtxApplication.CPR, PibxDirectory, PibxFilename);
        }

        /// <summary>
        /// Per-user documents folder plus the CPR data path; the trailing backslash matters because
        /// Modified appends a file name straight onto it, for example "...\Lormerio\CPR\4.3\" +
        /// "_BeforeLastEdit.cpc".
        /// </summary>
        private String DataDirectory
        {
            get
            {

                return System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) +
                          @"\Lormerio\CPR\4.3\";
            }
        }


        private String PibxDirectory
        {
            get
            {
                return System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) +
                           @"\Lormerio\PIBX\4.3\";
            }
        }

        private String PibxFilename
        {
            get
            {
                return "Lormerio.pibx";
            }
        }

        private void SetDefaultTreeViewColumnWidths()
        {
        }

        /// <summary>
        /// Ctrl+Down and Ctrl+Up pressed in the config control move the tree selection without
        /// leaving that control; Ctrl+Right is accepted but does nothing. The code assumes a node
        /// is already selected.
        /// </summary>
        private void configControl1_ProcessControlArrow(Keys keyData)
        {
        TreeNode tn;
        Keys nKey = keyData;

        switch (nKey)
            {
            // Next sibling if there is one; otherwise the first child of the parent's next
            // sibling, so the selection moves from the last port of one group to the first port of
            // the next group. It stays put at the end of the tree or when that next group is
            // empty.
            case (Keys.Control | Keys.Down):
                    tn = treeViewControl1.treeView1.SelectedNode.NextNode;
                    if (tn != null)
                    {
                    treeViewControl1.treeView1.SelectedNode = tn;
                    break;
                        }
                tn = treeViewControl1.treeView1.SelectedNode.Parent;
                if (tn == null)
                    break;
                tn = tn.NextNode;
                if (tn == null || (tn.Nodes.Count <= 0))
                    break;
                treeViewControl1.treeView1.SelectedNode = tn.Nodes[0];
                break;
            case (Keys.Control | Keys.Right):
                break;
            // Mirror of Ctrl+Down: previous sibling, or else the last child of the parent's
            // previous sibling.
            case (Keys.Control | Keys.Up):
                    tn = treeViewControl1.treeView1.SelectedNode.PrevNode;
                    if (tn != null)
                    {
                    treeViewControl1.treeView1.SelectedNode = tn;
                    break;
                        }
                tn = treeViewControl1.treeView1.SelectedNode.Parent;
                if (tn != null)
                {
                    tn = tn.PrevNode;
                    if (tn != null && (tn.Nodes.Count > 0))
                    {
                        treeViewControl1.treeView1.SelectedNode = tn.Nodes[tn.Nodes.Count - 1];
                    }
                }
                break;
        }
    }

        private void treeViewControl1_StatusText(String text)
        {
            StatusTextHandler(text);
        }

        private void treeViewControl1_ProcessCloseCommandEvent(ComPort comPort)
        {
            ProcessCloseCommand(comPort);
        }

        private void treeViewControl1_ProcessDisconnectCommandEvent(ComPort comPort)
        {
            ProcessDisconnectCommand(comPort);
        }

        public void StatusTextHandler(String text)
        {
            Status = text;
        }

        /// <summary>
        /// Tooltip text passed to Error.Message is discarded.
        /// </summary>
        public void ToolTipTextHandler(String text)
        {
        }

        private void treeViewControl1_SetupPortEvent(ComPortNode comPortNode)
        {
            comPortNode.CanModifyEvent += new CanModifyEventHandler(comPortNode_CanModifyEvent);
            comPortNode.ConfigControlEnabledEvent += new ConfigControlEnabledHandler(comPortNode_ConfigControlEnabledEvent);
            comPortNode.PopulateConfigEvent += new PopulateConfigHandler(comPortNode_PopulateConfigEvent);
            comPortNode.SetComPortModeEvent += new SetComPortModeHandler(comPortNode_SetComPortModeEvent);
            comPortNode.UpdateComPortTestTabEvent += new UpdateComPortTestTabHandler(comPortNode_UpdateComPortTestTabEvent);
        }

        /// <summary>
        /// Rebuilding the test tab can take time, so a wait cursor is shown; any exception is
        /// swallowed and the old cursor is always restored in finally.
        /// </summary>
        void comPortNode_UpdateComPortTestTabEvent(ComPort comPort)
        {
            if (!m_initializing)
            {
                Cursor oldCursor = this.Cursor;
                try
                {
                    this.Cursor = Cursors.WaitCursor;
                    UpdateTestTab(comPort);
                }
                catch
                {
                }
                finally
                {
                    this.Cursor = oldCursor;
                }
            }
        }

        void comPortNode_SetComPortModeEvent(ComPort comPort)
        {
            SetComPortMode(comPort);
        }

        /// <summary>
        /// Sets up the Close and Disconnect menu items for the selected port, storing the port in
        /// each item's Tag for the command handlers, and then always fills the config control. For
        /// non-CPR ports both items are reset and Disconnect is hidden.
        /// </summary>
        void comPortNode_PopulateConfigEvent(ComPort comPort, Device newDevice, CprDeviceProps devProps)
        {
            if (comPort.IsCprComPort)
            {
                // Disconnect is offered only for ports with a nonzero ListenMode, and it is
                // enabled only while the network side is connected.
                if (comPort.ListenMode != 0)
                {
                    disconnectToolStripMenuItem.Visible = true;
                    if (comPort.NetworkStatus == CprNetworkStatusEnum.Connected)
                    {
                        disconnectToolStripMenuItem.Enabled = true;
                        disconnectToolStripMenuItem.Tag = comPort;
                        disconnectToolStripMenuItem.Text = "Disconnect " + comPort.BaseName + " from Device Server";
                    }
                    else
                    {
                        disconnectToolStripMenuItem.Enabled = false;
                        disconnectToolStripMenuItem.Tag = null;
                        if (comPort.IsCprComPort)
                            disconnectToolStripMenuItem.Text = comPort.BaseName + " is not connected";
                        else
                            disconnectToolStripMenuItem.Text = "Disconnect";
                    }
                }
                else
                {
                    disconnectToolStripMenuItem.Visible = false;
                    disconnectToolStripMenuItem.Tag = null;
                }

                // ComStatus
                if (comPort.ComStatus != CprPortStatusEnum.Closed)
                {
                    closeComPortToolStripMenuItem.Enabled = true;
                    closeComPortToolStripMenuItem.Tag = comPort;
                    closeComPortToolStripMenuItem.Text = "Close " + comPort.BaseName;
                }
                else
                {
                    closeComPortToolStripMenuItem.Enabled = false;
                    closeComPortToolStripMenuItem.Tag = null;
                    if (comPort.IsCprComPort)
                    {
                        if (comPort.NoNetClose && comPort.NetworkStatus == CprNetworkStatusEnum.Connected)
                        {
                            closeComPortToolStripMenuItem.Text = "Disconnect " + comPort.BaseName + " from Device Server";
                            closeComPortToolStripMenuItem.Enabled = true;
                            closeComPortToolStripMenuItem.Tag = comPort;
                        }
                        else
                        {
                            closeComPortToolStripMenuItem.Text = comPort.BaseName + " is not Open";
                        }
                    }
                    else
                    {
                        closeComPortToolStripMenuItem.Text = "Close";
                    }
                }

                // A closed port still connected to the device server gets the Disconnect item,
                // even when ListenMode is 0, unless the Close item above already offers the
                // disconnect. The text check stops the same action from appearing twice.
                if (comPort.ComStatus == CprPortStatusEnum.Closed && 
                    comPort.NetworkStatus == CprNetworkStatusEnum.Connected && 
                    !closeComPortToolStripMenuItem.Text.Contains("Disconnect"))
                {
                    disconnectToolStripMenuItem.Text = "Disconnect " + comPort.BaseName + " from Device Server";
                    disconnectToolStripMenuItem.Enabled = true;
                    disconnectToolStripMenuItem.Visible = true;
                    disconnectToolStripMenuItem.Tag = comPort;
                }

            }
            else
            {
                disconnectToolStripMenuItem.Visible = false;
                closeComPortToolStripMenuItem.Enabled = false;
                closeComPortToolStripMenuItem.Tag = null;
                closeComPortToolStripMenuItem.Text = "Close";
            }
            configControl1.PopulateConfig(comPort, newDevice, devProps);
        }

        /// <summary>
        /// Ports are matched by PortNumber, so an event from a port the config control is not
        /// showing does not change its enabled state.
        /// </summary>
        void comPortNode_ConfigControlEnabledEvent(ComPort comPort, bool enabled)
        {
            if (configControl1.ComPort != null && 
                configControl1.ComPort.PortNumber == comPort.PortNumber)
            {
                configControl1.Enabled = enabled;
            }
        }

        bool comPortNode_CanModifyEvent(ComPort comPort, bool displayMsg)
        {
            return CanModify(comPort, displayMsg);
        }

        private void treeViewControl1_SetupGroupEvent(ComGroupNode comGroupNode)
        {
            comGroupNode.ListViewComPortAddEvent += new ListViewComPortAddHandler(comGroupNode_ListViewComPortAddEvent);
            comGroupNode.ListViewComPortClearEvent += new ListViewComPortClearHandler(comGroupNode_ListViewComPortClearEvent);
            comGroupNode.SetGroupModeEvent += new SetGroupModeHandler(comGroupNode_SetGroupModeEvent);
            comGroupNode.UpdateGeneralTestTabEvent += new UpdateGeneralTestTabHandler(comGroupNode_UpdateGeneralTestTabEvent);
        }

        void comGroupNode_UpdateGeneralTestTabEvent()
        {
            UpdateGeneralTestTab();
        }

        void comGroupNode_SetGroupModeEvent()
        {
            SetGroupMode();
        }

        /// <summary>
        /// Clears the rows and resets the port-specific menu items so they cannot act on a port
        /// that is no longer listed.
        /// </summary>
        void comGroupNode_ListViewComPortClearEvent()
        {
            disconnectToolStripMenuItem.Visible = false;
            closeComPortToolStripMenuItem.Enabled = false;
            closeComPortToolStripMenuItem.Tag = null;
            closeComPortToolStripMenuItem.Text = "Close";
            tlvComPorts.Items.Clear();
        }

        /// <summary>
        /// Null items are ignored.
        /// </summary>
        void comGroupNode_ListViewComPortAddEvent(TreeListViewItem tlvi)
        {
            if (tlvi != null)
            {
                tlvComPorts.Items.Add(tlvi);
            }
        }

        /// <summary>
        /// Rows are found by comparing their text with comPort.ToString(), and only the first match
        /// is updated. Nothing happens while the list is hidden.
        /// </summary>
        private void treeViewControl1_UpdatePortInListView(ComPort comPort)
        {
            if (tlvComPorts.Visible)
            {
                foreach (TreeListViewItem item in tlvComPorts.Items)
                {
                    if (item.Text == comPort.ToString())
                    {
                        // Normal colors only when the port is Closed and NetworkStatus is zero;
                        // any open or network-active state gets the open colors.
                        if (comPort.ComStatus == CprPortStatusEnum.Closed && comPort.NetworkStatus == 0)
                        {
                            item.ForeColor = ComPort.ForeNormalColor;
                            item.BackColor = ComPort.BackNormalColor;
                        }
                        else
                        {
                            item.ForeColor = ComPort.ForeOpenColor;
                            item.BackColor = ComPort.BackOpenColor;
                        }
                        // SubItems[3] is the fourth column, which holds the com status text.
                        item.SubItems[3].Text = comPort.ComStatusString;
                        ClsGlobal.UpdateNetworkStatusColumn(comPort, item);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same text match as the update handler; only the first matching row is removed.
        /// </summary>
        private void treeViewControl1_RemovePortInListView(ComPort comPort)
        {
            if (tlvComPorts.Visible)
            {
                foreach (TreeListViewItem item in tlvComPorts.Items)
                {
                    if (item.Text == comPort.ToString())
                    {
                        item.Remove();
                        break;
                    }
                }
            }
        }
        

        /// <summary>
        /// Static access to the global wrapper that the constructor creates.
        /// </summary>
        public static CprIfWrapper CprIf
        {
            get
            {
                return ClsGlobal.g_cprIf;
            }
        }

        public String Status
        {
            get { return textStatus.Text;}
            set 
            { 
                textStatus.Text = value;
                // Clear the text, sometimes the status
                // field does not get cleared before
                // this text gets set.
                textStatus.Invalidate();
            }
        }

        /// <summary>
        /// Shows the text beside the form for 5000 ms with the title cleared.
        /// </summary>
        public String ToolTipMessage
        {
            set
            {
                toolTip1.ToolTipTitle = "";
                toolTip1.Show(value, this, 5000);
            }
        }

        /// <summary>
        /// Writes are ignored when the user is not an administrator. The first change from false to
        /// true saves the current config as "_BeforeLastEdit.cpc" in the data directory before the
        /// flag is set, so later true writes do not overwrite that backup. Setting false disables
        /// Save and Cancel All Edits.
        /// </summary>
        public bool Modified
        {
            get { return m_modified; }
            set 
            {
                if (m_isAdmin)
                {
                    if (value)
                    {
                        // Save a modified backup if this is the first time modified
                        if (m_modified == false)
                        {
                            String saveFilename = saveFileDialog_CpConfig.InitialDirectory + "_BeforeLastEdit.cpc";
                            saveComPortConfig(saveFilename);
                        }
                        m_modified = true;
                        cancelAllEditsToolStripMenuItem1.Enabled = true;
                        modifiedStatus.Text = "Modified";
                        toolStripButtonSave.Enabled = m_isAdmin;
                        saveSettingsToolStripMenuItem.Enabled = m_isAdmin;
                    }
                    else
                    {
                        m_modified = false;
                        cancelAllEditsToolStripMenuItem1.Enabled = false;
                        modifiedStatus.Text = "";
                        toolStripButtonSave.Enabled = false;
                        saveSettingsToolStripMenuItem.Enabled = false;
                    }
                    // Repaints the form so the "Modified" status text and the button states show
                    // at once.
                    Refresh();
                }
            }
            }

        /// <summary>
        /// Snapshot of the Enabled flag of each top-level control, in Controls order; nested
        /// controls are not included.
        /// </summary>
        public bool[] ControlStates
        {
            get
            {
                Control.ControlCollection controls = Controls;
                bool[] states = new bool[controls.Count];
                for (int i = 0; i < controls.Count; i++)
                {
                    states[i] = controls[i].Enabled;
                }
                return states;
            }
            // Expects an array at least as long as Controls, in the same order as the getter
            // returned, such as a value read earlier from the getter while the controls have not
            // changed.
            set
            {
                Control.ControlCollection controls = Controls;
                bool[] states = value;
                for (int i = 0; i < controls.Count; i++)
                {
                    controls[i].Enabled = states[i];
                }
            }
        }

        public ConfigControl ConfigControl
        {
            get { return configControl1; }
        }
    }
}
