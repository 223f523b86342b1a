/*
 * Shows the product registration dialog and keeps the licence state in a registry key under
 * HKEY_LOCAL_MACHINE. The constructor and the Register button both run InitRegistrationInfo, which
 * reads the stored name, organization, serial and trial start. It sets the two state flags,
 * updates the banner and fields, and writes a Flags value back. The expected serial comes from
 * GetMd5Sum over the stored name and organization. Callers read the result through IsRegistered
 * and IsTrialPeriod after construction.
 */
namespace DiskDemonNET
{
    using System;
    using System.Drawing;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Text;
    using WizardLibrary;
    using Microsoft.Win32;

    public class CRegistration : System.Windows.Forms.Form
    {
        private WizardLibrary.Banner m_banDiskViewBanner;
        private System.Windows.Forms.TextBox m_tbFullName;
        private System.Windows.Forms.TextBox m_tbOrganization;
        private System.Windows.Forms.GroupBox m_grpRegistrationInfo;
        private System.Windows.Forms.TextBox m_tbSerialNumber;
        private System.Windows.Forms.Label m_labFullName;
        private System.Windows.Forms.Label m_labOrganization;
        private System.Windows.Forms.Label m_labSerialNumber;
        private System.Windows.Forms.Button m_btnRegister;
        /// <summary>
        /// Both flags are recomputed from the registry on each InitRegistrationInfo call;
        /// registration wins, so they are never both true.
        /// </summary>
        private bool m_bIsRegistered = false;
        private bool m_bIsTrialPeriod = false;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.LinkLabel m_lnkBuyNow;

