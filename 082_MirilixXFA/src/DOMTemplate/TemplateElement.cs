/*
 * Base template-tree element. It holds use, usehref and character content, reports the template
 * root as its SOM root, and allows splitting unless a subclass overrides IsSplittable.
 */
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.SOM;
using System.Collections.Generic;

namespace Mirilix.XFA.DOMTemplate
{
  internal class TemplateElement : DOMElement
  {
    [XFAXMLProperty("use")]
    private CData use;

    [XFAXMLProperty("usehref")]
    private CData useHref;

    [XFAXMLPCData]
    protected CData content;

    public TemplateElement(TemplateElement parent)
      :base(parent)
    {
      // Assigns Parent again after the base constructor has already received the same parent.
      this.Parent = parent;
    }

    public CData Use
    {
      get
      {
        return use;
      }
    }

    public CData UseHref
    {
      get
      {
        return useHref;
      }
    }

    public override SOMExpression RootSOMExpression
    {
      get
      {
        return SOMExpression.TemplateRootNodeName;
      }
    }

    public virtual bool IsSplittable
    {
      get
      {
        return true;
      }
    }

    /// <summary>
    /// Forwards SOM lookups unchanged to DOMElement's indexer.
    /// </summary>
    public override IEnumerable<DOMElement> this[SOMExpression address]
    {
      get
      {
        return base[ address ];
      }
    }
  }
}
