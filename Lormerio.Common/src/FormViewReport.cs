/*
 * Shows the text of a report stream in a read-only text box that fills the window and scrolls both
 * ways.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Lormerio.Common
{
    /// <summary>
    /// Shows a catalogue update report.
    /// </summary>
    public class FormViewReport : Form
    {
        public FormViewReport(FileStream reportStream)
        {
            Text = "PIB Update Report";
            ClientSize = new Size(600, 400);
            StartPosition = FormStartPosition.CenterParent;
            TextBox txtReport = new TextBox();
            txtReport.Name = "txtReport";
            txtReport.Multiline = true;
            txtReport.ReadOnly = true;
            txtReport.ScrollBars = ScrollBars.Both;
            txtReport.Dock = DockStyle.Fill;
            // Reading starts at the stream's current position, and disposing the reader also
            // disposes the stream.
            using (StreamReader reader = new StreamReader(reportStream))
            {
                // CRLF first becomes LF so it is not doubled, then every LF becomes CRLF, which a
                // multiline TextBox needs to break lines: "a\r\nb\nc" becomes "a\r\nb\r\nc".
                txtReport.Text = reader.ReadToEnd().Replace("\r\n", "\n").Replace("\n", "\r\n");
            }
            Controls.Add(txtReport);
        }
    }
}
