using System.Windows.Forms;
using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Windows.Extensions
{
    /// <summary>
    /// List view layout calls written on the list itself.
    /// </summary>
    public static class ListViewExtensions
    {
        /// <summary>
        /// Sizes the columns so that neither the headers nor the rows are clipped.
        /// </summary>
        public static void LayoutListViewColumns(this ListView pListView)
        {
            FormsUtil.LayoutListViewColumns(pListView);
        }
    }
}
