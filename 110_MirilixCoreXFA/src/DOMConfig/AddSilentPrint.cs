// Written for 110 (session 6): this generation's config class of this name stands nowhere (082 holds an older one built by attributes);
// called by SilentPrint.AddSilentPrint. Follows the sibling DOMConfigContentEnum classes.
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
