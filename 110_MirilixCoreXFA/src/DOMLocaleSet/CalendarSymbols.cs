/*
 * Wraps a calendarSymbols locale element. Its dayNames, eraNames, meridiemNames and monthNames
 * children are built from the type map while the tree loads. Later it copies their strings into a
 * shared locale dictionary by calling each child's own AddToLocaleDict, in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Mirilix.Core.XFA.DOMRoots;

namespace Mirilix.Core.XFA.DOMLocaleSet
{
    internal class CalendarSymbols : LocaleSetElement
    {
        public override string className => "calendarSymbols";
        protected override XFAList _xfaList => nodes;

        #region Constructors.
        public CalendarSymbols(XElement pElem) : base(pElem) { }
        #endregion Constructors.

        #region Children Properties, Flags, and Types
        /// <summary>
        /// BuildXChildren looks up each child element's local name here and creates the mapped type
        /// with Activator.CreateInstance(type, element), so every listed type needs a constructor
        /// taking an XElement; unlisted names are skipped.
        /// </summary>
        private static IReadOnlyDictionary<string, Type> _childPropertyClassKeys = new Dictionary<string, Type>
        {
            { "dayNames", typeof(DayNames) },
            { "eraNames", typeof(EraNames) },
            { "meridiemNames", typeof(MeridiemNames) },
            { "monthNames", typeof(MonthNames) }
        };
        public override IReadOnlyDictionary<string, Type> ChildPropertyClassTypes { get { return _childPropertyClassKeys; } }
        #endregion Children Properties, Flags, and Types

        #region Properties.
        /// <summary>
        /// Always reports "gregorian", whatever the element's own name attribute holds.
        /// </summary>
        public override string name
        {
            get { return "gregorian"; }
        }
        /// <summary>
        /// Each access calls GetNodes again and builds a new list, so AddToLocaleDict rebuilds
        /// these collections several times per call.
        /// </summary>
        public IReadOnlyList<DayNames> DayNamesAll { get { return GetNodes("dayNames").Cast<DayNames>().ToList(); } }
        public IReadOnlyList<MonthNames> MonthNamesAll { get { return GetNodes("monthNames").Cast<MonthNames>().ToList(); } }
        public EraNames EraNames { get { return GetNode("eraNames") as EraNames; } }
        public MeridiemNames MeridiemNames { get { return GetNode("meridiemNames") as MeridiemNames; } }
        #endregion Properties.

        #region Key Lookups for XFA Edit.
        public override void AddToLocaleDict(Dictionary<string, string> pLocaleDict)
        {
            #region Day Names
            // At most the first two dayNames children contribute; a third or later one is ignored,
            // and none at all adds nothing.
            if (DayNamesAll.Count > 0)
            {
                DayNamesAll[0].AddToLocaleDict(pLocaleDict);
                if (DayNamesAll.Count > 1)
                {
                    DayNamesAll[1].AddToLocaleDict(pLocaleDict);
                }
            }
            #endregion Day Names

            #region Era Names
            if (this.EraNames != null)
            {
                this.EraNames.AddToLocaleDict(pLocaleDict);
            }
            #endregion Era Names

            #region Meridiem Names
            if (this.MeridiemNames != null)
            {
                this.MeridiemNames.AddToLocaleDict(pLocaleDict);
            }
            #endregion Meridiem Names

            #region Month Names
            // Same rule as for day names: one or two monthNames entries are used, and extras are
            // dropped.
            if (this.MonthNamesAll.Count > 0)
            {
                MonthNamesAll[0].AddToLocaleDict(pLocaleDict);
                if (MonthNamesAll.Count > 1)
                {
                    MonthNamesAll[1].AddToLocaleDict(pLocaleDict);
                }
            }

            #endregion Month Names
        }
        #endregion Key Lookups for XFA Edit.
    }

}
