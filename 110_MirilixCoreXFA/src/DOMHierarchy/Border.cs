/*
 * Holds a border element's settings and child nodes. ApplyXAttributes fills the break, hand,
 * presence and relevant values from the XML element. The typed accessors find children by element
 * name. The explicit IBorder members turn those children into plain values such as fill colour,
 * fill presence and margins in points, with fallbacks when a child is missing. SerializeRecur
 * writes back only the attributes that differ from TemplateRef. ValidateDOM adds default children,
 * and the scripting get and set methods read and change the same fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMRoots.Interfaces;
using System.Xml.Linq;
using Mirilix.Core.XFA.Common;

namespace Mirilix.Core.XFA.DOMHierarchy
{
  // SECTION 10.2.6 XFA SPEC 3.3
  // Border properties describe the display of a border around an area of the template,
  // following the same general properties common to all objects in a form template,
  // plus the border display properties described below.
  // Child Elements - Zero or more instances of corner. Anywhere between zero and three corner elements can be specified. 
  //                - Zero or one instances of edge.
  //                - Zero or one instances of extras.
  //                - Zero or one instances of fill.
  //                - Zero or one instances of margin.
  // http://www.adobe.com/devnet/xfa/javascript_forms_api_reference.html "Border Objects Reference"
  // http://www.adobe.com/content/dam/Adobe/en/devnet/livecycle/pdfs/xfa_javascript_forms_api_reference.pdf page 70
  internal class Border : XFANode, Interfaces.IBorder
  {
    // CONST_Border: Occur / NumericEdit name the child element by it (as Occur.CONST_Occur, Oid.CONST_Oid do)
    public const string CONST_Border = "border";
    /// <summary>
    /// Shared by all instances and returned from ChildPropertyClassTypes; the keys are the element
    /// names that Corners, Edges, Extras, Fill and Margin pass to GetNodes and GetNode.
    /// </summary>
    private static IReadOnlyDictionary<string, Type> _childPropertyClassKeys = new Dictionary<string, Type>()
    {
      {"corner", typeof(Corner) },
      {"edge", typeof(Edge) },
      {"extras", typeof(Extras) },
      {"fill", typeof(Fill) },
      {"margin", typeof(Margin) }
    };
    public override string className => "border";

    /// <summary>
    /// The field is named with an underscore because break is a C# keyword; it is exposed to
    /// scripts and XML as "break".
    /// </summary>
    public CloseOpen _break;

    public Hand hand;

    public Presence presence;
    private static List<Tuple<string, int>> _methods = new List<Tuple<string, int>>();

    /// <summary>
    /// Names this class answers for in scripting; IsXFAProperty checks it before asking the base,
    /// and GetProperties puts it ahead of the base list.
    /// </summary>
    private static List<string> _properties = new List<String>
    {
      "break", "hand", "presence", "relevant"
    };

    public Border()
    {

    }

    public Border(XElement pElem)
      : base(pElem)
    {
      ApplyXAttributes(pElem);

    }

    /// <summary>
    /// relevant is not declared in this class but is copied here along with the three enum fields.
    /// </summary>
    public Border(Border pBorder) : base(pBorder)
    {
      _break = pBorder._break;
      hand = pBorder.hand;
      presence = pBorder.presence;
      relevant = pBorder.relevant;
    }

    public override IReadOnlyDictionary<string, Type> ChildPropertyClassTypes
    {
      get { return _childPropertyClassKeys; }
    }

    /// <summary>
    /// Each access runs GetNodes again and builds a new list, so the result is a snapshot; Cast
    /// throws if a child under that name is not of the expected type.
    /// </summary>
    public IReadOnlyList<Corner> Corners => GetNodes("corner").Cast<Corner>().ToList();

    public IReadOnlyList<Edge> Edges => GetNodes("edge").Cast<Edge>().ToList();

    public Extras Extras => (Extras)GetNode("extras");

    public Fill Fill => (Fill)GetNode("fill");

    public Margin Margin => (Margin)GetNode("margin");

    // IBorder

    IReadOnlyList<Interfaces.IEdge> Interfaces.IBorder.Edges
    {
      get
      {
        // A new list is built on each access, and it is empty when there are no edge children.
        List<Interfaces.IEdge> edges = new List<Interfaces.IEdge>();
        if (Edges == null)
        {
          return edges;
        }
        foreach (var edge in Edges)
        {
          edges.Add(edge);
        }
        return edges;
      }
    }

    IReadOnlyList<int> Interfaces.IBorder.Fill
    {
      get
      {
        // Returns null when either the fill element or its colour is absent, so callers must check
        // for null before reading the components.
        if (Fill != null && Fill.Color != null)
        {
          return Fill.Color.Value;
        }
        return null;
      }
    }

    Presence Interfaces.IBorder.FillPresence
    {
      get
      {
        if (Fill != null)
        {
          return Fill.presence;
        }
        // With no fill element the fill is reported as invisible rather than taking the border's
        // own presence.
        return Presence.invisible;
      }
    }

    Hand Interfaces.IBorder.Hand
    {
      get
      {
        return hand;
      }
    }

    /// <summary>
    /// Each margin getter converts its inset to points and returns 0 when the margin element or
    /// that inset is absent, so a border with no margin reports 0 on all four sides.
    /// </summary>
    float Interfaces.IBorder.MarginTop
    {
      get
      {
        if (Margin != null && Margin.topInset != null)
        {
          return Margin.topInset.ValueInPoints;
        }
        return 0;
      }
    }

    float Interfaces.IBorder.MarginBottom
    {
      get
      {
        if (Margin != null && Margin.bottomInset != null)
        {
          return Margin.bottomInset.ValueInPoints;
        }
        return 0;
      }
    }

    float Interfaces.IBorder.MarginRight
    {
      get
      {
        if (Margin != null && Margin.rightInset != null)
        {
          return Margin.rightInset.ValueInPoints;
        }
        return 0;
      }
    }

    float Interfaces.IBorder.MarginLeft
    {
      get
      {
        if (Margin != null && Margin.leftInset != null)
        {
          return Margin.leftInset.ValueInPoints;
        }
        return 0;
      }
    }

    Presence Interfaces.IBorder.Presence
    {
      get
      {
        return presence;
      }
    }

    public override XElement SerializeRecur()
    {
      XElement ret = new XElement("border");
      // The enum attributes are always written when there is no template; with a template, each
      // one is written only if it differs from the template's value. relevant is written only when
      // it is set.
      if (TemplateRef == null || TemplateRef != null && _break != (TemplateRef as Border)._break)
      {
        ret.Add(new XAttribute("break", EnumHelpers.GetStringValue(_break)));
      }
      if (TemplateRef == null || TemplateRef != null && hand != (TemplateRef as Border).hand)
      {
        ret.Add(new XAttribute("hand", EnumHelpers.GetStringValue(hand)));
      }
      if (TemplateRef == null || TemplateRef != null && presence != (TemplateRef as Border).presence)
      {
        ret.Add(new XAttribute("presence", EnumHelpers.GetStringValue(presence)));
      }
      if (relevant != null)
      {
        if (TemplateRef == null || relevant != (TemplateRef as Border)?.relevant)
        {
          ret.Add(new XAttribute("relevant", relevant));
        }
      }

      return SerializeRecur(ret);
    }

    /// <summary>
    /// Makes sure at least one edge, one corner and a margin exist by appending default-constructed
    /// nodes, then has each child validate itself.
    /// </summary>
    public override void ValidateDOM()
    {
      if (Edges.Count == 0)
      {
        nodes.append(new Edge());
      }

      if (Corners.Count == 0)
      {
        nodes.append(new Corner());
      }

      if (Margin == null)
      {
        nodes.append(new Margin());
      }

      foreach (XFANode node in XFANodes)
      {
        node.ValidateDOM();
      }
    }

    public override XFANode Clone()
    {
      return new Border(this);
    }

    public override void ApplyXAttributes(XElement pElem)
    {
      XAttribute attrib = null;


      // Enum.TryParse sets the out field to the enum's default on failure, so an unrecognised or
      // differently cased value resets the field instead of leaving it unchanged.
      if ((attrib = pElem.Attribute("presence")) != null) { Enum.TryParse(attrib.Value, out presence); }
      if ((attrib = pElem.Attribute("hand")) != null) { Enum.TryParse(attrib.Value, out hand); }
      if ((attrib = pElem.Attribute("break")) != null) { Enum.TryParse(attrib.Value, out _break); }
      if ((attrib = pElem.Attribute("relevant")) != null) { relevant = attrib.Value; }
    }

    public override List<Tuple<string, int>> GetMethods()
    {
      List<Tuple<string, int>> methodList = new List<Tuple<string, int>>();
      methodList.AddRange(_methods);
      methodList.AddRange(base.GetMethods());
      return methodList;
    }

    public override List<string> GetProperties()
    {
      List<string> propertyList = new List<string>();
      propertyList.AddRange(_properties);
      propertyList.AddRange(base.GetProperties());
      return propertyList;
    }

    /// <summary>
    /// Enum.Parse throws on an unknown name. The catch then returns false, and the field keeps its
    /// old value because the assignment never completes. For example, setting hand to "foo" leaves
    /// hand as it was and returns false.
    /// </summary>
    public override bool SetXFAProperty(string pPropertyName, JSXFAVal pValue)
    {
      try
      {
        switch (pPropertyName)
        {
          case "break":
            LOG_DEBUG_SCRIPTING_MSG($"{pPropertyName} Set not implemented");
            _break = (CloseOpen)Enum.Parse(typeof(CloseOpen), JSArgConvert.ToStr(pValue.JSValue));
            // Changes to break, hand and presence notify the parent container when there is one; a
            // change to relevant sends no notification.
            if(ParentContainer != null)

            ParentContainer.TriggerPropertyChangeEvent();
            return true;
          case "hand":
            LOG_DEBUG_SCRIPTING_MSG($"{pPropertyName} Set not implemented");
            hand = (Hand)Enum.Parse(typeof(Hand), JSArgConvert.ToStr(pValue.JSValue));
            if (ParentContainer != null)

                ParentContainer.TriggerPropertyChangeEvent();
            return true;
          case "presence":
            presence = (Presence)Enum.Parse(typeof(Presence), JSArgConvert.ToStr(pValue.JSValue));
            if (ParentContainer != null)

                ParentContainer.TriggerPropertyChangeEvent(); 
            return true;
          case "relevant":
            LOG_DEBUG_SCRIPTING_MSG($"{pPropertyName} Set not implemented");
            relevant = JSArgConvert.ToStr(pValue.JSValue);
            return true;
          default:
            break;
        }
      }
      catch (Exception)
      {
        LOG_DEBUG_SCRIPTING_MSG($"{pPropertyName} set Exception thrown");
        return false;
      }
      // Names not handled above, and only those, are passed to the base class.
      return base.SetXFAProperty(pPropertyName, pValue);
    }

    public override bool IsXFAProperty(string pPropertyName)
    {
      if (_properties.Contains(pPropertyName))
      {
        return true;
      }
      return base.IsXFAProperty(pPropertyName);
    }

    /// <summary>
    /// The enum values are returned as their member names, which are the same form SetXFAProperty
    /// parses, so a value read by get can be passed back to set.
    /// </summary>
    public override JSXFAVal GetXFAProperty(string pPropertyName)
    {
      try
      {
        switch (pPropertyName)
        {
          case "break":
            LOG_DEBUG_SCRIPTING_MSG($"{pPropertyName} Get not implemented");
            return new JSXFAVal(jsXFAType.JSString, _break.ToString());
          case "hand":
            LOG_DEBUG_SCRIPTING_MSG($"{pPropertyName} Get not implemented");
            return new JSXFAVal(jsXFAType.JSString, hand.ToString());
          case "presence":
            return new JSXFAVal(jsXFAType.JSString, presence.ToString());
          case "relevant":
            LOG_DEBUG_SCRIPTING_MSG($"{pPropertyName} Get not implemented");
            return new JSXFAVal(jsXFAType.JSString, relevant);
          default:
            return base.GetXFAProperty(pPropertyName);
        }
      }
      catch (Exception)
      {
        LOG_DEBUG_SCRIPTING_MSG($"{pPropertyName} get Exception thrown");
        return new JSXFAVal(jsXFAType.JSVoid);
      }
    }
  }
}