		public CRegistration()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Runs after InitializeComponent because it writes into the banner and text boxes
			// created there.
			InitRegistrationInfo();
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CRegistration));
			this.m_banDiskViewBanner = new WizardLibrary.Banner();
			this.m_tbFullName = new System.Windows.Forms.TextBox();
			this.m_tbOrganization = new System.Windows.Forms.TextBox();
			this.m_grpRegistrationInfo = new System.Windows.Forms.GroupBox();
			this.m_btnRegister = new System.Windows.Forms.Button();
			this.m_labSerialNumber = new System.Windows.Forms.Label();
			this.m_labOrganization = new System.Windows.Forms.Label();
			this.m_labFullName = new System.Windows.Forms.Label();
			this.m_tbSerialNumber = new System.Windows.Forms.TextBox();
			this.m_lnkBuyNow = new System.Windows.Forms.LinkLabel();
			this.m_grpRegistrationInfo.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_banDiskViewBanner
			// 
			this.m_banDiskViewBanner.BackColor = System.Drawing.SystemColors.Window;
			this.m_banDiskViewBanner.Location = new System.Drawing.Point(0, 0);
			this.m_banDiskViewBanner.Name = "m_banDiskViewBanner";
			this.m_banDiskViewBanner.Size = new System.Drawing.Size(325, 35);
			this.m_banDiskViewBanner.Subtitle = "You have 14 days left on the trial period.";
			this.m_banDiskViewBanner.TabIndex = 0;
			this.m_banDiskViewBanner.Title = "Please register this product immediately !";
			// 
			// m_tbFullName
			// 
			this.m_tbFullName.Location = new System.Drawing.Point(8, 38);
			this.m_tbFullName.MaxLength = 128;
			this.m_tbFullName.Name = "m_tbFullName";
			this.m_tbFullName.Size = new System.Drawing.Size(256, 20);
			this.m_tbFullName.TabIndex = 1;
			this.m_tbFullName.Text = "";
			this.m_tbFullName.WordWrap = false;
			// 
			// m_tbOrganization
			// 
			this.m_tbOrganization.Location = new System.Drawing.Point(8, 88);
			this.m_tbOrganization.MaxLength = 128;
			this.m_tbOrganization.Name = "m_tbOrganization";
			this.m_tbOrganization.Size = new System.Drawing.Size(256, 20);
			this.m_tbOrganization.TabIndex = 2;
			this.m_tbOrganization.Text = "";
			this.m_tbOrganization.WordWrap = false;
			// 
			// m_grpRegistrationInfo
			// 
			this.m_grpRegistrationInfo.Controls.Add(this.m_btnRegister);
			this.m_grpRegistrationInfo.Controls.Add(this.m_labSerialNumber);
			this.m_grpRegistrationInfo.Controls.Add(this.m_labOrganization);
			this.m_grpRegistrationInfo.Controls.Add(this.m_labFullName);
			this.m_grpRegistrationInfo.Controls.Add(this.m_tbOrganization);
			this.m_grpRegistrationInfo.Controls.Add(this.m_tbFullName);
			this.m_grpRegistrationInfo.Controls.Add(this.m_tbSerialNumber);
			this.m_grpRegistrationInfo.Controls.Add(this.m_lnkBuyNow);
			this.m_grpRegistrationInfo.Location = new System.Drawing.Point(16, 48);
			this.m_grpRegistrationInfo.Name = "m_grpRegistrationInfo";
			this.m_grpRegistrationInfo.Size = new System.Drawing.Size(272, 216);
			this.m_grpRegistrationInfo.TabIndex = 3;
			this.m_grpRegistrationInfo.TabStop = false;
			this.m_grpRegistrationInfo.Text = "Registration Info";
			// 
			// m_btnRegister
			// 
			this.m_btnRegister.Location = new System.Drawing.Point(99, 160);
			this.m_btnRegister.Name = "m_btnRegister";
			this.m_btnRegister.Size = new System.Drawing.Size(75, 24);
			this.m_btnRegister.TabIndex = 6;
			this.m_btnRegister.Text = "Register";
			this.m_btnRegister.Click += new System.EventHandler(this.m_btnRegister_Click);
			// 
			// m_labSerialNumber
			// 
			this.m_labSerialNumber.Location = new System.Drawing.Point(8, 120);
			this.m_labSerialNumber.Name = "m_labSerialNumber";
			this.m_labSerialNumber.Size = new System.Drawing.Size(100, 16);
			this.m_labSerialNumber.TabIndex = 5;
			this.m_labSerialNumber.Text = "Serial Number -";
			this.m_labSerialNumber.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// m_labOrganization
			// 
			this.m_labOrganization.Location = new System.Drawing.Point(8, 72);
			this.m_labOrganization.Name = "m_labOrganization";
			this.m_labOrganization.Size = new System.Drawing.Size(100, 16);
			this.m_labOrganization.TabIndex = 4;
			this.m_labOrganization.Text = "Organization -";
			this.m_labOrganization.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// m_labFullName
			// 
			this.m_labFullName.Location = new System.Drawing.Point(8, 20);
			this.m_labFullName.Name = "m_labFullName";
			this.m_labFullName.Size = new System.Drawing.Size(100, 16);
			this.m_labFullName.TabIndex = 3;
			this.m_labFullName.Text = "Full Name -";
			this.m_labFullName.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// m_tbSerialNumber
			// 
			this.m_tbSerialNumber.BackColor = System.Drawing.SystemColors.Window;
			this.m_tbSerialNumber.CharacterCasing = System.Windows.Forms.CharacterCasing.Lower;
			this.m_tbSerialNumber.Location = new System.Drawing.Point(8, 136);
			this.m_tbSerialNumber.MaxLength = 33;
			this.m_tbSerialNumber.Name = "m_tbSerialNumber";
			this.m_tbSerialNumber.Size = new System.Drawing.Size(256, 20);
			this.m_tbSerialNumber.TabIndex = 4;
			this.m_tbSerialNumber.Text = "";
			this.m_tbSerialNumber.WordWrap = false;
			// 
			// m_lnkBuyNow
			// 
			this.m_lnkBuyNow.Location = new System.Drawing.Point(88, 192);
			this.m_lnkBuyNow.Name = "m_lnkBuyNow";
			this.m_lnkBuyNow.Size = new System.Drawing.Size(96, 16);
			this.m_lnkBuyNow.TabIndex = 4;
			this.m_lnkBuyNow.TabStop = true;
			this.m_lnkBuyNow.Text = "Purchase License";
			this.m_lnkBuyNow.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_lnkBuyNow.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_lnkBuyNow_LinkClicked);
			// 
			// CRegistration
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(306, 271);
			this.Controls.Add(this.m_banDiskViewBanner);
			this.Controls.Add(this.m_grpRegistrationInfo);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CRegistration";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Product Registration";
			this.TopMost = true;
			this.m_grpRegistrationInfo.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		public bool IsRegistered()
		{
			return m_bIsRegistered;
		}

		public bool IsTrialPeriod()
		{
			return m_bIsTrialPeriod;
		}

		private void m_btnRegister_Click(object sender, System.EventArgs e)
		{
			// Writing under HKEY_LOCAL_MACHINE can fail for the current user; any exception is
			// swallowed and the dialog simply stays unregistered.
			RegistryKey rkDiskView = Registry.LocalMachine;

			RegistryKey regValueKey = null;

			try 
			{
				regValueKey = rkDiskView.CreateSubKey(@"Software\Meldeza Corporation\Disk Demon\v1.0");

				if (regValueKey != null) 
				{
					regValueKey.SetValue("FullName", m_tbFullName.Text);
					regValueKey.SetValue("Organization", m_tbOrganization.Text);
					// Lowercased so it can equal the lowercase hex string GetMd5Sum returns.
					regValueKey.SetValue("SerialNumber", m_tbSerialNumber.Text.ToLower());

					// Re-reads what was just written so the same validation path decides whether
					// the entry is accepted and locks the fields.
					InitRegistrationInfo();
				}
			}
			catch (Exception) 
			{
			}

			if (regValueKey != null)
			{
				regValueKey.Close();
			}
		}


		public string GetMd5Sum(string sFullName, string sOrganization)
		{
			// The expected serial depends on the full name, a fixed middle text and the
			// organization, in that order.
			string sSource = sFullName + "(Meldeza Corporation)" + sOrganization;
			
			Encoder enc = Encoding.ASCII.GetEncoder();
			// One byte per character is enough for ASCII; characters outside ASCII are encoded as
			// '?'.
			byte[] sAsciiString = new Byte[sSource.Length];
			enc.GetBytes(sSource.ToCharArray(), 0, sSource.Length, sAsciiString, 0/*start from 0*/, true);

			//compute MD5 from the ascii string
			System.Security.Cryptography.MD5 md5Hash = new System.Security.Cryptography.MD5CryptoServiceProvider();
			Byte[] sHash = md5Hash.ComputeHash(sAsciiString);
			StringBuilder sBuilder = new StringBuilder();
			for (int i=0; i<sHash.Length; i++)
			{
				// Each of the 16 hash bytes becomes two hex digits, giving a 32-character serial.
				sBuilder.Append(sHash[i].ToString("X2"));
			}

			return sBuilder.ToString().ToLower();
		}

		private void InitRegistrationInfo()
		{
			RegistryKey rkDiskView = Registry.LocalMachine;

			RegistryKey regValueKey = null;

			DateTime curTime = DateTime.Now;

			try 
			{
				regValueKey = rkDiskView.CreateSubKey(@"Software\Meldeza Corporation\Disk Demon\v1.0");

				if (regValueKey != null) 
				{
					
					object name = regValueKey.GetValue("FullName", "");
					object orgz = regValueKey.GetValue("Organization", "");
					object serialno = regValueKey.GetValue("SerialNumber", "");
					
					// When DDValue is absent, the current local file time is returned instead,
					// which marks a first run.
					object startTime = regValueKey.GetValue("DDValue", curTime.ToFileTime().ToString());

					string md5sum = GetMd5Sum(name.ToString(), orgz.ToString());
					
					//check if it is the first time to execute
					DateTime regStart = new DateTime(Convert.ToInt64(startTime.ToString()));
					// DDValue holds file-time ticks counted from 1601, while DateTime ticks count
					// from year 1, so 1600 years are added to align them.
					regStart = regStart.AddYears(1600);
					TimeSpan timeElapsed = curTime - regStart;

					string stST = startTime.ToString();
					string stCT = curTime.ToFileTime().ToString();
					// The strings match only when the default from the GetValue call was used, so
					// the start time is stored on first run only.
					if (stST == stCT)
					{
						regValueKey.SetValue("DDValue", curTime.ToFileTimeUtc().ToString());
					}

					m_bIsRegistered = false;
					m_bIsTrialPeriod = false;

					// A start time in the future gives negative days and leaves the banner text
					// unchanged.
					if (timeElapsed.Days >= 0)
					{
						int days = 0;

						if (timeElapsed.Days >= 14)
						{
							days = 0;
						}
						else
						{
							// For example, 3 elapsed days gives 11 days left; 14 or more gives 0
							// and ends the trial.
							days = 14 - timeElapsed.Days;
							m_bIsTrialPeriod = true;
						}

						m_banDiskViewBanner.Subtitle = "You have " + days.ToString() + " days left on the trial period.";
						m_banDiskViewBanner.Invalidate();
					}

					// An empty stored serial never counts, even if everything else matches.
					if (md5sum == serialno.ToString() && serialno.ToString() != "")
					{
						m_tbFullName.ReadOnly = true;
						m_tbFullName.BackColor = SystemColors.Control;

						m_tbOrganization.ReadOnly = true;
						m_tbOrganization.BackColor = SystemColors.Control;

						m_tbSerialNumber.ReadOnly = true;
						m_tbSerialNumber.BackColor = SystemColors.Control;

						m_btnRegister.Enabled = false;

						m_banDiskViewBanner.Title = "Disk Demon";
						m_banDiskViewBanner.Subtitle = "\"Possessed with Performance\".";

						m_bIsRegistered = true;
						m_bIsTrialPeriod = false;
					}

					int flags = 0;

					// Flags is written as 1 while the product is registered or in trial, otherwise
					// 0.
					if (m_bIsRegistered || m_bIsTrialPeriod)
					{
						flags = 1;
						regValueKey.SetValue("Flags", flags);
					}
					else
					{
						flags = 0;
						regValueKey.SetValue("Flags", flags);
					}

					// Fields are refilled from the registry, so unsaved edits are replaced.
					m_tbFullName.Text = name.ToString();
					m_tbOrganization.Text = orgz.ToString();
					m_tbSerialNumber.Text = serialno.ToString().ToLower();

					this.Invalidate();
				}
			}
			catch (Exception) 
			{
			}

			if (regValueKey != null)
			{
				regValueKey.Close();
			}
		}

		private void m_lnkBuyNow_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			System.Diagnostics.Process.Start("IExplore.exe", "http://www.vendor.example/diskdemon.html");
		}
	}
}
