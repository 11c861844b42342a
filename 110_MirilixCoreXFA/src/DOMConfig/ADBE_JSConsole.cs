// Called by ViewerPreferences.ADBE_JSConsole.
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
