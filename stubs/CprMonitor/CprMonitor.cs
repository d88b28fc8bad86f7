// Stand-in for CprMonitor.exe, the separate monitor program that CprManager launches from its
// Tools menu. That program is not part of these sources; this window only carries its title.
using System;
using System.Windows.Forms;
using Lormerio.CprLib;

static class CprMonitor
{
	[STAThread]
	static void Main()
	{
		Form form = new Form();
		form.Text = ClsGlobal.GetMonitorTitle();
		Label label = new Label();
		label.Text = "Stand-in for the CPR Monitor program, which is not part of these sources.";
		label.Dock = DockStyle.Fill;
		form.Controls.Add(label);
		Application.Run(form);
	}
}
