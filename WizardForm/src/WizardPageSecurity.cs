/*
 * Builds the third wizard page, which collects the account name, password and confirmation the
 * task runs under. The name box starts filled with the current domain and user. The password boxes
 * mask input with asterisks and, like the name box, accept at most 256 characters. Each box's
 * TextChanged handler clears only its own highlight.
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
	public class WizardPageSecurity : InternalSheet
	{
		private System.Windows.Forms.Label m_tbSecurityTitle;
		private System.Windows.Forms.Label m_tbUserNameLabel;
		private System.Windows.Forms.Label m_tbPasswordLabel;
		private System.Windows.Forms.Label m_tbPasswordConfirmLabel;
		public System.Windows.Forms.TextBox m_tbUserName;
		public System.Windows.Forms.TextBox m_tbPassword;
		public System.Windows.Forms.TextBox m_tbPasswordConfirm;
		private System.Windows.Forms.GroupBox m_grpSecurityInfo;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// The default must be assigned after InitializeComponent, which creates the box and sets
		/// its Text to empty; assigning earlier would hit a null field. For domain D and user U the
		/// box shows D\U. Setting Text fires m_tbUserName_TextChanged, so the box also starts
		/// white.
		/// </summary>
		public WizardPageSecurity()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Set the control default values.
			m_tbUserName.Text = System.Environment.UserDomainName + @"\" + System.Environment.UserName;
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
			this.m_tbUserName = new System.Windows.Forms.TextBox();
			this.m_tbPassword = new System.Windows.Forms.TextBox();
			this.m_tbPasswordConfirm = new System.Windows.Forms.TextBox();
			this.m_tbSecurityTitle = new System.Windows.Forms.Label();
			this.m_tbUserNameLabel = new System.Windows.Forms.Label();
			this.m_tbPasswordLabel = new System.Windows.Forms.Label();
			this.m_tbPasswordConfirmLabel = new System.Windows.Forms.Label();
			this.m_grpSecurityInfo = new System.Windows.Forms.GroupBox();
			this.SuspendLayout();
			// 
			// Banner
			// 
			this.Banner.Name = "Banner";
			this.Banner.Subtitle = "Step 3 of 4";
			this.Banner.Title = "Custom Scheduler Wizard";
			// 
			// m_tbUserName
			// 
			this.m_tbUserName.Location = new System.Drawing.Point(128, 104);
			this.m_tbUserName.Name = "m_tbUserName";
			this.m_tbUserName.Size = new System.Drawing.Size(160, 20);
			this.m_tbUserName.TabIndex = 1;
			this.m_tbUserName.Text = "";
			this.m_tbUserName.MaxLength = 256;
			this.m_tbUserName.TextChanged += new System.EventHandler(this.m_tbUserName_TextChanged);
			// 
			// m_tbPassword
			// 
			this.m_tbPassword.Location = new System.Drawing.Point(128, 128);
			this.m_tbPassword.Name = "m_tbPassword";
			this.m_tbPassword.MaxLength = 256;
			this.m_tbPassword.PasswordChar = '*';
			this.m_tbPassword.Size = new System.Drawing.Size(160, 20);
			this.m_tbPassword.TabIndex = 2;
			this.m_tbPassword.Text = "";
			this.m_tbPassword.TextChanged += new System.EventHandler(this.m_tbPassword_TextChanged);
			// 
			// m_tbPasswordConfirm
			// 
			this.m_tbPasswordConfirm.Location = new System.Drawing.Point(128, 152);
			this.m_tbPasswordConfirm.Name = "m_tbPasswordConfirm";
			this.m_tbPasswordConfirm.MaxLength = 256;
			this.m_tbPasswordConfirm.PasswordChar = '*';
			this.m_tbPasswordConfirm.Size = new System.Drawing.Size(160, 20);
			this.m_tbPasswordConfirm.TabIndex = 3;
			this.m_tbPasswordConfirm.Text = "";
			this.m_tbPasswordConfirm.TextChanged += new System.EventHandler(this.m_tbPasswordConfirm_TextChanged);
			// 
			// m_tbSecurityTitle
			// 
			this.m_tbSecurityTitle.Location = new System.Drawing.Point(16, 40);
			this.m_tbSecurityTitle.Name = "m_tbSecurityTitle";
			this.m_tbSecurityTitle.Size = new System.Drawing.Size(232, 32);
			this.m_tbSecurityTitle.TabIndex = 4;
			this.m_tbSecurityTitle.Text = "Enter the name and password of the user. The task will be run as if started by th" +
				"at user.";
			// 
			// m_tbUserNameLabel
			// 
			this.m_tbUserNameLabel.Location = new System.Drawing.Point(32, 104);
			this.m_tbUserNameLabel.Name = "m_tbUserNameLabel";
			this.m_tbUserNameLabel.Size = new System.Drawing.Size(64, 16);
			this.m_tbUserNameLabel.TabIndex = 5;
			this.m_tbUserNameLabel.Text = "User Name:";
			this.m_tbUserNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// m_tbPasswordLabel
			// 
			this.m_tbPasswordLabel.Location = new System.Drawing.Point(32, 128);
			this.m_tbPasswordLabel.Name = "m_tbPasswordLabel";
			this.m_tbPasswordLabel.Size = new System.Drawing.Size(56, 16);
			this.m_tbPasswordLabel.TabIndex = 6;
			this.m_tbPasswordLabel.Text = "Password";
			this.m_tbPasswordLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// m_tbPasswordConfirmLabel
			// 
			this.m_tbPasswordConfirmLabel.Location = new System.Drawing.Point(32, 152);
			this.m_tbPasswordConfirmLabel.Name = "m_tbPasswordConfirmLabel";
			this.m_tbPasswordConfirmLabel.Size = new System.Drawing.Size(104, 16);
			this.m_tbPasswordConfirmLabel.TabIndex = 7;
			this.m_tbPasswordConfirmLabel.Text = "Confirm Password";
			this.m_tbPasswordConfirmLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// m_grpSecurityInfo
			// 
			this.m_grpSecurityInfo.Location = new System.Drawing.Point(16, 80);
			this.m_grpSecurityInfo.Name = "m_grpSecurityInfo";
			this.m_grpSecurityInfo.Size = new System.Drawing.Size(288, 104);
			this.m_grpSecurityInfo.TabIndex = 8;
			this.m_grpSecurityInfo.TabStop = false;
			this.m_grpSecurityInfo.Text = "Security";
			// 
			// WizardPageSecurity
			// 
			this.Controls.Add(this.m_tbPasswordLabel);
			this.Controls.Add(this.m_tbUserNameLabel);
			this.Controls.Add(this.m_tbSecurityTitle);
			this.Controls.Add(this.m_tbPasswordConfirm);
			this.Controls.Add(this.m_tbPassword);
			this.Controls.Add(this.m_tbUserName);
			this.Controls.Add(this.m_tbPasswordConfirmLabel);
			this.Controls.Add(this.m_grpSecurityInfo);
			this.Name = "WizardPageSecurity";
			this.Size = new System.Drawing.Size(325, 200);
			this.SetActive += new CancelEventHandler(this.WizardPageSecurity_SetActive);
			this.Controls.SetChildIndex(this.m_grpSecurityInfo, 0);
			this.Controls.SetChildIndex(this.m_tbPasswordConfirmLabel, 0);
			this.Controls.SetChildIndex(this.m_tbUserName, 0);
			this.Controls.SetChildIndex(this.m_tbPassword, 0);
			this.Controls.SetChildIndex(this.m_tbPasswordConfirm, 0);
			this.Controls.SetChildIndex(this.m_tbSecurityTitle, 0);
			this.Controls.SetChildIndex(this.m_tbUserNameLabel, 0);
			this.Controls.SetChildIndex(this.m_tbPasswordLabel, 0);
			this.Controls.SetChildIndex(this.Banner, 0);
			this.ResumeLayout(false);

		}
		#endregion
		#region Event Handlers

		private void WizardPageSecurity_SetActive(object sender, CancelEventArgs e) 
		{
			SetWizardButtons(WizardButtons.Back | WizardButtons.Next);
		}

		private void m_tbUserName_TextChanged(object sender, System.EventArgs e)
		{
			// Clear the error condition.
			m_tbUserName.BackColor = System.Drawing.Color.White;
		}

		private void m_tbPassword_TextChanged(object sender, System.EventArgs e)
		{
			// Clear the error condition.
			m_tbPassword.BackColor = System.Drawing.Color.White;
		}

		private void m_tbPasswordConfirm_TextChanged(object sender, System.EventArgs e)
		{
			// Clear the error condition.
			m_tbPasswordConfirm.BackColor = System.Drawing.Color.White;
		}
		#endregion		
	}
}
