/*
 * Node for one numberSymbol entry; its name property chooses the symbol key NumberSymbols writes
 * its Content under.
 */
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;

namespace Mirilix.XFA.DOMLocaleSet
{
    [DOMXFAName("numberSymbol")]
    class NumberSymbol : LocaleSetElement
    {
        public NumberSymbol(LocaleSetElement parent) : base(parent) { }
        public NumberSymbol() : this(null) { }

        /// <summary>
        /// Marked as the name XML property; matched against NumberSymbolName values in
        /// NumberSymbols.
        /// </summary>
        [XFAXMLProperty("name")]
        NumberSymbolName format;
        public NumberSymbolName NumberSymbolName { get { return format; } }
    }
}
