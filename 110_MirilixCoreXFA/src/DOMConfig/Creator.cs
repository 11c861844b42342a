using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
    /// <summary>
    /// Provides access to the element that contains the creator of the PDF document.
    /// </summary>
    class Creator : DOMConfigContentText
    {
        public override string className
        {
            get { return "creator"; }
        }

        /// <summary>
        /// The content is exposed as raw text through the base class.
        /// </summary>
        public Creator(XElement pElem)
            : base(pElem)
        {
        }
    }
}
