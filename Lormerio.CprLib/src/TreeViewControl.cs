/*
 * Hosts a docked TreeView of COM ports and turns what happens in the tree into events for its
 * owner. AddComPorts first compares the old port nodes with the new list and raises remove or
 * update events. It then clears the tree and rebuilds the group and port nodes, raising a setup
 * event for each one. Each node's Tag holds its ComGroupNode or ComPortNode, and PortNodes,
 * FindComTreeNode, SelectedPort and the select handler cast it back. A right click selects the
 * port before the menu opens, so the menu handlers act on that port through SelectedPort.
 */
using System;
using System.Windows.Forms;

namespace Lormerio.CprLib
{
	/// <summary>
	/// The COM port tree: groups of up to ComGroupNode.MaxPorts ports (a ComGroupNode in each
	/// group's TreeNode.Tag), each port a ComPortNode. Selecting a node shows it in the right
	/// pane; the port's context menu closes, disconnects or releases it.
	/// </summary>
	public class TreeViewControl : UserControl
	{
		public TreeView treeView1;
		/// <summary>
		/// Read only inside AddComPorts, so a change shows up at the next rebuild, not at once.
		/// </summary>
		private HideStatus m_hideStatus = HideStatus.Visible;
		private ContextMenuStrip ctxMenuPort;

		public event RemovePortInListViewHandler RemovePortInListViewEvent;
		public event UpdatePortInListViewHandler UpdatePortInListViewEvent;
		public event StatusTextHandler StatusText;
		public event SetupGroupHandlers SetupGroupEvent;
		public event SetupPortHandlers SetupPortEvent;
		public event ProcessDisconnectCommandHandler ProcessDisconnectCommandEvent;
		public event ProcessCloseCommandHandler ProcessCloseCommandEvent;
		public event ReleasePortHandler ReleasePortEvent;

		public TreeViewControl()
		{
			// The order of these three items matters: treeView1_NodeMouseClick enables them by
			// index 0, 1 and 2.
			ctxMenuPort = new ContextMenuStrip();
			ctxMenuPort.Items.Add("Close Com Port", null, new EventHandler(closeMenuItem_Click));
			ctxMenuPort.Items.Add("Disconnect from Device Server", null, new EventHandler(disconnectMenuItem_Click));
			ctxMenuPort.Items.Add("Release Port", null, new EventHandler(releaseMenuItem_Click));
			treeView1 = new TreeView();
			treeView1.Name = "treeView1";
			treeView1.Dock = DockStyle.Fill;
			treeView1.HideSelection = false;
			treeView1.AfterSelect += new TreeViewEventHandler(treeView1_AfterSelect);
			treeView1.NodeMouseClick += new TreeNodeMouseClickEventHandler(treeView1_NodeMouseClick);
			Controls.Add(treeView1);
		}

		public HideStatus InaccessibleHideStatus
		{
			get { return m_hideStatus; }
			set { m_hideStatus = value; }
		}

		public TreeNode SelectedNode
		{
			get { return treeView1.SelectedNode; }
		}

		/// <summary>
		/// Builds the tree anew from the ports. A port that was shown before and is gone now is
		/// removed from the list view; one that stays is updated there.
		/// </summary>
		public ComPortList AddComPorts(ComPortList ports)
		{
			if (ports == null)
				ports = new ComPortList();
			// This must run before Nodes.Clear, because PortNodes reads the old tree. Ports are
			// matched by PortNumber, and if the new list holds the number twice, the later entry
			// is the one passed to the update event.
			foreach (ComPortNode oldNode in PortNodes())
			{
				ComPort found = null;
				foreach (ComPort comPort in ports)
				{
					if (comPort.PortNumber == oldNode.PortNumber)
						found = comPort;
				}
				if (found == null)
				{
					if (RemovePortInListViewEvent != null)
						RemovePortInListViewEvent(oldNode.ComPort);
				}
				else if (UpdatePortInListViewEvent != null)
				{
					UpdatePortInListViewEvent(found);
				}
			}

			treeView1.BeginUpdate();
			treeView1.Nodes.Clear();
			TreeNode groupTn = null;
			ComGroupNode group = null;
			foreach (ComPort comPort in ports)
			{
				// Ports that are not CPR ports and carry no edits are "(Inaccessible)".
				if (m_hideStatus == HideStatus.Hidden && !comPort.IsCprComPort && !comPort.Modified)
					continue;
				// A new group is opened when there is none yet or when AddComPort returns false;
				// the group is created with this port's number as both its first and last number.
				// Hidden ports were skipped above, so they never open a group.
				if (group == null || !group.AddComPort(comPort.PortNumber))
				{
					groupTn = new TreeNode();
					group = new ComGroupNode(groupTn, comPort.PortNumber, comPort.PortNumber);
					groupTn.Tag = group;
					treeView1.Nodes.Add(groupTn);
					if (SetupGroupEvent != null)
						SetupGroupEvent(group);
				}
				// The text is copied again after every port, so the group node ends up with the
				// group's text as it stands after its last port.
				groupTn.Text = group.Text;
				TreeNode portTn = new TreeNode(comPort.ToString());
				ComPortNode portNode = new ComPortNode(portTn, comPort);
				portTn.Tag = portNode;
				// Modified wins over everything: a modified non-CPR port is drawn in
				// ModifiedColor, not InaccessibleColor. An unmodified CPR port keeps the tree's
				// own ForeColor.
				portTn.ForeColor = comPort.Modified ? ComPort.ModifiedColor
					: (comPort.IsCprComPort ? treeView1.ForeColor : ComPort.InaccessibleColor);
				groupTn.Nodes.Add(portTn);
				if (SetupPortEvent != null)
					SetupPortEvent(portNode);
			}
			treeView1.ExpandAll();
			treeView1.EndUpdate();
			// Selecting the first group raises AfterSelect, which sets the status text and the
			// right pane.
			if (treeView1.Nodes.Count > 0)
				treeView1.SelectedNode = treeView1.Nodes[0];
			// The returned list is the one that was used, or a new empty list when null was
			// passed. It still holds the ports that were hidden.
			return ports;
		}

