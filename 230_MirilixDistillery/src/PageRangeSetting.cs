/*
 * Describes which pages to use, in one of three forms chosen by the constructor: a range string,
 * one page within a section, or all pages. Type says which form is in use; fields the chosen form
 * does not set stay at their defaults.
 */
using System;

namespace Mirilix.Distillery
{
   public class PageRangeSetting
   {
      private bool _absolute;
      private PageRangeSettingType _type;
      private string _rangeString;
      private PageSpecifier _page;

      // Constructor for page range object. 
      public PageRangeSetting(string ranges, bool absolute)
      {
         _type = PageRangeSettingType.Ranges;
         _rangeString = ranges;
         _absolute = absolute;
      }

      public PageRangeSetting(int page, int section, bool absolute)
      {
         _type = PageRangeSettingType.Page;
         // Only this form sets Page; the range-string form leaves it null.
         _page = new PageSpecifier (page, section);
         _absolute = absolute;
      }

      /// <summary>
      /// The all-pages form leaves the range string and Page null and UseAbsolutePageNumbers false.
      /// </summary>
      public PageRangeSetting()
      {
         _type = PageRangeSettingType.All;
      }

      public PageRangeSettingType Type { get { return _type; } }
      public bool IsAllPages { get { return _type == PageRangeSettingType.All; } }
      public string PageRangesString { get { return _rangeString; } }
      public PageSpecifier Page { get { return _page; } }
      public bool UseAbsolutePageNumbers { get { return _absolute; } }

   }

}
