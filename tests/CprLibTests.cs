/*
 * Exercises the library's port, filter, error, device and tree types in process, plus FTP against
 * the local server that Helpers.StartFtp starts. Port settings are checked through PortInfo, which
 * one ComPort produces and another consumes. Filters are checked through merging and through their
 * Binary form, and the tree through grouping under a lowered ComGroupNode.MaxPorts. The filter
 * test writes a registry value under the current user and deletes it in finally.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Lormerio;
using Lormerio.CprLib;
using Xunit;

namespace Tests
{
	[Collection("serial")]
	public class CprLibTests
	{
		[Fact]
		public void PortInfoRoundTripKeepsServicesKeyAndListenMode()
		{
			ComPort port = new ComPort(5);
			port.AddService(new Device("IP", "10.1.2.3", 10001));
			port.AddService(new Device("IP", "10.1.2.4", 10002));
			port.AesKeyLength = 128;
			port.AesKeyString = "00112233445566778899AABBCCDDEEFF";
			ComPort copy = new ComPort(5);
			// Assigning PortInfo rebuilds the copy's services and key from the structure the first
			// port produced.
			copy.PortInfo = port.PortInfo;
			Assert.Equal(2, copy.NumServices);
			Assert.Equal("10.1.2.4", copy.Services[1].IPAddrString);
			Assert.Equal(10002, copy.Services[1].IPPort);
			Assert.Equal("00112233445566778899AABBCCDDEEFF", copy.AesKeyString);

			// A listening port keeps its TCP ports but not the peer addresses.
			port.ListenMode = 2;
			copy.PortInfo = port.PortInfo;
			Assert.Equal(2, copy.ListenMode);
			Assert.Equal(2, copy.NumServices);
			Assert.Equal("0.0.0.0", copy.Services[1].IPAddrString);
			Assert.Equal(10002, copy.Services[1].IPPort);
		}

		[Fact]
		public void ServiceCorrectedFromABadAddressKeepsItsRow()
		{
			ComPort port = new ComPort(5);
			port.AddService(new Device("IP", "192.168.1.500"));
			port.Services[0].IPAddrString = "192.168.1.51";
			port.Services[0].IPPort = 4005;
			Assert.Equal("192.168.1.51", port.Services[0].IPAddrString);
			// CheckForRemovals gets one address box and one port box that match the corrected
			// service, so the service stays and the count is 1.
			port.CheckForRemovals(new[] { new TextBox { Text = "192.168.1.51" } }, new[] { new TextBox { Text = "4005" } });
			Assert.Equal(1, port.Services.Count);

			// A service given by host name keeps it in the port's copy.
			ComPort named = new ComPort(6);
			named.AddService(new Device("IP", "server.local", 10001));
			Assert.Equal("server.local", named.Copy(new ComPort(6)).Services[0].IPAddrString);
		}

		[Fact]
		public void FiltersMergeByOrAndSurviveTheirBinaryForm()
		{
			CprFilterData a = new CprFilterData { CprEventLogFilter = 0x1, CprComPorts = new uint[8] };
			a.CprComPorts[0] = 0x10;
			CprFilterData b = new CprFilterData { CprEventLogFilter = 0x4, CprTraceFlags = 0x80000001, CprComPorts = new uint[8] };
			b.CprComPorts[7] = 0x80000000;
			// a is active and b is not, yet both are ORed in: 0x1 | 0x4 gives 0x5, and each COM
			// port word comes from whichever filter set it.
			CprFilterData merged = ClsGlobal.MergeFilterData(new CprFilter[] { new CprFilter(true, "a", a), new CprFilter(false, "b", b) });
			Assert.Equal(0x5u, merged.CprEventLogFilter);
			Assert.Equal(0x10u, merged.CprComPorts[0]);
			Assert.Equal(0x80000000u, merged.CprComPorts[7]);
			// A null filter array yields zeroed data and does not throw.
			Assert.Equal(0u, ClsGlobal.MergeFilterData(null).CprEventLogFilter);

			// A new filter around b is turned into bytes and read back into an empty CprFilter,
			// which restores Active, the trace flags and the last COM port word.
			byte[] bin = new CprFilter(true, "b", b).Binary;
			Assert.Equal(new byte[] { 1, 0, 0, 0, 4 }, new ArraySegment<byte>(bin, 0, 5));
			CprFilter back = new CprFilter();
			back.Binary = bin;
			Assert.True(back.Active);
			Assert.Equal(0x80000001u, back.Data.CprTraceFlags);
			Assert.Equal(0x80000000u, back.Data.CprComPorts[7]);

			// A value under Filters that is not a filter record is reported, and no filter is active.
			using (Microsoft.Win32.RegistryKey filters = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\Lormerio\CPR\Filters"))
			{
				// The report's message box is closed with Done, and the value is deleted in
				// finally even when an assertion fails, so later runs do not see it.
				filters.SetValue("not a filter", "text");
				try
				{
					using (Helpers.Answer("Done"))
						Assert.Null(ClsGlobal.GetActiveFilters());
				}
				finally
				{
					filters.DeleteValue("not a filter");
				}
			}
		}

		[Fact]
		public void ErrorTextNamesTheDriverCode()
		{
			Assert.Contains("'Port Not Found'", Error.GetExceptionString(CprIf.CPRCUSTOM_STATUS_PORT_NOT_FOUND));
			Assert.Contains("'No Devices Found'", Error.GetExceptionString(-5));
			// -100 has no named code, so its 32-bit two's-complement form, 0xffffff9c, is printed.
			Assert.Contains("Unknown Error occurred: 0xffffff9c", Error.GetExceptionString(-100));
		}

		[Fact]
		public void DeviceHostAndMacChecks()
		{
			// Six colon-separated hex pairs pass; five pairs, or a pair that is not hex, fail.
			Assert.True(Device.IsMacAddress("00:20:4a:01:02:03"));
			Assert.False(Device.IsMacAddress("00:20:4a:01:02"));
			Assert.False(Device.IsMacAddress("00:20:4a:01:02:zz"));
			Assert.True(Device.IsHostName("server.local"));
			// Neither a dotted IPv4 address nor a colon form counts as a host name.
			Assert.False(Device.IsHostName("10.0.0.1"));
			Assert.False(Device.IsHostName("ab:cd"));
		}

		[Fact]
		public void TreeGroupsPortsAndHidesInaccessible()
		{
			// MaxPorts is static, so it is saved here and restored in finally for the tests that
			// follow.
			int saved = ComGroupNode.MaxPorts;
			try
			{
				// Worked: with at most two ports per group, ports 1, 3 and 7 give "Com 1 - 3" and
				// "Com 7 - 7".
				ComGroupNode.MaxPorts = 2;
				TreeViewControl tree = new TreeViewControl();
				ComPortList ports = new ComPortList();
				foreach (int n in new int[] { 1, 3, 7 })
				{
					ComPort p = new ComPort(n);
					p.Modified = false;
					ports.Add(p);
				}
				// Port 3 is flagged as not a CPR port, which makes it the one hidden below.
				ports[1].IsCprComPort = false;
				tree.AddComPorts(ports);
				Assert.Equal(2, tree.treeView1.Nodes.Count);
				Assert.Equal("Com 1 - 3", tree.treeView1.Nodes[0].Text);
				Assert.Equal("Com 7 - 7", tree.treeView1.Nodes[1].Text);
				Assert.NotNull(tree.FindComTreeNode(ports[2].ToString(), false));

				tree.InaccessibleHideStatus = HideStatus.Hidden;
				// Rebuilt with inaccessible ports hidden, only 1 and 7 remain and fit in one
				// group, so its label becomes "Com 1 - 7".
				tree.AddComPorts(ports);
				Assert.Null(tree.FindComTreeNode(ports[1].ToString(), false));
				Assert.Equal("Com 1 - 7", tree.treeView1.Nodes[0].Text);
			}
			finally
			{
				ComGroupNode.MaxPorts = saved;
			}
		}

		[Fact]
		public void FtpUploadDownloadAndBadLogin()
		{
			string folder;
			using (System.Diagnostics.Process ftp = Helpers.StartFtp(out folder))
			{
				try
				{
					Device device = new Device("IP", "127.0.0.1", 10001);
					FTPConnection conn = new FTPConnection(device);
					conn.Open("127.0.0.1", "admin", "PASS");
					conn.SendStream(new MemoryStream(Encoding.ASCII.GetBytes("hello device\r\n")), "note.txt", FTPFileTransferType.Binary);
					MemoryStream back = new MemoryStream();
					// Downloads the uploaded file into memory; the bytes must match exactly, CR LF
					// included.
					conn.GetStream("note.txt", back, FTPFileTransferType.Binary);
					Assert.Equal("hello device\r\n", Encoding.ASCII.GetString(back.ToArray()));
					conn.CloseNoWait();

					FTPConnection bad = new FTPConnection(device);
					Exception e = Assert.ThrowsAny<Exception>(() => bad.Open("127.0.0.1", "admin", "wrong"));
					// 530 is the FTP reply code for a refused login.
					Assert.Contains("530", e.Message);
				}
				finally
				{
					// Killing the server in finally frees port 21 for the next FTP test, even when
					// an assertion failed.
					ftp.Kill();
				}
			}
		}
	}
}
