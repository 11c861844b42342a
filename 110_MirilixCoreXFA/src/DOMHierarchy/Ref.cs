/*
 * Represents an XFA ref element as a text node with no attributes of its own: ApplyXAttributes
 * reads nothing, so parsing, copying and cloning rely wholly on the XFATextNode base.
 */
using System.Xml.Linq;
using Mirilix.Core.XFA.DOMRoots.Interfaces;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.FormCalc;
using static Mirilix.FormCalc.AST; // AST is a static class (its node types are nested in it)
using Mirilix.Core.XFA.Common;

namespace Mirilix.Core.XFA.DOMHierarchy
{
    internal class Ref : XFATextNode
    {
        public override string className { get => "ref"; }

        public Ref () : base () { }

        public Ref ( XElement pElem ) : base ( pElem ) { ApplyXAttributes ( pElem ); }

        public Ref ( Ref pTemplate ) : base ( pTemplate ) { }

        public override XFANode Clone () { return new Ref ( this ); }

        public override void ApplyXAttributes ( XElement pElem )
        {
        }
    }
}
