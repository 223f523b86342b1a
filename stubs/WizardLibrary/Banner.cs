// Stand-in for the outside wizard framework (WizardLibrary): the parts this project uses.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WizardLibrary
{
	/// <summary>
	/// A heading strip: the title in bold with the subtitle below it.
	/// </summary>
	public class Banner : UserControl
	{
		private string m_sTitle = "";
		private string m_sSubtitle = "";

		public Banner()
		{
			BackColor = SystemColors.Window;
			Size = new Size(325, 36);
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
		}

		public string Title
		{
			get { return m_sTitle; }
			set { m_sTitle = value; Invalidate(); }
		}

		public string Subtitle
		{
			get { return m_sSubtitle; }
			set { m_sSubtitle = value; Invalidate(); }
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			e.Graphics.Clear(BackColor);
			using (Font fntTitle = new Font(Font, FontStyle.Bold))
			{
				e.Graphics.DrawString(m_sTitle, fntTitle, SystemBrushes.WindowText, 8, 4);
				e.Graphics.DrawString(m_sSubtitle, Font, SystemBrushes.WindowText, 16, 6 + fntTitle.Height);
			}
			// A rule under the strip separates it from the page.
			e.Graphics.DrawLine(SystemPens.ControlDark, 0, Height - 1, Width, Height - 1);
		}
	}
}
