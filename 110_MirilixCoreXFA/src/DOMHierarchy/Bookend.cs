using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMRoots.Interfaces;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMHierarchy
{
  // 9.6 Section XDP Spec 3.3.
  // A bookend contains is inserted as a leaf child element at the very
  // beginning or very end of a subform, and is layed out to align with 
  // the top or bottom of page respectively. 
  // Bookends are defined by the Header and Footer elements. 
  // They are used particularly for presenting one or more pages of header and footer content respectively.
  // Attributes
  // leader The leader attribute references an element whose content is to be inserted at the very start of container.
  //trailer The trailer attribute references an element whose content is to be inserted at the very end of the containing subform.
  //Child Elements
  //Zero or one instances of extras.
  //Element Properties
  //presence default: inactive
  //previous pageContention
  //Element Attributes
  //className value
  //id value
  //name value
  //use value
  //usehref value
  internal class Bookend : XFANode
  {
    public override string className => "bookend";

    private string leader = null;

    private string trailer = null;
    private static List<Tuple<string, int>> _methods = new List<Tuple<string, int>>();

    private static List<string> _properties = new List<String>
    {
      "leader", "trailer"
    };

    public Bookend()
    {

    }

    public Bookend(XElement pElem)
      : base(pElem)
    {
      // Picks up leader and trailer from the markup; unspecified ones stay null and are never
      // serialized.
      ApplyXAttributes(pElem);

    }

    /// <summary>
    /// Clone support: copies the two references as strings, not the elements they point to.
    /// </summary>
    public Bookend(Bookend pBookend) : base(pBookend)
    {
      leader = pBookend.leader;
      trailer = pBookend.trailer;
    }

    public override XFANode Clone()
    {
      return new Bookend(this);
    }

    public override void ApplyXAttributes(XElement pElem)
    {
      XAttribute attrib = null;


      if ((attrib = pElem.Attribute("leader")) != null) { leader = attrib.Value; }
      if ((attrib = pElem.Attribute("trailer")) != null) { trailer = attrib.Value; }
    }

    public override XElement SerializeRecur()
    {
      XElement ret = new XElement("bookend");
 
      if (leader != null)
      {
        // Emits leader only when it differs from the template node, or when there is no template,
        // keeping output minimal.
        if (TemplateRef == null || leader != (TemplateRef as Bookend)?.leader)
        {
          ret.Add(new XAttribute("leader", leader));
        }
      }
      if (trailer != null)
      {
        if (TemplateRef == null || trailer != (TemplateRef as Bookend)?.trailer)
        {
          ret.Add(new XAttribute("trailer", trailer));
        }
      }
      return SerializeRecur(ret);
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
    /// Unlike BindItems, unknown names go to the base class from inside the try, so a base
    /// exception is also caught and returns false.
    /// </summary>
    public override bool SetXFAProperty(string pPropertyName, JSXFAVal pValue)
    {
      try
      {
        switch (pPropertyName)
        {
          case "leader":
            LOG_DEBUG_SCRIPTING_MSG($"{pPropertyName} Set not implemented");
            // Assignment happens despite the debug message; a script may set any string, and no
            // lookup of the referenced element is done here.
            leader = JSArgConvert.ToStr(pValue.JSValue);
            return true;
          case "trailer":
            LOG_DEBUG_SCRIPTING_MSG($"{pPropertyName} Set not implemented");
            trailer = JSArgConvert.ToStr(pValue.JSValue);
            return true;
          default:
            return base.SetXFAProperty(pPropertyName, pValue);
        }
      }
      catch (Exception)
      {
        LOG_DEBUG_SCRIPTING_MSG($"{pPropertyName} set Exception thrown");
        return false;
      }
    }

    public override bool IsXFAProperty(string pPropertyName)
    {
      if (_properties.Contains(pPropertyName))
      {
        return true;
      }
      return base.IsXFAProperty(pPropertyName);
    }

    public override JSXFAVal GetXFAProperty(string pPropertyName)
    {
      try
      {
        switch (pPropertyName)
        {
          case "leader":
            LOG_DEBUG_SCRIPTING_MSG($"{pPropertyName} Get not implemented");
            // A null leader is handed to script as a null string value, not as void.
            return new JSXFAVal(jsXFAType.JSString, leader);
          case "trailer":
            LOG_DEBUG_SCRIPTING_MSG($"{pPropertyName} Get not implemented");
            return new JSXFAVal(jsXFAType.JSString, trailer);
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
