/*
 * Edits the settings of one ComPort through a WinForms panel: PopulateConfig copies the port's
 * values into the controls, and the change handlers write edited values back to the port. Writes
 * are gated twice. Populated is false while PopulateConfig fills the controls, so the events that
 * filling raises do nothing. Each write also needs the host to accept it through ModifyEvent,
 * which is what marks the port modified. Reset and cancel change the port, tell the host through
 * ResetEvent and call PopulateConfig again; AES and RFC2217 are kept mutually exclusive, as are
 * buffered writes and wait-on-write, and several buttons add or remove firewall exclusions through
 * ClsGlobal.g_cprIf.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Lormerio.CprLib
{
	public partial class ConfigControl : UserControl
	{
		#region Private Variables

		/// <summary>
		/// Extra device passed to PopulateConfig. When the port is not in listen mode, its address
		/// is shown in the row after the port's own services.
		/// </summary>
		private Device m_newDevice;
		/// <summary>
		/// Port being edited, set by PopulateConfig; the change handlers skip their write while it
		/// is null.
		/// </summary>
		private ComPort m_comPort;
		/// <summary>
		/// Template that btnResetToDefaults_Click copies over the edited port.
		/// </summary>
		private ComPort m_defaultComPort;
		public bool m_populated;
		/// <summary>
		/// Group text color captured at construction and used as the unmodified color whenever
		/// edits are reset or cancelled, or an unmodified port is shown.
		/// </summary>
		private System.Drawing.Color groupForeColor;
		private System.Drawing.Color m_defaultForeColor;
		/// <summary>
		/// Kept so reset and cancel can call PopulateConfig again with the same device properties.
		/// </summary>
		private CprDeviceProps m_devProps;
		/// <summary>
		/// Listen-port text is stashed here when listen mode is unchecked and restored once when it
		/// is checked again; PopulateConfig clears the flag, so a stash is dropped when the control
		/// is filled again.
		/// </summary>
		private bool m_listenPortSaved;
		private string m_listenPort_Save;
		/// <summary>
		/// Same stash for the AES key text: filled when AES is unchecked and restored on the next
		/// check.
		/// </summary>
		private bool m_keyBytesSaved;
		private string m_keyBytes_Save;
		/// <summary>
		/// Last firewall state read by PopulateConfig or by the timer.
		/// </summary>
		private bool m_firewallOn;
    
    /// <summary>
    /// Shared with the embedded ServiceControl through the Options property.
    /// </summary>
    private Options m_options;
		#endregion Private Variables

		#region Public Variables

		/// <summary>
		/// Hides the transmit-complete combo and its label. Routes the ServiceControl's approval
		/// and modify requests through CanModify and SetModified, so service edits pass the same
		/// host checks as this control's own edits. Populated starts false, so no handler writes
		/// until PopulateConfig has run.
		/// </summary>
		public ConfigControl()
		{		
			InitializeComponent();
			cboTransmitComplete.Visible		 = false;
			label7.Visible = false;
			lblInaccessible.Text = "This is not a Secure CPR Port";
			Populated                        = false;
			serviceControl.CanModifyEvent   += new CanModifyEventHandler(CanModify);
			serviceControl.ModifyEvent      += new ModifyEventHandler(SetModified);

			m_newDevice						 = null;
			m_comPort                        = null;
			m_defaultComPort                 = null;

			groupForeColor					 = grpConfig.ForeColor;
			m_defaultForeColor               = grpConfig.ForeColor;

			m_listenPortSaved				 = false;
		}

    
    public Options Options
    {
      get
      {
        return m_options;
      }

      // Setting it also hands the same Options to the ServiceControl.
      set
      {
        m_options = value;
        serviceControl.Options = value;
      }
    }
		public ComPort DefaultComPort
		{
			get
			{
				return m_defaultComPort;
			}

			set
			{
				m_defaultComPort = value;
			}
		}

		/// <summary>
		/// Read-only; only PopulateConfig changes which port is being edited.
		/// </summary>
		public ComPort ComPort
		{
			get
			{
				return m_comPort;
			}
		}

		public ServiceControl ServiceControl
		{
			get
			{
				return serviceControl;
			}
		}

		#endregion Public Variables

		#region Event Declarations

		/// <summary>
		/// Host hooks. CanModifyEvent and ModifyEvent approve edits, ResetEvent is told about a
		/// reset or cancel, and ProcessControlArrow receives Ctrl+Up and Ctrl+Down.
		/// </summary>
		public event   CanModifyEventHandler   CanModifyEvent;
		public event   ModifyEventHandler      ModifyEvent;
		public event   ResetEventHandler       ResetEvent;
		public event   ProcessControlArrowHandler ProcessControlArrow;

		#endregion Event Declarations

		#region Public Functions

		/// <summary>
		/// Set false while controls are being filled, so change handlers skip writing. The value is
		/// mirrored into ServiceControl so its own handlers follow the same rule.
		/// </summary>
		public bool Populated
		{
			get
			{
				return m_populated;
			}

			set
			{
				m_populated = value;
				this.ServiceControl.Populated = value;
			}
		}

		/// <summary>
		/// Passes a ServiceControl question to the host; with no subscriber the answer is false.
		/// </summary>
		private bool CanModify(ComPort comPort, bool displayMsg)
		{
			bool retVal = false;
			if(CanModifyEvent != null)
				retVal = CanModifyEvent(comPort, displayMsg);
			return retVal;
		}

		/// <summary>
		/// Asks the host through ModifyEvent whether the port may change. Only on true does it
		/// enable Cancel and paint the group and service rows in the modified color. With no
		/// subscriber it returns false, and every handler then leaves the port unchanged.
		/// </summary>
		private bool SetModified(ComPort comPort)
		{
			bool retVal = false;
			if(ModifyEvent != null)
			{
				if(ModifyEvent(comPort))
				{
					btnCancelEdits.Enabled = true;
					grpConfig.ForeColor	   = Lormerio.CprLib.ComPort.ModifiedColor;
					serviceControl.SetModColor(Lormerio.CprLib.ComPort.ModifiedColor);
					retVal = true;
				}
			}
			return retVal;
		}

		/// <summary>
		/// Tells the host the port was reset; returns false when nobody subscribes.
		/// </summary>
		private bool ResetComPort(ComPort comPort)
		{
			bool retVal = false;
			if(ResetEvent != null)
				retVal = ResetEvent(comPort);
			return retVal;
		}
 
		/// <summary>
		/// Fills every control from comPort. Populated is dropped first so the change events raised
		/// here do not write back, and it is raised only at the very end. If any step throws, the
		/// error is shown and Populated stays false, so edits stop reaching the port until a later
		/// call succeeds.
		/// </summary>
		public void PopulateConfig(ComPort comPort, Device newDevice, CprDeviceProps devProps)
		{
			pnlBottom.SuspendLayout();
			try
			{
				Populated = false;
				// A null friendly name marks a device without CPR properties. Its name rows are
				// hidden further down, and the bottom panel is moved up.
				bool noCpr = (devProps.friendlyName == null);
				m_listenPortSaved = false;
				m_keyBytesSaved = false;

				m_comPort = comPort;
			
				m_devProps = devProps;
				if(noCpr)
				{
					// Moves every bottom-panel control up by the same amount so the reset button
					// lands at Y 25. For example, a button at Y 300 gives offset 275, and a
					// control at Y 320 moves to 45.
					int offset = btnResetToDefaults.Location.Y - 25;
					foreach(Control ctrl in pnlBottom.Controls)
					{
						Point ptControlLocation = ctrl.Location;
						ptControlLocation.Offset(0, -offset);
						ctrl.Location = ptControlLocation;
					}
				}

				if(comPort.Modified)
				{
					btnCancelEdits.Enabled = true;
				}
				else
				{
					btnCancelEdits.Enabled = false;
				}

				// More services than the port allows aborts population through the outer catch.
				if (comPort.NumServices > Lormerio.CprLib.ComPort.MaxServices)
					throw new Exception("Max Services Reached");

				// A port number of zero or less leaves the group caption empty.
				if(comPort.PortNumber > 0)
					grpConfig.Text = comPort.ToString();
				else
					grpConfig.Text = "";

				if(comPort.IsCprComPort)
				{

					lblInaccessible.Visible = false;
					lblComStatus.Visible = true;
					lblComStatusLabel.Visible = true;
					lblNetworkStatus.Visible = true;
					lblNetworkStatusLabel.Visible = true;

					// Without CPR properties, the unmodified color is used even for a modified
					// port.
					if(!noCpr && comPort.Modified)
					{
						grpConfig.ForeColor = Lormerio.CprLib.ComPort.ModifiedColor;
						serviceControl.SetModColor(Lormerio.CprLib.ComPort.ModifiedColor);
					}
					else
					{
						grpConfig.ForeColor = groupForeColor;
						serviceControl.SetModColor(groupForeColor);
					}
			
					m_firewallOn = ClsGlobal.g_cprIf.CprFwIsFirewallEnabled();
					String status = (m_firewallOn ? "ON" : "OFF");
					lblFirewall.Text = string.Format("The Firewall is turned {0}", status);

					chkTimeoutReconnect.Checked  = comPort.TimeoutReconnect;
					nudReconnectLimit.Enabled    = chkTimeoutReconnect.Checked;
					lblReconnectLimit.Enabled    = chkTimeoutReconnect.Checked;
			
					chkServerReconnect.Checked	 = comPort.ServerReconnect;
					chkNoNetClose.Checked		 = comPort.NoNetClose;

					chkWaitOnWrite.Checked		 = comPort.WaitOnWrite;
					chkBufferWrites.Checked		 = comPort.BufferWrites;

					chkUseRFC2217.Checked		 = comPort.UseRFC2217;
					cboDtrConnection.Enabled	= chkUseRFC2217.Checked;
					cboTransmitComplete.Enabled = chkUseRFC2217.Checked;
					label2.Enabled = chkUseRFC2217.Checked;
					label7.Enabled = chkUseRFC2217.Checked;

					// An index outside the six DTR items throws, and the last item, index 5, is
					// used instead.
					try
					{
						cboDtrConnection.SelectedIndex = comPort.DtrConnection;
					}
					catch
					{
						cboDtrConnection.SelectedIndex = 5;
					}
					// The transmit-complete choice is always set to its second item, whatever the
					// port holds.
					try
					{
						try
						{
							cboTransmitComplete.SelectedIndex = 1;
						}
						catch
						{
							cboTransmitComplete.SelectedIndex = 0;
						}
					}
					catch
					{

					}

					// NumericUpDown throws when a value lies outside its range, here 1 to
					// 100000000, so an out-of-range timeout falls back to 7.
					try
					{
						nudConnectionTimeout.Value   = comPort.ConnectionTimeout;
					}
					catch
					{
						nudConnectionTimeout.Value = 7;
					}
					try
					{
						// An unusable reconnect limit falls back to 0.
						nudReconnectLimit.Value      = comPort.ReconnectLimit;
					}
					catch
					{
						nudReconnectLimit.Value = 0;
					}

					//*** keepalive timer control settings
					try
					{
						// Out-of-range keepalive values fall back to each box's maximum: 7200000
						// for the time and 30000 for the interval, both with a minimum of 1.
						nudKeepAliveTime.Value		= comPort.KeepAliveTime;
					}
					catch
					{
						nudKeepAliveTime.Value = 7200000;
					}
					try
					{
						nudKeepAliveInterval.Value  = comPort.KeepAliveInterval;
					}
					catch
					{
						nudKeepAliveInterval.Value  = 30000;
					}

					// The enable state follows the port's flag directly because the checkbox
					// handler does not run while Populated is false.
					nudKeepAliveInterval.Enabled = comPort.KeepAliveOnOff;
					nudKeepAliveTime.Enabled	 = comPort.KeepAliveOnOff;
					chkKeepAliveOnOff.Checked		  = comPort.KeepAliveOnOff;
					lblKeepAliveTime.Enabled     = comPort.KeepAliveOnOff;
					lblKeepAliveInterval.Enabled = comPort.KeepAliveOnOff;

					m_newDevice = newDevice;
					// Services are reloaded into the ServiceControl before the listen-mode and
					// address rows are filled.
					serviceControl.Clear();
					serviceControl.SetComPort(comPort);

					int nDevice = 0;

					try
					{
						txtNoAesRFC2217.Visible = true;
						// ListenMode 0 means off. Any other value N selects combo item N - 1, so
						// ListenMode 2 selects item 1. A value past the two items throws, and the
						// catch shows listen mode as off.
						if(comPort.ListenMode == 0)
						{
							cboListenMode.SelectedIndex = 0;
							txtTcpPort.Text = "";
						}
						else
						{
							cboListenMode.SelectedIndex = comPort.ListenMode - 1;
							// In listen mode the port box shows the first service's port; with no
							// services it stays as it was.
							if(comPort.NumServices > 0)
								txtTcpPort.Text		    = comPort.Services[0].IPPort.ToString();

						}

						if(comPort.UseRFC2217)
						{
							if(comPort.Aes)
							{
								MessageBox.Show("This version does not support AES and RFC2217 to be enabled\nat the same time.  When the device server firmware supports\nAES and RFC2217 to both be enabled, then a new version of CPR\nwill become available from Lormerio");
								// The box is set with this port's key while Populated is false, then
								// Populated is raised only around the change to false, so just the
								// AES handler's uncheck runs and writes through to the port, and
								// RFC2217 stays on. Checking AES again brings this port's key back.
								txtKeyBytes.Text = comPort.AesKeyString;
								chkAES.Checked = true;
								Populated = true;
								chkAES.Checked = false;
								Populated = false;
							}
							// With RFC2217 on, the AES group is disabled whether or not AES had to
							// be turned off.
							groupBox6.Enabled = false;
						}
						else
						{
							groupBox6.Enabled = true;
						}
						// AES settings are shown only when RFC2217 is off. A key length of 256
						// maps to item 2, 192 to item 1, and anything else to item 0.
						if(comPort.Aes && !comPort.UseRFC2217)
						{
							chkAES.Checked = true;
							cboKeyLength.Enabled = true;

							txtKeyBytes.Enabled		= true;
							if(comPort.AesKeyLength == 256)
							{
								cboKeyLength.SelectedIndex = 2;
							}
							else if(comPort.AesKeyLength == 192)
							{
								cboKeyLength.SelectedIndex = 1;
							}
							else  // 128 bit
							{
								cboKeyLength.SelectedIndex = 0;
							}
							txtKeyBytes.Text = comPort.AesKeyString;
							if(comPort.UseRFC2217)
							{
								MessageBox.Show("This version does not support AES and RFC2217 to be enabled\nat the same time.  When the device server firmware supports\nAES and RFC2217 to both be enabled, then a new version of CPR\nwill become available from Lormerio");
								Populated = true;
								chkUseRFC2217.Checked = true;
								chkUseRFC2217.Checked = false;
								Populated = false;
							}
							// With AES on, the RFC2217 group is disabled.
							groupBox3.Enabled = false;
						}
						else
						{
							// AES off: the key box is cleared and disabled, and the RFC2217 group
							// is usable again.
							chkAES.Checked = false;
							cboKeyLength.Enabled = false;
							cboKeyLength.SelectedIndex = 0;
							txtKeyBytes.Clear();
							txtKeyBytes.Enabled = false;
							groupBox3.Enabled = true;
						}

						// These four settings share one rule: any nonzero ListenMode counts as
						// listening.
						btnAddFirewall.Enabled		    = ((comPort.ListenMode == 0)?false:true);
						serviceControl.ListenMode       = ((comPort.ListenMode == 0)?false:true);
						chkListenMode.Checked           = ((comPort.ListenMode == 0)?false:true);
						cboListenMode.Enabled		    = chkListenMode.Checked;
						lblTcpPort.Enabled              = chkListenMode.Checked;
						txtTcpPort.Enabled              = chkListenMode.Checked;

						// Outside listen mode, each service fills one address row and one port row
						// in order, and the new device's address then takes the next row.
						if(comPort.ListenMode == 0)
						{
							foreach (Device device in m_comPort.Services)
							{
								serviceControl.IPAddresses[nDevice].Text = ((Device)device).IPAddrString;
								serviceControl.IPPorts[nDevice].Text = ((Device)device).IPPort.ToString();
								nDevice++;
							}
							if(newDevice != null)
							{
								serviceControl.IPAddresses[nDevice].Text = newDevice.IPAddrString;
								nDevice++;
							}
						}
					}
					catch
					{
						// Any failure in the block above leaves listen mode shown as off.
						cboListenMode.SelectedIndex     = 0;
						btnAddFirewall.Enabled			= false;
						serviceControl.ListenMode       = false;
						chkListenMode.Checked           = false;
						cboListenMode.Enabled			= false;
					}

					// Empty port text disables the firewall button. Otherwise the caption shows
					// whether the port is already excluded, and btnAddFirewall_Click reads that
					// caption to choose between add and remove. Text that does not convert to a
					// number falls back to the add caption.
					if(txtTcpPort.Text.Length == 0)
					{
						btnAddFirewall.Text = "Add To Firewall";
						btnAddFirewall.Enabled = false;
					}
					else
					{
						try
						{
							if(ClsGlobal.g_cprIf.CprFwIsExcludePortInList(Convert.ToUInt32(txtTcpPort.Text), CprNetFwIpProtocol.TCP))
								btnAddFirewall.Text = "Remove From Firewall";
							else
								btnAddFirewall.Text = "Add To Firewall";
						}
						catch
						{
							btnAddFirewall.Text = "Add To Firewall";
						}
					}
					pnlBottom.Visible = true;
					lblComStatus.Visible = true;
					lblInaccessible.Visible = false;
				}
				else
				{
					// Non-CPR ports hide the whole settings panel and show only the inaccessible
					// notice.
					grpConfig.ForeColor = groupForeColor;
					serviceControl.SetModColor(groupForeColor);
					pnlBottom.Visible = false;
					lblInaccessible.Visible = true;
					lblComStatus.Visible = false;
					lblComStatusLabel.Visible = false;
					lblNetworkStatus.Visible = false;
					lblNetworkStatusLabel.Visible = false;
				}

				// Status labels are refreshed for both CPR and non-CPR ports.
				UpdateStatus();

				if(noCpr)
				{
					label3.Visible = false;
					label4.Visible = false;
					label5.Visible = false;
					lblFriendlyName.Visible = false;
					lblDeviceName.Visible = false;
					lblServiceName.Visible = false;
				}
				else
				{
					label3.Visible = true;
					label4.Visible = true;
					label5.Visible = true;
					lblFriendlyName.Visible = true;
					lblDeviceName.Visible = true;
					lblServiceName.Visible = true;
		
					lblFriendlyName.Text = devProps.friendlyName;
					lblDeviceName.Text	 = devProps.deviceName;
					lblServiceName.Text  = devProps.service;
				}

				try
				{
					// Same caption-as-state scheme for the fixed UDP receive port; a failing query
					// shows the add caption.
					if(ClsGlobal.g_cprIf.CprFwIsExcludePortInList(43283u, CprNetFwIpProtocol.UDP))
						btnAddRxPort.Text = "Remove Rx Port";
					else
						btnAddRxPort.Text = "Add Rx Port";
				}
				catch
				{
					btnAddRxPort.Text = "Add Rx Port";

				}

				// Reached only when every step above succeeded.
				Populated = true; 
			}
			catch (Exception ex)
			{
				ClsGlobal.ShowError("Error populating settings", ex);
			}
			// Runs after the catch, so layout resumes even when population fails.
			pnlBottom.ResumeLayout();
		}

		/// <summary>
		/// Refreshes the two status labels from the current port; both go blank when there is no
		/// port or it is not a CPR port. Being public, it lets the host refresh status without
		/// repopulating.
		/// </summary>
		public void UpdateStatus()
		{
			if((m_comPort != null) && m_comPort.IsCprComPort)
			{
				lblComStatus.Text = m_comPort.ComStatusString;

				lblNetworkStatus.Text = ClsGlobal.FormatNetworkStatusString(m_comPort);
			}
			else
			{
				lblComStatus.Text = "";
				lblNetworkStatus.Text = "";
			}
		}
		#endregion Public Functions

		#region Private Functions
		#endregion Private Functions


		#region Event Functions
		/// <summary>
		/// Like the other handlers here, it acts only after population. The port value changes only
		/// when the host accepts, but the reconnect-limit controls follow the box either way.
		/// </summary>
		private void chkTimeoutReconnect_CheckedChanged(object sender, System.EventArgs e)
		{
			if(Populated && m_comPort != null)
			{
				CheckBox chkTimeoutReconnect = sender as CheckBox;

				if(SetModified(m_comPort))
					m_comPort.TimeoutReconnect   = chkTimeoutReconnect.Checked;

				if(chkTimeoutReconnect.Checked)
				{
					nudReconnectLimit.Enabled    = true;
					lblReconnectLimit.Enabled    = true;
				}
				else
				{
					nudReconnectLimit.Enabled    = false;
					lblReconnectLimit.Enabled    = false;
				}
			}
		}

		private void chkNoNetClose_CheckedChanged(object sender, System.EventArgs e)
		{
			if(Populated && m_comPort != null)
			{
				CheckBox chkNoNetClose		  = sender as CheckBox;

				if(SetModified(m_comPort))
					m_comPort.NoNetClose   = chkNoNetClose.Checked;
			}

		}

		private void nudConnectionTimeout_ValueChanged(object sender, System.EventArgs e)
		{
			if(Populated && m_comPort != null)
			{
				NumericUpDown nudConnectionTimeout = sender as NumericUpDown;

				if(SetModified(m_comPort))
					m_comPort.ConnectionTimeout = Convert.ToInt32(nudConnectionTimeout.Value);
			}
		}

		private void nudReconnectLimit_ValueChanged(object sender, System.EventArgs e)
		{
			if(Populated && m_comPort != null)
			{
				NumericUpDown nudReconnectLimit = sender as NumericUpDown;

				if(SetModified(m_comPort))
					m_comPort.ReconnectLimit    = Convert.ToInt32(nudReconnectLimit.Value);
			}
		}

		/// <summary>
		/// Modified is forced true so the host sees a change to reset, and the old value comes back
		/// if the host declines. PortNumber, IsNew and PortStatus are read before the default values
		/// are copied and written back after, so the port keeps its own number, whether it is new, and
		/// its status. This needs a populated port and a DefaultComPort.
		/// </summary>
		private void btnResetToDefaults_Click(object sender, System.EventArgs e)
		{
			bool oldModify = m_comPort.Modified;

			m_comPort.Modified = true;
			if(ResetComPort(m_comPort))
			{
				this.ServiceControl.TurnOffToolTip();
				int portNumber = m_comPort.PortNumber;
				bool isNew = m_comPort.IsNew;
				CprPortStatus portStatus = m_comPort.PortStatus;

				grpConfig.ForeColor = groupForeColor;
				serviceControl.SetModColor(groupForeColor);
				this.ServiceControl.TurnOffToolTip();

				m_defaultComPort.Copy(m_comPort);
				m_comPort.PortNumber = portNumber;
				m_comPort.IsNew      = isNew;
				m_comPort.PortStatus = portStatus;
				m_comPort.Modified   = true;

				// Repopulating redraws every control from the reset values and sets the cancel
				// button from Modified, which is true here.
				PopulateConfig(m_comPort, null, m_devProps);
				btnCancelEdits.Enabled = true;
				this.Refresh();
				this.ServiceControl.TurnOffToolTip();
			}
			else
			{
				m_comPort.Modified = oldModify;
			}
		}

		/// <summary>
		/// Turning RFC2217 on while AES is checked unchecks AES. That runs chkAES_CheckedChanged,
		/// which turns AES off on the port when the host accepts. The AES group then stays disabled
		/// until RFC2217 is turned off.
		/// </summary>
		private void chkUseRFC2217_CheckedChanged(object sender, System.EventArgs e)
		{
			if(Populated && m_comPort != null)
			{
				CheckBox chkUseRFC2217 = sender as CheckBox;
				
				if(SetModified(m_comPort))
					m_comPort.UseRFC2217        = chkUseRFC2217.Checked;

				if(chkUseRFC2217.Checked)
				{
					cboDtrConnection.Enabled	= true;
					cboTransmitComplete.Enabled = true;
					label2.Enabled = true;
					label7.Enabled = true;
					if(chkAES.Checked)
					{
						MessageBox.Show("This version does not support AES and RFC2217 to be enabled\nat the same time.  When the device server firmware supports\nAES and RFC2217 to both be enabled, then a new version of CPR\nwill become available from Lormerio");
						chkAES.Checked = false;
					}
					
					groupBox6.Enabled = false;
				}
				else
				{
					cboDtrConnection.Enabled	= false;
					cboTransmitComplete.Enabled = false;
					label2.Enabled = false;
					label7.Enabled = false;
					groupBox6.Enabled = true;
				}
			}
		}

		/// <summary>
		/// Wait-on-write and buffered writes exclude each other. Checking one unchecks and disables
		/// the other, and that uncheck runs the other handler, which writes false to the port.
		/// </summary>
		private void chkWaitOnWrite_CheckedChanged(object sender, System.EventArgs e)
		{
			if(Populated && m_comPort != null)
			{
				CheckBox chkWaitOnWrite = sender as CheckBox;
				
				if(SetModified(m_comPort))
					m_comPort.WaitOnWrite       = chkWaitOnWrite.Checked;
				
				if(chkWaitOnWrite.Checked)
				{
					chkBufferWrites.Checked		   = false;
					chkBufferWrites.Enabled        = false;
				}
				else
				{
					chkBufferWrites.Enabled        = true;
				}
			}
		}

		private void btnCancelEdits_Click(object sender, System.EventArgs e)
		{
			// CancelEdits repopulates the control, so the ServiceControl tooltip is turned off
			// both before and after it.
			this.ServiceControl.TurnOffToolTip();
			CancelEdits();
			this.ServiceControl.TurnOffToolTip();
		}

		/// <summary>
		/// Rolls the port back to its saved values and repopulates the control. A new port is
		/// forced back to Modified and keeps its modified color, so it still counts as unsaved. The
		/// host is then told through ResetEvent, and its answer is ignored. Needs m_comPort to be
		/// set.
		/// </summary>
		public void CancelEdits()
		{
			if (!m_comPort.IsNew)
			{
				grpConfig.ForeColor = groupForeColor;
				serviceControl.SetModColor(groupForeColor);
			}

			m_comPort.RestoreSavedValues();
			if (m_comPort.IsNew)
			{
				m_comPort.Modified = true;
			}
			PopulateConfig(m_comPort, null, m_devProps);
			btnCancelEdits.Enabled = false;
			ResetComPort(m_comPort);		
			this.Refresh();
		}

		private void cboDtrConnection_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(Populated && m_comPort != null)
			{
				// Stores the selected index as the DTR value, matching how PopulateConfig selects
				// it.
				if(SetModified(m_comPort))
					m_comPort.DtrConnection   = cboDtrConnection.SelectedIndex;
			}
	
		}

		private void cboTransmitComplete_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		}

		private void chkBufferWrites_CheckedChanged(object sender, System.EventArgs e)
		{
			if(Populated && m_comPort != null)
			{
				CheckBox chkBufferWrites = sender as CheckBox;
				
				if(SetModified(m_comPort))
					m_comPort.BufferWrites = chkBufferWrites.Checked;
				
				if(chkBufferWrites.Checked)
				{
					chkWaitOnWrite.Checked	   = false;
					chkWaitOnWrite.Enabled     = false;
				}
				else
				{
					chkWaitOnWrite.Enabled     = true;
				}
			}
		}

		private void chkKeepAliveOnOff_CheckedChanged(object sender, System.EventArgs e)
		{
			if(Populated && m_comPort != null)
			{
				CheckBox chkKeepAliveOnOff = sender as CheckBox;

				if(SetModified(m_comPort))
					m_comPort.KeepAliveOnOff   = chkKeepAliveOnOff.Checked;

				// The four keepalive controls follow the box whether or not the host accepted the
				// change.
				if(chkKeepAliveOnOff.Checked)
				{
					nudKeepAliveTime.Enabled    = true;
					lblKeepAliveTime.Enabled	= true;
					nudKeepAliveInterval.Enabled = true;
					lblKeepAliveInterval.Enabled = true;
				}
				else
				{
					nudKeepAliveTime.Enabled    = false;
					lblKeepAliveTime.Enabled	= false;
					nudKeepAliveInterval.Enabled	= false;
					lblKeepAliveInterval.Enabled = false;
				}
			}
		}
		
		private void nudKeepAliveTime_ValueChanged(object sender, System.EventArgs e)
		{
			if(Populated && m_comPort != null)
			{
				NumericUpDown nudKeepAliveTime = sender as NumericUpDown;

				if(SetModified(m_comPort))
					m_comPort.KeepAliveTime = Convert.ToInt32(nudKeepAliveTime.Value);
			}
		}

		private void nudKeepAliveInterval_ValueChanged(object sender, System.EventArgs e)
		{
			if(Populated && m_comPort != null)
			{
				NumericUpDown nudKeepAliveInterval = sender as NumericUpDown;

				if(SetModified(m_comPort))
					m_comPort.KeepAliveInterval = Convert.ToInt32(nudKeepAliveInterval.Value);
			}
		}

		/// <summary>
		/// Stores index + 1, the inverse of PopulateConfig, so item 0 becomes ListenMode 1 and 0
		/// stays reserved for listen mode off.
		/// </summary>
		private void cboListenMode_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(Populated && m_comPort != null)
			{
				if(SetModified(m_comPort))
					m_comPort.ListenMode = cboListenMode.SelectedIndex + 1;
			}
		}

		private void chkListenMode_CheckedChanged(object sender, System.EventArgs e)
		{
			if(Populated && m_comPort != null)
			{
				if(SetModified(m_comPort))
				{
					// Checking selects item 1, which also runs cboListenMode_SelectedIndexChanged,
					// and sets ListenMode 2. The port text comes back from the stash, or else from
					// the first service.
					if(chkListenMode.Checked)
					{
						cboListenMode.Enabled			= true;
	
						cboListenMode.SelectedIndex = 1;
		
						m_comPort.ListenMode        = 2;

						serviceControl.ListenMode   = true;
					
						lblTcpPort.Enabled          = true;
						txtTcpPort.Enabled          = true;
						btnAddFirewall.Enabled   	= true;

						if(m_listenPortSaved)
						{
							m_listenPortSaved       = false;
							txtTcpPort.Text         = m_listenPort_Save;
						}
						else if(m_comPort.NumServices > 0)
							txtTcpPort.Text         = m_comPort.Services[0].IPPort.ToString();
					}
					else
					{
						// Unchecking stashes the port text and clears it. Clearing the text runs
						// txtTcpPort_TextChanged, which can add a blank service, so
						// RemoveAllServices must stay after it to leave the port with none.
						m_comPort.ListenMode        = 0;

						serviceControl.ListenMode   = false;
			
						cboListenMode.Enabled			= false;

						lblTcpPort.Enabled          = false;
						txtTcpPort.Enabled          = false;
						btnAddFirewall.Enabled		= false;
			
						m_listenPortSaved           = true;
						m_listenPort_Save           = txtTcpPort.Text;
						txtTcpPort.Text             = "";

						serviceControl.IPAddresses[0].Text = "";
						serviceControl.IPPorts[0].Text = "";
				
						m_comPort.RemoveAllServices();
					}
				}
			}

		}

		/// <summary>
		/// Allows only digits and Backspace, and keeps the value at most 65535. A selection is
		/// deleted by hand first, so the length checks see the text the digit will join. At five
		/// characters any digit is refused. At four, the text with the digit appended is tested:
		/// 6553 followed by 6 gives 65536 and is refused, while 6553 followed by 5 is accepted.
		/// </summary>
		private void txtTcpPort_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			TextBox txtTcpPort = sender as TextBox;
			bool   tooLargeByOne     = false;

			// Backspace with no selection is left to the text box's default handling.
			if(e.KeyChar == '\b')					// Back Space
			{
				if(txtTcpPort.SelectionLength > 0)
				{
					int saveSelectionStart  =  txtTcpPort.SelectionStart;
					txtTcpPort.Text = txtTcpPort.Text.Substring(0, txtTcpPort.SelectionStart) +
						txtTcpPort.Text.Substring(txtTcpPort.SelectionStart + txtTcpPort.SelectionLength);
					txtTcpPort.SelectionStart = saveSelectionStart;
					e.Handled = true;
				}
			}
			else
			if((e.KeyChar >= '0') && (e.KeyChar <= '9'))
			{
				if(txtTcpPort.SelectionLength > 0)
				{
					int saveSelectionStart  =  txtTcpPort.SelectionStart;
					txtTcpPort.Text = txtTcpPort.Text.Substring(0, txtTcpPort.SelectionStart) +
						txtTcpPort.Text.Substring(txtTcpPort.SelectionStart + txtTcpPort.SelectionLength);
					txtTcpPort.SelectionStart = saveSelectionStart;
				}
	
				if(txtTcpPort.TextLength == 5) // 65535 = 5 digits)
					tooLargeByOne = true;
				else
				if(txtTcpPort.TextLength == 4) // 65535 = 5 digits)
				{
					string tempStr = txtTcpPort.Text;
					tempStr += e.KeyChar;

					try
					{
						Int32 num = Convert.ToInt32(tempStr);
						if(num > 65535)
							tooLargeByOne = true;
					}
					catch
					{
						tooLargeByOne = true;
					}
		
				}
	
				if(tooLargeByOne)
				{
					toolTip1.ToolTipTitle = "Invalid Port";
					toolTip1.Show("TCP Ports can only be between 0 and 65535", txtTcpPort, txtTcpPort.Location.X, txtTcpPort.Location.Y, 5000);
			
					e.Handled = true;
				}
			}
			else
			{
				// Any other key, control characters included, is swallowed.
				e.Handled = true;
			}
		}

		/// <summary>
		/// Keeps the port's service list at exactly one entry that holds the listen port; any other
		/// count is replaced by a single blank IP device. Text that does not parse as an Int32
		/// leaves the old port number in place.
		/// </summary>
		private void txtTcpPort_TextChanged(object sender, System.EventArgs e)
		{
			if(Populated && m_comPort != null)
			{
				if(SetModified(m_comPort))
				{
					m_comPort.Modified = true;
					if(m_comPort.NumServices != 1)
					{
						m_comPort.Services.Clear();
						m_comPort.NumServices = 0;
						m_comPort.AddService(new Device("IP", ""));
					}

					m_comPort.Services[0].IPAddrString = "";
					try
					{
						m_comPort.Services[0].IPPort       = Convert.ToInt32(txtTcpPort.Text);
					}
					catch
					{
					}
				}
			}

			// The firewall caption is refreshed even while the control is being filled. Empty or
			// non-numeric text throws in the conversion and shows the add caption.
			try
			{
				if(ClsGlobal.g_cprIf.CprFwIsExcludePortInList(Convert.ToUInt32(txtTcpPort.Text), CprNetFwIpProtocol.TCP))
					btnAddFirewall.Text = "Remove From Firewall";
				else
					btnAddFirewall.Text = "Add To Firewall";
			}
			catch
			{
				btnAddFirewall.Text = "Add To Firewall";
			}

		}

		/// <summary>
		/// The caption is the state: "Add To Firewall" asks to exclude the port, and any other
		/// caption asks to remove it. A nonzero result from the firewall call becomes an exception,
		/// so the error is shown and the caption stays as it was.
		/// </summary>
		private void btnAddFirewall_Click(object sender, System.EventArgs e)
		{
			if(btnAddFirewall.Text == "Add To Firewall")
			{
				DialogResult ret = MessageBox.Show("Are you sure you want to add this TCP port to the firewall exclude list?", "Firewall", MessageBoxButtons.YesNo);
				if(ret == DialogResult.Yes)
				{
					try
					{
						if(ClsGlobal.g_cprIf.CprFwAddExcludePort(Convert.ToUInt32(txtTcpPort.Text), CprNetFwIpProtocol.TCP, "CPR Listen Port (" + txtTcpPort.Text.Trim() + ")") != 0)
							throw new Exception();

						MessageBox.Show(string.Format("TCP port {0} has been successfully added to the Firewall", txtTcpPort.Text));
						btnAddFirewall.Text = "Remove From Firewall";
					}
					catch(Exception ex)
					{
						ClsGlobal.ShowError("ERROR", "An error occurred while adding the Listen Port to the Firewall", ex.ToString());
					}
				}
			}
			else
			{
				DialogResult ret = MessageBox.Show("Are you sure you want to Remove this TCP port from the firewall exclude list?", "Firewall", MessageBoxButtons.YesNo);
				if(ret == DialogResult.Yes)
				{
					try
					{
						if(ClsGlobal.g_cprIf.CprFwRemoveExcludePort(Convert.ToUInt32(txtTcpPort.Text), CprNetFwIpProtocol.TCP) != 0)
							throw new Exception();

						MessageBox.Show(string.Format("TCP port {0} has been successfully removed from the Firewall", txtTcpPort.Text));
						btnAddFirewall.Text = "Add To Firewall";
					}
					catch(Exception ex)
					{
						ClsGlobal.ShowError("ERROR", "An error occurred while removing the Listen Port from the Firewall", ex.ToString());
					}
				}
			}
		}

		/// <summary>
		/// Same toggle for the fixed UDP port 43283. One specific return code is reported as
		/// permission denied. Other nonzero codes go to the error dialog in hexadecimal; for
		/// example, -1 prints as ffffffff.
		/// </summary>
		private void btnAddRxPort_Click(object sender, System.EventArgs e)
		{
			
			if(btnAddRxPort.Text == "Add Rx Port")
			{
				DialogResult ret = MessageBox.Show("Are you sure you want to add UDP port 43283 to the firewall exclude list?", "Firewall", MessageBoxButtons.YesNo);
				if(ret == DialogResult.Yes)
				{
					try
					{
						int nRetVal = ClsGlobal.g_cprIf.CprFwAddExcludePort(43283u, CprNetFwIpProtocol.UDP, "CPR Legacy Devices Rx Port (43283)");
						if(nRetVal != 0)
						{
							if(nRetVal == -1073741819)
								MessageBox.Show("Permission has been denied by the system. Please add manually.");
							else
								throw new Exception(string.Format("{0:x2}", nRetVal));
						}
						else
						{
							btnAddRxPort.Text = "Remove Rx Port";
							MessageBox.Show("UDP port 43283 has been successfully added to the Firewall");
						}
					}
					catch(Exception ex)
					{
						ClsGlobal.ShowError("ERROR", "An error occurred while adding the UDP port 43283 to the Firewall", ex.ToString());
					}
				}
			}
			else
			{
				DialogResult ret = MessageBox.Show("Are you sure you want to remove UDP port 43283 from the firewall exclude list?", "Firewall", MessageBoxButtons.YesNo);
				if(ret == DialogResult.Yes)
				{
					try
					{
						int nRetVal = ClsGlobal.g_cprIf.CprFwRemoveExcludePort(43283u, CprNetFwIpProtocol.UDP);
						if(nRetVal != 0)
						{
							if(nRetVal == -1073741819)
								MessageBox.Show("Permission has been denied by the system. Please remove manually.");
							else
								throw new Exception(string.Format("{0:x2}", nRetVal));
						}
						else
						{
							btnAddRxPort.Text = "Add Rx Port";
							MessageBox.Show("UDP port 43283 has been successfully removed from the Firewall");
						}
					}
					catch(Exception ex)
					{
						ClsGlobal.ShowError("ERROR", "An error occurred while removing the UDP port 43283 from the Firewall", ex.ToString());
					}
				}
			}
		}

		/// <summary>
		/// Every change here, including the enable states of the other controls, happens only when
		/// the host accepts. Unchecking stashes the key and clears the box, which runs
		/// txtKeyBytes_TextChanged and can write an empty key to the port; checking again restores
		/// the stash. Checking while RFC2217 is on unchecks RFC2217 through its handler.
		/// </summary>
		private void chkAES_CheckedChanged(object sender, System.EventArgs e)
		{
			if(Populated && m_comPort != null)
			{
				if(SetModified(m_comPort))
				{
					if(chkAES.Checked)
					{
						cboKeyLength.Enabled = true;
						txtKeyBytes.Enabled		= true;
						m_comPort.Aes		 = true;
						lblKeyLength.Enabled = true;
						lblKeyBytes.Enabled = true;

						if(m_keyBytesSaved)
						{
							m_keyBytesSaved = false;
							txtKeyBytes.Text = m_keyBytes_Save;
						}
						if(chkUseRFC2217.Checked)
						{
							MessageBox.Show("This version does not support AES and RFC2217 to be enabled\nat the same time.  When the device server firmware supports\nAES and RFC2217 to both be enabled, then a new version of CPR\nwill become available from Lormerio");
							chkUseRFC2217.Checked = false;
						}
						groupBox3.Enabled = false;
					}
					else
					{
						cboKeyLength.Enabled = false;
						txtKeyBytes.Enabled		= false;
						m_keyBytesSaved = true;
						m_keyBytes_Save = txtKeyBytes.Text;
						txtKeyBytes.Clear();
						m_comPort.Aes		 = false;
						lblKeyLength.Enabled = false;
						lblKeyBytes.Enabled = false;
						groupBox3.Enabled = true;
					}
				}
			}
		}

		/// <summary>
		/// Items 2, 1 and 0 store 256, 192 and 128 bits. For the two shorter lengths, the key text
		/// is trimmed to bits / 4 hex characters (48 for 192, 32 for 128), and the trim runs
		/// txtKeyBytes_TextChanged. The nibble label updates even while the control is being
		/// filled, using the port's current length; for example, 192 / 4 = 48.
		/// </summary>
		private void cboKeyLength_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(Populated && m_comPort != null)
			{
				if(SetModified(m_comPort))
				{
				// cboKeyLength.SelectedIndex 2 == 256, 1 == 192,  0 == 128
				if(cboKeyLength.SelectedIndex == 2)
				{
					m_comPort.AesKeyLength = 256;
				}
				else if(cboKeyLength.SelectedIndex == 1)
				{
					m_comPort.AesKeyLength = 192;
					if(txtKeyBytes.Text != null && txtKeyBytes.Text.Length > 48)
					{
						txtKeyBytes.Text = txtKeyBytes.Text.Substring(0,48);
					}
				}
				else  // 128 bit
				{
					m_comPort.AesKeyLength = 128;
					if(txtKeyBytes.Text != null && txtKeyBytes.Text.Length > 32)
					{
						txtKeyBytes.Text = txtKeyBytes.Text.Substring(0,32);
					}
				}
				}
			}
			if(m_comPort != null)
			{
				this.lblNibbles.Text = 
						String.Format("{0} hex characters (nibbles) are needed for a key length of {1} bits.",(m_comPort.AesKeyLength / 4), m_comPort.AesKeyLength);
			}


		}

		/// <summary>
		/// Shows how many characters the key box holds; it runs on every key text change.
		/// </summary>
		private void UpdateLblHexChars()
		{
			lblHexChars.Text = String.Format("{0} chars",txtKeyBytes.Text.Length);
		}

		/// <summary>
		/// A port already marked Modified takes the key without asking the host again; otherwise
		/// the host must accept. The character count updates in every case.
		/// </summary>
		private void txtKeyBytes_TextChanged(object sender, System.EventArgs e)
		{
			if(Populated && m_comPort != null)
			{
				if(m_comPort.Modified || SetModified(m_comPort))
                {
                    m_comPort.AesKeyString = txtKeyBytes.Text;
                }
			}
			UpdateLblHexChars();
		}

		/// <summary>
		/// Accepts Backspace and hex digits, and the designer upper-cases the text. maxKeyNibbles
		/// holds the bit count from the combo, and the text is capped at a quarter of it: 64
		/// characters for 256 bits, 48 for 192 and 32 for 128. At the cap the key is refused and a
		/// tooltip shows for five seconds.
		/// </summary>
		private void txtKeyBytes_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			TextBox txtKeyBytes = sender as TextBox;
			int maxKeyNibbles;
			
			if(e.KeyChar == 8)					// Back Space
			{
				if(txtKeyBytes.SelectionLength > 0)
				{
					int saveSelectionStart  =  txtKeyBytes.SelectionStart;
					txtKeyBytes.Text = txtKeyBytes.Text.Substring(0, txtKeyBytes.SelectionStart) +
						txtKeyBytes.Text.Substring(txtKeyBytes.SelectionStart + txtKeyBytes.SelectionLength);
					txtKeyBytes.SelectionStart = saveSelectionStart;
					e.Handled = true;
				}
			}
			else
				if((e.KeyChar >= '0') && (e.KeyChar <= '9') ||
					(char.ToUpper(e.KeyChar) >= 'A') && (char.ToUpper(e.KeyChar) <= 'F'))
			{
				if(txtKeyBytes.SelectionLength > 0)
				{
					int saveSelectionStart  =  txtKeyBytes.SelectionStart;
					txtKeyBytes.Text = txtKeyBytes.Text.Substring(0, txtKeyBytes.SelectionStart) +
						txtKeyBytes.Text.Substring(txtKeyBytes.SelectionStart + txtKeyBytes.SelectionLength);
					txtKeyBytes.SelectionStart = saveSelectionStart;
				}
				// cboKeyLength.SelectedIndex 2 == 256, 1 == 192,  0 == 128
				maxKeyNibbles = cboKeyLength.SelectedIndex == 2?256:cboKeyLength.SelectedIndex == 1?192:128;
				if(txtKeyBytes.TextLength == (maxKeyNibbles / 4))
				{
					toolTip1.ToolTipTitle = "Key Length";
					toolTip1.Show(String.Format("Maximum key length of {0} nibbles\nfor a key length of {1} bits\nhas been reached.",(maxKeyNibbles / 4), maxKeyNibbles), txtKeyBytes, txtKeyBytes.Location.X, txtKeyBytes.Location.Y, 5000);
					
					e.Handled = true;
				}
			}
			else
			{
				e.Handled = true;
			}
		}

		private void chkServerReconnect_CheckedChanged(object sender, System.EventArgs e)
		{
			if(Populated && m_comPort != null)
			{
				CheckBox chkServerReconnect = sender as CheckBox;
				
				if(SetModified(m_comPort))
					m_comPort.ServerReconnect   = chkServerReconnect.Checked;
			}
		}

		#endregion Event Functions

		/// <summary>
		/// Runs every two seconds from timerFirewall so the label follows the current firewall
		/// state; a failing query leaves the last text in place.
		/// </summary>
		private void timerFirewall_Tick(object sender, EventArgs e)
		{
            try
            {
                m_firewallOn = ClsGlobal.g_cprIf.CprFwIsFirewallEnabled();
				String status = (m_firewallOn ? "ON" : "OFF");

				lblFirewall.Text =  string.Format("The Firewall is turned {0}", status);
			}
			catch
			{
			}
		}

    /// <summary>
    /// When a ProcessControlArrow handler is attached, Ctrl+Down and Ctrl+Up first move focus to
    /// textBox1, let the host handle the key, then focus the ServiceControl's first address box.
    /// The key still goes on to the base class, so it is not consumed here.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData) {
	    if(ProcessControlArrow != null)
	    {
		    switch (keyData)
		    {
			    case Keys.Control | Keys.Down:
				    textBox1.Focus();
				    ProcessControlArrow(keyData);
				    serviceControl.IPAddresses[0].Focus();
				    break;
			    case Keys.Control | Keys.Up:
				    textBox1.Focus();
				    ProcessControlArrow(keyData);
				    serviceControl.IPAddresses[0].Focus();
				    break;
		    }
	    }
	    // Call the base class
	    return base.ProcessCmdKey(ref msg, keyData);
    }

	}
}
