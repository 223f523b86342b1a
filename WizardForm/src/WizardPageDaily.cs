/*
 * Builds the wizard step where the user picks a start date, a start time and one of four daily
 * frequency options, with the controls exposed as public fields. Activating the page enables Back
 * and Next, and choosing any option resets the back colours of all four.
 */
namespace WizardForm
{
	using System;
	using System.Drawing;
	using System.Resources;
	using System.Windows.Forms;
	using System.ComponentModel;
	using WizardLibrary;

	/// <summary>
	/// Wizard page for the start date, start time and how often the task runs on a daily schedule.
	/// </summary>
	public class WizardPageDaily : InternalSheet
	{
		private Label m_tbTimeOfDayTitle;
		private Label m_tbStartTimeTitle;
		public DateTimePicker m_ctlStartTime;
		private GroupBox m_gbDayFrequencies;
		public RadioButton m_rbWeekdays;
		public RadioButton m_rbEveryInterval;
		/// <summary>
		/// The minimum and starting value are both 2, so with "Every" chosen the interval reads at
		/// least "Every 2 Days".
		/// </summary>
		public NumericUpDown m_ctlEveryBlankDays;
		private Label m_tbEveryBlankDaysTitle;
		public RadioButton m_rbEveryDay;
		public RadioButton m_rbWeekends;
		public DateTimePicker m_dtStartDate;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// MinDate must be set after InitializeComponent, which creates the picker; DateTime.Now
		/// replaces the designer's fixed minimum and includes the current time of day.
		/// </summary>
		public WizardPageDaily()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Set min date to today
			m_dtStartDate.MinDate = DateTime.Now;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Contained components are released only on an explicit Dispose, not during
			// finalization.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_tbTimeOfDayTitle = new System.Windows.Forms.Label();
			this.m_tbStartTimeTitle = new System.Windows.Forms.Label();
			this.m_ctlStartTime = new System.Windows.Forms.DateTimePicker();
			this.m_dtStartDate = new System.Windows.Forms.DateTimePicker();
			this.m_gbDayFrequencies = new System.Windows.Forms.GroupBox();
			this.m_rbEveryDay = new System.Windows.Forms.RadioButton();
			this.m_rbWeekends = new System.Windows.Forms.RadioButton();
			this.m_tbEveryBlankDaysTitle = new System.Windows.Forms.Label();
			this.m_ctlEveryBlankDays = new System.Windows.Forms.NumericUpDown();
			this.m_rbEveryInterval = new System.Windows.Forms.RadioButton();
			this.m_rbWeekdays = new System.Windows.Forms.RadioButton();
			this.m_gbDayFrequencies.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_ctlEveryBlankDays)).BeginInit();
			this.SuspendLayout();
			// 
			// Banner
			// 
			this.Banner.Name = "Banner";
			this.Banner.Subtitle = "Step 2 of 4";
			this.Banner.Title = "Custom Scheduler Wizard";
			// 
			// m_tbTimeOfDayTitle
			// 
			this.m_tbTimeOfDayTitle.Location = new System.Drawing.Point(16, 48);
			this.m_tbTimeOfDayTitle.Name = "m_tbTimeOfDayTitle";
			this.m_tbTimeOfDayTitle.Size = new System.Drawing.Size(296, 16);
			this.m_tbTimeOfDayTitle.TabIndex = 1;
			this.m_tbTimeOfDayTitle.Text = "Please select the time of day you wish this task to start.";
			// 
			// m_tbStartTimeTitle
			// 
			this.m_tbStartTimeTitle.Location = new System.Drawing.Point(16, 70);
			this.m_tbStartTimeTitle.Name = "m_tbStartTimeTitle";
			this.m_tbStartTimeTitle.Size = new System.Drawing.Size(128, 16);
			this.m_tbStartTimeTitle.TabIndex = 2;
			this.m_tbStartTimeTitle.Text = "Start date and time -";
			// 
			// m_ctlStartTime
			// 
			this.m_ctlStartTime.CustomFormat = "hh:mm tt";
			this.m_ctlStartTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.m_ctlStartTime.Location = new System.Drawing.Point(232, 88);
			this.m_ctlStartTime.Name = "m_ctlStartTime";
			this.m_ctlStartTime.ShowUpDown = true;
			this.m_ctlStartTime.Size = new System.Drawing.Size(72, 20);
			this.m_ctlStartTime.TabIndex = 3;
			// 
			// m_dtStartDate
			// 
			this.m_dtStartDate.Location = new System.Drawing.Point(16, 88);
			this.m_dtStartDate.MinDate = new System.DateTime(2006, 1, 1, 0, 0, 0, 0);
			this.m_dtStartDate.Name = "m_dtStartDate";
			this.m_dtStartDate.Size = new System.Drawing.Size(208, 20);
			this.m_dtStartDate.TabIndex = 4;
			// 
			// m_gbDayFrequencies
			// 
			this.m_gbDayFrequencies.Controls.Add(this.m_rbEveryDay);
			this.m_gbDayFrequencies.Controls.Add(this.m_rbWeekends);
			this.m_gbDayFrequencies.Controls.Add(this.m_tbEveryBlankDaysTitle);
			this.m_gbDayFrequencies.Controls.Add(this.m_ctlEveryBlankDays);
			this.m_gbDayFrequencies.Controls.Add(this.m_rbEveryInterval);
			this.m_gbDayFrequencies.Controls.Add(this.m_rbWeekdays);
			this.m_gbDayFrequencies.Location = new System.Drawing.Point(16, 120);
			this.m_gbDayFrequencies.Name = "m_gbDayFrequencies";
			this.m_gbDayFrequencies.Size = new System.Drawing.Size(288, 64);
			this.m_gbDayFrequencies.TabIndex = 5;
			this.m_gbDayFrequencies.TabStop = false;
			this.m_gbDayFrequencies.Text = "Perform this task";
			// 
			// m_rbEveryDay
			// 
			this.m_rbEveryDay.Location = new System.Drawing.Point(24, 16);
			this.m_rbEveryDay.Name = "m_rbEveryDay";
			this.m_rbEveryDay.TabIndex = 6;
			this.m_rbEveryDay.Text = "Every day";
			this.m_rbEveryDay.CheckedChanged += new System.EventHandler(this.m_rbDaily_CheckedChanged);
			// 
			// m_rbWeekends
			// 
			this.m_rbWeekends.Location = new System.Drawing.Point(184, 40);
			this.m_rbWeekends.Name = "m_rbWeekends";
			this.m_rbWeekends.Size = new System.Drawing.Size(88, 16);
			this.m_rbWeekends.TabIndex = 5;
			this.m_rbWeekends.Text = "Weekends";
			this.m_rbWeekends.CheckedChanged += new System.EventHandler(this.m_rbDaily_CheckedChanged);
			// 
			// m_tbEveryBlankDaysTitle
			// 
			this.m_tbEveryBlankDaysTitle.Location = new System.Drawing.Point(136, 40);
			this.m_tbEveryBlankDaysTitle.Name = "m_tbEveryBlankDaysTitle";
			this.m_tbEveryBlankDaysTitle.Size = new System.Drawing.Size(40, 20);
			this.m_tbEveryBlankDaysTitle.TabIndex = 4;
			this.m_tbEveryBlankDaysTitle.Text = "Days";
			this.m_tbEveryBlankDaysTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_ctlEveryBlankDays
			// 
			this.m_ctlEveryBlankDays.Location = new System.Drawing.Point(80, 40);
			this.m_ctlEveryBlankDays.Minimum = new System.Decimal(new int[] {
																																				2,
																																				0,
																																				0,
																																				0});
			this.m_ctlEveryBlankDays.Name = "m_ctlEveryBlankDays";
			this.m_ctlEveryBlankDays.Size = new System.Drawing.Size(48, 20);
			this.m_ctlEveryBlankDays.TabIndex = 3;
			this.m_ctlEveryBlankDays.Value = new System.Decimal(new int[] {
																																			2,
																																			0,
																																			0,
																																			0});
			// 
			// m_rbEveryInterval
			// 
			this.m_rbEveryInterval.Location = new System.Drawing.Point(24, 40);
			this.m_rbEveryInterval.Name = "m_rbEveryInterval";
			this.m_rbEveryInterval.Size = new System.Drawing.Size(80, 16);
			this.m_rbEveryInterval.TabIndex = 2;
			this.m_rbEveryInterval.Text = "Every";
			this.m_rbEveryInterval.CheckedChanged += new System.EventHandler(this.m_rbDaily_CheckedChanged);
			// 
			// m_rbWeekdays
			// 
			this.m_rbWeekdays.Location = new System.Drawing.Point(184, 16);
			this.m_rbWeekdays.Name = "m_rbWeekdays";
			this.m_rbWeekdays.Size = new System.Drawing.Size(88, 24);
			this.m_rbWeekdays.TabIndex = 1;
			this.m_rbWeekdays.Text = "Weekdays";
			this.m_rbWeekdays.CheckedChanged += new System.EventHandler(this.m_rbDaily_CheckedChanged);
			// 
			// WizardPageDaily
			// 
			this.Controls.Add(this.m_gbDayFrequencies);
			this.Controls.Add(this.m_dtStartDate);
			this.Controls.Add(this.m_ctlStartTime);
			this.Controls.Add(this.m_tbStartTimeTitle);
			this.Controls.Add(this.m_tbTimeOfDayTitle);
			this.Name = "WizardPageDaily";
			this.Size = new System.Drawing.Size(325, 200);
			this.SetActive += new CancelEventHandler(this.WizardPageDaily_SetActive);
			this.Controls.SetChildIndex(this.m_tbTimeOfDayTitle, 0);
			this.Controls.SetChildIndex(this.m_tbStartTimeTitle, 0);
			this.Controls.SetChildIndex(this.m_ctlStartTime, 0);
			this.Controls.SetChildIndex(this.m_dtStartDate, 0);
			this.Controls.SetChildIndex(this.m_gbDayFrequencies, 0);
			this.Controls.SetChildIndex(this.Banner, 0);
			this.m_gbDayFrequencies.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.m_ctlEveryBlankDays)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		

		private void WizardPageDaily_SetActive(object sender, CancelEventArgs e)
		{
			// Runs each time the page becomes active, so the buttons are reset even when the user
			// returns to this page.
			SetWizardButtons(WizardButtons.BackNext);
		}

		private void m_rbDaily_CheckedChanged(object sender, EventArgs e)
		{
			// Every option's back colour is reset whichever button changed, so any highlight
			// placed on an option is cleared once the user picks one.
			m_rbEveryDay.BackColor		 = System.Drawing.SystemColors.Control;
			m_rbWeekdays.BackColor	 = System.Drawing.SystemColors.Control;
			m_rbWeekends.BackColor		 = System.Drawing.SystemColors.Control;
			m_rbEveryInterval.BackColor = System.Drawing.SystemColors.Control;
		}
	}
}
