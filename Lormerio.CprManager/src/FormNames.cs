/*
 * Builds one label and text box row for the device name, then one row per port, each 28 pixels
 * below the previous one. The OK and Cancel buttons and the client height follow from the row
 * count.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Lormerio.CprManager
{
	/// <summary>Names a device and each of its ports.</summary>
	public class FormNames : Form
	{
		private TextBox m_txtDevice;
		private TextBox[] m_txtPorts;

		public FormNames(int numberOfPorts, string deviceName, string[] portNames)
		{
			Text = "Device and Port Names";
			StartPosition = FormStartPosition.CenterParent;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = false;
			m_txtDevice = AddRow("Device Name:", deviceName, 0);
			m_txtPorts = new TextBox[numberOfPorts];
			for (int i = 0; i < numberOfPorts; i++)
				m_txtPorts[i] = AddRow("Port " + (i + 1) + " Name:", portNames[i], i + 1);
			// For example, 4 ports give y = 16 + 5 * 28 = 156, which puts the buttons under the
			// last row and makes the client height 196.
			int y = 16 + (numberOfPorts + 1) * 28;
			Button btnOK = new Button();
			btnOK.Text = "OK";
			btnOK.DialogResult = DialogResult.OK;
			btnOK.SetBounds(166, y, 80, 28);
			Button btnCancel = new Button();
			btnCancel.Text = "Cancel";
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.SetBounds(256, y, 80, 28);
			Controls.AddRange(new Control[] { btnOK, btnCancel });
			AcceptButton = btnOK;
			CancelButton = btnCancel;
			ClientSize = new Size(350, y + 40);
		}

		private TextBox AddRow(string label, string text, int row)
		{
			Label lbl = new Label();
			lbl.Text = label;
			lbl.SetBounds(12, 15 + row * 28, 110, 20);
			TextBox txt = new TextBox();
			txt.Text = text;
			// MaxLength limits typing only; text set from deviceName or portNames is not cut to 33
			// characters.
			txt.MaxLength = 33;
			txt.SetBounds(126, 12 + row * 28, 210, 22);
			Controls.Add(lbl);
			Controls.Add(txt);
			return txt;
		}

		public string DeviceName
		{
			get { return m_txtDevice.Text; }
		}

		public string[] PortNames
		{
			// Returns a new array on each call, in port row order.
			get { return Array.ConvertAll(m_txtPorts, t => t.Text); }
		}
	}
}
