/*
 * Template element holding a type attribute and the list of reason child elements, filled through
 * the XFAXMLProperty and XFAXMLChild mappings.
 */
namespace Mirilix.XFA.DOMTemplate
{
    using Common;
    using DOMAbstractFactory;
    using DOMRoots;

    internal class Reasons : TemplateElement
    {
        [XFAXMLProperty("type")]
        private OptionlRequired type;
        /// <summary>
        /// Created up front, so ReasonCol returns a collection even when no reason child is
        /// present.
        /// </summary>
        [XFAXMLChild("reason")]
        private Children<Reason> reasons = new Children<Reason>();

        public Reasons(TemplateElement parent) : base(parent) { }
        public Reasons() : this(null) { }

        public OptionlRequired Type { get { return type; } }
        public Children<Reason> ReasonCol { get { return reasons; } }
    }
}
