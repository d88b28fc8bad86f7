/*
 * Wraps a WinForms TreeNode as a communication-tree entry whose virtual members give base answers
 * for port, port number, connection status and right-pane display. Text is a copy of the node's
 * text taken at construction, while ToString reads the node live.
 */
namespace Lormerio.CprLib {
	using System.Windows.Forms;

	#region ComNode class definition
	// ----

	public class ComNode {
		#region Constructor(s)

		public ComNode (TreeNode treeNode) {
			m_treeNode = treeNode;
			// Snapshot: renaming the tree node later changes ToString but not Text.
			m_text = m_treeNode.Text;
		}

		#endregion
		#region Public Methods

		// ----
		/// <summary>
		/// Base defaults: no port, port 0, disconnected, no right pane. Subclasses override
		/// them.
		/// </summary>
		virtual public bool DisplayRightPane () {
			return false;
		}

		// ----
		public override string ToString () {
			return m_treeNode.Text;
		}

		#endregion
		#region Public Properties

		// ----
		virtual public ComPort CurComPort {
			get {
				return null;
			}
		}

		// ----
		virtual public int PortNumber {
			get {
				return 0;
			}
		}

		// ----
		virtual public string Text {
			get {
				return m_text;
			}
		}

		// ----
		virtual public CprNetworkStatusEnum NetworkStatus	{
			get {
				return CprNetworkStatusEnum.Disconnected;
			}
		}

		#endregion

		protected string m_text;
		protected TreeNode m_treeNode;
	}

	// ----
	#endregion
}
