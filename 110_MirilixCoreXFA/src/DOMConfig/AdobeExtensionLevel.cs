// Called by Pdf.AdobeExtensionLevel.
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
    class AdobeExtensionLevel : DOMConfigContentEnum<AdobeExtensionLevelContent>
    {
        public override string className
        {
            get { return "adobeExtensionLevel"; }
        }

        public AdobeExtensionLevel(XElement pElem)
            : base(pElem)
        {
        }
    }
}
