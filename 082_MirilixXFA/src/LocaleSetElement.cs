/*
 * Models the localeSet part of an XFA document as a family of element classes that share a
 * parent-linked base, character content and a virtual hook that fills a string-keyed locale
 * dictionary. The grouping classes CalendarSymbols, CurrencySymbols and DatePatterns override the
 * hook. They read a bounded number of their children by position, then either delegate to those
 * children or add each child's text under a key chosen from the child's name attribute. Leaf
 * classes such as CurrencySymbol and DatePattern only expose that name attribute and inherit the
 * text. Entries go in through Dictionary.Add, so the same key arriving twice in one dictionary
 * throws an ArgumentException.
 */
using System.Collections.Generic;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.DOMRoots;

namespace Mirilix.XFA
{
    namespace DOMLocaleSet
    {
        /// <summary>
        /// Base for every element class here; subclasses pass their parent up through the
        /// one-argument constructor, and the parameterless constructor yields an element whose
        /// parent is null.
        /// </summary>
        [Common.DOMXFAName("localeSet")]
        internal class LocaleSetElement : DOMElement
        {
            /// <summary>
            /// Holds the element's character data; the grouping classes read a child's text through
            /// the Content getter when they add it to the dictionary.
            /// </summary>
            [DOMAbstractFactory.XFAXMLPCData]
            protected Common.CData content;

            public LocaleSetElement() : this(null) { }
            /// <summary>
            /// Initialised at declaration, so this list exists whichever constructor runs.
            /// </summary>
            [DOMAbstractFactory.XFAXMLChild("locale")]
            private Children<Locale> locales = new Children<Locale>();

            public LocaleSetElement(LocaleSetElement parent) : base(parent) { }

            public virtual Common.CData Content
            {
                get
                {
                    return content;
                }
            }

            public Children<Locale> Locales
            {
                get
                {
                    return locales;
                }
            }

            /// <summary>
            /// Adds nothing here; the grouping subclasses override it, while classes without an
            /// override, such as DateTimeSymbols, Day, CurrencySymbol and DatePattern, keep this
            /// empty behaviour.
            /// </summary>
            public virtual void AddToLocaleDict(Dictionary<string, string> pLocaleDict)
            {
                // do nothing in base
            }

        }
        [Common.DOMXFAName("calendarSymbols")]
        internal class CalendarSymbols : LocaleSetElement
        {
            [XFAXMLElement("eraNames")]
            private EraNames eraNames;

            [XFAXMLElement("meridiemNames")]
            private MeridiemNames meridiemNames;

            [XFAXMLChild("dayNames")]
            private Children<DayNames> dayNames = new Children<DayNames>();

            [XFAXMLChild("monthNames")]
            private Children<MonthNames> monthNames = new Children<MonthNames>();

            public CalendarSymbols(LocaleSetElement parent) : base(parent) { }
            public CalendarSymbols() : this(null) { }

            /// <summary>
            /// A null, empty or whitespace-only name reads back as gregorian, and any other name is
            /// returned unchanged, so a calendar without a name still reports one.
            /// </summary>
            public override Common.CData Name
            {
                get
                {
                    if (string.IsNullOrWhiteSpace(name))
                        return "gregorian";
                    else
                        return name;
                }
            }

            /// <summary>
            /// Returns the first dayNames child, or null when the list is missing or empty;
            /// DayNames1 does the same for the second child, so neither getter throws on a short
            /// list.
            /// </summary>
            public DayNames DayNames0
            {
                get
                {
                    if (dayNames == null)
                        return null;
                    if (dayNames.Count < 1)
                        return null;

                    return dayNames[0];
                }
            }

            public DayNames DayNames1
            {
                get
                {
                    if (dayNames == null)
                        return null;
                    if (dayNames.Count < 2)
                        return null;

                    return dayNames[1];
                }
            }

            public EraNames EraNames
            {
                get
                {
                    return eraNames;
                }
            }

            public MeridiemNames MeridiemNames
            {
                get
                {
                    return meridiemNames;
                }
            }

            /// <summary>
            /// The month-name getters mirror the day-name ones: index 0 and 1, with null when the
            /// list has fewer entries.
            /// </summary>
            public MonthNames MonthNames0
            {
                get
                {
                    if (monthNames == null)
                        return null;
                    if (monthNames.Count < 1)
                        return null;

                    return monthNames[0];
                }
            }

