/*
 * Runs the main window end to end. Each test points the DISKDEMON_VOLUMES variable at folders laid
 * out as volumes, builds and shows the form, and clicks its menu entries by their text. It then
 * polls the list view cells and the engine's statistics until the background work reaches the
 * expected state. WaitFor pumps the message loop while it polls, so the menu handlers and the row
 * updates can run on the test thread. The trial test rewrites the trial start value in the
 * registry and restores it in a finally block. FindMenu, WaitFor and OpenRegistrationKey are also
 * used by the menu window tests.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using DiskDemonNET;
using Microsoft.Win32;
using Xunit;

namespace DiskDemon.Tests
{
	/// <summary>
	/// The main window as Main starts it, on volumes made of folders the tests lay out.
	/// </summary>
	public class MainFormTests
	{
		// Makes a volume folder: nine files of three clusters (the engine splits every third
		// one) in two sub-folders, and returns its path.
		internal static string MakeVolume(string sRoot, string sName)
		{
			// The volume folder itself comes into being with the first sub-folder, since
			// CreateDirectory makes every missing parent.
			string sVolume = Path.Combine(sRoot, sName);
			for (int i = 0; i < 9; i++)
			{
				// Indices 0 to 4 go to docs and 5 to 8 go to media, so there are five and four
				// files in the two directories that the analysis test counts.
				string sFolder = Path.Combine(sVolume, i < 5 ? "docs" : "media");
				Directory.CreateDirectory(sFolder);
				// Each file is 3 * 4096 = 12288 zero bytes.
				File.WriteAllBytes(Path.Combine(sFolder, "file" + i + ".bin"), new byte[3 * 4096]);
			}
			return sVolume;
		}

		internal static CMainForm OpenMainForm(string sVolumes)
		{
			// The value is a ';'-separated list of letter=path pairs, and it must be set before
			// the form is made, since the rows are checked right after.
			Environment.SetEnvironmentVariable("DISKDEMON_VOLUMES", sVolumes);
			CMainForm form = new CMainForm();
			form.Show();
			// Pumps pending messages once, so the work queued by Show has run before the caller
			// reads the list view.
			Application.DoEvents();
			return form;
		}

		internal static void Click(CMainForm form, string sMenu)
		{
			// When no entry matches, FindMenu returns null and this call throws, which fails the
			// calling test.
			FindMenu(form.Menu, sMenu).PerformClick();
		}

		internal static MenuItem FindMenu(Menu menu, string sText)
		{
			// The search is depth-first: an entry is compared, then its sub-menu is searched
			// before the next sibling, so the first match in menu order wins.
			foreach (MenuItem item in menu.MenuItems)
			{
				// Ampersands mark access keys in menu text, so "&Analyze" compares equal to
				// "Analyze".
				if (item.Text.Replace("&", "") == sText)
					return item;
				MenuItem found = FindMenu(item, sText);
				if (found != null)
					return found;
			}
			return null;
		}

		internal static bool WaitFor(Func<bool> fnDone, int nTimeoutMs = 20000)
		{
			Stopwatch sw = Stopwatch.StartNew();
			// Polls every 20 ms, pumping messages between checks, for up to nTimeoutMs (20 s by
			// default).
			while (!fnDone() && sw.ElapsedMilliseconds < nTimeoutMs)
			{
				Application.DoEvents();
				Thread.Sleep(20);
			}
			// A last pump and check are made after the loop, so a condition that turns true in the
			// final interval is still seen. When fnDone is always false, this is a plain pumped
			// delay.
			Application.DoEvents();
			return fnDone();
		}

		internal static string Cell(CMainForm form, int nRow, CMainForm.DEFRAG_COLUMNS eColumn)
		{
			// The column enum's value is used as the sub-item index, and sub-item 0 is the item's
			// own text.
			return form.m_lvDiskItems.Items[nRow].SubItems[(int)eColumn].Text;
		}

		private static VOLUME_STATISTICS Stats(CMainForm form, int nRow)
		{
			VOLUME_STATISTICS oStats = new VOLUME_STATISTICS();
			// Fills the struct with the engine's statistics for the volume behind list row nRow.
			CDefrag.GetVolumeStatistics(out form.m_aIDefragID[nRow], ref oStats);
			return oStats;
		}

		internal static void Analyze(CMainForm form)
		{
			Click(form, "Analyze");
			// The analysis runs in the background, so the test waits until the operation column
			// reads "Analyzed".
			Assert.True(WaitFor(() => Cell(form, 0, CMainForm.DEFRAG_COLUMNS.OPERATION_COLUMN) == "Analyzed"));
		}

		[Fact]
		public void StartListsTheVolumesOfTheSetting()
		{
			using (TestFolder folder = new TestFolder())
			{
				// Rows follow the order of the pairs: row 0 is C on folder first, and row 1 is D
				// on folder second.
				CMainForm form = OpenMainForm("C=" + MakeVolume(folder.Path, "first") + ";D=" + MakeVolume(folder.Path, "second"));
				Assert.Equal(2, form.m_lvDiskItems.Items.Count);
				Assert.Equal("C:", Cell(form, 0, CMainForm.DEFRAG_COLUMNS.DRIVE_COLUMN));
				// The label column shows the volume folder's name.
				Assert.Equal("second", Cell(form, 1, CMainForm.DEFRAG_COLUMNS.LABEL_COLUMN));
				// Before any analysis, the status column holds the number of the uninitialized
				// state as text.
				Assert.Equal(((uint)CDefrag.VOLUME_STATES.VOLUME_STATUS_UNINITIALIZED).ToString(), Cell(form, 1, CMainForm.DEFRAG_COLUMNS.DISK_STATUS_COLUMN));
				form.Close();
			}
		}

		[Fact]
		public void AnalysisReachesTheEndWithTheFolderCountsAndAReport()
		{
			using (TestFolder folder = new TestFolder())
			{
				CMainForm form = OpenMainForm("C=" + MakeVolume(folder.Path, "vol"));
				Analyze(form);

				Assert.Equal("100.00 %", Cell(form, 0, CMainForm.DEFRAG_COLUMNS.PERCENT_COLUMN));
				Assert.Equal(((uint)TASK_STATE.TASK_COMPLETE).ToString(), Cell(form, 0, CMainForm.DEFRAG_COLUMNS.TASK_STATE_COLUMN));
				Assert.Equal(((uint)CDefrag.VOLUME_STATES.VOLUME_STATUS_READY_TO_DEFRAG).ToString(), Cell(form, 0, CMainForm.DEFRAG_COLUMNS.DISK_STATUS_COLUMN));
				VOLUME_STATISTICS oStats = Stats(form, 0);
				// The count of 2 is docs and media alone, so the volume root isn't counted as a
				// directory.
				Assert.Equal(9u, oStats.ulTotalFileCount);
				Assert.Equal(2u, oStats.ulDirectoryCount);
				Assert.True(oStats.ulFragmentedFileCount > 0);
				// One report is written per analysed volume, under Reports in the working folder,
				// with its name ending in a space and the drive letter.
				Assert.Single(Directory.GetFiles(Path.Combine(folder.Path, "Reports"), "* C.xml"));
				form.Close();
			}
		}

		[Fact]
		public void DefragmentLeavesNoRecordFragmentedAndPauseResumeStopControlTheThread()
		{
			using (TestFolder folder = new TestFolder())
			{
				CMainForm form = OpenMainForm("C=" + MakeVolume(folder.Path, "vol"));
				Analyze(form);

				Click(form, "Defragment");
				// Waits until progress has begun, so the pause lands in the middle of the run.
				Assert.True(WaitFor(() => Stats(form, 0).fPercentComplete > 0));
				Click(form, "Pause/Resume");
				// Gives the worker 400 ms to reach its pause before progress is sampled.
				WaitFor(() => false, 400);
				double fHeld = Stats(form, 0).fPercentComplete;
				Assert.Equal("Paused", Cell(form, 0, CMainForm.DEFRAG_COLUMNS.OPERATION_COLUMN));
				// Progress stays unchanged over another 600 ms, which shows the work is held and
				// not merely slow.
				WaitFor(() => false, 600);
				Assert.Equal(fHeld, Stats(form, 0).fPercentComplete);

				Click(form, "Pause/Resume");
				Assert.True(WaitFor(() => Cell(form, 0, CMainForm.DEFRAG_COLUMNS.OPERATION_COLUMN) == "Defragmented"));
				Assert.Equal(0u, Stats(form, 0).ulFragmentedFileCount);

				Click(form, "Analyze");
				Assert.True(WaitFor(() => Stats(form, 0).fPercentComplete > 0));
				// Stopping in the middle of an analysis leaves the task inactive and the progress
				// under 100.
				Click(form, "Stop");
				WaitFor(() => false, 400);
				Assert.Equal("Stopped", Cell(form, 0, CMainForm.DEFRAG_COLUMNS.OPERATION_COLUMN));
				Assert.Equal(((uint)TASK_STATE.TASK_INACTIVE).ToString(), Cell(form, 0, CMainForm.DEFRAG_COLUMNS.TASK_STATE_COLUMN));
				Assert.True(Stats(form, 0).fPercentComplete < 100);
				form.Close();
			}
		}

		// The program's registry key: the one whose v1.0 holds the trial start (DDValue). Opened
		// for each use: Mono drops a key handle when another handle to the key is closed.
		internal static RegistryKey OpenRegistrationKey()
		{
			new CRegistration().Dispose();
			RegistryKey rkSoftware = Registry.LocalMachine.OpenSubKey("Software", true);
			// Searches every vendor and product under HKLM\Software for a v1.0 sub-key that holds
			// DDValue. The first match is returned open for writing, and the caller disposes it.
			foreach (string sVendor in rkSoftware.GetSubKeyNames())
				foreach (string sProduct in rkSoftware.OpenSubKey(sVendor).GetSubKeyNames())
				{
					RegistryKey rkKey = rkSoftware.OpenSubKey(sVendor, true).OpenSubKey(sProduct, true).OpenSubKey("v1.0", true);
					if (rkKey != null && rkKey.GetValue("DDValue") != null)
						return rkKey;
				}
			return null;
		}

		// Sets the trial start and returns the one it replaces.
		private static object SetTrialStart(object oStart)
		{
			// The previous value is returned so the caller can put it back.
			using (RegistryKey rkKey = OpenRegistrationKey())
			{
				object oPrevious = rkKey.GetValue("DDValue");
				rkKey.SetValue("DDValue", oStart);
				return oPrevious;
			}
		}

		[Fact]
		public void StartRefusesAnExpiredUnregisteredTrial()
		{
			using (TestFolder folder = new TestFolder())
			{
				// The new start lies 15 days back, which is past the 14 days that the registration
				// test counts from this value. It is written as the decimal text of UTC file-time
				// ticks.
				object oStart = SetTrialStart(DateTime.Now.AddDays(-15).ToFileTimeUtc().ToString());
				bool bDialogShown = false;
				try
				{
					// The registration dialog is shown; closing it unregistered refuses the start.
					System.Windows.Forms.Timer tmClose = new System.Windows.Forms.Timer();
					tmClose.Interval = 200;
					// CheckRegistration doesn't return while its dialog is open, so this timer,
					// ticking every 200 ms inside that dialog's message loop, records that the
					// dialog appeared and closes it.
					tmClose.Tick += delegate
					{
						Form dialog = Application.OpenForms["CRegistration"];
						if (dialog != null)
						{
							bDialogShown = true;
							dialog.Close();
						}
					};
					tmClose.Start();
					Assert.False(CMainForm.CheckRegistration());
					tmClose.Stop();
				}
				finally
				{
					// The trial start is restored even when the assertion fails, so later tests
					// see the original value.
					SetTrialStart(oStart);
				}
				Assert.True(bDialogShown);
				// With the original trial start back, the check passes again.
				Assert.True(CMainForm.CheckRegistration());
			}
		}

		[Fact]
		public void ConsoleDrawsThePauseSymbolWhenTheOperationSaysPaused()
		{
			using (TestFolder folder = new TestFolder())
			{
				CMainForm form = OpenMainForm("C=" + MakeVolume(folder.Path, "vol"));
				ListViewItem lvItem = form.m_lvDiskItems.Items[0];
				// The task state is set to inactive so that the console draws the inactive square.
				// Only the operation text changes between the two drawings.
				lvItem.SubItems[(int)CMainForm.DEFRAG_COLUMNS.TASK_STATE_COLUMN].Text = ((uint)TASK_STATE.TASK_INACTIVE).ToString();

				// The inactive symbol is a 9 pixel wide square from x 18; the pause symbol is two
				// 3 pixel bars at 18 and 23, with a gap at 21.
				Func<Color> fnGapPixel = delegate
				{
					// Draws the console for row 0 into an off-screen 600 by 220 bitmap, then
					// samples pixel (21, 194), which lies in the gap of the pause symbol.
					using (Bitmap bmp = new Bitmap(600, 220))
					using (Graphics g = Graphics.FromImage(bmp))
					{
						g.Clear(Color.White);
						CConsole cConsole = new CConsole(form, 0, g);
						cConsole.DisplayConsole();
						cConsole.Cleanup();
						return bmp.GetPixel(21, 194);
					}
				};
				// Without "Paused", the inactive square covers x 21, so the pixel isn't white.
				Assert.NotEqual(Color.White.ToArgb(), fnGapPixel().ToArgb());
				lvItem.SubItems[(int)CMainForm.DEFRAG_COLUMNS.OPERATION_COLUMN].Text = "Paused";
				// With "Paused", the two bars leave x 21 blank.
				Assert.Equal(Color.White.ToArgb(), fnGapPixel().ToArgb());
				form.Close();
			}
		}

		[Fact]
		public void ConvertBytesToStringPicksTheLargestWholeUnit()
		{
			// Values below 1024 stay in bytes. For example, 1536 / 1024 = 1.5 gives "1.50 KB", and
			// 2 << 40 is exactly 2 TB.
			Assert.Equal("1023 Bytes", CMainForm.ConvertBytesToString(1023));
			Assert.Equal("1.50 KB", CMainForm.ConvertBytesToString(1536));
			Assert.Equal("5.00 MB", CMainForm.ConvertBytesToString(5UL * 1024 * 1024));
			Assert.Equal("2.00 TB", CMainForm.ConvertBytesToString(2UL << 40));
		}
	}
}
