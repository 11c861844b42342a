// Called by SilentPrint.AddSilentPrint.
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
    class AddSilentPrint : DOMConfigContentEnum<BinaryValue>
    {
        public override string className
        {
            get { return "addSilentPrint"; }
        }

        public AddSilentPrint(XElement pElem)
            : base(pElem)
        {
        }
    }
}
