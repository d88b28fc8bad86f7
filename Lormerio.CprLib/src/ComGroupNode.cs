/*
 * Represents a tree node for a range of COM ports, labelled "Com lo - hi", and fills the
 * right-hand list view when that node is selected. DisplayRightPane raises the tab, mode and clear
 * events in that order, then ProcessNode walks the subtree, building rows with
 * CreateTreeListViewItem and passing each to ListViewComPortAddEvent.
 */
namespace Lormerio.CprLib {
	using System;
	using System.Windows.Forms;

	#region ComGroupNode class definition
	// ----

	// ----
	
	public class ComGroupNode : ComNode {
		#region Constructor(s)

		public ComGroupNode (TreeNode treeNode, int lo, int hi) : base (treeNode) {
			m_lo = lo;
			m_hi = hi;
			// m_text keeps this starting range, while Text and ToString rebuild the label from the
			// current bounds.
			m_text = String.Format("Com {0} - {1}", m_lo, m_hi) ;
			// The count starts at one rather than zero, so with the default limit of 20 AddComPort
			// accepts 19 further ports.
			m_numPorts = 1;
		}

		#endregion
		#region Events

		// ----
		#region ComGroupNode:UpdateGeneralTestTabEvent

		public event UpdateGeneralTestTabHandler UpdateGeneralTestTabEvent;

		// ----
		#endregion
		#region ComGroupNode:SetGroupModeEvent

		public event SetGroupModeHandler SetGroupModeEvent;

		// ----
		#endregion
		#region ComGroupNode:ListViewComPortClearEvent

		public event ListViewComPortClearHandler ListViewComPortClearEvent;

		// ----
		#endregion
		#region ComGroupNode:ListViewComPortAddEvent

		public event ListViewComPortAddHandler ListViewComPortAddEvent;

		// ----
		#endregion

		#endregion
		#region Public Methods

		// ----
		public bool AddComPort (int portNumber) {
			if (m_numPorts == m_maxPorts)
				return false;

			// Only the upper bound moves, and only upward: adding port 7 to Com 3 - 5 gives Com 3
			// - 7, while adding port 4 keeps 5 but still counts the port.
			m_hi = Math.Max(m_hi, portNumber);

			m_numPorts++;

			return true;
		}

		// ----
		public override string ToString () {
			return String.Format("Com {0} - {1}", m_lo, m_hi);
		}

		// ----
		public override bool DisplayRightPane () {
			try {
				if (UpdateGeneralTestTabEvent != null) {
					UpdateGeneralTestTabEvent();
				}
				if (SetGroupModeEvent != null) {
					SetGroupModeEvent();
				}
				// Clearing comes before ProcessNode adds rows, so the list shows only this group's
				// ports.
				if (ListViewComPortClearEvent != null) {
					ListViewComPortClearEvent();
				}

				if (m_treeNode.Nodes.Count != 0) {
					ProcessNode(m_treeNode);
				}
			} catch (Exception ex) {
				Error.Message("There was an error Displaying the right pane", ex);
			}
			return true;
		}

		// ----
		#endregion

		#region Private Methods

		// ----
		private string YesBlankString (bool b) {
			if (b) {
				return "Yes";
			}
			return "";
		}

