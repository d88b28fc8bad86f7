/*
 * Handles the main form's menu, toolbar, list-view and background-worker events for the com port
 * manager, all working on the shared m_comPorts list and the tree and list views that display it.
 * The Close and Disconnect menu items carry their target ComPort in their Tag, which
 * comPortToolStripMenuItem_DropDownOpened sets and the Process*Command methods read back.
 * Expanding an Evolution device row starts two background workers, and the progress display and
 * the port fetch are tied together through m_endProgress. The fetch worker passes a fixed-slot
 * object array to its completion handler, which fills in the row and re-enables the controls.
 * Splitter, collapse and expand handlers share m_deviceListExpanded and m_tsbSplitterDistance to
 * remember where the device panel was before it was collapsed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Resources;
using System.Windows.Forms;
using Microsoft.Win32;
using Lormerio.CprLib;


using Lormerio;
using Lormerio.Common;


namespace Lormerio.CprManager
{
    public partial class FormMain : System.Windows.Forms.Form
    {
        /// <summary>
        /// Rolls every com port back to its last saved state. It is refused while a test runs, and
        /// the confirmation defaults to No. Modified ports get their saved values back and are
        /// reset. Ports created since the last save are gathered in newComPorts and removed only
        /// after the loop, so m_comPorts is not changed while it is being enumerated. The tree is
        /// then rebuilt from the remaining ports.
        /// </summary>
        private void cancelAllEditsToolStripMenuItem1_Click(System.Object sender, System.EventArgs e)
        {
            if (m_testInProgress)
            {
                System.Windows.Forms.MessageBox.Show("Cancel All Edits is Disabled!\nThere is a test in progress.");
                return;
            }
            DialogResult res = MessageBox.Show(this, "Are you sure you want cancel all edits?", "Cancel All Edits", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
            if (res == DialogResult.Yes)
            {
                Cursor oldCursor = this.Cursor;
                this.Cursor = Cursors.WaitCursor;
                Status = "Cancelling Edits...";
                ComPortList newComPorts = new ComPortList();
                try
                {

                    // The config control only holds edits when a port is bound to it, so
                    // CancelEdits is skipped otherwise.
                    if (configControl1.ComPort != null)
                    {
                        configControl1.CancelEdits();
                    }

                    foreach (ComPort cp in m_comPorts)
                    {
                        if (cp.Modified == true)
                        {
                            Status = String.Format("Com Port {0} - Cancelling Edits", cp.PortNumber);
                            cp.RestoreSavedValues();
                            ResetComPort(cp);
                        }
                        // NeedsRemoving is checked first. A port that is both new and marked for
                        // removal is restored and then dropped as a new port, since it was never
                        // saved.
                        if (cp.NeedsRemoving == true)
                        {
                            // restore if it needed to removed
                            cp.NeedsRemoving = false;
                            Status = String.Format("Com Port {0} - Restoring", cp.PortNumber);
                            if (cp.IsNew == true)
                                newComPorts.Add(cp);
                        }
                        else if(cp.IsNew == true)
                        {
                            // undelete because it is a new com port
                            Status = String.Format("Com Port {0} - Undeleting", cp.PortNumber);
                            newComPorts.Add(cp);
                        }
                    }
                    // Deferred removal of the ports that were never saved; this runs after the
                    // enumeration above has finished.
                    foreach (ComPort cp in newComPorts)
                    {
                        m_comPorts.Remove(cp);
                    }
                    // The tree is repopulated from the trimmed list so that removed new ports
                    // disappear from the view.
                    treeViewControl1.AddComPorts(m_comPorts);
                    // With all edits discarded, the form is no longer modified and the menu item
                    // stays disabled until a new edit enables it.
                    this.Modified = false;

                    cancelAllEditsToolStripMenuItem1.Enabled = false;
                    Status = "Cancelling Edits Complete!";
                }
                catch (Exception ex)
                {
                    Status = "Error Cancelling Edits!";
                    // The status and tooltip handlers let the error reporter write into this
                    // form's status bar and tooltip.
                    Error.Message(ErrorLevel.Severe, "Error Cancelling Edits!", new StatusTextHandler(StatusTextHandler), new ToolTipTextHandler(ToolTipTextHandler), true, ex);
                }
                finally
                {
                    // Runs on success and on failure, so the wait cursor is always replaced and
                    // the controls are re-enabled.
                    this.Cursor = oldCursor;
                    EnableAllControls();
                }
            }
        }
        private void tabControlComTests_Leave(System.Object sender, System.EventArgs e)
        {
        }
        /// <summary>
        /// Pending edits are offered through PromptModified first; choosing Cancel there aborts
        /// before the file dialog opens. Unlike opening a config, saving is not blocked by a
        /// running test.
        /// </summary>
        private void saveComPortConfigToolStripMenuItem_Click(System.Object sender, System.EventArgs e)
        {
            if (this.Modified && PromptModified() == DialogResult.Cancel)
            {
                return;
            }

            if (this.saveFileDialog_CpConfig.ShowDialog(this) == DialogResult.OK)
            {
                this.saveComPortConfig(this.saveFileDialog_CpConfig.FileName);
            }
        }
        /// <summary>
        /// A running test blocks loading a config file, because loading would replace the port set
        /// under the test. Unsaved edits are prompted for in the same way as when saving.
        /// </summary>
        private void openComPortConfigToolStripMenuItem_Click(System.Object sender, System.EventArgs e)
        {
            if (m_testInProgress)
            {
                System.Windows.Forms.MessageBox.Show("Open Com Port Config File is Disabled!\nThere is a test in progress.");
                return;
            }
            if (this.Modified && PromptModified() == DialogResult.Cancel)
            {
                return;
            }

            if (this.openFileDialog_CpConfig.ShowDialog(this) == DialogResult.OK)
            {
                this.openComPortConfig(this.openFileDialog_CpConfig.FileName);
            }
        }
        private void helpToolStripMenuItem1_Click(System.Object sender, System.EventArgs e)
        {
            ClsGlobal.DisplayHelp("");
        }
        private void disconnectToolStripMenuItem_Click(System.Object sender, System.EventArgs e)
        {
            // The Tag was set by the drop-down handler and may be null when no connected port was
            // selected; ProcessDisconnectCommand reports that case.
            ProcessDisconnectCommand(disconnectToolStripMenuItem.Tag as ComPort);
        }
        private void closeComPortToolStripMenuItem_Click(System.Object sender, System.EventArgs e)
        {
            ProcessCloseCommand(closeComPortToolStripMenuItem.Tag as ComPort);
        }
        /// <summary>
        /// Asks for confirmation and then drops the network connection of the given port by its
        /// number. The early return on a null port happens before the cursor is changed, so
        /// skipping the restore at the end leaves nothing behind. Any exception from the interface
        /// is shown, and the old cursor is still restored afterwards.
        /// </summary>
        public void ProcessDisconnectCommand(ComPort comPort)
        {
            Cursor oldCursor = this.Cursor;
            try
            {
                if (comPort == null)
                {
                    System.Windows.Forms.MessageBox.Show("A com port is not currently associated with this menu item.\nPlease select a com port");
                    return;
                }

                DialogResult res = System.Windows.Forms.MessageBox.Show("Are you sure you want to disconnect from the Device Server?", "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                if (res == DialogResult.Yes)
                {
                    this.Cursor = Cursors.WaitCursor;
                    ClsGlobal.g_cprIf.DisconnectNetwork(comPort.PortNumber);
                }
            }
            catch (Exception ex)
            {
                ClsGlobal.ShowError(ex);
            }
            // Restored outside a finally block; the try above catches every exception, so this
            // line is still reached after an error.
            this.Cursor = oldCursor;
        }
        public void ProcessCloseCommand(ComPort comPort)
        {
            Cursor oldCursor = this.Cursor;
            try
            {
                if (comPort == null)
                {
                    System.Windows.Forms.MessageBox.Show("A com port is not currently associated with this menu item.\nPlease select a com port");
                    return;
                }

                string message;
                // Both branches end in the same _CloseComPort call. For a NoNetClose port that is
                // already closed, that call only ends the network session, so the prompt is worded
                // as a disconnect. PortStatus was refreshed when the menu opened.
                if (comPort.NoNetClose && comPort.PortStatus.comStatus == CprPortStatusEnum.Closed)
                {
                    message = "Are you sure you want to disconnect from the Device Server?";
                }
                else
                {
                    message = "Are you sure you want to close the port?\n\nThe application that opened the port\nwill no longer be able to use it.";
                }
                DialogResult res = System.Windows.Forms.MessageBox.Show(message, "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

                if (res == DialogResult.Yes)
                {
                    this.Cursor = Cursors.WaitCursor;
                    ClsGlobal.g_cprIf._CloseComPort(comPort.PortNumber);
                }
            }
            catch (Exception ex)
            {
                ClsGlobal.ShowError(ex);
            }
            this.Cursor = oldCursor;
        }
        /// <summary>
        /// Rebuilds the Close, Disconnect and Release items for the port selected at the moment the
        /// Com Port menu opens. A single selected row in the focused list view takes precedence;
        /// otherwise the tree's selected node is used. For CPR ports, the current status is fetched
        /// and the items are labelled and tagged to match it. For other ports, both items are
        /// hidden and Release is enabled only when the port has no device attached.
        /// </summary>
        private void comPortToolStripMenuItem_DropDownOpened(System.Object sender, System.EventArgs e)
        {
            TreeNode tn = null;

            if (tlvComPorts.Visible && tlvComPorts.Focused && tlvComPorts.SelectedItems.Count == 1)
            {
                tn = treeViewControl1.FindComTreeNode(tlvComPorts.SelectedItems[0].Text, false);
            }

            if (tn == null)
            {
                tn = treeViewControl1.treeView1.SelectedNode;
            }

            if (tn != null && tn.Tag is ComPortNode)
            {
                ComPortNode cpn = (ComPortNode)tn.Tag;
                ComPort currentCom = cpn.ComPort;
                
                // Release applies only to non-CPR ports, so it is always disabled on this branch.
                if (currentCom.IsCprComPort)
                {
                    releasePortToolStripMenuItem.Enabled = false;
                    
                    disconnectToolStripMenuItem.Visible = false;
                    closeComPortToolStripMenuItem.Visible = true;

                    // The status is read fresh each time the menu opens, so the labels below
                    // reflect the port's current state rather than an earlier poll.
                    currentCom.PortStatus = ClsGlobal.g_cprIf._GetPortStatus(currentCom.PortNumber); //v4.1 Get absolute port status

                    // Disconnect is offered only for ports with a nonzero ListenMode, and it is
                    // enabled only while the network side reports Connected.
                    if (currentCom.ListenMode != 0)
                    {
                        disconnectToolStripMenuItem.Visible = true;
                        if (currentCom.NetworkStatus == CprNetworkStatusEnum.Connected)
                        {
                            disconnectToolStripMenuItem.Enabled = true;
                            disconnectToolStripMenuItem.Tag = currentCom;
                            disconnectToolStripMenuItem.Text = "Disconnect " + currentCom.BaseName + " from Device Server";
                        }
                        else
                        {
                            disconnectToolStripMenuItem.Enabled = false;
                            disconnectToolStripMenuItem.Tag = null;
                            disconnectToolStripMenuItem.Text = currentCom.BaseName + " is not connected";
                        }
                    }

                    closeComPortToolStripMenuItem.Visible = true;
                    // Any status other than Closed counts as open here, and the item then closes
                    // the port by name, for example "Close COM5" when BaseName is "COM5".
                    if (currentCom.ComStatus != CprPortStatusEnum.Closed)
                    {
                        closeComPortToolStripMenuItem.Enabled = true;
                        closeComPortToolStripMenuItem.Tag = currentCom;
                        closeComPortToolStripMenuItem.Text = "Close " + currentCom.BaseName;
                    }
                    else
                    {
                        closeComPortToolStripMenuItem.Enabled = false;
                        // The item is disabled and its Tag cleared when the port is closed, unless
                        // a NoNetClose port is still connected: then it ends the network session
                        // through ProcessCloseCommand.
                        closeComPortToolStripMenuItem.Tag = null;
                        if (currentCom.NoNetClose && currentCom.NetworkStatus == CprNetworkStatusEnum.Connected)
                        {
                            closeComPortToolStripMenuItem.Enabled = true;
                            closeComPortToolStripMenuItem.Tag = currentCom;
                            closeComPortToolStripMenuItem.Text = "Disconnect " + currentCom.BaseName + " from Device Server";
                        }
                        else
                        {
                            closeComPortToolStripMenuItem.Text = currentCom.BaseName + " is not open";
                        }
                    }
                    //
                    // Adjust order of the Disconnect/Close menu when the port is not open, but NetOpened
                    // for NoNetClose
                    //
                    if (currentCom.ComStatus == CprPortStatusEnum.Closed &&
                         currentCom.NetworkStatus == CprNetworkStatusEnum.Connected &&
                         closeComPortToolStripMenuItem.Enabled == true && !closeComPortToolStripMenuItem.Text.Contains("Disconnect"))
                    {
                        // swap the menu items if this is the case
                        disconnectToolStripMenuItem.Text = "Disconnect " + currentCom.BaseName + " from Device Server";
                        disconnectToolStripMenuItem.Enabled = true;
                        disconnectToolStripMenuItem.Visible = true ;
                        disconnectToolStripMenuItem.Tag = currentCom;
                    }
                }
                else
                {
                    // Neither Close nor Disconnect applies to a non-CPR port.
                    disconnectToolStripMenuItem.Visible = false;
                    closeComPortToolStripMenuItem.Visible = false;

                    try
                    {
                        // A port whose device name, friendly name and service are all empty has no
                        // device behind it; only such a port may be released.
                        CprDeviceProps myProp = CprIf._GetDeviceProps(currentCom.PortNumber);

                        //
                        // Check if the propery of the com port has no attached
                        // device the user can enable ReleasePort menu item, not
                        // the delete
                        //
                        if((myProp.deviceName.Length == 0) && 
                            (myProp.friendlyName.Length == 0) &&
                            (myProp.service.Length == 0))
                            releasePortToolStripMenuItem.Enabled = true ;
                        else
                            releasePortToolStripMenuItem.Enabled = false ;

                    }
                    catch
                    {
                        // If the device properties cannot be read, Release stays disabled rather
                        // than offering an action that cannot be checked.
                        releasePortToolStripMenuItem.Enabled = false ;
                    }
                }
            }

        }

        /// <summary>
        /// When the config control is shown or hidden, the tree selection is moved to match a
        /// single focused list-view row. The config control is then enabled only if CanModify
        /// allows edits to that CPR port.
        /// </summary>
        private void configControl1_VisibleChanged(System.Object sender, System.EventArgs e)
        {
            TreeNode tn = null;

            if (tlvComPorts.Visible && tlvComPorts.Focused && tlvComPorts.SelectedItems.Count == 1)
            {
                tn = treeViewControl1.FindComTreeNode(tlvComPorts.SelectedItems[0].Text, false);
                if (tn != null)
                {
                    treeViewControl1.treeView1.SelectedNode = tn;
                }
            }

            tn = treeViewControl1.treeView1.SelectedNode;

            if (tn != null && tn.Tag is ComPortNode)
            {
                ComPortNode cpn = (ComPortNode)tn.Tag;
                ComPort currentCom = cpn.ComPort;

                if (currentCom.IsCprComPort)
                {
                    if (CanModify(currentCom, false))
                    {
                        this.comPortNode_ConfigControlEnabledEvent(currentCom, true);
                    }
                    else
                    {
                        this.comPortNode_ConfigControlEnabledEvent(currentCom, false);
                    }
                }
            }
        }

        /// <summary>
        /// The non-admin warning is scheduled only once: m_displayAdmin is set on the first time
        /// the form becomes visible. The timer delays the message box until after the form has
        /// appeared.
        /// </summary>
        private void FormMain_VisibleChanged(System.Object sender, System.EventArgs e)
        {
            if (m_isAdmin == false && m_displayAdmin == false && this.Visible == true)
            {
                m_displayAdmin = true;
                timer_adminMsg.Enabled = true;
            }
        }

        /// <summary>
        /// The timer is stopped before the message is shown, so it fires exactly once.
        /// </summary>
        private void timer_adminMsg_Tick(System.Object sender, System.EventArgs e)
        {
            timer_adminMsg.Enabled = false;
            System.Windows.Forms.MessageBox.Show("WARNING: You do not have administrative privileges!\nYou will not be able to add, delete or modify com ports.");
        }
        /// <summary>
        /// The Visual Basic Keyboard class reads the modifier state at click time, and holding Ctrl
        /// and Shift together passes true as the dialog's last argument.
        /// </summary>
        private void updatePIBFileToolStripMenuItem_Click(System.Object sender, System.EventArgs e)
        {
            Microsoft.VisualBasic.Devices.Keyboard kb = new Microsoft.VisualBasic.Devices.Keyboard();

            using (FormCfgBrowse f = new FormCfgBrowse(this.m_products, this.m_products.PibInformation.PibDownloadFile, LtxApplication.CPR, false, kb.CtrlKeyDown && kb.ShiftKeyDown))
                f.ShowDialog();
        }

        /// <summary>
        /// Exactly one of the Hide and Show buttons is visible at a time, and the visible one is
        /// the action that toggles the current state.
        /// </summary>
        private void SetShowHideTSB(HideStatus hideStatus)
        {
            if (hideStatus == HideStatus.Hidden)
            {
                tsbHideComPorts.Visible = false;
                tsbShowComPorts.Visible = true;
            }
            else
            {
                tsbHideComPorts.Visible = true;
                tsbShowComPorts.Visible = false;
            }
        }

        /// <summary>
        /// Hides inaccessible ports in the tree, swaps the button and redraws the port view from
        /// the new setting.
        /// </summary>
        private void tsbHideComPorts_Click(object sender, EventArgs e)
        {
            treeViewControl1.InaccessibleHideStatus = HideStatus.Hidden;
            SetShowHideTSB(treeViewControl1.InaccessibleHideStatus);
            RefreshComPortView();
        }

        /// <summary>
        /// Reverses tsbHideComPorts_Click by showing inaccessible ports again.
        /// </summary>
        private void tsbShowComPorts_Click(object sender, EventArgs e)
        {
            treeViewControl1.InaccessibleHideStatus = HideStatus.Visible;
            SetShowHideTSB(treeViewControl1.InaccessibleHideStatus);
            RefreshComPortView();
        }

        /// <summary>
        /// Collapses the device panel down to its toolbar. The current splitter distance is saved
        /// first so that Expand can return to it. Panel2MinSize is set to the toolbar height before
        /// the splitter is pushed to the form height, so the device toolbar stays visible.
        /// </summary>
        private void tsbDeviceCollapse_Click(object sender, EventArgs e)
        {
            m_deviceListExpanded = false;
            splMain.Panel2MinSize = toolStripDevice.Height;
            m_tsbSplitterDistance = splMain.SplitterDistance;
            splMain.SplitterDistance = this.Height;
            tsbDeviceCollapse.Visible = false;
            tsbDeviceExpand.Visible = true;
        }

        private void tsbDeviceExpand_Click(object sender, EventArgs e)
        {
            m_deviceListExpanded = true;
            splMain.Panel2MinSize = toolStripDevice.Height;
            // Returns to the position saved at collapse time or last recorded in
            // splMain_SplitterMoved.
            splMain.SplitterDistance = m_tsbSplitterDistance;
            tsbDeviceCollapse.Visible = true;
            tsbDeviceExpand.Visible = false;
        }

        /// <summary>
        /// Dragging the splitter while collapsed counts as expanding. The minimum size of the
        /// device panel is raised to three toolbar heights; with a 25 px toolbar that is 75 px.
        /// </summary>
        private void splMain_SplitterMoving(object sender, SplitterCancelEventArgs e)
        {
            if(!m_deviceListExpanded)
            {
                m_deviceListExpanded = true;
                splMain.Panel2MinSize = toolStripDevice.Height * 3;
                tsbDeviceCollapse.Visible = true;
                tsbDeviceExpand.Visible = false;
            }
        }

        /// <summary>
        /// After a drag in the expanded state, a device panel left at exactly its minimum height is
        /// treated as a request to collapse; any other position is remembered for the next expand.
        /// With a 25 px toolbar, dragging the panel down to 75 px collapses it to 25 px.
        /// </summary>
        private void splMain_SplitterMoved(object sender, SplitterEventArgs e)
        {
            if (m_deviceListExpanded)
            {
                if (splMain.Panel2.Height == splMain.Panel2MinSize)
                {
                    // Called with null arguments because the collapse handler uses neither of
                    // them.
                    tsbDeviceCollapse_Click(null, null);
                }
                else
                {
                    m_tsbSplitterDistance = splMain.SplitterDistance;
                }
            }
        }

        #region Drag & Drop Handling

        #region tlvDevices
        private void tlvDevices_Resize(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// A double-click adds the selected devices through the same path as a drop onto the com
        /// port list.
        /// </summary>
        private void tlvDevices_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            AddToSettings();
        }

        /// <summary>
        /// Starts a copy drag of the selected device rows. The drop targets below accept only data
        /// of the collection's type. Clearing prevTreeListViewItem starts the hover highlight
        /// afresh for this drag.
        /// </summary>
        private void tlvDevices_ItemDrag(object sender, ItemDragEventArgs e)
        {
            prevTreeListViewItem = null;
            DataObject deviceObj = new DataObject();
            deviceObj.SetData(typeof(SelectedTreeListViewItemCollection), tlvDevices.SelectedItems);
            tlvDevices.DoDragDrop(deviceObj, DragDropEffects.Copy);
        }
        #endregion

        #region tlvComPorts
        /// <summary>
        /// The drop reads the devices from the current selection through AddToSettings rather than
        /// from the dragged data. Focus then returns to the device list.
        /// </summary>
        private void tlvComPorts_DragDrop(object sender, DragEventArgs e)
        {
            AddToSettings();
            tlvDevices.Focus();
        }

        /// <summary>
        /// Only data keyed by the device selection collection type gets the copy effect; anything
        /// else is refused.
        /// </summary>
        private void tlvComPorts_DragEnter(object sender, DragEventArgs e)
        {
            Type tSTLVIC = tlvDevices.SelectedItems.GetType();
            if (e.Data.GetDataPresent(tSTLVIC))
            {
                e.Effect = DragDropEffects.Copy;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// While device rows are dragged over the list, highlights the com port row the drop will
        /// be tied to. Focusing the list makes the selection highlight visible during the drag.
        /// </summary>
        private void tlvComPorts_DragOver(object sender, DragEventArgs e)
        {
            Type tSTLVIC = tlvDevices.SelectedItems.GetType();
            if (e.Data.GetDataPresent(tSTLVIC))
            {
                //
                // Focus it to show selected highlight to the user
                //
                tlvComPorts.Focus();
                // Drag coordinates are in screen pixels, so the list's screen origin is
                // subtracted. A list at screen (200,150) with the cursor at (230,170) gives the
                // client point (30,20).
                Point pt = tlvComPorts.PointToScreen(new Point(0, 0));
                Int32 x = e.X - pt.X;
                Int32 y = e.Y - pt.Y;

                TreeListViewItem item = tlvComPorts.GetItemAt(x, y);
                if (item == null) // it's past the end of the list, if we had a tracking item, unselect it
                {
                    // Past the last row, the previously highlighted row is cleared so no target
                    // appears selected.
                    if (prevTreeListViewItem != null)
                    {
                        prevTreeListViewItem.Selected = false;
                    }
                }
                else
                {
                    // move from back to front to make sure we are highlighting the first item to add to the com ports
                    // since the drop will occur on the last device port number
                    while (item.Text.Length == 0)
                    {
                        // Rows with blank text are walked upward to the nearest named row.
                        // Example: blank rows 4 and 3 under "COM5" at row 2 highlight row 2. If
                        // the walk passes row 0, the item becomes null and nothing is highlighted.
                        int indx = item.Index;
                        indx--;
                        if (indx < 0)
                        {
                            item = null;
                            break;
                        }
                        item = tlvComPorts.Items[indx];
                        if (item == null)
                            break;
                    }
                    if (item != null)
                    {
                        // The highlighted row is remembered so it can be cleared when the cursor
                        // moves past the end of the list.
                        item.Selected = true;
                        prevTreeListViewItem = item;
                    }
                }
            }
        }

        private void tlvComPorts_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter on a single selected row moves the tree selection to that port's node, as a
            // double-click does.
            if (e.KeyChar == '\r' && tlvComPorts.SelectedItems.Count == 1)
            {
                TreeNode tn = treeViewControl1.FindComTreeNode(tlvComPorts.SelectedItems[0].Text, false);
                if (tn != null)
                {
                    treeViewControl1.treeView1.SelectedNode = tn;
                }
            }
        }

        /// <summary>
        /// A click on an empty area clears the status text and resets the Disconnect and Close
        /// items to their default labels with no port in their Tag, so neither can act on a stale
        /// port.
        /// </summary>
        private void tlvComPorts_MouseDown(object sender, MouseEventArgs e)
        {
            StatusTextHandler(string.Empty);
            TreeListViewItem i = tlvComPorts.GetItemAt(e.X, e.Y);
            if (i == null)
            {
                disconnectToolStripMenuItem.Enabled = false;
                disconnectToolStripMenuItem.Tag = null;
                disconnectToolStripMenuItem.Text = "Disconnect";
                disconnectToolStripMenuItem.Visible = false;
                closeComPortToolStripMenuItem.Enabled = false;
                closeComPortToolStripMenuItem.Tag = null;
                closeComPortToolStripMenuItem.Text = "Close";
            }
        }

        private void tlvComPorts_Resize(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Selects the tree node whose name matches the single selected list row; with no match or
        /// several rows selected, nothing changes.
        /// </summary>
        private void tlvComPorts_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (tlvComPorts.SelectedItems.Count == 1)
            {
                TreeNode tn = treeViewControl1.FindComTreeNode(tlvComPorts.SelectedItems[0].Text, false);
                if (tn != null)
                {
                    treeViewControl1.treeView1.SelectedNode = tn;
                }
            }
        }



        #endregion



        #endregion


        #region Device List
        private string ConstructWebAddress(string addr)
        {
            return "http://" + addr;
        }


        /// <summary>
        /// Fetches port details when an Evolution device row is expanded for the first time, and
        /// only when the DeviceSearch option is BeforeExpand. The expand itself is not cancelled;
        /// the fetch runs on bgWrkr_Evolution while the progress worker runs alongside it. Controls
        /// stay disabled and the wait cursor stays on until the completion handler restores them.
        /// If the row's Tag is not a Device, the null reference lands in the catch and the generic
        /// message is shown.
        /// </summary>
        private void tlvDevices_BeforeExpand(object sender, TreeListViewCancelEventArgs e)
        {
            Device myDevice = null;
            Common.FirmwareType myFirmwareType = null;
            try
            {
                if (e.Item != null)
                {
                    if (this.options.DeviceSearch == DeviceSearch.BeforeExpand)
                    {
                        myDevice = e.Item.Tag as Device;
                        myFirmwareType = m_products.GetFirmwareType(myDevice.Type);

                        if (myDevice.Expanded == false && myFirmwareType.OperatingSystem == "Evolution")
                        {
                            this.Status = "Retrieving Port Information...";
                            Cursor oldCursor = this.Cursor;
                            this.Cursor = Cursors.WaitCursor;
                            // Cleared before the progress worker starts; the Evolution completion
                            // handler sets it back to true.
                            m_endProgress = false;
                            bgWrkr_Progress.RunWorkerAsync();
                            DisableAllControls();
                            // The argument slots are 0 device, 1 firmware type, 2 row and 3 cursor
                            // to restore; DoWork reads slots 0, 2 and 3 by index.
                            this.bgWrkr_Evolution.RunWorkerAsync(new object[] { myDevice, myFirmwareType, e.Item, oldCursor });
                        }
                    }
                }
            }
            catch
            {
                if (myFirmwareType != null && myDevice != null)
                {
                    this.Status = String.Format("Error retrieving port information from {0} ({1}).", myDevice.IPAddrString, myFirmwareType.Name);
                }
                else
                {
                    this.Status = "Error retrieving port information.";
                }
            }

        }
        private void tlvDevices_DoubleClick(object sender, EventArgs e)
        {
            AddToSettings();
        }

        private void tlvComPorts_DoubleClick(object sender, EventArgs e)
        {
            if (tlvComPorts.SelectedItems.Count == 1)
            {
                TreeNode tn = treeViewControl1.FindComTreeNode(tlvComPorts.SelectedItems[0].Text, false);
                if (tn != null)
                {
                    treeViewControl1.treeView1.SelectedNode = tn;
                }
            }
        }


        /// <summary>
        /// During a search, the Search button shows the normal cursor while hovered and the wait
        /// cursor returns when the mouse leaves.
        /// </summary>
        private void toolStripButtonSearch_MouseHover(Object sender, EventArgs e)
        {
            if (m_searchInProgress)
            {
                this.Cursor = Cursors.Default;
            }
        }

        private void toolStripButtonSearch_MouseLeave(Object sender, EventArgs e)
        {
            if (m_searchInProgress)
            {
                this.Cursor = Cursors.WaitCursor;
            }
        }

        /// <summary>
        /// Workers report their status text through UserState; a non-string value sets the status
        /// to null.
        /// </summary>
        private void bgWrkr_Search_ProgressChanged(System.Object sender, ProgressChangedEventArgs e)
        {
            this.Status = e.UserState as string;
        }

        /// <summary>
        /// The exclusion list is replaced and persisted only when the dialog returns OK; any other
        /// result discards its changes.
        /// </summary>
        private void tsbExclude_Click(object sender, EventArgs e)
        {
            FormExcludeDevices myForm = new FormExcludeDevices(ExcludedIds, m_products);
            DialogResult res = myForm.ShowDialog();
            if (res == DialogResult.OK)
            {
                ExcludedIds = myForm.ExcludedIds;
                SaveAppValues(options);
            }
            myForm.Dispose();
        }

        /// <summary>
        /// Runs off the UI thread and builds a DevicePort sized to the firmware's port count, which
        /// GetEvolutionPorts fills in. Either path sets a five-slot result whose layout is
        /// described below. On failure, the data slots are null and slot 4 holds the exception, so
        /// the completion handler updates nothing and shows the message.
        /// </summary>
        private void bgWrkr_Evolution_DoWork(object sender, DoWorkEventArgs e)
        {
            Cursor oldCursor = null;
            Device device = null;

            DevicePort devicePort = null;
            object[] args = (object[])e.Argument;
            try
            {
                device = (Device)args[0];
                oldCursor = (Cursor)args[3];
                devicePort = new DevicePort(device.FirmwareType.NumberOfPorts);
                EvolutionPorts.GetEvolutionPorts(device, ref devicePort, options);

            }
            catch (Exception ex)
            {
                // If the failure came before the cursor was read from the arguments, the default
                // cursor is passed back instead.
                if (oldCursor != null)
                {
                    e.Result = new object[] { null, null, null, (Cursor)args[3], ex };
                }
                else
                {
                    e.Result = new object[] { null, null, null, Cursors.Default, ex };
                }
                return;
            }

            //
            // Feed result from the device port uopdate vta the argumanets
            // 0: DevicePort, 1: Device, 2: TreeListViewItem, 3 : Cursor
            // 4: Exception 
            //
            e.Result = new object[] { devicePort, args[0], args[2], oldCursor, null };
        }

        /// <summary>
        /// Applies the fetched ports on the UI thread. Port 0 goes to the device row itself and
        /// port i+1 goes to child row i. Example: with NumPorts 3 and four child rows, children 0
        /// and 1 get ports 1 and 2, and children 2 and 3 keep their text. The finally block always
        /// restores the cursor, stops the progress display and re-enables the controls.
        /// </summary>
        private void bgWrkr_Evolution_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            DevicePort devicePort = null;
            Device device = null;
            TreeListViewItem item = null;
            Cursor oldCursor = null;
            Exception error = null;
            object[] args = (object[])e.Result;
            try
            {
                devicePort = (DevicePort)args[0];
                device = (Device)args[1];
                item = (TreeListViewItem)args[2];
                oldCursor = (Cursor)args[3];
                error = (Exception)args[4];

                // Expanded is set only after a successful fetch, so a failed fetch is retried the
                // next time the row is expanded.
                if (error == null)
                {
                    if (item != null && devicePort != null && devicePort.NumPorts > 0)
                    {

                        item.SubItems[2].Text = devicePort.PortNumbers[0];
                        item.SubItems[7].Text = devicePort.DeviceName;
                        item.SubItems[8].Text = devicePort.PortNames[0];

                        for (int i = 0; i < item.Items.Count; ++i)
                        {
                            if ((i + 1) < devicePort.NumPorts)
                            {
                                item.Items[i].SubItems[2].Text = devicePort.PortNumbers[(i + 1)];
                                item.Items[i].SubItems[8].Text = devicePort.PortNames[(i + 1)];
                            }
                        }
                    }

                    if (device != null)
                    {
                        device.Expanded = true;
                    }

                }
            }
            catch (Exception ex)
            {
                ClsGlobal.ShowError(ex);
            }
            finally
            {
                if (oldCursor != null)
                {
                    this.Cursor = oldCursor;
                }
                else
                {
                    this.Cursor = Cursors.Default;
                }


                // Signals the progress worker started in tlvDevices_BeforeExpand to finish.
                m_endProgress = true;

                if (error == null)
                    this.Status = "Ready";
                else
                    this.Status = error.Message;

                this.EnableAllControls();
            }


        }

        #endregion


        #region Context Menu Processing

        /// <summary>
        /// Opens the selected device's web page through Process.Start. A row whose first column
        /// starts with "TCP" is a port row, so its parent device row supplies the address;
        /// otherwise the selected row is the device itself.
        /// </summary>
        private void launchWebInterfaceToDeviceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.tlvDevices.SelectedItems.Count == 1)
                {
                    TreeListViewItem tlvDevice = null;

                    if (this.tlvDevices.SelectedItems[0].SubItems[0].Text.StartsWith("TCP"))
                    {
                        tlvDevice = tlvDevices.SelectedItems[0].Parent;
                    }
                    else
                    {
                        tlvDevice = tlvDevices.SelectedItems[0];
                    }

                    System.Diagnostics.Process.Start(ConstructWebAddress(tlvDevice.SubItems[0].Text));
                }

            }
            catch (Exception ex)
            {
                ClsGlobal.ShowError("Error launching web browser", ex);
            }
        }

        /// <summary>
        /// Releases a port only when it has no device name, friendly name or service, the same test
        /// the menu uses to enable Release. A nonzero return code from ReleaseComPort is shown as a
        /// message, and the port then stays in the list. On success, the port is dropped from
        /// m_comPorts and the tree is rebuilt.
        /// </summary>
        private void ReleasePort(ComPort comPort)
        {
            CprDeviceProps myProp = CprIf._GetDeviceProps(comPort.PortNumber);
            
            //
            // no device is the attachment of the present com port
            //
            if ((myProp.deviceName.Length == 0) &&
                (myProp.friendlyName.Length == 0) &&
                (myProp.service.Length == 0))
            {
                int ret = CprIf.ReleaseComPort(comPort.PortNumber);

                if (ret != 0)
                {
                    System.Windows.Forms.MessageBox.Show(Error.GetExceptionString(ret));
                    return;
                }

                m_comPorts.Remove(comPort);
                treeViewControl1.AddComPorts(m_comPorts);

            }
            else
            {
                System.Windows.Forms.MessageBox.Show("Unable to release the com port. Only invalid com ports can be released.");
            }

        }

        #endregion

        /// <summary>
        /// Acts on the tree's selected node; non-port nodes and an empty selection are ignored.
        /// </summary>
        private void releasePortToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TreeNode tn = treeViewControl1.treeView1.SelectedNode;

            if (tn != null && tn.Tag is ComPortNode)
            {
                ComPortNode cpnode = tn.Tag as ComPortNode;
                ComPort comport = cpnode.ComPort;

                ReleasePort(comport);
            }
            
        }

        private void cPRInterfaceLoggingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // While the log viewer is still open, its worker is busy and the click does nothing.
            if (!this.bgWrkr_LogViewer.IsBusy)
                this.bgWrkr_LogViewer.RunWorkerAsync();
        }

        /// <summary>
        /// The monitor form is shown modally on the worker thread, so the worker stays busy until
        /// the form closes, and the form is disposed after that.
        /// </summary>
        private void bgWrkr_LogViewer_DoWork(object sender, DoWorkEventArgs e)
        {
            FormIfMonitor f = new FormIfMonitor();

            // clipboard event
            f.ClipboardEvent += new ClipboardEventHandler(fmain_ClipboardEvent);
            f.ShowDialog();
            f.Dispose();
        }

        /// <summary>
        /// Clipboard access needs an STA thread, and the monitor raises this event on the worker
        /// thread. The call is therefore re-posted to the UI thread with Invoke, which waits until
        /// the text has been set.
        /// </summary>
        void fmain_ClipboardEvent(string text)
        {
            
            if (base.InvokeRequired)
            {
                ClipboardEventHandler del = new ClipboardEventHandler(fmain_ClipboardEvent);
                base.Invoke(del, new object[] { text });
                return;
            }

            System.Windows.Forms.Clipboard.SetText(text);
        }

        /// <summary>
        /// Disposes the designer's component container when disposing is true, then lets the base
        /// form release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
