using System;
using System.Collections.Generic;

namespace SelviDex
{

    /// <summary>
    /// PageSetup is compared without regard to case, and the file name is compared with regard to
    /// case under the current culture.
    /// </summary>
    public class PageSetupItemComparer : IEqualityComparer<PageSetupItem>
    {

        public bool Equals(PageSetupItem x, PageSetupItem y)
        {
            return string.Compare(x.PageSetup, y.PageSetup, ignoreCase: true) == 0 &&
                    string.Compare(x.PageSetupFileName, y.PageSetupFileName) == 0;
        }

        public int GetHashCode(PageSetupItem obj)
        {
            // The hash uses culture-sensitive case, so names that differ only by case can hash
            // differently and be kept as separate items in hashed collections.
            return StringComparer.InvariantCulture.GetHashCode(obj.PageSetup + obj.PageSetupFileName);
        }
    }


    public class PageSetupItem
    {
        public string PageSetup { get; set; }
        public string PageSetupFileName { get; set; }
    }
}
