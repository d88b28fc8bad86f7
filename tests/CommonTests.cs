using System;
using System.IO;
using Lormerio.Common;
using Xunit;

namespace Tests
{
	[Collection("serial")]
	public class CommonTests
	{
		[Fact]
		public void CatalogueFallsBackToDefaultsAndSavedFileReadsBackTheSame()
		{
			string dir = Helpers.TempDir();
			Products products = new Products(LtxApplication.CPR, dir, "none.pibx", false, true);
			Assert.Equal("Evolution", products.GetFirmwareType("E2").OperatingSystem);
			Assert.Equal(4, products.GetFirmwareType("C4").NumberOfPorts);

			string file = Path.Combine(dir, "saved.pibx");
			File.WriteAllText(file, "");
			products.SaveFirmwareTypeList(file, products.FirmwareTypes, products.PibInformation);
			string duplicates = "";
			FirmwareTypeList back = Products.ReadFirmwareTypeList(file, new PibInfo(LtxApplication.CPR), ref duplicates);
			Assert.Equal(products.FirmwareTypes.Count, back.Count);
			FirmwareType e2 = back.GetFirmwareFromID("E2");
			Assert.Equal(products.GetFirmwareType("E2").Name, e2.Name);
			Assert.Equal("config.xml", e2.EvConfigFile);
			Assert.Equal(2, e2.NumberOfPorts);
			Assert.Equal("", duplicates);
		}

		[Fact]
		public void ProductsReadTheShippedCatalogueFile()
		{
			string dir = Helpers.TempDir();
			File.Copy("PibxTemplate.DoNotEdit", Path.Combine(dir, "Lormerio.pibx"));
			Products products = new Products(LtxApplication.CPR, dir, "Lormerio.pibx", false, false);
			Assert.Equal("CobOS", products.GetFirmwareType("C1").OperatingSystem);
			Assert.Equal(1, products.GetFirmwareType("C1").NumberOfPorts);
		}

		[Fact]
		public void VersionStringFormat()
		{
			// Minor 305 is build 3, revision 5; revision 2005 is status T, equipment 5.
			Assert.Equal("4.3.5.12T5", EvletixCommon.GetVersion(new Version(4, 305, 12, 2005)));
			Assert.Equal("4.0.3.0", EvletixCommon.GetVersion(new Version(4, 3, 0, 0)));
		}
	}
}
