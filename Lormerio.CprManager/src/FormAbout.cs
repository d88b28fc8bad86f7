/*
 * Builds a fixed-size About dialog in code: a bold title label, a version label and an OK button.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Lormerio.CprLib;

namespace Lormerio.CprManager
{
	/// <summary>The About box: the program's title and version.</summary>
	public class FormAbout : Form
	{
		public FormAbout()
		{
			Text = "About " + ClsGlobal.GetManagerTitle();
			ClientSize = new Size(360, 130);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			Label lblTitle = new Label();
			lblTitle.Text = ClsGlobal.GetManagerTitle();
			lblTitle.Font = new Font(Font, FontStyle.Bold);
			lblTitle.SetBounds(16, 16, 330, 20);
			Label lblVersion = new Label();
			// The version is read from the executing assembly, which is the one containing this
			// form.
			lblVersion.Text = "Version " + Lormerio.Common.EvletixCommon.GetVersion(Assembly.GetExecutingAssembly().GetName().Version);
			lblVersion.SetBounds(16, 44, 330, 20);
			Button btnOK = new Button();
			btnOK.Text = "OK";
			btnOK.DialogResult = DialogResult.OK;
			btnOK.SetBounds(264, 90, 80, 28);
			Controls.AddRange(new Control[] { lblTitle, lblVersion, btnOK });
			// Esc and Enter both click OK, so the dialog closes with DialogResult.OK either way.
			AcceptButton = CancelButton = btnOK;
		}
	}
}
