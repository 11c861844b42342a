using System.Linq;
using System.Windows.Forms;

namespace Mirilix.SelraTra
{
    /// <summary>
    /// PageRangeData holds the PageRange data from PageRangeSelection Form
    /// </summary>
    public class PageRangeData
    {
        public bool AllPagesSelected;
        /// <summary>
        /// Holds a numeric page range value, stored as int rather than the enum.
        /// </summary>
        public int PageRangeType;
        public string SelectedPages;
    }
}
