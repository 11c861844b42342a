/*
 * Turns a dayNames locale element into flat dictionary entries keyed by weekday position. Up to
 * seven day children are read in document order, and the abbr property chooses whether the
 * full-name or the short-name key array is used. AddToLocaleDict writes one entry per day into the
 * dictionary the caller passes in.
 */
using System.Collections.Generic;
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.PictureClause;

namespace Mirilix.XFA.DOMLocaleSet
{
    [DOMXFAName("dayNames")]
    class DayNames : LocaleSetElement
    {
        public DayNames(LocaleSetElement parent) : base(parent) { }
        public DayNames() : this(null) { }

        /// <summary>
        /// Marked as the abbr XML property; AddToLocaleDict compares it with Abbr.Zero to pick the
        /// key array.
        /// </summary>
        [XFAXMLProperty("abbr")]
        Abbr abbr;
        public Abbr Abbr { get { return abbr; } }
        [XFAXMLChild("day")]
        Children<Day> days = new Children<Day>();
        /// <summary>
        /// Builds a new list on every read, so adding to or removing from the result leaves the day
        /// children unchanged.
        /// </summary>
        public IReadOnlyList<Day> Days
        {
            get
            {
                List<Day> days_list = new List<Day>();
                foreach(var day in days)
                {
                    days_list.Add(day);
                }

                return days_list;
            }
        }

        /// <summary>
        /// Index x holds the key for the x-th day child, so a name's position in the document, not
        /// its text, decides which weekday key it gets.
        /// </summary>
        string[] _dayKeys_full = { LocaleInfo.KEY_DAY1_FULL,
                                    LocaleInfo.KEY_DAY2_FULL,
                                    LocaleInfo.KEY_DAY3_FULL,
                                    LocaleInfo.KEY_DAY4_FULL,
                                    LocaleInfo.KEY_DAY5_FULL,
                                    LocaleInfo.KEY_DAY6_FULL,
                                    LocaleInfo.KEY_DAY7_FULL
                                    };

        string[] _dayKeys_short = { LocaleInfo.KEY_DAY1_SHORT,
                                    LocaleInfo.KEY_DAY2_SHORT,
                                    LocaleInfo.KEY_DAY3_SHORT,
                                    LocaleInfo.KEY_DAY4_SHORT,
                                    LocaleInfo.KEY_DAY5_SHORT,
                                    LocaleInfo.KEY_DAY6_SHORT,
                                    LocaleInfo.KEY_DAY7_SHORT
                                    };

        public override void AddToLocaleDict(Dictionary<string, string> pLocaleDict)
        {
            // Clamped to the seven keys in each array: with nine day children only the first seven
            // are written.
            int count = days.Count;
            if (count > 7)
                count = 7;

            // Dictionary.Add throws ArgumentException if a key is already present, so this must
            // run once per dictionary.
            for(int x = 0; x < count; x++)
            {
                // Any Abbr other than Zero selects the short keys.
                if (this.Abbr == Abbr.Zero)
                {
                    pLocaleDict.Add(_dayKeys_full[x], (string)days[x].Content);
                }
                else
                {
                    pLocaleDict.Add(_dayKeys_short[x], (string)days[x].Content);
                }
            }
        }
    }
}
