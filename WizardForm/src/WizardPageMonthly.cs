/*
 * Builds a wizard step that collects a start time of day, a set of months and a day-of-month
 * number, and exposes those controls as public fields so other code can read them directly. The
 * constructor runs InitializeComponent, which creates the controls, puts the twelve month check
 * boxes inside one group box and wires every one of them to a single CheckedChanged handler. When
 * the wizard activates the page, the SetActive handler turns on Back and Next. Ticking or
 * unticking any month resets the colour of all the month boxes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using WizardLibrary;

namespace WizardForm
{
	/// <summary>
	/// Page that collects a start time, the months to run in and a day of the month.
	/// </summary>
	public class WizardPageMonthly : WizardLibrary.InternalSheet
	{
		private System.Windows.Forms.Label m_labTimeOfDay;
		private System.Windows.Forms.Label m_labStartTime;
		private System.Windows.Forms.GroupBox m_gbDayFrequencies;
		/// <summary>
		/// Uses the custom format hh:mm tt with up-down buttons, so only hours, minutes and AM/PM
		/// are edited and its date part is never shown.
		/// </summary>
		public System.Windows.Forms.DateTimePicker m_dtStartTime;
		
		/// <summary>
		/// The declaration order here is not calendar order; the designer code sets the layout,
		/// with January to April in the left column, May to August in the middle and September to
		/// December on the right.
		/// </summary>
		public System.Windows.Forms.CheckBox m_chkNov;
		public System.Windows.Forms.CheckBox m_chkOct;
		public System.Windows.Forms.CheckBox m_chkSep;
		public System.Windows.Forms.CheckBox m_chkMar;
		public System.Windows.Forms.CheckBox m_chkFeb;
		public System.Windows.Forms.CheckBox m_chkJan;
		public System.Windows.Forms.CheckBox m_chkApr;
		public System.Windows.Forms.CheckBox m_chkJul;
		public System.Windows.Forms.CheckBox m_chkJun;
		public System.Windows.Forms.CheckBox m_chkMay;
		public System.Windows.Forms.CheckBox m_chkAug;
		public System.Windows.Forms.CheckBox m_chkDec;

		/// <summary>
		/// This radio button and the day number box sit on the page itself, not inside the month
		/// group box.
		/// </summary>
		public System.Windows.Forms.RadioButton m_rbStartDayNumber;
		/// <summary>
		/// Limited to 1 through 31 by the designer, so a day like 31 can be picked even for months
		/// that have fewer days.
		/// </summary>
		public System.Windows.Forms.NumericUpDown m_ctlStartDayNumber;
		/// <summary>
		/// InitializeComponent never assigns this, so it stays null and Dispose skips it.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		
		public WizardPageMonthly()
		{
			//This call is required by the Windows.Forms Designer.
			InitializeComponent();

		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			// Runs whether or not disposing is true, so the base sheet always gets to release its
			// own resources.
			base.Dispose( disposing );
		}
		
		#region Designer Code
		private void InitializeComponent()
		{
			this.m_labTimeOfDay = new System.Windows.Forms.Label();
			this.m_labStartTime = new System.Windows.Forms.Label();
			this.m_dtStartTime = new System.Windows.Forms.DateTimePicker();
			this.m_gbDayFrequencies = new System.Windows.Forms.GroupBox();
			this.m_chkDec = new System.Windows.Forms.CheckBox();
			this.m_chkNov = new System.Windows.Forms.CheckBox();
			this.m_chkOct = new System.Windows.Forms.CheckBox();
			this.m_chkSep = new System.Windows.Forms.CheckBox();
			this.m_chkJul = new System.Windows.Forms.CheckBox();
			this.m_chkJun = new System.Windows.Forms.CheckBox();
			this.m_chkMay = new System.Windows.Forms.CheckBox();
			this.m_chkAug = new System.Windows.Forms.CheckBox();
			this.m_chkJan = new System.Windows.Forms.CheckBox();
			this.m_chkFeb = new System.Windows.Forms.CheckBox();
			this.m_chkApr = new System.Windows.Forms.CheckBox();
			this.m_chkMar = new System.Windows.Forms.CheckBox();
			this.m_rbStartDayNumber = new System.Windows.Forms.RadioButton();
			this.m_ctlStartDayNumber = new System.Windows.Forms.NumericUpDown();
			this.m_gbDayFrequencies.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_ctlStartDayNumber)).BeginInit();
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
			this.m_dtStartTime.Location = new System.Drawing.Point(72, 64);
			this.m_dtStartTime.Name = "m_dtStartTime";
			this.m_dtStartTime.ShowUpDown = true;
			this.m_dtStartTime.Size = new System.Drawing.Size(80, 20);
			this.m_dtStartTime.TabIndex = 3;
			// 
			// m_gbDayFrequencies
			// 
			this.m_gbDayFrequencies.Controls.Add(this.m_chkDec);
			this.m_gbDayFrequencies.Controls.Add(this.m_chkNov);
			this.m_gbDayFrequencies.Controls.Add(this.m_chkOct);
			this.m_gbDayFrequencies.Controls.Add(this.m_chkSep);
			this.m_gbDayFrequencies.Controls.Add(this.m_chkJul);
			this.m_gbDayFrequencies.Controls.Add(this.m_chkJun);
			this.m_gbDayFrequencies.Controls.Add(this.m_chkMay);
			this.m_gbDayFrequencies.Controls.Add(this.m_chkAug);
			this.m_gbDayFrequencies.Controls.Add(this.m_chkJan);
			this.m_gbDayFrequencies.Controls.Add(this.m_chkFeb);
			this.m_gbDayFrequencies.Controls.Add(this.m_chkApr);
			this.m_gbDayFrequencies.Controls.Add(this.m_chkMar);
			this.m_gbDayFrequencies.Location = new System.Drawing.Point(16, 96);
			this.m_gbDayFrequencies.Name = "m_gbDayFrequencies";
			this.m_gbDayFrequencies.Size = new System.Drawing.Size(288, 88);
			this.m_gbDayFrequencies.TabIndex = 5;
			this.m_gbDayFrequencies.TabStop = false;
			this.m_gbDayFrequencies.Text = "Of these months";
			// 
			// m_chkDec
			// 
			this.m_chkDec.Location = new System.Drawing.Point(176, 64);
			this.m_chkDec.Name = "m_chkDec";
			this.m_chkDec.Size = new System.Drawing.Size(80, 16);
			this.m_chkDec.TabIndex = 16;
			this.m_chkDec.Text = "December";
			this.m_chkDec.CheckedChanged += new System.EventHandler(this.m_chkMonth_CheckedChanged);
			// 
			// m_chkNov
			// 
			this.m_chkNov.Location = new System.Drawing.Point(176, 48);
			this.m_chkNov.Name = "m_chkNov";
			this.m_chkNov.Size = new System.Drawing.Size(80, 16);
			this.m_chkNov.TabIndex = 11;
			this.m_chkNov.Text = "November";
			this.m_chkNov.CheckedChanged += new System.EventHandler(this.m_chkMonth_CheckedChanged);
			// 
			// m_chkOct
			// 
			this.m_chkOct.Location = new System.Drawing.Point(176, 32);
			this.m_chkOct.Name = "m_chkOct";
			this.m_chkOct.Size = new System.Drawing.Size(104, 16);
			this.m_chkOct.TabIndex = 10;
			this.m_chkOct.Text = "October";
			this.m_chkOct.CheckedChanged += new System.EventHandler(this.m_chkMonth_CheckedChanged);
			// 
			// m_chkSep
			// 
			this.m_chkSep.Location = new System.Drawing.Point(176, 16);
			this.m_chkSep.Name = "m_chkSep";
			this.m_chkSep.Size = new System.Drawing.Size(104, 16);
			this.m_chkSep.TabIndex = 9;
			this.m_chkSep.Text = "September";
			this.m_chkSep.CheckedChanged += new System.EventHandler(this.m_chkMonth_CheckedChanged);
			// 
			// m_chkJul
			// 
			this.m_chkJul.Location = new System.Drawing.Point(96, 48);
			this.m_chkJul.Name = "m_chkJul";
			this.m_chkJul.Size = new System.Drawing.Size(104, 16);
			this.m_chkJul.TabIndex = 14;
			this.m_chkJul.Text = "July";
			this.m_chkJul.CheckedChanged += new System.EventHandler(this.m_chkMonth_CheckedChanged);
			// 
			// m_chkJun
			// 
			this.m_chkJun.Location = new System.Drawing.Point(96, 32);
			this.m_chkJun.Name = "m_chkJun";
			this.m_chkJun.Size = new System.Drawing.Size(104, 16);
			this.m_chkJun.TabIndex = 13;
			this.m_chkJun.Text = "June";
			this.m_chkJun.CheckedChanged += new System.EventHandler(this.m_chkMonth_CheckedChanged);
			// 
			// m_chkMay
			// 
			this.m_chkMay.Location = new System.Drawing.Point(96, 16);
			this.m_chkMay.Name = "m_chkMay";
			this.m_chkMay.Size = new System.Drawing.Size(104, 16);
			this.m_chkMay.TabIndex = 12;
			this.m_chkMay.Text = "May";
			this.m_chkMay.CheckedChanged += new System.EventHandler(this.m_chkMonth_CheckedChanged);
			// 
			// m_chkAug
			// 
			this.m_chkAug.Location = new System.Drawing.Point(96, 64);
			this.m_chkAug.Name = "m_chkAug";
			this.m_chkAug.Size = new System.Drawing.Size(104, 16);
			this.m_chkAug.TabIndex = 15;
			this.m_chkAug.Text = "August";
			this.m_chkAug.CheckedChanged += new System.EventHandler(this.m_chkMonth_CheckedChanged);
			// 
			// m_chkJan
			// 
			this.m_chkJan.Location = new System.Drawing.Point(16, 16);
			this.m_chkJan.Name = "m_chkJan";
			this.m_chkJan.Size = new System.Drawing.Size(104, 16);
			this.m_chkJan.TabIndex = 5;
			this.m_chkJan.Text = "January";
			this.m_chkJan.CheckedChanged += new System.EventHandler(this.m_chkMonth_CheckedChanged);
			// 
			// m_chkFeb
			// 
			this.m_chkFeb.Location = new System.Drawing.Point(16, 32);
			this.m_chkFeb.Name = "m_chkFeb";
			this.m_chkFeb.Size = new System.Drawing.Size(104, 16);
			this.m_chkFeb.TabIndex = 6;
			this.m_chkFeb.Text = "February";
			this.m_chkFeb.CheckedChanged += new System.EventHandler(this.m_chkMonth_CheckedChanged);
			// 
			// m_chkApr
			// 
			this.m_chkApr.Location = new System.Drawing.Point(16, 64);
			this.m_chkApr.Name = "m_chkApr";
			this.m_chkApr.Size = new System.Drawing.Size(104, 16);
			this.m_chkApr.TabIndex = 8;
			this.m_chkApr.Text = "April";
			this.m_chkApr.CheckedChanged += new System.EventHandler(this.m_chkMonth_CheckedChanged);
			// 
			// m_chkMar
			// 
			this.m_chkMar.Location = new System.Drawing.Point(16, 48);
			this.m_chkMar.Name = "m_chkMar";
			this.m_chkMar.Size = new System.Drawing.Size(104, 16);
			this.m_chkMar.TabIndex = 7;
			this.m_chkMar.Text = "March";
			this.m_chkMar.CheckedChanged += new System.EventHandler(this.m_chkMonth_CheckedChanged);
			// 
			// m_rbStartDayNumber
			// 
			this.m_rbStartDayNumber.Location = new System.Drawing.Point(184, 63);
			this.m_rbStartDayNumber.Name = "m_rbStartDayNumber";
			this.m_rbStartDayNumber.Size = new System.Drawing.Size(80, 24);
			this.m_rbStartDayNumber.TabIndex = 6;
			this.m_rbStartDayNumber.Text = "Day";
			// 
			// m_ctlStartDayNumber
			// 
			this.m_ctlStartDayNumber.Location = new System.Drawing.Point(232, 64);
			this.m_ctlStartDayNumber.Maximum = new System.Decimal(new int[] {
  31,
  0,
  0,
  0});
			this.m_ctlStartDayNumber.Minimum = new System.Decimal(new int[] {
  1,
  0,
  0,
  0});
			this.m_ctlStartDayNumber.Name = "m_ctlStartDayNumber";
			this.m_ctlStartDayNumber.Size = new System.Drawing.Size(72, 20);
			this.m_ctlStartDayNumber.TabIndex = 7;
			this.m_ctlStartDayNumber.Value = new System.Decimal(new int[] {
  1,
  0,
  0,
  0});
			// 
			// WizardPageMonthly
			// 
			this.Controls.Add(this.m_ctlStartDayNumber);
			this.Controls.Add(this.m_rbStartDayNumber);
			this.Controls.Add(this.m_gbDayFrequencies);
			this.Controls.Add(this.m_dtStartTime);
			this.Controls.Add(this.m_labStartTime);
			this.Controls.Add(this.m_labTimeOfDay);
			this.Name = "WizardPageMonthly";
			this.Size = new System.Drawing.Size(325, 200);
			this.SetActive += new System.ComponentModel.CancelEventHandler(this.WizardPageMonthly_SetActive);
			this.Controls.SetChildIndex(this.m_labTimeOfDay, 0);
			this.Controls.SetChildIndex(this.m_labStartTime, 0);
			this.Controls.SetChildIndex(this.m_dtStartTime, 0);
			this.Controls.SetChildIndex(this.m_gbDayFrequencies, 0);
			this.Controls.SetChildIndex(this.m_rbStartDayNumber, 0);
			this.Controls.SetChildIndex(this.m_ctlStartDayNumber, 0);
			this.Controls.SetChildIndex(this.Banner, 0);
			this.m_gbDayFrequencies.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.m_ctlStartDayNumber)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Each time the page becomes active it enables Back and Next, so the user can always move
		/// on, even with no month ticked.
		/// </summary>
		private void WizardPageMonthly_SetActive(object sender, System.ComponentModel.CancelEventArgs e)
		{
			SetWizardButtons(WizardButtons.Back | WizardButtons.Next);
		}

		private void m_chkMonth_CheckedChanged(object sender, System.EventArgs e)
		{
			// Every month box shares this handler, so any tick resets the background colour of all
			// twelve boxes, not just the sender. This clears any highlight set elsewhere once the
			// user changes a month.
			m_chkJan.BackColor = System.Drawing.SystemColors.Control;
			m_chkFeb.BackColor = System.Drawing.SystemColors.Control;
			m_chkMar.BackColor = System.Drawing.SystemColors.Control;
			m_chkApr.BackColor = System.Drawing.SystemColors.Control;
			m_chkMay.BackColor = System.Drawing.SystemColors.Control;
			m_chkJun.BackColor = System.Drawing.SystemColors.Control;
			m_chkJul.BackColor = System.Drawing.SystemColors.Control;
			m_chkAug.BackColor = System.Drawing.SystemColors.Control;
			m_chkSep.BackColor = System.Drawing.SystemColors.Control;
			m_chkOct.BackColor = System.Drawing.SystemColors.Control;
			m_chkNov.BackColor = System.Drawing.SystemColors.Control;
			m_chkDec.BackColor = System.Drawing.SystemColors.Control;
		}
	}
}
