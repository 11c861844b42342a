/*
 * Turns a monthNames locale element into up to twelve flat dictionary entries keyed by month
 * position. The abbr property decides whether the full-name or the short-name key array is used
 * for every month written. Months returns a fresh list copy of the children in document order.
 */
using System.Collections.Generic;
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.PictureClause;

namespace Mirilix.XFA.DOMLocaleSet
{
    [DOMXFAName("monthNames")]
    class MonthNames : LocaleSetElement
    {
        public MonthNames(LocaleSetElement parent) : base(parent) { }
        public MonthNames() : this(null) { }

        /// <summary>
        /// Compared with Abbr.Zero in AddToLocaleDict to pick between the two key arrays.
        /// </summary>
        [XFAXMLProperty("abbr")]
        Abbr abbr;
        public Abbr Abbr { get { return abbr; } }
        [XFAXMLChild("month")]
        Children<Month> months = new Children<Month>();
        /// <summary>
        /// A new list on each read, so changing the list does not change the month children.
        /// </summary>
        public IReadOnlyList<Month> Months
        {
            get
            {
                List<Month> month_list = new List<Month>();
                foreach(var month in months)
                {
                    month_list.Add(month);
                }

                return month_list;
            }
        }

        /// <summary>
        /// Index x is the key for the x-th month child. For example, the third month child always
        /// lands under the MONTH3 key, whatever its text.
        /// </summary>
        string[] _monthKeys_full = { LocaleInfo.KEY_MONTH1_FULL,
                                     LocaleInfo.KEY_MONTH2_FULL,
                                     LocaleInfo.KEY_MONTH3_FULL,
                                     LocaleInfo.KEY_MONTH4_FULL,
                                     LocaleInfo.KEY_MONTH5_FULL,
                                     LocaleInfo.KEY_MONTH6_FULL,
                                     LocaleInfo.KEY_MONTH7_FULL,
                                     LocaleInfo.KEY_MONTH8_FULL,
                                     LocaleInfo.KEY_MONTH9_FULL,
                                     LocaleInfo.KEY_MONTH10_FULL,
                                     LocaleInfo.KEY_MONTH11_FULL,
                                     LocaleInfo.KEY_MONTH12_FULL
                                    };

        string[] _monthKeys_short =  { LocaleInfo.KEY_MONTH1_SHORT,
                                       LocaleInfo.KEY_MONTH2_SHORT,
                                       LocaleInfo.KEY_MONTH3_SHORT,
                                       LocaleInfo.KEY_MONTH4_SHORT,
                                       LocaleInfo.KEY_MONTH5_SHORT,
                                       LocaleInfo.KEY_MONTH6_SHORT,
                                       LocaleInfo.KEY_MONTH7_SHORT,
                                       LocaleInfo.KEY_MONTH8_SHORT,
                                       LocaleInfo.KEY_MONTH9_SHORT,
                                       LocaleInfo.KEY_MONTH10_SHORT,
                                       LocaleInfo.KEY_MONTH11_SHORT,
                                       LocaleInfo.KEY_MONTH12_SHORT,
                                    };

        public override void AddToLocaleDict(Dictionary<string, string> pLocaleDict)
        {
            int count = months.Count;

            // Clamped to the twelve keys per array. With five month children and Abbr Zero, only
            // the MONTH1_FULL through MONTH5_FULL keys are written, and MONTH6 through MONTH12
            // stay absent.
            if (count > 12)
                count = 12;

            // Each pass calls Dictionary.Add, which throws ArgumentException on a key already
            // present, so a second call with the same dictionary fails on the first month.
            for (int x = 0; x < count; x++)
            {
                // Any Abbr value other than Zero writes the short keys.
                if (this.Abbr == Abbr.Zero)
                {
                    pLocaleDict.Add(_monthKeys_full[x], (string)months[x].Content);
                }
                else
                {
                    pLocaleDict.Add(_monthKeys_short[x], (string)months[x].Content);
                }
            }
        }
    }
}
