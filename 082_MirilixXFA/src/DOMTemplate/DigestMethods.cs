using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.DOMRoots;

namespace Mirilix.XFA.DOMTemplate
{
    [DOMXFAName("digestMethods")]
    class DigestMethods : TemplateElement
    {
        /// <summary>
        /// Enumerated value that specifies whether or not a filter is required. Possible values are:
        /// <para>token: create a list of acceptable digest methods.</para>
        /// <para>required: same as token.</para>
        /// </summary>
        [XFAXMLProperty("type")]
        private OptionlRequired type;

        /// <summary>
        /// Never null; it is empty when the element has no digestMethod children.
        /// </summary>
        [XFAXMLChild("digestMethod")]
        private Children<DigestMethod> digestMethods = new Children<DigestMethod>();

        public DigestMethods(TemplateElement parent) : base(parent) { }
        public DigestMethods() : this(null) { }

        public OptionlRequired Type { get { return type; } }
        public Children<DigestMethod> AllDigestMethods { get { return digestMethods; } }
    }
}
