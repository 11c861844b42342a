/*
 * Holds the currencySymbol children of a locale and maps up to three of them into the locale
 * dictionary, choosing each key from the child's parsed name and storing its content.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.PictureClause;

namespace Mirilix.Core.XFA.DOMLocaleSet
{
    internal class CurrencySymbols : LocaleSetElement
    {
        public override string className => "currencySymbols";
        protected override XFAList _xfaList => nodes;

        #region Constructors.
        public CurrencySymbols(XElement pElem) : base(pElem) { }
        #endregion Constructors.

        #region Children Properties, Flags, and Types
        /// <summary>
        /// Only currencySymbol elements are built as children when the tree loads; BuildXChildren
        /// skips any other child name.
        /// </summary>
        private static IReadOnlyDictionary<string, Type> _childPropertyClassKeys = new Dictionary<string, Type>
        {
            { "currencySymbol", typeof(CurrencySymbol) },
        };
        public override IReadOnlyDictionary<string, Type> ChildPropertyClassTypes { get { return _childPropertyClassKeys; } }
        #endregion Children Properties, Flags, and Types

        #region Properties.
        public IReadOnlyList<CurrencySymbol> CurrencySymbolsAll { get { return GetNodes("currencySymbol").Cast<CurrencySymbol>().ToList(); } }
        #endregion Properties.

        #region Key Lookups for XFA Edit.
        public override void AddToLocaleDict(Dictionary<string, string> pLocaleDict)
        {
            var currencySymbols = this.CurrencySymbolsAll;
            int range = currencySymbols.Count;
            // With five children, range becomes 3 and only the first three are read, in document
            // order.
            if (range > 3)
            {
                // expect only three unique keys
                range = 3;
            }
            for (int i = 0; i < range; ++i)
            {
                // Dictionary.Add throws when a key is already present, so two children that map to
                // the same key, such as two symbol entries, end the call with an
                // ArgumentException.
                if (currencySymbols[i].CurrencySymbolName == CurrencySymbolName.symbol)
                {
                    pLocaleDict.Add(LocaleInfo.KEY_CURRENCY_SYMBOL, currencySymbols[i].Content);
                }
                else if(currencySymbols[i].CurrencySymbolName == CurrencySymbolName.isoname)
                {
                    pLocaleDict.Add(LocaleInfo.KEY_CURRENCY_ISONAME, currencySymbols[i].Content);
                }
                else
                {
                    // Every name other than symbol or isoname lands here, including _decimal and
                    // the value left when the name attribute was missing or failed to parse.
                    pLocaleDict.Add(LocaleInfo.KEY_CURRENCY_DECIMAL, currencySymbols[i].Content);
                }
            }
        }
        #endregion Key Lookups for XFA Edit.
    }
}
