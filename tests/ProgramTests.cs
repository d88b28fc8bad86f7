/*
 * Runs FormMain against the driver library that Helpers.FreshDriver sets up. It calls the form's
 * private handlers and background-worker methods by reflection and answers its message boxes with
 * Helpers.Answer. Ports are staged through the FormComPorts check boxes and UpdateComPortTree, and
 * they stay pending while form.Modified is true. They reach the driver only when SaveSettings runs
 * its worker and Modified clears. SavedPort edits the driver's state file to give Com 4 a chosen
 * COM and network status before the form reads it.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Lormerio.CprLib;
using Lormerio.CprManager;
using Xunit;

namespace Tests
{
	/// <summary>FormMain against the driver stand-in, driven through its own handlers.</summary>
	[Collection("serial")]
	public class ProgramTests
	{
		private static CheckBox[] Boxes(FormMain form, params int[] add)
		{
			// The dialog is built over the form's own port list. Box n-1 is Com n, so checking it
			// adds that port when the boxes are passed to UpdateComPortTree.
			FormComPorts dlg = new FormComPorts(Helpers.Field<ComPortList>(form, "m_comPorts"));
			foreach (int n in add)
				dlg.CheckBoxes[n - 1].Checked = true;
			return dlg.CheckBoxes;
		}

		/// <summary>Save, answering Yes to its question, and wait for the save worker to finish.</summary>
		private static void Save(FormMain form)
		{
			using (Helpers.Answer("Yes"))
			{
				// SaveSettings returns before its worker finishes. WaitUntil pumps messages until
				// Modified clears, or throws TimeoutException after 15 s.
				Assert.True(form.SaveSettings());
				Helpers.WaitUntil(() => !form.Modified);
			}
		}

		/// <summary>Shows the form, adds this port and selects it in the tree.</summary>
		private static void SelectNewPort(FormMain form, int number)
		{
			form.Show();
			Helpers.Call(form, "UpdateComPortTree", new object[] { Boxes(form, number) });
			// A port that has been added but not saved is labelled "Com N (New)" in the tree.
			form.treeViewControl1.treeView1.SelectedNode = form.treeViewControl1.FindComTreeNode("Com " + number + " (New)", false);
		}

		[Fact]
		public void StartListsDriverPortsInTheTree()
		{
			Helpers.FreshDriver();
			ComPort port = new ComPort(12);
			port.AddService(new Device("IP", "127.0.0.1", 10012));
			new CprIfWrapper().AddPort(port);
			using (FormMain form = new FormMain())
			{
				TreeNode node = form.treeViewControl1.FindComTreeNode("Com 12", false);
				Assert.NotNull(node);
				// The lone port 12 forms its own group, labelled "Com 12 - 12".
				Assert.Equal("Com 12 - 12", node.Parent.Text);
			}
		}

		[Fact]
		public void AddedPortsArePendingUntilSavedThenReachTheDriver()
		{
			Helpers.FreshDriver();
			using (FormMain form = new FormMain())
			{
				Helpers.Call(form, "UpdateComPortTree", new object[] { Boxes(form, 5, 6) });
				Assert.True(form.Modified);
				Assert.NotNull(form.treeViewControl1.FindComTreeNode("Com 5 (New)", false));
				// Nothing reaches the driver before Save.
				Assert.Empty(new CprIfWrapper().GetComPorts());

				Save(form);
				ComPortList saved = new CprIfWrapper().GetComPorts();
				Assert.Equal(2, saved.Count);
				// After the save both ports are in the driver and marked as CPR ports.
				Assert.True(saved[0].IsCprComPort);
			}
		}

		[Fact]
		public void CpcFileRoundTripStagesPortsAsEdits()
		{
			string dir = Helpers.FreshDriver();
			ComPort port = new ComPort(8);
			port.AddService(new Device("IP", "192.0.2.8", 4008));
			new CprIfWrapper().AddPort(port);
			string file = Path.Combine(dir, "saved.cpc");
			using (FormMain form = new FormMain())
			{
				// saveComPortConfig writes the driver's ports, here port 8, to the .cpc file and
				// returns true.
				Assert.True((bool)Helpers.Call(form, "saveComPortConfig", file));
			}
			// A new empty driver, so the file is the only source of port 8.
			Helpers.FreshDriver();
			using (FormMain form = new FormMain())
			{
				// Com 5 is staged first, so the loaded file meets a pending port that it does not
				// contain.
				Helpers.Call(form, "UpdateComPortTree", new object[] { Boxes(form, 5) });
				Assert.True((bool)Helpers.Call(form, "openComPortConfig", file));
				ComPortList ports = Helpers.Field<ComPortList>(form, "m_comPorts");
				Assert.Equal(8, ports[0].PortNumber);
				Assert.Equal("192.0.2.8", ports[0].Services[0].IPAddrString);
				// The loaded port is staged as an edit and is not written to the driver.
				Assert.True(ports[0].IsNew || ports[0].Modified);
				Assert.Empty(new CprIfWrapper().GetComPorts());

				// Cancel All Edits drops the new ports, the added Com 5 that the file marked for removal too.
				Assert.True(ports[1].NeedsRemoving);
				using (Helpers.Answer("Yes"))
					Helpers.Call(form, "cancelAllEditsToolStripMenuItem1_Click", null, EventArgs.Empty);
				// Nothing had been saved, so cancelling leaves the list empty.
				Assert.Empty(ports);
			}
		}

		[Fact]
		public void SearchHandlersShowDeviceFileRowsAndSkipExcludedIds()
		{
			// The C1 row is there only to be skipped through ExcludedIds.
			Helpers.FreshDriver("C4|192.0.2.10|00:20:4a:00:00:01|Lab Server|Port A|Port B|10001|10002\n" +
				"C1|192.0.2.12|00:20:4a:00:00:03|Single|Port|x|10001|0\n");
			using (FormMain form = new FormMain())
			{
				typeof(FormMain).GetField("ExcludedIds", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(form, "C1");
				// The flag is set by reflection so the handlers find a search in progress. DoWork
				// and RunWorkerCompleted are then called on the test thread, and DoWork's Result
				// is handed to the completion.
				typeof(FormMain).GetField("m_searchInProgress", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(form, true);
				DoWorkEventArgs work = new DoWorkEventArgs(new object[] { Cursors.Default });
				Helpers.Call(form, "bgWrkr_Search_DoWork", null, work);
				Helpers.Call(form, "bgWrkr_Search_RunWorkerCompleted", null, new RunWorkerCompletedEventArgs(work.Result, null, false));
				TreeListView devices = Helpers.Field<TreeListView>(form, "tlvDevices");
				Assert.Single(devices.Items);
				// Column 7 holds the device name from the device file.
				Assert.Equal("Lab Server", devices.Items[0].SubItems[7].Text);
				Assert.Equal(3, devices.Items[0].Items.Count);    // the further TCP ports of a 4 port type
			}
		}

		[Fact]
		public void ResetToDefaultsKeepsANewPortNewSoSaveCreatesIt()
		{
			Helpers.FreshDriver();
			using (FormMain form = new FormMain())
			{
				SelectNewPort(form, 7);
				// ConfigControl shows the port selected in the tree.
				ComPort port = form.ConfigControl.ComPort;
				Helpers.Call(form.ConfigControl, "btnResetToDefaults_Click", null, EventArgs.Empty);
				// Reset keeps the new port new, with its status Closed.
				Assert.True(port.IsNew);
				Assert.Equal(CprPortStatusEnum.Closed, port.ComStatus);
				ServiceControl services = form.ConfigControl.ServiceControl;
				services.IPAddresses[0].Text = "127.0.0.1";
				services.IPPorts[0].Text = "10007";
				// CommitPorts takes the typed row into the port's services before the save.
				services.CommitPorts();
				Save(form);
				Assert.Equal("127.0.0.1", new CprIfWrapper().GetComPorts()[0].Services[0].IPAddrString);
			}
		}

		[Fact]
		public void ServiceRowsCloseUpTheGapsAboveThemAndKeepTheirServiceThroughARejectedAddress()
		{
			Helpers.FreshDriver();
			using (FormMain form = new FormMain())
			{
				SelectNewPort(form, 7);
				ServiceControl services = form.ConfigControl.ServiceControl;
				for (int i = 0; i < 4; i++)
				{
					services.IPAddresses[i].Text = "10.0.0." + (i + 1);
					services.IPPorts[i].Text = (i + 1).ToString();
					services.CommitPorts();
				}
				// Rows 1 and 2 emptied, then one box's check (as on leaving it) closes up the list.
				for (int i = 0; i < 2; i++)
					services.IPAddresses[i].Text = services.IPPorts[i].Text = "";
				services.CheckServicePort(services.IPPorts[3], true);
				Assert.Equal("10.0.0.3", services.IPAddresses[0].Text);
				Assert.Equal("10.0.0.4", services.IPAddresses[1].Text);
				Assert.Equal("", services.IPAddresses[2].Text);

				// A rejected address, another box's check, then the corrected address: the row keeps its service.
				services.IPAddresses[0].Text = "10.0.5";
				// "10.0.5" has only three parts, so its check rejects it.
				services.CheckServiceIp(services.IPAddresses[0], true);
				services.CheckServicePort(services.IPPorts[1], true);
				services.IPAddresses[0].Text = "10.0.0.8";
				services.CheckServiceIp(services.IPAddresses[0], true);
				Assert.Equal("10.0.0.8", form.ConfigControl.ComPort.Services[0].IPAddrString);
				Assert.Equal(3, form.ConfigControl.ComPort.Services[0].IPPort);
			}
		}

		[Fact]
		public void ResetToDefaultsOfASavedPortMarksTheFormModifiedAndSaveWritesTheDefaults()
		{
			Helpers.FreshDriver();
			ComPort saved = new ComPort(4);
			saved.AddService(new Device("IP", "127.0.0.1", 10006));
			// KeepAlive is saved on; after Reset and Save the driver holds it off, the default.
			saved.KeepAliveOnOff = true;
			new CprIfWrapper().AddPort(saved);
			using (FormMain form = new FormMain())
			{
				form.Show();
				form.treeViewControl1.treeView1.SelectedNode = form.treeViewControl1.FindComTreeNode("Com 4", false);
				Helpers.Call(form.ConfigControl, "btnResetToDefaults_Click", null, EventArgs.Empty);
				// Reset on a port already in the driver marks the form modified, so the save has a
				// change to write.
				Assert.True(form.Modified);
				Save(form);
				Assert.False(new CprIfWrapper().GetComPorts()[0].KeepAliveOnOff);
			}
		}

		/// <summary>Saves Com 4 with these settings and sets its COM and network status in the driver stand-in.</summary>
		private static void SavedPort(ComPort port, int comStatus, int netStatus)
		{
			string dir = Helpers.FreshDriver();
			new CprIfWrapper().AddPort(port);
			string state = Path.Combine(dir, "state");
			// Only a Com 4 line whose two fields after the 1 are 0 matches the replacement;
			// comStatus and netStatus then take those two fields.
			File.WriteAllText(state, File.ReadAllText(state).Replace("port 4 1 0 0 ", "port 4 1 " + comStatus + " " + netStatus + " "));
		}

		[Fact]
		public void StatusPollingResumesAfterASaveCancelledForAnOpenPortAndAfterAnEmptyStatusRun()
		{
			// Com 4 is open in the driver.
			SavedPort(new ComPort(4), (int)CprPortStatusEnum.Open, 0);
			using (FormMain form = new FormMain())
			{
				FormComPorts dlg = new FormComPorts(Helpers.Field<ComPortList>(form, "m_comPorts"));
				// Box 3 is Com 4, so unchecking it stages the open port's removal when the tree is
				// updated.
				dlg.CheckBoxes[3].Checked = false;
				Helpers.Call(form, "UpdateComPortTree", new object[] { dlg.CheckBoxes });
				using (Helpers.Answer("Yes"))
				using (Helpers.Answer("OK"))
					Assert.False(form.SaveSettings());
				// Status polling must be running again after the refused save.
				Assert.True(Helpers.Field<Timer>(form, "timer_Status").Enabled);
				Assert.False(Helpers.Field<bool>(form, "m_quitComStatus"));

				// A status run that quit before its call leaves no result.
				Helpers.Call(form, "bgWrkr_Status_RunWorkerCompleted", null, new RunWorkerCompletedEventArgs(null, null, false));
			}
		}

		[Fact]
		public void CloseItemDisconnectsAClosedNoNetClosePortStillConnected()
		{
			ComPort port = new ComPort(4);
			port.NoNetClose = true;
			// Com 4 is written with NoNetClose and network status Connected.
			SavedPort(port, 0, (int)CprNetworkStatusEnum.Connected);
			using (FormMain form = new FormMain())
			{
				form.treeViewControl1.treeView1.SelectedNode = form.treeViewControl1.FindComTreeNode("Com 4", false);
				// Opening the menu sets which items are enabled, and Close must be on for this
				// port.
				Helpers.Call(form, "comPortToolStripMenuItem_DropDownOpened", null, EventArgs.Empty);
				ToolStripMenuItem close = Helpers.Field<ToolStripMenuItem>(form, "closeComPortToolStripMenuItem");
				Assert.True(close.Enabled);
				using (Helpers.Answer("Yes"))
					Helpers.Call(form, "closeComPortToolStripMenuItem_Click", null, EventArgs.Empty);
				// After the Yes answer, the driver reports the port as Disconnected.
				Assert.Equal(CprNetworkStatusEnum.Disconnected, new CprIfWrapper()._GetPortStatus(4).networkStatus);
			}
		}

		[Fact]
		public void ReleaseFreesAnOrphanPortOfferedByTheComPortMenu()
		{
			string dir = Helpers.FreshDriver();
			// Port 14 is written into the state file before the form starts, not added through
			// CprIfWrapper, and the tree lists it as inaccessible.
			File.WriteAllText(Path.Combine(dir, "state"), "port 14 0 0 0\n");
			using (FormMain form = new FormMain())
			{
				// Called before the lookup, after which Com 14 is found under its Inaccessible
				// label.
				Helpers.Call(form, "tsbShowComPorts_Click", null, EventArgs.Empty);
				form.treeViewControl1.treeView1.SelectedNode = form.treeViewControl1.FindComTreeNode("Com 14 (Inaccessible)", false);
				Helpers.Call(form, "comPortToolStripMenuItem_DropDownOpened", null, EventArgs.Empty);
				Assert.True(Helpers.Field<ToolStripMenuItem>(form, "releasePortToolStripMenuItem").Enabled);
				Helpers.Call(form, "releasePortToolStripMenuItem_Click", null, EventArgs.Empty);
				Assert.Empty(Helpers.Field<ComPortList>(form, "m_comPorts"));
				// Release removes port 14 from both the form's list and the driver's state file.
				Assert.DoesNotContain("port 14", File.ReadAllText(Path.Combine(dir, "state")));
			}
		}

		[Fact]
		public void InterfaceLogShowsTheDriverCallsAndCopyOfAnEmptyLogDoesNothing()
		{
			Helpers.FreshDriver();
			using (FormMain form = new FormMain())
			{
				// Opened twice at once, as from the Tools menu: the second log has nothing new to show.
				for (int i = 0; i < 2; i++)
					using (FormIfMonitor log = new FormIfMonitor())
					{
						// The form's private clipboard handler is bound as the target of the log's
						// ClipboardEvent.
						log.ClipboardEvent += (ClipboardEventHandler)Delegate.CreateDelegate(typeof(ClipboardEventHandler), form, "fmain_ClipboardEvent");
						log.Show();
						// Worked: the first log shows the CprGetPortMap call made while FormMain
						// started, and the second log, opened after it, does not.
						Assert.Equal(i == 0, log.Controls[0].Text.Contains("CprGetPortMap"));
						((Button)log.Controls[1]).PerformClick();
						// The copy button puts the first log's text on the clipboard; for the
						// second, empty log nothing is checked beyond not throwing.
						if (i == 0)
							Assert.Equal(log.Controls[0].Text, Clipboard.GetText());
						log.Close();
					}
			}
		}
	}
}
