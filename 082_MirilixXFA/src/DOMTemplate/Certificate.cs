using Mirilix.XFA.Common;

namespace Mirilix.XFA.DOMTemplate
{
    /// <summary>
    /// Text value of a certificate.
    /// </summary>
    [DOMXFAName("certificate")]
    class Certificate : TemplateElement
    {
        /// <summary>
        /// The certificate text is held by the base element, not by a field here.
        /// </summary>
        public Certificate(TemplateElement parent) : base(parent) { }
        public Certificate() : this(null) { }
    }
}
