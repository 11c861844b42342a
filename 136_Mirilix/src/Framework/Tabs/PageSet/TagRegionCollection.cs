using System.Collections.Generic;
using DradeZa.Tags;

namespace Mirilix.Windows.Tabs.PageSet
{
    /////////////////////////////////////////////////////////////////////////////////////
    // The regions of the pages that tags are read from, kept by tag key
    ////////////////////////////////////////////////////////////////////////////////////
    public class TagRegionCollection : Dictionary<string, List<TagRegion>>
    {
        ////////////////////////////////////////////////////////////////////////////////
        // Returns the regions kept for the key
        // Args:
        //   key              - The tag key
        //   createIfMissing  - true keeps a new, empty list for a key that has none, so
        //                      regions added to the returned list stay with the key;
        //                      false returns an empty list that is not kept.
        ////////////////////////////////////////////////////////////////////////////////
        public List<TagRegion> GetRegionsByKey(string key, bool createIfMissing)
        {
            List<TagRegion> regions;
            if (TryGetValue(key, out regions))
                return regions;
            regions = new List<TagRegion>();
            if (createIfMissing)
                this[key] = regions;
            return regions;
        }
    }
}
