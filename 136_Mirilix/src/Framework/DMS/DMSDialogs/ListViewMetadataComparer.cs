using System.Collections;
using System.Windows.Forms;

namespace Mirilix.Framework.DMS.DMSDialogs
{
    /// <summary>
    /// Orders ListView rows by the text of one column. Any sort order other than Descending,
    /// including None, sorts ascending.
    /// </summary>
    internal class ListViewMetadataComparer : IComparer
    {
        /// <summary>
        /// The column of the ListView that is going to be sorted
        /// </summary>
        private int m_sortColumn;
        /// <summary>
        /// The order by which the column is going to be sorted
        /// </summary>
        private SortOrder m_sortOrder;

        /// <summary>
        /// The constructor of the comparer class 
        /// It creates a comparer with the first column of the ListView and no sort order
        /// </summary>
        public ListViewMetadataComparer()
        {
            m_sortColumn = 0;
        }

        /// <summary>
        /// The constructor of the comparer class 
        /// It takes as parameters the column of the ListView and the Sort Order
        /// </summary>
        /// <param name="pColumn">The column of the ListView</param>
        /// <param name="pOrder">The sorting order</param>
        public ListViewMetadataComparer(int pColumn, SortOrder pOrder)
        {
            m_sortColumn = pColumn;
            m_sortOrder = pOrder;
        }

        /// <summary>
        /// This function is called by the .Sort() method of the ListView class and compares two ListViewItems
        /// </summary>
        /// <param name="x">The first object to be compared</param>
        /// <param name="y">The second object to be compared</param>
        public int Compare(object x, object y)
        {
            int nCompareResult = -1;

            // Compares the cell text using the current culture, so numbers and dates sort by their
            // characters ("10" before "9"). Both rows must have a subitem at m_sortColumn, or the
            // indexer throws.
            nCompareResult = string.Compare(((ListViewItem)x).SubItems[m_sortColumn].Text, ((ListViewItem)y).SubItems[m_sortColumn].Text);

            if (m_sortOrder == SortOrder.Descending)
                nCompareResult *= -1;

            return nCompareResult;
        }
    }
}
