/*
 * Exposes a change element whose text Content is parsed to BinaryValue through
 * DOMConfigContentEnum.
 */
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
    class Change : DOMConfigContentEnum<BinaryValue>
    {
        public override string className
        {
            get { return "change"; }
        }

        public Change(XElement pElem)
            : base(pElem)
        {
        }
    }
}
