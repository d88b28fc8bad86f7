using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using Lormerio.CprManager;
using Xunit;

namespace Tests
{
	[Collection("serial")]
	public class PluginTests
	{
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
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			CharGenControl gen = new CharGenControl();
			Helpers.Field<TextBox>(gen, "txtTcpPortListen").Text = port.ToString();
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
					Assert.Matches("^[ -~\r\n]+$", text);

					Panel bottom = Helpers.Field<Panel>(gen, "panelBottom");
					Stopwatch shown = Stopwatch.StartNew();
					while (bottom.Controls.Count == 0 && shown.ElapsedMilliseconds < 10000)
						Application.DoEvents();
					ConnectControl cc = (ConnectControl)bottom.Controls[0];
					Helpers.Call(cc, "btnDisconnect_Click", null, EventArgs.Empty);
					Stopwatch sw = Stopwatch.StartNew();
					int last = 1;
					while (last != 0 && sw.ElapsedMilliseconds < 10000)
					{
						Application.DoEvents();
						if (stream.DataAvailable || client.Client.Poll(0, SelectMode.SelectRead))
							last = stream.Read(buf, 0, buf.Length);
					}
					Assert.Equal(0, last);
				}
			}
			finally
			{
				Helpers.Call(gen, "btnListen_Click", null, EventArgs.Empty);
			}
		}
	}
}