            public MonthNames MonthNames1
            {
                get
                {
                    if (monthNames == null)
                        return null;
                    if (monthNames.Count < 2)
                        return null;

                    return monthNames[1];
                }
            }

            /// <summary>
            /// Delegates to each present child in a fixed order: day names, era names, meridiem
            /// names, then month names. Only the first two day-name and month-name children are
            /// consulted, and any further ones are ignored.
            /// </summary>
            public override void AddToLocaleDict(Dictionary<string, string> pLocaleDict)
            {
                if (DayNames0 != null)
                {
                    DayNames0.AddToLocaleDict(pLocaleDict);
                    if (DayNames1 != null)
                    {
                        DayNames1.AddToLocaleDict(pLocaleDict);
                    }
                }

                if (EraNames != null)
                {
                    EraNames.AddToLocaleDict(pLocaleDict);
                }

                if (MeridiemNames != null)
                {
                    MeridiemNames.AddToLocaleDict(pLocaleDict);
                }

                if (MonthNames0 != null)
                {
                    MonthNames0.AddToLocaleDict(pLocaleDict);
                    if (MonthNames1 != null)
                    {
                        MonthNames1.AddToLocaleDict(pLocaleDict);
                    }
                }
            }
        }
        /// <summary>
        /// One currency entry; its text is the value and its name attribute decides which key
        /// CurrencySymbols files it under.
        /// </summary>
        [Common.DOMXFAName("currencySymbol")]
        internal class CurrencySymbol : LocaleSetElement
        {
            [XFAXMLProperty("name")]
            private CurrencySymbolName currencySymbolName;

            public CurrencySymbol(LocaleSetElement parent) : base(parent) { }
            public CurrencySymbol() : this(null) { }

            public CurrencySymbolName CurrencySymbolName
            {
                get
                {
                    return currencySymbolName;
                }
            }

        }
        /// <summary>
        /// Groups currency entries; only the first three children take part in dictionary filling.
        /// </summary>
        [Common.DOMXFAName("currencySymbols")]
        internal class CurrencySymbols : LocaleSetElement
        {
            [XFAXMLChild("currencySymbol")]
            private Children<CurrencySymbol> currencySymbols = new Children<CurrencySymbol>();

            public CurrencySymbols(LocaleSetElement parent) : base(parent) { }
            public CurrencySymbols() : this(null) { }

            /// <summary>
            /// Positional getters for the first three children, each returning null when the list
            /// is shorter; AddToLocaleDict indexes the list directly instead of using them.
            /// </summary>
            public CurrencySymbol CurrencySymbols0
            {
                get
                {
                    if (currencySymbols == null)
                        return null;
                    if (currencySymbols.Count < 1)
                        return null;

                    return currencySymbols[0];
                }
            }
            public CurrencySymbol CurrencySymbols1
            {
                get
                {
                    if (currencySymbols == null)
                        return null;
                    if (currencySymbols.Count < 2)
                        return null;

                    return currencySymbols[1];
                }
            }
            public CurrencySymbol CurrencySymbols2
            {
                get
                {
                    if (currencySymbols == null)
                        return null;
                    if (currencySymbols.Count < 3)
                        return null;

                    return currencySymbols[2];
                }
            }
            /// <summary>
            /// Reads at most three children. symbol and isoname map to their own keys, and any
            /// other name falls through to the decimal key. For example, children named symbol,
            /// isoname, decimal, symbol add three entries and the fourth is never read. Two of the
            /// first three named symbol would make Add throw.
            /// </summary>
            public override void AddToLocaleDict(Dictionary<string, string> pLocaleDict)
            {
                int numCurrencySymbols = currencySymbols.Count;
                if (numCurrencySymbols > 3)
                {
                    numCurrencySymbols = 3;
                }
                for (int sym = 0; sym < numCurrencySymbols; ++sym)
                {
                    if (currencySymbols[sym].CurrencySymbolName == CurrencySymbolName.symbol)
                    {
                        pLocaleDict.Add(PictureClause.LocaleInfo.KEY_CURRENCY_SYMBOL, currencySymbols[sym].Content);
                    }
                    else if (currencySymbols[sym].CurrencySymbolName == CurrencySymbolName.isoname)
                    {
                        pLocaleDict.Add(PictureClause.LocaleInfo.KEY_CURRENCY_ISONAME, currencySymbols[sym].Content);
                    }
                    else
                    {
                        pLocaleDict.Add(PictureClause.LocaleInfo.KEY_CURRENCY_DECIMAL, currencySymbols[sym].Content);
                    }
                }
            }

        }
        /// <summary>
        /// One date pattern; its name attribute starts as Med, so a pattern whose name is never set
        /// is filed under the medium key.
        /// </summary>
        [Common.DOMXFAName("datePattern")]
        internal class DatePattern : LocaleSetElement
        {
            [XFAXMLProperty("name")]
            private NameFormat nameFormat = NameFormat.Med;

