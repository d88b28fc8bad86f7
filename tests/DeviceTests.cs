/*
 * Reads port and device names from an E2 device's config.xml over a local FTP server, then writes
 * new names back. It then checks that a query with no listeners on the static password-prompt
 * event fails and does not wait. Evolution builds the device from the default catalogue entry for
 * E2.
 */
using System;
using System.IO;
using Lormerio.CprLib;
using Xunit;

namespace Tests
{
	/// <summary>Evolution-type devices read and named over FTP (the stand-in on 127.0.0.1).</summary>
	[Collection("serial")]
	public class DeviceTests
	{
		private static Device Evolution()
		{
			Lormerio.Common.Products products = new Lormerio.Common.Products(Lormerio.Common.LtxApplication.CPR, Helpers.TempDir(), "none.pibx", false, true);
			// none.pibx is absent from the new folder, so E2 comes from the built-in defaults: two
			// ports and config.xml.
			return new Device("E2", "127.0.0.1", "127.0.0.1", 10001, new byte[6], products.GetFirmwareType("E2"));
		}

		[Fact]
		public void EvolutionPortsAreReadAndNamedOverFtp()
		{
			string folder;
			using (System.Diagnostics.Process ftp = Helpers.StartFtp(out folder))
			{
				try
				{
					Device device = Evolution();
					Options options = new Options();
					// DevicePort is sized for E2's two ports.
					DevicePort ports = new DevicePort(2);
					EvolutionPorts.GetEvolutionPorts(device, ref ports, options);
					Assert.Equal("Evolution Lab Server", ports.DeviceName);
					Assert.Equal("Line Two", ports.PortNames[1]);
					Assert.Equal("10002", ports.PortNumbers[1]);

					Assert.True(EvolutionPorts.SetEvolutionNamesViaXML(device, "Renamed", new string[] { "North", "South" }, options));
					string xml = "";
					// The upload may land after the call returns, so the file is re-read up to 50
					// times, 100 ms apart (about 5 s), until "Renamed" appears.
					for (int i = 0; i < 50 && !xml.Contains("Renamed"); i++, System.Threading.Thread.Sleep(100))
						xml = File.ReadAllText(Path.Combine(folder, "config.xml"));
					Assert.Contains("Renamed", xml);
					Assert.Contains("South", xml);
					Assert.Contains("10002", xml);
				}
				finally
				{
					ftp.Kill();
				}
			}

			// With no password prompt subscribed, a failed login is thrown instead of retried.
			System.Reflection.FieldInfo prompt = typeof(EvolutionPorts).GetField("promptPasswordEvent", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
			object handlers = prompt.GetValue(null);
			// The event field is static and shared, so it is cleared by reflection and its
			// handlers are put back in finally.
			prompt.SetValue(null, null);
			try
			{
				DevicePort none = new DevicePort(2);
				System.Threading.Tasks.Task query = System.Threading.Tasks.Task.Run(() => EvolutionPorts.GetEvolutionPorts(Evolution(), ref none, new Options()));
				// The FTP server has already been killed, so the query fails. Wait rethrows the
				// failure wrapped in AggregateException, and it must do so within 15 s, because a
				// Wait that returns false fails the assertion.
				Assert.Throws<AggregateException>(() => query.Wait(15000));
			}
			finally
			{
				prompt.SetValue(null, handlers);
			}
		}
	}
}
