using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;

namespace Tests
{
	/// <summary>Per-test driver stand-in files and reflection access to the program's private members.</summary>
	static class Helpers
	{
		public static string TempDir()
		{
			string dir = Path.Combine(Path.GetTempPath(), "cprtest-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}

		/// <summary>Points the driver stand-in at an empty state file and the given device file.</summary>
		public static string FreshDriver(string devices = "")
		{
			string dir = TempDir();
			Environment.SetEnvironmentVariable("CPRIF_STATE", Path.Combine(dir, "state"));
			File.WriteAllText(Path.Combine(dir, "devices"), devices);
			Environment.SetEnvironmentVariable("CPRIF_DEVICES", Path.Combine(dir, "devices"));
			return dir;
		}

		public static object Call(object target, string method, params object[] args)
		{
			MethodInfo mi = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
			try { return mi.Invoke(target, args); }
			catch (TargetInvocationException e) { throw e.InnerException; }
		}

		public static T Field<T>(object target, string name)
		{
			return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
		}

		/// <summary>Runs the message loop until the condition holds, for at most 15 s.</summary>
		public static void WaitUntil(Func<bool> done)
		{
			Stopwatch sw = Stopwatch.StartNew();
			while (!done() && sw.ElapsedMilliseconds < 15000)
				System.Windows.Forms.Application.DoEvents();
			if (!done())
				throw new TimeoutException();
		}

		/// <summary>Answers the program's message boxes: clicks the button with this text in any open form.</summary>
		public static System.Windows.Forms.Timer Answer(string button)
		{
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
			timer.Tick += delegate
			{
				foreach (System.Windows.Forms.Form f in System.Windows.Forms.Application.OpenForms)
					foreach (System.Windows.Forms.Control c in f.Controls)
						if (c is System.Windows.Forms.Button && c.Text.Replace("&", "") == button)
						{
							((System.Windows.Forms.Button)c).PerformClick();
							return;
						}
			};
			timer.Start();
			return timer;
		}

		/// <summary>Starts the Evolution FTP stand-in on 127.0.0.1:21 serving a copy of its config.xml.</summary>
		public static Process StartFtp(out string folder)
		{
			folder = TempDir();
			string stubs = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "stubs", "EvolutionFtp");
			File.Copy(Path.Combine(stubs, "config.xml"), Path.Combine(folder, "config.xml"));
			Process p = Process.Start(new ProcessStartInfo("/usr/bin/python3", "\"" + Path.Combine(stubs, "evolution_ftp.py") + "\" \"" + folder + "\"") { UseShellExecute = false });
			for (int i = 0; i < 50; i++)
			{
				if (p.HasExited)
					throw new Exception("FTP stand-in could not listen on 127.0.0.1:21 (another one running?)");
				try { new TcpClient("127.0.0.1", 21).Close(); return p; }
				catch (SocketException) { Thread.Sleep(100); }
			}
			throw new Exception("FTP stand-in did not start");
		}
	}
}
