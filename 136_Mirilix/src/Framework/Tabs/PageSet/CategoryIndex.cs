using System.Collections;
using System.Windows.Forms;

namespace Mirilix.Framework.Tabs.PageSet
{
	// CategoryIndex is a list item comparer to allow a list view to be
	// manually sorted based on our custom file set order
	internal class CategoryIndex : IComparer
	{
		private int categoryIndex;

		/// <summary>
		/// The position of this entry in the custom file set order. Lower values sort first.
		/// </summary>
		public CategoryIndex(int pCategoryIndex)
		{
			this.categoryIndex = pCategoryIndex;
		}

		public int Compare(object pListViewItem0, object pListViewItem1)
		{
		    ListViewItem item0 = (ListViewItem)pListViewItem0;
		    ListViewItem item1 = (ListViewItem)pListViewItem1;

            CategoryIndex i = item0.Tag as CategoryIndex;
		    CategoryIndex j = item1.Tag as CategoryIndex;

            // Each item's Tag must hold a CategoryIndex. If either Tag is missing or of another
            // type, the two items compare as equal.
            if(i != null && j != null)
                return i.categoryIndex.CompareTo(j.categoryIndex);
		    return 0;
		}
	}
}
