/*
 * Node for one timePattern entry; its name format picks the time-pattern key TimePatterns files
 * its Content under.
 */
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;

namespace Mirilix.XFA.DOMLocaleSet
{
    [DOMXFAName("timePattern")]
    class TimePattern : LocaleSetElement
    {
        public TimePattern(LocaleSetElement parent) : base(parent) { }
        public TimePattern() : this(null) { }
        /// <summary>
        /// Starts as NameFormat.Med, so a pattern whose name is never assigned is written under the
        /// medium time-pattern key.
        /// </summary>
        [XFAXMLProperty("name")]
        NameFormat nameFormat = NameFormat.Med;
        public NameFormat NameFormat { get { return nameFormat; } }
    }
}
