/*
 * Walks the scheduling wizard page by page with its Next, Back and Finish buttons. It checks the
 * task files written under Tasks and the Schedule section of the matching job file under Job. Open
 * builds the wizard from list items or a record plus a type value. Schedule follows the common
 * path of name, frequency, frequency page and account. Each test runs in a fresh TestFolder, so
 * the Tasks and Job folders start in a known state. The tests also cover the checks that keep the
 * wizard on a page, a save that fails, and a repeated task name.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Nini.Config;
using WizardForm;
using Xunit;

namespace DiskDemon.Tests
{
	/// <summary>
	/// The scheduling wizard as its callers open it, walked with its own buttons.
	/// </summary>
	public class WizardTests
	{
		/// <summary>
		/// 10:30 today is set on each frequency page and appears in the triggers as "10:30".
		/// </summary>
		private static readonly DateTime TenThirty = DateTime.Today.AddHours(10.5);

		private static WizardApp Open(uint nType, params object[] aItems)
		{
			// nType is passed as given: 1 in the continuous test, and 0 in the others.
			WizardApp wizard = new WizardApp(aItems, nType);
			wizard.Show();
			Application.DoEvents();
			return wizard;
		}

		private static T Page<T>(Form wizard) where T : Control
		{
			// Each page is found by its control name, which matches its type name.
			return (T)wizard.Controls.Find(typeof(T).Name, true)[0];
		}

		private static void Press(Form wizard, string sButton)
		{
			((Button)wizard.Controls.Find(sButton, true)[0]).PerformClick();
			// Pumps messages after each press, so page changes and their handlers finish before
			// the next step.
			Application.DoEvents();
		}

		// Types the text as a user does, a WM_CHAR a key: the box's length limit applies.
		private static void Type(TextBox tbBox, string sText)
		{
			// Calls the box's protected WndProc directly with one character message per key, as
			// keyboard input would arrive. Setting Text would bypass MaxLength.
			MethodInfo miWndProc = typeof(TextBox).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance);
			foreach (char cKey in sText)
				miWndProc.Invoke(tbBox, new object[] { Message.Create(tbBox.Handle, 0x102, (IntPtr)cKey, IntPtr.Zero) });
		}

		// From the start page: names the task, picks the frequency (null keeps the preset one),
		// fills the frequency page, gives the account and presses Finish (bSaved: the wizard
		// closes).
		private static void Schedule(WizardApp wizard, string sName, Func<WizardPageOne, RadioButton> fnFrequency, Action fnFill, bool bSaved = true)
		{
			// Next on the start page leads to page one.
			Press(wizard, "nextButton");
			WizardPageOne wpOne = Page<WizardPageOne>(wizard);
			wpOne.m_tbTaskName.Text = sName;
			if (fnFrequency != null)
				fnFrequency(wpOne).Checked = true;
			Press(wizard, "nextButton");
			// When fnFill is null, the second Next has already reached the security page.
			if (fnFill != null)
			{
				fnFill();
				Press(wizard, "nextButton");
			}
			WizardPageSecurity wpSecurity = Page<WizardPageSecurity>(wizard);
			Assert.True(wpSecurity.Visible);
			wpSecurity.m_tbUserName.Text = @"HOST\tester";
			wpSecurity.m_tbPassword.Text = wpSecurity.m_tbPasswordConfirm.Text = "secret";
			Press(wizard, "nextButton");
			Assert.True(Page<WizardPageEnd>(wizard).Visible);
			Press(wizard, "finishButton");
			// A saved schedule closes and disposes the wizard, while a failed save leaves it open.
			Assert.Equal(bSaved, wizard.IsDisposed);
		}

		private static string[] TaskLines(string sName)
		{
			// Task files are named by the task name and a number, in Tasks under the working
			// folder.
			return File.ReadAllLines(Path.Combine("Tasks", sName + ".job"));
		}

		private static IConfig JobSchedule(string sJob)
		{
			return new XmlConfigSource(Path.Combine("Job", sJob + ".xml")).Configs["Schedule"];
		}

		[Fact]
		public void WeeklyScheduleMakesOneTaskPerVolumeAndAJobWithHashedCredentials()
		{
			using (new TestFolder())
			using (WizardApp wizard = Open(0, new ListViewItem("C:"), new ListViewItem("D:")))
			{
				Schedule(wizard, "Weekly", wpOne => wpOne.m_rbFrequencyWeekly, () =>
				{
					WizardPageWeekly wpWeekly = Page<WizardPageWeekly>(wizard);
					wpWeekly.m_dtStartTime.Value = TenThirty;
					wpWeekly.m_chkMonday.Checked = wpWeekly.m_chkTuesday.Checked = true;
				});

				// One task is made per volume, numbered in item order: Weekly 0 for C and Weekly 1
				// for D.
				string[] aC = TaskLines("Weekly 0"), aD = TaskLines("Weekly 1");
				Assert.Contains("Parameters=-v C -dv -j", aC);
				Assert.Contains("Parameters=-v D -dv -j", aD);
				Assert.Contains("ApplicationName=DiskDemonCLI.exe", aC);
				Assert.Contains("Trigger=Weekly 10:30 every 1 weeks on Monday, Tuesday", aD);
				Assert.Contains(@"Account=HOST\tester", aD);
				// Neither the password nor a LastRun line is written to the task.
				Assert.DoesNotContain(aC, sLine => sLine.Contains("secret") || sLine.StartsWith("LastRun="));

				IConfig cfgSchedule = JobSchedule("Weekly");
				Assert.Equal("C:", cfgSchedule.Get("Disk Item 0"));
				Assert.Equal("D:", cfgSchedule.Get("Disk Item 1"));
				Assert.Equal("True", cfgSchedule.Get("Frequency Weekly"));
				Assert.Equal("True", cfgSchedule.Get("Weekly Tuesday"));
				// Unchecked days are left out of the section.
				Assert.Null(cfgSchedule.Get("Weekly Sunday"));
				foreach (string sKey in new[] { "Security Username", "Security Password" })
				{
					string sHash = cfgSchedule.Get(sKey);
					// The account and the password are stored only as salted hashes.
					Assert.DoesNotContain("tester", sHash);
					Assert.DoesNotContain("secret", sHash);
					// 64 bytes of SHA512 followed by 4 to 8 bytes of salt.
					Assert.InRange(Convert.FromBase64String(sHash).Length, 68, 72);
				}
			}
		}

		[Fact]
		public void ContinuousModeMakesAnIdleTask()
		{
			using (new TestFolder())
			using (WizardApp wizard = Open(1, new ListViewItem("C:")))
			{
				// Type 1 starts in continuous mode with no frequency page, so both steps are
				// skipped.
				Schedule(wizard, "Continuous", null, null);

				string[] aTask = TaskLines("Continuous 0");
				// Continuous mode adds -a to the parameters and uses an idle trigger.
				Assert.Contains("Parameters=-v C -dv -a -j", aTask);
				Assert.Contains("Trigger=Idle", aTask);
				Assert.DoesNotContain(aTask, sLine => sLine.StartsWith("LastRun="));
				Assert.Equal("True", JobSchedule("Continuous").Get("Frequency Continuous Mode"));
			}
		}

		[Fact]
		public void EachPageCheckKeepsTheWizardOnItsPage()
		{
			using (new TestFolder())
			using (WizardApp wizard = Open(0, new ListViewItem("C:")))
			{
				Press(wizard, "nextButton");
				WizardPageOne wpOne = Page<WizardPageOne>(wizard);

				// No task name.
				wpOne.m_rbFrequencyWeekly.Checked = true;
				Press(wizard, "nextButton");
				Assert.True(wpOne.Visible);
				Assert.Equal(Color.MediumVioletRed, wpOne.m_tbTaskName.BackColor);

				// No frequency.
				wpOne.m_tbTaskName.Text = "Rules";
				// With the name set and no frequency chosen, the control that gets marked is the
				// daily button.
				wpOne.m_rbFrequencyWeekly.Checked = false;
				Press(wizard, "nextButton");
				Assert.True(wpOne.Visible);
				Assert.Equal(Color.MediumVioletRed, wpOne.m_rbFrequencyDaily.BackColor);

				// Weekly with no day; Back returns to page one.
				wpOne.m_rbFrequencyWeekly.Checked = true;
				Press(wizard, "nextButton");
				WizardPageWeekly wpWeekly = Page<WizardPageWeekly>(wizard);
				// On the weekly page with no day checked, Next stays on the page.
				Press(wizard, "nextButton");
				Assert.True(wpWeekly.Visible);
				Press(wizard, "backButton");
				Assert.True(wpOne.Visible);

				// Monthly with no month.
				wpOne.m_rbFrequencyMonthly.Checked = true;
				Press(wizard, "nextButton");
				WizardPageMonthly wpMonthly = Page<WizardPageMonthly>(wizard);
				Press(wizard, "nextButton");
				Assert.True(wpMonthly.Visible);

				// A long account and password are typed whole; passwords that differ.
				wpMonthly.m_chkJan.Checked = true;
				Press(wizard, "nextButton");
				WizardPageSecurity wpSecurity = Page<WizardPageSecurity>(wizard);
				Assert.True(wpSecurity.Visible);
				// The box is cleared first, so the typed text becomes the whole value.
				wpSecurity.m_tbUserName.Text = "";
				Type(wpSecurity.m_tbUserName, @"CORPORATE\administrator.jones");
				Type(wpSecurity.m_tbPassword, "correct-horse-battery-staple");
				Assert.Equal(@"CORPORATE\administrator.jones", wpSecurity.m_tbUserName.Text);
				Assert.Equal("correct-horse-battery-staple", wpSecurity.m_tbPassword.Text);
				// A confirmation that differs keeps the security page, and no task is written.
				wpSecurity.m_tbPasswordConfirm.Text = "two";
				Press(wizard, "nextButton");
				Assert.True(wpSecurity.Visible);
				Assert.False(Directory.Exists("Tasks"));
			}
		}

		[Fact]
		public void SequentialDiskPriorityMakesOneOrderedTask()
		{
			using (new TestFolder())
			{
				// A job file with sequential priority, D then C, in the layout the Disk Priority
				// window saves.
				File.WriteAllText(Path.Combine("Job", "Default.xml"), "<Nini><Section Name=\"DiskPriority\">" +
					"<Key Name=\"Concurrency\" Value=\"False\" /><Key Name=\"Execute_0\" Value=\"D:\" />" +
					"<Key Name=\"Execute_1\" Value=\"C:\" /></Section></Nini>");
				using (WizardApp wizard = Open(0, new ListViewItem("C:"), new ListViewItem("D:")))
				{
					Schedule(wizard, "Ordered", wpOne => wpOne.m_rbFrequencyDaily, () =>
					{
						WizardPageDaily wpDaily = Page<WizardPageDaily>(wizard);
						wpDaily.m_ctlStartTime.Value = TenThirty;
						wpDaily.m_rbEveryDay.Checked = true;
					});
				}

				string[] aTask = TaskLines("Ordered 0");
				// Sequential priority folds both volumes into one task, with -v D,C in the saved
				// order.
				Assert.Contains("Parameters=-v D,C -dv -j", aTask);
				Assert.Contains("Trigger=Daily 10:30 every 1 days", aTask);
				Assert.Single(Directory.GetFiles("Tasks"));
			}
		}

		[Fact]
		public void DefragRecordTaskNamesTheRecordPath()
		{
			using (new TestFolder())
			{
				// A record replaces the list items, so the task runs -dr with the quoted record
				// path.
				CDefragRecord cdrRecord = new CDefragRecord { VolumeName = "C:", RecordName = "y.txt", RecordPath = "/x/y.txt" };
				// A job file of that name with no Schedule section yet.
				File.WriteAllText(Path.Combine("Job", "Record.xml"), "<Nini><Section Name=\"DegragSettings\" /></Nini>");
				using (WizardApp wizard = Open(0, cdrRecord))
				{
					Schedule(wizard, "Record", wpOne => wpOne.m_rbFrequencyMonthly, () =>
					{
						WizardPageMonthly wpMonthly = Page<WizardPageMonthly>(wizard);
						wpMonthly.m_dtStartTime.Value = TenThirty;
						// A start day number with January checked gives "days 1 months January"
						// and a Monthly Start Day of 1.
						wpMonthly.m_rbStartDayNumber.Checked = true;
						wpMonthly.m_chkJan.Checked = true;
					});
				}

				string[] aTask = TaskLines("Record 0");
				Assert.Contains("Parameters=-v C -dr \"/x/y.txt\" -j", aTask);
				Assert.Contains("Trigger=Monthly 10:30 days 1 months January", aTask);
				Assert.Equal("1", JobSchedule("Record").Get("Monthly Start Day"));
			}
		}

		[Fact]
		public void SecondFinishWithTheSameNameSavesUnderTheTicksName()
		{
			using (new TestFolder())
			{
				// Two runs use the same name in the same folder.
				for (int nRun = 0; nRun < 2; nRun++)
				{
					using (WizardApp wizard = Open(0, new ListViewItem("C:")))
					{
						Schedule(wizard, "Again", wpOne => wpOne.m_rbFrequencyDaily, () =>
						{
							WizardPageDaily wpDaily = Page<WizardPageDaily>(wizard);
							wpDaily.m_ctlStartTime.Value = TenThirty;
							wpDaily.m_rbWeekdays.Checked = true;
						});
					}
				}

				// Files are sorted by length, so the plain name comes before the one with a number
				// suffix.
				string[] aFiles = Directory.GetFiles("Tasks").Select(Path.GetFileName).OrderBy(sFile => sFile.Length).ToArray();
				Assert.Equal(2, aFiles.Length);
				Assert.Equal("Again 0.job", aFiles[0]);
				// The second save adds a number after "Again 0" instead of overwriting the first
				// file.
				Assert.Matches(@"^Again 0 \d+\.job$", aFiles[1]);
				// The weekdays choice on the daily page is written as a weekly trigger on Monday
				// to Friday, here with an interval of 2 weeks.
				Assert.Contains("Trigger=Weekly 10:30 every 2 weeks on Monday, Tuesday, Wednesday, Thursday, Friday",
					TaskLines(Path.GetFileNameWithoutExtension(aFiles[1])));
				Assert.Equal("True", JobSchedule("Again").Get("Daily Weekdays"));
			}
		}

		[Fact]
		public void PastDueOnceTaskIsRun()
		{
			using (new TestFolder())
			{
				// Today's date in the yyyy-MM-dd layout that the trigger uses.
				string sToday = DateTime.Today.ToString("yyyy-MM-dd");
				using (WizardApp wizard = Open(0, new ListViewItem("C:")))
				{
					// A task that can't be saved (a file stands where the Tasks folder goes): the
					// error is shown, the wizard stays open, no job file is written.
					File.WriteAllText("Tasks", "");
					string sShown = null;
					Timer tmClose = new Timer { Interval = 200 };
					tmClose.Tick += delegate
					{
						// The timer finds the message window by its caption, records that it
						// appeared and closes it.
						Form fMessage = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Invalid authentication for Task Scheduler.");
						if (fMessage != null)
						{
							sShown = fMessage.Text;
							fMessage.Close();
						}
					};
					tmClose.Start();
					Schedule(wizard, "Once", wpOne => wpOne.m_rbFrequencyOnce,
						() => Page<WizardPageOnce>(wizard).m_dtStartTime.Value = DateTime.Today, false);
					tmClose.Dispose();
					Assert.NotNull(sShown);
					Assert.False(File.Exists(Path.Combine("Job", "Once.xml")));

					// Once the file is gone, Finish saves and closes the wizard.
					File.Delete("Tasks");
					Press(wizard, "finishButton");
					Assert.True(wizard.IsDisposed);
				}

				string[] aTask = TaskLines("Once 0");
				Assert.Contains("Trigger=Once " + sToday + " 00:00", aTask);
				// The past-due once task gets a LastRun line, which the other tests' tasks don't
				// get.
				Assert.Contains(aTask, sLine => sLine.StartsWith("LastRun="));
			}
		}
	}
}
