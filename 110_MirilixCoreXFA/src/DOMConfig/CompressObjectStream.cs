using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
    /// <summary>
    /// Provides access to the element that indicates whether form data and logical structures are to be compressed into object streams.
    /// </summary>
    class CompressObjectStream : DOMConfigContentEnum<BinaryValue>
    {
        /// <summary>
        /// Must match the XML element name "compressObjectStream" exactly.
        /// </summary>
        public override string className
        {
            get { return "compressObjectStream"; }
        }

        /// <summary>
        /// The content is parsed into BinaryValue by the generic base class.
        /// </summary>
        public CompressObjectStream(XElement pElem)
            : base(pElem)
        {
        }
    }
}
