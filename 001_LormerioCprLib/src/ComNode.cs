using System.Windows.Forms;

namespace Lormerio.CprLib
{
	/// <summary>
	/// Base class for nodes in the tree
	/// </summary>
	public class ComNode
	{
		protected TreeNode m_treeNode;
		protected string m_text;

		public ComNode(TreeNode treeNode)
		{
			m_treeNode = treeNode;
			m_text = "ComNode";
		}

        /// <summary>
        /// Default display text. ToString returns it, so the node's label comes from here.
        /// </summary>
        public virtual string Text
        {
            get { return m_text; }
        }
		/// <summary>
		/// Base defaults: no port, port 0, disconnected, right pane shown. Subclasses override
		/// them.
		/// </summary>
		public virtual ComPort CurComPort
		{
			get { return null; }
		}
		public virtual bool DisplayRightPane()
		{
			return true;
		}

		public virtual int PortNumber
		{
			get { return 0; }
		}

		public virtual CprNetworkStatusEnum NetworkStatus
		{
			get { return CprNetworkStatusEnum.Disconnected; }
		}
		public override string ToString()
		{
			return Text;
		}
	}
}
