/*
 * Runs the main window's device search, its settings save, its exit checks and its options dialog.
 * A search disables the toolbar and then starts two background workers. One sweeps a progress bar
 * until m_endProgress is set. The other asks the shared CPR interface for devices and builds one
 * DevicePort per device, which the search's completed handler turns into rows of tlvDevices.
 * Saving runs bgWrkr_SaveSettings once per m_cpModList entry, with each completion restarting it
 * at the next index, and the last pass writes a config file and rebuilds the tree. The UI thread
 * and these workers share the m_searchInProgress, m_endProgress and m_quitComStatus flags.
 */
using System;
using System.IO;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.Net;
using Lormerio.CprLib;
using Lormerio.Common;
using System.Security.Permissions;
using System.Security.Principal;
using Lormerio;

namespace Lormerio.CprManager
{
    public partial class FormMain : Form
    {

        #region toolStripMenuItem.Click Event Handlers
        #region showIPMenuItem_Click
        /// <summary>
        /// Before the selected node shows its own right pane, the close and disconnect menu items
        /// are disabled and their tags cleared, so no action from an earlier selection stays armed.
        /// </summary>
        private void showIPMenuItem_Click(object sender, EventArgs e)
        {
            if (treeViewControl1.SelectedNode != null)
            {
                ComNode comNode = treeViewControl1.SelectedNode.Tag as ComNode;
                closeComPortToolStripMenuItem.Enabled = false;
                closeComPortToolStripMenuItem.Tag = null;
                disconnectToolStripMenuItem.Visible = false;
                disconnectToolStripMenuItem.Enabled = false;
                disconnectToolStripMenuItem.Tag = null;
                comNode.DisplayRightPane();
            }
        }
        #endregion

        #region notifyIcon1_DoubleClick
        private void notifyIcon1_DoubleClick(object sender, EventArgs e)
        {
        }
        #endregion
        #endregion

        #region toolStripButtons.Click Event Handlers
        #region toolStripButton1_Click
        /// <summary>
        /// Flags the form as holding unsaved edits and enables the cancel-all-edits item.
        /// </summary>
        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            this.Modified = true;
            cancelAllEditsToolStripMenuItem1.Enabled = true;
        }
        #endregion

        #region modifiedStatus_Click
        /// <summary>
        /// Clicking the modified indicator saves, the same as the Save button.
        /// </summary>
        private void modifiedStatus_Click(object sender, EventArgs e)
        {
            SaveSettings();
        }
        #endregion

        #region toolStripButtonSave_Click
        private void toolStripButtonSave_Click(object sender, EventArgs e)
        {
            SaveSettings();
        }
        #endregion

        #region toolStripButtonSearch_Click
        private void toolStripButtonSearch_Click(object sender, EventArgs e)
        {
            // While a search runs, the button's caption is "Cancel Search", and the caption alone
            // tells the two modes apart. Cancelling only clears m_searchInProgress. The search
            // worker and its completed handler poll that flag and stop early. The button stays
            // disabled until the completed handler restores the toolbar from its saved states.
            if (toolStripButtonSearch.Text == "Cancel Search")
            {
                toolStripButtonSearch.Enabled = false;
                Status = "Cancelling Search...";
                m_searchInProgress = false;
                return;
            }
            SearchForDevices();
        }
        #endregion

        #region DisableToolStripButtons
        private void DisableToolStripButtons()
        {
            /**
             * 
             * Save the off and on states of the toolbar buttons.
             * Then turn off all the buttons.
             * This is so that we can disable the menu item when we do a search.
             * 
             **/
            this.toolStripButtonsState = new bool[this.tsMain.Items.Count];

            // The strip itself stays enabled even though every item is switched off, so a single
            // item (the search button) can be turned back on afterwards.
            this.tsMain.Enabled = true;

            int i = 0;
            foreach (ToolStripItem tsb in this.tsMain.Items)
            {
                this.toolStripButtonsState[i++] = tsb.Enabled;
                tsb.Enabled = false;
            }
        }
        #endregion

        #region EnableToolStripButtons
        /// <summary>
        /// Restores each item from the snapshot and then drops it, so a second call does nothing.
        /// The item count must not change between the two calls, because each item reads its saved
        /// slot by position.
        /// </summary>
        private void EnableToolStripButtons()
        {
            /**
             * 
             * If non null then we turn all menu items to the state found in the array.
             * 
             **/
            if (this.toolStripButtonsState != null)
            {
                this.tsMain.Enabled = true;

                int i = 0;
                foreach (ToolStripItem tsb in this.tsMain.Items)
                {
                    tsb.Enabled = this.toolStripButtonsState[i++];
                }
                this.toolStripButtonsState = null;
            }
        }
        #endregion

