using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
    /// <summary>
    /// Provides access to the element that provides the relative path to the XFA AMD file.
    /// </summary>
    class Amd : DOMConfigContentText
    {
        /// <summary>
        /// Must match the XML element name "amd" exactly.
        /// </summary>
        public override string className
        {
            get { return "amd"; }
        }

        /// <summary>
        /// The content is exposed as raw text through the base class.
        /// </summary>
        public Amd(XElement pElem)
            : base(pElem)
        {
        }
    }
}
