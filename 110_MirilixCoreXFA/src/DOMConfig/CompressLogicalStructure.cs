using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
    /// <summary>
    /// Provides access to the element that indicates whether logical structures should be compressed when saving as PDF.
    /// </summary>
    class CompressLogicalStructure : DOMConfigContentText
    {
        /// <summary>
        /// Must match the XML element name "compressLogicalStructure" exactly.
        /// </summary>
        public override string className
        {
            get { return "compressLogicalStructure"; }
        }

        /// <summary>
        /// The content is exposed as raw text, not parsed into an enum.
        /// </summary>
        public CompressLogicalStructure(XElement pElem)
            : base(pElem)
        {
        }
    }
}
