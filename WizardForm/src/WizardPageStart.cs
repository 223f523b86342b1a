/*
 * Builds the opening wizard page, with a welcome title, an introduction and a prompt beside a
 * sidebar image. Only the Next button is enabled when the page becomes active.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.ComponentModel;
using WizardLibrary;

namespace WizardForm
{
	public class WizardPageStart : ExternalSheet
	{
		private System.Windows.Forms.Label titleLabel;
		private System.Windows.Forms.Label introductionLabel;
		private System.Windows.Forms.Label promptLabel;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public WizardPageStart()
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
			this.titleLabel = new System.Windows.Forms.Label();
			this.introductionLabel = new System.Windows.Forms.Label();
			this.promptLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// Sidebar
			// 
			this.Sidebar.Name = "Sidebar";
			this.Sidebar.Size = new System.Drawing.Size(100, 200);
			// 
			// titleLabel
			// 
			this.titleLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right))));
			this.titleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.titleLabel.Location = new System.Drawing.Point(116, 8);
			this.titleLabel.Name = "titleLabel";
			this.titleLabel.Size = new System.Drawing.Size(228, 36);
			this.titleLabel.TabIndex = 1;
			this.titleLabel.Text = "Welcome to the Custom Scheduler";
			// 
			// introductionLabel
			// 
			this.introductionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right))));
			this.introductionLabel.Location = new System.Drawing.Point(111, 56);
			this.introductionLabel.Name = "introductionLabel";
			this.introductionLabel.Size = new System.Drawing.Size(225, 60);
			this.introductionLabel.TabIndex = 2;
			this.introductionLabel.Text = "This wizard will guide you through creating an execution schedule for unattended" +
				" runs of Disk Demon.";
			// 
			// promptLabel
			// 
			this.promptLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.promptLabel.Location = new System.Drawing.Point(116, 170);
			this.promptLabel.Name = "promptLabel";
			this.promptLabel.Size = new System.Drawing.Size(133, 16);
			this.promptLabel.TabIndex = 3;
			this.promptLabel.Text = "Press Next to continue.";
			// 
			// WizardPageStart
			// 
			this.Controls.Add(this.promptLabel);
			this.Controls.Add(this.introductionLabel);
			this.Controls.Add(this.titleLabel);
			this.Name = "WizardPageStart";
			this.Size = new System.Drawing.Size(325, 200);
			this.Load += new System.EventHandler(this.WizardPageStart_Load);
			this.SetActive += new CancelEventHandler(this.WizardPageStart_SetActive);
			this.Controls.SetChildIndex(this.titleLabel, 0);
			this.Controls.SetChildIndex(this.introductionLabel, 0);
			this.Controls.SetChildIndex(this.promptLabel, 0);
			this.Controls.SetChildIndex(this.Sidebar, 0);
			this.ResumeLayout(false);

		}
		#endregion
		#region Event Handlers

		private void WizardPageStart_SetActive(object sender, CancelEventArgs e) 
		{
			SetWizardButtons(WizardButtons.Next);
		}

		/// <summary>
		/// The path resolves against the process's current working directory, not the executable's
		/// folder. When the program is launched from elsewhere, no file is found there and the
		/// Bitmap constructor throws.
		/// </summary>
		private void WizardPageStart_Load(object sender, System.EventArgs e)
		{
			// Load the sidebar graphic, which is a relative path.
			Sidebar.BackgroundImage = new System.Drawing.Bitmap(Path.Combine(".", "Media", "Sidebar.bmp"));
		}
		#endregion
	}
}
