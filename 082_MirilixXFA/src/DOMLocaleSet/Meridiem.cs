/*
 * Node for one meridiem entry; MeridiemNames reads its Content as the AM or PM label.
 */
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;

namespace Mirilix.XFA.DOMLocaleSet
{
    [DOMXFAName("meridiem")]
    class Meridiem : LocaleSetElement
    {
        public Meridiem(LocaleSetElement parent) : base(parent) { }
        public Meridiem() : this(null) { }
    }
}
