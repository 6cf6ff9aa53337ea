/*
 * Orders ListView items by the text of one sub-item column, for use as a ListView's item sorter;
 * the column and direction are fixed at construction and exposed read-only, defaulting to column 0
 * ascending.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace GalraNo.Faxing.FaxRoutingSvcManager
{
    internal class ListViewItemComparer : IComparer
    {
        private bool m_ascendingOrder = true;
        private int col;
        public ListViewItemComparer()
        {
            col = 0;
        }
        public ListViewItemComparer(int column, bool ascendingOrder)
        {
            col = column;
            m_ascendingOrder = ascendingOrder;
        }
        public bool AscendingOrder
        {
            get
            {
                return m_ascendingOrder;
            }
        }
        public int Col
        {
            get
            {
                return col;
            }
        }
        /// <summary>
        /// Descending order swaps the arguments instead of negating the result; non-ListViewItem
        /// arguments or a column past an item's sub-items throw.
        /// </summary>
        public int Compare(object x, object y)
        {
            if (m_ascendingOrder)
            {
                return String.Compare(((ListViewItem)x).SubItems[col].Text, ((ListViewItem)y).SubItems[col].Text);
            }
            else
            {
                return String.Compare(((ListViewItem)y).SubItems[col].Text, ((ListViewItem)x).SubItems[col].Text);
            }
        }
    }
}
