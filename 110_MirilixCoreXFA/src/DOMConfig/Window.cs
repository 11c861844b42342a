/*
 * A configuration element whose class name is "window"; it adds nothing else to the base class.
 */
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
    internal class Window : ConfigurationElement
    {
        public override string className => "window";

        public Window(XElement pElem) : base(pElem)
        {

        }
       
    }
}
