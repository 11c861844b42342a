/*
 * Node for one numberPattern entry; its name property decides which number-pattern key
 * NumberPatterns files its Content under.
 */
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;

namespace Mirilix.XFA.DOMLocaleSet
{
    [DOMXFAName("numberPattern")]
    class NumberPattern : LocaleSetElement
    {
        public NumberPattern(LocaleSetElement parent) : base(parent) { }
        public NumberPattern() : this(null) { }
        /// <summary>
        /// Marked as the name XML property; read by NumberPatterns to pick currency, percent or
        /// numeric.
        /// </summary>
        [XFAXMLProperty("name")]
        NumberNameFormat nameFormat;
        public NumberNameFormat NumberNameFormat { get { return nameFormat; } }
    }
}