            public DatePattern(LocaleSetElement parent) : base(parent) { }
            public DatePattern() : this(null) { }

            public NameFormat NameFormat
            {
                get
                {
                    return nameFormat;
                }
            }
        }
        [Common.DOMXFAName("datePatterns")]
        internal class DatePatterns : LocaleSetElement
        {
            [XFAXMLChild("datePattern")]
            private Children<DatePattern> datePatterns = new Children<DatePattern>();

            public DatePatterns(LocaleSetElement parent) : base(parent) { }
            public DatePatterns() : this(null) { }


            /// <summary>
            /// Exposes the full child list, including any patterns beyond the four that
            /// AddToLocaleDict reads.
            /// </summary>
            public Children<DatePattern> DatePatternsAll
            {
                get
                {
                    return datePatterns;
                }
            }
            /// <summary>
            /// Positional getters for the first four patterns, each returning null when the list is
            /// too short.
            /// </summary>
            public DatePattern DatePattern0
            {
                get
                {
                    if (datePatterns == null)
                        return null;
                    if (datePatterns.Count < 1)
                        return null;

                    return datePatterns[0];
                }
            }
            public DatePattern DatePattern1
            {
                get
                {
                    if (datePatterns == null)
                        return null;
                    if (datePatterns.Count < 2)
                        return null;

                    return datePatterns[1];
                }
            }
            public DatePattern DatePattern2
            {
                get
                {
                    if (datePatterns == null)
                        return null;
                    if (datePatterns.Count < 3)
                        return null;

                    return datePatterns[2];
                }
            }
            public DatePattern DatePattern3
            {
                get
                {
                    if (datePatterns == null)
                        return null;
                    if (datePatterns.Count < 4)
                        return null;

                    return datePatterns[3];
                }
            }
            /// <summary>
            /// Caps the walk at four children. Short, Med and Long map to their own keys, and any
            /// other format goes to the full key. A list of short, med, long, full, long adds four
            /// entries and ignores the fifth; a format repeated among the first four makes Add
            /// throw.
            /// </summary>
            public override void AddToLocaleDict(Dictionary<string, string> pLocaleDict)
            {
                int numPatterns = datePatterns.Count;
                if (numPatterns > 4)
                {
                    numPatterns = 4;
                }
                for (int pat = 0; pat < numPatterns; ++pat)
                {
                    if (datePatterns[pat].NameFormat == NameFormat.Short)
                    {
                        pLocaleDict.Add(PictureClause.LocaleInfo.KEY_DATEPATTERN_SHORT, datePatterns[pat].Content);
                    }
                    else if (datePatterns[pat].NameFormat == NameFormat.Med)
                    {
                        pLocaleDict.Add(PictureClause.LocaleInfo.KEY_DATEPATTERN_MED, datePatterns[pat].Content);
                    }
                    else if (datePatterns[pat].NameFormat == NameFormat.Long)
                    {
                        pLocaleDict.Add(PictureClause.LocaleInfo.KEY_DATEPATTERN_LONG, datePatterns[pat].Content);
                    }
                    else
                    {
                        pLocaleDict.Add(PictureClause.LocaleInfo.KEY_DATEPATTERN_FULL, datePatterns[pat].Content);
                    }
                }
            }

        }
        /// <summary>
        /// Has no members of its own, so its inherited AddToLocaleDict adds nothing to the
        /// dictionary.
        /// </summary>
        [Common.DOMXFAName("dateTimeSymbols")]
        internal class DateTimeSymbols : LocaleSetElement
        {
            public DateTimeSymbols(LocaleSetElement parent) : base(parent) { }
            public DateTimeSymbols() : this(null) { }

        }
        [Common.DOMXFAName("day")]
        internal class Day : LocaleSetElement
        {
            public Day(LocaleSetElement parent) : base(parent) { }
            public Day() : this(null) { }

        }
    }
}
