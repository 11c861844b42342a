using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
    /// <summary>
    /// Provides access to the element that determines where the output of printing goes.
    /// </summary>
    class Destination : DOMConfigContentEnum<DestinationValue>
    {
        public override string className
        {
            get { return "destination"; }
        }

        /// <summary>
        /// The content is parsed into DestinationValue by the generic base class.
        /// </summary>
        public Destination(XElement pElem)
            :base (pElem)
        {
        }
    }

}
