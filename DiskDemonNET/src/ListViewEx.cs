using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace DiskDemonNET
{
	/// <summary>
	/// A list view that shows controls (EmbeddedControl entries) inside its cells, such as the
	/// progress bar of each volume row.
	/// </summary>
	public class ListViewEx : ListView
	{
		private ArrayList m_alEmbeddedControls = new ArrayList();

		/// <summary>
		/// Places ctlEmbedded over the cell of column nCol in row nRow; it follows the cell when
		/// the list is laid out again.
		/// </summary>
		public void AddEmbeddedControl(Control ctlEmbedded, int nCol, int nRow)
		{
			EmbeddedControl ecCell = new EmbeddedControl();
			ecCell.ctlEmbedded = ctlEmbedded;
			ecCell.Column = nCol;
			ecCell.Row = nRow;
			ecCell.Item = Items[nRow];
			m_alEmbeddedControls.Add(ecCell);

			ctlEmbedded.Click += new EventHandler(EmbeddedControl_Click);
			this.Controls.Add(ctlEmbedded);
			ctlEmbedded.BringToFront();
			PlaceEmbeddedControls();
		}

		public void RemoveEmbeddedControl(Control ctlEmbedded)
		{
			foreach (EmbeddedControl ecCell in m_alEmbeddedControls)
			{
				if (ecCell.ctlEmbedded == ctlEmbedded)
				{
					ecCell.bIsDestroyed = true;
					ctlEmbedded.Click -= new EventHandler(EmbeddedControl_Click);
					this.Controls.Remove(ctlEmbedded);
					m_alEmbeddedControls.Remove(ecCell);
					break;
				}
			}
		}

		/// <summary>
		/// Moves every embedded control over its cell: the row's bounds, and the column's left
		/// edge from the widths of the columns before it.
		/// </summary>
		public void PlaceEmbeddedControls()
		{
			foreach (EmbeddedControl ecCell in m_alEmbeddedControls)
			{
				Rectangle rcRow = ecCell.Item.Bounds;
				int nLeft = rcRow.Left;
				for (int nCol = 0; nCol < ecCell.Column; nCol++)
				{
					nLeft += Columns[nCol].Width;
				}

				Rectangle rcCell = new Rectangle(nLeft, rcRow.Top, Columns[ecCell.Column].Width, rcRow.Height);
				if (ecCell.Dock != DockStyle.Fill)
				{
					rcCell.Inflate(-2, -2);
				}
				ecCell.ctlEmbedded.Bounds = rcCell;
				ecCell.ctlEmbedded.Visible = rcRow.Bottom > 0 && rcRow.Top < ClientSize.Height;
			}
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			PlaceEmbeddedControls();
		}

		protected override void OnColumnWidthChanged(ColumnWidthChangedEventArgs e)
		{
			base.OnColumnWidthChanged(e);
			PlaceEmbeddedControls();
		}

		// A click on an embedded control selects its row, as a click on the cell would.
		private void EmbeddedControl_Click(object sender, EventArgs e)
		{
			foreach (EmbeddedControl ecCell in m_alEmbeddedControls)
			{
				if (ecCell.ctlEmbedded == sender)
				{
					SelectedItems.Clear();
					ecCell.Item.Selected = true;
				}
			}
		}
	}
}
