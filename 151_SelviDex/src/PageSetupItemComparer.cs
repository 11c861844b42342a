/*
 * Compares page setup entries by setup name, ignoring case, and by file name with case, both under
 * the current culture, so hashed collections treat "A4" and "a4" from the same file as one entry
 * while "Setup.xml" and "setup.xml" stay distinct.
 */
using System;
using System.Collections.Generic;

namespace SelviDex
{

    public class PageSetupItemComparer : IEqualityComparer<PageSetupItem>
    {

        public bool Equals(PageSetupItem x, PageSetupItem y)
        {
            return string.Compare(x.PageSetup, y.PageSetup, ignoreCase: true) == 0 &&
                    string.Compare(x.PageSetupFileName, y.PageSetupFileName) == 0;
        }

        public int GetHashCode(PageSetupItem obj)
        {
            // The hash uses the same comparisons as Equals, so items that Equals reports equal
            // hash alike in hashed collections.
            int pageSetupHash = obj.PageSetup == null ? 0 : StringComparer.CurrentCultureIgnoreCase.GetHashCode(obj.PageSetup);
            int fileNameHash = obj.PageSetupFileName == null ? 0 : StringComparer.CurrentCulture.GetHashCode(obj.PageSetupFileName);
            // Multiplying the first hash by 31 before the XOR keeps swapped values from cancelling
            // out, and unchecked lets the product wrap instead of throwing when overflow checking
            // is on.
            return unchecked((pageSetupHash * 31) ^ fileNameHash);
        }
    }


    public class PageSetupItem
    {
        public string PageSetup { get; set; }
        public string PageSetupFileName { get; set; }
    }
}
