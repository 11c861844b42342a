/*
 * Flattens up to five numberSymbol children into the decimal, grouping, minus, percent and zero
 * symbol keys. Each child's NumberSymbolName, not its position, chooses the key. The indexed
 * properties give direct access to the first five children and return null for missing positions.
 */
using System;
using System.Collections.Generic;
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.PictureClause;

namespace Mirilix.XFA.DOMLocaleSet
{
    [DOMXFAName("numberSymbols")]
    class NumberSymbols : LocaleSetElement
    {
        public NumberSymbols(LocaleSetElement parent) : base(parent) { }
        public NumberSymbols() : this(null) { }

        [XFAXMLChild("numberSymbol")]
        Children<NumberSymbol> numberSymbols = new Children<NumberSymbol>();
        /// <summary>
        /// Builds a new list copy of the children on each read.
        /// </summary>
        public IReadOnlyList<NumberSymbol> NumberSymbolsAll
        {
            get
            {
                List<NumberSymbol> ns_list = new List<NumberSymbol>();
                foreach(var ns in numberSymbols)
                {
                    ns_list.Add(ns);
                }

                return ns_list;
            }
        }

        /// <summary>
        /// Returns null if there are no children. The following properties do the same at positions
        /// one to four; for example, with three children, NumberSymbol3 and NumberSymbol4 return
        /// null.
        /// </summary>
        public NumberSymbol NumberSymbol0
        {
            get
            {
                if (numberSymbols == null)
                    return null;
                else
                    return numberSymbols.Count >= 1 ? numberSymbols[0] : null;
            }
        }
        public NumberSymbol NumberSymbol1
        {
            get
            {
                if (numberSymbols == null)
                    return null;
                else
                    return numberSymbols.Count >= 2 ? numberSymbols[1] : null;
            }
        }
        public NumberSymbol NumberSymbol2
        {
            get
            {
                if (numberSymbols == null)
                    return null;
                else
                    return numberSymbols.Count >= 3 ? numberSymbols[2] : null;
            }
        }
        public NumberSymbol NumberSymbol3
        {
            get
            {
                if (numberSymbols == null)
                    return null;
                else
                    return numberSymbols.Count >= 4 ? numberSymbols[3] : null;
            }
        }
        public NumberSymbol NumberSymbol4
        {
            get
            {
                if (numberSymbols == null)
                    return null;
                else
                    return numberSymbols.Count >= 5 ? numberSymbols[4] : null;
            }
        }

        public override void AddToLocaleDict(Dictionary<string, string> pLocaleDict)
        {
            int count = numberSymbols.Count;

            // Only the first five children are examined, matching the five distinct symbol keys.
            if (count > 5)
                count = 5;

            // Because each Add throws ArgumentException on an existing key, two children with the
            // same symbol name make this method throw at the second one.
            for (int x = 0; x < count; x++)
            {
                // The branches test Decimal, Grouping, Minus and Percent in turn.
                if (numberSymbols[x].NumberSymbolName == NumberSymbolName.Decimal)
                {
                    pLocaleDict.Add(LocaleInfo.KEY_NUM_SYMBOL_DECIMAL, (string)numberSymbols[x].Content);
                }
                else if (numberSymbols[x].NumberSymbolName == NumberSymbolName.Grouping)
                {
                    pLocaleDict.Add(LocaleInfo.KEY_NUM_SYMBOL_GROUPING, (string)numberSymbols[x].Content);
                }
                else if (numberSymbols[x].NumberSymbolName == NumberSymbolName.Minus)
                {
                    pLocaleDict.Add(LocaleInfo.KEY_NUM_SYMBOL_MINUS, (string)numberSymbols[x].Content);
                }
                else if (numberSymbols[x].NumberSymbolName == NumberSymbolName.Percent)
                {
                    pLocaleDict.Add(LocaleInfo.KEY_NUM_SYMBOL_PERCENT, (string)numberSymbols[x].Content);
                }
                else //zero
                {
                    // Any name not matched above lands here, so an unrecognised name is stored as
                    // the zero symbol.
                    pLocaleDict.Add(LocaleInfo.KEY_NUM_SYMBOL_ZERO, (string)numberSymbols[x].Content);
                }
            }
        }
    }
}
