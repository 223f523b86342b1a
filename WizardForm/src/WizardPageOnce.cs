/*
 * Builds a wizard step that collects a single start date and a time of day through two public date
 * pickers. After InitializeComponent creates and lays out the controls, the constructor sets the
 * date picker's MinDate to the current moment so that earlier dates cannot be picked. Activating
 * the page enables Back and Next.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using WizardLibrary;

namespace WizardForm
{
	public class WizardPageOnce : WizardLibrary.InternalSheet
	{
		private System.Windows.Forms.Label m_tbTimeOfDayTitle;
		private System.Windows.Forms.Label m_labStartDate;
		/// <summary>
		/// Only the time part of this picker is shown, so its date part is whatever the control
		/// holds.
		/// </summary>
		public System.Windows.Forms.DateTimePicker m_dtStartTime;
		/// <summary>
		/// No Format is set, so this picker shows its default date format.
		/// </summary>
		public System.Windows.Forms.DateTimePicker m_dtStartDate;
		private System.Windows.Forms.Label m_labStartTime;

		/// <summary>
		/// InitializeComponent never assigns this, so Dispose finds it null.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		
		public WizardPageOnce()
		{
			//This call is required by the Windows.Forms Designer.
			InitializeComponent();

			//Date at this point is default initialized.
			m_dtStartDate.MinDate =	System.DateTime.Now;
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
			base.Dispose( disposing );
		}
		
		#region Designer Code
		private void InitializeComponent()
		{
			this.m_tbTimeOfDayTitle = new System.Windows.Forms.Label();
			this.m_labStartDate = new System.Windows.Forms.Label();
			this.m_dtStartTime = new System.Windows.Forms.DateTimePicker();
			this.m_dtStartDate = new System.Windows.Forms.DateTimePicker();
			this.m_labStartTime = new System.Windows.Forms.Label();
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
			// m_labStartDate
			// 
			this.m_labStartDate.Location = new System.Drawing.Point(16, 72);
			this.m_labStartDate.Name = "m_labStartDate";
			this.m_labStartDate.Size = new System.Drawing.Size(80, 16);
			this.m_labStartDate.TabIndex = 2;
			this.m_labStartDate.Text = "Start date -";
			// 
			// m_dtStartTime
			// 
			this.m_dtStartTime.CustomFormat = "hh:mm tt";
			this.m_dtStartTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.m_dtStartTime.Location = new System.Drawing.Point(16, 152);
			this.m_dtStartTime.Name = "m_dtStartTime";
			this.m_dtStartTime.ShowUpDown = true;
			this.m_dtStartTime.Size = new System.Drawing.Size(72, 20);
			this.m_dtStartTime.TabIndex = 3;
			// 
			// m_dtStartDate
			// 
			this.m_dtStartDate.Location = new System.Drawing.Point(16, 96);
			this.m_dtStartDate.Name = "m_dtStartDate";
			this.m_dtStartDate.Size = new System.Drawing.Size(208, 20);
			this.m_dtStartDate.TabIndex = 4;
			// 
			// m_labStartTime
			// 
			this.m_labStartTime.Location = new System.Drawing.Point(16, 128);
			this.m_labStartTime.Name = "m_labStartTime";
			this.m_labStartTime.Size = new System.Drawing.Size(72, 16);
			this.m_labStartTime.TabIndex = 5;
			this.m_labStartTime.Text = "Start time -";
			this.m_labStartTime.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// WizardPageOnce
			// 
			this.Controls.Add(this.m_labStartTime);
			this.Controls.Add(this.m_dtStartDate);
			this.Controls.Add(this.m_dtStartTime);
			this.Controls.Add(this.m_labStartDate);
			this.Controls.Add(this.m_tbTimeOfDayTitle);
			this.Name = "WizardPageOnce";
			this.Size = new System.Drawing.Size(325, 200);
			this.SetActive += new System.ComponentModel.CancelEventHandler(this.WizardPageOnce_SetActive);
			this.Controls.SetChildIndex(this.m_tbTimeOfDayTitle, 0);
			this.Controls.SetChildIndex(this.m_labStartDate, 0);
			this.Controls.SetChildIndex(this.m_dtStartTime, 0);
			this.Controls.SetChildIndex(this.m_dtStartDate, 0);
			this.Controls.SetChildIndex(this.m_labStartTime, 0);
			this.Controls.SetChildIndex(this.Banner, 0);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Enables Back and Next whenever the page is activated.
		/// </summary>
		private void WizardPageOnce_SetActive(object sender, System.ComponentModel.CancelEventArgs e)
		{
			SetWizardButtons(WizardButtons.Back | WizardButtons.Next);
		}
	}
}
