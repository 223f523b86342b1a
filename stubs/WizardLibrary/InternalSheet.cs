// Stand-in for the outside wizard framework (WizardLibrary): the parts this project uses.
using System;
using System.Windows.Forms;

namespace WizardLibrary
{
	/// <summary>
	/// An inner wizard sheet: a banner across its top.
	/// </summary>
	public class InternalSheet : WizardSheet
	{
		private Banner m_banBanner;

		public InternalSheet()
		{
			m_banBanner = new Banner();
			m_banBanner.Dock = DockStyle.Top;
			Controls.Add(m_banBanner);
		}

		public Banner Banner
		{
			get { return m_banBanner; }
		}
	}
}
