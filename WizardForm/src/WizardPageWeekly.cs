/*
 * Builds the weekly-schedule page of the wizard, shown as step 2 of 4. It collects a start time
 * shown as hours, minutes and AM/PM, a run interval in weeks and a set of weekdays. Those controls
 * are public, so the selected values are read from outside the page. Three handlers add behaviour
 * beyond the designer layout. Showing the page enables Next and Back. Editing the interval turns
 * its box white. Toggling any day box returns all seven to the system control colour. The code
 * shown here never checks whether the choices are valid.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace WizardForm
{
	/// <summary>
	/// Wizard page for the weekly schedule settings.
	/// </summary>
	public class WizardPageWeekly : WizardLibrary.InternalSheet
	{
		private System.Windows.Forms.Label m_labTimeOfDay;
		private System.Windows.Forms.Label m_labStartTime;
		private System.Windows.Forms.GroupBox m_gbDayFrequencies;
		/// <summary>
		/// Public so other wizard code can read the chosen time and days; the picker shows only
		/// hours and minutes.
		/// </summary>
		public System.Windows.Forms.DateTimePicker m_dtStartTime;
		private System.Windows.Forms.Label m_labEveryBlankWeeks;
		public System.Windows.Forms.NumericUpDown m_ctlEveryBlankWeeks;
		/// <summary>
		/// None of the seven day boxes is checked by the designer, so the page opens with no day
		/// selected until the user or other code checks one.
		/// </summary>
		public System.Windows.Forms.CheckBox m_chkSunday;
		public System.Windows.Forms.CheckBox m_chkMonday;
		public System.Windows.Forms.CheckBox m_chkTuesday;
		public System.Windows.Forms.CheckBox m_chkFriday;
		public System.Windows.Forms.CheckBox m_chkThursday;
		public System.Windows.Forms.CheckBox m_chkWednesday;
		public System.Windows.Forms.CheckBox m_chkSaturday;
		private System.Windows.Forms.Label m_labWeeklyInterval;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;


		/// <summary>
		/// Nothing here sets the picker's value, so it keeps the DateTimePicker default until the
		/// user or other code changes it.
		/// </summary>
		public WizardPageWeekly()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// InitializeComponent never assigns components, so it stays null here and only the
			// base disposal below does any work.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Designer Windows Form Generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_labTimeOfDay = new System.Windows.Forms.Label();
			this.m_labStartTime = new System.Windows.Forms.Label();
			this.m_dtStartTime = new System.Windows.Forms.DateTimePicker();
			this.m_gbDayFrequencies = new System.Windows.Forms.GroupBox();
			this.m_chkSaturday = new System.Windows.Forms.CheckBox();
			this.m_chkWednesday = new System.Windows.Forms.CheckBox();
			this.m_chkFriday = new System.Windows.Forms.CheckBox();
			this.m_chkThursday = new System.Windows.Forms.CheckBox();
			this.m_chkTuesday = new System.Windows.Forms.CheckBox();
			this.m_chkMonday = new System.Windows.Forms.CheckBox();
			this.m_chkSunday = new System.Windows.Forms.CheckBox();
			this.m_ctlEveryBlankWeeks = new System.Windows.Forms.NumericUpDown();
			this.m_labEveryBlankWeeks = new System.Windows.Forms.Label();
			this.m_labWeeklyInterval = new System.Windows.Forms.Label();
			this.m_gbDayFrequencies.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_ctlEveryBlankWeeks)).BeginInit();
			this.SuspendLayout();
			// 
			// Banner
			// 
			this.Banner.Name = "Banner";
			this.Banner.Subtitle = "Step 2 of 4";
			this.Banner.Title = "Custom Scheduler Wizard";
			// 
			// m_labTimeOfDay
			// 
			this.m_labTimeOfDay.Location = new System.Drawing.Point(16, 40);
			this.m_labTimeOfDay.Name = "m_labTimeOfDay";
			this.m_labTimeOfDay.Size = new System.Drawing.Size(296, 16);
			this.m_labTimeOfDay.TabIndex = 1;
			this.m_labTimeOfDay.Text = "Please select the time of day you wish this task to start.";
			// 
			// m_labStartTime
			// 
			this.m_labStartTime.Location = new System.Drawing.Point(16, 64);
			this.m_labStartTime.Name = "m_labStartTime";
			this.m_labStartTime.Size = new System.Drawing.Size(112, 16);
			this.m_labStartTime.TabIndex = 2;
			this.m_labStartTime.Text = "Start time -";
			this.m_labStartTime.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_dtStartTime
			// 
			this.m_dtStartTime.CustomFormat = "hh:mm tt";
			this.m_dtStartTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.m_dtStartTime.Location = new System.Drawing.Point(80, 64);
			this.m_dtStartTime.Name = "m_dtStartTime";
			this.m_dtStartTime.ShowUpDown = true;
			this.m_dtStartTime.Size = new System.Drawing.Size(72, 20);
			this.m_dtStartTime.TabIndex = 3;
			// 
			// m_gbDayFrequencies
			// 
			this.m_gbDayFrequencies.Controls.Add(this.m_chkSaturday);
			this.m_gbDayFrequencies.Controls.Add(this.m_chkWednesday);
			this.m_gbDayFrequencies.Controls.Add(this.m_chkFriday);
			this.m_gbDayFrequencies.Controls.Add(this.m_chkThursday);
			this.m_gbDayFrequencies.Controls.Add(this.m_chkTuesday);
			this.m_gbDayFrequencies.Controls.Add(this.m_chkMonday);
			this.m_gbDayFrequencies.Controls.Add(this.m_chkSunday);
			this.m_gbDayFrequencies.Location = new System.Drawing.Point(16, 120);
			this.m_gbDayFrequencies.Name = "m_gbDayFrequencies";
			this.m_gbDayFrequencies.Size = new System.Drawing.Size(288, 72);
			this.m_gbDayFrequencies.TabIndex = 5;
			this.m_gbDayFrequencies.TabStop = false;
			this.m_gbDayFrequencies.Text = "Perform on these days";
			// 
			// m_chkSaturday
			// 
			this.m_chkSaturday.Location = new System.Drawing.Point(200, 16);
			this.m_chkSaturday.Name = "m_chkSaturday";
			this.m_chkSaturday.Size = new System.Drawing.Size(80, 16);
			this.m_chkSaturday.TabIndex = 11;
			this.m_chkSaturday.Text = "Saturday";
			this.m_chkSaturday.CheckedChanged += new System.EventHandler(this.m_chkDay_CheckedChanged);
			// 
			// m_chkWednesday
			// 
			this.m_chkWednesday.Location = new System.Drawing.Point(104, 16);
			this.m_chkWednesday.Name = "m_chkWednesday";
			this.m_chkWednesday.Size = new System.Drawing.Size(104, 16);
			this.m_chkWednesday.TabIndex = 8;
			this.m_chkWednesday.Text = "Wednesday";
			this.m_chkWednesday.CheckedChanged += new System.EventHandler(this.m_chkDay_CheckedChanged);
			// 
			// m_chkFriday
			// 
			this.m_chkFriday.Location = new System.Drawing.Point(104, 48);
			this.m_chkFriday.Name = "m_chkFriday";
			this.m_chkFriday.Size = new System.Drawing.Size(104, 16);
			this.m_chkFriday.TabIndex = 10;
			this.m_chkFriday.Text = "Friday";
			this.m_chkFriday.CheckedChanged += new System.EventHandler(this.m_chkDay_CheckedChanged);
			// 
			// m_chkThursday
			// 
			this.m_chkThursday.Location = new System.Drawing.Point(104, 32);
			this.m_chkThursday.Name = "m_chkThursday";
			this.m_chkThursday.Size = new System.Drawing.Size(104, 16);
			this.m_chkThursday.TabIndex = 9;
			this.m_chkThursday.Text = "Thursday";
			this.m_chkThursday.CheckedChanged += new System.EventHandler(this.m_chkDay_CheckedChanged);
			// 
			// m_chkTuesday
			// 
			this.m_chkTuesday.Location = new System.Drawing.Point(16, 48);
			this.m_chkTuesday.Name = "m_chkTuesday";
			this.m_chkTuesday.Size = new System.Drawing.Size(104, 16);
			this.m_chkTuesday.TabIndex = 7;
			this.m_chkTuesday.Text = "Tuesday";
			this.m_chkTuesday.CheckedChanged += new System.EventHandler(this.m_chkDay_CheckedChanged);
			// 
			// m_chkMonday
			// 
			this.m_chkMonday.Location = new System.Drawing.Point(16, 32);
			this.m_chkMonday.Name = "m_chkMonday";
			this.m_chkMonday.Size = new System.Drawing.Size(104, 16);
			this.m_chkMonday.TabIndex = 6;
			this.m_chkMonday.Text = "Monday";
			this.m_chkMonday.CheckedChanged += new System.EventHandler(this.m_chkDay_CheckedChanged);
			// 
			// m_chkSunday
			// 
			this.m_chkSunday.Location = new System.Drawing.Point(16, 16);
			this.m_chkSunday.Name = "m_chkSunday";
			this.m_chkSunday.Size = new System.Drawing.Size(104, 16);
			this.m_chkSunday.TabIndex = 5;
			this.m_chkSunday.Text = "Sunday";
			this.m_chkSunday.CheckedChanged += new System.EventHandler(this.m_chkDay_CheckedChanged);
			// 
			// m_ctlEveryBlankWeeks
			// 
			this.m_ctlEveryBlankWeeks.Location = new System.Drawing.Point(80, 96);
			this.m_ctlEveryBlankWeeks.Minimum = new System.Decimal(new int[] {
			1,
			0,
			0,
			0});
			this.m_ctlEveryBlankWeeks.Name = "m_ctlEveryBlankWeeks";
			this.m_ctlEveryBlankWeeks.Size = new System.Drawing.Size(72, 20);
			this.m_ctlEveryBlankWeeks.TabIndex = 3;
			this.m_ctlEveryBlankWeeks.Value = new System.Decimal(new int[] {
			1,
			0,
			0,
			0});
			this.m_ctlEveryBlankWeeks.ValueChanged += new System.EventHandler(this.m_ctlEveryBlankWeeks_ValueChanged);
			// 
			// m_labEveryBlankWeeks
			// 
			this.m_labEveryBlankWeeks.Location = new System.Drawing.Point(160, 96);
			this.m_labEveryBlankWeeks.Name = "m_labEveryBlankWeeks";
			this.m_labEveryBlankWeeks.Size = new System.Drawing.Size(40, 20);
			this.m_labEveryBlankWeeks.TabIndex = 4;
			this.m_labEveryBlankWeeks.Text = "Weeks";
			this.m_labEveryBlankWeeks.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_labWeeklyInterval
			// 
			this.m_labWeeklyInterval.Location = new System.Drawing.Point(16, 96);
			this.m_labWeeklyInterval.Name = "m_labWeeklyInterval";
			this.m_labWeeklyInterval.Size = new System.Drawing.Size(72, 16);
			this.m_labWeeklyInterval.TabIndex = 6;
			this.m_labWeeklyInterval.Text = "Run every -";
			this.m_labWeeklyInterval.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// WizardPageWeekly
			// 
			this.Controls.Add(this.m_gbDayFrequencies);
			this.Controls.Add(this.m_dtStartTime);
			this.Controls.Add(this.m_labStartTime);
			this.Controls.Add(this.m_labTimeOfDay);
			this.Controls.Add(this.m_ctlEveryBlankWeeks);
			this.Controls.Add(this.m_labEveryBlankWeeks);
			this.Controls.Add(this.m_labWeeklyInterval);
			this.Name = "WizardPageWeekly";
			this.Size = new System.Drawing.Size(325, 200);
			this.SetActive += new System.ComponentModel.CancelEventHandler(this.WizardPageWeekly_SetActive);
			this.Controls.SetChildIndex(this.m_labWeeklyInterval, 0);
			this.Controls.SetChildIndex(this.m_labEveryBlankWeeks, 0);
			this.Controls.SetChildIndex(this.m_ctlEveryBlankWeeks, 0);
			this.Controls.SetChildIndex(this.m_labTimeOfDay, 0);
			this.Controls.SetChildIndex(this.m_labStartTime, 0);
			this.Controls.SetChildIndex(this.m_dtStartTime, 0);
			this.Controls.SetChildIndex(this.m_gbDayFrequencies, 0);
			this.Controls.SetChildIndex(this.Banner, 0);
			this.m_gbDayFrequencies.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.m_ctlEveryBlankWeeks)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion


		/// <summary>
		/// Runs each time the page is shown, so Next and Back are enabled again even if another
		/// page disabled them.
		/// </summary>
		private void WizardPageWeekly_SetActive(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Finish is left out of the flags, so from this page the user can only move forward or
			// back.
			SetWizardButtons(WizardLibrary.WizardButtons.Next | WizardLibrary.WizardButtons.Back);

		}


		/// <summary>
		/// Resets the interval box to white so a warning colour set elsewhere disappears once the
		/// user edits the value; the designer sets its minimum to 1, so zero weeks cannot be
		/// entered.
		/// </summary>
		private void m_ctlEveryBlankWeeks_ValueChanged(object sender, System.EventArgs e)
		{
			// A fixed white is used, so any change, including one made by code, turns the box
			// white.
			m_ctlEveryBlankWeeks.BackColor = Color.White;
		}

		/// <summary>
		/// Shared by all seven day boxes: toggling any one clears the highlight on every day, since
		/// the warning concerns the set of days as a whole rather than one box.
		/// </summary>
		private void m_chkDay_CheckedChanged(object sender, System.EventArgs e)
		{
			m_chkSunday.BackColor = SystemColors.Control;
			m_chkMonday.BackColor = SystemColors.Control;
			m_chkTuesday.BackColor = SystemColors.Control;
			m_chkWednesday.BackColor = SystemColors.Control;
			m_chkThursday.BackColor = SystemColors.Control;
			m_chkFriday.BackColor = SystemColors.Control;
			m_chkSaturday.BackColor = SystemColors.Control;
		}
	}
}
