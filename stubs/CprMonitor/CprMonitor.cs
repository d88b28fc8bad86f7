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
		// Started as "<StartupPath>\CprMonitor.exe", Mono takes the folder above as the
		// application base; the program's libraries are found beside this file instead.
		string dir = System.IO.Path.GetDirectoryName(typeof(CprMonitor).Assembly.Location.Replace('\\', '/'));
		AppDomain.CurrentDomain.AssemblyResolve += (s, e) =>
			System.Reflection.Assembly.LoadFrom(System.IO.Path.Combine(dir, new System.Reflection.AssemblyName(e.Name).Name + ".dll"));
		Run();
	}

	static void Run()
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
