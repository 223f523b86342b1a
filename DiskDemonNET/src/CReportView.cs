/*
 * Lists the analysis reports saved as XML in a Reports folder under the current directory and lets
 * the user open or delete the checked ones. The constructor fills the list once from the folder's
 * file names and write times. The view and delete handlers rebuild each file path from the item's
 * first column, so that text must stay the bare file name without extension.
 */
namespace DiskDemonNET
{
    using System;
    using System.Drawing;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.IO;

    public class CReportView : System.Windows.Forms.Form
    {
        private System.Windows.Forms.ListView m_lvReports;
        private WizardLibrary.Banner m_banReportViewer;
        private System.Windows.Forms.Label m_labReportViewer;
        private System.Windows.Forms.Button m_btnClose;
        private System.Windows.Forms.Button m_btnViewReport;
        private System.Windows.Forms.ColumnHeader m_colReport;
        private System.Windows.Forms.ColumnHeader m_colCreationTime;
        private System.Windows.Forms.Button m_btnDeleteReport;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public CReportView()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			InitializeListView();
		}

		private void InitializeListView()
		{
			//init report path
			string program_path = ".\\Reports";
			// Creates the folder so GetFiles below does not fail on a first run.
			if (!Directory.Exists(program_path))
			{
				Directory.CreateDirectory(program_path);
			}

			string[] reportfiles = Directory.GetFiles(program_path, "*.xml");
			foreach(string file in reportfiles)
			{
				//only the DiskDemon analyzed reports are listed here 
				string filename = "";
				string filetime = "";
				// Paths come back as ".\Reports\name.xml", and that prefix is 10 characters, so
				// index 12 means the first hyphen is the file name's third character.
				if (file.IndexOf("-") == 12)
				{
					filetime = File.GetLastWriteTimeUtc(file).ToLocalTime().ToShortDateString() + " - " + File.GetLastWriteTimeUtc(file).ToLocalTime().ToShortTimeString();
	
					// Strips the folder prefix and its separator; the next step drops the
					// 4-character ".xml".
					filename = file.Substring(program_path.Length + 1);

					string[] itemColumn = new string[2];
					itemColumn[0] = filename.Substring(0, filename.Length - 4);
					itemColumn[1] = filetime;

					System.Windows.Forms.ListViewItem listviewitem = new System.Windows.Forms.ListViewItem(itemColumn);
					this.m_lvReports.Items.Add(listviewitem);
				}
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CReportView));
			this.m_lvReports = new System.Windows.Forms.ListView();
			this.m_colReport = new System.Windows.Forms.ColumnHeader();
			this.m_colCreationTime = new System.Windows.Forms.ColumnHeader();
			this.m_banReportViewer = new WizardLibrary.Banner();
			this.m_labReportViewer = new System.Windows.Forms.Label();
			this.m_btnClose = new System.Windows.Forms.Button();
			this.m_btnViewReport = new System.Windows.Forms.Button();
			this.m_btnDeleteReport = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// m_lvReports
			// 
			this.m_lvReports.AllowColumnReorder = true;
			this.m_lvReports.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.m_lvReports.CheckBoxes = true;
			this.m_lvReports.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						  this.m_colReport,
																						  this.m_colCreationTime});
			this.m_lvReports.Location = new System.Drawing.Point(16, 72);
			this.m_lvReports.Name = "m_lvReports";
			this.m_lvReports.Size = new System.Drawing.Size(320, 109);
			this.m_lvReports.TabIndex = 0;
			this.m_lvReports.View = System.Windows.Forms.View.Details;
			// 
			// m_colReport
			// 
			this.m_colReport.Text = "Report";
			this.m_colReport.Width = 169;
			// 
			// m_colCreationTime
			// 
			this.m_colCreationTime.Text = "Creation Time";
			this.m_colCreationTime.Width = 146;
			// 
			// m_banReportViewer
			// 
			this.m_banReportViewer.BackColor = System.Drawing.SystemColors.Window;
			this.m_banReportViewer.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_banReportViewer.Location = new System.Drawing.Point(0, 0);
			this.m_banReportViewer.Name = "m_banReportViewer";
			this.m_banReportViewer.Size = new System.Drawing.Size(352, 35);
			this.m_banReportViewer.Subtitle = "\"Possessed with Performance\"";
			this.m_banReportViewer.TabIndex = 1;
			this.m_banReportViewer.Title = "Disk Demon";
			// 
			// m_labReportViewer
			// 
			this.m_labReportViewer.Location = new System.Drawing.Point(16, 40);
			this.m_labReportViewer.Name = "m_labReportViewer";
			this.m_labReportViewer.Size = new System.Drawing.Size(296, 23);
			this.m_labReportViewer.TabIndex = 2;
			this.m_labReportViewer.Text = "Please select one of the reports below for viewing.";
			this.m_labReportViewer.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_btnClose
			// 
			this.m_btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_btnClose.Location = new System.Drawing.Point(264, 192);
			this.m_btnClose.Name = "m_btnClose";
			this.m_btnClose.TabIndex = 4;
			this.m_btnClose.Text = "Close";
			this.m_btnClose.Click += new System.EventHandler(this.m_btnClose_Click);
			// 
			// m_btnViewReport
			// 
			this.m_btnViewReport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_btnViewReport.Location = new System.Drawing.Point(192, 192);
			this.m_btnViewReport.Name = "m_btnViewReport";
			this.m_btnViewReport.TabIndex = 5;
			this.m_btnViewReport.Text = "View Report";
			this.m_btnViewReport.Click += new System.EventHandler(this.m_btnViewReport_Click);
			// 
			// m_btnDeleteReport
			// 
			this.m_btnDeleteReport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.m_btnDeleteReport.Location = new System.Drawing.Point(16, 192);
			this.m_btnDeleteReport.Name = "m_btnDeleteReport";
			this.m_btnDeleteReport.Size = new System.Drawing.Size(85, 23);
			this.m_btnDeleteReport.TabIndex = 6;
			this.m_btnDeleteReport.Text = "Delete Report";
			this.m_btnDeleteReport.Click += new System.EventHandler(this.m_btnDeleteReport_Click);
			// 
			// CReportView
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(352, 221);
			this.Controls.Add(this.m_btnDeleteReport);
			this.Controls.Add(this.m_btnViewReport);
			this.Controls.Add(this.m_btnClose);
			this.Controls.Add(this.m_labReportViewer);
			this.Controls.Add(this.m_banReportViewer);
			this.Controls.Add(this.m_lvReports);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "CReportView";
			this.Text = "Report Viewer";
			this.ResumeLayout(false);

		}
		#endregion

		private void m_btnViewReport_Click(object sender, System.EventArgs e)
		{

			System.Windows.Forms.ListView.CheckedListViewItemCollection checkeditems = m_lvReports.CheckedItems;
			foreach (System.Windows.Forms.ListViewItem checkeditem in checkeditems)
			{
				string sFilePath =".\\Reports\\" + checkeditem.Text + ".xml";
				// Opens each checked report with the program the system associates with .xml
				// files.
				System.Diagnostics.Process.Start(sFilePath);
			}
		}

		private void m_btnClose_Click(object sender, System.EventArgs e)
		{
			Close ();
		}

		private void m_btnDeleteReport_Click(object sender, System.EventArgs e)
		{
			System.Windows.Forms.ListView.CheckedListViewItemCollection checkeditems = m_lvReports.CheckedItems;

			foreach (System.Windows.Forms.ListViewItem checkeditem in checkeditems)
			{
				string sFile =".\\Reports\\" + checkeditem.Text + ".xml";
				// Deletes the file and removes the row; unchecked rows are left alone.
				File.Delete (sFile);
				m_lvReports.Items.Remove(checkeditem);
			}
			m_lvReports.Invalidate ();
		}
	}
}
