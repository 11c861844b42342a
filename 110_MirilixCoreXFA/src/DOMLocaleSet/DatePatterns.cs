/*
 * Holds the datePattern children of a locale and copies up to four pattern strings into the locale
 * dictionary, keyed by each child's short, med, long or full format.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.PictureClause;

namespace Mirilix.Core.XFA.DOMLocaleSet
{
    internal class DatePatterns : LocaleSetElement
    {
        public override string className => "datePatterns";
        protected override XFAList _xfaList => nodes;

        #region Constructors.
        public DatePatterns(XElement pElem) : base(pElem) { }
        #endregion Constructors.

        #region Children Properties, Flags, and Types
        /// <summary>
        /// Only datePattern children are built from the XML; BuildXChildren skips any other element
        /// name.
        /// </summary>
        private static IReadOnlyDictionary<string, Type> _childPropertyClassKeys = new Dictionary<string, Type>
        {
            { "datePattern", typeof(DatePattern) }
        };
        public override IReadOnlyDictionary<string, Type> ChildPropertyClassTypes { get { return _childPropertyClassKeys; } }
        #endregion Children Properties, Flags, and Types

        #region Properties.
        public IReadOnlyList<DatePattern> DatePatternsAll { get { return GetNodes("datePattern").Cast<DatePattern>().ToList(); } }
        #endregion Properties.

        #region Key Lookups for XFA Edit
        public override void AddToLocaleDict(Dictionary<string, string> pLocaleDict)
        {
            var datepatterns = this.DatePatternsAll;
            int range = datepatterns.Count;
            // Six patterns give a range of 4, so the fifth and sixth are never read.
            if (range > 4)
            {
                // expect only four unique keys
                range = 4;
            }
            for (int i = 0; i < range; ++i)
            {
                // Dictionary.Add throws when a key repeats, so two patterns with the same format,
                // for example two short ones, raise an ArgumentException.
                if (datepatterns[i].NameFormat == NameFormat.Short)
                {
                    pLocaleDict.Add(LocaleInfo.KEY_DATEPATTERN_SHORT, datepatterns[i].Content);
                } else if (datepatterns[i].NameFormat == NameFormat.Med) {
                    pLocaleDict.Add(Mirilix.Core.XFA.PictureClause.LocaleInfo.KEY_DATEPATTERN_MED, datepatterns[i].Content);
                } else if (datepatterns[i].NameFormat == NameFormat.Long)
                {
                    pLocaleDict.Add(LocaleInfo.KEY_DATEPATTERN_LONG, datepatterns[i].Content);
                }
                else
                {
                    // Reached for Full and for whatever NameFormat a pattern kept when its name
                    // attribute was absent or not one of the four known values.
                    pLocaleDict.Add(LocaleInfo.KEY_DATEPATTERN_FULL, datepatterns[i].Content);
                }
            }
        }
        #endregion Key Lookups for XFA Edit
    }

}
