/*
 * Loads test plugins and manages com-port editing on the main form. It also switches the shared
 * tab pages between a group view and a single-port view, and checks modified ports before saving
 * them. Editing entry points refuse non-administrators and running tests, and the per-port ones
 * also refuse ports that are open or connected. The form-wide Modified flag and the
 * cancel-all-edits menu item are always changed together, and tree nodes and their group parents
 * are recoloured to show pending edits. LoadPlugins fills the two plugin arrays that SetGroupMode
 * and SetComPortMode later test to decide whether test tabs appear. SaveSettings stops status
 * polling, validates every modified port and hands the work to background workers.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Net.Sockets;
using Microsoft.Win32;
using System.Xml.XPath;
using System.Reflection;
using System.Xml.Schema;
using System.Net.NetworkInformation;
using Lormerio.CprLib;

namespace Lormerio.CprManager
{
	public partial class FormMain : System.Windows.Forms.Form
	{
		/// <summary>
		/// Scans the Plugins folder beside the executable and sorts every TestPluginControl found
		/// into two groups: per-port test types, kept as types to be created later, and general
		/// tests, created now and shown as tabs. Each group holds at most size entries (25).
		/// </summary>
		private void LoadPlugins()
		{
 			// Both holding arrays are fixed at this size. Plugins found after a group is full are
 			// created and then dropped, and the result is trimmed to the real counts at the end.
 			int size = 25;
			int ndx = 0;
			int ndx2 = 0;
			
			Type []pluginTypes = new Type[size];
			TestPluginControl[] plugins = new TestPluginControl[size];

			try
			{
				string path = Application.StartupPath + @"\Plugins";
				string[] files = Directory.GetFiles(path, "*.dll");

                foreach (string filePath in files)
                {
                    try
                    {
						Assembly assembly = null;
						Type pluginType = null;

						try
						{
							assembly = Assembly.LoadFile(filePath);
						}
                        catch (Exception ex)
                        {
                            ClsGlobal.ShowError("ERROR", "Could not load " + filePath + " plugin.", ex.ToString());
							continue;
						}

                        if (assembly != null)
                        {
							try
							{
								foreach (Type assemblyType in assembly.GetTypes())
                                {
									// Only a non-abstract class whose direct base is
									// TestPluginControl matches; a deeper subclass does not. The
									// break keeps only the first match, so each DLL adds at most
									// one plugin.
									if (!assemblyType.IsAbstract && assemblyType.BaseType == typeof(TestPluginControl))
                                    {

                                        pluginType = assemblyType;
										break;
									}
								}
							}
							catch (Exception ex)
							{
								ReflectionTypeLoadException rtle = ex as ReflectionTypeLoadException;
								Exception[] exs = rtle.LoaderExceptions;
								string exMsg = "";
								foreach (Exception exception in exs)
								{
									exMsg += exception.ToString() + "\n";
								}
								ClsGlobal.ShowError("Loading Plugins", exMsg, ex.ToString());

								continue;
							}

							if (pluginType != null)
							{
								try
								{
									// Every matching type is created once, even for per-port
									// tests, because IsForSingleComPort is read from an instance.
									// For per-port tests this instance is then discarded and only
									// its Type is kept.
									TestPluginControl plugin = (TestPluginControl) Activator.CreateInstance(pluginType);

									// A full group skips the plugin without any message, so a 26th
									// plugin of either kind is silently ignored.
									if (plugin.IsForSingleComPort && ndx == size)
                                    {
										continue;
									}
									else if (!plugin.IsForSingleComPort && ndx2 == size)
                                    {
										continue;
									}
									
									if (!plugin.IsForSingleComPort)
									{
										// General tests are live controls, so they are wired to
										// the form's start, status and completion handlers before
										// being placed in their own tab inside a filling GroupBox
										// and scrolling Panel.
										plugin.StartTestEvent += new PluginStartTestHandler(Test_PluginRequestStartTest);
										plugin.StatusEvent += new PluginStatusHandler(Test_PluginStatus);
										plugin.TestCompleteEvent += new PluginTestCompleteHandler(Test_PluginTestComplete);

										plugin.Dock = DockStyle.Fill;

										// Add tab
										TabPage tb = new TabPage(plugin.ToString());
										GroupBox gb = new GroupBox { Text = "", Dock = DockStyle.Fill };
										Panel panel = new Panel { AutoScroll = true, Dock = DockStyle.Fill };
										panel.Controls.Add(plugin);
										gb.Controls.Add(panel);
										tb.Controls.Add(gb);
										this.tabControlGeneralTests.TabPages.Add(tb);
										plugins[ndx2++] = plugin;
									}
									else
									{
                                        // Per-port tests are stored as types so that a fresh
                                        // instance can be made for each port.
                                        pluginTypes[ndx++] = pluginType;

									}
								}
								catch (Exception ex)
                                {
									ClsGlobal.ShowError("Loading Plugins", "Could not create the plugin in " + filePath + "\n" + ex.Message, ex.ToString());
								}
                            }
						}
                    }
                    catch (Exception e)
                    {
						ClsGlobal.ShowError("Loading Plugins", "An error occurred loading " + filePath + "\n" + e.Message, e.ToString());
					}
				}
			}
			catch (Exception e)
			{
				ClsGlobal.ShowError("An error occurred processing test DLLs\n", e);
			}

            // When a group found nothing, its field is not assigned here. SetGroupMode and
            // SetComPortMode treat a null array as no tests of that kind and hide the matching
            // tab.
            if (ndx > 0)
            {
                m_comPortTestTypes = new Type[ndx];
                for (int i = 0; i < ndx; i++)
                    m_comPortTestTypes[i] = pluginTypes[i];
            }

			if (ndx2 > 0)
			{
				m_generalTests = new TestPluginControl[ndx2];
				for (int i = 0; i < ndx2; i++)
					m_generalTests[i] = plugins[i];
			}
		}

		/// <summary>
		/// Runs the same checks as SetModified in the same order, but without side effects.
		/// Messages appear only when displayMsg is true, so callers can test silently.
		/// </summary>
		public bool CanModify(ComPort comPort, bool displayMsg)
		{
			if (!m_isAdmin)
			{
				if (displayMsg)
					MessageBox.Show("Must have administrative privileges to modify.");
				return false;
			}

			if (m_testInProgress)
			{
				if (displayMsg)
					MessageBox.Show("Editing Disabled!\nThere is a test in progress.");

				return false;
			}

			if (comPort.PortStatus.networkStatus == CprNetworkStatusEnum.Connected ||
				comPort.PortStatus.comStatus == CprPortStatusEnum.Open)
			{
				if (displayMsg)
					MessageBox.Show("Editing Disabled for This Com Port!\nThe Com Port is currently open and/or connected.");
				return false;
			}

			return true;
		}

		/// <summary>
		/// Always shows a message on refusal. On success it sets Modified, enables cancel-all-edits
		/// and refreshes the port view, then paints the port's tree node and its group parent in
		/// ComPort.ModifiedColor.
		/// </summary>
		public bool SetModified(ComPort comPort)
		{
            try
            {
                if (!m_isAdmin)
                {
                    MessageBox.Show("Must have administrative privileges to modify.");
                    return false;
                }

                if (m_testInProgress)
                {
                    MessageBox.Show("Editing Disabled!\nThere is a test in progress.");
                    return false;
                }

                if (comPort.PortStatus.networkStatus == CprNetworkStatusEnum.Connected ||
                    comPort.PortStatus.comStatus == CprPortStatusEnum.Open)
                {
                    MessageBox.Show("Editing Disabled for This Com Port!\nThe Com Port is currently open.");
                    return false;
                }

                // The selection is read before SetComPortMode runs, and it is used only if it is a
                // ComPortNode; otherwise the node is looked up by the port's display text.
                TreeNode tn = treeViewControl1.SelectedNode;

                Modified = true;
                this.cancelAllEditsToolStripMenuItem1.Enabled = true;

                SetComPortMode(comPort);

                // The parent is recoloured as well, so a collapsed group still shows that one of
                // its ports has pending edits.
                if (tn != null && tn.Tag is ComPortNode)
                {
                    tn.ForeColor = ComPort.ModifiedColor;
                    tn.Parent.ForeColor = ComPort.ModifiedColor;
                }
                else if (comPort != null)
                {
                    TreeNode tn2 = treeViewControl1.FindComTreeNode(comPort.ToString(), false);
                    if (tn2 != null)
                    {
                        tn2.ForeColor = ComPort.ModifiedColor;
                        tn2.Parent.ForeColor = ComPort.ModifiedColor;
                        treeViewControl1.Refresh();
                    }
                }

                // The list-view row is recoloured only when exactly one row is selected, since
                // that row is taken to be this port.
                if (this.tlvComPorts.Visible && this.tlvComPorts.SelectedItems.Count == 1)
                {
                    tlvComPorts.SelectedItems[0].ForeColor = ComPort.ModifiedColor;
                    this.tlvComPorts.Refresh();
                }
            }
            catch (Exception e)
            {
                // An exception after the checks is only written to the console, and the method
                // still returns true.
                Console.WriteLine("Exception in SetModified: " + e.Message);
            }

			return true;
		}

		/// <summary>
		/// Counterpart of the Modified-setting paths above, keeping the cancel-all-edits item in
		/// step with the flag.
		/// </summary>
		private void ClearModified()
		{
			Modified = false;
			this.cancelAllEditsToolStripMenuItem1.Enabled = false;
		}

		//
		// Check to see if we are removing a service bind to the
		// selected com port.
		//
		private void CheckForRemovals(TextBox []txtAddrs, TextBox []txtPorts)
		{
			// Works on the port shown in the config control. Any exception, including one raised
			// when no port is selected, is ignored.
			try
            {
				ComPort comPort = this.configControl1.ComPort;
				comPort.CheckForRemovals(txtAddrs, txtPorts);
			}
			catch
            {

			}
		}

		/// <summary>
		/// Index rules: within range updates that service, one past the end appends a new IP
		/// Device, and anything further throws. With Services.Count 2, ndx 1 updates Services[1],
		/// ndx 2 appends and ndx 3 throws. Nothing happens when no port is selected.
		/// </summary>
		private void SetServiceIpAddr(int ndx, string ipAddrStr)
		{
			ComPort comPort = this.configControl1.ComPort;

			if (comPort != null)
			{
				if (ndx + 1 > comPort.Services.Count)
				{
					if (ndx == comPort.Services.Count )
					{
            			Device dev =  new Device("IP", ipAddrStr);

        	            comPort.AddService(dev);
					}
					else
					{
						throw(new Exception($"Service Index {ndx} is out of Range. Current Count is {comPort.Services.Count}"));
					}
				}
				else
				{
					comPort.Services[ndx].IPAddrString = ipAddrStr;
				}
			}
		}


		/// <summary>
		/// Sets up the tabs for a group selection. The port Settings and per-port Tests tabs are
		/// removed, General Tests is shown only when nothing is modified and general plugins
		/// loaded, and Com Ports is put first and selected.
		/// </summary>
		public void SetGroupMode()
		{
			bool hasComTabs = false;
			bool hasSettingsTabs = false;
			bool hasGeneralTestTabs = false;
			bool hasComTestTabs = false;

			foreach (TabPage tp in tabControl1.TabPages)
			{
				if (tp == tabPageSettings)
					hasSettingsTabs = true;
				else if (tp == this.tabPageComPorts)
					hasComTabs = true;
				else if (tp == this.tabPageGeneralTests)
					hasGeneralTestTabs = true;
				else if (tp == this.tabPageComTests)
					hasComTestTabs = true;
			}

			if (hasSettingsTabs == true)
				tabControl1.TabPages.Remove(tabPageSettings);
			if (hasComTestTabs == true)
				tabControl1.TabPages.Remove(tabPageComTests);
			if (hasGeneralTestTabs == true)
			{
				// Pending edits hide the general tests, which run against saved settings rather
				// than unsaved changes.
				if (Modified == true || m_generalTests == null)
					tabControl1.TabPages.Remove(tabPageGeneralTests);
			}
			else if (Modified == false && m_generalTests != null)
			{
				tabControl1.TabPages.Add(tabPageGeneralTests);
			}

			// Inserting at index 0 and selecting it makes the Com Ports page the visible tab after
			// switching from a port view.
			if (hasComTabs == false)
			{
				tabControl1.TabPages.Insert(0, tabPageComPorts);
				tabControl1.SelectedTab = tabPageComPorts;
			}
		}

        /// <summary>
        /// Mirror of SetGroupMode for one port. It refreshes the port's live status, sets the close
        /// and disconnect menu items, removes the group tabs, decides whether the port's Tests tab
        /// shows, and puts Settings first and selected.
        /// </summary>
        public void SetComPortMode(ComPort comPort)
        {
            CprPortStatus cprPortStatus = comPort.PortStatus;
            
            bool hasComTabs = false;
            bool hasSettingsTabs = false;
            bool hasGeneralTestTabs = false;
            bool hasComTestTabs = false;

            // Ports that are not yet saved keep their local PortStatus. Others are re-queried
            // through g_cprIf, and the result is stored back on the port so later checks see it.
            if ( comPort.IsNew == false )
            {
                cprPortStatus = ClsGlobal.g_cprIf._GetPortStatus(comPort.PortNumber);
                comPort.PortStatus = cprPortStatus;
            }

            if ( cprPortStatus.comStatus == CprPortStatusEnum.Open)
            {
                this.disconnectToolStripMenuItem.Visible = true;
                this.closeComPortToolStripMenuItem.Enabled = true;
                closeComPortToolStripMenuItem.Tag = comPort;
            }

            // The Visible set for an open port above is overridden here, so Disconnect ends up
            // visible only when the network side is connected, and it carries the port in its Tag.
            if (comPort.PortStatus.networkStatus == CprNetworkStatusEnum.Connected)
            {
                disconnectToolStripMenuItem.Visible = true;
                disconnectToolStripMenuItem.Enabled = true;
                disconnectToolStripMenuItem.Tag = comPort;
            }
            else
            {
                disconnectToolStripMenuItem.Visible = false;
            }
            foreach (TabPage tp in tabControl1.TabPages)
            {
                if (tp == tabPageSettings)
                    hasSettingsTabs = true;
                else if (tp == tabPageComPorts)
                    hasComTabs = true;
                else if (tp == tabPageGeneralTests)
                    hasGeneralTestTabs = true;
                else if (tp == tabPageComTests)
                    hasComTestTabs = true;
            }

            if (hasComTabs == true)
                tabControl1.TabPages.Remove(tabPageComPorts);
            if (hasGeneralTestTabs == true)
                tabControl1.TabPages.Remove(tabPageGeneralTests);
            // The per-port Tests tab needs a CPR port with no pending edits and at least one
            // loaded per-port test type. Its title is BaseName plus " Tests", and it is refreshed
            // even when the tab is already present.
            if (hasComTestTabs == true)
            {
                if (comPort.IsCprComPort == false || comPort.Modified == true || m_comPortTestTypes == null)
                    tabControl1.TabPages.Remove(tabPageComTests);
                else
                    tabPageComTests.Text = comPort.BaseName + " Tests";
            }
            else if (comPort.IsCprComPort == true && comPort.Modified == false && m_comPortTestTypes != null)
            {
                tabPageComTests.Text = comPort.BaseName + " Tests";
                tabControl1.TabPages.Add(tabPageComTests);
            }

            if (hasSettingsTabs == false)
            {
                tabControl1.TabPages.Insert(0, tabPageSettings);
                tabControl1.SelectedTab = tabPageSettings;
            }
        }

		private void SetServicePort(int ndx, int tcpPort)
		{
			ComPort comPort = this.configControl1.ComPort;

			if (comPort != null)
			{
				if (ndx+1 > comPort.Services.Count)
				{
					if (ndx == comPort.Services.Count )
					{
            			Device dev =  new Device("IP", "0.0.0.0", tcpPort);

        	            comPort.AddService(dev);
					}
					else
					{
						throw(new Exception($"Service Index is out of Range"));
					}
				}
				else
				{
					comPort.Services[ndx].IPPort = tcpPort;
				}
			}
		}

		/// <summary>
		/// Undoes the on-screen modified marking for a port whose edits were dropped, after the
		/// same three checks as SetModified. It returns true even when the port's tree node is not
		/// found, and in that case changes nothing.
		/// </summary>
		private bool ResetComPort(ComPort comPort)
		{
			if (!m_isAdmin)
			{
				MessageBox.Show("Must have administrative privileges to modify.");
				return false;
			}

			if (m_testInProgress)
			{
				MessageBox.Show("Resetting Disabled!\nThere is a test in progress.");
				return false;
			}

			if (comPort.PortStatus.networkStatus == CprNetworkStatusEnum.Connected ||
				comPort.PortStatus.comStatus == CprPortStatusEnum.Open)
			{
				MessageBox.Show("Resetting Disabled for This Com Port!\nThe Com Port is currently open.");
				return false;
			}
            
			TreeNode tn = treeViewControl1.FindComTreeNode(comPort.ToString(), false);

			bool foundOne = false;
			if (tn != null)
            {
                Color targNodeClr;

                // A port that is still modified keeps the modified colour on its node and group,
                // and the form stays Modified.
                if (comPort.Modified == true)
                {
                    tn.ForeColor = ComPort.ModifiedColor;
                    targNodeClr = ComPort.ModifiedColor;
                    foundOne = true;
                }
                else
                {
                    tn.ForeColor = SystemColors.WindowText;
                    targNodeClr = SystemColors.WindowText;
                    
                    // The group keeps the modified colour if any sibling is still marked. The
                    // port's own node was just set to WindowText, so it does not count. Example:
                    // with ports 3 and 4 in one group and only 4 still modified, resetting 3
                    // leaves the group coloured and Modified true.
                    foreach (TreeNode tn2 in tn.Parent.Nodes)
                    {
                        if (tn2.ForeColor == ComPort.ModifiedColor)
                        {
                            targNodeClr = ComPort.ModifiedColor;
                            foundOne = true;
                        }
                    }

                    // If no sibling is marked, other groups are checked only for the form-level
                    // flag. A modified port elsewhere keeps Modified true while this group's
                    // colour returns to WindowText.
                    if (foundOne == false)
                    {
                        foreach (ComPort cp in m_comPorts)
                        {
                            if (cp.Modified == true)
                            {
                                foundOne = true;
                                break;
                            }
                        }
                    }
                }

				// SetComPortMode runs after Modified is updated, so the Tests tab can reappear
				// once the port has no pending edits. The node text is reset to the port's current
				// display string.
				Modified = foundOne;
				this.cancelAllEditsToolStripMenuItem1.Enabled = foundOne;
				SetComPortMode(comPort);
				tn.Parent.ForeColor = targNodeClr;
				tn.Text = comPort.ToString();
				treeViewControl1.Refresh();
			}

            return true;
		}

		/// <summary>
		/// Used around long operations such as saving and rebuilding the tree. EnableAllControls
		/// turns back on exactly the same six controls.
		/// </summary>
		public void DisableAllControls()
		{
			tabControl1.Enabled = false;
			menuStrip1.Enabled = false;
			treeViewControl1.Enabled = false;
			tlvComPorts.Enabled = false;
			tlvDevices.Enabled = false;
			tsMain.Enabled = false;
		}

		public void EnableAllControls()
		{
			tabControl1.Enabled = true;
			menuStrip1.Enabled = true;
			treeViewControl1.Enabled = true;
			tlvComPorts.Enabled = true;
			tlvDevices.Enabled = true;
			tsMain.Enabled = true;
		}

		public void DisableTestingControls()
		{
			toolStripButtonComPort.Enabled = false;
			toolStripButtonRefresh.Enabled = false;
			toolStripButtonSearch.Enabled = false;

			this.openComPortConfigToolStripMenuItem.Enabled = false;
			this.saveComPortConfigToolStripMenuItem.Enabled = false;
			this.comPortToolStripMenuItem.Enabled = false;
			this.deviceToolStripMenuItem.Enabled = false;
			this.resetApplicationDefaultsToolStripMenuItem.Enabled = false;
		}

		/// <summary>
		/// Administrator-only actions (adding or removing com ports and opening or saving configs)
		/// come back enabled only when m_isAdmin is set; the rest are always re-enabled.
		/// </summary>
		public void EnableTestingControls()
		{
			toolStripButtonComPort.Enabled = this.m_isAdmin;
			toolStripButtonRefresh.Enabled = true;
			toolStripButtonSearch.Enabled = true;

			this.openComPortConfigToolStripMenuItem.Enabled = m_isAdmin;
			this.saveComPortConfigToolStripMenuItem.Enabled = m_isAdmin;
			this.comPortToolStripMenuItem.Enabled = true;
			this.deviceToolStripMenuItem.Enabled = true;
			this.resetApplicationDefaultsToolStripMenuItem.Enabled = true;
		}

		public void
		OnProgress(object obj, ProgressEventArgs e)
		{
			m_step = e.Step;
			// Maximum is set before Value because ProgressBar throws if Value goes above the
			// current Maximum. Lowering Maximum first pulls Value down instead, so ClearProgress's
			// (0, 0) works from any state.
			progressBar.ProgressBar.Maximum = e.Max;
			progressBar.ProgressBar.Value = e.Step;
			progressBar.ProgressBar.BringToFront();
			progressBar.ProgressBar.Update();
		}

		public void
		Progress(int step, int max)
		{
			OnProgress(this, new ProgressEventArgs(step, max));
		}

		/// <summary>
		/// Resets the bar to Maximum 0 and Value 0, and sets m_step to 0.
		/// </summary>
		public void ClearProgress()
		{
			OnProgress(this, new ProgressEventArgs(0, 0));
		}

		/// <summary>
		/// Returns false only when refused or cancelled. It returns true when the user answers No,
		/// when nothing needed saving, after a caught error and after a background save starts; in
		/// that last case polling stays off and controls stay disabled.
		/// </summary>
		public bool SaveSettings()
		{
			if (!m_isAdmin)
			{
				MessageBox.Show("Must have administrative privileges to modify.");
			    return false;
			}

			if (m_testInProgress)
			{
				MessageBox.Show("Save Settings is Disabled!\nThere is a test in progress.");
				return false;
			}

            // For Listen Mode 0 ports, the service editor's values are committed before the
            // confirmation, so the checks below see the latest edits.
            if ( this.configControl1 != null && this.configControl1.ComPort != null &&
                 this.configControl1.ComPort.ListenMode == 0)
            {
                this.configControl1.ServiceControl.CommitPorts();
            }

            // The default button is No (Button2), so pressing Enter does not save.
            DialogResult dlgRslt = MessageBox.Show(this, "Are you sure you want to save?",
                "Save Settings", MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                MessageBoxDefaultButton.Button2);

			if (dlgRslt == DialogResult.Yes)
			{
				Cursor curs = Cursor;
				Cursor = Cursors.WaitCursor;
				Status = "Saving Settings...";
				ComPortList delComs = new ComPortList();

				m_isGroupNode = false;
				m_selText = "";
				// The selected node's text and whether it is a group are recorded in fields before
				// saving.
				if (this.treeViewControl1.treeView1.SelectedNode != null)
				{
					m_selText = this.treeViewControl1.treeView1.SelectedNode.Text;
					m_isGroupNode =  (this.treeViewControl1.treeView1.SelectedNode.Tag is ComGroupNode);
				}

				ClsGlobal.g_cprIf.CprFwIsExcludePortInList(43283u, 
							CprNetFwIpProtocol.UDP);

				m_cpModList = new ComPortList();
				m_cpNewList = new ComPortList();

				try
				{
					// Stop the monitoring of the com ports before we save
					m_quitComStatus = true;
					// Status polling is stopped before any check. Every early-return path below
					// must turn it back on (m_quitComStatus false, timer on).
					this.timer_Status.Enabled = false;
					ClsGlobal.g_cprIf._CancelComStatus();

					foreach (ComPort comPort in m_comPorts)
					{
						bool zeroSrvcPort = false;
						bool zeroSrvcAddr = false;
						int j = 0;
						for (j = 0; j < comPort.NumServices; j++)
						{
							if (comPort.Services[j].IPPort == 0)
							{
								zeroSrvcPort = true;
							}
							if (comPort.Services[j].IPAddrString == "0.0.0.0")
							{
								zeroSrvcAddr = true;
							}
						}

						// These checks apply only to ports that are modified and kept. Ports
						// marked for removal skip the open, zero-port and zero-address checks
						// here.
						if (!comPort.NeedsRemoving && comPort.Modified)
						{
							// If the com port has modification and we are connected, disable save
							if ( comPort.PortStatus.networkStatus == CprNetworkStatusEnum.Connected ||
								comPort.PortStatus.comStatus == CprPortStatusEnum.Open)
							{
								MessageBox.Show($"Com Port {comPort.PortNumber} is currently open.\nPlease close it before saving.");
								m_quitComStatus = false;
								this.timer_Status.Enabled = true;
								Error.Message(ErrorLevel.Severe, @"The Save Settings operation has been cancelled!", 
											  new StatusTextHandler(StatusTextHandler), 
											  new ToolTipTextHandler(ToolTipTextHandler), false);
								this.Cursor = curs;
								EnableAllControls();
								return false;
							}
						}

						if (!comPort.NeedsRemoving && comPort.Modified)
						{
							if (comPort.ListenMode > 0)
							{
								// NumServices is tested first so that Services[0] is never read on
								// an empty list. In listen mode only the first service's port must
								// be non-zero.
								if (comPort.NumServices == 0 || comPort.Services[0].IPPort == 0)
								{
									MessageBox.Show($"Com Port {comPort.PortNumber} has a Listen Mode TCP Port of 0.\nPlease change this before saving.");
									m_quitComStatus = false;
									this.timer_Status.Enabled = true;
									Error.Message(ErrorLevel.Severe, @"The Save Settings operation has been cancelled!", 
												  new StatusTextHandler(StatusTextHandler), 
												  new ToolTipTextHandler(ToolTipTextHandler), false);
									this.Cursor = curs;
									EnableAllControls();
									return false;
								}
							}
							else if (comPort.ListenMode == 0)
							{
								if (zeroSrvcAddr)
								{
									MessageBox.Show($"Com Port {comPort.PortNumber} has a an IP Address of 0.0.0.0.\nPlease change this before saving.");
									m_quitComStatus = false;
									this.timer_Status.Enabled = true;
									Error.Message(ErrorLevel.Severe, @"The Save Settings operation has been cancelled!", 
												  new StatusTextHandler(StatusTextHandler), 
												  new ToolTipTextHandler(ToolTipTextHandler), false);
									this.Cursor = curs;
									EnableAllControls();
									return false;
								}
							}
						}

						// For Listen Mode 0, a zero port on any service cancels the save. Example:
						// services with ports 4001 and 0 cancel the save even though the first is
						// valid.
						if (!comPort.NeedsRemoving && comPort.Modified && comPort.ListenMode == 0 )
						{
							if (zeroSrvcPort)
							{
								MessageBox.Show($"Com Port {comPort.PortNumber} has a a TCP Port of 0\nPlease change this before saving.");
								m_quitComStatus = false;
								this.timer_Status.Enabled = true;
								Error.Message(ErrorLevel.Severe, @"The Save Settings operation has been cancelled!", 
											  new StatusTextHandler(StatusTextHandler), 
											  new ToolTipTextHandler(ToolTipTextHandler), false);
								this.Cursor = curs;
								EnableAllControls();
								return false;
							}
						}

						// Ports that are new or modified are queued in m_cpModList, and those also
						// marked for removal are listed in delComs. Ports that are neither are
						// left out of the save.
						if (comPort.IsNew)
						{
							if (comPort.ComStatus == CprPortStatusEnum.Open)
							{	
								PromptOpened(comPort.PortNumber);
								m_quitComStatus = false;
								this.timer_Status.Enabled = true;
								this.Cursor = curs;
								EnableAllControls();
								Status = "Save cancelled due to opened Com Port(s).";
								return false;
							}

							if (comPort.NeedsRemoving == true)
								delComs.Add(comPort);

							m_cpModList.Add(comPort);
						}
						else if (comPort.Modified)
						{
							if (comPort.ComStatus == CprPortStatusEnum.Open)
							{
								PromptOpened(comPort.PortNumber);
								m_quitComStatus = false;
								this.timer_Status.Enabled = true;
								this.Cursor = curs;
								EnableAllControls();
								Status = "Save cancelled due to opened Com Port(s).";
								return false;
							}

							if (comPort.NeedsRemoving == true)
								delComs.Add(comPort);

							m_cpModList.Add(comPort);
						}
					}

					// Removal is done after the loop because removing from m_comPorts inside its
					// own foreach would throw. This also leaves the list unchanged when a check
					// above cancels partway through.
					foreach (ComPort cp in delComs)
					{
						m_comPorts.Remove(cp);
					}

					if (m_cpModList.Count > 0 || m_cpNewList.Count > 0)
					{
						DisableAllControls();

						if (m_cpModList.Count > 0)
						{
							// A new port is moved to the front, so the first status line reads
							// "Adding ..." when there is one.
							BringOneAddToTop(m_cpModList);
							ModComPortStatus(m_cpModList[0]);
						}
						else
						{
							ModComPortStatus(m_cpNewList[0]);
						}
						// m_endProgress is cleared before the progress worker starts. The save
						// worker receives the saved cursor and 0 in an object array.
						this.m_endProgress = false;
						this.bgWrkr_Progress.RunWorkerAsync();
						this.bgWrkr_SaveSettings.RunWorkerAsync(new object[] { curs, 0 });
					}
					else
					{
						Status = "No com ports to be saved.";
						m_quitComStatus = false;
						this.timer_Status.Enabled = true;
						Cursor = curs;
						EnableAllControls();
					}
				}
				catch (Exception ex)
				{
					// Re-enable com port status
					m_quitComStatus = false;
					this.timer_Status.Enabled = true;
					Error.Message(ErrorLevel.Severe, @"Error saving settings!", 
								  new StatusTextHandler(StatusTextHandler), 
								  new ToolTipTextHandler(ToolTipTextHandler), true, ex);
					Cursor = curs;
					EnableAllControls();
				}
			}

			// Early cancels return before this line, so tests are marked for refresh only on the
			// paths that reach it.
			this.m_needToRefreshTests = true;
			return true;
		}

		/// <summary>
		/// Moves the first new port to index 0 and keeps the order of the rest. Example: [A, B,
		/// newC, newD] becomes [newC, A, B, newD]. There is no change when the first new port is
		/// already at 0 or when there is none (newNdx -1).
		/// </summary>
		private void BringOneAddToTop(ComPortList cpList)
		{
			int newNdx = -1;

			for (int i = 0; i < cpList.Count; i++)
			{
				if (cpList[i].IsNew == true)
				{
					newNdx = i;
					break;
				}
			}

			if (newNdx > 0)
			{
				ComPort cp = cpList[newNdx];
				cpList.RemoveAt(newNdx);
				cpList.Insert(0, cp);
			}
		}

		/// <summary>
		/// IsNew takes precedence, so a new port that is also marked for removal reads "Adding com
		/// port N".
		/// </summary>
		private void ModComPortStatus(ComPort comPort)
		{
			string txt;

			if (comPort.IsNew == true)
				txt = "Adding";
			else if (comPort.NeedsRemoving == true)
				txt = "Removing";
			else
				txt = "Saving Settings for";

			Status = txt + (" com port " + comPort.PortNumber);
		}

		private	bool CheckForValidComPorts(ComPortList comPorts)
		{
			return true;

		}

		private void exitToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void tabControl1_Selected(object sender, TabControlEventArgs e)
		{
		}

		/// <summary>
		/// Builds a nine-column row with image index 0: address, port count, port number, product,
		/// id, hardware, interface, device name and port name.
		/// </summary>
		private TreeListViewItem 
		CreateTreeListViewItem(string ipAddress, string numPorts, 
				string portNum, string product, string id,
				string hw, string iface, string deviceName, string portName)
		{
			TreeListViewItem tlvi = new TreeListViewItem(ipAddress, 0);
			tlvi.SubItems.Add(numPorts);
            tlvi.SubItems.Add(portNum);
			tlvi.SubItems.Add(product);
			tlvi.SubItems.Add(id);
			tlvi.SubItems.Add(hw);
			tlvi.SubItems.Add(iface);
			tlvi.SubItems.Add(deviceName);
			tlvi.SubItems.Add(portName);
			return tlvi;
		}

		/// <summary>
		/// Keeps the same nine columns as CreateTreeListViewItem so that port number and port name
		/// stay in their columns; the other columns are blank and image index 1 is used.
		/// </summary>
		private TreeListViewItem
		CreateTcpTreeListViewItem(string portStr, string portNum, string portName)
		{
			TreeListViewItem tlvi = new TreeListViewItem(portStr, 1);
			tlvi.SubItems.Add("");
            tlvi.SubItems.Add(portNum);
			tlvi.SubItems.Add("");
			tlvi.SubItems.Add("");
			tlvi.SubItems.Add("");
			tlvi.SubItems.Add("");
			tlvi.SubItems.Add("");
			tlvi.SubItems.Add(portName);
			return tlvi;
		}

		private void toolStripButtonComPort_Click(object sender, System.EventArgs e)
		{
			AddRemoveComPorts();
		}

		/// <summary>
		/// Same administrator and running-test refusals as the other edit paths. The tree is
		/// rebuilt only when the dialog returns OK.
		/// </summary>
		private void AddRemoveComPorts()
		{
			if (!m_isAdmin)
			{
				MessageBox.Show("Must have administrative privileges to modify.");
				return;
			}

			if (m_testInProgress)
			{
				MessageBox.Show("Add and Remove Com Ports is Disabled!\nThere is a test in progress.");
				return;
			}
			
			FormComPorts formComPorts = new FormComPorts(m_comPorts);

			DialogResult ret = formComPorts.ShowDialog();

			if (ret == DialogResult.OK)
				UpdateComPortTree(formComPorts.CheckBoxes);
		}

		/// <summary>
		/// Rebuilds m_comPorts from the dialog's checkboxes in order, with Modified recomputed from
		/// scratch. The prior selection is restored by text and group flag, and cursor, progress
		/// and controls are restored in finally even after an error.
		/// </summary>
		private void UpdateComPortTree(CheckBox[] chkBoxes)
		{
            Cursor curs = Cursor;

			try
			{
				Cursor = Cursors.WaitCursor; 
				Status = "Updating Com Port Tree...";
				DisableAllControls();
				// ndx is the checkbox's 1-based position. It drives the progress bar and is the
				// port number given to newly added ports.
				int ndx = 1;
				bool isGroup = false;
				string node = "";
				if (this.treeViewControl1.treeView1.SelectedNode != null)
				{
					node = this.treeViewControl1.treeView1.SelectedNode.Text;
					isGroup = (this.treeViewControl1.treeView1.SelectedNode.Tag is ComGroupNode);
				}
				m_comPorts.Clear();
				Modified = false;
				this.cancelAllEditsToolStripMenuItem1.Enabled = false;
            
				foreach (CheckBox chk in chkBoxes)
				{
					Progress(ndx, chkBoxes.Length);
					ComPort comPort = chk.Tag as ComPort;

					if (chk.Checked)
					{
						// A checked box without a ComPort in its Tag becomes a new port. For the
						// third box this is new ComPort(3, options.DefaultComPort), flagged IsNew,
						// which sets Modified.
						if (comPort == null)
						{
							Status = $"Com Port {ndx} - Adding";

							comPort = new ComPort(ndx, options.DefaultComPort ); 
						    comPort.IsNew = true;
							Modified = true;
							this.cancelAllEditsToolStripMenuItem1.Enabled = true;
						}
						else if (comPort.IsNew || comPort.Modified)
						{
							Modified = true;
							this.cancelAllEditsToolStripMenuItem1.Enabled = true;
						}
						m_comPorts.Add(comPort);
					}
					else
					{
						if (comPort != null)
						{
							// An unchecked port that exists is kept in the list but marked
							// NeedsRemoving and Modified so that SaveSettings can remove it. An
							// unchecked port that was never saved is dropped outright.
							if (!comPort.IsNew)
							{
								Status = $"Com Port {ndx} - Marking for deletion";
								comPort.NeedsRemoving = true;
								comPort.Modified = true;
								this.cancelAllEditsToolStripMenuItem1.Enabled = true;

								Modified = true;
								m_comPorts.Add(comPort);
							}
						}
					}
					ndx++;
				}
            
				{
					treeViewControl1.AddComPorts(m_comPorts);
					TreeNode selTn = treeViewControl1.FindComTreeNode(node, isGroup);
					if (selTn != null)
						treeViewControl1.treeView1.SelectedNode = selTn;
	            
					Status = "Complete!";
				}
			}
			catch
			{
				Status = "An Error Occurred!";
			}
			finally
			{
				Progress(0, 0);
				Cursor = curs;
				EnableAllControls();
			}
		}

		/// <summary>
		/// Toggles the form-level flag and keeps cancel-all-edits enabled exactly when Modified is
		/// true.
		/// </summary>
		private void toolStripButtonRemove_Click(object sender, System.EventArgs e)
		{
			Modified = !Modified;
			this.cancelAllEditsToolStripMenuItem1.Enabled = Modified;
		}
	}
}
