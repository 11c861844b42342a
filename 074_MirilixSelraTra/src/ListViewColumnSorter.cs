using System.Collections;
using System.Windows.Forms;
using Mirilix.Core.Utilities.Text;

namespace Mirilix.SelraTra
{
	/// <summary>
	/// Orders list view rows by the text of one column, numbers within the text by their value ("A2" before "A10").
	/// </summary>
	public class ListViewColumnSorter : IComparer
	{
		private readonly AlphanumericComparer _comparer = new AlphanumericComparer();

		public ListViewColumnSorter()
		{
			SortColumn = 0;
			Order = SortOrder.None;
		}

		/// <summary>The column whose text is compared.</summary>
		public int SortColumn { get; set; }

		/// <summary>Ascending or descending; None leaves the rows as they are.</summary>
		public SortOrder Order { get; set; }

		public int Compare(object x, object y)
		{
			if (Order == SortOrder.None)
			{
				return 0;
			}

			int result = _comparer.Compare(ColumnText(x as ListViewItem), ColumnText(y as ListViewItem));
			return Order == SortOrder.Ascending ? result : -result;
		}

		private string ColumnText(ListViewItem pItem)
		{
			if (pItem == null || SortColumn >= pItem.SubItems.Count)
			{
				return string.Empty;
			}
			return pItem.SubItems[SortColumn].Text;
		}
	}
}
