/*
 * Holds a page selection in one of three forms: a range string, a single page in a section, or all
 * pages. The chosen form is recorded in Type. PageRanges keeps a list of range specifiers together
 * with the absolute-numbering flag.
 */
using Mirilix.Distillery;
using Mirilix.Plugin.Localization;
using System;
using System.Collections.Generic;

namespace Mirilix.DistilleryMS 
{
    public class PageRangeSetting
    {
        private bool _absolute;
        private PageRangeSettingType _type;
        private string _rangeString;

        public PageSpecifier PageSpecifier { get; set; }

        /// <summary>
        /// Only this constructor sets PageRangesString; the others leave it null.
        /// </summary>
        public PageRangeSetting(string ranges, bool absolute)
        {
            _type = PageRangeSettingType.Ranges;
            _rangeString = ranges;
            _absolute = absolute;
        }

        /// <summary>
        /// Only this constructor fills PageSpecifier; otherwise it stays null unless set through
        /// the public setter.
        /// </summary>
        public PageRangeSetting(int page, int section, bool absolute)
        {
            _type = PageRangeSettingType.Page;
            this.PageSpecifier = new PageSpecifier(page, section);
            _absolute = absolute;
        }

        /// <summary>
        /// The All form leaves absolute numbering false.
        /// </summary>
        public PageRangeSetting()
        {
            _type = PageRangeSettingType.All;
        }

        public PageRangeSettingType Type
        {
            get
            {
                return _type;
            }
        }

        public string PageRangesString
        {
            get
            {
                return _rangeString;
            }
        }

        public bool UseAbsolutePageNumbers
        {
            get
            {   
                return _absolute;
            }
        }
    }

    public class PageRanges
    {
        private bool _isAbsolute;
        private List<PageRangeSpecifier> _ranges;

        /// <summary>
        /// With both defaults, the range list is null and numbering is relative.
        /// </summary>
        public PageRanges(List<PageRangeSpecifier> ranges = null, bool absolute = false)
        {
            _isAbsolute = absolute;
            _ranges = ranges;
        }
    }
}
