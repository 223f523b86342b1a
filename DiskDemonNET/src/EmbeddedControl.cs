/*
 * Holds a Windows Forms control together with a column and row index, a dock style, a list view
 * item and a destroyed flag, as plain get-and-set fields with no behaviour of their own.
 */
using System.Windows.Forms;

namespace DiskDemonNET
{
    public class EmbeddedControl
    {
        /// <summary>
        /// A new instance has no control and no item, sits at column 0 and row 0, is not marked
        /// destroyed, and uses Fill rather than the None value that a DockStyle field holds by
        /// default.
        /// </summary>
        public EmbeddedControl()
        {
            m_ctlEmbedded = null;
            m_nColumn = 0;
            m_nRow = 0;
            m_styDock = DockStyle.Fill;
            m_lvItem = null;
            m_bIsDestroyed = false;
        }

        public Control ctlEmbedded
        {
            get
            {
                return m_ctlEmbedded;
            }
            set
            {
                m_ctlEmbedded = value;
            }
        }

        /// <summary>
        /// Neither this nor Row checks its range, so negative values are stored as given.
        /// </summary>
        public int Column
        {
            get
            {
                return m_nColumn;
            }
            set
            {
                m_nColumn = value;
            }
        }

        public int Row
        {
            get
            {
                return this.m_nRow;
            }
            set
            {
                m_nRow = value;
            }
        }

        public DockStyle Dock
        {
            get
            {
                return m_styDock;
            }
            set
            {
                m_styDock = value;
            }
        }

        public ListViewItem Item
        {
            get
            {
                return m_lvItem;
            }
            set
            {
                m_lvItem = value;
            }
        }

        /// <summary>
        /// Setting this only records the flag and does nothing to the stored control.
        /// </summary>
        public bool bIsDestroyed
        {
            get
            {
                return m_bIsDestroyed;
            }
            set
            {
                m_bIsDestroyed = value;
            }
        }


        private Control m_ctlEmbedded;

        private int m_nColumn;

        private int m_nRow;

        private DockStyle m_styDock;

        private ListViewItem m_lvItem;

        private bool m_bIsDestroyed;
    }
}
