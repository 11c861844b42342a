using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
    /// <summary>
    /// Provides access to the element that tells us whether the consuming application is to allow the copying of document text and graphics.
    /// </summary>
    class ContentCopy : DOMConfigContentEnum<BinaryValue>
    {
        public override string className
        {
            get { return "contentCopy"; }
        }
     
        /// <summary>
        /// The content is parsed into BinaryValue by the generic base class.
        /// </summary>
        public ContentCopy(XElement pElem)
            : base(pElem)
        {
        }
    }
}
