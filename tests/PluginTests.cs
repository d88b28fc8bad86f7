/*
 * Drives two plugin controls through their private click and tick handlers, called by reflection.
 * CharGenControl listens on a free loopback port and streams printable characters to a client. It
 * shows a ConnectControl for each client, whose Disconnect closes the socket, and it is then
 * restarted at once. The Open/Close test opens a COM 21 added through the driver, reads and sets
 * its modem lines, and closes it. Helpers.Call, Field and WaitUntil reach private members and pump
 * the message loop while waiting.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using Lormerio.CprLib;
using Lormerio.CprManager;
using Xunit;

namespace Tests
{
	[Collection("serial")]
	public class PluginTests
	{
		/// <summary>
		/// Pumps the message loop between checks so the control's UI-thread work runs. Returns the
		/// number of bytes read, or -1 if none arrive within the timeout.
		/// </summary>
		private static int Receive(NetworkStream stream, byte[] buf, int timeoutMs)
		{
			Stopwatch sw = Stopwatch.StartNew();
			while (sw.ElapsedMilliseconds < timeoutMs)
			{
				Application.DoEvents();
				if (stream.DataAvailable)
					return stream.Read(buf, 0, buf.Length);
			}
			return -1;
		}

		[Fact]
		public void CharGenSendsCharactersToAClientUntilDisconnected()
		{
			// Binding port 0 lets the OS pick a free port, which is released and typed into the
			// control's listen box.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			CharGenControl gen = new CharGenControl();
			Helpers.Field<TextBox>(gen, "txtTcpPortListen").Text = port.ToString();
			// The Listen handler toggles, and this first call starts listening.
			Helpers.Call(gen, "btnListen_Click", null, EventArgs.Empty);
			try
			{
				using (TcpClient client = new TcpClient("127.0.0.1", port))
				{
					NetworkStream stream = client.GetStream();
					byte[] buf = new byte[4096];
					int n = Receive(stream, buf, 10000);
					Assert.True(n > 0);
					string text = Encoding.ASCII.GetString(buf, 0, n);
					// Only printable ASCII, space through tilde, and CR LF may appear.
					Assert.Matches("^[ -~\r\n]+$", text);

					Panel bottom = Helpers.Field<Panel>(gen, "panelBottom");
					Stopwatch shown = Stopwatch.StartNew();
					// Waits up to 10 s for the control to add a ConnectControl for the accepted
					// client.
					while (bottom.Controls.Count == 0 && shown.ElapsedMilliseconds < 10000)
						Application.DoEvents();
					ConnectControl cc = (ConnectControl)bottom.Controls[0];
					Helpers.Call(cc, "btnDisconnect_Click", null, EventArgs.Empty);
					Stopwatch sw = Stopwatch.StartNew();
					int last = 1;
					// Read returns 0 once the server closes. Poll with SelectRead is also true on
					// a closed connection, so the loop sees the close even when no data is
					// pending.
					while (last != 0 && sw.ElapsedMilliseconds < 10000)
					{
						Application.DoEvents();
						if (stream.DataAvailable || client.Client.Poll(0, SelectMode.SelectRead))
							last = stream.Read(buf, 0, buf.Length);
					}
					// A value still at 1 means no close arrived within 10 s.
					Assert.Equal(0, last);
				}

				// Stop, then Listen again at once, while the discovery worker still holds its UDP port.
				Helpers.Call(gen, "btnListen_Click", null, EventArgs.Empty);
				using (Helpers.Answer("OK"))
					Helpers.Call(gen, "btnListen_Click", null, EventArgs.Empty);
				// "Stop" on the button means listening resumed.
				Assert.Equal("Stop", Helpers.Field<Button>(gen, "btnListen").Text);
			}
			finally
			{
				// One more toggle, which stops the listener left running by the restart.
				Helpers.Call(gen, "btnListen_Click", null, EventArgs.Empty);
			}
		}

		/// <summary>Open/Close from Plugins/ on COM 21: a socat pty linked to a local TCP listener, with the
		/// modem lines stand-in preloaded by test.sh.</summary>
		[Fact]
		public void OpenCloseOpensThePortShowsItsLinesAndClosesIt()
		{
			// FreshDriver runs first, so the added port 21 is the only port in the driver.
			Helpers.FreshDriver();
			TcpListener device = new TcpListener(IPAddress.Loopback, 0);
			device.Start();
			ComPort added = new ComPort(21);
			added.AddService(new Device("IP", "127.0.0.1", ((IPEndPoint)device.LocalEndpoint).Port));
			new CprIfWrapper().AddPort(added);
			// socat makes a pty linked as COM21 in the working directory and forwards it to the
			// TCP listener that is port 21's service.
			Process socat = Process.Start(new ProcessStartInfo("socat", "pty,link=COM21,raw,echo=0 tcp:127.0.0.1:" + ((IPEndPoint)device.LocalEndpoint).Port) { UseShellExecute = false });
			try
			{
				// The link appears only after socat starts, so the test waits for the file.
				Helpers.WaitUntil(() => File.Exists("COM21"));
				using (FormMain form = new FormMain())
				{
					// Only Com 21 was added, so it is the first port in the list.
					ComPort port = Helpers.Field<ComPortList>(form, "m_comPorts")[0];
					form.UpdateTestTab(port);
					// UpdateTestTab fills ComPortTests, and the Open/Close control is found by its
					// ToString.
					Control test = Array.Find(port.ComPortTests, t => t.ToString() == "Open/Close");
					Label status = Helpers.Field<Label>(test, "lblPortStatus");
					Helpers.Call(test, "btnOpenClose_Click", null, EventArgs.Empty);
					Helpers.WaitUntil(() => status.Text == "Open");
					// timer1_Tick is called directly so the line display refreshes without waiting
					// for the timer.
					Helpers.Call(test, "timer1_Tick", null, EventArgs.Empty);
					Assert.True(Helpers.Field<Button>(test, "btnDTRLo1").Enabled);
					foreach (string line in new[] { "rbnCTSHi1", "rbnDSRHi1", "rbnDCDHi1", "rbnDTRHi1" })
						Assert.True(Helpers.Field<RadioButton>(test, line).Checked, line);
					// After lowering DTR and refreshing again, DTR must show low.
					Helpers.Call(test, "btnDTRLo_Click", null, EventArgs.Empty);
					Helpers.Call(test, "timer1_Tick", null, EventArgs.Empty);
					Assert.True(Helpers.Field<RadioButton>(test, "rbnDTRLo1").Checked);
					Helpers.Call(test, "btnOpenClose_Click", null, EventArgs.Empty);
					Helpers.Call(test, "btnOpenClose_Click", null, EventArgs.Empty);   // a second Close while the first runs
					Helpers.WaitUntil(() => status.Text == "Closed");
				}
			}
			finally
			{
				socat.Kill();
				File.Delete("COM21");
				// Cleanup kills socat, removes the COM21 link and stops the listener, even when a
				// step failed.
				device.Stop();
			}
		}
	}
}
