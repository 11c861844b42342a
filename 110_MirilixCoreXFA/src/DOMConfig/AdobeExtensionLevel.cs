// Written for 110 (session 6): this generation's config class of this name stands nowhere (082 holds an older one built by attributes);
// called by Pdf.AdobeExtensionLevel. Follows the sibling DOMConfigContentEnum classes.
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
