/*
 * Holds the locale children of a localeSet element and can flatten them into nested string lookup
 * tables. Through ChildrenClassTypes, child elements named "locale" are created as Locale objects.
 * Flatten walks Locales, turns each Locale into one string-to-string dictionary through
 * FlattenLocale, and stores that dictionary under the locale's name in LocaleHashMap.
 * LocaleHashMap is null until Flatten has run, and each call to Flatten replaces it with a new
 * table.
 */
using Mirilix.Core.XFA.DOMLocaleSet;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMRoots
{
    internal class LocaleSet : LocaleSetElement
    {
        /// <summary>
        /// This field is filled only by Flatten, and its outer key is the locale's name.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> localeHashMap;

        private static IReadOnlyDictionary<string, Type> _childrenClassKeys =
            new Dictionary<string, Type>() { { "locale", typeof(Locale) } };

        public override string className
        {
            get
            {
                return "localeSet";
            }
        }

        protected override XFAList _xfaList
        {
            get
            {
                return nodes;
            }
        }

        public LocaleSet(XElement pElem) : base(pElem)
        {
        }

        public override IReadOnlyDictionary<string, Type> ChildrenClassTypes
        {
            get
            {
                return _childrenClassKeys;
            }
        }

        /// <summary>
        /// A new list is built on every access by casting the nodes named "locale". The cast throws
        /// InvalidCastException if any of those nodes is not a Locale.
        /// </summary>
        public IReadOnlyList<Locale> Locales
        {
            get
            {
                return GetNodes( "locale" ).Cast<Locale>().ToList();
            }
        }

        public Dictionary<string, Dictionary<string, string>> LocaleHashMap
        {
            get { return localeHashMap; }
        }

        /// <summary>
        /// Each section that is present adds its entries to one shared dictionary, in this fixed
        /// order, and sections that are null are skipped. A Locale with no sections therefore gives
        /// an empty dictionary.
        /// </summary>
        private Dictionary<string, string> FlattenLocale(Locale pLocal)
        {
            Dictionary<string, string> lang = new Dictionary<string, string>();

            if (pLocal.CalendarSymbols != null)
            {
                pLocal.CalendarSymbols.AddToLocaleDict(lang);
            }
            if (pLocal.CurrencySymbols != null)
            {
                pLocal.CurrencySymbols.AddToLocaleDict(lang);
            }
            if (pLocal.DatePatterns != null)
            {
                pLocal.DatePatterns.AddToLocaleDict(lang);
            }
            if (pLocal.NumberPatterns != null)
            {
                pLocal.NumberPatterns.AddToLocaleDict(lang);
            }
            if (pLocal.NumberSymbols != null)
            {
                pLocal.NumberSymbols.AddToLocaleDict(lang);
            }
            if (pLocal.TimePatterns != null)
            {
                pLocal.TimePatterns.AddToLocaleDict(lang);
            }

            return lang;
        }

        public void Flatten()
        {
            // The new table is assigned before the loop starts, so if Add throws partway through,
            // LocaleHashMap keeps the locales added up to that point.
            localeHashMap = new Dictionary<string, Dictionary<string, string>>();

            foreach (Locale lang in Locales)
            {
                Dictionary<string, string> langHashSet = FlattenLocale(lang);
                // Dictionary.Add throws ArgumentException when two locales share a name, and
                // ArgumentNullException when a name is null.
                localeHashMap.Add(lang.name, langHashSet);
            }
        }

    }
}