        #region SearchForDevices
        /// <summary>
        /// Won't start while m_testInProgress is set. Otherwise it prepares the UI and starts both
        /// workers, and it returns at once. The search's completed handler does all the cleanup
        /// after a successful start.
        /// </summary>
        private void SearchForDevices()
        {
            if (m_testInProgress)
            {
                MessageBox.Show("Save Settings is Disabled!\nThere is a test in progress.");
                return;
            }
            Cursor oldCursor = null;
            try
            {
                // On Windows major version 6 and above, the executable's file name is added
                // through the CPR interface's CprFw calls unless that list already holds it. This
                // happens before any device traffic starts.
                if (System.Environment.OSVersion.Version.Major >= 6)
                {
                    string appName = System.IO.Path.GetFileName(Application.ExecutablePath);
                    if (!ClsGlobal.g_cprIf.CprFwIsAppNameInList(appName))
                    {
                        ClsGlobal.g_cprIf.CprFwAddAppName(appName, appName);
                    }
                }
                // If the results pane is collapsed, it is expanded and the device list brought to
                // the front so the results are visible.
                if (this.splMain.Panel2Collapsed)
                {
                    this.splMain.Panel2Collapsed = false;
                    this.tlvDevices.BringToFront();
                }


                tlvDevices.Items.Clear();
                tlvDevices.Refresh();

                // The current cursor is kept so the completed handler can put it back. It travels
                // to the worker as the argument and comes back in the result.
                oldCursor = Cursor;
                Cursor = Cursors.WaitCursor;
                // The search flag is raised before the controls are disabled. Then every toolbar
                // item is switched off except the search button, which becomes the cancel button.
                m_searchInProgress = true;
                DisableAllControls();
                DisableToolStripButtons();
                toolStripButtonSearch.Enabled = true;
                toolStripButtonSearch.Text = "Cancel Search";
                Status = String.Format("Searching... (The retrieval of port information is set to '{0}'. This can be changed in Tools->Options->General)", options.DeviceSearch);

                // Reset before the progress worker starts, because a true value left from the last
                // run would end the new sweep at once.
                m_endProgress = false;
                bgWrkr_Progress.RunWorkerAsync();

                bgWrkr_Search.RunWorkerAsync(new object[] { oldCursor });
            }
            catch
            {
                // Any failure while starting undoes the UI changes: the cursor, the caption, the
                // toolbar snapshot and the controls.
                if (oldCursor != null)
                    Cursor = oldCursor;
                else
                    Cursor = Cursors.Default;
                Status = "An Error occurred while searching for devices on the network.";
                toolStripButtonSearch.Text = "Search For Devices";
                EnableToolStripButtons();
                EnableAllControls();
            }
        }
        #endregion

        #region bgWrkr_Progress_DoWork
        /// <summary>
        /// Reports 1 to 100 with a 100 ms sleep between steps, so one sweep takes about ten
        /// seconds. Sweeps repeat until m_endProgress is seen, and then the result becomes true.
        /// For example, about 3.7 s into a sweep it reports 37.
        /// </summary>
        private void bgWrkr_Progress_DoWork(object sender, DoWorkEventArgs e)
        {
            e.Result = false;
            bool stay = true;
            while (stay)
            {
                for (int i = 1; i <= 100; i++)
                {
                    /**
                     * 
                     * End when we received the indication.
                     * 
                     **/
                    if (m_endProgress)
                    {
                        e.Result = true;
                        stay = false;
                        break;
                    }
                    bgWrkr_Progress.ReportProgress(i);
                    Thread.Sleep(100);
                }
            }
        }
        #endregion

