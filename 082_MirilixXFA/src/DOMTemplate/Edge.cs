/*
 * Binds the XFA edge element as a Formatting node whose cap attribute is read into a private field
 * and exposed read-only through Cap.
 */
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;

namespace Mirilix.XFA.DOMTemplate
{
    [DOMXFAName("edge")]
    internal class Edge : Formatting, Interfaces.IEdge, Interfaces.IFormatting
    {
        [XFAXMLProperty("cap")]
        Cap cap;
        
        public Edge(Formatting parent) : base(parent)
        {
        }

        public Edge() : this(null) { }

        public Cap Cap
        {
            get
            {
                return cap;
            }
        }
    }
}
