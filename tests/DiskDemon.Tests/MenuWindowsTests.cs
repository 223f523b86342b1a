/*
 * Opens each window of the main window's menu through the menu and works it with its own controls.
 * Each test then checks what the window wrote to the job file, the ini, the registry, the Reports
 * folder or native stdout. WithMain gives every test a fresh working folder with volumes C and D,
 * and it restores the DISKDEMON_VOLUMES variable afterwards. A menu click doesn't return until the
 * modal window it opens is closed, so Menu relies on a timer to reach that window in the meantime.
 * NativeOutput redirects file descriptor 1 to a file, which captures output written below the
 * managed Console. The registration test puts back the registry values it may change.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DiskDemonNET;
using Microsoft.Win32;
using Nini.Config;
using Xunit;

namespace DiskDemon.Tests
{
	/// <summary>
	/// The windows of the main window's menu (Options, Reports, Registration), opened through the
	/// menu of a main window on volumes C and D and worked with their own buttons.
	/// </summary>
	public class MenuWindowsTests
	{
		// fnTest on the main window of a fresh working folder on volumes C and D, opened (through
		// fnOpen if given) as the start opens it and closed after (jobs stopped, volumes closed).
		private static void WithMain(Action<CMainForm> fnTest, Action<Action> fnOpen = null)
		{
			using (TestFolder folder = new TestFolder())
			{
				string sPrevious = Environment.GetEnvironmentVariable("DISKDEMON_VOLUMES");
				// Each letter gets an empty sub-folder, volC or volD, of the test folder, and the
				// pairs are joined as "C=path;D=path".
				Environment.SetEnvironmentVariable("DISKDEMON_VOLUMES", string.Join(";", new[] { "C", "D" }.Select(sLetter =>
					sLetter + "=" + Directory.CreateDirectory(Path.Combine(folder.Path, "vol" + sLetter)).FullName)));
				CMainForm mainForm = null;
				try
				{
					(fnOpen ?? (fnRun => fnRun()))(() => mainForm = new CMainForm());
					mainForm.Show();
					fnTest(mainForm);
				}
				finally
				{
					// The previous value, which is null when the variable was unset, is put back,
					// and the form is closed, even when the test throws.
					Environment.SetEnvironmentVariable("DISKDEMON_VOLUMES", sPrevious);
					if (mainForm != null)
						mainForm.Close();
				}
			}
		}

		// Clicks the menu entry; once its modal window shows, fnUse works it, then it is closed.
		private static void Menu(CMainForm mainForm, string sEntry, Action<Form> fnUse)
		{
			// This stays set when no modal window ever appears, so a click that opens nothing
			// fails the test.
			Exception exFailure = new Exception("no window shown");
			System.Windows.Forms.Timer tmUse = new System.Windows.Forms.Timer { Interval = 100 };
			tmUse.Tick += delegate
			{
				// The last visible modal form in Application.OpenForms is taken as the window the
				// click just opened.
				Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
				if (dialog == null)
					return;
				// The timer is stopped first, so it can't tick again inside a message loop that
				// fnUse runs and reenter the handler.
				tmUse.Stop();
				exFailure = null;
				try { fnUse(dialog); }
				catch (Exception ex) { exFailure = ex; }
				// fnUse may already have closed the window by pressing OK or Cancel.
				if (!dialog.IsDisposed && dialog.Visible)
					dialog.Close();
			};
			tmUse.Start();
			// PerformClick blocks in the modal window's message loop until that window closes, and
			// the timer does the work in between.
			MainFormTests.FindMenu(mainForm.Menu, sEntry).PerformClick();
			tmUse.Dispose();
			if (exFailure != null)
				throw new Exception(sEntry + ": " + exFailure.Message, exFailure);
		}

		/// <summary>
		/// Searches all nested controls by Name and takes the first match. An absent name throws
		/// IndexOutOfRangeException.
		/// </summary>
		private static T Find<T>(Form form, string sName) where T : Control { return (T)form.Controls.Find(sName, true)[0]; }

		private static void Press(Form form, string sButton) { Find<Button>(form, sButton).PerformClick(); }

		private static string[] Texts(ListBox lbList) { return lbList.Items.Cast<string>().ToArray(); }

		/// <summary>
		/// A relative path to the job file of the test's working folder. It is read afresh on each
		/// call, so it shows what the window has saved so far.
		/// </summary>
		private static XmlConfigSource JobFile() { return new XmlConfigSource(Path.Combine("Job", "Default.xml")); }

		[DllImport("libc")] private static extern int creat(string sPath, int nMode);
		[DllImport("libc")] private static extern int dup(int nFd);
		[DllImport("libc")] private static extern int dup2(int nFd, int nFd2);
		[DllImport("libc")] private static extern int close(int nFd);
		[DllImport("libc")] private static extern int fflush(IntPtr pFile);

		// What the process's native stdout (the engine's printf, started programs) gets from fnRun
		// on, once fnDone holds for it.
		private static string NativeOutput(Action fnRun, Func<string, bool> fnDone)
		{
			string sText = "";
			// fflush(NULL) flushes every C stream, so text buffered earlier doesn't land in the
			// capture file once fd 1 is moved.
			fflush(IntPtr.Zero);
			// dup(1) keeps the real stdout, and creat makes or truncates stdout.txt in the working
			// folder.
			int nSaved = dup(1), nFile = creat("stdout.txt", 420);
			// Points fd 1 at the file and then closes the extra descriptor, leaving fd 1 as the
			// file's only one.
			dup2(nFile, 1);
			close(nFile);
			try
			{
				fnRun();
				// Rereads the whole file on each poll until fnDone accepts it, and sText keeps the
				// last read.
				Assert.True(MainFormTests.WaitFor(() => fnDone(sText = File.ReadAllText("stdout.txt"))));
			}
			finally
			{
				// Flushes again so that buffered output reaches the file, then points fd 1 back at
				// the saved descriptor.
				fflush(IntPtr.Zero);
				dup2(nSaved, 1);
				close(nSaved);
			}
			return sText;
		}

		[Fact]
		public void DefragOptionsAreSavedAndShownAgain()
		{
			WithMain(mainForm =>
			{
				DateTime dtThreshold = new DateTime(2026, 3, 15, 12, 0, 0);
				Menu(mainForm, "Defrag", dialog =>
				{
					// The designer disables the auto compression group: set as its loader sets it.
					Find<CheckBox>(dialog, "m_chkAutoCompress").Checked = true;
					Find<DateTimePicker>(dialog, "m_ctlCompressionDate").Value = dtThreshold;
					Find<CheckBox>(dialog, "m_chkQuickDefrag").Checked = true;
					Press(dialog, "OptionsOkButton");
				});

				// Booleans are stored as "True" or "False", and the threshold date as UTC
				// file-time ticks.
				IConfig cfgDefrag = JobFile().Configs["DegragSettings"];
				Assert.Equal("True", cfgDefrag.Get("AutoCompress"));
				Assert.Equal(dtThreshold.ToFileTimeUtc().ToString(), cfgDefrag.Get("ThresholdDate"));
				Assert.Equal("True", cfgDefrag.Get("QuickDefrag"));
				// Checking quick cleared exhaustive, so exhaustive is saved as False.
				Assert.Equal("False", cfgDefrag.Get("ExhaustiveDefrag"));

				Menu(mainForm, "Defrag", dialog =>
				{
					Assert.True(Find<CheckBox>(dialog, "m_chkAutoCompress").Checked);
					Assert.Equal(dtThreshold.Date, Find<DateTimePicker>(dialog, "m_ctlCompressionDate").Value.Date);
					Assert.True(Find<CheckBox>(dialog, "m_chkQuickDefrag").Checked);
					Assert.False(Find<CheckBox>(dialog, "m_chkExhaustiveDefrag").Checked);
				});
			});
		}

		[Fact]
		public void QuickAndExhaustiveExcludeEachOther()
		{
			WithMain(mainForm => Menu(mainForm, "Defrag", dialog =>
			{
				CheckBox chkQuick = Find<CheckBox>(dialog, "m_chkQuickDefrag");
				CheckBox chkExhaustive = Find<CheckBox>(dialog, "m_chkExhaustiveDefrag");
				// Checking either box clears the other, in both directions.
				chkQuick.Checked = true;
				Assert.False(chkExhaustive.Checked);
				chkExhaustive.Checked = true;
				Assert.False(chkQuick.Checked);
			}));
		}

		[Fact]
		public void SequentialOrderIsSavedReloadedAndReturnedByParallel()
		{
			WithMain(mainForm =>
			{
				Menu(mainForm, "Disk Priority", dialog =>
				{
					// Checking sequential clears parallel.
					Find<CheckBox>(dialog, "m_chkSequentialJobs").Checked = true;
					Assert.False(Find<CheckBox>(dialog, "m_chkParallelJobs").Checked);
					// D is moved before C, an order that differs from the list's own, so the saved
					// order can be seen to follow the moves.
					foreach (string sVolume in new[] { "D:", "C:" })
					{
						Find<ListBox>(dialog, "m_lbVolumeList").SelectedItem = sVolume;
						Press(dialog, "m_btnMoveRight");
					}
					Press(dialog, "OptionsOkButton");
				});

				IConfig cfgPriority = JobFile().Configs["DiskPriority"];
				// Sequential mode is saved as Concurrency False, with one Execute_n key per volume
				// in execution order.
				Assert.Equal("False", cfgPriority.Get("Concurrency"));
				Assert.Equal("D:", cfgPriority.Get("Execute_0"));
				Assert.Equal("C:", cfgPriority.Get("Execute_1"));

				Menu(mainForm, "Disk Priority", dialog =>
				{
					ListBox lbOrder = Find<ListBox>(dialog, "m_lbExecutionOrderList");
					ListBox lbVolumes = Find<ListBox>(dialog, "m_lbVolumeList");
					Assert.True(Find<CheckBox>(dialog, "m_chkSequentialJobs").Checked);
					Assert.Equal(new[] { "D:", "C:" }, Texts(lbOrder));
					// The volumes placed in the execution order are taken out of the volume list.
					Assert.Empty(lbVolumes.Items);

					// Switching back to parallel empties the order and returns the volumes to the
					// list in C, D order.
					Find<CheckBox>(dialog, "m_chkParallelJobs").Checked = true;
					Assert.False(Find<CheckBox>(dialog, "m_chkSequentialJobs").Checked);
					Assert.Empty(lbOrder.Items);
					Assert.Equal(new[] { "C:", "D:" }, Texts(lbVolumes));
					Press(dialog, "OptionsOkButton");
				});
				// In parallel mode, Concurrency is the only key left, and the Execute keys are
				// removed.
				Assert.Equal(new[] { "Concurrency" }, JobFile().Configs["DiskPriority"].GetKeys());
			});
		}

		[Fact]
		public void FilterRulesAreAddedListedAndRemoved()
		{
			WithMain(mainForm =>
			{
				DateTime dtModified = new DateTime(2025, 6, 1, 9, 30, 0);
				Menu(mainForm, "Record Filter", dialog =>
				{
					Find<ComboBox>(dialog, "m_cbFilterVolume").Text = "D:";
					Find<ComboBox>(dialog, "m_cbFilterField").SelectedItem = "File Name";
					Find<TextBox>(dialog, "m_tbFilterPattern").Text = "*.tmp";
					Find<ComboBox>(dialog, "m_cbFilterAction").SelectedItem = "Exclude";
					Press(dialog, "m_btnAddFilter");
					Find<ComboBox>(dialog, "m_cbFilterField").SelectedItem = "Modification Date";
					Find<ComboBox>(dialog, "m_cbFilterOperator").SelectedItem = "<";
					Find<DateTimePicker>(dialog, "m_dtModDateTime").Value = dtModified;
					Press(dialog, "m_btnAddFilter");
					// Cancel is pressed after the adds, yet the rules are in the job file, so Add
					// writes at once.
					Press(dialog, "OptionsCancelButton");
				});
				// A date rule stores the local file-time ticks of the picker's value as its
				// pattern, while the list shows the short date.
				Assert.Equal(dtModified.ToFileTime().ToString(), JobFile().Configs.Cast<IConfig>()
					.Single(cfg => cfg.Get("FilterField") == "Modification Date").Get("FilterPattern"));

				// A rule removed, one added in its place, Apply, the date rule removed, OK.
				string sDateRule = "D:,Modification Date,<," + dtModified.ToShortDateString() + ",Exclude";
				string sCacheRule = "C:,Directory Name,=,cache,Include";
				Menu(mainForm, "Record Filter", dialog =>
				{
					ListBox lbFilters = Find<ListBox>(dialog, "m_lbFilterList");
					Assert.Equal(new[] { "D:,File Name,=,*.tmp,Exclude", sDateRule }, Texts(lbFilters));
					// After the first rule is removed, only the pattern is changed to cache. The
					// other fields stay as the freshly opened window set them, which gives
					// sCacheRule.
					lbFilters.SelectedIndex = 0;
					Press(dialog, "m_btnRemoveFilter");
					Find<TextBox>(dialog, "m_tbFilterPattern").Text = "cache";
					Press(dialog, "m_btnAddFilter");
					Assert.Equal(new[] { sDateRule, sCacheRule }, Texts(lbFilters));
					// Apply saves without closing, so the window stays open for the next removal.
					Press(dialog, "OptionsApplyButton");
					lbFilters.SelectedIndex = 0;
					Press(dialog, "m_btnRemoveFilter");
					Press(dialog, "OptionsOkButton");
				});
				// The window is reopened after OK, and the removed date rule is no longer there.
				Menu(mainForm, "Record Filter", dialog =>
					Assert.Equal(new[] { sCacheRule }, Texts(Find<ListBox>(dialog, "m_lbFilterList"))));
			});
		}

		[Fact]
		public void ARuleAlreadyListedIsNotAddedTwice()
		{
			WithMain(mainForm =>
			{
				Menu(mainForm, "Record Filter", dialog =>
				{
					Find<TextBox>(dialog, "m_tbFilterPattern").Text = "temp";
					Press(dialog, "m_btnAddFilter");
					// The second Add of the same rule changes nothing.
					Press(dialog, "m_btnAddFilter");
					Assert.Single(Find<ListBox>(dialog, "m_lbFilterList").Items);
				});
				// The job file holds one section per rule, each named with the Filter- prefix.
				Assert.Single(JobFile().Configs.Cast<IConfig>(), cfg => cfg.Name.StartsWith("Filter-"));
			});
		}

		[Fact]
		public void LoggingIsSavedAndOkStopsTheEngineNotesOnEveryVolume()
		{
			string sOpened = null;
			WithMain(mainForm =>
			{
				// sOpened is filled by the fnOpen capture below, which runs before fnTest.
				Assert.Contains("[NOTE] C: opened", sOpened);
				Menu(mainForm, "Logging", dialog =>
				{
					Find<CheckBox>(dialog, "LoggingInfoCheckBox").Checked = false;
					Find<CheckBox>(dialog, "LoggingOverwriteCheckBox").Checked = true;
					Find<TextBox>(dialog, "LoggingMaxMBTextBox").Text = "50";
					Press(dialog, "OptionsOkButton");
					// Warnings, errors and the debug bit of the ini's LOG_LEVEL 1.
					Assert.Equal(0x00030200U, ((COptionsForm)dialog).m_ulLogFlag);
				});
				// The logging options go to the LOGGING section of Config/DiskDemon.ini, with
				// flags written as 1 or 0.
				IConfig cfgLogging = new IniConfigSource(Path.Combine("Config", "DiskDemon.ini")).Configs["LOGGING"];
				Assert.Equal("0", cfgLogging.Get("LOG_INCLUDE_INFO"));
				Assert.Equal("1", cfgLogging.Get("LOG_INCLUDE_WARN"));
				Assert.Equal("1", cfgLogging.Get("LOG_OVERWRITE"));
				Assert.Equal("50", cfgLogging.Get("MAX_SIZE_MB"));

				// Both volumes analysed: their reports are written, with no note printed.
				string sAnalysis = NativeOutput(() =>
				{
					// Row 1 is added to the selection, so Analyze covers both volumes, as the two
					// reports confirm.
					mainForm.m_lvDiskItems.Items[1].Selected = true;
					MainFormTests.FindMenu(mainForm.Menu, "Analyze").PerformClick();
				}, sOut => Directory.Exists("Reports") && Directory.GetFiles("Reports").Length == 2);
				Assert.DoesNotContain("[NOTE]", sAnalysis);
			}, fnOpen => sOpened = NativeOutput(fnOpen, sOut => sOut.Contains("[NOTE] D: opened")));
		}

		[Fact]
		public void ReportsAreListedAndACheckedOneIsDeleted()
		{
			WithMain(mainForm =>
			{
				// notes.xml doesn't follow the report naming and must be neither listed nor
				// deleted.
				Directory.CreateDirectory("Reports");
				foreach (string sFile in new[] { "12-01-2026 08-00-00 C", "12-02-2026 09-15-30 D", "notes" })
					File.WriteAllText(Path.Combine("Reports", sFile + ".xml"), "<Report />");
				DateTime dtWritten = new DateTime(2026, 12, 1, 8, 0, 0);
				// A known write time, used to check the text of the second column.
				File.SetLastWriteTime(Path.Combine("Reports", "12-01-2026 08-00-00 C.xml"), dtWritten);

				Menu(mainForm, "Reports", dialog =>
				{
					ListView lvReports = Find<ListView>(dialog, "m_lvReports");
					Func<string[]> fnListed = () => lvReports.Items.Cast<ListViewItem>().Select(lvItem => lvItem.Text).OrderBy(s => s).ToArray();
					// The listed names are sorted here so that the check doesn't depend on list
					// order.
					Assert.Equal(new[] { "12-01-2026 08-00-00 C", "12-02-2026 09-15-30 D" }, fnListed());
					ListViewItem lvFirst = lvReports.FindItemWithText("12-01-2026 08-00-00 C");
					Assert.Equal(dtWritten.ToShortDateString() + " - " + dtWritten.ToShortTimeString(), lvFirst.SubItems[1].Text);
					// Only checked items are deleted.
					lvFirst.Checked = true;
					Press(dialog, "m_btnDeleteReport");
					Assert.Equal(new[] { "12-02-2026 09-15-30 D" }, fnListed());
				});
				// The checked report's file is gone from disk, and notes.xml remains.
				Assert.Equal(new[] { "12-02-2026 09-15-30 D.xml", "notes.xml" },
					Directory.GetFiles("Reports").Select(Path.GetFileName).OrderBy(s => s));
			});
		}

		[Fact]
		public void RegistrationShowsTheTrialAndRefusesAWrongSerial()
		{
			string[] aNames = { "FullName", "Organization", "SerialNumber" };
			object[] aSaved;
			using (RegistryKey rkKey = MainFormTests.OpenRegistrationKey())
				aSaved = aNames.Select(sName => rkKey.GetValue(sName)).ToArray();
			WithMain(mainForm =>
			{
				try
				{
					Menu(mainForm, "Registration", dialog =>
					{
						CRegistration cRegistration = (CRegistration)dialog;
						WizardLibrary.Banner banRegistration = Find<WizardLibrary.Banner>(dialog, "m_banDiskViewBanner");
						// The days left of the 14 from the trial start kept in the registry.
						int nDays;
						using (RegistryKey rkKey = MainFormTests.OpenRegistrationKey())
							nDays = 14 - (DateTime.Now - DateTime.FromFileTimeUtc(long.Parse((string)rkKey.GetValue("DDValue")))).Days;
						// The banner shows negative counts as 0, while IsTrialPeriod holds only
						// while days remain.
						Assert.Equal("You have " + Math.Max(nDays, 0) + " days left on the trial period.", banRegistration.Subtitle);
						Assert.Equal(nDays > 0, cRegistration.IsTrialPeriod());

						Find<TextBox>(dialog, "m_tbFullName").Text = "Ann Smith";
						Find<TextBox>(dialog, "m_tbOrganization").Text = "Acme";
						// The program doesn't accept this serial, so pressing Register leaves it
						// unregistered.
						Find<TextBox>(dialog, "m_tbSerialNumber").Text = "0123456789abcdef0123456789abcdef";
						Press(dialog, "m_btnRegister");
						Assert.False(cRegistration.IsRegistered());

						// Purchase License: IExplore.exe, found on PATH, is asked to open the vendor page.
						LinkLabel lnkBuy = Find<LinkLabel>(dialog, "m_lnkBuyNow");
						// OnLinkClicked is protected, so it is invoked through reflection to raise
						// LinkClicked as a click would. The started program's line on native
						// stdout is captured until a newline ends it.
						Assert.Equal("IExplore.exe: open http://www.vendor.example/diskdemon.html\n", NativeOutput(() =>
							typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance)
								.Invoke(lnkBuy, new object[] { new LinkLabelLinkClickedEventArgs(lnkBuy.Links[0]) }), sOut => sOut.EndsWith("\n")));
					});
				}
				finally
				{
					using (RegistryKey rkKey = MainFormTests.OpenRegistrationKey())
					{
						// Values that were absent before are deleted, and DeleteValue with false
						// doesn't throw when a value is already gone.
						for (int i = 0; i < aNames.Length; i++)
							if (aSaved[i] == null)
								rkKey.DeleteValue(aNames[i], false);
							else
								rkKey.SetValue(aNames[i], aSaved[i]);
						// Flush writes the restored values to the store before the key is closed.
						rkKey.Flush();
					}
				}
				// A new CRegistration reads the restored values and reports the program as still
				// unregistered.
				using (CRegistration cRegistration = new CRegistration())
					Assert.False(cRegistration.IsRegistered());
			});
		}
	}
}
