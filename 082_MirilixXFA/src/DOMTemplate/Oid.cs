using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;

namespace Mirilix.XFA.DOMTemplate
{
    /// <summary>
    /// A single OID, taken from the element's text content.
    /// </summary>
    [DOMXFAName("oid")]
    internal class Oid : TemplateElement
    {
        /// <param name="parent"></param>
        public Oid(TemplateElement parent) : base(parent)
        {
        }
        /// <summary>
        /// Default initialization for <see cref="DOMXFAName"/>
        /// </summary>
        public Oid() : this(null) { }

        /// <summary>
        /// The Oid value (CData content).
        /// </summary>
        public string Content
        {
            // The element body is cast to a string on each read.
            get
            {
                return (string)content;
            }
        }
    }
}
