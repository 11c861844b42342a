/*
 * Holds the root localeSet node and builds a per-locale lookup table from it. Flatten walks every
 * locale under the root, and FlattenLocale runs six sections' AddToLocaleDict into one dictionary
 * per locale. The result is stored in localeHashMap, keyed by each locale's Name. LocaleHashMap
 * stays null until Flatten has run, and each Flatten call replaces it.
 */
using System.Collections.Generic;
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.DOMLocaleSet;
using Mirilix.XFA.PictureClause;
using Mirilix.XFA.SOM;

namespace Mirilix.XFA.DOMRoots
{
    class LocaleSetDOM : DOM
    {
        public LocaleSetDOM() { }
        [XFAXMLElement("localeSet")]
        LocaleSetElement rootLocaleSetNode;
        public LocaleSetElement RootLocaleSetNode { get { return rootLocaleSetNode; } set { rootLocaleSetNode = value; } }

        protected override DOMElement RootDOMElement
        {
            get
            {
                return RootLocaleSetNode;
            }
        }

        protected override SOMExpression RootSOMAddress
        {
            get
            {
                return SOMExpression.LocaleSetRootNodeName;
            }
        }

        /// <summary>
        /// Maps a locale name to that locale's flat key-to-text dictionary; null before the first
        /// Flatten call.
        /// </summary>
        Dictionary<string, Dictionary<string, string>> localeHashMap;

        public Dictionary<string, Dictionary<string, string>> LocaleHashMap { get { return localeHashMap; } }

        /// <summary>
        /// All sections write into one shared dictionary in a fixed order: calendar symbols,
        /// currency symbols, date patterns, number patterns, number symbols, then time patterns. A
        /// key written by two sections makes the later Add throw ArgumentException.
        /// </summary>
        private Dictionary<string, string> FlattenLocale(Locale pLocal)
        {
            Dictionary<string, string> locKeys = new Dictionary<string, string>();
            if (pLocal.CalendarSymbols != null)
            {
                pLocal.CalendarSymbols.AddToLocaleDict(locKeys);
            }
            if (pLocal.CurrencySymbols != null)
            {
                pLocal.CurrencySymbols.AddToLocaleDict(locKeys);
            }
            if (pLocal.DatePatterns != null)
            {
                pLocal.DatePatterns.AddToLocaleDict(locKeys);
            }
            if (pLocal.NumberPatterns != null)
            {
                pLocal.NumberPatterns.AddToLocaleDict(locKeys);
            }
            if (pLocal.NumberSymbols != null)
            {
                pLocal.NumberSymbols.AddToLocaleDict(locKeys);
            }
            if (pLocal.TimePatterns != null)
            {
                pLocal.TimePatterns.AddToLocaleDict(locKeys);
            }

            return locKeys;
        }

        /// <summary>
        /// Requires RootLocaleSetNode to be set; a null root throws NullReferenceException at the
        /// loop.
        /// </summary>
        public void Flatten()
        {
            // A new map on every call, so entries from an earlier Flatten do not carry over.
            localeHashMap = new Dictionary<string, Dictionary<string, string>>();
            foreach(var locale in this.rootLocaleSetNode.Locales)
            {
                var locKeys = FlattenLocale(locale);

                // Two locales with the same Name, including two that both fall back to "isoname",
                // make this Add throw ArgumentException and leave the map partly filled.
                localeHashMap.Add((string)locale.Name, locKeys);
            }
        }
    }
}
