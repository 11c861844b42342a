using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Distillery
{
   public class PageRangeSpecifier
   {
      public PageSpecifier Start;
      public PageSpecifier End;

      public PageRangeSpecifier(PageSpecifier start, PageSpecifier end)
      {
         Start = start;
         End = end;
      }

      public PageRangeSpecifier(PageSpecifier page) : this(page, page) { }

   }

   public class PageIndexRange
   {
      public int From;
      public int To;

      public PageIndexRange(int from, int to)
      {
         From = from;
         To = to;
      }

      public IEnumerable<int> PageIndices {
         get
         {
            // Both bounds are included, for example From=3, To=5 yields 3, 4 and 5; if From is
            // greater than To it yields nothing.
            for (int i = From; i <= To; i++)
            {
               yield return i;
            }
         }
      }
   }

   /// <summary>
   /// A null range list means all pages; NumRanges then reports 1.
   /// </summary>
   public class PageRanges
   {
      // Private members
      private bool _isAbsolute;
      private List<PageRangeSpecifier> _ranges;

      // Constructor
      public PageRanges(List<PageRangeSpecifier> ranges = null, bool absolute = false)
      {
         _isAbsolute = absolute;
         _ranges = ranges;
      }

      public PageRanges(PageRangeSpecifier range, bool absolute = false) : this(new List<PageRangeSpecifier>() { range }, absolute) {}

      public PageRanges(PageSpecifier page)
      {
         _isAbsolute = false;
         _ranges = new List<PageRangeSpecifier>() { new PageRangeSpecifier(page, page) };
      }

      public bool IsAbsolute { get { return _isAbsolute; } }
      public List<PageRangeSpecifier> Ranges { get { return _ranges; } }

      // Accessors
      public int NumRanges {
         get { return IsAllPages ? 1 : Ranges.Count; }
      }

      public bool IsAllPages {
         get { return _ranges == null; }
      }

   }

   public class Pages
   {
      // Private members
      private List<PageIndexRange> _indices;
      private List<PageSpecifier> _pageSpecifiers; // A page index to page specifier lookup
      private Dictionary<PageSpecifier, List<int>> _pageToIndex; // A page specifier to page index lookup
      private bool _isAllPages;

      public Pages(Word.DocSectionTable sections, PageRanges ranges)
      {
         _isAllPages = ranges.IsAllPages;

         if (_isAllPages)
         {
            // Being all pages is equivalent to requesting a single range that spans from the first to last pages.
            ranges = new PageRanges(new PageRangeSpecifier(sections.FirstPage, sections.LastPage));
         }

         Initialize(sections, ranges);
      }

      private void Initialize(Word.DocSectionTable sections, PageRanges ranges)
      {
         // Remap the range of defined by two pages into a range in terms of global page indices.
         _indices = ranges.Ranges.Select(range =>
         {
            PageIndexRange idx = sections.GetPageIndexRange(range.Start, range.End, ranges.IsAbsolute);
            if (idx == null)
            {
               // Any range that the section table cannot map fails the whole request with
               // InvalidPageRanges.
               throw new DistilleryException(DistilleryResult.InvalidPageRanges);
            }
            return idx;
         }).ToList();

         int countPages = 0;
         _pageSpecifiers = new List<PageSpecifier>();
         _pageToIndex = new Dictionary<PageSpecifier, List<int>>();

         // Fill in our lookup table: from pages in terms of section/page to pages in terms of index
         // Fill in our lookup table: from pages in terms of index to pages in terms of section/page
         foreach (PageIndexRange range in _indices)
         {
            foreach (var i in range.PageIndices)
            {
               //Get doc section and page number global page number limits...
               PageSpecifier spec = sections.GetPageSpecifierFromPageIndex(i);
               if (spec != null)
               {
                  _pageSpecifiers.Add(spec);
                  // The same page can be requested more than once, so each specifier maps to a
                  // list of output positions.
                  if (_pageToIndex.ContainsKey(spec))
                  {
                     _pageToIndex[spec].Add(countPages);
                  }
                  else
                  {
                     _pageToIndex[spec] = new List<int>() { countPages };
                  }
               }
               // The output position advances even when a specifier is null, so positions stay
               // aligned with the global indices that were requested.
               countPages += 1;
            }
         }

      }

      public bool IsAllPages { get { return _isAllPages; } }

      // An enumerable collection of page indices
      public IEnumerable<PageIndexRange> PageRangeIndices
      {
         get
         {
            foreach (PageIndexRange idx in _indices)
            {
               yield return idx;
            }
         }
      }

      // An enumerable collection of page specifiers
      public IEnumerable<PageSpecifier> PageSpecifiers
      {
         get
         {
            foreach (PageSpecifier spec in _pageSpecifiers)
            {
               yield return spec;
            }
         }
      }

      // Get the set of page indices that have the given (absolute) page specifiers
      public List<int> GetPageIndices(int page, int section)
      {
         return GetPageIndices(new PageSpecifier(page, section));
      }

      // Get the set of page indices that have the given (absolute) page specifiers
      public List<int> GetPageIndices(PageSpecifier spec)
      {
         if (_pageToIndex.ContainsKey(spec))
         {
            return _pageToIndex[spec];
         }
         // Returns null rather than an empty list for pages that were not selected.
         return null;
      }
   }

}
