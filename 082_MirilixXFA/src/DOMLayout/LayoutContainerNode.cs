/*
 * Layout node for a container form element, built from a FormDOMElement that is handed to the
 * LayoutElement base. ResolveBreakBeforeTarget looks at a break-before target: it strips the
 * leading '#' from one kind and reads the other as a SOM expression, and on every path it returns
 * this node.
 */
using System;
using System.Collections.Generic;
using Mirilix.XFA.DOMForm;
using Mirilix.XFA.DOMTemplate;
using Mirilix.XFA.SOM;

namespace Mirilix.XFA.DOMLayout
{
    class LayoutContainerNode : LayoutElement
    {
        public LayoutContainerNode(FormDOMElement fde) :
            base(fde)
        {
        }

        public LayoutContainerNode ResolveBreakBeforeTarget(BreakBefore bb)
        {
            // A missing break or a blank target means there is nothing to jump to, so the node
            // resolves to itself.
            if (bb == null)
            {
                return this;
            }

            if (string.IsNullOrWhiteSpace(bb.Target))
            {
                return this;
            }

            if (bb.Target.StartsWith("#"))
            {
                var form = bb.Target.ToString().
                    Remove(0, 1);
            }
            else
            {
                var somExpression = new SOMExpression(bb.Target.ToString());
            }

            return this;
        }
    }
}
