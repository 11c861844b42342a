/*
 * Wraps the elements of an XFA localeSet XML tree in typed classes and flattens their calendar,
 * pattern and symbol data into a string dictionary. Each wrapper saves its element's text and
 * selected attributes when it is built. Each one also declares which child element names belong to
 * which wrapper types, and reads those children back by name through GetNode and GetNodes on the
 * inherited nodes list. The container classes then copy their children's text into a dictionary
 * supplied by the caller, keyed by LocaleInfo constants, through AddToLocaleDict. They pick each
 * key either by the child's position or by its parsed name attribute. Each override uses
 * Dictionary.Add, so a key can be filled only once per dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.PictureClause;
namespace Mirilix.Core.XFA.DOMLocaleSet
{
    /// <summary>
    /// Base class for the wrappers in this namespace: it saves the element's text at construction
    /// and offers lookups of child nodes by name, which subclasses build their typed accessors on.
    /// </summary>
    class LocaleSetElement : XFATreeNode
    {
        /// <summary>
        /// The contents of the element
        /// </summary>
        protected string content;

        /// <summary>
        /// Returns the inherited nodes list unchanged; each subclass override below also returns
        /// nodes, so the overrides change no lookup.
        /// </summary>
        protected virtual XFAList _xfaList
        {
            get
            {
                return nodes;
            }
        }

        public LocaleSetElement(XElement pElem) : base(pElem)
        {
            content = pElem.Value;
        }

        public virtual string Content
        {
            get
            {
                return content;
            }
        }

        /// <summary>
        /// Returns the child stored under pName only when it is a LocaleSetElement. A null lookup
        /// result or a node of another XFATreeNode type yields null rather than an exception, so
        /// callers must handle null.
        /// </summary>
        public LocaleSetElement GetNode(string pName)
        {
            XFATreeNode node = nodes.GetNodeByKey(pName);
            if (node != null && node is LocaleSetElement)
            {
                return node as LocaleSetElement;
            }
            return null;
        }

        /// <summary>
        /// Returns the children stored under pName, or a new empty list when the lookup gives null,
        /// so callers can read Count and loop without a null check. Unlike GetNode it does not
        /// filter by type: Cast throws InvalidCastException if any returned node is not a
        /// LocaleSetElement. It builds a new list on each call.
        /// </summary>
        public List<LocaleSetElement> GetNodes(string pName)
        {
            List<XFATreeNode> nodeList = nodes.GetNodesByKey(pName);
            if (nodeList != null)
            {
                return nodeList.Cast<LocaleSetElement>().ToList();
            }
            return new List<LocaleSetElement>();
        }

        /// <summary>
        /// Does nothing in the base, so wrappers that do not override it leave the dictionary
        /// untouched. Locale, Era, Month, Day-like leaves and TypeFaces all fall in this group. The
        /// container classes override it to write their children's Content under LocaleInfo keys.
        /// </summary>
        public virtual void AddToLocaleDict(Dictionary<string, string> pLocaleDict) { }
    }

    /// <summary>
    /// Wraps one locale element: it keeps the optional desc attribute and reaches its eight
    /// sections through typed properties, each of which looks a child up by a key from the table
    /// below.
    /// </summary>
    class Locale : LocaleSetElement
    {
        string _desc;

        public override string className
        {
            get { return "locale"; }
        }

        protected override XFAList _xfaList
        {
            get
            {
                return nodes;
            }
        }

        public Locale(XElement pElem) : base(pElem)
        {
            // desc is optional; when it is absent _desc stays null and Desc returns null.
            XAttribute attrElem = null;
            if ((attrElem = pElem.Attribute("desc")) != null)
            {
                _desc = (string)attrElem.Value;
            }
        }

        /// <summary>
        /// Pairs each child element name with its wrapper type. The keys are the same strings the
        /// section properties pass to GetNode, including the all-lowercase "typefaces".
        /// </summary>
        private static readonly IReadOnlyDictionary<string, Type> _childPropertyClassKeys =
            new Dictionary<string, Type>
            {
                {"calendarSymbols", typeof(CalendarSymbols) },
                {"currencySymbols", typeof(CurrencySymbols) },
                {"datePatterns", typeof(DatePatterns) },
                {"dateTimeSymbols", typeof(DateTimeSymbols) },
                {"numberPatterns", typeof(NumberPatterns) },
                {"numberSymbols", typeof(NumberSymbols) },
                {"timePatterns", typeof(TimePatterns) },
                {"typefaces", typeof(TypeFaces) }
            };

        public override IReadOnlyDictionary<string, Type> ChildPropertyClassTypes
        {
            get { return _childPropertyClassKeys; }
        }

        /// <summary>
        /// Optional descriptive content for this resource set element.
        /// </summary>
        public string Desc
        {
            get { return _desc; }
        }
            
        /// <summary>
        /// Falls back to the literal "isoname" when _name is null, empty or whitespace, so this
        /// getter never returns a blank value.
        /// </summary>
        public override string name
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_name))
                {
                    return "isoname";
                }
                return _name;
            }
        }

        /// <summary>
        /// Each section property casts the GetNode result directly. A missing section gives null,
        /// since casting null is allowed. A LocaleSetElement of another subclass stored under that
        /// key would throw InvalidCastException.
        /// </summary>
        public CalendarSymbols CalendarSymbols
        {
            get { return (CalendarSymbols)GetNode("calendarSymbols"); }
        }

        public CurrencySymbols CurrencySymbols
        {
            get { return (CurrencySymbols)GetNode("currencySymbols"); }
        }

        public DatePatterns DatePatterns
        {
            get { return (DatePatterns)GetNode("datePatterns"); }
        }

        public DateTimeSymbols DateTimeSymbols
        {
            get { return (DateTimeSymbols)GetNode("dateTimeSymbols"); }
        }
        public NumberPatterns NumberPatterns
        {
            get { return (NumberPatterns)GetNode("numberPatterns"); }
        }

        public NumberSymbols NumberSymbols
        {
            get { return (NumberSymbols)GetNode("numberSymbols"); }
        }
        public TimePatterns TimePatterns
        {
            get { return (TimePatterns)GetNode("timePatterns"); }
        }

        public TypeFaces TypeFaces
        {
            get { return (TypeFaces)GetNode("typefaces"); }
        }
    }

    #region Calendars

    /// <summary>
    /// Holds the day children of a calendar together with an abbr flag that decides whether their
    /// text goes to the full or the short day-name keys.
    /// </summary>
    class DayNames : LocaleSetElement
    {
        /// <summary>
        /// Stays at default(Abbr) when the abbr attribute is missing or does not parse, because
        /// Enum.TryParse writes the default into its out argument on failure.
        /// </summary>
        private Abbr abbr;
        public override string className
        {
            get { return "dayNames"; }
        }

        protected override XFAList _xfaList
        {
            get
            {
                return nodes;
            }
        }

        public DayNames(XElement pElem) : base(pElem)
        {
            XAttribute attrElem = null;
            if ((attrElem = pElem.Attribute("abbr")) != null)
            {
                // This TryParse overload is case-sensitive and also accepts numeric strings. Its
                // boolean result is ignored, so an unrecognised value just becomes default(Abbr).
                Enum.TryParse(attrElem.Value, out abbr);
            }
        }

        private static readonly IReadOnlyDictionary<string, Type> _childPropertyClassKeys =
            new Dictionary<string, Type>
            {
                { "day", typeof(Day) }
            };

        public override IReadOnlyDictionary<string, Type> ChildPropertyClassTypes
        {
            get { return _childPropertyClassKeys; }
        }

        /// <summary>
        /// Specifies whether abbreviated day names are to be used. Default is "no".
        /// </summary>
        public Abbr Abbr
        {
            get { return abbr; }
        }

        /// <summary>
        /// The array containing the day and abbreviated day names appropriate for the locale's calendar.
        /// </summary>
        public IReadOnlyList<Day> Days
        {
            // Builds a new list on every access, so each use of Days inside AddToLocaleDict
            // queries the children again.
            get { return GetNodes("day").Cast<Day>().ToList(); }
        }

        public override void AddToLocaleDict(Dictionary<string, string> pLocaleDict)
        {
            // Worked example: nine day children with abbr equal to Zero give count 7.
            // KEY_DAY1_FULL to KEY_DAY7_FULL then receive the first seven contents in GetNodes
            // order, and the last two are ignored. With any other abbr value the same text goes to
            // the _SHORT keys instead.
            int count = Days.Count;
            if (count > 7) // from XFA 3.3 spec: This element may occur up to 7 times
            {
                count = 7;
            }
            // The key arrays are positional: the i-th day child always lands on the i-th key, so
            // the order of days in the XML decides which day each name is stored as. The cap of 7
            // keeps i inside both arrays.
            string[] fullDayNameOrdering = new string[]{LocaleInfo.KEY_DAY1_FULL, LocaleInfo.KEY_DAY2_FULL, LocaleInfo.KEY_DAY3_FULL, LocaleInfo.KEY_DAY4_FULL,
                LocaleInfo.KEY_DAY5_FULL, LocaleInfo.KEY_DAY6_FULL, LocaleInfo.KEY_DAY7_FULL};
            string[] shortDayNameOrdering = new string[] { LocaleInfo.KEY_DAY1_SHORT, LocaleInfo.KEY_DAY2_SHORT, LocaleInfo.KEY_DAY3_SHORT, LocaleInfo.KEY_DAY4_SHORT,
                LocaleInfo.KEY_DAY5_SHORT, LocaleInfo.KEY_DAY6_SHORT, LocaleInfo.KEY_DAY7_SHORT};
            // Dictionary.Add throws ArgumentException if a key is already present, so running this
            // twice against the same dictionary fails on the first day.
            for (int i = 0; i < count; i++)
            {
                if (Abbr == Abbr.Zero) // abbr="0": full names (the enum has no "no"; 0 parses to Zero)
                {
                    pLocaleDict.Add(fullDayNameOrdering[i], Days[i].Content);
                }
                else
                {
                    pLocaleDict.Add(shortDayNameOrdering[i], Days[i].Content);
                }
            }
        }
    }

    #endregion

    #region Eras

    /// <summary>
    /// Leaf element whose Content is one era name; it has no children and adds nothing to the
    /// dictionary by itself.
    /// </summary>
    class Era : LocaleSetElement
    {
        public override string className
        {
            get { return "era"; }
        }

        public Era(XElement pElem) : base(pElem) { }
    }

    class EraNames : LocaleSetElement
    {
        public override string className
        {
            get { return "eraNames"; }
        }

        protected override XFAList _xfaList
        {
            get
            {
                return nodes;
            }
        }
        public EraNames(XElement pElem) : base(pElem) { }

        private static readonly IReadOnlyDictionary<string, Type> _childPropertyClassKeys =
            new Dictionary<string, Type>
            {
                { "era", typeof(Era) },
            };

        public override IReadOnlyDictionary<string, Type> ChildPropertyClassTypes
        {
            get { return _childPropertyClassKeys; }
        }

        /// <summary>
        /// Builds a new typed list on every access, by the same route as Days.
        /// </summary>
        public IReadOnlyList<Era> Eras
        {
            get { return GetNodes("era").Cast<Era>().ToList(); }
        }

        public override void AddToLocaleDict(Dictionary<string, string> pLocaleDict)
        {
            // Position decides the key: the first era goes to KEY_ERA_BC and the second to
            // KEY_ERA_AD. A third or later era is dropped by the cap of 2. A single era fills only
            // the BC key, and no eras adds nothing.
            int count = Eras.Count;
            if (count > 2) // from xfa spec: "This element may occur up to 2 times"
            {
                count = 2;
            }
            string[] eraNameOrdering = new string[] { LocaleInfo.KEY_ERA_BC, LocaleInfo.KEY_ERA_AD };
            for (int i = 0; i < count; i++)
            {
                // Content is already a string, so ToString returns that same text.
                pLocaleDict.Add(eraNameOrdering[i], Eras[i].Content.ToString());
            }
        }
    }

    #endregion

    #region Meridians

    /// <summary>
    /// Leaf element whose Content is one meridiem label, such as the text shown for morning or
    /// afternoon.
    /// </summary>
    class Meridiem : LocaleSetElement
    {
        public override string className
        {
            get { return "meridiem"; }
        }

        public Meridiem(XElement pElem) : base(pElem) { }
    }

    class MeridiemNames : LocaleSetElement
    {
        public override string className
        {
            get { return "meridiemNames"; }
        }

        protected override XFAList _xfaList
        {
            get
            {
                return nodes;
            }
        }

        public MeridiemNames(XElement pElem) : base(pElem) { }

        private static readonly IReadOnlyDictionary<string, Type> _childPropertyClassKeys =
            new Dictionary<string, Type>
            {
                { "meridiem", typeof(Meridiem) },
            };

        public override IReadOnlyDictionary<string, Type> ChildPropertyClassTypes
        {
            get { return _childPropertyClassKeys; }
        }

        public IReadOnlyList<Meridiem> Meridiems
        {
            // Builds a new typed list on every access.
            get { return GetNodes("meridiem").Cast<Meridiem>().ToList(); }
        }

        /// <summary>
        /// Keys are assigned by position: the first meridiem child goes to KEY_MERIDIEM_AM and the
        /// second to KEY_MERIDIEM_PM. With no children, nothing is added.
        /// </summary>
        public override void AddToLocaleDict(Dictionary<string, string> pLocaleDict)
        {
            int count = Meridiems.Count;
            string[] meridiemNameOrdering = new string[] { LocaleInfo.KEY_MERIDIEM_AM, LocaleInfo.KEY_MERIDIEM_PM };
            for (int i = 0; i < Meridiems.Count; i++)
            {
                pLocaleDict.Add(meridiemNameOrdering[i], Meridiems[i].Content.ToString());
            }
        }
    }

    #endregion

    #region Months

    /// <summary>
    /// Leaf element whose Content is one month name; the flag that selects the full or short key
    /// lives on MonthNames, not here.
    /// </summary>
    class Month : LocaleSetElement
    {
        public override string className
        {
            get { return "month"; }
        }

        public Month(XElement pElem) : base(pElem) { }
    }

    /// <summary>
    /// Holds the month children and the abbr flag that selects the full or short month-name keys,
    /// in the same way DayNames does for days.
    /// </summary>
    class MonthNames : LocaleSetElement
    {
        /// <summary>
        /// Keeps default(Abbr) when the abbr attribute is missing or fails to parse, because the
        /// TryParse result is ignored.
        /// </summary>
        private Abbr abbr;
        public override string className
        {
            get { return "monthNames"; }
        }

        protected override XFAList _xfaList
        {
            get
            {
                return nodes;
            }
        }

        public MonthNames(XElement pElem) : base(pElem)
        {
            XAttribute attrElem = null;
            if ((attrElem = pElem.Attribute("abbr")) != null)
            {
                Enum.TryParse(attrElem.Value, out abbr);
            }
        }

        private static readonly IReadOnlyDictionary<string, Type> _childPropertyClassKeys =
            new Dictionary<string, Type>
            {
                { "month", typeof(Month) }
            };

        public override IReadOnlyDictionary<string, Type> ChildPropertyClassTypes
        {
            get { return _childPropertyClassKeys; }
        }

        /// <summary>
        /// Specifies whether abbreviated month names are to be used. Default is "no".
        /// </summary>
        public Abbr Abbr
        {
            get { return abbr; }
        }

        public IReadOnlyList<Month> Months
        {
            get { return GetNodes("month").Cast<Month>().ToList(); }
        }

        /// <summary>
        /// Positional mapping: the first month child feeds KEY_MONTH1_FULL, or KEY_MONTH1_SHORT
        /// when Abbr is not Zero, and the twelfth feeds the MONTH12 key. For example, twelve months
        /// with Abbr equal to Zero fill all twelve _FULL keys.
        /// </summary>
        public override void AddToLocaleDict(Dictionary<string, string> pLocaleDict)
        {
            int count = Months.Count;
            string[] fullMonthNameOrdering = new string[]{LocaleInfo.KEY_MONTH1_FULL, LocaleInfo.KEY_MONTH2_FULL, LocaleInfo.KEY_MONTH3_FULL, LocaleInfo.KEY_MONTH4_FULL,
                LocaleInfo.KEY_MONTH5_FULL, LocaleInfo.KEY_MONTH6_FULL, LocaleInfo.KEY_MONTH7_FULL, LocaleInfo.KEY_MONTH8_FULL, LocaleInfo.KEY_MONTH9_FULL,
                LocaleInfo.KEY_MONTH10_FULL, LocaleInfo.KEY_MONTH11_FULL, LocaleInfo.KEY_MONTH12_FULL};
            string[] shortMonthNameOrdering = new string[] { LocaleInfo.KEY_MONTH1_SHORT, LocaleInfo.KEY_MONTH2_SHORT, LocaleInfo.KEY_MONTH3_SHORT,
                LocaleInfo.KEY_MONTH4_SHORT, LocaleInfo.KEY_MONTH5_SHORT, LocaleInfo.KEY_MONTH6_SHORT, LocaleInfo.KEY_MONTH7_SHORT, LocaleInfo.KEY_MONTH8_SHORT,
                LocaleInfo.KEY_MONTH9_SHORT, LocaleInfo.KEY_MONTH10_SHORT, LocaleInfo.KEY_MONTH11_SHORT, LocaleInfo.KEY_MONTH12_SHORT};
            // The loop runs over Months.Count, and each pass reads Months again, building a new
            // list every time.
            for (int i = 0; i < Months.Count; i++)
            {
                if (Abbr == Abbr.Zero) // abbr="0": full names (the enum has no "no"; 0 parses to Zero)
                {
                    pLocaleDict.Add(fullMonthNameOrdering[i], Months[i].Content);
                }
                else
                {
                    pLocaleDict.Add(shortMonthNameOrdering[i], Months[i].Content);
                }
            }
        }
    }

    #endregion

    #region Number Patterns

    /// <summary>
    /// Leaf element whose Content is a number picture pattern. Its name attribute, parsed into
    /// NumberNameFormat, selects which numeric-pattern key NumberPatterns stores it under.
    /// </summary>
    class NumberPattern : LocaleSetElement
    {
        private NumberNameFormat nameFormat;
        public override string className
        {
            get { return "numberPattern"; }
        }
        
        public NumberPattern(XElement pElem) : base(pElem)
        {
            XAttribute attrElem = null;
            if ((attrElem = pElem.Attribute("name")) != null)
            {
                // Unlike NumberSymbol and TimePattern, which compare fixed strings, this needs the
                // attribute text to match a NumberNameFormat member name exactly, with the same
                // case. A missing or unmatched name leaves default(NumberNameFormat).
                Enum.TryParse(attrElem.Value, out nameFormat);
            }
        }

        /// <summary>
        /// The name and format used by this pattern.
        /// </summary>
        public NumberNameFormat NumberNameFormat
        {
            get { return nameFormat; }
        }
    }

    class NumberPatterns : LocaleSetElement
    {
        public override string className
        {
            get { return "numberPatterns"; }
        }

        protected override XFAList _xfaList
        {
            get
            {
                return nodes;
            }
        }

        public NumberPatterns(XElement pElem) : base(pElem) { }

        private static readonly IReadOnlyDictionary<string, Type> _childPropertyClassKeys =
            new Dictionary<string, Type>
            {
                { "numberPattern", typeof(NumberPattern) }
            };

        public override IReadOnlyDictionary<string, Type> ChildPropertyClassTypes
        {
            get { return _childPropertyClassKeys; }
        }

        public IReadOnlyList<NumberPattern> NumberPatternsAll // naming conflict with parent class GetNodes("numberPattern")
        {
            get { return GetNodes("numberPattern").Cast<NumberPattern>().ToList(); }
        }

        /// <summary>
        /// Worked example: three patterns parsed as currency, percent and numeric fill the
        /// CURRENCY, PERCENT and NUMERIC keys once each. Any name that parses to neither currency
        /// nor percent also lands on NUMERIC, so two such patterns make the second Add throw
        /// ArgumentException. The cap of 3 counts children, not distinct names.
        /// </summary>
        public override void AddToLocaleDict(Dictionary<string, string> pLocaleDict)
        {
            int count = NumberPatternsAll.Count;
            if (count > 3) // from the XFA 3.3 spec: "numberPattern: This element may appear up to 3 times".
            {
                count = 3;
            }
            for (int i = 0; i < count; i++)
            {
                if (NumberPatternsAll[i].NumberNameFormat == NumberNameFormat.currency)
                {
                    pLocaleDict.Add(LocaleInfo.KEY_NUMPATTERN_CURRENCY, NumberPatternsAll[i].Content);
                }
                else if (NumberPatternsAll[i].NumberNameFormat == NumberNameFormat.percent)
                {
                    pLocaleDict.Add(LocaleInfo.KEY_NUMPATTERN_PERCENT, NumberPatternsAll[i].Content);
                }
                else
                {
                    pLocaleDict.Add(LocaleInfo.KEY_NUMPATTERN_NUMERIC, NumberPatternsAll[i].Content);
                }
            }
        }
    }

    #endregion

    #region Number Symbols

    /// <summary>
    /// Leaf element whose Content is a single symbol, such as a decimal separator. Its name
    /// attribute is matched against five fixed strings.
    /// </summary>
    class NumberSymbol : LocaleSetElement
    {
        private NumberSymbolName format;
        public override string className
        {
            get { return "numberSymbol"; }
        }

        public NumberSymbol(XElement pElem) : base(pElem)
        {
            XAttribute attrElem = null;
            // Only the exact lowercase strings decimal, grouping, percent, minus and zero are
            // recognised. Any other value, or a missing attribute, leaves format at
            // default(NumberSymbolName).
            if ((attrElem = pElem.Attribute("name")) != null)
            {
                string attr = attrElem.Value;
                if (attr == "decimal")
                {
                    format = NumberSymbolName.Decimal;
                }
                else if (attr == "grouping")
                {
                    format = NumberSymbolName.Grouping;
                }
                else if (attr == "percent")
                {
                    format = NumberSymbolName.Percent;
                }
                else if (attr == "minus")
                {
                    format = NumberSymbolName.Minus;
                }
                else if (attr == "zero")
                {
                    format = NumberSymbolName.Zero;
                }
            }
        }

        /// <summary>
        /// The name used by this symbol.
        /// </summary>
        public NumberSymbolName NumberSymbolName
        {
            get { return format; }
        }
    }

    class NumberSymbols : LocaleSetElement
    {
        public override string className
        {
            get { return "numberSymbols"; }
        }

        protected override XFAList _xfaList
        {
            get
            {
                return nodes;
            }
        }

        public NumberSymbols(XElement pElem) : base(pElem) { }

        private static readonly IReadOnlyDictionary<string, Type> _childPropertyClassKeys =
            new Dictionary<string, Type>
            {
                { "numberSymbol", typeof(NumberSymbol) }
            };

        public override IReadOnlyDictionary<string, Type> ChildPropertyClassTypes
        {
            get { return _childPropertyClassKeys; }
        }

        public IReadOnlyList<NumberSymbol> NumberSymbolsAll
        {
            get { return GetNodes("numberSymbol").Cast<NumberSymbol>().ToList(); }
        }

        /// <summary>
        /// Each symbol is routed by its parsed name. The final else catches every value other than
        /// Decimal, Grouping, Minus and Percent, so Zero and any other field value both go to
        /// KEY_NUM_SYMBOL_ZERO. For example, a decimal "," and a grouping "." give two entries,
        /// while two symbols both named minus make the second Add throw.
        /// </summary>
        public override void AddToLocaleDict(Dictionary<string, string> pLocaleDict)
        {
            int count = NumberSymbolsAll.Count;
            // from the XFA 3.3 spec: "This element may occur up to five times in a locale's NumberSymbols element". Five supported symbols.
            if (count > 5)
            {
                count = 5;
            }
            for (int i = 0; i < count; i++)
            {
                if (NumberSymbolsAll[i].NumberSymbolName == NumberSymbolName.Decimal)
                {
                    pLocaleDict.Add(LocaleInfo.KEY_NUM_SYMBOL_DECIMAL, NumberSymbolsAll[i].Content);
                }
                else if (NumberSymbolsAll[i].NumberSymbolName == NumberSymbolName.Grouping)
                {
                    pLocaleDict.Add(LocaleInfo.KEY_NUM_SYMBOL_GROUPING, NumberSymbolsAll[i].Content);
                }
                else if (NumberSymbolsAll[i].NumberSymbolName == NumberSymbolName.Minus)
                {
                    pLocaleDict.Add(LocaleInfo.KEY_NUM_SYMBOL_MINUS, NumberSymbolsAll[i].Content);
                }
                else if (NumberSymbolsAll[i].NumberSymbolName == NumberSymbolName.Percent)
                {
                    pLocaleDict.Add(LocaleInfo.KEY_NUM_SYMBOL_PERCENT, NumberSymbolsAll[i].Content);
                }
                else
                {
                    pLocaleDict.Add(LocaleInfo.KEY_NUM_SYMBOL_ZERO, NumberSymbolsAll[i].Content);
                }
            }
        }
    }

    #endregion

    #region Time Patterns

    /// <summary>
    /// Leaf element whose Content is a time picture pattern. Its name attribute chooses one of four
    /// NameFormat values by exact string match.
    /// </summary>
    class TimePattern : LocaleSetElement
    {
        private NameFormat nameFormat;

        public override string className
        {
            get { return "timePattern"; }
        }

        public TimePattern(XElement pElem) : base(pElem)
        {
            XAttribute attrElem = null;
            // Recognises only the lowercase strings med, full, long and short. Anything else, or a
            // missing attribute, leaves nameFormat at default(NameFormat).
            if ((attrElem = pElem.Attribute("name")) != null)
            {
                string attr = attrElem.Value;
                if (attr == "med")
                {
                    nameFormat = NameFormat.Med;
                }
                else if (attr == "full")
                {
                    nameFormat = NameFormat.Full;
                }
                else if (attr == "long")
                {
                    nameFormat = NameFormat.Long;
                }
                else if (attr == "short")
                {
                    nameFormat = NameFormat.Short;
                }
            }
        }

        /// <summary>
        /// The name and format used by this pattern.
        /// </summary>
        public NameFormat NameFormat
        {
            get { return nameFormat; }
        }
    }

    class TimePatterns : LocaleSetElement
    {
        public override string className
        {
            get { return "timePatterns"; }
        }

        protected override XFAList _xfaList
        {
            get
            {
                return nodes;
            }
        }

        public TimePatterns(XElement pElem) : base(pElem) { }

        private static readonly IReadOnlyDictionary<string, Type> _childPropertyClassKeys =
            new Dictionary<string, Type>
            {
                { "timePattern", typeof(TimePattern) }
            };

        public override IReadOnlyDictionary<string, Type> ChildPropertyClassTypes
        {
            get { return _childPropertyClassKeys; }
        }

        public IReadOnlyList<TimePattern> TimePatternsAll // naming conflict with parent class GetNodes("timePattern")
        {
            get { return GetNodes("timePattern").Cast<TimePattern>().ToList(); }
        }

        /// <summary>
        /// Short, Med and Long each have their own key; every other value, Full included, falls
        /// through to KEY_TIMEPATTERN_FULL. Four patterns named short, med, long and full fill each
        /// key once, and a fifth child is ignored because of the cap of 4.
        /// </summary>
        public override void AddToLocaleDict(Dictionary<string, string> pLocaleDict)
        {
            int count = TimePatternsAll.Count;
            // from the XFA 3.3 spec: "This element may appear up to 4 times in the timePatterns element".
            if (count > 4)
            {
                count = 4;
            }
            for (int i = 0; i < count; i++)
            {
                if (TimePatternsAll[i].NameFormat == NameFormat.Short)
                {
                    pLocaleDict.Add(LocaleInfo.KEY_TIMEPATTERN_SHORT, TimePatternsAll[i].Content);
                }
                else if (TimePatternsAll[i].NameFormat == NameFormat.Med)
                {
                    pLocaleDict.Add(LocaleInfo.KEY_TIMEPATTERN_MED, TimePatternsAll[i].Content);
                }
                else if (TimePatternsAll[i].NameFormat == NameFormat.Long)
                {
                    pLocaleDict.Add(LocaleInfo.KEY_TIMEPATTERN_LONG, TimePatternsAll[i].Content);
                }
                else
                {
                    pLocaleDict.Add(LocaleInfo.KEY_TIMEPATTERN_FULL, TimePatternsAll[i].Content);
                }
            }
        }
    }

    #endregion

    #region Type Faces

    /// <summary>
    /// Leaf element describing one typeface. It adds nothing to the locale dictionary and is read
    /// only through TypeFaces.
    /// </summary>
    class TypeFace : LocaleSetElement
    {
        public override string className
        {
            get { return "typeface"; }
        }

        public TypeFace(XElement pElem) : base(pElem) { }

        /// <summary>
        /// Falls back to the literal "typefacename" when _name is null, empty or whitespace, in the
        /// same way Locale falls back to "isoname".
        /// </summary>
        public override string name
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_name))
                {
                    return "typefacename";
                }
                return _name;
            }
        }
    }

    /// <summary>
    /// Groups the typeface children. It does not override AddToLocaleDict, so typefaces add nothing
    /// to the locale dictionary and are read through TypeFacesAll instead.
    /// </summary>
    class TypeFaces : LocaleSetElement
    {
        public override string className
        {
            get { return "typefaces"; }
        }

        protected override XFAList _xfaList
        {
            get
            {
                return nodes;
            }
        }

        public TypeFaces(XElement pElem) : base(pElem) { }

        private static readonly IReadOnlyDictionary<string, Type> _childPropertyClassKeys =
            new Dictionary<string, Type>
            {
                { "typeface", typeof(TypeFace) }
            };

        public override IReadOnlyDictionary<string, Type> ChildPropertyClassTypes
        {
            get { return _childPropertyClassKeys; }
        }

        public IReadOnlyList<TypeFace> TypeFacesAll // naming conflict with parent class GetNodes("typeface")
        {
            // Builds a new typed list on every access; Cast throws if a stored child is not a
            // TypeFace.
            get { return GetNodes("typeface").Cast<TypeFace>().ToList(); }
        }
    }

    #endregion
}
