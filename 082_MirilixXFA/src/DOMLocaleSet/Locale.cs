/*
 * Models one locale of a locale set. Each section is held in its own field and exposed through a
 * read-only property. Name falls back to a fixed literal when u is blank.
 * LocaleSetDOM.FlattenLocale reads six of these sections to build the locale's flat key
 * dictionary.
 */
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;

namespace Mirilix.XFA.DOMLocaleSet
{
    [DOMXFAName("locale")]
    class Locale : LocaleSetElement
    {
        public Locale(LocaleSetElement parent) : base(parent) { }
        public Locale() : this(null) { }

        /// <summary>
        /// When u is null, empty or whitespace, the literal "isoname" is returned. Two such locales
        /// therefore share one name, and because LocaleSetDOM.Flatten uses the name as a dictionary
        /// key, adding the second one throws ArgumentException.
        /// </summary>
        public override Common.CData Name
        {
            get
            {
                if (string.IsNullOrWhiteSpace((string)this.u))
                {
                    return (CData)"isoname";
                }
                else
                {
                    return u;
                }
            }
        }

        /// <summary>
        /// A section field can be null; FlattenLocale checks each section it reads for null before
        /// calling it.
        /// </summary>
        [XFAXMLElement("calendarSymbols")]
        CalendarSymbols calendarSymbols;
        public CalendarSymbols CalendarSymbols { get { return calendarSymbols; } }
        [XFAXMLElement("currencySymbols")]
        CurrencySymbols currencySymbols;
        public CurrencySymbols CurrencySymbols { get { return currencySymbols; } }
        [XFAXMLElement("datePatterns")]
        DatePatterns datePatterns;
        public DatePatterns DatePatterns { get { return datePatterns; } }
        [XFAXMLElement("dateTimeSymbols")]
        DateTimeSymbols dateTimeSymbols;
        public DateTimeSymbols DateTimeSymbols { get { return dateTimeSymbols; } }
        [XFAXMLElement("numberPatterns")]
        NumberPatterns numberPatterns;
        public NumberPatterns NumberPatterns { get { return numberPatterns; } }
        [XFAXMLElement("numberSymbols")]
        NumberSymbols numberSymbols;
        public NumberSymbols NumberSymbols { get { return numberSymbols; } }
        [XFAXMLElement("timePatterns")]
        TimePatterns timePatterns;
        public TimePatterns TimePatterns { get { return timePatterns; } }
        [XFAXMLElement("typefaces")]
        TypeFaces typeFaces;
        public TypeFaces TypeFaces { get { return typeFaces; } }
        [XFAXMLProperty("desc")]
        CData desc;
        public CData Desc { get { return desc; } }
    }
}
