/*
 * Builds a page-by-page wizard that turns a list of disk items into one or more Windows Task
 * Scheduler tasks and a matching job file under .\Job. The constructor adds the pages in a fixed
 * order and hooks each page's Next or Finish event to a handler in this class; page one and the
 * constructor's wizard type decide which frequency page follows. Each frequency handler routes to
 * the security page, whose handler checks the account and fills the summary list on the end page.
 * SaveJobSchedule then reads the controls of every page again, creates and saves one task per disk
 * item and writes the chosen settings to the XML job file. The hidden priority list filled at
 * construction and the concurrency flag decide whether several disk items are merged into a single
 * task.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using Nini.Config;

using WizardLibrary;
using TaskScheduler;

namespace WizardForm
{
	public partial class WizardApp : WizardPage
	{
		/// <summary>
		/// Container for designer-created components; only disposed here, nothing in the shown code
		/// adds to it.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Page objects are kept in fields because the handlers read their controls long after the
        /// page was left, and the Name of each page is what a handler writes into NewSheet to jump
        /// there.
        /// </summary>
        private WizardPageStart m_wpStart = null;
        private WizardPageEnd m_wpEnd = null;
        private WizardPageOne m_wpOne = null;
        private WizardPageDaily m_wpDaily = null;
        private WizardPageWeekly m_wpWeekly = null;
        private WizardPageMonthly m_wpMonthly = null;
        private WizardPageOnce m_wpOnce = null;
        private WizardPageSecurity m_wpSecurity = null;
        /// <summary>
        /// Disk items passed in by the caller: each is either a CDefragRecord or, for anything
        /// else, treated as a ListViewItem. SaveJobSchedule may replace this array with a single
        /// merged item, so later code must read the field, not a saved copy.
        /// </summary>
        private object[] m_arDiskItems;
        /// <summary>
        /// Nini XML source and its "Schedule" section, both set only inside SaveJobSchedule and
        /// written to disk at its end.
        /// </summary>
        private XmlConfigSource m_xmlSrcSchedule = null;
        private IConfig m_cfgSchedule = null;


		/// <summary>
		/// Created at the end of the constructor and used only by SaveJobSchedule to create tasks.
		/// </summary>
		private TaskScheduler.ScheduledTasks m_tskScheduler = null;
		/// <summary>
		/// Wizard types at or above this value show the screen saver and continuous options;
		/// exactly this value also pre-checks continuous mode.
		/// </summary>
		private uint TYPE_WIZARD_CONTINUOUS_SCHEDULE = 1;
        /// <summary>
        /// Never shown; it holds one row per priority entry from Default.xml with three texts:
        /// position, disk text and a "True"/"False" flag set during saving.
        /// </summary>
        private ListView m_lvPriorityList = null;
		/// <summary>
		/// Stays true unless Default.xml sets DiskPriority Concurrency to anything other than
		/// "true"; false makes SaveJobSchedule merge list-view disk items into one task.
		/// </summary>
		private bool m_bIsConcurrent = true;
		/// <summary>
		/// Set by ValidatePageSecurity when an empty password is accepted on a system that allows
		/// it; SaveJobSchedule then switches each saved task to the SYSTEM account.
		/// </summary>
		private bool m_bUseSystemAccount = false;

		/// <summary>
		/// The caller supplies the disk items and a wizard type. Pages are added start, one, daily,
		/// weekly, monthly, once, security, end; the frequency pages are skipped by setting
		/// NewSheet in the Next handlers rather than by leaving pages out.
		/// </summary>
		public WizardApp(object[] arItems, uint ulWizardType)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Kept as given; nothing here checks for null or an empty array, and SaveJobSchedule
			// reads element 0.
			m_arDiskItems = arItems;

			// Load hidden List View control with disk priority sort order info
			m_lvPriorityList = new ListView();
			// The list is never placed on the form; it only stores data, so it is disabled and
			// hidden.
			m_lvPriorityList.Enabled = false;
			m_lvPriorityList.Visible = false;
			// Three zero-width columns, one for each of the three texts every priority row
			// carries.
			m_lvPriorityList.Columns.Add("", 0, HorizontalAlignment.Left);
			m_lvPriorityList.Columns.Add("", 0, HorizontalAlignment.Left);
			m_lvPriorityList.Columns.Add("", 0, HorizontalAlignment.Left);
			// Must run after the list exists and before any save, since SaveJobSchedule reads both
			// the rows and m_bIsConcurrent set here.
			LoadDiskPriorityOptions();

			// Add wizard start page		
			m_wpStart = new WizardPageStart();
			// Pages.Add order is the default page order of the wizard.
			Pages.Add(m_wpStart);

			// Add 1st page
			m_wpOne = new WizardPageOne();
			// A WizardNext handler may set e.NewSheet to a page Name to jump there or e.Cancel to
			// stay on the page.
			m_wpOne.WizardNext += new WizardSheetEventHandler(ValidatePageOne);
			Pages.Add(m_wpOne);
			
			// Example: type 0 takes the else branch and shows the calendar frequencies; type 1
			// shows screen saver and continuous and checks continuous; type 2 shows the same two
			// but checks neither, so the user must pick one.
			if(ulWizardType >= TYPE_WIZARD_CONTINUOUS_SCHEDULE)
			{
				// Enable continuous mode & Disable others
				m_wpOne.m_rbContinuousMode.Enabled = true;
				// Every calendar and event frequency is disabled and hidden in this mode, so page
				// one can only route to the security page.
				m_wpOne.m_rbFrequencyDaily.Enabled = false;
				m_wpOne.m_rbFrequencyWeekly.Enabled = false;
				m_wpOne.m_rbFrequencyMonthly.Enabled = false;
				m_wpOne.m_rbFrequencyOnce.Enabled = false;
				m_wpOne.m_rbFrequencyBoot.Enabled = false;
				m_wpOne.m_rbFrequencyLogOn.Enabled = false;

				// Display Screensaver and Continuous mode radio buttons	
				m_wpOne.m_rbScreenSaverMode.Visible = true;
				m_wpOne.m_rbContinuousMode.Visible = true;
				m_wpOne.m_rbFrequencyDaily.Visible = false;
				m_wpOne.m_rbFrequencyWeekly.Visible = false;
				m_wpOne.m_rbFrequencyMonthly.Visible = false;
				m_wpOne.m_rbFrequencyOnce.Visible = false;
				m_wpOne.m_rbFrequencyBoot.Visible = false;
				m_wpOne.m_rbFrequencyLogOn.Visible = false;

				// Only the exact value checks continuous mode; higher types leave the choice to
				// the user.
				if(ulWizardType == TYPE_WIZARD_CONTINUOUS_SCHEDULE)
				{
					// Signal Idle task will be used
					m_wpOne.m_rbContinuousMode.Checked = true;
				}
			}
			else
			{
				// Disable continuous mode & Enable others
				m_wpOne.m_rbScreenSaverMode.Enabled = false;
				// Screen saver and continuous are hidden and disabled here; boot and log-on are
				// made visible but stay disabled.
				m_wpOne.m_rbContinuousMode.Enabled = false;
				m_wpOne.m_rbFrequencyDaily.Enabled = true;
				m_wpOne.m_rbFrequencyWeekly.Enabled = true;
				m_wpOne.m_rbFrequencyMonthly.Enabled = true;
				m_wpOne.m_rbFrequencyOnce.Enabled = true;
				m_wpOne.m_rbFrequencyBoot.Enabled = false;
				m_wpOne.m_rbFrequencyLogOn.Enabled = false;

				// Display Daily, Weekly, Monthly & Once radio buttons	
				m_wpOne.m_rbScreenSaverMode.Visible = false;
				m_wpOne.m_rbContinuousMode.Visible = false;
				m_wpOne.m_rbFrequencyDaily.Visible = true;
				m_wpOne.m_rbFrequencyWeekly.Visible = true;
				m_wpOne.m_rbFrequencyMonthly.Visible = true;
				m_wpOne.m_rbFrequencyOnce.Visible = true;
				m_wpOne.m_rbFrequencyBoot.Visible = true;
				m_wpOne.m_rbFrequencyLogOn.Visible = true;
			}

			// Add frequency of execution pages
			m_wpDaily = new WizardPageDaily();
			// Each frequency page gets its own validation handler; all of them send the user to
			// the security page, never to another frequency page.
			m_wpDaily.WizardNext += new WizardSheetEventHandler(ValidatePageDaily);
			Pages.Add(m_wpDaily);
			m_wpWeekly = new WizardPageWeekly();
			m_wpWeekly.WizardNext += new WizardSheetEventHandler(ValidatePageWeekly);
			Pages.Add(m_wpWeekly);
			m_wpMonthly = new WizardPageMonthly();
			m_wpMonthly.WizardNext += new WizardSheetEventHandler(ValidatePageMonthly);
			Pages.Add(m_wpMonthly);
			m_wpOnce = new WizardPageOnce();
			m_wpOnce.WizardNext += new WizardSheetEventHandler(ValidatePageOnce);
			Pages.Add(m_wpOnce);

			// Add security page			
			m_wpSecurity = new WizardPageSecurity();
			// The security handler also fills the end page's summary, so every route through the
			// wizard passes it.
			m_wpSecurity.WizardNext += new WizardSheetEventHandler(ValidatePageSecurity);
			Pages.Add(m_wpSecurity);    
			
			// Add completion page
			m_wpEnd = new WizardPageEnd();
			Pages.Add(m_wpEnd);
			// Finish runs SaveJobSchedule; setting Cancel there keeps the wizard open.
			m_wpEnd.WizardFinish += new CancelEventHandler(SaveJobSchedule);
            
            // The scheduler wrapper is needed only at Finish, so it is created after all pages are
            // set up.
            m_tskScheduler = new TaskScheduler.ScheduledTasks();

        } // Constructor

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only on an explicit Dispose, not from a finalizer
			// pass.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			// The base wizard page disposes its own controls, including the pages added above.
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(WizardApp));
			// 
			// nextButton
			// 
			this.nextButton.Location = new System.Drawing.Point(144, 8);
			this.nextButton.Name = "nextButton";
			this.AcceptButton = this.nextButton;
			// 
			// WizardApp
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(317, 198);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "WizardApp";
			this.Text = "Custom Scheduler Wizard";
            
        } // Initialize Component
		#endregion

		/// <summary>
		/// Sends the wizard straight to the security page, skipping every frequency page.
		/// </summary>
		private void ValidatePageIdle(Object sender, WizardSheetEventArgs e)
		{
			// Continuous line job
			e.NewSheet = m_wpSecurity.Name;	
		}
		
		/// <summary>
		/// Blocks Next until a task name is typed and one frequency option is checked, marking the
		/// failing fields red and resetting them once they pass. On success it routes to the page
		/// for the chosen frequency.
		/// </summary>
		private void ValidatePageOne(Object sender, WizardSheetEventArgs e)
		{
			bool bCanContinue = true;

			// Only a fully empty name fails; a name of spaces passes and later becomes part of the
			// job file path and task names.
			if (m_wpOne.m_tbTaskName.Text == "") 
			{
				m_wpOne.m_tbTaskName.BackColor = Color.MediumVioletRed;
				bCanContinue = false;
			}
			else
			{
				m_wpOne.m_tbTaskName.BackColor = Color.White;
			}

			// All eight options are tested, including hidden or disabled ones, so the check holds
			// for every wizard type.
			if (m_wpOne.m_rbFrequencyDaily.Checked == false &&
				m_wpOne.m_rbFrequencyWeekly.Checked == false &&
				m_wpOne.m_rbFrequencyMonthly.Checked == false &&
				m_wpOne.m_rbScreenSaverMode.Checked == false &&
				m_wpOne.m_rbContinuousMode.Checked == false &&
				m_wpOne.m_rbFrequencyOnce.Checked == false &&
				m_wpOne.m_rbFrequencyBoot.Checked == false &&
				m_wpOne.m_rbFrequencyLogOn.Checked == false )
			{
				bCanContinue = false;
				m_wpOne.m_rbFrequencyDaily.BackColor = Color.MediumVioletRed;
				m_wpOne.m_rbFrequencyWeekly.BackColor = Color.MediumVioletRed;
				m_wpOne.m_rbFrequencyMonthly.BackColor = Color.MediumVioletRed;
				m_wpOne.m_rbFrequencyOnce.BackColor = Color.MediumVioletRed;
				m_wpOne.m_rbFrequencyBoot.BackColor = Color.MediumVioletRed;
				m_wpOne.m_rbFrequencyLogOn.BackColor = Color.MediumVioletRed;
				m_wpOne.m_rbScreenSaverMode.BackColor = Color.MediumVioletRed;
				m_wpOne.m_rbContinuousMode.BackColor = Color.MediumVioletRed;
			}
			else
			{
				// Colours are reset on each pass, so a field marked red by an earlier failed
				// attempt goes back to normal once valid.
				m_wpOne.m_rbFrequencyDaily.BackColor = System.Drawing.SystemColors.Control;
				m_wpOne.m_rbFrequencyWeekly.BackColor = System.Drawing.SystemColors.Control;
				m_wpOne.m_rbFrequencyMonthly.BackColor = System.Drawing.SystemColors.Control;
				m_wpOne.m_rbFrequencyOnce.BackColor = System.Drawing.SystemColors.Control;		
				m_wpOne.m_rbFrequencyBoot.BackColor = System.Drawing.SystemColors.Control;
				m_wpOne.m_rbFrequencyLogOn.BackColor = System.Drawing.SystemColors.Control;		
				m_wpOne.m_rbScreenSaverMode.BackColor = System.Drawing.SystemColors.Control;
				m_wpOne.m_rbContinuousMode.BackColor = System.Drawing.SystemColors.Control;		
			}

			if(bCanContinue == false)
			{
				// Key fields weren't filled so cancel jump to next page
				e.Cancel = true;
			}
			else
			{				
				// Fill in credentials page
				// We use credentials page control data in final page later, so this page must be used as well
				if(m_wpOne.m_rbFrequencyWeekly.Checked == true)
				{
					// Daily sets no NewSheet here; the daily page is the one added right after
					// page one. If more than one option were checked, the last matching test below
					// would win.
					e.NewSheet = m_wpWeekly.Name;	// Weekly
				}
				if(m_wpOne.m_rbFrequencyMonthly.Checked == true)
				{
					e.NewSheet = m_wpMonthly.Name;	// Monthly
				}
				if(m_wpOne.m_rbFrequencyOnce.Checked == true)
				{
					e.NewSheet = m_wpOnce.Name;	// Once
				}
				if(m_wpOne.m_rbFrequencyBoot.Checked == true)
				{
					// Boot, log-on, continuous and screen saver need no extra settings, so they
					// skip every frequency page.
					e.NewSheet = m_wpSecurity.Name; // At Boot
				}
				if(m_wpOne.m_rbFrequencyLogOn.Checked == true)
				{
					e.NewSheet = m_wpSecurity.Name; // At Logon		
				}
				if(m_wpOne.m_rbContinuousMode.Checked == true)
				{
					e.NewSheet = m_wpSecurity.Name;	// Continuous
				}
				if(m_wpOne.m_rbScreenSaverMode.Checked == true)
				{
					e.NewSheet = m_wpSecurity.Name;	// Screen Saver
				}

			}

		}// ValidatePageOne
						

		/// <summary>
		/// Requires one of the four daily options; whichever it is, the next page is the security
		/// page rather than the weekly page that follows in page order.
		/// </summary>
		private void ValidatePageDaily(Object sender, WizardSheetEventArgs e)
		{
			bool bCanContinue = true;

			if (  m_wpDaily.m_rbEveryDay.Checked == false &&
				  m_wpDaily.m_rbWeekdays.Checked == false &&
				  m_wpDaily.m_rbWeekends.Checked == false &&
				  m_wpDaily.m_rbEveryInterval.Checked == false )
			{
				bCanContinue = false;

				m_wpDaily.m_rbEveryDay.BackColor = Color.MediumVioletRed;
				m_wpDaily.m_rbWeekdays.BackColor = Color.MediumVioletRed;
				m_wpDaily.m_rbWeekends.BackColor = Color.MediumVioletRed;
				m_wpDaily.m_rbEveryInterval.BackColor = Color.MediumVioletRed;
			}
			else
			{
				m_wpDaily.m_rbEveryDay.BackColor = System.Drawing.SystemColors.Control;
				m_wpDaily.m_rbWeekdays.BackColor = System.Drawing.SystemColors.Control;
				m_wpDaily.m_rbWeekends.BackColor = System.Drawing.SystemColors.Control;
				m_wpDaily.m_rbEveryInterval.BackColor = System.Drawing.SystemColors.Control;		
			}

			if(bCanContinue == false)
			{
				// Key fields weren't filled so cancel jump to next page
				e.Cancel = true;
			}
			else
			{				
				// Fill in credentials page
				// We use credentials page control data in final page later, so this page must be used as well
				e.NewSheet = m_wpSecurity.Name;
			}

		}// ValidatePageDaily
		
		/// <summary>
		/// Requires at least one weekday box; the trigger built later ORs the checked days, so an
		/// empty set would give no run days.
		/// </summary>
		private void ValidatePageWeekly(Object sender, WizardSheetEventArgs e)
		{
			bool bCanContinue = true;

			if (  m_wpWeekly.m_chkSunday.Checked == false &&
				  m_wpWeekly.m_chkMonday.Checked == false &&
				  m_wpWeekly.m_chkTuesday.Checked == false &&
				  m_wpWeekly.m_chkWednesday.Checked == false &&
				  m_wpWeekly.m_chkThursday.Checked == false &&
				  m_wpWeekly.m_chkFriday.Checked == false && 
				  m_wpWeekly.m_chkSaturday.Checked == false )
			{
				bCanContinue = false;

				m_wpWeekly.m_chkSunday.BackColor = Color.MediumVioletRed;
				m_wpWeekly.m_chkMonday.BackColor = Color.MediumVioletRed;
				m_wpWeekly.m_chkTuesday.BackColor = Color.MediumVioletRed;
				m_wpWeekly.m_chkWednesday.BackColor = Color.MediumVioletRed;
				m_wpWeekly.m_chkThursday.BackColor = Color.MediumVioletRed;
				m_wpWeekly.m_chkFriday.BackColor = Color.MediumVioletRed;
				m_wpWeekly.m_chkSaturday.BackColor = Color.MediumVioletRed;
			}
			else
			{
				m_wpWeekly.m_chkSunday.BackColor = System.Drawing.SystemColors.Control;
				m_wpWeekly.m_chkMonday.BackColor = System.Drawing.SystemColors.Control;
				m_wpWeekly.m_chkTuesday.BackColor = System.Drawing.SystemColors.Control;
				m_wpWeekly.m_chkWednesday.BackColor = System.Drawing.SystemColors.Control;
				m_wpWeekly.m_chkThursday.BackColor = System.Drawing.SystemColors.Control;
				m_wpWeekly.m_chkFriday.BackColor = System.Drawing.SystemColors.Control;
				m_wpWeekly.m_chkSaturday.BackColor = System.Drawing.SystemColors.Control;		
			}

			if(bCanContinue == false)
			{
				// Key fields weren't filled so cancel jump to next page
				e.Cancel = true;
			}
			else
			{				
				// Fill in credentials page
				// We use credentials page control data in final page later, so this page must be used as well
				e.NewSheet = m_wpSecurity.Name;
			}

		}// ValidatePageWeekly
		
		
		/// <summary>
		/// Requires at least one month box, matching the month mask built for the monthly trigger
		/// at save time.
		/// </summary>
		private void ValidatePageMonthly(Object sender, WizardSheetEventArgs e)
		{
			bool bCanContinue = true;

			if (  m_wpMonthly.m_chkJan.Checked == false &&
				  m_wpMonthly.m_chkFeb.Checked == false &&
				  m_wpMonthly.m_chkMar.Checked == false &&
				  m_wpMonthly.m_chkApr.Checked == false &&
				  m_wpMonthly.m_chkMay.Checked == false &&
				  m_wpMonthly.m_chkJun.Checked == false &&
				  m_wpMonthly.m_chkJul.Checked == false && 
				  m_wpMonthly.m_chkAug.Checked == false &&
				  m_wpMonthly.m_chkSep.Checked == false &&
				  m_wpMonthly.m_chkOct.Checked == false &&
				  m_wpMonthly.m_chkNov.Checked == false && 
				  m_wpMonthly.m_chkDec.Checked == false )
			{
				bCanContinue = false;

				m_wpMonthly.m_chkJan.BackColor = Color.MediumVioletRed;
				m_wpMonthly.m_chkFeb.BackColor = Color.MediumVioletRed;
				m_wpMonthly.m_chkMar.BackColor = Color.MediumVioletRed;
				m_wpMonthly.m_chkApr.BackColor = Color.MediumVioletRed;
				m_wpMonthly.m_chkMay.BackColor = Color.MediumVioletRed;
				m_wpMonthly.m_chkJun.BackColor = Color.MediumVioletRed;
				m_wpMonthly.m_chkJul.BackColor = Color.MediumVioletRed;
				m_wpMonthly.m_chkAug.BackColor = Color.MediumVioletRed;
				m_wpMonthly.m_chkSep.BackColor = Color.MediumVioletRed;
				m_wpMonthly.m_chkOct.BackColor = Color.MediumVioletRed;
				m_wpMonthly.m_chkNov.BackColor = Color.MediumVioletRed;
				m_wpMonthly.m_chkDec.BackColor = Color.MediumVioletRed;
			}
			else
			{
				m_wpMonthly.m_chkJan.BackColor = System.Drawing.SystemColors.Control;
				m_wpMonthly.m_chkFeb.BackColor = System.Drawing.SystemColors.Control;
				m_wpMonthly.m_chkMar.BackColor = System.Drawing.SystemColors.Control;
				m_wpMonthly.m_chkApr.BackColor = System.Drawing.SystemColors.Control;
				m_wpMonthly.m_chkMay.BackColor = System.Drawing.SystemColors.Control;
				m_wpMonthly.m_chkJun.BackColor = System.Drawing.SystemColors.Control;
				m_wpMonthly.m_chkJul.BackColor = System.Drawing.SystemColors.Control;
				m_wpMonthly.m_chkAug.BackColor = System.Drawing.SystemColors.Control;
				m_wpMonthly.m_chkSep.BackColor = System.Drawing.SystemColors.Control;
				m_wpMonthly.m_chkOct.BackColor = System.Drawing.SystemColors.Control;
				m_wpMonthly.m_chkNov.BackColor = System.Drawing.SystemColors.Control;
				m_wpMonthly.m_chkDec.BackColor = System.Drawing.SystemColors.Control;		
			}

			if(bCanContinue == false)
			{
				// Key fields weren't filled so cancel jump to next page
				e.Cancel = true;
			}
			else
			{				
				// Fill in credentials page
				// We use credentials page control data in final page later, so this page must be used as well
				e.NewSheet = m_wpSecurity.Name;
			}

		}// ValidatePageMonthly
		
		/// <summary>
		/// No check is made for the one-time page; its date and time pickers always hold a value.
		/// </summary>
		private void ValidatePageOnce(Object sender, WizardSheetEventArgs e)
		{
			e.NewSheet = m_wpSecurity.Name;
		}// ValidatePageOnce
		
		/// <summary>
		/// Checks user name, password and confirmation, may turn an empty password into the SYSTEM
		/// account, and on success rebuilds the summary shown on the end page. It runs on every
		/// Next from this page, so its outcome reflects the latest values.
		/// </summary>
		private void ValidatePageSecurity(Object sender, WizardSheetEventArgs e)
		{
			bool bCanContinue = true;

			// The user name is required in every case, even when the task will end up running as
			// SYSTEM.
			if (m_wpSecurity.m_tbUserName.Text == "") 
			{
				m_wpSecurity.m_tbUserName.BackColor = Color.MediumVioletRed;
				bCanContinue = false;
			}
			else
			{
				m_wpSecurity.m_tbUserName.BackColor = Color.White;
				// A name without a backslash is qualified with the current domain; for example
				// "bob" in domain "CORP" becomes "CORP\bob". The text box is changed in place, so
				// a second pass finds the backslash and leaves it alone.
				if(m_wpSecurity.m_tbUserName.Text.IndexOf("\\") == -1)
				{
					m_wpSecurity.m_tbUserName.Text = m_wpSecurity.m_tbUserName.Text.Insert(0,Environment.UserDomainName+"\\");
				}
			}
			// Validate the password. Each pass decides the account anew, so a password given
			// after going Back is used instead of SYSTEM.
			m_bUseSystemAccount = false;
			// An empty password first fails, then the user is asked whether to go on; only Yes
			// lets this part pass.
			if (m_wpSecurity.m_tbPassword.Text == "")
			{
				m_wpSecurity.m_tbPassword.BackColor = Color.MediumVioletRed;
				bCanContinue = false;

				bool bPwdDefaultToSystem = false;
				// Example: version 6.x or 5.1 and later set the flag, while 5.0 or 4.x do not, so
				// there Yes just continues with an empty password and the account is left as
				// typed.
				if(Environment.OSVersion.Version.Major > 5)
				{
					// Vista and later can navigate the transition from Password to Null Password
					bPwdDefaultToSystem = true;
				}
				else if(Environment.OSVersion.Version.Major == 5 && Environment.OSVersion.Version.Minor >= 1)
				{
					// XP and later can navigate the transition from Password to Null Password
					bPwdDefaultToSystem = true;
				}

				string	strText = "Invalid authentication for Task Scheduler.";
				// The question shown depends on the same flag: running without a password when
				// SYSTEM is possible, otherwise going on anyway.
				string strMsg = bPwdDefaultToSystem ? @"Do you want it to run without a password?" : @"Password is invalid. Continue anyway?";

				DialogResult pbResult = System.Windows.Forms.MessageBox.Show(this, strMsg, strText, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
				if (pbResult == DialogResult.Yes)
				{
					// Move ahead since we passed
					bCanContinue = true;
					
					// Should we run as the SYSTEM user?
					if(bPwdDefaultToSystem)
					{
						// Set before the confirmation test below; if that test then fails the page
						// is cancelled and the next pass resets the flag.
						m_bUseSystemAccount = true;
					}
				}
			}
			else
			{
				m_wpSecurity.m_tbPassword.BackColor = Color.White;
			}
			// Runs whatever happened above, so a confirmation that differs from the password
			// cancels even after Yes; an empty password with an empty confirmation matches and
			// passes.
			if (m_wpSecurity.m_tbPasswordConfirm.Text != m_wpSecurity.m_tbPassword.Text) 
			{
				// Key fields weren't filled so cancel finish
				m_wpSecurity.m_tbPassword.BackColor = Color.MediumVioletRed;
				m_wpSecurity.m_tbPasswordConfirm.BackColor = Color.MediumVioletRed;
				bCanContinue = false;
			}

			// Each successful pass fills the summary list anew, so going Back and then Next
			// again leaves no duplicate rows.
			if(bCanContinue == false)
			{
				// Key fields weren't filled so cancel finish
				e.Cancel = true;
			}
			else
			{
				// Fill in end page

                // Store multiple disks in "Task Details" list control
                m_wpEnd.m_lvTaskDetails.Items.Clear();
                // Header rows are bold and the row right after a header holds its value, so the
                // summary reads as label/value pairs in one column.
                ListViewItem lvTaskItem = m_wpEnd.m_lvTaskDetails.Items.Add("Defragment -");
                lvTaskItem.SubItems[0].ForeColor = Color.Black;
                lvTaskItem.Font = new Font("Ariel", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);

                // Items are tested by exact type: a CDefragRecord shows its RecordName, anything
                // else is cast to ListViewItem and shows its Text.
                foreach(object oDiskItem in m_arDiskItems)
                {
                    if(oDiskItem.GetType() == typeof(CDefragRecord))
                    {
                        CDefragRecord cdrItem = oDiskItem as CDefragRecord;
						m_wpEnd.m_lvTaskDetails.Items.Add(cdrItem.RecordName);
                    }
                    else
                    {
                        ListViewItem lvItem = oDiskItem as ListViewItem;
                        m_wpEnd.m_lvTaskDetails.Items.Add(lvItem.Text);                
                    }
                }
 
				// Store task name in "Configured Task Name" text box
                m_wpEnd.m_tbConfiguredTaskName.Text = m_wpOne.m_tbTaskName.Text;
				// Only the block for the checked frequency adds rows, so the summary lists just
				// the settings that SaveJobSchedule will use.
				if(m_wpOne.m_rbFrequencyDaily.Checked == true)
				{
					// Daily page
					lvTaskItem = m_wpEnd.m_lvTaskDetails.Items.Add("Start Date -");
					lvTaskItem.SubItems[0].ForeColor = Color.Black;
					lvTaskItem.Font = new Font("Ariel", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
					m_wpEnd.m_lvTaskDetails.Items.Add(m_wpDaily.m_dtStartDate.Text);	
					lvTaskItem = m_wpEnd.m_lvTaskDetails.Items.Add("Start Time -");
					lvTaskItem.SubItems[0].ForeColor = Color.Black;
					lvTaskItem.Font = new Font("Ariel", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
					m_wpEnd.m_lvTaskDetails.Items.Add(m_wpDaily.m_ctlStartTime.Text);
					lvTaskItem = m_wpEnd.m_lvTaskDetails.Items.Add("Frequency -");
					lvTaskItem.SubItems[0].ForeColor = Color.Black;
					lvTaskItem.Font = new Font("Ariel", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
					m_wpEnd.m_lvTaskDetails.Items.Add("Daily");
					lvTaskItem = m_wpEnd.m_lvTaskDetails.Items.Add("Valid Days -");
					lvTaskItem.SubItems[0].ForeColor = Color.Black;
					lvTaskItem.Font = new Font("Ariel", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
					// The valid-days value is the text of the one daily option chosen; the
					// interval case adds the day count, e.g. "Every 3 Days".
					if(m_wpDaily.m_rbEveryDay.Checked == true)
					{
						m_wpEnd.m_lvTaskDetails.Items.Add("Every day");
					}
					if(m_wpDaily.m_rbWeekdays.Checked == true)
					{
						m_wpEnd.m_lvTaskDetails.Items.Add("Every weekday");
					}
					if(m_wpDaily.m_rbWeekends.Checked == true)
					{
						m_wpEnd.m_lvTaskDetails.Items.Add("Every weekend");
					}
					if(m_wpDaily.m_rbEveryInterval.Checked == true)
					{
						m_wpEnd.m_lvTaskDetails.Items.Add("Every " + m_wpDaily.m_ctlEveryBlankDays.Text + " Days");
					}
				}
				// Weekly shows start time, the week interval from the numeric control, and one row
				// per checked day in Sunday-to-Saturday order.
				if(m_wpOne.m_rbFrequencyWeekly.Checked == true)
				{
					// Weekly page
					lvTaskItem = m_wpEnd.m_lvTaskDetails.Items.Add("Start Time -");
					lvTaskItem.SubItems[0].ForeColor = Color.Black;
					lvTaskItem.Font = new Font("Ariel", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
					m_wpEnd.m_lvTaskDetails.Items.Add(m_wpWeekly.m_dtStartTime.Text);	
					lvTaskItem = m_wpEnd.m_lvTaskDetails.Items.Add("Frequency -");
					lvTaskItem.SubItems[0].ForeColor = Color.Black;
					lvTaskItem.Font = new Font("Ariel", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
					m_wpEnd.m_lvTaskDetails.Items.Add("Weekly");
					lvTaskItem = m_wpEnd.m_lvTaskDetails.Items.Add("Weekly Interval -");
					lvTaskItem.SubItems[0].ForeColor = Color.Black;
					lvTaskItem.Font = new Font("Ariel", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
					// Value is the numeric control's value, so an interval of 2 reads "Every 2
					// weeks".
					m_wpEnd.m_lvTaskDetails.Items.Add("Every " + m_wpWeekly.m_ctlEveryBlankWeeks.Value +" weeks");
					lvTaskItem = m_wpEnd.m_lvTaskDetails.Items.Add("On Days -");
					lvTaskItem.SubItems[0].ForeColor = Color.Black;
					lvTaskItem.Font = new Font("Ariel", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
					if(m_wpWeekly.m_chkSunday.Checked == true)
					{
						m_wpEnd.m_lvTaskDetails.Items.Add("Sunday");
					}
					if(m_wpWeekly.m_chkMonday.Checked == true)
					{
						m_wpEnd.m_lvTaskDetails.Items.Add("Monday");
					}
					if(m_wpWeekly.m_chkTuesday.Checked == true)
					{
						m_wpEnd.m_lvTaskDetails.Items.Add("Tuesday");
					}
					if(m_wpWeekly.m_chkWednesday.Checked == true)
					{
						m_wpEnd.m_lvTaskDetails.Items.Add("Wednesday");
					}
					if(m_wpWeekly.m_chkThursday.Checked == true)
					{
						m_wpEnd.m_lvTaskDetails.Items.Add("Thursday");
					}
					if(m_wpWeekly.m_chkFriday.Checked == true)
					{
						m_wpEnd.m_lvTaskDetails.Items.Add("Friday");
					}
					if(m_wpWeekly.m_chkSaturday.Checked == true)
					{
						m_wpEnd.m_lvTaskDetails.Items.Add("Saturday");
					}
				}
				// Monthly shows the start time, the start day only when its radio is checked, and
				// one row per checked month in calendar order.
				if(m_wpOne.m_rbFrequencyMonthly.Checked == true)
				{
					// Monthly page
					lvTaskItem = m_wpEnd.m_lvTaskDetails.Items.Add("Start Time -");
					lvTaskItem.SubItems[0].ForeColor = Color.Black;
					lvTaskItem.Font = new Font("Ariel", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
					m_wpEnd.m_lvTaskDetails.Items.Add(m_wpMonthly.m_dtStartTime.Text);	
					lvTaskItem = m_wpEnd.m_lvTaskDetails.Items.Add("Frequency -");
					lvTaskItem.SubItems[0].ForeColor = Color.Black;
					lvTaskItem.Font = new Font("Ariel", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
					m_wpEnd.m_lvTaskDetails.Items.Add("Monthly");
					if(m_wpMonthly.m_rbStartDayNumber.Checked == true)
					{
						lvTaskItem = m_wpEnd.m_lvTaskDetails.Items.Add("Start Day -");
						lvTaskItem.SubItems[0].ForeColor = Color.Black;
						lvTaskItem.Font = new Font("Ariel", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
						m_wpEnd.m_lvTaskDetails.Items.Add(m_wpMonthly.m_ctlStartDayNumber.Value.ToString());
					}
					lvTaskItem = m_wpEnd.m_lvTaskDetails.Items.Add("On Months -");
					lvTaskItem.SubItems[0].ForeColor = Color.Black;
					lvTaskItem.Font = new Font("Ariel", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
					if(m_wpMonthly.m_chkJan.Checked == true)
					{
						m_wpEnd.m_lvTaskDetails.Items.Add("January");
					}
					if(m_wpMonthly.m_chkFeb.Checked == true)
					{
						m_wpEnd.m_lvTaskDetails.Items.Add("February");
					}
					if(m_wpMonthly.m_chkMar.Checked == true)
					{
						m_wpEnd.m_lvTaskDetails.Items.Add("March");
					}
					if(m_wpMonthly.m_chkApr.Checked == true)
					{
						m_wpEnd.m_lvTaskDetails.Items.Add("April");
					}
					if(m_wpMonthly.m_chkMay.Checked == true)
					{
						m_wpEnd.m_lvTaskDetails.Items.Add("May");
					}
					if(m_wpMonthly.m_chkJun.Checked == true)
					{
						m_wpEnd.m_lvTaskDetails.Items.Add("June");
					}
					if(m_wpMonthly.m_chkJul.Checked == true)
					{
						m_wpEnd.m_lvTaskDetails.Items.Add("July");
					}
					if(m_wpMonthly.m_chkAug.Checked == true)
					{
						m_wpEnd.m_lvTaskDetails.Items.Add("August");
					}
					if(m_wpMonthly.m_chkSep.Checked == true)
					{
						m_wpEnd.m_lvTaskDetails.Items.Add("September");
					}
					if(m_wpMonthly.m_chkOct.Checked == true)
					{
						m_wpEnd.m_lvTaskDetails.Items.Add("October");
					}
					if(m_wpMonthly.m_chkNov.Checked == true)
					{
						m_wpEnd.m_lvTaskDetails.Items.Add("November");
					}
					if(m_wpMonthly.m_chkDec.Checked == true)
					{
						m_wpEnd.m_lvTaskDetails.Items.Add("December");
					}
				}
				// The one-time schedule lists date and time separately, as the two pickers hold
				// them.
				if(m_wpOne.m_rbFrequencyOnce.Checked == true)
				{
					// Once page
					lvTaskItem = m_wpEnd.m_lvTaskDetails.Items.Add("Start Date -");
					lvTaskItem.SubItems[0].ForeColor = Color.Black;
					lvTaskItem.Font = new Font("Ariel", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
					m_wpEnd.m_lvTaskDetails.Items.Add(m_wpOnce.m_dtStartDate.Text);	
					lvTaskItem = m_wpEnd.m_lvTaskDetails.Items.Add("Start Time -");
					lvTaskItem.SubItems[0].ForeColor = Color.Black;
					lvTaskItem.Font = new Font("Ariel", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
					m_wpEnd.m_lvTaskDetails.Items.Add(m_wpOnce.m_dtStartTime.Text);	
					lvTaskItem = m_wpEnd.m_lvTaskDetails.Items.Add("Frequency -");
					lvTaskItem.SubItems[0].ForeColor = Color.Black;
					lvTaskItem.Font = new Font("Ariel", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
					m_wpEnd.m_lvTaskDetails.Items.Add("Once");					
				}
				// Boot, log-on, screen saver and continuous have no further settings, so only a
				// frequency row is added.
				if(m_wpOne.m_rbFrequencyBoot.Checked == true)
				{
					lvTaskItem = m_wpEnd.m_lvTaskDetails.Items.Add("Frequency -");
					lvTaskItem.SubItems[0].ForeColor = Color.Black;
					lvTaskItem.Font = new Font("Ariel", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
					m_wpEnd.m_lvTaskDetails.Items.Add("Boot");						
				}
				if(m_wpOne.m_rbFrequencyLogOn.Checked == true)
				{
					lvTaskItem = m_wpEnd.m_lvTaskDetails.Items.Add("Frequency -");
					lvTaskItem.SubItems[0].ForeColor = Color.Black;
					lvTaskItem.Font = new Font("Ariel", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
					m_wpEnd.m_lvTaskDetails.Items.Add("Log On");						
				}
				if(m_wpOne.m_rbScreenSaverMode.Checked == true)
				{
					lvTaskItem = m_wpEnd.m_lvTaskDetails.Items.Add("Frequency -");
					lvTaskItem.SubItems[0].ForeColor = Color.Black;
					lvTaskItem.Font = new Font("Ariel", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
					m_wpEnd.m_lvTaskDetails.Items.Add("Screen Saver Mode");						
				}
				if(m_wpOne.m_rbContinuousMode.Checked == true)
				{
					lvTaskItem = m_wpEnd.m_lvTaskDetails.Items.Add("Frequency -");
					lvTaskItem.SubItems[0].ForeColor = Color.Black;
					lvTaskItem.Font = new Font("Ariel", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
					m_wpEnd.m_lvTaskDetails.Items.Add("Continuous Mode");						
				}
			}

		}// ValidatePageSecurity

		/// <summary>
		/// Reads DiskPriority from .\Job\Default.xml, relative to the current directory. Rows are
		/// loaded only when the file and section exist and Concurrency is present and not "true" in
		/// any letter case; otherwise the wizard stays in concurrent mode with an empty list.
		/// </summary>
		private void LoadDiskPriorityOptions()
		{
			// Load Disk Priority Options from the default job xml file

			XmlConfigSource xmlSource = null;

			// A missing file is not an error; the defaults set in the fields stand.
			if(File.Exists(".\\Job\\Default.xml") == true)
			{
				xmlSource = new XmlConfigSource(".\\Job\\Default.xml");
				if(xmlSource.Configs["DiskPriority"] != null)
				{
					// Retrieve key execution configuration
					IConfig execConfig = xmlSource.Configs["DiskPriority"];

					// Concurrency is read twice; the first read only guards against a missing key
					// before ToLower is called.
					if(execConfig.Get("Concurrency") != null)
					{
						// "True" or "TRUE" keep concurrency; "false", "no" or any other value
						// turns it off.
						if(execConfig.Get("Concurrency").ToLower() != "true")
						{
							// The flag is cleared even if no Execute_ keys follow, which leaves
							// the priority list empty.
							m_bIsConcurrent = false;
							uint uiLocation = 0;
							// Reads Execute_0, Execute_1 and so on, stopping at the first missing
							// key or after Execute_26, so at most 27 rows are loaded. The list
							// position keeps the key order, which is the order used when merging.
							while(uiLocation < 27)
							{
								string diskConfig = execConfig.GetString("Execute_" + uiLocation.ToString());
								if(diskConfig == null)
									break;
							
								bool bExecute = false;
								// Each row holds the index, the configured disk text and "False";
								// the last text is flipped to "True" at save time for disks the
								// user picked.
								ListViewItem lvItem = new ListViewItem(new string[] { uiLocation.ToString(), diskConfig, bExecute.ToString() }, 0);
                                m_lvPriorityList.Items.Add(lvItem);

								uiLocation++;
							}
						}
					}
				}
			}

		}// LoadDiskPriorityOptions

		/// <summary>
		/// Runs on Finish. With an empty task name nothing is saved and the wizard still closes.
		/// Otherwise it opens or creates the job file, may merge the disk items, creates and saves
		/// one scheduler task per item with its triggers and command line, and writes all settings
		/// to .\Job\&lt;task name&gt;.xml after the loop.
		/// </summary>
		private void SaveJobSchedule(Object sender, CancelEventArgs e)
		{
			string strMasterTask = "";

			// Taken once, before any task is created, so every task's next run time is compared
			// with the same moment.
			DateTime dtNow = System.DateTime.Now;

            if (m_wpOne.m_tbTaskName.Text != "")
			{
                string strRoot = "Schedule";
				// An existing job file is reused. Its "Schedule" section is removed and added
				// again empty, so keys from an earlier run of the same job do not mix with the new
				// ones; a file with no such section (the options' job, say) gets one.
				if(File.Exists(".\\Job\\" + m_wpOne.m_tbTaskName.Text + ".xml") == true)
				{
					// The task name becomes part of the file name as typed, so characters not
					// allowed in a file name make this step fail.
					m_xmlSrcSchedule = new XmlConfigSource(".\\Job\\" + m_wpOne.m_tbTaskName.Text + ".xml");
					if(m_xmlSrcSchedule.Configs.Contains(m_xmlSrcSchedule.Configs[strRoot]))
					{
						m_xmlSrcSchedule.Configs.Remove(m_xmlSrcSchedule.Configs[strRoot]);
					}
					// The section is added after any old one is removed, so the file ends up with
					// exactly one "Schedule" section.
					m_xmlSrcSchedule.AddConfig(strRoot);
					m_cfgSchedule = m_xmlSrcSchedule.Configs[strRoot];
				}
				else
				{
					// A new source has no file yet; the file is created only by the Save call
					// after the loop.
					m_xmlSrcSchedule = new XmlConfigSource();
					m_xmlSrcSchedule.AddConfig(strRoot);
					m_cfgSchedule = m_xmlSrcSchedule.Configs[strRoot];
				}


                // Reads element 0 only, so a non-empty item array is required and a mix of types
                // is decided by the first item alone. Concurrent mode, or CDefragRecord items,
                // skip merging and get one task per item.
                if(m_arDiskItems[0].GetType() != typeof(CDefragRecord) && !m_bIsConcurrent)
				{	// ListViewItems w/o Concurrency so need to prioritize disk defragmentation

					// Marks every priority row whose disk text matches, case-insensitively, the
					// Text of any chosen item. Rows are never unmarked here.
					foreach(ListViewItem lvPriorityItem in m_lvPriorityList.Items)
					{
						foreach(object oDiskItem in m_arDiskItems)
						{
							ListViewItem lvAddItem = oDiskItem as ListViewItem;
							if(lvPriorityItem.SubItems[1].Text.ToLower() == lvAddItem.Text.ToLower())
							{
								bool bExecute = true;
								lvPriorityItem.SubItems[2].Text = bExecute.ToString();
							}
						}
					}

					// The item array is replaced by one merged item, so the loop below creates a
					// single task for all chosen disks.
					m_arDiskItems = new object[1];

					ListViewItem lvItemNew = new ListViewItem(new string[] { "" }, 0);

					// Walking the priority list, not the user's list, fixes the order. Example:
					// rows "C:\", "D:\", "E:\" with "E:\" and "C:\" chosen give "C,E,", trimmed
					// below to "C,E".
					foreach(ListViewItem lvPriorityItem in m_lvPriorityList.Items)
					{
						if(lvPriorityItem.SubItems[2].Text.ToLower() == "true")
						{
							// Only the first character of each marked row's disk text is kept.
							lvItemNew.Text = lvItemNew.Text + lvPriorityItem.SubItems[1].Text.Substring(0,1) + ",";
						}
					}

					// With no matching rows the text stays empty and the task's volume argument is
					// empty.
					lvItemNew.Text = lvItemNew.Text.TrimEnd(',');

					m_arDiskItems[0] = lvItemNew;
				}

				// Index of the task within this job; it names the task and numbers the "Disk Item"
				// keys.
				uint taskCount = 0;
				foreach(object oDiskItem in m_arDiskItems)
				{	// Iterate through all volumes to defrag configuring/creating new schtasks

					Task newTask = null;
					string strDiskItem = "";

					if(oDiskItem.GetType() == typeof(CDefragRecord))
					{
						CDefragRecord cdrDiskItem = oDiskItem as CDefragRecord;
                        // Each disk gets its own numbered key, e.g. "Disk Item 0", "Disk Item 1";
                        // all other keys in this loop share one name and hold the last item's
                        // values.
                        m_cfgSchedule.Set("Disk Item " + taskCount.ToString(), cdrDiskItem.VolumeName);
						strDiskItem = cdrDiskItem.VolumeName;

                        try
                        {
                            strMasterTask = m_wpOne.m_tbTaskName.Text + " " + taskCount.ToString();
                            // The task is named "<task name> <index>", e.g. "Nightly 0"; the same
                            // name is passed to Save later.
                            newTask = m_tskScheduler.CreateTask(strMasterTask);
                        }
                        catch (Exception ex)
                        {
                            // If creating the plain name throws, the current tick count is
                            // appended to make a different name; a second failure is not caught
                            // and ends the save.
                            strMasterTask = m_wpOne.m_tbTaskName.Text + " " + taskCount.ToString() + " " + System.DateTime.Now.Ticks;
                            newTask = m_tskScheduler.CreateTask(strMasterTask);

                            Console.WriteLine(ex.ToString());
                        }

                        // Configure the task
						char[] cTrimChars = new char[] { ':', '\\' };
						// Trailing ':' and '\' are trimmed, so "C:\" becomes "C" and the arguments
						// read -v C -dr "<record path>".
						newTask.Parameters = "-v " + strDiskItem.TrimEnd(cTrimChars) + " -dr \"" + cdrDiskItem.RecordPath + "\"";
					}
					else
					{
						ListViewItem lvDiskItem = oDiskItem as ListViewItem;
                        m_cfgSchedule.Set("Disk Item " + taskCount.ToString(), lvDiskItem.Text);
						strDiskItem = lvDiskItem.Text;

                        try
                        {
                            strMasterTask = m_wpOne.m_tbTaskName.Text + " " + taskCount.ToString();
                            // Same naming and single retry as the CDefragRecord branch above.
                            newTask = m_tskScheduler.CreateTask(strMasterTask);
                        }
                        catch (Exception ex)
                        {
                            strMasterTask = m_wpOne.m_tbTaskName.Text + " " + taskCount.ToString() + " " + System.DateTime.Now.Ticks;
                            newTask = m_tskScheduler.CreateTask(strMasterTask);

                            Console.WriteLine(ex.ToString());
                        }

                        // Configure the task
						char[] cTrimChars = new char[] { ':', '\\' };
						// A merged item such as "C,E" has none of the trim characters and is
						// passed unchanged: -v C,E -dv.
						newTask.Parameters = "-v " + strDiskItem.TrimEnd(cTrimChars) + " -dv";
					}

                    // Configure the task
                    newTask.ApplicationName = @"DiskDemonCLI.exe";
                    // The working directory is the current directory at Finish time; the program
                    // path is given without a folder.
                    newTask.WorkingDirectory = Directory.GetCurrentDirectory();
                    newTask.Comment = "Disk Demon Scheduled Job";
                    // The creator is the user name as qualified by ValidatePageSecurity, e.g.
                    // "CORP\bob".
                    newTask.Creator = m_wpSecurity.m_tbUserName.Text;
                    newTask.Priority = System.Diagnostics.ProcessPriorityClass.Normal;
                    
                    // These frequency keys are written again with the same values in the
                    // parameters block below.
                    if (m_wpOne.m_rbFrequencyDaily.Checked == true)
                    {
                        m_cfgSchedule.Set("Frequency Daily", m_wpOne.m_rbFrequencyDaily.Checked);
                    }

                    if (m_wpOne.m_rbFrequencyWeekly.Checked == true)
                    {
                        m_cfgSchedule.Set("Frequency Weekly", m_wpOne.m_rbFrequencyWeekly.Checked);
                    }

                    if (m_wpOne.m_rbFrequencyMonthly.Checked == true)
                    {
                        m_cfgSchedule.Set("Frequency Monthly", m_wpOne.m_rbFrequencyMonthly.Checked);
                    }

                    if (m_wpOne.m_rbFrequencyOnce.Checked == true)
                    {
                        m_cfgSchedule.Set("Frequency Once", m_wpOne.m_rbFrequencyOnce.Checked);
                    }

                    if (m_wpOne.m_rbFrequencyBoot.Checked == true)
                    {
                        m_cfgSchedule.Set("Frequency Boot", m_wpOne.m_rbFrequencyBoot.Checked);
                    }

                    if (m_wpOne.m_rbFrequencyLogOn.Checked == true)
                    {
                        m_cfgSchedule.Set("Frequency LogOn", m_wpOne.m_rbFrequencyLogOn.Checked);
                    }

                    if (m_wpOne.m_rbScreenSaverMode.Checked == true)
                    {
                        m_cfgSchedule.Set("Frequency ScreenSaver Mode", m_wpOne.m_rbScreenSaverMode.Checked);
                    }

                    if (m_wpOne.m_rbContinuousMode.Checked == true)
                    {
                        m_cfgSchedule.Set("Frequency Continuous Mode", m_wpOne.m_rbContinuousMode.Checked);
                    }

                    // Configure the task Trigger(s)
                    if (m_wpOne.m_rbFrequencyDaily.Checked == true)
                    {
                        // Daily page
                        TaskScheduler.DaysOfTheWeek dow = 0;

                        // Date and start time are stored as the pickers' display text, while
                        // triggers use the pickers' Value.
                        m_cfgSchedule.Set("Daily Start Date", m_wpDaily.m_dtStartDate.Text);
                        m_cfgSchedule.Set("Daily Start Time", m_wpDaily.m_ctlStartTime.Text);
                        if (m_wpDaily.m_rbEveryDay.Checked == true)
                        {
                            m_cfgSchedule.Set("Daily Every Day", m_wpDaily.m_rbEveryDay.Checked);
                            // Every day: a daily trigger at the picked hour and minute with a
                            // one-day interval; a start time of 14:30 gives hour 14, minute 30.
                            newTask.Triggers.Add(new TaskScheduler.DailyTrigger(
                                Convert.ToInt16(m_wpDaily.m_ctlStartTime.Value.TimeOfDay.Hours),
                                Convert.ToInt16(m_wpDaily.m_ctlStartTime.Value.TimeOfDay.Minutes),
                                1));
                        }
                        if (m_wpDaily.m_rbWeekdays.Checked == true)
                        {
                            m_cfgSchedule.Set("Daily Weekdays", m_wpDaily.m_rbWeekdays.Checked);
                            // Weekdays: a weekly trigger on Monday to Friday whose fourth argument
                            // is the value of the day-count control.
                            dow = DaysOfTheWeek.Monday | DaysOfTheWeek.Tuesday |
                                  DaysOfTheWeek.Wednesday | DaysOfTheWeek.Thursday |
                                  DaysOfTheWeek.Friday;
                            newTask.Triggers.Add(new TaskScheduler.WeeklyTrigger(
                                Convert.ToInt16(m_wpDaily.m_ctlStartTime.Value.TimeOfDay.Hours),
                                Convert.ToInt16(m_wpDaily.m_ctlStartTime.Value.TimeOfDay.Minutes),
                                dow,
                                Convert.ToInt16(m_wpDaily.m_ctlEveryBlankDays.Value)));
                        }
                        if (m_wpDaily.m_rbWeekends.Checked == true)
                        {
                            m_cfgSchedule.Set("Daily Weekdends", m_wpDaily.m_rbWeekends.Checked);
                            // Weekends: Saturday and Sunday, built the same way as the weekday
                            // trigger.
                            dow = DaysOfTheWeek.Sunday | DaysOfTheWeek.Saturday;
                            newTask.Triggers.Add(new TaskScheduler.WeeklyTrigger(
                                Convert.ToInt16(m_wpDaily.m_ctlStartTime.Value.TimeOfDay.Hours),
                                Convert.ToInt16(m_wpDaily.m_ctlStartTime.Value.TimeOfDay.Minutes),
                                dow,
                                Convert.ToInt16(m_wpDaily.m_ctlEveryBlankDays.Value)));
                        }
                        if (m_wpDaily.m_rbEveryInterval.Checked == true)
                        {
                            m_cfgSchedule.Set("Daily Interval", m_wpDaily.m_ctlEveryBlankDays.Value);
                            // Every N days: a daily trigger whose interval is the day-count
                            // control, e.g. 3 runs every third day.
                            newTask.Triggers.Add(new TaskScheduler.DailyTrigger(
                                Convert.ToInt16(m_wpDaily.m_ctlStartTime.Value.TimeOfDay.Hours),
                                Convert.ToInt16(m_wpDaily.m_ctlStartTime.Value.TimeOfDay.Minutes),
                                Convert.ToInt16(m_wpDaily.m_ctlEveryBlankDays.Value)));
                        }
                    }// FrequencyDaily

                    // One weekly trigger covers all checked days; the page's validation ensures at
                    // least one bit is set.
                    if (m_wpOne.m_rbFrequencyWeekly.Checked == true)
                    {
                        // Weekly page
                        TaskScheduler.DaysOfTheWeek dow = 0;

                        m_cfgSchedule.Set("Weekly Start Time", m_wpWeekly.m_dtStartTime.Text);
                        m_cfgSchedule.Set("Weekly Interval", m_wpWeekly.m_ctlEveryBlankWeeks.Value);

                        if (m_wpWeekly.m_chkSunday.Checked == true)
                        {
                            m_cfgSchedule.Set("Weekly Sunday", m_wpWeekly.m_chkSunday.Checked);
                            // Days are OR-ed into one mask, so checking Monday and Friday gives
                            // Monday | Friday.
                            dow |= DaysOfTheWeek.Sunday;
                        }
                        if (m_wpWeekly.m_chkMonday.Checked == true)
                        {
                            m_cfgSchedule.Set("Weekly Monday", m_wpWeekly.m_chkMonday.Checked);
                            dow |= DaysOfTheWeek.Monday;
                        }
                        if (m_wpWeekly.m_chkTuesday.Checked == true)
                        {
                            m_cfgSchedule.Set("Weekly Tuesday", m_wpWeekly.m_chkTuesday.Checked);
                            dow |= DaysOfTheWeek.Tuesday;
                        }
                        if (m_wpWeekly.m_chkWednesday.Checked == true)
                        {
                            m_cfgSchedule.Set("Weekly Wednesday", m_wpWeekly.m_chkWednesday.Checked);
                            dow |= DaysOfTheWeek.Wednesday;
                        }
                        if (m_wpWeekly.m_chkThursday.Checked == true)
                        {
                            m_cfgSchedule.Set("Weekly Thursday", m_wpWeekly.m_chkThursday.Checked);
                            dow |= DaysOfTheWeek.Thursday;
                        }
                        if (m_wpWeekly.m_chkFriday.Checked == true)
                        {
                            m_cfgSchedule.Set("Weekly Friday", m_wpWeekly.m_chkFriday.Checked);
                            dow |= DaysOfTheWeek.Friday;
                        }
                        if (m_wpWeekly.m_chkSaturday.Checked == true)
                        {
                            m_cfgSchedule.Set("Weekly Saturday", m_wpWeekly.m_chkSaturday.Checked);
                            dow |= DaysOfTheWeek.Saturday;
                        }

                        // The week interval comes from the numeric control, e.g. 2 runs every
                        // second week on the checked days.
                        newTask.Triggers.Add(new TaskScheduler.WeeklyTrigger(
                            Convert.ToInt16(m_wpWeekly.m_dtStartTime.Value.TimeOfDay.Hours),
                            Convert.ToInt16(m_wpWeekly.m_dtStartTime.Value.TimeOfDay.Minutes),
                            dow,
                            Convert.ToInt16(m_wpWeekly.m_ctlEveryBlankWeeks.Value)));
                    }// FrequencyWeekly

                    if (m_wpOne.m_rbFrequencyMonthly.Checked == true)
                    {
                        // Monthly page
                        TaskScheduler.MonthsOfTheYear moy = 0;

                        m_cfgSchedule.Set("Monthly Start Time", m_wpMonthly.m_dtStartTime.Text);
                        // The start day is stored only when its radio is checked, but the trigger
                        // below always takes the day from the numeric control.
                        if (m_wpMonthly.m_rbStartDayNumber.Checked == true)
                        {
                            m_cfgSchedule.Set("Monthly Start Day", m_wpMonthly.m_ctlStartDayNumber.Value);
                        }

                        if (m_wpMonthly.m_chkJan.Checked == true)
                        {
                            m_cfgSchedule.Set("Monthly Jan", m_wpMonthly.m_chkJan.Checked);
                            moy |= MonthsOfTheYear.January;
                        }
                        if (m_wpMonthly.m_chkFeb.Checked == true)
                        {
                            m_cfgSchedule.Set("Monthly Feb", m_wpMonthly.m_chkFeb.Checked);
                            moy |= MonthsOfTheYear.February;
                        }
                        if (m_wpMonthly.m_chkMar.Checked == true)
                        {
                            m_cfgSchedule.Set("Monthly Mar", m_wpMonthly.m_chkMar.Checked);
                            moy |= MonthsOfTheYear.March;
                        }
                        if (m_wpMonthly.m_chkApr.Checked == true)
                        {
                            m_cfgSchedule.Set("Monthly Apr", m_wpMonthly.m_chkApr.Checked);
                            moy |= MonthsOfTheYear.April;
                        }
                        if (m_wpMonthly.m_chkMay.Checked == true)
                        {
                            m_cfgSchedule.Set("Monthly May", m_wpMonthly.m_chkMay.Checked);
                            moy |= MonthsOfTheYear.May;
                        }
                        if (m_wpMonthly.m_chkJun.Checked == true)
                        {
                            m_cfgSchedule.Set("Monthly Jun", m_wpMonthly.m_chkJun.Checked);
                            moy |= MonthsOfTheYear.June;
                        }
                        if (m_wpMonthly.m_chkJul.Checked == true)
                        {
                            m_cfgSchedule.Set("Monthly Jul", m_wpMonthly.m_chkJul.Checked);
                            moy |= MonthsOfTheYear.July;
                        }
                        if (m_wpMonthly.m_chkAug.Checked == true)
                        {
                            m_cfgSchedule.Set("Monthly Aug", m_wpMonthly.m_chkAug.Checked);
                            moy |= MonthsOfTheYear.August;
                        }
                        if (m_wpMonthly.m_chkSep.Checked == true)
                        {
                            m_cfgSchedule.Set("Monthly Sep", m_wpMonthly.m_chkSep.Checked);
                            moy |= MonthsOfTheYear.September;
                        }
                        if (m_wpMonthly.m_chkOct.Checked == true)
                        {
                            m_cfgSchedule.Set("Monthly Oct", m_wpMonthly.m_chkOct.Checked);
                            moy |= MonthsOfTheYear.October;
                        }
                        if (m_wpMonthly.m_chkNov.Checked == true)
                        {
                            m_cfgSchedule.Set("Monthly Nov", m_wpMonthly.m_chkNov.Checked);
                            moy |= MonthsOfTheYear.November;
                        }
                        if (m_wpMonthly.m_chkDec.Checked == true)
                        {
                            m_cfgSchedule.Set("Monthly Dec", m_wpMonthly.m_chkDec.Checked);
                            moy |= MonthsOfTheYear.December;
                        }

                        // A single day of the month is passed, in the months OR-ed into moy above.
                        int[] iDays = new int[] { Convert.ToInt32(m_wpMonthly.m_ctlStartDayNumber.Value) };
                        newTask.Triggers.Add(new TaskScheduler.MonthlyTrigger(
                            Convert.ToInt16(m_wpMonthly.m_dtStartTime.Value.TimeOfDay.Hours),
                            Convert.ToInt16(m_wpMonthly.m_dtStartTime.Value.TimeOfDay.Minutes),
                            iDays, moy));
                    }// FrequencyMonthly

                    if (m_wpOne.m_rbFrequencyOnce.Checked == true)
                    {
                        // Once page
                        m_cfgSchedule.Set("Once Start Date", m_wpOnce.m_dtStartDate.Text);
                        m_cfgSchedule.Set("Once Start Time", m_wpOnce.m_dtStartTime.Text);
                        // The run time joins the date part of one picker with the clock time of
                        // the other.
                        newTask.Triggers.Add(new TaskScheduler.RunOnceTrigger(m_wpOnce.m_dtStartDate.Value.Date +
                            m_wpOnce.m_dtStartTime.Value.TimeOfDay));
                    }// FrequencyOnce

                    if (m_wpOne.m_rbFrequencyBoot.Checked == true)
                    {
                        // Boot and log-on use event triggers with no time; screen saver mode also
                        // uses the log-on trigger.
                        newTask.Triggers.Add(new TaskScheduler.OnSystemStartTrigger());
                    }// FrequencyBoot

                    if (m_wpOne.m_rbFrequencyLogOn.Checked == true)
                    {
                        newTask.Triggers.Add(new TaskScheduler.OnLogonTrigger());
                    }// FrequencyLogon

                    if (m_wpOne.m_rbScreenSaverMode.Checked == true)
                    {
                        newTask.Triggers.Add(new TaskScheduler.OnLogonTrigger());
                    }// FrequencyScreensaver

                    if (m_wpOne.m_rbContinuousMode.Checked == true)
                    {
                        // Continuous mode runs the task when the system goes idle.
                        newTask.Triggers.Add(new TaskScheduler.OnIdleTrigger());
                    }// FrequencyContinuous

                    // Add Task Parameters
                    if (m_wpOne.m_rbFrequencyDaily.Checked == true)
                    {
                        m_cfgSchedule.Set("Frequency Daily", m_wpOne.m_rbFrequencyDaily.Checked);
                        // Calendar frequencies append " -j"; screen saver and continuous append "
                        // -a -j"; boot and log-on add nothing. Example: "-v C -dv -j" for a daily
                        // task.
                        newTask.Parameters += " -j";
                    }

                    if (m_wpOne.m_rbFrequencyWeekly.Checked == true)
                    {
                        m_cfgSchedule.Set("Frequency Weekly", m_wpOne.m_rbFrequencyWeekly.Checked);
                        newTask.Parameters += " -j";
                    }

                    if (m_wpOne.m_rbFrequencyMonthly.Checked == true)
                    {
                        m_cfgSchedule.Set("Frequency Monthly", m_wpOne.m_rbFrequencyMonthly.Checked);
                        newTask.Parameters += " -j";
                    }

                    if (m_wpOne.m_rbFrequencyOnce.Checked == true)
                    {
                        m_cfgSchedule.Set("Frequency Once", m_wpOne.m_rbFrequencyOnce.Checked);
                        newTask.Parameters += " -j";
                    }

                    if (m_wpOne.m_rbFrequencyBoot.Checked == true)
                    {
                        m_cfgSchedule.Set("Frequency Boot", m_wpOne.m_rbFrequencyBoot.Checked);
                    }

                    if (m_wpOne.m_rbFrequencyLogOn.Checked == true)
                    {
                        m_cfgSchedule.Set("Frequency LogOn", m_wpOne.m_rbFrequencyLogOn.Checked);
                    }
                    if (m_wpOne.m_rbScreenSaverMode.Checked == true)
                    {
                        m_cfgSchedule.Set("Frequency ScreenSaver Mode", m_wpOne.m_rbScreenSaverMode.Checked);
                        newTask.Parameters += " -a -j";
                    }
                    if (m_wpOne.m_rbContinuousMode.Checked == true)
                    {
                        m_cfgSchedule.Set("Frequency Continuous Mode", m_wpOne.m_rbContinuousMode.Checked);
                        newTask.Parameters += " -a -j";
                    }

                    // Store hashed credentials
                    string strCredHash = SimpleHash.ComputeHash(m_wpSecurity.m_tbUserName.Text, @"SHA512", null);
                    string strPwdHash = SimpleHash.ComputeHash(m_wpSecurity.m_tbPassword.Text, @"SHA512", null);
                    m_cfgSchedule.Set("Security Username", strCredHash);
                    m_cfgSchedule.Set("Security Password", strPwdHash);

                    // Save the task including the execution account
                    try
                    {
                        // Account and save happen together: Save needs the account information set
                        // first, and the name saved must be the one the task was created with.
                        newTask.SetAccountInformation(m_wpSecurity.m_tbUserName.Text, m_wpSecurity.m_tbPassword.Text);
                        newTask.Save(strMasterTask);
                    }
                    catch (System.Exception exSetAccountInformation)
                    {
                        Console.WriteLine("SetAccountInformatio() " + exSetAccountInformation.ToString());

                        // The task was not saved: the user is told and the wizard stays open, with
                        // no account change, run or job file for a task that does not exist.
                        System.Windows.Forms.MessageBox.Show(this, exSetAccountInformation.Message, "Invalid authentication for Task Scheduler.", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        e.Cancel = true;
                        // Tasks saved for earlier disk items in this loop stay saved, while the
                        // job file, written after the loop, is not.
                        return;
                    }

                    // Runs only after a successful save, since schtasks needs an existing task to
                    // change.
                    if (m_bUseSystemAccount)
                    {
                        // Change the task so it runs as SYSTEM
                        string strParams = @"/change /ru SYSTEM /tn " + "\"" + strMasterTask.Replace("\"", "") + "\"";

                        System.Diagnostics.ProcessStartInfo procInfo = new System.Diagnostics.ProcessStartInfo();
                        procInfo.UseShellExecute = true;
                        procInfo.Arguments = strParams;
                        procInfo.CreateNoWindow = false;
                        procInfo.ErrorDialog = false;
                        procInfo.FileName = @"schtasks.exe";
                        procInfo.Verb = "open";
                        procInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                        procInfo.WorkingDirectory = Environment.SystemDirectory;
                        // The process is started without waiting and its exit code is not read, so
                        // a failed change does not stop the save.
                        System.Diagnostics.Process.Start(procInfo);
                    }

                    // If the time this task is going to run is past due time (now) then start the task with job run parameter
                    if (dtNow > newTask.NextRunTime &&
                        m_wpOne.m_rbScreenSaverMode.Checked == false &&
                        m_wpOne.m_rbContinuousMode.Checked == false &&
                        m_wpOne.m_rbFrequencyBoot.Checked == false &&
                        m_wpOne.m_rbFrequencyLogOn.Checked == false)
                    {
                        // Only time-based tasks qualify: if the scheduler's next run time is
                        // earlier than the moment Finish began, the task is started at once
                        // instead of waiting.
                        newTask.Run();
                    }


                    // Incremented only after a task is fully handled; an early return above leaves
                    // later items without tasks.
                    taskCount++;
				} // foreach m_arDiskItems

				// Save job schedule to config file
				m_xmlSrcSchedule.Save(".\\Job\\" + m_wpOne.m_tbTaskName.Text + ".xml");

			}// if task name

		}// SaveJobSchedule

	}
}
