/*
 * List row for one page, showing its index and a size text made by dividing Width and Height by
 * 72; for example, 612 by 792 gives "8.50x11.00".
 */
using System.Windows.Forms;

namespace DradeZa.Tools.ParsePDF
{
    internal class ListViewPage : ListViewItem
    {
        private int pageIndex;
        private Page page;

        public ListViewPage(int pIndex, Page pPage)
        {
            pageIndex = pIndex;
            page = pPage;
            Text = pIndex.ToString();
            SubItems.Add((page.Width / 72f).ToString("0.00") + "x" + (page.Height / 72f).ToString("0.00"));
        }

        public Page Page
        {
            get { return page; }
        }
    }
}