        #region bgWrkr_Progress_ProgressChanged
        private void bgWrkr_Progress_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Maps the 1–100 step onto a 1000-unit scale. A step of 37 becomes 370 of 1000.
            Progress(e.ProgressPercentage * 10, 1000);
        }
        #endregion

        #region bgWrkr_Progress_RunWorkerCompleted
        private void bgWrkr_Progress_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // If the worker failed, reading e.Result throws and the empty catch skips
            // ClearProgress.
            try
            {
                /**
                 * 
                 * We let the user know that the operation has timed out if
                 * the BackgroundWorker returned false, meaning that it timed out.
                 * 
                 **/
                bool result = (bool)e.Result;
                if (!result)
                {
                    Status = "Error: operation timed out!";
                }

                ClearProgress();
            }
            catch
            {
            }
        }
        #endregion

        #region bgWrkr_Search_DoWork
        /// <summary>
        /// Runs on a worker thread, so it touches no controls. It returns its findings through
        /// e.Result, and any failure text goes in an error list instead of being thrown.
        /// </summary>
        private void bgWrkr_Search_DoWork(object sender, DoWorkEventArgs e)
        {
            Cursor oldCursor = null;
            CprDeviceInfo[] detectedDevices = null;
            DevicePort[] newDevices = null;
            ArrayList errorList = null;
            try
            {
                object[] args = (object[])e.Argument;
                oldCursor = (Cursor)args[0];

                // Calls the shared CPR interface, which returns one raw record per device found.
                detectedDevices = ClsGlobal.g_cprIf.FindDevices();

                if (detectedDevices != null && detectedDevices.Length > 0)
                {
                    string msg = "";
                    // newDevices is parallel to detectedDevices by index. Entries skipped because
                    // of a cancel or an excluded id stay null. The completed handler walks both
                    // arrays with the same index and passes over the nulls.
                    newDevices = new DevicePort[detectedDevices.Length];
                    for (int i = 0; i < detectedDevices.Length; i++)
                    {
                        CprDeviceInfo rawDev = detectedDevices[i];
                        // Checked once per device, so a cancel from the toolbar takes effect
                        // before the next device is handled.
                        if (!m_searchInProgress)
                            break;
                        if (ExcludedIds.Contains(rawDev.id))
                            continue;
                        Common.FirmwareType ft = m_products.GetFirmwareType(rawDev.id);
                        Device dev = new Device(rawDev.id, rawDev.ipAddr,
                            rawDev.interfaceIpAddr, rawDev.tcpPort1, rawDev.macAddr, ft);

                        newDevices[i] = new DevicePort(dev.FirmwareType.NumberOfPorts);

                        // Evolution devices get their port details from the device itself when the
                        // DeviceSearch option is 0 or the device has a single port. The continue
                        // then skips the raw-record copy below. For example, a two-port Evolution
                        // device with DeviceSearch set to another value falls through to the raw
                        // fields.
                        if (ft.OperatingSystem == "Evolution" &&
                            ((int)options.DeviceSearch == 0 || ft.NumberOfPorts == 1))
                        {
                            //Retrieve detected port names information in single node Evolution devices
                            msg = String.Format("Retrieving port information from {0} ({1}).", dev.IPAddrString, ft.Name);
                            if (ft.NumberOfPorts > 1)
                                msg += " (disable retrieval in Tools->Options->General)";
                            // The message goes out as the progress user state, with a percentage
                            // of 0.
                            bgWrkr_Search.ReportProgress(0, msg);

                            try
                            {
                                // Fills newDevices[i] in place through the ref argument.
                                EvolutionPorts.GetEvolutionPorts(dev, ref newDevices[i], options);
                                continue;
                            }
                            catch
                            {
                                // A failure on one device is only recorded. The loop goes on with
                                // the other devices, and this entry keeps whatever the call left
                                // in it.
                                if (errorList == null)
                                    errorList = new System.Collections.ArrayList();
                                errorList.Add(String.Format("Error retrieving port information from {0} ({1}).", dev.IPAddrString, ft.Name));
                                continue;
                            }
                        }

                        //That all determines the number of connections
                        string serviceName = unkStr;
                        if (ft.OperatingSystem == "Evolution")          //Falcon, Bulldog and Mobility and any other Evolution based product
                            serviceName = expandStr;
                        else if (ft.Category == "SecureLinx")           //Spider (no LTN7)
                            serviceName = noneStr;

                        newDevices[i].DeviceName = rawDev.devName.Trim();

                        // Only the first two port slots are filled from the raw record, one for
                        // each port field it carries. Slots beyond them keep what the DevicePort
                        // constructor gave them.
                        if (ft.NumberOfPorts > 0)
                        {
                            newDevices[i].PortNames[0] = rawDev.port1Name;
                            newDevices[i].PortNumbers[0] =
                                rawDev.tcpPort1 == 0 ? serviceName : rawDev.tcpPort1.ToString();
                        }

                        if (ft.NumberOfPorts > 1)
                        {
                            newDevices[i].PortNames[1] = rawDev.port2Name;
                            newDevices[i].PortNumbers[1] =
                                rawDev.tcpPort2 == 0 ? serviceName : rawDev.tcpPort2.ToString();
                        }
                    }
                }
                // The result is laid out as [cursor, raw devices, port data, error list], and the
                // completed handler unpacks it in the same order.
                e.Result = new object[] { oldCursor, detectedDevices, newDevices, errorList };
            }
            catch (Exception ex)
            {
                // The failure is passed on in the error list, which the completed handler shows.
                if (errorList == null)
                    errorList = new System.Collections.ArrayList();
                errorList.Add(ex.Message);
                // If the failure came before the argument was read, there is no cursor to hand
                // back, so the default cursor is used.
                if (oldCursor != null)
                    e.Result = new object[] { oldCursor, detectedDevices, newDevices, errorList };
                else
                    e.Result = new object[] { Cursors.Default, detectedDevices, newDevices, errorList };
            }
        }
        #endregion

        #region EvolutionPorts_promptPasswordEvent
        /// <summary>
        /// Can be called from the search worker. In that case it re-invokes itself on the UI thread
        /// through Invoke, which blocks the worker until the dialog closes and hands back its
        /// result. On the UI thread the dialog opens with the device's current user name. The
        /// credentials are written to the device only when the dialog isn't cancelled. The result
        /// starts as Cancel.
        /// </summary>
        private DialogResult EvolutionPorts_promptPasswordEvent(Device device)
        {
            DialogResult result = DialogResult.Cancel;

            if (this.InvokeRequired)
            {
                PromptPasswordHandler promptPassword = new PromptPasswordHandler(EvolutionPorts_promptPasswordEvent);
                result = (DialogResult)this.Invoke(promptPassword, new object[] { device });
            }
            else
            {
                InstallPasswordDialogBox prompt = new InstallPasswordDialogBox(true, "Enter FTP Username and Password", device);
                prompt.textBoxUsername.Text = device.UserName;
                result = prompt.ShowDialog(this);
                if (result != DialogResult.Cancel)
                {
                    device.UserName = prompt.textBoxUsername.Text;
                    device.Password = prompt.textBoxPassword.Text;
                }
            }

            return result;
        }
        #endregion

        #region bgWrkr_Search_RunWorkerCompleted
        /// <summary>
        /// Runs on the UI thread after the search worker ends. It builds the device rows, always
        /// restores the flags, the cursor and the caption, and then shows any collected warnings
        /// and re-enables what the search disabled.
        /// </summary>
        private void bgWrkr_Search_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Cursor oldCursor = null;
            ArrayList errorList = null;
            try
            {
                object[] args = (object[])e.Result;
                oldCursor = (Cursor)args[0];
                CprDeviceInfo[] detectedDevices = (CprDeviceInfo[])args[1];
                DevicePort[] newDevices = (DevicePort[])args[2];
                errorList = (ArrayList)args[3];
                // If the worker threw without leaving a result, the casts above fail first, and
                // the outer catch and the finally do the restoring.
                Cursor = oldCursor;

                /**
                 * 
                 * Sanity check so we don't crash.
                 * 
                 **/
                tlvDevices.Items.Clear();
                // A null array shows "No Devices Were Found". An empty array runs the loop zero
                // times and ends at "Ready".
                if (detectedDevices != null)
                {
                    Status = "Displaying Data...";
                    // j is the index into newDevices. It advances for every raw device, including
                    // nulls and rows that throw, so the two arrays stay paired.
                    int j = 0;
                    foreach (CprDeviceInfo rawDev in detectedDevices)
                    {
                        if (!m_searchInProgress)
                            break;

                        try
                        {
                            Common.FirmwareType ft = m_products.GetFirmwareType(rawDev.id);
                            Device dev = new Device(rawDev.id, rawDev.ipAddr,
                                rawDev.interfaceIpAddr, rawDev.tcpPort1, rawDev.macAddr, ft);

                            // Skips devices the worker left null, such as excluded ids or those
                            // after a cancel.
                            if (newDevices != null && newDevices.Length > j && newDevices[j] != null)
                            {
                                string portNumber = noneStr;
                                string portName = "";
                                // Port 0 fills the device's own row. If a port array is empty, the
                                // row shows noneStr and an empty name.
                                if (newDevices[j].PortNumbers.Length > 0)
                                    portNumber = newDevices[j].PortNumbers[0];
                                if (newDevices[j].PortNames.Length > 0)
                                    portName = newDevices[j].PortNames[0];

                                TreeListViewItem listViewItem = CreateTreeListViewItem(dev.IPAddrString,
                                    newDevices[j].NumPorts.ToString(),
                                    portNumber,
                                    m_products.GetProduct(dev.Type),
                                    dev.Type,
                                    dev.HwAddrString.Trim(),
                                    dev.InterfaceIPAddress.ToString(),
                                    newDevices[j].DeviceName,
                                    portName);
                                listViewItem.Tag = dev;
                                tlvDevices.Items.Add(listViewItem);

                                //Add TCP Ports under the device if more than one.
                                for (int i = 1; i < newDevices[j].NumPorts; i++)
                                {
                                    int tcpPortNumberInt = i + 1;
                                    portNumber = noneStr;
                                    portName = "";
                                    if (newDevices[j].PortNumbers.Length > i)
                                        portNumber = newDevices[j].PortNumbers[i];
                                    if (newDevices[j].PortNames.Length > i)
                                        portName = newDevices[j].PortNames[i];
                                    // SecureLinx child rows always show noneStr, whatever the
                                    // worker stored.
                                    if (ft.Category == "SecureLinx") //Spider (no LTN7)
                                        portNumber = noneStr;

                                    TreeListViewItem tcpItem = CreateTcpTreeListViewItem("TCP Port " + tcpPortNumberInt.ToString(), portNumber, portName);
                                    // Child rows carry the same Device. AddToSettings recognises
                                    // them by the "TCP Port" text prefix and reads their address
                                    // from the parent row.
                                    tcpItem.Tag = dev;
                                    listViewItem.Items.Add(tcpItem);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // An error on one device is shown, and the remaining devices are still
                            // listed.
                            ClsGlobal.ShowError("Search", ex);
                        }
                        j++;
                    }
                    Status = "Ready";
                }
                else
                    Status = "No Devices Were Found";
            }
            catch
            {
                Status = "An Error occurred while searching for devices on the network.";
            }
            finally
            {
                // Runs whatever happened above. Setting m_endProgress stops the progress sweep,
                // and clearing m_searchInProgress ends the search state.
                if (oldCursor != null)
                    this.Cursor = oldCursor;
                else
                    this.Cursor = Cursors.Default;
                m_endProgress = true;
                m_searchInProgress = false;
                toolStripButtonSearch.Text = "Search For Devices";
                tsbExclude.Enabled = true;
            }

            // All warnings are joined into one newline-separated message and shown once, after the
            // flags are restored.
            if (errorList != null)
            {
                string errMsg = "";
                foreach (string msg in errorList)
                {
                    errMsg += msg + "\n";
                }
                if (errMsg.Length > 0)
                    MessageBox.Show(this, errMsg, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            /**
             * 
             * And finally enable all the things we disabled for this duration.
             * 
             **/
            EnableAllControls();
            EnableToolStripButtons();
        }
        #endregion
        #endregion

        #region FormMain_FormClosing
        /// <summary>
        /// The checks run in order: unsaved edits (Cancel keeps the form open, Yes saves first),
        /// then a running test (No keeps it open). After that, open ports are closed, the window
        /// settings are saved unless m_doNotSave is set, status polling stops and the background
        /// workers are cancelled.
        /// </summary>
        private void FormMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            /**
             * 
             * Exit Checks
             * 
             * Ask if user wants to save changes
             **/

            if (Modified && PromptModified() == DialogResult.Cancel)
            {
                e.Cancel = true;
                return;
            }

            if (m_testInProgress && PromptTestInProgress() == DialogResult.No)
            {
                e.Cancel = true;
                return;
            }

            // Each port is closed on its own, so a failure on one doesn't keep the others open.
            foreach (ComPort cp in m_comPorts)
            {
                try
                {
                    if (cp.IsOpen)
                        cp.Close();
                }
                catch
                {
                }
            }

            if (!m_doNotSave)
                SaveAppValues(options);

            /**
             * 
             * Trying to avoid some nasty exceptions (COMException: invalid handle).
             * 
             **/
            timer_Status.Enabled = false;
            // Status polling is stopped before the wait on the workers below.
            m_quitComStatus = true;
            ClsGlobal.g_cprIf._CancelComStatus();

            bool first = true;
            // Checks up to ten times. Cancellation is asked for, followed by a 200 ms wait, only
            // on the first check that finds a busy worker. The loop ends as soon as no worker is
            // busy.
            for (int i = 0; i < 10; i++)
            {
                if (bgWrkr_ChangeNames.IsBusy || bgWrkr_Progress.IsBusy || bgWrkr_SaveSettings.IsBusy
                    || bgWrkr_Search.IsBusy || bgWrkr_Status.IsBusy)
                {                  
                    if (first)
                    {                       
                        first = false;
                        CancelBackgroundWorker(bgWrkr_ChangeNames);
                        CancelBackgroundWorker(bgWrkr_Progress);
                        CancelBackgroundWorker(bgWrkr_SaveSettings);
                        CancelBackgroundWorker(bgWrkr_Search);
                        CancelBackgroundWorker(bgWrkr_Status);
                        Thread.Sleep(200);
                    }               
                }
                else
                    break;
            }
        }

        /// <summary>
        /// CancelAsync throws InvalidOperationException on a worker that doesn't support
        /// cancellation, so support is checked first.
        /// </summary>
        private void CancelBackgroundWorker(BackgroundWorker bgWrkr)
        {
            if (bgWrkr.WorkerSupportsCancellation)
                bgWrkr.CancelAsync();
        }

        #endregion

        #region PromptModified
        /// <summary>
        /// Yes saves before returning. Yes and No both let the caller go on closing, and only
        /// Cancel stops it.
        /// </summary>
        private DialogResult PromptModified()
        {
            DialogResult result = MessageBox.Show("There are modified com ports.\nDo you want to save them before you exit?",
                "Exit",
                MessageBoxButtons.YesNoCancel,
                MessageBoxIcon.Exclamation);
            if (result == DialogResult.Yes)
            {
                SaveSettings();
                Status = "Ready";
            }
            return result;
        }
        #endregion
        #region PromptTestInProgress
        /// <summary>
        /// Returns the user's answer, and the caller keeps the form open on No.
        /// </summary>
        private DialogResult PromptTestInProgress()
        {
            DialogResult result = MessageBox.Show("There is test in progress.\nDo you still want to exit?",
                "Exit",
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Exclamation);

            return result; ;
        }
        #endregion

        #region PromptOpened
        /// <summary>
        /// Shows an OK-only notice naming the open port, then returns the button pressed.
        /// </summary>
        private DialogResult PromptOpened(int portNumber)
        {
            DialogResult result = MessageBox.Show(
                String.Format("Com Port {0} is currently opened.\nPlease close the Com Port before saving.",
                    portNumber),
                "Opened Com Port detected.",
                MessageBoxButtons.OK,
                MessageBoxIcon.Exclamation);
            if (result == DialogResult.Yes)
            {
                SaveSettings();
                Status = "Ready";
            }
            return result;
        }
        #endregion

        #region menuStrip1_MouseClick
        private void menuStrip1_MouseClick(object sender, MouseEventArgs e)
        {
            // Clears the status text whenever the menu strip is clicked.
            StatusTextHandler("");
        }
        #endregion

        #region optionsToolStripMenuItem_Click
        /// <summary>
        /// Only when the dialog returns OK are the options copied back, the static ComPort colours
        /// and the default port updated, the settings saved and the tree rebuilt. The default
        /// port's new and modified flags are cleared either way.
        /// </summary>
        private void optionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string selNodeTxt = "";
            bool isGroupNode = false;

            FormOptions frmOptions = new FormOptions(options);
            DialogResult result = frmOptions.ShowDialog(this);
            if (result == DialogResult.OK)
            {
                frmOptions.UpdateOptions(options);
                ComPort.ForeOpenColor = options.ComPortForeOpenColor;
                ComPort.BackOpenColor = options.ComPortBackOpenColor;
                ComPort.ModifiedColor = options.ComPortModifiedColor;
                ComPort.InaccessibleColor = options.ComPortInaccessibleColor;

                CprIf.SetDefaultComPort(options.DefaultComPort);
                options.DefaultComPort.SaveCurrentValues();
                SaveAppValues(options);

                if (treeViewControl1.treeView1.SelectedNode != null)
                {
                    // The selected node's text and kind are captured before AddComPorts rebuilds
                    // the nodes, so the same node can be found and reselected afterwards.
                    selNodeTxt = treeViewControl1.treeView1.SelectedNode.Text;
                    isGroupNode = treeViewControl1.treeView1.SelectedNode.Tag is ComGroupNode;
                }
                treeViewControl1.AddComPorts(m_comPorts);
                if (treeViewControl1.treeView1.SelectedNode != null)
                {
                    System.Windows.Forms.TreeNode theNode = treeViewControl1.FindComTreeNode(selNodeTxt, isGroupNode);
                    if (theNode != null)
                    {
                        treeViewControl1.treeView1.SelectedNode = theNode;
                    }
                }
            }
            options.DefaultComPort.IsNew = false;
            options.DefaultComPort.Modified = false;

        }
        #endregion

        #region Settings

        #region bgWrkr_SaveSettings_DoWork
        /// <summary>
        /// The argument array holds the cursor in slot 0 and the current m_cpModList index in slot
        /// 1. Each run handles the pending new ports plus one modify-list entry.
        /// </summary>
        private void bgWrkr_SaveSettings_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                object[] args = (object[])e.Argument;
                int ptr = (int)args[1];

                /*
                 * add new ports
                 */
                if (m_cpNewList.Count > 0)
                {
                    // The new port numbers go to the interface as bytes, one slot per port. Per
                    // the existing comment, a slot left non-zero means that port was created. Only
                    // those ports get their info written to the registry and are marked clean.
                    byte[] aNewPorts = new byte[m_cpNewList.Count];
                    for (int i = 0; i < m_cpNewList.Count; i++)
                        aNewPorts[i] = (byte)m_cpNewList[i].PortNumber;
                    Status = "Creating Com Ports";
                    ClsGlobal.g_cprIf._AddPorts(aNewPorts, aNewPorts.Length);
                    for (int i = 0; i < m_cpNewList.Count; i++)
                    {
                        if (aNewPorts[i] != 0) //not 0 if successful
                        {
                            CprPortInfo cpPortInfo = m_cpNewList[i].PortInfo;
                            ClsGlobal.g_cprIf._SetPortInfoInRegistry(cpPortInfo);
                            m_cpNewList[i].IsNew = false;
                            m_cpNewList[i].Modified = false;
                        }
                    }
                }

                /**
                 * 
                 * Loop through the modify list and remove or modify ports as necessary.
                 * But first remove ports.
                 * 
                 **/
                if (m_cpModList.Count > ptr)
                {
                    // One entry per run, in this order of checks: a new port is added, one flagged
                    // for removal is removed, and any other is modified. Its current values are
                    // then saved as the new baseline.
                    ComPort cp = m_cpModList[ptr];
                    if (cp.IsNew)
                    {
                        ClsGlobal.g_cprIf.AddPort(cp);
                        cp.IsNew = false;
                    }
                    else if (cp.NeedsRemoving)
                        ClsGlobal.g_cprIf.RemovePort(cp);
                    else
                        ClsGlobal.g_cprIf.ModifyPort(cp);

                    cp.SaveCurrentValues();
                    cp.IsNew = false;
                    cp.Modified = false;
                }

                // send args back again, so that the event can continue to use them.
                e.Result = e.Argument;
            }
            finally // clear the new list regardless of success/fail!!
            {
                // The new list is emptied even after a failure, so the later runs in the chain
                // don't try to create the same ports again.
                this.m_cpNewList.Clear();
            }
        }
        #endregion

        #region bgWrkr_SaveSettings_RunWorkerCompleted
        /// <summary>
        /// Drives the save chain. It moves the index on, and while entries remain, it stores the
        /// index back, shows the next port's status and restarts the worker. For example, with 3
        /// entries the worker runs with index 0, 1 and 2, and the completion after index 2 reaches
        /// 3 and takes the final branch. If the worker threw, reading e.Result throws and the catch
        /// restores the UI.
        /// </summary>
        private void bgWrkr_SaveSettings_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            object[] args = null;
            try
            {
                args = (object[])e.Result;
                int ptr = (int)args[1];
                ptr++;
                if (m_cpModList.Count > ptr)
                {
                    args[1] = ptr;
                    ModComPortStatus(m_cpModList[ptr]);
                    bgWrkr_SaveSettings.RunWorkerAsync(args);
                }
                else
                {
                    if (args != null)
                        this.Cursor = (Cursor)args[0];
                    else
                        this.Cursor = Cursors.Default;
                    m_endProgress = true;

                    // The port list is copied into a fresh ComPortList before the config is
                    // written and the tree is rebuilt from it.
                    ComPortList tempList = new ComPortList(); ;
                    foreach (ComPort cp1 in m_comPorts)
                    {
                        tempList.Add(cp1);
                    }
                    m_comPorts = tempList;

                    // The config file path is DataDirectory followed by "_LastSaved.cpc".
                    string fName = this.DataDirectory + "_LastSaved.cpc";
                    saveComPortConfig(fName);
                    treeViewControl1.AddComPorts(m_comPorts);

                    // Reselects the node by the stored m_selText and m_isGroupNode, because
                    // AddComPorts replaced the tree's nodes.
                    System.Windows.Forms.TreeNode theNode = treeViewControl1.FindComTreeNode(m_selText, m_isGroupNode);
                    if (theNode != null)
                    {
                        treeViewControl1.treeView1.SelectedNode = theNode;
                    }
                    EnableAllControls();
                    Status = "Settings have been saved";
                    Modified = false;
                    cancelAllEditsToolStripMenuItem1.Enabled = false;
                    // Clearing m_quitComStatus and re-enabling the timer resumes the status
                    // polling that closing and saving pause.
                    m_quitComStatus = false;
                    timer_Status.Enabled = true;
                }
            }
            catch (System.Exception ex)
            {
                Status = "An error occurred during saving of com port(s)";
                if (args != null)
                    this.Cursor = (Cursor)args[0];
                else
                    this.Cursor = Cursors.Default;
                m_endProgress = true;
                EnableAllControls();
                m_quitComStatus = false;
                timer_Status.Enabled = true;
                ClsGlobal.ShowError("Error", ex.InnerException != null ? ex.InnerException.Message : ex.Message, ex.ToString());
            }
            // Runs after every completion, not only the last. A selected port node switches the
            // right pane to port mode, and any other node switches it to group mode.
            if (treeViewControl1.treeView1.SelectedNode != null)
            {
                ComNode sNode = (ComNode)treeViewControl1.treeView1.SelectedNode.Tag;
                if (sNode is ComPortNode)
                {
                    ComPortNode node = (ComPortNode)sNode;
                    SetComPortMode(node.ComPort);
                }
                else
                    SetGroupMode();
            }
        }
        #endregion
        #endregion

        #region AddToSettings
        /// <summary>
        /// Copies the devices selected in tlvDevices into the service address fields of the
        /// selected com port. If exactly one row is selected in tlvComPorts, the matching tree node
        /// is selected first. Nothing happens unless the port is a CPR com port with ListenMode 0
        /// and CanModify allows the edit.
        /// </summary>
        public void AddToSettings()
        {
            try
            {
                /*these have to be under a valid com_port node*/
                System.Windows.Forms.TreeNode theNode = null;

                if (tlvComPorts.SelectedItems.Count == 1)
                {
                    theNode = treeViewControl1.FindComTreeNode(tlvComPorts.SelectedItems[0].Text, false);
                    if (theNode != null)
                        treeViewControl1.treeView1.SelectedNode = theNode;
                }
                theNode = treeViewControl1.treeView1.SelectedNode;

                if (theNode != null && theNode.Tag is ComPortNode)
                {
                    ComPortNode node = (ComPortNode)theNode.Tag;
                    ComPort cp = node.ComPort;
                    /*must be raw_tcp and cprcomport only*/
                    if (cp.IsCprComPort && cp.ListenMode == 0)
                    {

                        System.Windows.Forms.TextBox[] IPAddresses = this.configControl1.ServiceControl.IPAddresses;
                        System.Windows.Forms.TextBox[] IPPorts = this.configControl1.ServiceControl.IPPorts;
                        if (CanModify(cp, true))
                        {
                            tabControl1.SelectedTab = tabPageSettings;
                            /**
                             * IP menu option to set the selected device in the dest ip address.
                             **/
                            if (options.NoServiceRollover)
                            {
                                cp.RemoveAllServices(); // allow only 1 service - replacing, not adding 
                                // In this mode the port's services are cleared and only the first
                                // selected device is used, replacing the first address slot. A
                                // "TCP Port" child row takes its address from the parent row's
                                // text. SubItems[2] is read as the port number.
                                TreeListViewItem item = tlvDevices.SelectedItems[0];
                                if (item.Text.StartsWith("TCP Port"))
                                {
                                    IPAddresses[0].Text = item.Parent.Text;
                                    IPPorts[0].Text = item.SubItems[2].Text;
                                }
                                else
                                {
                                    IPAddresses[0].Text = item.SubItems[0].Text;
                                    IPPorts[0].Text = item.SubItems[2].Text;
                                }
                                // A port text that isn't a number, such as the noneStr
                                // placeholder, leaves the port at 0.
                                int ipport = 0;
                                try
                                {
                                    ipport = System.Convert.ToInt32(item.SubItems[2].Text);
                                }
                                catch
                                {
                                }
                                Device device = new Device("IP", IPAddresses[0].Text, ipport);
                                cp.AddService(device);
                            }
                            else
                                /*insert first available IPAddress / IPPort*/
                                for (int i = 0; i < IPAddresses.Length; i++)
                                {
                                    if (IPAddresses[i].Text.Length == 0)
                                    {
                                        foreach (TreeListViewItem item in tlvDevices.SelectedItems)
                                        {
                                            if (i == IPAddresses.Length)
                                                break; /*no more room, just exit*/
                                            if (item.Text.StartsWith("TCP Port"))
                                            {
                                                IPPorts[i].Focus(); /*just so binding will work*/
                                                string s = item.Parent.Text;
                                                IPAddresses[i].Text = s;
                                                IPPorts[i].Text = item.SubItems[2].Text;
                                            }
                                            else
                                            {
                                                IPPorts[i].Focus(); //just so binding will work
                                                IPAddresses[i].Text = item.SubItems[0].Text;
                                                IPPorts[i].Text = item.SubItems[2].Text;
                                            }

                                            int ipport = 0;
                                            try
                                            {

                                                ipport = System.Convert.ToInt32(IPPorts[i].Text);
                                            }
                                            catch
                                            {
                                            }
                                            Device device = new Device("IP", IPAddresses[i].Text, ipport);
                                            cp.AddService(device);

                                            // i advances inside the row loop. The outer break then
                                            // stops the slot loop from starting over at the next
                                            // slot.
                                            i++; /*goes to next IP fields*/
                                        }
                                        break; /*in case there is room left in the 4 IP fields*/
                                    }
                                    else if (IPPorts[i].Text.Length == 0)
                                        break;
                                }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ClsGlobal.ShowError(ex);
            }
        }

        private string RemovePars(string ipStr)
        {
            string[] rtn;
            string delimStr = " ";
            char[] delimiter = delimStr.ToCharArray();
            string instr = ipStr;
            rtn = instr.Split(delimiter);
            if (rtn != null && rtn.Length > 0)
                return rtn[0];
            return ipStr;
        }
        #endregion

        #region Registry Methods
        /// <summary>
        /// Writes one registry value and reports failure as false instead of throwing, so one bad
        /// value doesn't stop the rest.
        /// </summary>
        public bool AppSetValue(Microsoft.Win32.RegistryKey diKey, string prop, object value)
        {
            bool result = true;
            try
            {
                diKey.SetValue(prop, value);
            }
            catch
            {
                result = false;
            }
            return result;
        }
        /// <summary>
        /// Saves the window layout, the list column widths and the options under the current user's
        /// CprManager key. It returns true only when the parent key could be created, even if
        /// single writes failed.
        /// </summary>
        public bool SaveAppValues(Lormerio.CprLib.Options opt)
        {
            bool result = false;
            Microsoft.Win32.RegistryKey localKey = null;
            try
            {
                localKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\Lormerio\CPR\4.3");
                int i = 0;
                if (localKey != null)
                {
                    using (Microsoft.Win32.RegistryKey AppKey = localKey.CreateSubKey("CprManager"))
                    {
                        if (AppKey != null)
                        {
                            int width = this.Size.Width;
                            int height = this.Size.Height;
                            int splMainWidth = this.splMain.SplitterDistance;
                            int splRightWidth = this.splRightPane.SplitterDistance;
                            // Sizes are clamped before saving so a restore can't produce an
                            // unusable window. For example, a width of 400 is saved as 512, and a
                            // main splitter at 50 is saved as 80.
                            if (width < 512)
                                width = 512;
                            if (height < 256)
                                height = 256;
                            if (splMainWidth < 80)
                                splMainWidth = 80;
                            AppSetValue(AppKey, "AppLocationX", this.Location.X);
                            AppSetValue(AppKey, "AppLocationY", this.Location.Y);
                            AppSetValue(AppKey, "AppSizeWidth", width);
                            AppSetValue(AppKey, "AppSizeHeight", height);
                            AppSetValue(AppKey, "AppWindowState", this.WindowState);
                            AppSetValue(AppKey, "SplitterSplitPositionMain", splMainWidth);
                            AppSetValue(AppKey, "SplitterSplitPositionRight", splRightWidth);
                            AppSetValue(AppKey, "SplitterLocationXMain", this.splMain.Location.X);
                            AppSetValue(AppKey, "SplitterLocationYMain", this.splMain.Location.Y);
                            AppSetValue(AppKey, "SplitterLocationXRight", this.splRightPane.Location.X);
                            AppSetValue(AppKey, "SplitterLocationYRight", this.splRightPane.Location.Y);
                            try
                            {
                                i = 0;
                                foreach (ColumnHeader ch in this.tlvComPorts.Columns)
                                {
                                    // Column widths are saved under the column's position appended
                                    // to a prefix, such as "ComPortsColWidth0", so they can be
                                    // read back by index.
                                    AppSetValue(AppKey, "ComPortsColWidth" + i, ch.Width);
                                    i++;
                                }
                            }
                            catch
                            {
                            }
                            try
                            {
                                i = 0;
                                foreach (ColumnHeader ch in this.tlvDevices.Columns)
                                {
                                    AppSetValue(AppKey, "DeviceColWidth" + i, ch.Width);
                                    i++;
                                }
                            }
                            catch
                            {
                            }
                            AppSetValue(AppKey, "DeviceListExpanded", m_deviceListExpanded);
                            AppSetValue(AppKey, "SearchTimeout", opt.SearchTimeout);
                            AppSetValue(AppKey, "ComPortsPerGroup", opt.ComPortsPerGroup);
                            AppSetValue(AppKey, "ComPortForeOpenColor", opt.ComPortForeOpenColor.ToArgb());
                            AppSetValue(AppKey, "ComPortBackOpenColor", opt.ComPortBackOpenColor.ToArgb());
                            AppSetValue(AppKey, "ComPortModifiedColor", opt.ComPortModifiedColor.ToArgb());
                            AppSetValue(AppKey, "ComPortInaccessibleColor", opt.ComPortInaccessibleColor.ToArgb());
                            AppSetValue(AppKey, "InaccessibleHideStatus", this.treeViewControl1.InaccessibleHideStatus);
                            AppSetValue(AppKey, "ExcludedIds", ExcludedIds);
                            // The DeviceSearch option is stored by its enum name, not its number.
                            AppSetValue(AppKey, "DeviceSearch", opt.DeviceSearch.ToString());
                            AppSetValue(AppKey, "FtpReadTimeout", opt.FtpReadTimeout);
                            AppSetValue(AppKey, "FtpWriteTimeout", opt.FtpWriteTimeout);
                        }
                    }
                    localKey.Close();
                    result = true;
                }
            }
            catch
            {
            }
            finally
            {
                if (localKey != null)
                    localKey.Close();
            }
            return result;
        }

        /// <summary>
        /// Turns a missing registry value into an exception, so a caller's catch handles it the
        /// same way as any other read failure.
        /// </summary>
        private object GetValue(Microsoft.Win32.RegistryKey diKey, string val)
        {
            object rtn = diKey.GetValue(val);
            if (rtn == null)
                throw new Exception("null value");
            return rtn;

        }
        #endregion
    }
}
