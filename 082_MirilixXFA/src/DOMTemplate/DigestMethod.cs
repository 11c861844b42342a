/*
 * Represents the digestMethod template element, adding nothing beyond its TemplateElement base.
 */
using Mirilix.XFA.Common;

namespace Mirilix.XFA.DOMTemplate
{
    [DOMXFAName("digestMethod")]
    class DigestMethod : TemplateElement
    {
        public DigestMethod(TemplateElement parent) : base(parent) { }
        public DigestMethod() : this(null) { }
    }
}
