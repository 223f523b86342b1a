/*
 * Builds the last wizard page, which shows a task-name text box and a one-column list of task
 * details. Both controls are public fields, so code outside the page can fill them. Activating the
 * page offers Back and Finish, and loading it sets the sidebar image from disk.
 */
namespace WizardForm
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.IO;
	using System.Windows.Forms;
	using WizardLibrary;

  public class WizardPageEnd : ExternalSheet
	{
		private Label m_labPageComplete;
		private Label m_tbSuccessfullLabel;
		public TextBox m_tbConfiguredTaskName;
		private Label m_tbListScheduleLabel;
		public ListView m_lvTaskDetails;
    private Label m_labClickFinish;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public WizardPageEnd()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// This runs after InitializeComponent, because the list view exists only once that
			// method has run. The header is hidden, so this 170-pixel column shows only the rows.
			m_lvTaskDetails.Columns.Add(("Job Review"), 170, HorizontalAlignment.Left);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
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
			this.m_labPageComplete = new System.Windows.Forms.Label();
			this.m_tbSuccessfullLabel = new System.Windows.Forms.Label();
			this.m_tbConfiguredTaskName = new System.Windows.Forms.TextBox();
			this.m_tbListScheduleLabel = new System.Windows.Forms.Label();
			this.m_lvTaskDetails = new System.Windows.Forms.ListView();
      this.m_labClickFinish = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// Sidebar
			// 
			this.Sidebar.Name = "Sidebar";
			this.Sidebar.Size = new System.Drawing.Size(100, 200);
			// 
			// m_labPageComplete
			// 
			this.m_labPageComplete.Location = new System.Drawing.Point(116, 10);
			this.m_labPageComplete.Name = "m_labPageComplete";
			this.m_labPageComplete.TabIndex = 0;
			this.m_labPageComplete.Text = "PageComplete";
			// 
			// m_tbSuccessfullLabel
			// 
			this.m_tbSuccessfullLabel.Location = new System.Drawing.Point(116, 10);
			this.m_tbSuccessfullLabel.Name = "m_tbSuccessfullLabel";
			this.m_tbSuccessfullLabel.Size = new System.Drawing.Size(225, 32);
			this.m_tbSuccessfullLabel.TabIndex = 1;
			this.m_tbSuccessfullLabel.Text = "You have successfully scheduled the following task:";
			// 
			// m_tbConfiguredTaskName
			// 
			this.m_tbConfiguredTaskName.Location = new System.Drawing.Point(116, 40);
			this.m_tbConfiguredTaskName.Size = new System.Drawing.Size(190, 20);
			this.m_tbConfiguredTaskName.Name = "m_tbConfiguredTaskName";
			this.m_tbConfiguredTaskName.TabIndex = 2;
			// 
			// m_tbListScheduleLabel
			// 
			this.m_tbListScheduleLabel.Location = new System.Drawing.Point(116, 70);
			this.m_tbListScheduleLabel.Name = "m_tbListScheduleLabel";
			this.m_tbListScheduleLabel.Size = new System.Drawing.Size(190, 16);
			this.m_tbListScheduleLabel.TabIndex = 3;
			this.m_tbListScheduleLabel.Text = "Windows will perform this task:";
			// 
			// m_lvTaskDetails
			// 
			this.m_lvTaskDetails.Location = new System.Drawing.Point(116, 85);
			this.m_lvTaskDetails.Name = "m_lvTaskDetails";			
			this.m_lvTaskDetails.Size = new System.Drawing.Size(190, 85);
			this.m_lvTaskDetails.TabIndex = 4;
			this.m_lvTaskDetails.LabelWrap = false;
			this.m_lvTaskDetails.AutoArrange = false;
			this.m_lvTaskDetails.Cursor = Cursors.Default;
			this.m_lvTaskDetails.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.m_lvTaskDetails.MultiSelect = false;
			this.m_lvTaskDetails.View =  System.Windows.Forms.View.Details;
			// 
			// m_labClickFinish
			// 
			this.m_labClickFinish.Location = new System.Drawing.Point(116, 177);
			this.m_labClickFinish.Name = "m_labClickFinish";
			this.m_labClickFinish.Size = new System.Drawing.Size(200, 24);
			this.m_labClickFinish.TabIndex = 5;
			this.m_labClickFinish.Text = "Click \'Finish\' to enable this schedule.";
			// 
			// WizardPageEnd
			// 
			this.Controls.Add(this.m_labClickFinish);
			this.Controls.Add(this.m_lvTaskDetails);
			this.Controls.Add(this.m_tbListScheduleLabel);
			this.Controls.Add(this.m_tbConfiguredTaskName);
			this.Controls.Add(this.m_tbSuccessfullLabel);
			this.Controls.Add(this.m_labPageComplete);
			this.Name = "WizardPageEnd";
			this.Size = new System.Drawing.Size(325, 200);
			this.Load += new EventHandler(this.WizardPageEnd_Load);
			this.SetActive += new System.ComponentModel.CancelEventHandler(this.WizardPageEnd_SetActive);
			this.Controls.SetChildIndex(this.m_labPageComplete, 0);
			this.Controls.SetChildIndex(this.m_tbSuccessfullLabel, 0);
			this.Controls.SetChildIndex(this.m_tbConfiguredTaskName, 0);
			this.Controls.SetChildIndex(this.m_tbListScheduleLabel, 0);
			this.Controls.SetChildIndex(this.m_lvTaskDetails, 0);
			this.Controls.SetChildIndex(this.m_labClickFinish, 0);
			this.Controls.SetChildIndex(this.Sidebar, 0);
			this.ResumeLayout(false);

		}
		#endregion

		private void WizardPageEnd_SetActive(object sender, CancelEventArgs e)
		{
			// Each activation passes just Back and Finish, leaving Next out of the flags.
			SetWizardButtons(WizardButtons.Back | WizardButtons.Finish);
		}

		private void WizardPageEnd_Load(object sender, EventArgs e)
		{
			// The path is relative to the current working directory, so Media/Sidebar.bmp must
			// exist beneath it for the Bitmap constructor to succeed.
			this.Sidebar.BackgroundImage = new Bitmap(Path.Combine(".", "Media", "Sidebar.bmp"));
		}
	}
}
