/*
 * Drives CprIfWrapper against a driver library whose state and device list come from files named
 * by the CPRIF_STATE and CPRIF_DEVICES environment variables. Helpers.FreshDriver points both at a
 * new folder before each test. Ports are added, modified, removed, exported and imported, and
 * devices are listed from the device file.
 */
using System;
using System.IO;
using Lormerio.CprLib;
using Xunit;

namespace Tests
{
	/// <summary>The driver stand-in (libsCprIF.so) reached through the program's CprIfWrapper.</summary>
	[Collection("serial")]
	public class DriverTests
	{
		/// <summary>
		/// A linear search by PortNumber that returns null when the list has no such port.
		/// </summary>
		private static ComPort Find(ComPortList list, int number)
		{
			foreach (ComPort p in list)
				if (p.PortNumber == number)
					return p;
			return null;
		}

		[Fact]
		public void AddedPortComesBackWithItsSettingsAndOtherSerialPortsAreNotCpr()
		{
			Helpers.FreshDriver();
			CprIfWrapper cprIf = new CprIfWrapper();
			ComPort port = new ComPort(5);
			port.AddService(new Device("IP", "127.0.0.1", 10001));
			port.AddService(new Device("IP", "127.0.0.2", 10002));
			port.KeepAliveOnOff = true;
			cprIf.AddPort(port);
			// A file named COM9 in the working directory is listed as serial port 9, which the
			// driver did not add and reports as not a CPR port.
			File.WriteAllText("COM9", "");
			try
			{
				ComPortList ports = cprIf.GetComPorts();
				ComPort back = Find(ports, 5);
				Assert.True(back.IsCprComPort);
				Assert.Equal(2, back.NumServices);
				Assert.Equal("127.0.0.2", back.Services[1].IPAddrString);
				Assert.True(back.KeepAliveOnOff);
				Assert.False(Find(ports, 9).IsCprComPort);
			}
			finally
			{
				// Deleted in finally so that no later test lists COM9.
				File.Delete("COM9");
			}
		}

		[Fact]
		public void ModifyThenRemoveAndUnknownPortError()
		{
			Helpers.FreshDriver();
			CprIfWrapper cprIf = new CprIfWrapper();
			ComPort port = new ComPort(6);
			cprIf.AddPort(port);
			port.ConnectionTimeout = 42;
			// ModifyPort writes the changed timeout, and GetComPorts reads it back as 42.
			cprIf.ModifyPort(port);
			Assert.Equal(42, Find(cprIf.GetComPorts(), 6).ConnectionTimeout);
			// Adding a port number that already exists throws.
			Assert.Throws<ApplicationException>(() => cprIf.AddPort(6, port.PortInfo));
			cprIf.RemovePort(port);
			Assert.Null(Find(cprIf.GetComPorts(), 6));
			ApplicationException e = Assert.Throws<ApplicationException>(() => cprIf.RemovePort(new ComPort(7)));
			Assert.Contains("'Port Not Found'", e.Message);
		}

		[Fact]
		public void ConfigFileExportImportRoundTrip()
		{
			string dir = Helpers.FreshDriver();
			CprIfWrapper cprIf = new CprIfWrapper();
			ComPort a = new ComPort(3);
			a.AddService(new Device("IP", "192.0.2.7", 4001));
			ComPort b = new ComPort(4);
			b.UseRFC2217 = true;
			string file = Path.Combine(dir, "ports.cpc");
			// Export returns 0 on success.
			Assert.Equal(0, cprIf.CprConfigFileExport(file, new CprPortInfo[] { a.PortInfo, b.PortInfo }));
			CprPortInfo[] infos = cprIf.CprConfigFileImport(file);
			Assert.Equal(2, infos.Length);
			// Import returns the infos in export order: port 3 with its address, then port 4 with
			// its RFC 2217 flag stored as 1.
			ComPort a2 = new ComPort(3) { PortInfo = infos[0] };
			Assert.Equal("192.0.2.7", a2.Services[0].IPAddrString);
			Assert.Equal(1, infos[1].UseRFC2217);
			// A file that holds no port records makes the import throw.
			File.WriteAllText(file, "not a port file");
			Assert.Throws<ApplicationException>(() => cprIf.CprConfigFileImport(file));
		}

		[Fact]
		public void FindDevicesListsTheDeviceFile()
		{
			// Each line is one device. The assertions read its ID, address, last MAC byte, second
			// port name and second TCP port.
			Helpers.FreshDriver("C4|192.0.2.10|00:20:4a:00:00:01|Lab Server|Port A|Port B|10001|10002\n" +
				"E2|192.0.2.11|00:20:4a:00:00:02|Evo|Line One|Line Two|10001|10002\n");
			CprDeviceInfo[] devs = new CprIfWrapper().FindDevices();
			Assert.Equal(2, devs.Length);
			Assert.Equal("E2", devs[1].id);
			Assert.Equal("192.0.2.11", devs[1].ipAddr);
			Assert.Equal("Port B", devs[0].port2Name);
			Assert.Equal(10002, devs[0].tcpPort2);
			Assert.Equal(0x02, devs[1].macAddr[5]);
			// An empty device file makes FindDevices return null, not an empty array.
			Helpers.FreshDriver();
			Assert.Null(new CprIfWrapper().FindDevices());
		}
	}
}
