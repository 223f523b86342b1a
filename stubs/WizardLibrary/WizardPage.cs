// Stand-in for the outside wizard framework (WizardLibrary): the parts this project uses.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WizardLibrary
{
	/// <summary>
	/// A wizard form: its sheets shown one at a time above a row of Back, Next, Finish and Cancel.
	/// </summary>
	public class WizardPage : Form
	{
		protected Button nextButton;
		private Button m_btnBack;
		private Button m_btnFinish;
		private Button m_btnCancel;
		private Panel m_pnlButtons;
		private Panel m_pnlSheets;
		private List<WizardSheet> m_lstPages = new List<WizardSheet>();
		// Indices of the sheets shown before the current one, for Back.
		private Stack<int> m_stkHistory = new Stack<int>();
		private int m_nIndex = -1;

		public WizardPage()
		{
			m_pnlButtons = new Panel();
			m_pnlButtons.Dock = DockStyle.Bottom;
			m_pnlButtons.Height = 40;
			m_btnBack = NewButton("backButton", "< Back", 84);
			nextButton = NewButton("nextButton", "Next >", 144);
			m_btnFinish = NewButton("finishButton", "Finish", 204);
			m_btnCancel = NewButton("cancelButton", "Cancel", 264);
			m_btnBack.Click += new EventHandler(OnBack);
			nextButton.Click += new EventHandler(OnNext);
			m_btnFinish.Click += new EventHandler(OnFinish);
			m_btnCancel.Click += new EventHandler(OnCancel);

			m_pnlSheets = new Panel();
			m_pnlSheets.Dock = DockStyle.Fill;

			Controls.Add(m_pnlSheets);
			Controls.Add(m_pnlButtons);
		}

		/// <summary>
		/// The sheets in their order; the first is shown when the form opens.
		/// </summary>
		public List<WizardSheet> Pages
		{
			get { return m_lstPages; }
		}

		private Button NewButton(string sName, string sText, int nLeft)
		{
			Button btnNew = new Button();
			btnNew.Name = sName;
			btnNew.Text = sText;
			btnNew.Location = new Point(nLeft, 8);
			btnNew.Size = new Size(56, 23);
			m_pnlButtons.Controls.Add(btnNew);
			return btnNew;
		}

		internal void EnableButtons(WizardButtons wbButtons)
		{
			m_btnBack.Enabled = (wbButtons & WizardButtons.Back) != 0;
			nextButton.Enabled = (wbButtons & WizardButtons.Next) != 0;
			m_btnFinish.Enabled = (wbButtons & WizardButtons.Finish) != 0;
		}

		protected override void OnLoad(EventArgs e)
		{
			// Grow the client area to hold the largest sheet above the button row, and the row.
			Size szNeeded = ClientSize;
			szNeeded.Width = Math.Max(szNeeded.Width, m_btnCancel.Right + 8);
			foreach (WizardSheet wsPage in m_lstPages)
			{
				szNeeded.Width = Math.Max(szNeeded.Width, wsPage.Width);
				szNeeded.Height = Math.Max(szNeeded.Height, wsPage.Height + m_pnlButtons.Height);
			}
			ClientSize = szNeeded;

			foreach (WizardSheet wsPage in m_lstPages)
			{
				wsPage.Visible = false;
				wsPage.Dock = DockStyle.Fill;
				m_pnlSheets.Controls.Add(wsPage);
			}
			base.OnLoad(e);
			if (m_lstPages.Count > 0)
				ShowSheet(0);
		}

		private void ShowSheet(int nIndex)
		{
			if (m_nIndex >= 0)
				m_lstPages[m_nIndex].Visible = false;
			m_nIndex = nIndex;
			m_lstPages[m_nIndex].Visible = true;
			m_lstPages[m_nIndex].RaiseSetActive(new CancelEventArgs());
		}

		private void OnNext(object sender, EventArgs e)
		{
			WizardSheetEventArgs wsArgs = new WizardSheetEventArgs();
			m_lstPages[m_nIndex].RaiseWizardNext(wsArgs);
			if (wsArgs.Cancel)
				return;

			int nNext = m_nIndex + 1;
			if (wsArgs.NewSheet != null)
				nNext = m_lstPages.FindIndex(delegate(WizardSheet wsPage) { return wsPage.Name == wsArgs.NewSheet; });
			if (nNext < 0 || nNext >= m_lstPages.Count)
				return;

			m_stkHistory.Push(m_nIndex);
			ShowSheet(nNext);
		}

		private void OnBack(object sender, EventArgs e)
		{
			if (m_stkHistory.Count > 0)
				ShowSheet(m_stkHistory.Pop());
		}

		private void OnFinish(object sender, EventArgs e)
		{
			CancelEventArgs ceArgs = new CancelEventArgs();
			m_lstPages[m_nIndex].RaiseWizardFinish(ceArgs);
			if (ceArgs.Cancel)
				return;

			DialogResult = DialogResult.OK;
			Close();
		}

		private void OnCancel(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}
	}
}
