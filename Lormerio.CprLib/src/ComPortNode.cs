/*
 * Wraps one ComPort as a tree node, alongside a second ComPort built from it at construction, and
 * fills the configuration pane when the node is selected. DisplayRightPane raises its events in a
 * fixed order: mode, config population with device properties, test tab, then enabling or
 * disabling the config controls according to CanModifyEvent.
 */
namespace Lormerio.CprLib {
	using System.Windows.Forms;
	using System.Diagnostics;

	#region ComPortNode class definition
	// ----

	// ----
	
	public class ComPortNode : ComNode {
		#region Constructor(s)

		public ComPortNode (TreeNode treeNode, ComPort comPort) : base (treeNode) {
			m_comPort = comPort;
			// A separate ComPort object built from the port at construction, exposed as
			// SavedComPort next to the live ComPort.
			m_savedComPort = new ComPort(comPort.PortNumber, comPort);
			m_text = m_comPort.ToString();
		}

		#endregion
		#region Events

		// ----
		#region ComPortNode:CanModifyEvent

		public event CanModifyEventHandler CanModifyEvent;

		// ----
		#endregion
		#region ComPortNode:SetComPortMode

		public event SetComPortModeHandler SetComPortModeEvent;

		// ----
		#endregion
		#region ComPortNode:PopulateConfigEvent

		public event PopulateConfigHandler PopulateConfigEvent;

		// ----
		#endregion
		#region ComPortNode:UpdateComPortTestTabEvent

		public event UpdateComPortTestTabHandler UpdateComPortTestTabEvent;

		// ----
		#endregion
		#region ComPortNode:ConfigControlEnabledEvent

		public event ConfigControlEnabledHandler ConfigControlEnabledEvent;

		// ----
		#endregion

		#endregion
		#region Public Methods

		// ----
		public override bool DisplayRightPane () {
			if (SetComPortModeEvent != null) {
				SetComPortModeEvent(m_comPort);
			}
			CprDeviceProps devProps;
			// New ports have no device properties to query, so empty names are supplied instead of
			// calling _GetDeviceProps.
			if (!m_comPort.IsNew)
				devProps = ClsGlobal.g_cprIf._GetDeviceProps(m_comPort.PortNumber);
			else {
				devProps = new CprDeviceProps();
				devProps.deviceName = "";
				devProps.friendlyName = "";
				devProps.service = "";
			}
			if (PopulateConfigEvent != null) {
				PopulateConfigEvent(m_comPort, null, devProps);
			}
			if (UpdateComPortTestTabEvent != null) {
				UpdateComPortTestTabEvent(m_comPort);
			}
			// Controls are enabled exactly when CanModifyEvent returns true; with no CanModify
			// handler attached, ConfigControlEnabledEvent is not raised at all.
			if (CanModifyEvent != null) {
				if (!CanModifyEvent(m_comPort, false)) {
					if (ConfigControlEnabledEvent != null) {
						ConfigControlEnabledEvent(m_comPort, false);
					}
				} else {
					if (ConfigControlEnabledEvent != null) {
						ConfigControlEnabledEvent(m_comPort, true);
					}
				}
			}
			return true;
		}

		// ----
		private void MessageCallStack () {
			StackTrace stackTrace = new StackTrace();
			StackFrame[] stackFrames = stackTrace.GetFrames();
			string mess = "";
			// Lists each method on the current call stack, innermost first, one per line.
			foreach (StackFrame frame in stackFrames) {
				mess += frame.GetMethod() + "\n";
			}
			MessageBox.Show("Call Stack\n\n" + mess);
		}

		#endregion

		#region Public Properties

		// ----
		public ComPort ComPort {
			get { return m_comPort; }
		}

		// ----
		public ComPort SavedComPort {
			get { return m_savedComPort; }
		}

		// ---
		public override ComPort CurComPort {
			get { return m_comPort; }
		}

		// ---
		public override int PortNumber {
			// A null port falls back to the base class's number.
			get {
				if (m_comPort != null)
					return m_comPort.PortNumber;
				else
					return base.PortNumber;
			}
		}

		// ----
		public override CprNetworkStatusEnum NetworkStatus {
			// Reports Disconnected when there is no port.
			get {
				if (m_comPort != null)
					return m_comPort.NetworkStatus;
				else
					return CprNetworkStatusEnum.Disconnected;
			}
		}

		#endregion
		#region Private Data Members

		private ComPort	m_comPort;
		private ComPort m_savedComPort;

		#endregion
	}

	// ----
	#endregion
}
