/*
 * Tests the product catalogue and the version text. A Products built over a temporary folder with
 * no catalogue file serves built-in firmware types, which are saved and then read back unchanged.
 * A catalogue copied from the template file is read in place of the defaults. Merging an incoming
 * firmware list into the catalogue is driven through the private MergePibInternal, and a timer
 * clicks the dialog buttons. Both classes sit in the "serial" collection, and xUnit does not run
 * tests of one collection in parallel.
 */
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
			// The new temp folder has no file named none.pibx, so the catalogue comes from the
			// built-in defaults, as the E2 and C4 checks show.
			Products products = new Products(LtxApplication.CPR, dir, "none.pibx", false, true);
			Assert.Equal("Evolution", products.GetFirmwareType("E2").OperatingSystem);
			Assert.Equal(4, products.GetFirmwareType("C4").NumberOfPorts);

			string file = Path.Combine(dir, "saved.pibx");
			string duplicates = "";
			FirmwareTypeList back;
			// Any message box the save or the read opens is closed by clicking OK, until the timer
			// is disposed at the end of the block.
			using (Helpers.Answer("OK"))
			{
				products.SaveFirmwareTypeList(file, products.FirmwareTypes, products.PibInformation);
				// The read is given a fresh PibInfo, and duplicates is passed by reference and
				// must come back empty.
				back = Products.ReadFirmwareTypeList(file, new PibInfo(LtxApplication.CPR), ref duplicates);
			}
			Assert.Equal(products.FirmwareTypes.Count, back.Count);
			FirmwareType e2 = back.GetFirmwareFromID("E2");
			Assert.Equal(products.GetFirmwareType("E2").Name, e2.Name);
			// EvConfigFile and NumberOfPorts survive the file round trip, not only ID and Name.
			Assert.Equal("config.xml", e2.EvConfigFile);
			Assert.Equal(2, e2.NumberOfPorts);
			Assert.Equal("", duplicates);
		}

		[Fact]
		public void ProductsReadTheShippedCatalogueFile()
		{
			string dir = Helpers.TempDir();
			// The template is taken from the test's working directory and copied under the
			// catalogue's own file name.
			File.Copy("PibxTemplate.DoNotEdit", Path.Combine(dir, "Lormerio.pibx"));
			Products products = new Products(LtxApplication.CPR, dir, "Lormerio.pibx", false, false);
			Assert.Equal("CobOS", products.GetFirmwareType("C1").OperatingSystem);
			Assert.Equal(1, products.GetFirmwareType("C1").NumberOfPorts);

			// Without the installer's machine stamp, the user's own catalogue is kept.
			products = new Products(LtxApplication.CPR, dir + "/", "Lormerio.pibx", false, false);
			File.WriteAllText(Path.Combine(dir, "Lormerio.pibx"), "edited");
			Assert.False(products.CopyPibx(@"Software\Lormerio\Tests"));
			Assert.Equal("edited", File.ReadAllText(Path.Combine(dir, "Lormerio.pibx")));
		}

		[Fact]
		public void VersionStringFormat()
		{
			// Minor 305 is build 3, revision 5; revision 2005 is status T, equipment 5.
			Assert.Equal("4.3.5.12T5", EvletixCommon.GetVersion(new Version(4, 305, 12, 2005)));
			// Worked: minor 3 splits into build 0 and revision 3, and revision 0 appends no status
			// letter or equipment number.
			Assert.Equal("4.0.3.0", EvletixCommon.GetVersion(new Version(4, 3, 0, 0)));
		}
	}
}

namespace Tests
{
	[Collection("serial")]
	public class PibMergeTests
	{
		/// <summary>
		/// Builds a new FirmwareType with the same ID and fills it through Copy, so each incoming
		/// entry is a separate object from the catalogue's.
		/// </summary>
		private static FirmwareType Clone(FirmwareType ft)
		{
			FirmwareType copy = new FirmwareType(ft.ID);
			ft.Copy(copy);
			return copy;
		}

		[Fact]
		public void MergeAddsNewChangesChangedAndAsksAboutComments()
		{
			Products products = new Products(LtxApplication.CPR, Helpers.TempDir(), "none.pibx", false, true);
			products.GetFirmwareType("E2").Comments = "old note";
			FirmwareTypeList incoming = new FirmwareTypeList();
			foreach (FirmwareType ft in products.FirmwareTypes)
				incoming.Add(Clone(ft));
			incoming.GetFirmwareFromID("E2").Name = "Evolution Server Two Plus";
			incoming.GetFirmwareFromID("E2").Comments = "new note";
			// C4, without comments here, comes after E2's Append and keeps its incoming ones.
			FirmwareType c4 = incoming.GetFirmwareFromID("C4");
			// Removing and re-adding C4 moves it to the end of the incoming list, after E2.
			incoming.Remove(c4);
			incoming.Add(c4);
			c4.Category = "Evolution Servers";
			c4.Comments = "C4 note";
			incoming.Add(new FirmwareType("Z9", "Test Nine", "CobOS Servers"));

			using (FormCfgBrowse browse = new FormCfgBrowse(products, "", LtxApplication.CPR, false, false))
			using (FormPibX pibx = new FormPibX(browse, products, products.PibInformation, products.FirmwareTypes))
			using (Helpers.Answer("Append"))
			{
				// Reflection writes by-reference results back into this array, so the merge's
				// reports come back in slots 2 to 5.
				object[] args = { incoming, products.PibInformation, "", "", "", "" };
				System.Reflection.MethodInfo merge = typeof(FormPibX).GetMethod("MergePibInternal", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
				// The comment conflict on E2 is answered with Append, which keeps the old note
				// first and adds the new one after it.
				Assert.True((bool)merge.Invoke(pibx, args));
				FirmwareType e2 = products.GetFirmwareType("E2");
				Assert.Equal("Evolution Server Two Plus", e2.Name);
				Assert.StartsWith("old note", e2.Comments);
				Assert.EndsWith("new note", e2.Comments);
				Assert.Equal("C4 note", products.GetFirmwareType("C4").Comments);
				Assert.Equal("Test Nine", products.GetFirmwareType("Z9").Name);
				// Z9, new to the catalogue, is named in the fourth slot, and C4, whose category
				// changed, in the sixth.
				Assert.Contains("Z9", (string)args[3]);
				Assert.Contains("C4", (string)args[5]);
				// The category change reaches the browse tree: C4's node now sits under the
				// Evolution Servers node.
				Assert.Equal("Evolution Servers", browse.GetTreeNode(products.GetFirmwareType("C4")).Parent.Text);
			}
		}
	}
}
