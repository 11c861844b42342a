/*
 * Holds page numbers keyed by layout, with keys matched through LayoutKeyComparer instead of
 * default equality.
 */
using System.Collections.Generic;

namespace Mirilix.Windows.Utilities.Plugin
{
    public class BatchPageMapping
    {
        public Dictionary<LayoutKey, int> LayoutToPage { get; set; }

        public BatchPageMapping()
        {
            LayoutToPage = new Dictionary<LayoutKey, int>(new LayoutKeyComparer());
        }
    }
}
