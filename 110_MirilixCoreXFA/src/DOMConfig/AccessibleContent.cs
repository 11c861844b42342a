// Called by Permissions.AccessibleContent.
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
    class AccessibleContent : DOMConfigContentEnum<BinaryValue>
    {
        public override string className
        {
            get { return "accessibleContent"; }
        }

        public AccessibleContent(XElement pElem)
            : base(pElem)
        {
        }
    }
}
