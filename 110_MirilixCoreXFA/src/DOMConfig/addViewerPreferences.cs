// Called by ViewerPreferences.AddViewerPreferences.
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
