using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
    /// <summary>
    /// Provides access to the element that tells the consuming application to modify the 
    /// structure of the document by inserting, deleting, or manipulating subforms and field objects.
    /// </summary>
    class DocumentAssembly : DOMConfigContentEnum<BinaryValue>
    {
        public override string className
        {
            get { return "documentAssembly"; }
        }

        /// <summary>
        /// The content is parsed into BinaryValue by the generic base class.
        /// </summary>
        public DocumentAssembly(XElement pElem)
            : base(pElem)
        {
        } 
    }
}
