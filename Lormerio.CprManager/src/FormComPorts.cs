using System;
using System.Drawing;
using System.Windows.Forms;
using Lormerio.CprLib;

namespace Lormerio.CprManager
{
	/// <summary>
	/// Add or remove COM ports: one check box per COM 1 .. ComPort.MAX_PORTS. A box's Tag is the
	/// existing ComPort of that number (null for none); checked means keep or add.
	/// </summary>
	public class FormComPorts : Form
	{
		private CheckBox[] m_checkBoxes = new CheckBox[ComPort.MAX_PORTS];

		public FormComPorts(ComPortList ports)
		{
			Text = "Add / Remove Com Ports";
			ClientSize = new Size(660, 460);
			StartPosition = FormStartPosition.CenterParent;
			Panel panel = new Panel();
			panel.AutoScroll = true;
			panel.SetBounds(8, 8, 644, 400);
			panel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			for (int i = 0; i < m_checkBoxes.Length; i++)
			{
				CheckBox chk = new CheckBox();
				chk.Text = "COM" + (i + 1);
				chk.SetBounds(8 + (i % 8) * 78, 4 + (i / 8) * 24, 76, 22);
				foreach (ComPort port in ports)
				{
					if (port.PortNumber == i + 1)
					{
						chk.Tag = port;
						chk.Checked = !port.NeedsRemoving;
						// A serial port that is no CPR port is not ours to remove.
						chk.Enabled = port.IsCprComPort;
					}
				}
				m_checkBoxes[i] = chk;
				panel.Controls.Add(chk);
			}
			Button btnOK = new Button();
			btnOK.Text = "OK";
			btnOK.DialogResult = DialogResult.OK;
			btnOK.SetBounds(476, 420, 80, 28);
			Button btnCancel = new Button();
			btnCancel.Text = "Cancel";
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.SetBounds(566, 420, 80, 28);
			btnOK.Anchor = btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			Controls.AddRange(new Control[] { panel, btnOK, btnCancel });
			AcceptButton = btnOK;
			CancelButton = btnCancel;
		}

		public CheckBox[] CheckBoxes
		{
			get { return m_checkBoxes; }
		}
	}
}
