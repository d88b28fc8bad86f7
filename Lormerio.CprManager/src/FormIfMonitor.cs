/*
 * Opens the CPR interface event log buffer when the form loads and drains it once. A 500 ms timer
 * then drains it again on every tick. On close the timer is stopped before the buffer is closed,
 * so no tick reads after _CloseEventLogBuffer. If opening fails, the exception message replaces
 * the log text and the timer never starts.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Lormerio.CprLib;

namespace Lormerio.CprManager
{
	public delegate void ClipboardEventHandler(string text);

	/// <summary>
	/// Shows the CPR interface log, read through CprIfWrapper's event log calls; Copy hands the
	/// text to ClipboardEvent, and does nothing while the log is empty.
	/// </summary>
	public class FormIfMonitor : Form
	{
		private TextBox m_txtLog = new TextBox();
		private Timer m_timer = new Timer();

		public event ClipboardEventHandler ClipboardEvent;

		public FormIfMonitor()
		{
			Text = "CPR Interface Logging";
			ClientSize = new Size(640, 420);
			m_txtLog.Multiline = true;
			m_txtLog.ReadOnly = true;
			m_txtLog.ScrollBars = ScrollBars.Both;
			m_txtLog.WordWrap = false;
			m_txtLog.SetBounds(8, 8, 624, 364);
			m_txtLog.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			Button btnCopy = new Button();
			btnCopy.Text = "Copy";
			btnCopy.SetBounds(462, 382, 80, 28);
			btnCopy.Click += delegate { if (ClipboardEvent != null && m_txtLog.TextLength > 0) ClipboardEvent(m_txtLog.Text); };
			Button btnClose = new Button();
			btnClose.Text = "Close";
			btnClose.DialogResult = DialogResult.Cancel;
			btnClose.SetBounds(552, 382, 80, 28);
			btnCopy.Anchor = btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			Controls.AddRange(new Control[] { m_txtLog, btnCopy, btnClose });
			CancelButton = btnClose;
			m_timer.Interval = 500;
			m_timer.Tick += delegate { ReadLog(); };
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			try
			{
				ClsGlobal.g_cprIf._GetEventLogBuffer(256);
				ReadLog();
				m_timer.Start();
			}
			catch (Exception ex)
			{
				m_txtLog.Text = ex.Message;
			}
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			m_timer.Stop();
			ClsGlobal.g_cprIf._CloseEventLogBuffer();
			base.OnFormClosed(e);
		}

		/// <summary>Appends every record logged since the last read.</summary>
		private void ReadLog()
		{
			StringBuilder sb = new StringBuilder();
			try
			{
				// The loop ends only when _GetNextEventLog throws. The records gathered before
				// that are still appended, because sb lives outside the try.
				while (true)
				{
					CprEventLog el = ClsGlobal.g_cprIf._GetNextEventLog();
					// The message bytes are read as ASCII and trailing NUL padding is stripped.
					string msg = Encoding.ASCII.GetString(el.msg).TrimEnd('\0');
					// ticks is treated as a UTC FILETIME and shown in local time. The port number
					// is left-aligned in 4 characters and the status, as a number, is
					// right-aligned in 4.
					sb.AppendFormat("{0:HH:mm:ss.fff}  COM{1,-4} {2,4}  {3}\r\n", DateTime.FromFileTimeUtc((long)el.ticks).ToLocalTime(), el.comPort, (int)el.status, msg);
				}
			}
			catch
			{
				// "EMPTY": no more records for now.
			}
			if (sb.Length > 0)
				m_txtLog.AppendText(sb.ToString());
		}
	}
}
