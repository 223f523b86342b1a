/*
 * Builds the first wizard page, where the user names the task and picks how often it runs with
 * radio buttons. The controls are public fields, so code outside the class can read the choices.
 * The handlers only reset highlight colours: editing the name whitens the box, and any radio
 * change returns every option to the control colour.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using TaskScheduler;
using WizardLibrary;
using Nini.Ini;

namespace WizardForm
{
	public class WizardPageOne : InternalSheet
	{
		public System.Windows.Forms.TextBox m_tbTaskName;
		private System.Windows.Forms.Label m_tbTaskNameTitle;
		/// <summary>
		/// The six frequency buttons sit directly on the page, so WinForms treats them as one
		/// exclusive group; the two mode buttons sit inside the group box and form a second group,
		/// so one of each set can be checked.
		/// </summary>
		public System.Windows.Forms.RadioButton m_rbFrequencyDaily;
		public System.Windows.Forms.RadioButton m_rbFrequencyWeekly;
		public System.Windows.Forms.RadioButton m_rbFrequencyMonthly;
		public System.Windows.Forms.RadioButton m_rbFrequencyOnce;
		public System.Windows.Forms.RadioButton m_rbFrequencyBoot;
		public System.Windows.Forms.RadioButton m_rbFrequencyLogOn;
		public System.Windows.Forms.GroupBox m_gbFrequencyTask;
		public System.Windows.Forms.RadioButton m_rbContinuousMode;
		public System.Windows.Forms.RadioButton m_rbScreenSaverMode;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public WizardPageOne()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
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
			this.m_tbTaskName = new System.Windows.Forms.TextBox();
			this.m_tbTaskNameTitle = new System.Windows.Forms.Label();
			this.m_rbFrequencyDaily = new System.Windows.Forms.RadioButton();
			this.m_rbFrequencyWeekly = new System.Windows.Forms.RadioButton();
			this.m_rbFrequencyMonthly = new System.Windows.Forms.RadioButton();
			this.m_rbFrequencyOnce = new System.Windows.Forms.RadioButton();
			this.m_rbFrequencyBoot = new System.Windows.Forms.RadioButton();
			this.m_rbFrequencyLogOn = new System.Windows.Forms.RadioButton();
			this.m_gbFrequencyTask = new System.Windows.Forms.GroupBox();
			this.m_rbScreenSaverMode = new System.Windows.Forms.RadioButton();
			this.m_rbContinuousMode = new System.Windows.Forms.RadioButton();
			this.m_gbFrequencyTask.SuspendLayout();
			this.SuspendLayout();
			// 
			// Banner
			// 
			this.Banner.Name = "Banner";
			this.Banner.Subtitle = "Step 1 of 4";
			this.Banner.Title = "Custom Scheduler Wizard";
			// 
			// m_tbTaskName
			// 
			this.m_tbTaskName.Location = new System.Drawing.Point(16, 64);
			this.m_tbTaskName.Name = "m_tbTaskName";
			this.m_tbTaskName.Size = new System.Drawing.Size(288, 20);
			this.m_tbTaskName.TabIndex = 1;
			this.m_tbTaskName.Text = "";
			this.m_tbTaskName.TextChanged += new System.EventHandler(this.m_tbTaskName_TextChanged);
			// 
			// m_tbTaskNameTitle
			// 
			this.m_tbTaskNameTitle.Location = new System.Drawing.Point(16, 48);
			this.m_tbTaskNameTitle.Name = "m_tbTaskNameTitle";
			this.m_tbTaskNameTitle.Size = new System.Drawing.Size(280, 16);
			this.m_tbTaskNameTitle.TabIndex = 2;
			this.m_tbTaskNameTitle.Text = "Type a name for this task.";
			// 
			// m_rbFrequencyDaily
			// 
			this.m_rbFrequencyDaily.Location = new System.Drawing.Point(64, 120);
			this.m_rbFrequencyDaily.Name = "m_rbFrequencyDaily";
			this.m_rbFrequencyDaily.Size = new System.Drawing.Size(104, 16);
			this.m_rbFrequencyDaily.TabIndex = 4;
			this.m_rbFrequencyDaily.Text = "Daily";
			this.m_rbFrequencyDaily.CheckedChanged += new System.EventHandler(this.m_rbFrequency_CheckedChanged);
			// 
			// m_rbFrequencyWeekly
			// 
			this.m_rbFrequencyWeekly.Location = new System.Drawing.Point(64, 140);
			this.m_rbFrequencyWeekly.Name = "m_rbFrequencyWeekly";
			this.m_rbFrequencyWeekly.Size = new System.Drawing.Size(104, 16);
			this.m_rbFrequencyWeekly.TabIndex = 5;
			this.m_rbFrequencyWeekly.Text = "Weekly";
			this.m_rbFrequencyWeekly.CheckedChanged += new System.EventHandler(this.m_rbFrequency_CheckedChanged);
			// 
			// m_rbFrequencyMonthly
			// 
			this.m_rbFrequencyMonthly.Location = new System.Drawing.Point(64, 160);
			this.m_rbFrequencyMonthly.Name = "m_rbFrequencyMonthly";
			this.m_rbFrequencyMonthly.Size = new System.Drawing.Size(104, 16);
			this.m_rbFrequencyMonthly.TabIndex = 6;
			this.m_rbFrequencyMonthly.Text = "Monthly";
			this.m_rbFrequencyMonthly.CheckedChanged += new System.EventHandler(this.m_rbFrequency_CheckedChanged);
			// 
			// m_rbFrequencyOnce
			// 
			this.m_rbFrequencyOnce.Location = new System.Drawing.Point(192, 120);
			this.m_rbFrequencyOnce.Name = "m_rbFrequencyOnce";
			this.m_rbFrequencyOnce.Size = new System.Drawing.Size(104, 16);
			this.m_rbFrequencyOnce.TabIndex = 7;
			this.m_rbFrequencyOnce.Text = "One time only";
			this.m_rbFrequencyOnce.CheckedChanged += new System.EventHandler(this.m_rbFrequency_CheckedChanged);
			// 
			// m_rbFrequencyBoot
			// 
			this.m_rbFrequencyBoot.Enabled = false;
			this.m_rbFrequencyBoot.Location = new System.Drawing.Point(192, 140);
			this.m_rbFrequencyBoot.Name = "m_rbFrequencyBoot";
			this.m_rbFrequencyBoot.Size = new System.Drawing.Size(104, 16);
			this.m_rbFrequencyBoot.TabIndex = 8;
			this.m_rbFrequencyBoot.Text = "Boot";
			this.m_rbFrequencyBoot.CheckedChanged += new System.EventHandler(this.m_rbFrequency_CheckedChanged);
			// 
			// m_rbFrequencyLogOn
			// 
			this.m_rbFrequencyLogOn.Enabled = false;
			this.m_rbFrequencyLogOn.Location = new System.Drawing.Point(192, 160);
			this.m_rbFrequencyLogOn.Name = "m_rbFrequencyLogOn";
			this.m_rbFrequencyLogOn.Size = new System.Drawing.Size(104, 16);
			this.m_rbFrequencyLogOn.TabIndex = 9;
			this.m_rbFrequencyLogOn.Text = "Log on";
			this.m_rbFrequencyLogOn.CheckedChanged += new System.EventHandler(this.m_rbFrequency_CheckedChanged);
			// 
			// m_gbFrequencyTask
			// 
			this.m_gbFrequencyTask.Controls.Add(this.m_rbScreenSaverMode);
			this.m_gbFrequencyTask.Controls.Add(this.m_rbContinuousMode);
			this.m_gbFrequencyTask.Location = new System.Drawing.Point(16, 96);
			this.m_gbFrequencyTask.Name = "m_gbFrequencyTask";
			this.m_gbFrequencyTask.Size = new System.Drawing.Size(288, 88);
			this.m_gbFrequencyTask.TabIndex = 10;
			this.m_gbFrequencyTask.TabStop = false;
			this.m_gbFrequencyTask.Text = "Perform this task";
			// 
			// m_rbScreenSaverMode
			// 
			this.m_rbScreenSaverMode.Enabled = false;
			this.m_rbScreenSaverMode.Location = new System.Drawing.Point(24, 56);
			this.m_rbScreenSaverMode.Name = "m_rbScreenSaverMode";
			this.m_rbScreenSaverMode.Size = new System.Drawing.Size(240, 24);
			this.m_rbScreenSaverMode.TabIndex = 1;
			this.m_rbScreenSaverMode.Text = "Screen Saver Mode";
			this.m_rbScreenSaverMode.CheckedChanged += new System.EventHandler(this.m_rbFrequency_CheckedChanged);
			// 
			// m_rbContinuousMode
			// 
			this.m_rbContinuousMode.Location = new System.Drawing.Point(24, 24);
			this.m_rbContinuousMode.Name = "m_rbContinuousMode";
			this.m_rbContinuousMode.Size = new System.Drawing.Size(224, 24);
			this.m_rbContinuousMode.TabIndex = 0;
			this.m_rbContinuousMode.Text = "Continuous Mode";
			this.m_rbContinuousMode.CheckedChanged += new System.EventHandler(this.m_rbFrequency_CheckedChanged);
			// 
			// WizardPageOne
			// 
			this.Controls.Add(this.m_rbFrequencyLogOn);
			this.Controls.Add(this.m_rbFrequencyBoot);
			this.Controls.Add(this.m_rbFrequencyOnce);
			this.Controls.Add(this.m_rbFrequencyMonthly);
			this.Controls.Add(this.m_rbFrequencyWeekly);
			this.Controls.Add(this.m_rbFrequencyDaily);
			this.Controls.Add(this.m_tbTaskNameTitle);
			this.Controls.Add(this.m_tbTaskName);
			this.Controls.Add(this.m_gbFrequencyTask);
			this.Name = "WizardPageOne";
			this.Size = new System.Drawing.Size(325, 200);
			this.SetActive += new CancelEventHandler(this.WizardPageOne_SetActive);
			this.Controls.SetChildIndex(this.m_gbFrequencyTask, 0);
			this.Controls.SetChildIndex(this.m_tbTaskName, 0);
			this.Controls.SetChildIndex(this.m_tbTaskNameTitle, 0);
			this.Controls.SetChildIndex(this.m_rbFrequencyDaily, 0);
			this.Controls.SetChildIndex(this.m_rbFrequencyWeekly, 0);
			this.Controls.SetChildIndex(this.m_rbFrequencyMonthly, 0);
			this.Controls.SetChildIndex(this.m_rbFrequencyOnce, 0);
			this.Controls.SetChildIndex(this.m_rbFrequencyBoot, 0);
			this.Controls.SetChildIndex(this.m_rbFrequencyLogOn, 0);
			this.Controls.SetChildIndex(this.Banner, 0);
			this.m_gbFrequencyTask.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		#region Event Handlers
		private void WizardPageOne_SetActive(object sender, CancelEventArgs e) 
		{
			SetWizardButtons(WizardButtons.Back | WizardButtons.Next);
		}

		/// <summary>
		/// Any edit, even one that empties the box, restores white, so a highlight lasts only until
		/// the next keystroke.
		/// </summary>
		private void m_tbTaskName_TextChanged(object sender, System.EventArgs e)
		{
			// Clear the error condition.
			m_tbTaskName.BackColor = System.Drawing.Color.White;
		}

		/// <summary>
		/// All eight radio buttons share this handler. A check change fires for both the button
		/// losing and the button gaining the check, so sender is ignored and every button is
		/// repainted.
		/// </summary>
		private void m_rbFrequency_CheckedChanged(object sender, System.EventArgs e)
		{
			// Reset the background color of all frequency radio buttons.
			m_rbFrequencyDaily.BackColor = System.Drawing.SystemColors.Control;					
			m_rbFrequencyWeekly.BackColor = System.Drawing.SystemColors.Control;
			m_rbFrequencyMonthly.BackColor = System.Drawing.SystemColors.Control;
			m_rbFrequencyOnce.BackColor = System.Drawing.SystemColors.Control;
			m_rbFrequencyBoot.BackColor = System.Drawing.SystemColors.Control;
			m_rbFrequencyLogOn.BackColor = System.Drawing.SystemColors.Control;
			m_rbScreenSaverMode.BackColor = System.Drawing.SystemColors.Control;
			m_rbContinuousMode.BackColor = System.Drawing.SystemColors.Control;

		}
		#endregion
	}
}
