/*
 * Modal prompt naming the date since when the catalogue has gone without an update. The buttons'
 * DialogResult values give the Yes or No answer, and the caller reads the checkbox through
 * DoNotPrompt after the dialog closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Lormerio.Common
{
    /// <summary>
    /// Reminds the user to update the product catalogue; Yes or No, and whether to stop asking.
    /// </summary>
    public class FormPibUpdate : Form
    {
        private CheckBox chkDoNotPrompt;

        public FormPibUpdate(DateTime promptDate)
        {
            Text = "Update PIB File";
            ClientSize = new Size(380, 130);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            Label lbl = new Label();
            lbl.Text = "The product information (PIB) file has not been updated since " +
                promptDate.ToShortDateString() + ".\nWould you like to update it now?";
            lbl.SetBounds(10, 10, 360, 40);
            chkDoNotPrompt = new CheckBox();
            chkDoNotPrompt.Text = "Do not prompt again";
            chkDoNotPrompt.SetBounds(10, 55, 200, 20);
            Button btnYes = new Button();
            btnYes.Text = "Yes";
            btnYes.DialogResult = DialogResult.Yes;
            btnYes.SetBounds(200, 90, 80, 28);
            Button btnNo = new Button();
            btnNo.Text = "No";
            btnNo.DialogResult = DialogResult.No;
            btnNo.SetBounds(290, 90, 80, 28);
            Controls.AddRange(new Control[] { lbl, chkDoNotPrompt, btnYes, btnNo });
            // Enter answers Yes and Escape answers No.
            AcceptButton = btnYes;
            CancelButton = btnNo;
        }

        public bool DoNotPrompt
        {
            // Read after ShowDialog returns; the checkbox keeps its state once the form has
            // closed.
            get { return chkDoNotPrompt.Checked; }
        }
    }
}
