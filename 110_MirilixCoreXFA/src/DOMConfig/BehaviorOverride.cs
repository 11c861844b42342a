using System.Linq;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
    /// <summary>
    /// Provides access to the element that specifies whether to depart from normal XFA behavior.
    /// </summary>
    class BehaviorOverride : DOMConfigContentText
    {
        /// <summary>
        /// Must match the XML element name "behaviorOverride" exactly.
        /// </summary>
        public override string className
        {
            get { return "behaviorOverride"; }
        }

        /// <summary>
        /// The content is exposed as raw text through the base class.
        /// </summary>
        public BehaviorOverride(XElement pElem)
            : base(pElem)
        {
        }
    }
}
