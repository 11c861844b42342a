/*
 * Node for one month entry; MonthNames reads its Content as one month name.
 */
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;

namespace Mirilix.XFA.DOMLocaleSet
{
    [DOMXFAName("month")]
    class Month : LocaleSetElement
    {
        public Month(LocaleSetElement parent) : base(parent) { }
        public Month() : this(null) { }
    }
}
