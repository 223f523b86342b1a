/*
 * A fixed-size dialog that shows the product name and a version line; its OK button closes it with
 * DialogResult.OK and also answers the Enter key.
 */
namespace AboutBox
{
	using System;
	using System.Drawing;
	using System.Reflection;
	using System.Windows.Forms;

	/// <summary>
	/// The main window's About box: the program's name and version.
	/// </summary>
	public class CAboutBox : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label m_labProductName;
		private System.Windows.Forms.Label m_labVersion;
		private System.Windows.Forms.Button m_btnOk;

		public CAboutBox()
		{
			InitializeComponent();
			// Read at run time from the running assembly, so the line follows the build's version
			// number.
			m_labVersion.Text = "Version " + Assembly.GetExecutingAssembly().GetName().Version.ToString();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.m_labProductName = new System.Windows.Forms.Label();
			this.m_labVersion = new System.Windows.Forms.Label();
			this.m_btnOk = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// m_labProductName
			// 
			this.m_labProductName.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
			this.m_labProductName.Location = new System.Drawing.Point(16, 16);
			this.m_labProductName.Name = "m_labProductName";
			this.m_labProductName.Size = new System.Drawing.Size(240, 24);
			this.m_labProductName.TabIndex = 0;
			this.m_labProductName.Text = "Disk Demon";
			// 
			// m_labVersion
			// 
			this.m_labVersion.Location = new System.Drawing.Point(16, 48);
			this.m_labVersion.Name = "m_labVersion";
			this.m_labVersion.Size = new System.Drawing.Size(240, 16);
			this.m_labVersion.TabIndex = 1;
			// 
			// m_btnOk
			// 
			this.m_btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_btnOk.Location = new System.Drawing.Point(96, 80);
			this.m_btnOk.Name = "m_btnOk";
			this.m_btnOk.Size = new System.Drawing.Size(75, 24);
			this.m_btnOk.TabIndex = 2;
			this.m_btnOk.Text = "OK";
			// 
			// CAboutBox
			// 
			this.AcceptButton = this.m_btnOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(272, 116);
			this.Controls.Add(this.m_labProductName);
			this.Controls.Add(this.m_labVersion);
			this.Controls.Add(this.m_btnOk);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CAboutBox";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "About Disk Demon";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
