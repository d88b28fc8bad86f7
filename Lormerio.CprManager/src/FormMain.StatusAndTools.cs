/*
 * Restores the main window's layout and options from per-user registry values and handles the
 * menu, toolbar, status-polling, device-renaming, config-file and test-plugin events of the main
 * form. The shared lock lvwComPortMutex is taken by the timer tick, by the status completion
 * handler and by RefreshComPortView around any work on m_comPorts and the port views. Status
 * polling is a loop: the timer or the previous completion starts bgWrkr_Status, the worker fills
 * the m_comStatus bitmask, and the completion updates rows for flagged ports and restarts the
 * worker until m_quitComStatus is set. m_testInProgress, set when a plugin test is accepted,
 * blocks reset, refresh and config export. m_endProgress is cleared before and set after long
 * work, and m_needToRefreshTests decides whether general tests receive the port list again.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Diagnostics;
using Microsoft.Win32;
using Lormerio;
using Lormerio.CprLib;

namespace Lormerio.CprManager
{
    public partial class FormMain : System.Windows.Forms.Form
    {

        #region Application Values
        /// <summary>
        /// Get Applications saved values
        /// </summary>
        public bool GetAppValues(Options opt)
        {
            // ret becomes true as soon as the per-user key opens; a value that is missing or of
            // the wrong type does not change it, because each read has its own catch.
            bool ret = false;
            RegistryKey regkey = null;
            try
            {
                // CreateSubKey opens the key or creates it, so on a first run the keys exist but
                // hold no values, every cast below throws into its own catch, and each setting
                // keeps its fallback or current value.
                regkey = Registry.CurrentUser.CreateSubKey("Software\\Lormerio\\CPR\\4.3");
                // i is reused as the column index by both column-width loops below.
                int i = 0;
                if (regkey != null)
                {
                    //main form
                    using (RegistryKey appkey = regkey.CreateSubKey("CprManager"))
                    {
                        if (appkey != null)
                        {
                            // Saved position and size are clamped to the primary screen's bounds,
                            // so values saved on a larger or second monitor cannot place the
                            // window off that screen's range.
                            Rectangle area = Screen.PrimaryScreen.Bounds;
                            //default location and size
                            try
                            {
                                // If either coordinate is missing or is not an int, the cast
                                // throws and the catch puts the window at 40,40.
                                int x = (int)GetValue(appkey, "AppLocationX");
                                int y = (int)GetValue(appkey, "AppLocationY");
                                // Clamp example on a 1920-wide screen: x = -20 becomes 0, x = 3000
                                // becomes 1920, and x = 500 stays 500.
                                x = (x < 0) ? 0 : ((x > area.Width) ? area.Width : x);
                                y = (y < 0) ? 0 : ((y > area.Height) ? area.Height : y);
                                this.DesktopLocation = new System.Drawing.Point(x, y);
                            }
                            catch { this.DesktopLocation = new System.Drawing.Point(40, 40); }

                            try
                            {
                                // Width and height are clamped the same way to 0 through the
                                // screen size. A missing value falls back to the maximized-window
                                // size less 80 on each axis.
                                int Width = (int)GetValue(appkey, "AppSizeWidth");
                                int Height = (int)GetValue(appkey, "AppSizeHeight");
                                Width = (Width < 0) ? 0 : ((Width > area.Width) ? area.Width : Width);
                                Height = (Height < 0) ? 0 : ((Height > area.Height) ? area.Height : Height);
                                this.Size = new Size(Width, Height);
                            }
                            catch
                            {
                                // For example, a maximized size of 1920 x 1040 gives a window of
                                // 1840 x 960.
                                this.Size = new Size(SystemInformation.PrimaryMonitorMaximizedWindowSize.Width - 80, SystemInformation.PrimaryMonitorMaximizedWindowSize.Height - 80);
                            }

                            try
                            {
                                string winState = (string)GetValue(appkey, "AppWindowState");
                                // Only the exact strings Minimized and Maximized are recognized;
                                // any other stored string gives Normal, and a missing value leaves
                                // the current state unchanged.
                                this.WindowState = (winState == "Minimized") ? FormWindowState.Minimized :
                                                  ((winState == "Maximized") ? FormWindowState.Maximized : FormWindowState.Normal);
                            }
                            catch { }

                            //main splitter
                            try
                            {
                                // Distance and location are read in separate try blocks so that
                                // one missing value does not stop the other. A distance outside
                                // the range the SplitContainer accepts throws and is ignored.
                                this.splMain.SplitterDistance = (int)GetValue(appkey, "SplitterSplitPositionMain");
                            }
                            catch { }
                            try
                            {
                                this.splMain.Location = new Point((int)GetValue(appkey, "SplitterLocationXMain"), (int)GetValue(appkey, "SplitterLocationYMain"));
                            }
                            catch { }

                            //right pane splitter
                            try
                            {
                                this.splRightPane.SplitterDistance = (int)GetValue(appkey, "SplitterSplitPositionRight");
                            }
                            catch { }
                            try
                            {
                                this.splRightPane.Location = new Point((int)GetValue(appkey, "SplitterLocationXRight"), (int)GetValue(appkey, "SplitterLocationYRight"));
                            }
                            catch { }

                            //comport headers
                            try
                            {
                                i = 0;
                                // Widths are read by position from values named with the prefix
                                // plus the column index, for example ComPortsColWidth0 and
                                // ComPortsColWidth1. The first missing value throws out of the
                                // loop, so that column and all later ones keep their widths.
                                foreach (ColumnHeader ch in ((ListView)this.tlvComPorts).Columns)
                                {
                                    ch.Width = (int)GetValue(appkey, "ComPortsColWidth" + i);
                                    i++;
                                }
                            }
                            catch { }

                            //devices headers
                            try
                            {
                                i = 0;
                                // Same scheme as the com-port columns, using the DeviceColWidth
                                // prefix and the device list's own column count.
                                foreach (ColumnHeader ch in ((ListView)this.tlvDevices).Columns)
                                {
                                    ch.Width = (int)GetValue(appkey, "DeviceColWidth" + i);
                                    i++;
                                }
                            }
                            catch { }

                            //device listview expanded state
                            try
                            {
                                string state = (string)GetValue(appkey, "DeviceListExpanded");
                                // Only the exact string False collapses the device list. Any other
                                // stored string, and a missing value through the catch, leaves it
                                // expanded.
                                m_deviceListExpanded = (state == "False") ? false : true;
                            }
                            catch { m_deviceListExpanded = true; }

                            //Options
                            try
                            {
                                // Each option is read in its own try block; a missing value leaves
                                // whatever opt already holds.
                                opt.ComPortsPerGroup = (int)GetValue(appkey, "ComPortsPerGroup");
                            }
                            catch { }

                            try
                            {
                                // This runs in its own try block, so MaxPorts takes
                                // opt.ComPortsPerGroup even when the registry read above failed
                                // and opt kept its earlier value.
                                ComGroupNode.MaxPorts = opt.ComPortsPerGroup;
                            }
                            catch { }

                            try
                            {
                                opt.SearchTimeout = (int)GetValue(appkey, "SearchTimeout");
                            }
                            catch { }

                            //colors
                            try
                            {
                                // Colors are stored as a single ARGB int, and Color.FromArgb(int)
                                // rebuilds the color with its alpha channel.
                                opt.ComPortModifiedColor = Color.FromArgb((int)GetValue(appkey, "ComPortModifiedColor"));
                            }
                            catch { }
                            try
                            {
                                opt.ComPortInaccessibleColor = Color.FromArgb((int)GetValue(appkey, "ComPortInaccessibleColor"));
                            }
                            catch { }
                            try
                            {
                                opt.ComPortForeOpenColor = Color.FromArgb((int)GetValue(appkey, "ComPortForeOpenColor"));
                            }
                            catch { }
                            try
                            {
                                opt.ComPortBackOpenColor = Color.FromArgb((int)GetValue(appkey, "ComPortBackOpenColor"));
                            }
                            catch { }

                            try
                            {
                                // The read and write timeouts are stored as plain ints and copied
                                // into opt unchanged.
                                opt.FtpReadTimeout = (int)GetValue(appkey, "FtpReadTimeout");
                            }
                            catch { }
                            try
                            {
                                opt.FtpWriteTimeout = (int)GetValue(appkey, "FtpWriteTimeout");
                            }
                            catch { }
                            try
                            {
                                string hideStatus = (string)GetValue(appkey, "InaccessibleHideStatus");
                                // Only the exact string Hidden hides inaccessible ports; any other
                                // stored string makes them visible, and a missing value leaves the
                                // control's setting unchanged.
                                treeViewControl1.InaccessibleHideStatus = (hideStatus == "Hidden") ? HideStatus.Hidden : HideStatus.Visible;
                            }
                            catch { }

                            try
                            {
                                // A missing ExcludedIds value becomes an empty string, not null.
                                ExcludedIds = (string)GetValue(appkey, "ExcludedIds");
                            }
                            catch { ExcludedIds = ""; }

                            try
                            {
                                // Enum.Parse needs the stored text to match a DeviceSearch member
                                // name; a missing value or a name with no match sets Never.
                                opt.DeviceSearch = (DeviceSearch)Enum.Parse(typeof(DeviceSearch), (string)GetValue(appkey, "DeviceSearch"));
                            }
                            catch { opt.DeviceSearch = DeviceSearch.Never; }
                        }
                    }
                    // Reached only once the per-user key opened, so the return value reports that
                    // key and not the individual values.
                    ret = true;
                }
            }
            catch { }
            finally
            {
                // regkey is set to null after closing so that, if CreateSubKey below throws, the
                // second finally does not close this key a second time.
                if (regkey != null)
                {
                    regkey.Close();
                    regkey = null;
                }
            }

            //Registry entries for IFLR
            try
            {
                // The outcome depends only on whether this key opens and its Rro value reads as an
                // int. Success turns on NoServiceRollover and single selection in the device list.
                // Any exception, such as a missing value or no write access to this hive, turns it
                // off and allows multiple selection.
                regkey = Registry.LocalMachine.CreateSubKey("Software\\Classes\\Iflr");
                if (regkey != null)
                {
                    int rro = (int)GetValue(regkey, "Rro");
                    opt.NoServiceRollover = true;
                    ((ListView)this.tlvDevices).MultiSelect = false;
                }
            }
            catch
            {
                opt.NoServiceRollover = false;
                ((ListView)this.tlvDevices).MultiSelect = true;
            }
            finally
            {
                if (regkey != null) regkey.Close();
            }
            // The result reflects the per-user settings only; the machine-wide block above never
            // changes ret.
            return ret;
        }
        #endregion

        #region Menu Events
        private void resetApplicationDefaultsToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            // Resetting is refused while a plugin test runs, because the test state depends on the
            // current settings.
            if (m_testInProgress)
            {
                MessageBox.Show("Resetting Application Defaults is Disabled!\nThere is a test in progress.");
                return;
            }
            DialogResult r = MessageBox.Show("Are you sure you want to Reset Application Defaults?", "Application Defaults", MessageBoxButtons.YesNo);
            if (r == DialogResult.Yes)
            {
                RegistryKey regkey = null;
                try
                {
                    // The flag is raised before any value is deleted and is not lowered here, so
                    // it stays set for the rest of the session even if the deletion fails.
                    m_doNotSave = true;
                    regkey = Registry.CurrentUser.CreateSubKey("Software\\Lormerio\\CPR\\4.3");
                    if (regkey != null)
                    {
                        //main form
                        using (RegistryKey appkey = regkey.CreateSubKey("CprManager"))
                        {
                            if (appkey != null)
                            {
                                // Value names are copied into an array first, so deleting does not
                                // change the set being walked. Only values are deleted; subkeys
                                // under the application key remain.
                                string[] delKeys = appkey.GetValueNames();
                                foreach (string deleteKey in delKeys)
                                {
                                    appkey.DeleteValue(deleteKey);
                                }
                            }
                        }
                    }
                }
                catch { }
                finally
                {
                    if (regkey != null)
                        regkey.Close();
                }
                // This message appears whether or not the deletion succeeded, because the catch
                // above hides any failure.
                MessageBox.Show("The Application defaults will take affect\nthe next time the applicaton is launched.");
            }
        }

        private void monitorTestToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
        }

        private void launchCPRMonitorToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            // The monitor executable is expected in the application's startup folder. A failed
            // launch reports the path, the short message and the full exception text.
            string exe = Application.StartupPath + "\\CprMonitor.exe";
            try
            {
                System.Diagnostics.Process.Start(exe);
            }
            catch (Exception ex)
            {
                ClsGlobal.ShowError("Error", "Unable to launch " + exe + "\n" + ex.Message, ex.ToString());
            }
        }

        private void aboutToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            FormAbout form = new FormAbout();
            form.ShowDialog();
        }

        /// <summary>
        /// Whether this item is enabled is decided in ctxMenuDevices_Opening just before the menu
        /// appears.
        /// </summary>
        private void addToSettingsToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            AddToSettings();
        }

        /// <summary>
        /// Decides which device context-menu items are enabled each time the menu opens. Naming
        /// needs exactly one selected device row, and adding to settings needs the resolved tree
        /// node to hold a CPR com port.
        /// </summary>
        private void ctxMenuDevices_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            bool addEnabled = false;
            bool nameEnabled = false;
            System.Windows.Forms.ContextMenuStrip senderStrip = sender as System.Windows.Forms.ContextMenuStrip;
            Control sender2 = senderStrip.SourceControl;
            try
            {
                if (tlvDevices.SelectedItems.Count == 1)
                {
                    nameEnabled = true;
                }

                TreeNode node = null;
                // With exactly one com-port row selected, the matching tree node is found by the
                // row's text and selected, so the tree follows the list. Otherwise the tree's
                // current selection is used.
                if (tlvComPorts.SelectedItems.Count == 1)
                {
                    node = treeViewControl1.FindComTreeNode(tlvComPorts.SelectedItems[0].Text, false);
                    if (node != null) treeViewControl1.treeView1.SelectedNode = node;
                }
                if (node == null) node = treeViewControl1.treeView1.SelectedNode;

                if (node != null && node.Tag is ComPortNode)
                {
                    ComPortNode port = (ComPortNode)node.Tag;
                    ComPort cp = port.ComPort;
                    if (cp.IsCprComPort)
                    {
                        addEnabled = true;
                    }
                }
            }
            catch { }
            finally
            {
                // Both items are set in finally, so an exception during the lookup leaves them
                // disabled instead of in their previous state.
                this.addToSettingsToolStripMenuItem.Enabled = addEnabled;
                this.nameDeviceAndPortToolStripMenuItem.Enabled = nameEnabled;
            }
        }
        #endregion

        #region Device Status
        /// <summary>
        /// Runs the GetComStatus command on the worker thread, which is not
        /// allowed to change the UI. The result is passed to
        /// RunWorkerCompleted(), which runs in the main thread.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bgWrkr_Status_DoWork(object sender, DoWorkEventArgs e)
        {
            // When quitting, the worker returns without a Result, and the completion handler
            // treats the null result as no change.
            if (!m_quitComStatus)
            {
                // m_comStatus is a bitmask with one bit per port, and its size is passed as 4
                // bytes per element. A nonzero return code makes the worker sleep half a second,
                // so failed polls repeat at most about twice a second instead of in a tight loop.
                int iRetCode = ClsGlobal.g_cprIf._GetComStatus(m_comStatus, 4 * m_comStatus.Length, true);
                if (iRetCode != 0)
                {
                    Thread.Sleep(500);
                }
                e.Result = iRetCode;
            }
        }

        /// <summary>
        /// The worker function has finished processing and is about to
        /// voluntarily pass the processed data atfer termination to this
        /// function. Since this function is called in the main thread
        /// context, it is safe to change the UI here.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bgWrkr_Status_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A run that quit early leaves no result, and a run that threw has an error instead;
            // both count as no change.
            int status = (e.Error == null && e.Result != null) ? (int)e.Result : -1;
            // Waits up to one second for the lock shared with the timer tick and
            // RefreshComPortView, so the port list is not replaced while rows are updated.
            lvwComPortMutex.WaitOne(1000, false);
            try
            {
                // Only a zero return code from the poll leads to updates; any other code, or -1
                // from a quit or a failed run, skips straight to releasing the lock and
                // restarting.
                if (status == 0)
                {
                    foreach (ComPort COMPort in m_comPorts)
                    {
                        try
                        {
                            if (COMPort.IsCprComPort)
                            {
                                TreeNode portNode = treeViewControl1.FindComTreeNode(COMPort.ToString(), false);
                                if (portNode != null)
                                {
                                    // Port numbers are 1-based and each 32-bit word holds 32
                                    // ports. For example, COM40 gives i = 39, word mi = 1 and mask
                                    // 1 << 7 = 0x80.
                                    uint i = (uint)(COMPort.PortNumber - 1);
                                    uint mi = i >> 5;
                                    uint msi = (uint)(1 << (int)(i % 32));
                                    ComPortNode pnode = (ComPortNode)portNode.Tag;
                                    // RefreshFound is set for every CPR port that has a tree node,
                                    // before its status bit is tested, so ports with a clear bit
                                    // are still marked.
                                    pnode.ComPort.RefreshFound = true;
                                    if ((m_comStatus[mi] & msi) != 0)
                                    {
                                        // Only ports whose bit is set are asked for a fresh
                                        // status; the others continue to the next port with no
                                        // change to the views.
                                        pnode.ComPort.PortStatus = ClsGlobal.g_cprIf._GetPortStatus(pnode.ComPort.PortNumber);
                                    }
                                    else
                                    {
                                        continue;
                                    }

                                    try
                                    {
                                        // These calls have their own try block, so a failure in
                                        // the config or test views does not stop the list row
                                        // below from being recolored.
                                        this.configControl1.UpdateStatus();
                                        // Config editing is turned off for a port while its
                                        // network status or its com status is Error, and
                                        // turned on otherwise.
                                        comPortNode_ConfigControlEnabledEvent(pnode.ComPort, (pnode.ComPort.PortStatus.networkStatus == CprNetworkStatusEnum.Error || pnode.ComPort.PortStatus.comStatus == CprPortStatusEnum.Error) ? false : true);
                                        UpdateTestTabStatus(pnode.ComPort);
                                    }
                                    catch { }

                                    // Rows are matched by their display text against the port's
                                    // text, and the loop stops at the first match.
                                    foreach (TreeListViewItem lvwPortNode in this.tlvComPorts.Items)
                                    {
                                        if (lvwPortNode.Text == COMPort.ToString())
                                        {
                                            // Rows with fewer than four sub-items are skipped
                                            // because column 3 holds the com status text.
                                            if (lvwPortNode.SubItems.Count > 3)
                                            {
                                                // Normal colors are used only while the port is
                                                // Closed and the network is Disconnected. Every other
                                                // combination shows the open colors.
                                                if (pnode.ComPort.ComStatus == CprPortStatusEnum.Closed && pnode.ComPort.NetworkStatus == CprNetworkStatusEnum.Disconnected)
                                                {
                                                    lvwPortNode.ForeColor = ComPort.ForeNormalColor;
                                                    lvwPortNode.BackColor = ComPort.BackNormalColor;
                                                }
                                                else
                                                {
                                                    lvwPortNode.ForeColor = ComPort.ForeOpenColor;
                                                    lvwPortNode.BackColor = ComPort.BackOpenColor;
                                                }
                                                lvwPortNode.SubItems[3].Text = pnode.ComPort.ComStatusString;
                                                ClsGlobal.UpdateNetworkStatusColumn(pnode.ComPort, lvwPortNode);
                                            }
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        catch { }
                    }
                    // General test tabs are notified once per successful poll, after all flagged
                    // ports have been handled.
                    UpdateGeneralTabStatus();
                } //if (status == 0)
            } //try
            catch { }

            lvwComPortMutex.ReleaseMutex();
            // Restarting here keeps polling continuous. BackgroundWorker clears IsBusy before
            // raising RunWorkerCompleted, and the IsBusy check avoids the exception RunWorkerAsync
            // throws on a busy worker, for example if the timer has already started a new run.
            if (!m_quitComStatus && !bgWrkr_Status.IsBusy) bgWrkr_Status.RunWorkerAsync();
        }

        /// <summary>
        /// Calls StatusChange on each of the port's test plugins. The loop uses the length of
        /// TestTabs to index ComPortTests, which relies on UpdateTestTab creating both arrays with
        /// the same length and order.
        /// </summary>
        private void UpdateTestTabStatus(ComPort comPort)
        {
            if ((comPort != null) && comPort.TestTabs != null)
            {
                for (int i = 0; i < comPort.TestTabs.Length; i++)
                {
                    if ((comPort.ComPortTests != null))
                    {
                        comPort.ComPortTests[i].StatusChange();
                    }
                }
            }
        }
        /// <summary>
        /// General tests receive the whole port list rather than a single port.
        /// </summary>
        private void UpdateGeneralTabStatus()
        {
            foreach (TestPluginControl testControl in m_generalTests)
            {
                testControl.StatusChange(m_comPorts);
            }
        }
        //The timer is just used to periodically run the bgWrkr_Status thread
        private void timer_Status_Tick(object sender, System.EventArgs e)
        {
            // The tick starts a poll only when the worker is idle, so it resumes the loop if a
            // completion did not restart it. Holding the lock keeps the start from overlapping a
            // refresh.
            lvwComPortMutex.WaitOne(1000, false);
            {
                if (!bgWrkr_Status.IsBusy) bgWrkr_Status.RunWorkerAsync();
            }
            lvwComPortMutex.ReleaseMutex();
        }
        #endregion


        #region Toolbar
        private void toolStripButtonRefresh_Click(object sender, System.EventArgs e)
        {
            RefreshComPortView();
        }
        /// <summary>
        /// Refuses to run during a test. With unsaved edits, Cancel in the prompt aborts, and any
        /// other answer drops the edits by clearing Modified and disabling the cancel-edits item.
        /// </summary>
        private void RefreshComPortView()
        {
            if (m_testInProgress)
            {
                MessageBox.Show("Refresh Com Ports is Disabled!\nThere is a test in progress.");
                return;
            }
            if (Modified)
            {
                if (PromptModified() == DialogResult.Cancel) return;
                Modified = false;
                this.cancelAllEditsToolStripMenuItem1.Enabled = false;
            }
            // The flag is set before UpdateGeneralTestTab so the general tests receive the rebuilt
            // list; that call clears the flag, and it is set again at the end so the next call
            // also resends.
            m_needToRefreshTests = true;
            lvwComPortMutex.WaitOne(1000, false);
            // All ports are closed, then m_comPorts is rebuilt from the interface's current list
            // while the lock is held, so the status completion handler cannot walk a list being
            // replaced.
            treeViewControl1.CloseAllPorts();
            m_comPorts = treeViewControl1.AddComPorts(ClsGlobal.g_cprIf.GetComPorts());
            Status = "Ready";
            UpdateGeneralTestTab();
            lvwComPortMutex.ReleaseMutex();
            m_needToRefreshTests = true;
        }
        private bool ReleaseOrphanPorts(ComPortList comPorts)
        {
            bool ret = false;
            return ret;
        }

        private void nameDeviceAndPortToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Only a single selected device row can be named; with zero or several, nothing
                // happens.
                if (tlvDevices.SelectedItems.Count == 1)
                {
                    Cursor oldCursor = null;

                    TreeListViewItem devNode;
                    // A selected row whose first column starts with TCP is treated as a port row,
                    // and its parent device row is used instead. Column 7 holds the device name
                    // and column 8 the port name.
                    if (tlvDevices.SelectedItems[0].SubItems[0].Text.StartsWith("TCP"))
                    {
                        devNode = (TreeListViewItem)tlvDevices.SelectedItems[0].Parent;
                    }
                    else
                    {
                        devNode = (TreeListViewItem)tlvDevices.SelectedItems[0];
                    }
                    Device dev = devNode.Tag as Device;
                    // Index 0 takes the device row's own port name, and index n + 1 takes the name
                    // from child row n. For a two-port device with one child row, PortNames[0]
                    // comes from the device row and PortNames[1] from the child row.
                    string[] PortNames = new string[dev.FirmwareType.NumberOfPorts];
                    PortNames[0] = devNode.SubItems[8].Text;
                    for (int n = 0; n < (devNode.Items.Count); n++)
                    {
                        PortNames[n + 1] = devNode.Items[n].SubItems[8].Text;
                    }
                    FormNames formNames = new FormNames(dev.FirmwareType.NumberOfPorts, devNode.SubItems[7].Text, PortNames);
                    DialogResult dr = formNames.ShowDialog();
                    if (dr == DialogResult.OK)
                    {
                        string strIpAddr = devNode.SubItems[0].Text; //eg. TCP/203.0.113.10
                        try
                        {
                            // Controls are disabled and the wait cursor is shown before both
                            // workers start. The old cursor travels through the worker's argument
                            // and result so the completion handler can restore it.
                            this.toolStripButtonComPort.Enabled = false;
                            this.toolStripButtonSearch.Enabled = false;
                            oldCursor = this.Cursor;
                            this.Cursor = Cursors.WaitCursor;
                            this.DisableAllControls();
                            this.Status = "Changing Device and Port Names";
                            // m_endProgress is cleared here for the progress worker and set back
                            // to true in bgWrkr_ChangeNames_RunWorkerCompleted.
                            m_endProgress = false;
                            bgWrkr_Progress.RunWorkerAsync();
                            // Argument layout read by the worker: [0] cursor, [1] device address
                            // text, [2] device name, [3] port names, [4] device row.
                            bgWrkr_ChangeNames.RunWorkerAsync(new object[] { oldCursor, strIpAddr, formNames.DeviceName, formNames.PortNames, devNode });
                        }
                        catch
                        {
                            // If either worker fails to start, the cursor, status and controls are
                            // restored here, because no completion handler will run to do it.
                            if ((System.Windows.Forms.Cursor)oldCursor != null)
                                this.Cursor = oldCursor;
                            else
                                this.Cursor = System.Windows.Forms.Cursors.Default;
                            this.Status = "An Error occurred while Naming the device.";
                            // The com-port button is enabled again only for administrators, while
                            // search is always enabled again.
                            toolStripButtonComPort.Enabled = m_isAdmin;
                            toolStripButtonSearch.Enabled = true;
                            EnableAllControls();
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                ClsGlobal.ShowError(exc);
            }
        }


        /// <summary>
        /// Runs off the UI thread and sends the names to the device. The method chosen depends on
        /// the firmware's operating-system string: one type takes the device name plus at most the
        /// first two port names, and the other takes the whole array plus options through XML, with
        /// true mapped to 0 and false to -1. Any other operating-system string sends nothing and
        /// leaves the code at 0.
        /// </summary>
        private void bgWrkr_ChangeNames_DoWork(object sender, DoWorkEventArgs e)
        {
            Cursor cursor = null;
            int iRetCode = 0;
            try
            {
                object[] args = (object[])e.Argument;
                cursor = (Cursor)args[0];
                string strIpAddr = (string)args[1];
                string strDeviceName = (string)args[2];
                string[] strPortNames = (string[])args[3];
                // Missing entries become empty strings, so a single-port device passes an empty
                // second name.
                string strCommPort1 = (strPortNames.Length > 0) ? strPortNames[0] : "";
                string strCommPort2 = (strPortNames.Length > 1) ? strPortNames[1] : "";
                TreeListViewItem devNode = (TreeListViewItem)args[4];
                Device dev = devNode.Tag as Device;
                if (dev.FirmwareType.OperatingSystem == "CobOS")
                {
                    iRetCode = CprIf._SetDeviceAndPortNames(strIpAddr, strDeviceName, strCommPort1, strCommPort2);
                }
                else if (dev.FirmwareType.OperatingSystem == "Evolution")
                {
                    bool status = EvolutionPorts.SetEvolutionNamesViaXML(dev, strDeviceName, strPortNames, options);
                    iRetCode = (status ? 0 : -1);
                }
                // The result repeats the argument layout with the return code added at index 5, so
                // the completion handler reads the same positions.
                e.Result = new object[] { cursor, args[1], args[2], args[3], args[4], iRetCode };
            }
            catch
            {
                // On an exception the result holds the cursor, placeholders and -1. Index 3 is
                // then a string, so the completion handler's cast to string[] throws and its catch
                // reports the error.
                if ((System.Windows.Forms.Cursor)cursor != null)
                {
                    e.Result = new object[] { cursor, "", "", "", "", -1 };
                }
                else
                {
                    e.Result = new object[] { System.Windows.Forms.Cursors.Default, "", "", "", "", -1 };
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread. A zero code copies the new names into the device row's columns 7
        /// and 8 and into column 8 of each child row. The finally block always restores the cursor,
        /// ends the progress display and enables the controls again.
        /// </summary>
        private void bgWrkr_ChangeNames_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Cursor oldCursor = null;
            int iRetCode = 0;
            try
            {
                object[] args = (object[])e.Result;
                oldCursor = (Cursor)args[0];
                string strDeviceName = (string)args[2];
                string[] strPortNames = (string[])args[3];
                TreeListViewItem devNode = (TreeListViewItem)args[4];
                iRetCode = (int)args[5];
                if (iRetCode == 0)
                {
                    devNode.SubItems[7].Text = strDeviceName;
                    devNode.SubItems[8].Text = strPortNames[0];
                    for (int n = 0; n < (devNode.Items.Count); n++)
                    {
                        // Child row n receives name n + 1, mirroring how the names were gathered
                        // before the dialog.
                        devNode.Items[n].SubItems[8].Text = strPortNames[n + 1];
                    }
                    Status = "Changing Names was successful.";
                }
                else
                {
                    Status = "An error occurred while attempting to set the names in the device";
                }
            }
            catch
            {
                Status = "An error occurred while attempting\nto set the names in the device";
            }
            finally
            {
                if ((System.Windows.Forms.Cursor)oldCursor != null)
                    this.Cursor = oldCursor;
                else
                    this.Cursor = System.Windows.Forms.Cursors.Default;
                m_endProgress = true;
                toolStripButtonComPort.Enabled = m_isAdmin;
                toolStripButtonSearch.Enabled = true;
                EnableAllControls();
            }
        }
        #endregion

        #region Save/Open ComPortConfig
        /// <summary>
        /// Write out the ComPort File to a settings file
        /// </summary>
        private bool saveComPortConfig(string fileName)
        {
            // Export is refused during a test; the caller receives false without an error dialog.
            if (m_testInProgress)
            {
                MessageBox.Show("Save Com Port Config File is Disabled!\nThere is a test in progress.");
                return false;
            }
            bool bRet = false;
            int iRetCode = 0;
            try
            {
                // Two passes over the list: the first counts CPR ports to size the array, and the
                // second fills it, so external ports are never exported. With no CPR ports,
                // nothing is written and the method returns false without an error message.
                int iTotalPorts = 0;
                foreach (ComPort comPort in m_comPorts)
                {
                    if (comPort.IsCprComPort)
                    {
                        iTotalPorts++;
                    }
                }
                if (iTotalPorts > 0)
                {
                    CprPortInfo[] cpiPorts = new CprPortInfo[iTotalPorts];
                    int iIndex = 0;
                    foreach (ComPort comPort in m_comPorts)
                    {
                        if (comPort.IsCprComPort)
                        {
                            cpiPorts[iIndex++] = comPort.PortInfo;
                        }
                    }
                    // A nonzero code is rethrown as an exception carrying the code in hex, for
                    // example 255 is shown as FF, so it is reported through the same ShowError
                    // path.
                    iRetCode = ClsGlobal.g_cprIf.CprConfigFileExport(fileName, cpiPorts);
                    if (iRetCode == 0)
                    {
                        bRet = true;
                    }
                    else
                    {
                        throw new Exception(string.Format("Error code: {0:X}", iRetCode));
                    }
                }
            }
            catch (Exception exc)
            {
                ClsGlobal.ShowError("Error writing ComPort Config File", exc);
            }
            return bRet;
        }
        /// <summary>
        /// Open the comport config file and assign attributes
        /// to m_comPorts File
        /// </summary>
        private bool openComPortConfig(string fileName)
        {
            // Builds a replacement list: external ports are carried over, each imported entry
            // becomes a new ComPort, ports already present are flagged as modified, and current
            // CPR ports missing from the file are appended for removal. A null import is reported
            // as Parse Error and leaves m_comPorts unchanged.
            bool bRet = false;
            ComPortList newCom_Ports = new ComPortList();
            try
            {
                //get external ComPorts
                foreach (ComPort com in m_comPorts)
                {
                    if (!com.IsCprComPort)
                    {
                        newCom_Ports.Add(com);
                    }
                }

                CprPortInfo[] cpiPorts = ClsGlobal.g_cprIf.CprConfigFileImport(fileName);
                if (cpiPorts != null)
                {
                    foreach (CprPortInfo port in cpiPorts)
                    {
                        // A new ComPort is built for every imported entry; existing port objects
                        // are not reused, even when the number matches.
                        ComPort cp = new ComPort(port.portNumber);
                        cp.PortInfo = port;
                        CheckForExistence(cp);
                        newCom_Ports.Add(cp);
                    }
                    CheckForDeletions(newCom_Ports);
                    m_comPorts = newCom_Ports;
                    treeViewControl1.AddComPorts(m_comPorts);
                    // A successful import marks the form modified and enables cancel-all-edits, so
                    // a later refresh or test start is governed by the unsaved-edit checks.
                    Modified = true;
                    this.cancelAllEditsToolStripMenuItem1.Enabled = true;
                    bRet = true;
                }
                else
                {
                    throw new Exception("Parse Error");
                }
            }
            catch (Exception exc)
            {
                ClsGlobal.ShowError("Error reading ComPort Config File", exc);
            }
            return bRet;
        }
        /// <summary>
        /// An imported port whose number matches any current CPR port is marked as not new and as
        /// modified. Otherwise its IsNew keeps whatever the constructor set.
        /// </summary>
        private void CheckForExistence(ComPort comPort)
        {
            foreach (ComPort cp in m_comPorts)
            {
                if (cp.IsCprComPort)
                {
                    if (cp.PortNumber == comPort.PortNumber)
                    {
                        comPort.IsNew = false;
                        comPort.Modified = true;
                    }
                }
            }
        }
        //Add ComPortsToDelete to newports list
        //so that they will appear as orphans
        //unless they were added at the bottom of the port list
        private void CheckForDeletions(ComPortList cpList)
        {
            // Ports are gathered first and appended afterwards, so ports being appended are never
            // compared against the list. cpList also holds the external ports, so a CPR port whose
            // number equals an external port's number counts as found. Example: current CPR ports
            // 3, 4 and 5 with a file holding 3 and 5 flag port 4 and append it at the end.
            ComPortList portsToDelete = new ComPortList();
            foreach (ComPort cp in m_comPorts)
            {
                bool found = false;
                if (cp.IsCprComPort)
                {
                    foreach (ComPort port in cpList)
                    {
                        if (cp.PortNumber == port.PortNumber)
                        {
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        cp.NeedsRemoving = true;
                        cp.Modified = true;
                        portsToDelete.Add(cp);
                    }
                }
            }

            foreach (ComPort node in portsToDelete)
            {
                cpList.Add(node);
            }
        }
        #endregion

        #region Testing General
        /// <summary>
        /// Builds a port's test tabs only once: one plugin per type from m_comPortTestTypes, with
        /// its three events subscribed, inside a GroupBox named TestGroup inside a scrolling Panel
        /// inside a TabPage. The tab and plugin arrays stored on the port share the same order.
        /// Later calls reuse them and keep the currently selected tab index.
        /// </summary>
        public void UpdateTestTab(ComPort comPort)
        {
            int index = 0;
            if (m_comPortTestTypes != null)
            {
                if (comPort.ComPortTests == null)
                {
                    int i = 0;
                    TestPluginControl[] pluginArray = new TestPluginControl[m_comPortTestTypes.Length];
                    TabPage[] tabPages = new TabPage[m_comPortTestTypes.Length];
                    foreach (Type testType in m_comPortTestTypes)
                    {
                        // Each test type must derive from TestPluginControl and have a public
                        // parameterless constructor; otherwise CreateInstance or the cast throws
                        // out of this method.
                        TestPluginControl testCtrl = (TestPluginControl)Activator.CreateInstance(testType);
                        testCtrl.StartTestEvent += new PluginStartTestHandler(Test_PluginRequestStartTest);
                        testCtrl.StatusEvent += new PluginStatusHandler(Test_PluginStatus);
                        testCtrl.TestCompleteEvent += new PluginTestCompleteHandler(Test_PluginTestComplete);
                        TabPage tp = new TabPage(testCtrl.ToString());
                        GroupBox gb = new GroupBox();
                        gb.Name = "TestGroup";
                        gb.Text = "";
                        gb.Dock = System.Windows.Forms.DockStyle.Fill;
                        Panel panel = new Panel();
                        panel.AutoScroll = true;
                        panel.Dock = System.Windows.Forms.DockStyle.Fill;
                        panel.Controls.Add(testCtrl);
                        gb.Controls.Add(panel);
                        tp.Controls.Add(gb);
                        pluginArray[i] = testCtrl;
                        tabPages[i++] = tp;
                    }
                    comPort.TestTabs = tabPages;
                    comPort.ComPortTests = pluginArray;
                }
                else
                {
                    index = tabControlComTests.SelectedIndex;
                }
                // The tab control is cleared and refilled with this port's pages, and each plugin
                // is sent the port again on every call.
                tabControlComTests.TabPages.Clear();
                bool enabled;
                for (int i = 0; i < comPort.TestTabs.Length; i++)
                {

                    enabled = true;
                    tabControlComTests.TabPages.Add(comPort.TestTabs[i]);
                    comPort.ComPortTests[i].SendData(comPort);
                    // With no running test every page is enabled. A running test that is not for a
                    // single port disables every port's tests, and a single-port test leaves only
                    // its own port enabled. For example, a single-port test on COM5 disables the
                    // tests shown for COM7.
                    if (m_runningTest != null)
                    {
                        if (!m_runningTest.IsForSingleComPort)
                        {
                            enabled = false;
                        }
                        else
                        {
                            if (comPort.PortNumber != m_runningTest.CurComPort.PortNumber)
                            {
                                enabled = false;
                            }
                        }
                    }
                    // Only the direct child named TestGroup is enabled or disabled, so the tab
                    // itself stays selectable while its contents are locked.
                    foreach (Control ctrl in comPort.TestTabs[i].Controls)
                    {
                        if (ctrl.Name == "TestGroup")
                        {
                            ctrl.Enabled = enabled;
                            break;
                        }
                    }
                }
                if (tabControlComTests.TabCount > 0)
                {
                    // Index is 0 on the first build and the earlier selection on later calls.
                    tabControlComTests.SelectedIndex = index;
                }
            }
        }

        /// <summary>
        /// General tests receive the port list only when m_needToRefreshTests is set, and the flag
        /// is cleared after the loop. While a test runs, only general tests of the same type as the
        /// running one stay enabled.
        /// </summary>
        public void UpdateGeneralTestTab()
        {
            if (m_generalTests != null)
            {
                foreach (TestPluginControl test in m_generalTests)
                {
                    if (m_needToRefreshTests)
                    {
                        test.SendData(m_comPorts);
                    }
                    if (m_runningTest != null)
                    {
                        if (test.GetType() == m_runningTest.GetType())
                        {
                            test.Enabled = true;
                        }
                        else
                        {
                            test.Enabled = false;
                        }
                    }
                    else
                    {
                        test.Enabled = true;
                    }
                }
                m_needToRefreshTests = false;
            }
        }
        /// <summary>
        /// The Testing control wants to start a test 
        /// </summary>
        /// <param name="testControl"></param>
        /// <returns>true (User Accepted), false (User Declined)</returns>
        private bool Test_PluginRequestStartTest(TestPluginControl testControl)
        {
            string testName = testControl.ToString();
            // The request is accepted only when no test is running and there are no unsaved edits;
            // otherwise false is returned and nothing changes.
            if (!m_testInProgress)
            {
                if (!Modified)
                {
                    try
                    {
                        // m_runningTest and m_testInProgress are set before the tabs are updated,
                        // because UpdateTestTab and UpdateGeneralTestTab read them to disable the
                        // other tests.
                        m_runningTest = testControl;
                        m_testInProgress = true;
                        this.modifiedStatus.Text = testName + " Test is Running";
                        m_endProgress = false;
                        // A progress run still going on (its end not yet seen) serves this test.
                        if (!bgWrkr_Progress.IsBusy)
                            bgWrkr_Progress.RunWorkerAsync();
                        DisableTestingControls();
                        if (testControl.CurComPort != null)
                        {
                            UpdateTestTab(testControl.CurComPort);
                        }
                        else
                        {
                            UpdateGeneralTestTab();
                        }

                    }
                    catch { }
                    // Once the running-test fields are set, the request counts as accepted even if
                    // a later step in the block throws.
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Plugin test updates the user
        /// </summary>
        /// <param name="testStatus"></param>
        private void Test_PluginStatus(string testStatus)
        {
            // Plugin status text goes to the same Status property used by the form's own
            // operations.
            Status = testStatus;
        }
        /// <summary>
        /// Length of test has come to an end
        /// </summary>
        private void Test_PluginTestComplete(TestPluginControl testControl)
        {
            // m_runningTest is cleared before the tabs are rebuilt, so UpdateTestTab or
            // UpdateGeneralTestTab enables every test again.
            m_runningTest = null;
            if (testControl.CurComPort != null)
            {
                UpdateTestTab(testControl.CurComPort);
            }
            else
            {
                UpdateGeneralTestTab();
            }

            // The test flag and progress flag are reset only after the tabs are updated, and then
            // the normal controls are enabled again.
            m_testInProgress = false;
            m_endProgress = true;
            this.modifiedStatus.Text = "";
            EnableTestingControls();
        }
        #endregion

        #region TabControl1
        private void tabControl1_Selected_1(object sender, System.Windows.Forms.TabControlEventArgs e)
        {
            TabPage t = this.tabControl1.SelectedTab;
        }
        #endregion

        #region Settings

        #region Save Settings
        private void saveSettingsToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            SaveSettings();
        }
        #endregion

        #region Open/Search Settings
        private void addRemoveToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            AddRemoveComPorts();
        }
        #endregion

        #region Refresh ComPorts
        /// <summary>
        /// Uses the same RefreshComPortView as the toolbar button, so both carry the same
        /// test-in-progress and unsaved-edit checks.
        /// </summary>
        private void refreshViewOfComPortsOnTheSystemToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            RefreshComPortView();
        }
        #endregion

        private void searchToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            SearchForDevices();
        }
        #endregion
    }
}
