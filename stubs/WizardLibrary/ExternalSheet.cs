// Stand-in for the outside wizard framework (WizardLibrary): the parts this project uses.
using System;
using System.Windows.Forms;

namespace WizardLibrary
{
	/// <summary>
	/// A first or last wizard sheet: a picture panel down its left side.
	/// </summary>
	public class ExternalSheet : WizardSheet
	{
		private Panel m_pnlSidebar;

		public ExternalSheet()
		{
			m_pnlSidebar = new Panel();
			m_pnlSidebar.Dock = DockStyle.Left;
			m_pnlSidebar.Width = 100;
			Controls.Add(m_pnlSidebar);
		}

		public Panel Sidebar
		{
			get { return m_pnlSidebar; }
		}
	}
}
