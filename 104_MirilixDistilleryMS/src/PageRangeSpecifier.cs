using Mirilix.Distillery;
using DradeZa.Util;
using Mirilix.Plugin.Localization;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.DistilleryMS
{
    /// <summary>
    /// Start and End are stored without comparing them. The single-page constructor sets both to
    /// the same instance.
    /// </summary>
    public class PageRangeSpecifier
    {
        /// Page number as entered by user 
        public PageSpecifier Start;
        
        /// Page number as entered by user 
        public PageSpecifier End;

        // Constructor for a page range with a start and end
        public PageRangeSpecifier(PageSpecifier start, PageSpecifier end)
        {
            Start = start;
            End = end;
        }

        //Construct a range with just a single page 
        public PageRangeSpecifier(PageSpecifier page): this(page, page)
        { }
    }

    // This simple class represents the same information as PageRangeSpecifier, but that information
    // specifies 0-based indices into the document without regard for section numbering

    public class PageIndexRange
    {
        /// 0-based index into document of start of range
        public int From;

        /// 0-based index into document of end of range
        public int To;

        // Constructor for a page range with a start and end
        public PageIndexRange(int from, int to)
        {
            // From and To are stored as given, without comparing them.
            From = from;
            To = to;
        }
    }

    /// Queries over the document in terms of pages and sections.
    public class Pages
    {
        /// for iterating over the user-specified pages 
        private List<PageSpecifier> _pageSpecifiers;
        /// <summary>
        /// One specifier can map to several indices. Lookups go through PageSpecifier's equality
        /// and hash code.
        /// </summary>
        private Dictionary<PageSpecifier, List<int>> _pageToIndex;
        public IEnumerable<PageSpecifier> PageSpecifiers 
        { 
            get {
                // Enumerated lazily, so changing _pageSpecifiers while a caller iterates makes the
                // foreach throw.
                foreach (PageSpecifier pageSpec in _pageSpecifiers) {
                    yield return pageSpec;
                }
            }
        }

        /// <summary>
        /// Get the list of absolute page indicies that correspond with the given user-defined display (section) label and page number.  In the
        /// event of an error (i.e. a section-label/page-number that does not represent a valid page that exists in the document) null is returned.
        /// Example: 
        /// Page# 0  -> null 
        /// Page# 1  -> [0]
        /// Page# 7  -> [6] 
        /// Page# 15 -> null
        ///
        /// Example with a document that has two sections.  In this case, section 2 is A-1 - A-7, and the indicies are over the A pages.
        /// Page# 0, Section 2 -> null
        /// Page# 1, Section 2 -> [0]
        /// Page# 7, Section 2 -> [6]
        /// Page# 8, Section 2 -> null
        /// </summary>
        public List<int> GetPageIndices(int page, int section) {
            // Builds a fresh PageSpecifier, so an entry is found only through PageSpecifier's
            // equality, not by instance.
            return GetPageIndices(new PageSpecifier(page, section));
        }


        /// Get the list of indices that corresponds with a given page specifier
        /// IN: spec = the specification of the pages to query for 
        /// Returns: the list of indices that corresponds with a given page specifier, or null if the spec wasn't found 
        /// <see cref = "PageSpecifier"/>
        public List<int> GetPageIndices(PageSpecifier spec) {
            if (!_pageToIndex.ContainsKey(spec)) {
                return null;
            }
            // Returns the stored list itself, not a copy, so a caller that changes it changes the
            // map.
            return _pageToIndex[spec];
        }
    }
}
