/*
 * Fills the controls from an Options object, with the numeric values clamped to each control's
 * range. The default port's settings are handed to a ConfigControl. Nothing is written back until
 * the caller calls UpdateOptions. That method copies each control's value into the Options it is
 * given and also sets the static ComGroupNode.MaxPorts.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Lormerio.CprLib;

namespace Lormerio.CprManager
{
	/// <summary>
	/// Edits the Options: search, grouping, colours, device search, FTP timeouts, and the default
	/// port's settings (through a ConfigControl). UpdateOptions writes them back.
	/// </summary>
	public class FormOptions : Form
	{
		private NumericUpDown m_nudSearchTimeout, m_nudPortsPerGroup, m_nudFtpRead, m_nudFtpWrite;
		private CheckBox m_chkNoServiceRollover = new CheckBox();
		private ComboBox m_cboDeviceSearch = new ComboBox();
		private Button[] m_btnColors = new Button[4];
		private ConfigControl m_configControl = new ConfigControl();
		private ComPort m_defaultComPort;

		public FormOptions(Options options)
		{
			Text = "Options";
			ClientSize = new Size(1000, 660);
			StartPosition = FormStartPosition.CenterParent;
			// Rows 0 to 3 hold the numbers, row 4 the device search box, row 5 the rollover check
			// box, and rows 6 to 9 the four colour buttons.
			m_nudSearchTimeout = AddNumber("Search Timeout (sec):", 0, options.SearchTimeout, 1, 600);
			m_nudPortsPerGroup = AddNumber("Com Ports Per Group:", 1, options.ComPortsPerGroup, 1, ComPort.MAX_PORTS);
			m_nudFtpRead = AddNumber("FTP Read Timeout (sec):", 2, options.FtpReadTimeout, 1, 600);
			m_nudFtpWrite = AddNumber("FTP Write Timeout (sec):", 3, options.FtpWriteTimeout, 1, 600);
			AddLabel("Device Search:", 4);
			m_cboDeviceSearch.DropDownStyle = ComboBoxStyle.DropDownList;
			// Lists every DeviceSearch value in enum order, with the enum's int kept as the
			// CprNameValue's Value, and selects the one equal to the current option.
			foreach (DeviceSearch ds in Enum.GetValues(typeof(DeviceSearch)))
			{
				int ndx = m_cboDeviceSearch.Items.Add(new CprNameValue(ds.ToString(), (int)ds));
				if (ds == options.DeviceSearch)
					m_cboDeviceSearch.SelectedIndex = ndx;
			}
			m_cboDeviceSearch.SetBounds(170, 12 + 4 * 28, 110, 22);
			m_chkNoServiceRollover.Text = "No Service Rollover";
			m_chkNoServiceRollover.Checked = options.NoServiceRollover;
			m_chkNoServiceRollover.SetBounds(12, 12 + 5 * 28, 260, 22);
			Controls.AddRange(new Control[] { m_cboDeviceSearch, m_chkNoServiceRollover });
			string[] colorNames = { "Open Port Text", "Open Port Back", "Modified Port", "Inaccessible Port" };
			Color[] colors = { options.ComPortForeOpenColor, options.ComPortBackOpenColor, options.ComPortModifiedColor, options.ComPortInaccessibleColor };
			for (int i = 0; i < m_btnColors.Length; i++)
			{
				AddLabel(colorNames[i] + " Color:", 6 + i);
				Button btn = new Button();
				btn.BackColor = colors[i];
				btn.SetBounds(170, 10 + (6 + i) * 28, 110, 24);
				// btn is declared inside the loop, so each handler captures its own button. The
				// button's BackColor is where the chosen colour is kept until UpdateOptions reads
				// it; cancelling the dialog leaves the colour unchanged.
				btn.Click += delegate
				{
					ColorDialog dlg = new ColorDialog();
					dlg.Color = btn.BackColor;
					if (dlg.ShowDialog(this) == DialogResult.OK)
						btn.BackColor = dlg.Color;
				};
				m_btnColors[i] = btn;
				Controls.Add(btn);
			}

			// The default port's settings: edited on a copy, written back by UpdateOptions.
			m_defaultComPort = new ComPort(0, options.DefaultComPort);
			m_configControl.Options = options;
			m_configControl.DefaultComPort = new ComPort(0);
			m_configControl.CanModifyEvent += delegate { return true; };
			m_configControl.ModifyEvent += delegate { return true; };
			m_configControl.ResetEvent += delegate { return true; };
			m_configControl.SetBounds(296, 4, 700, 610);
			m_configControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			Controls.Add(m_configControl);
			m_configControl.PopulateConfig(m_defaultComPort, null, new CprDeviceProps());

			Button btnOK = new Button();
			btnOK.Text = "OK";
			btnOK.DialogResult = DialogResult.OK;
			btnOK.SetBounds(816, 624, 80, 28);
			Button btnCancel = new Button();
			btnCancel.Text = "Cancel";
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.SetBounds(906, 624, 80, 28);
			btnOK.Anchor = btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			Controls.AddRange(new Control[] { btnOK, btnCancel });
			AcceptButton = btnOK;
			CancelButton = btnCancel;
		}

		private void AddLabel(string text, int row)
		{
			Label lbl = new Label();
			lbl.Text = text;
			lbl.SetBounds(12, 15 + row * 28, 155, 20);
			Controls.Add(lbl);
		}

		private NumericUpDown AddNumber(string text, int row, int value, int min, int max)
		{
			AddLabel(text, row);
			NumericUpDown nud = new NumericUpDown();
			nud.Minimum = min;
			nud.Maximum = max;
			// NumericUpDown throws when Value is outside Minimum..Maximum, so the stored value is
			// clamped first. For example, a stored ComPortsPerGroup of 0 shows as 1.
			nud.Value = Math.Max(min, Math.Min(max, value));
			nud.SetBounds(170, 12 + row * 28, 110, 22);
			Controls.Add(nud);
			return nud;
		}

		public void UpdateOptions(Options options)
		{
			m_configControl.ServiceControl.CommitPorts();
			options.SearchTimeout = (int)m_nudSearchTimeout.Value;
			options.ComPortsPerGroup = (int)m_nudPortsPerGroup.Value;
			// Only groups built afterwards use the new count; this method does not regroup an
			// existing tree.
			ComGroupNode.MaxPorts = options.ComPortsPerGroup;
			options.FtpReadTimeout = (int)m_nudFtpRead.Value;
			options.FtpWriteTimeout = (int)m_nudFtpWrite.Value;
			options.DeviceSearch = (DeviceSearch)((CprNameValue)m_cboDeviceSearch.SelectedItem).Value;
			options.NoServiceRollover = m_chkNoServiceRollover.Checked;
			// The indexes 0 to 3 follow the order of colorNames and colors in the constructor.
			options.ComPortForeOpenColor = m_btnColors[0].BackColor;
			options.ComPortBackOpenColor = m_btnColors[1].BackColor;
			options.ComPortModifiedColor = m_btnColors[2].BackColor;
			options.ComPortInaccessibleColor = m_btnColors[3].BackColor;
			// Options now refers to this form's own m_defaultComPort object.
			options.DefaultComPort = m_defaultComPort;
		}
	}
}