		/// <summary>
		/// Closes every port of the tree that a test left open.
		/// </summary>
		public void CloseAllPorts()
		{
			// Only ports present in the tree are visited, so ports hidden by
			// InaccessibleHideStatus are not closed here.
			foreach (ComPortNode node in PortNodes())
			{
				if (node.ComPort.IsOpen)
					node.ComPort.Close();
			}
		}

		/// <summary>
		/// The group node (isGroup) or the port node whose text, or whose port's name, is nodeText, or null.
		/// </summary>
		public TreeNode FindComTreeNode(string nodeText, bool isGroup)
		{
			foreach (TreeNode groupTn in treeView1.Nodes)
			{
				if (isGroup)
				{
					if (groupTn.Text == nodeText)
						return groupTn;
					continue;
				}
				foreach (TreeNode portTn in groupTn.Nodes)
				{
					// The cast relies on every child of a group holding a ComPortNode, as
					// AddComPorts builds them. The second test matches a port whose ToString() no
					// longer equals the text the node was given. The first match in tree order is
					// returned.
					if (portTn.Text == nodeText || ((ComPortNode)portTn.Tag).ComPort.ToString() == nodeText)
						return portTn;
				}
			}
			return null;
		}

		private System.Collections.Generic.List<ComPortNode> PortNodes()
		{
			// This is a snapshot list, so callers get the nodes in tree order even if the tree is
			// rebuilt afterwards.
			System.Collections.Generic.List<ComPortNode> nodes = new System.Collections.Generic.List<ComPortNode>();
			foreach (TreeNode groupTn in treeView1.Nodes)
			{
				foreach (TreeNode portTn in groupTn.Nodes)
					nodes.Add((ComPortNode)portTn.Tag);
			}
			return nodes;
		}

		private ComPort SelectedPort
		{
			get
			{
				// Gives null when nothing is selected or when the selection is a group node.
				ComPortNode node = treeView1.SelectedNode == null ? null : treeView1.SelectedNode.Tag as ComPortNode;
				return node == null ? null : node.ComPort;
			}
		}

		private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
		{
			ComNode node = e.Node.Tag as ComNode;
			if (node == null)
				return;
			// When CurComPort is null, the status shows only the node's Text.
			ComPort comPort = node.CurComPort;
			if (StatusText != null)
				StatusText(comPort == null ? node.Text :
					string.Format("{0}: {1}, {2}", comPort.BaseName, comPort.ComStatusString, ClsGlobal.FormatNetworkStatusString(comPort)));
			node.DisplayRightPane();
		}

		private void treeView1_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			if (e.Button != MouseButtons.Right || !(e.Node.Tag is ComPortNode))
				return;
			// The clicked node is selected first so that SelectedPort, which the menu handlers
			// read, is this port.
			treeView1.SelectedNode = e.Node;
			ComPort comPort = SelectedPort;
			// Close needs a CPR port that is not Closed, Disconnect needs a CPR port that is not
			// Disconnected, and Release needs a port that is not a CPR port. For example, a
			// non-CPR port enables only Release.
			ctxMenuPort.Items[0].Enabled = comPort.IsCprComPort && comPort.ComStatus != CprPortStatusEnum.Closed;
			ctxMenuPort.Items[1].Enabled = comPort.IsCprComPort && comPort.NetworkStatus != CprNetworkStatusEnum.Disconnected;
			ctxMenuPort.Items[2].Enabled = !comPort.IsCprComPort;
			ctxMenuPort.Show(treeView1, e.Location);
		}

		private void closeMenuItem_Click(object sender, EventArgs e)
		{
			if (SelectedPort != null && ProcessCloseCommandEvent != null)
				ProcessCloseCommandEvent(SelectedPort);
		}

		private void disconnectMenuItem_Click(object sender, EventArgs e)
		{
			if (SelectedPort != null && ProcessDisconnectCommandEvent != null)
				ProcessDisconnectCommandEvent(SelectedPort);
		}

		private void releaseMenuItem_Click(object sender, EventArgs e)
		{
			if (SelectedPort != null && ReleasePortEvent != null)
				ReleasePortEvent(SelectedPort);
		}
	}
}
