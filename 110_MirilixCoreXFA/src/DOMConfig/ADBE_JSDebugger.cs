// Called by ViewerPreferences.ADBE_JSDebugger.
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
