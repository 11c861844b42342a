// Written for 110 (session 6): this generation's config class of this name stands nowhere (082 holds an older one built by attributes);
// called by ViewerPreferences.AddViewerPreferences. Follows the sibling DOMConfigContentEnum classes.
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
    class addViewerPreferences : DOMConfigContentEnum<BinaryValue>
    {
        public override string className
        {
            get { return "addViewerPreferences"; }
        }

        public addViewerPreferences(XElement pElem)
            : base(pElem)
        {
        }
    }
}
