/*
 * Node for one era entry; EraNames reads its Content as one era label.
 */
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;

namespace Mirilix.XFA.DOMLocaleSet
{
    [DOMXFAName("era")]
    class Era : LocaleSetElement
    {
        public Era(LocaleSetElement parent) : base(parent) { }
        public Era() : this(null) { }
    }
}
