// Written for 110 (session 6): this generation's config class of this name stands nowhere (082 holds an older one built by attributes);
// called by ViewerPreferences.ADBE_JSConsole. Follows the sibling DOMConfigContentEnum classes.
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
    class ADBE_JSConsole : DOMConfigContentEnum<ADBE_JSConsoleContent>
    {
        public override string className
        {
            get { return "ADBE_JSConsole"; }
        }

        public ADBE_JSConsole(XElement pElem)
            : base(pElem)
        {
        }
    }
}
