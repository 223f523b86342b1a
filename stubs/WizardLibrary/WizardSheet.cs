// Stand-in for the outside wizard framework (WizardLibrary): the parts this project uses.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace WizardLibrary
{
	/// <summary>
	/// The buttons of the wizard's button row that a sheet may enable.
	/// </summary>
	[Flags]
	public enum WizardButtons
	{
		None = 0,
		Back = 1,
		Next = 2,
		Finish = 4,
		BackNext = Back | Next
	}

	/// <summary>
	/// Raised on Next. Cancel keeps the wizard on the sheet; NewSheet names the sheet to go to.
	/// </summary>
	public class WizardSheetEventArgs : CancelEventArgs
	{
		public string NewSheet = null;
	}

	public delegate void WizardSheetEventHandler(object sender, WizardSheetEventArgs e);

	/// <summary>
	/// One page of a WizardPage form.
	/// </summary>
	public class WizardSheet : UserControl
	{
		public event CancelEventHandler SetActive;
		public event WizardSheetEventHandler WizardNext;
		public event CancelEventHandler WizardFinish;

		public WizardSheet()
		{
			Size = new System.Drawing.Size(325, 200);
		}

		/// <summary>
		/// Enables the given buttons of the owning wizard and disables the others.
		/// </summary>
		public void SetWizardButtons(WizardButtons wbButtons)
		{
			WizardPage wpOwner = FindForm() as WizardPage;
			if (wpOwner != null)
				wpOwner.EnableButtons(wbButtons);
		}

		internal void RaiseSetActive(CancelEventArgs e)
		{
			if (SetActive != null)
				SetActive(this, e);
		}

		internal void RaiseWizardNext(WizardSheetEventArgs e)
		{
			if (WizardNext != null)
				WizardNext(this, e);
		}

		internal void RaiseWizardFinish(CancelEventArgs e)
		{
			if (WizardFinish != null)
				WizardFinish(this, e);
		}
	}
}