		// ----
		private TreeListViewItem CreateTreeListViewItem (string comName, ComPort comPort, int ndx) {
			TreeListViewItem item = null;

			try {
				item = new TreeListViewItem(comName, (ndx == 0) ? 0 : 1);

				if (ndx < comPort.NumServices && comPort.IsCprComPort) {
					// A ListenMode of 0 shows the service address; 1 shows "Listen Mode (Normal)"
					// and any other value "Listen Mode (Auto)".
					if (comPort.ListenMode == 0) {
						item.SubItems.Add(comPort.Services[ndx].IPAddrString);
					} else {
						item.SubItems.Add(String.Format("Listen Mode ({0})", (comPort.ListenMode == 1) ? "Normal" : "Auto"));
					}

					item.SubItems.Add(comPort.Services[ndx].IPPort.ToString());
					
					if (ndx == 0) {
						item.SubItems.Add(comPort.ComStatusString);
						item.SubItems.Add("");
						ClsGlobal.UpdateNetworkStatusColumn(comPort, item);

						item.SubItems.Add(YesBlankString(comPort.UseRFC2217));
						item.SubItems.Add(YesBlankString(comPort.BufferWrites));
						item.SubItems.Add(YesBlankString(comPort.ServerReconnect));
						item.SubItems.Add(YesBlankString(comPort.NoNetClose));
						item.SubItems.Add(comPort.ConnectionTimeout.ToString());
						item.SubItems.Add(YesBlankString(comPort.TimeoutReconnect));
						item.SubItems.Add(YesBlankString(comPort.KeepAliveOnOff));

						// Normal colours apply only when both the COM status and the network
						// status are zero; a nonzero value in either gives the open colours.
						if (((ushort)comPort.ComStatus == 0) && ((ushort)comPort.NetworkStatus == 0)) {
							item.ForeColor = ComPort.ForeNormalColor;
							item.BackColor = ComPort.BackNormalColor;
						} else {
							item.ForeColor = ComPort.ForeOpenColor;
							item.BackColor = ComPort.BackOpenColor;
						}
					} else {
						// Nine blanks keep a service row at 11 sub-items, matching the primary
						// row's 2 + 2 + 7 columns.
						for (int i = 0; i < 9; i++) {
							item.SubItems.Add("");
						}
					}

					if (!comPort.IsCprComPort) {
						item.ForeColor = ComPort.InaccessibleColor;
					} else if (comPort.Modified) {
						item.ForeColor = ComPort.ModifiedColor;
					}
				} else {
					for (int i = 0; i < 11; i++) {
						item.SubItems.Add("");
					}
					if (!comPort.IsCprComPort) {
						item.ForeColor = ComPort.InaccessibleColor;
					}
				}
			} catch { }

			// Because of the empty catch, a failure part-way returns a partly filled item, or null
			// if the item itself could not be created, which ProcessNode checks for.
			return item;
		}

		// ----
		private void ProcessNode (TreeNode topNode) {
			if (ListViewComPortAddEvent != null) {
				ComGroupNode subGroupNode;
				ComPortNode comPortNode;
				ComPort comPort;

				foreach (TreeNode child in topNode.Nodes) {
					if (child.Tag is ComGroupNode) {
						subGroupNode = child.Tag as ComGroupNode;
						// Nested groups are flattened: their ports are added at the same level as
						// this group's own ports.
						ProcessNode(subGroupNode.m_treeNode);
					} else if (child.Tag is ComPortNode) {
						comPortNode = child.Tag as ComPortNode;
						comPort = comPortNode.ComPort;
						TreeListViewItem item = CreateTreeListViewItem(child.Text, comPort, 0);
						if (item != null) {
							ListViewComPortAddEvent(item);
							for (int i = 1; i < comPort.NumServices; i++) {
								// Labels are one-based, so service index 1 is shown as "Service
								// 2", following the primary row for index 0.
								int ndx = i + 1;
								item.Items.Add(CreateTreeListViewItem("Service " + ndx.ToString(), comPort, i));
							}
						}
					}
				}
			}
		}

		// ----
		#endregion

		#region Public Properties

		// ----
		static public int MaxPorts {
			get { return m_maxPorts; }
			set { m_maxPorts = value; }
		}

		// ----
		public int Lo {
			get { return m_lo; }
		}

		// ----
		public int Hi {
			get { return m_hi; }
			set { m_hi = value; }
		}

		// ----
		public int NumPorts {
			get { return m_numPorts; }
		}

		// ----
		public override string Text {
			get {
				return String.Format("Com {0} - {1}", m_lo, m_hi) ;
			}
		}
		#endregion
		#region Private Data Members

		static private int m_maxPorts = 20;

		#endregion

		#region protected Data Members

		protected int m_lo;
		protected int m_hi;
		protected int m_numPorts;

		#endregion
	}

	// ----
	#endregion
}
