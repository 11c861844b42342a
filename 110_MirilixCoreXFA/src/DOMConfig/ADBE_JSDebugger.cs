// Written for 110 (session 6): this generation's config class of this name stands nowhere (082 holds an older one built by attributes);
// called by ViewerPreferences.ADBE_JSDebugger. Follows the sibling DOMConfigContentEnum classes.
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
    class ADBE_JSDebugger : DOMConfigContentEnum<ADBE_JSConsoleContent>
    {
        public override string className
        {
            get { return "ADBE_JSDebugger"; }
        }

        public ADBE_JSDebugger(XElement pElem)
            : base(pElem)
        {
        }
    }
}
