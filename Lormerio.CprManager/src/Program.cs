using System;
using System.Windows.Forms;
using Lormerio.CprLib;

namespace Lormerio.CprManager
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.Run(new FormMain());
		}
	}

	public partial class FormMain
	{
		/// <summary>The window title; the constructor appends the version.</summary>
		public static string appName = ClsGlobal.GetManagerTitle();
	}
}
