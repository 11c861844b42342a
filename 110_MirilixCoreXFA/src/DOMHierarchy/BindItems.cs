using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Mirilix.Core.XFA.Common;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMRoots.Interfaces;

namespace Mirilix.Core.XFA.DOMHierarchy
{
  // Section 8.3 XFA Spec 3.3
  // Identifies a relationship between the data in the data storage (XML document)
  // and the data description in the XML Data Description (DD).
  // Attributes
  // connection Identifies the corresponding connection element to connect to a value from the data storage (XML document).
  // labelRef XPath expression that selects exactly one node in the data DOM that is to be bound as DD instance data for XFA items that contain descriptions of the value data,
  // such as boolean and integer data.
  // ref XPath expression that selects one or more nodes in the data DOM that is to be bound as instance data for a
  // particular XFA item. Simple value nodes are bound for fields, draw elements and other XFA items that contain simple values.
  // Whereas nodes that represent compound data (child nodes) are bound to subforms in the form object model (FOM).
  // valueRef XPath expression that selects exactly one value node in the data DOM that is to be bound as DD instance data for XFA items that contain descriptions of the value data,
  // such as boolean and integer data.
  internal class BindItems : XFANode
  {
    private string connection = null;
    
    private string labelRef = null;
    
    private string _ref = null;
    private string valueRef = null;
    
    public override string className => "bindItems";

    public BindItems()
    {
    }

    /// <summary>
    /// Reads this element's own attributes after the base constructor has run; attributes absent
    /// from the markup keep their null defaults.
    /// </summary>
    public BindItems(XElement pElem)
      : base(pElem)
    {
      ApplyXAttributes(pElem);
    }

    /// <summary>
    /// Copy constructor used by Clone; the strings are shared, which is harmless because strings
    /// are immutable.
    /// </summary>
    public BindItems(BindItems pBindItems) : base(pBindItems)
    {
      connection = pBindItems.connection;
      labelRef = pBindItems.labelRef;
      _ref = pBindItems._ref;
      valueRef = pBindItems.valueRef;
    }

    public override XFANode Clone()
    {
      return new BindItems(this);
    }

    public override void ApplyXAttributes(XElement pElem)
    {
      XAttribute attrib = null;
      // Each attribute overwrites its field only when present, so calling this again on a second
      // element layers its values over the first.
      if ((attrib = pElem.Attribute("connection")) != null) { connection = attrib.Value; }
      if ((attrib = pElem.Attribute("labelRef")) != null) { labelRef = attrib.Value; }
      if ((attrib = pElem.Attribute("ref")) != null) { _ref = attrib.Value; }
      if ((attrib = pElem.Attribute("valueRef")) != null) { valueRef = attrib.Value; }
    }

    public override XElement SerializeRecur()
    {
      XElement ret = new XElement("bindItems");
      if (connection != null)
      {
        // Writes the attribute only when there is no template node or the value differs from it,
        // so an unchanged copy serializes to a bare element.
        if (TemplateRef == null || connection != (TemplateRef as BindItems)?.connection)
        {
          ret.Add(new XAttribute("connection", connection));
        }
      }

      if (labelRef != null)
      {
        if (TemplateRef == null || labelRef != (TemplateRef as BindItems)?.labelRef)
        {
          ret.Add(new XAttribute("labelRef", labelRef));
        }
      }

      if (_ref != null)
      {
        // The field is named _ref because ref is a C# keyword; the XML attribute name stays "ref".
        if (TemplateRef == null || _ref != (TemplateRef as BindItems)?._ref)
        {
          ret.Add(new XAttribute("ref", _ref));
        }
      }
      if (valueRef != null)
      {
        if (TemplateRef == null || valueRef != (TemplateRef as BindItems)?.valueRef)
        {
          ret.Add(new XAttribute("valueRef", valueRef));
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
    /// Only connection, labelRef and valueRef can be set from script; "ref" is not in the property
    /// list and falls through to the base class.
    /// </summary>
    public override bool SetXFAProperty(string pPropertyName, JSXFAVal pValue)
    {
      try
      {
        switch (pPropertyName)
        {
          case "connection":
            LOG_DEBUG_SCRIPTING_MSG($"{pPropertyName} Set not implemented");
            // The value is stored even though the debug message says set is not implemented; the
            // message does not stop the assignment.
            connection = JSArgConvert.ToStr(pValue.JSValue);
            return true;

          case "labelRef":
            LOG_DEBUG_SCRIPTING_MSG($"{pPropertyName} Set not implemented");
            labelRef = JSArgConvert.ToStr(pValue.JSValue);
            return true;

          case "valueRef":
            LOG_DEBUG_SCRIPTING_MSG($"{pPropertyName} Set not implemented");
            valueRef = JSArgConvert.ToStr(pValue.JSValue);
            return true;

          default:
            break;
        }
      }
      catch (Exception)
      {
        // A failed conversion is reported to the script as false rather than thrown, and the field
        // keeps its previous value.
        LOG_DEBUG_SCRIPTING_MSG($"{pPropertyName} set Exception thrown");
        return false;
      }
      // Reached only for names the switch did not handle, so the base class resolves the shared
      // properties.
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

    public override JSXFAVal GetXFAProperty(string pPropertyName)
    {
      try
      {
        switch (pPropertyName)
        {
          case "connection":
            LOG_DEBUG_SCRIPTING_MSG($"{pPropertyName} Get not implemented");
            return new JSXFAVal(jsXFAType.JSString, connection);

          case "labelRef":
            LOG_DEBUG_SCRIPTING_MSG($"{pPropertyName} Get not implemented");
            return new JSXFAVal(jsXFAType.JSString, labelRef);
            
          case "valueRef":
            LOG_DEBUG_SCRIPTING_MSG($"{pPropertyName} Get not implemented");
            return new JSXFAVal(jsXFAType.JSString, valueRef);
            
          default:
            return base.GetXFAProperty(pPropertyName);            
        }
      }
      catch (Exception)
      {
        LOG_DEBUG_SCRIPTING_MSG($"{pPropertyName} get Exception thrown");
        // Any exception while reading yields a void value, so script sees no value instead of an
        // error.
        return new JSXFAVal(jsXFAType.JSVoid);
      }
    }

    static private List<Tuple<string, int>> _methods = new List<Tuple<string, int>>();

    /// <summary>
    /// Names scripts may read and write on this node; GetProperties puts them ahead of the base
    /// class names.
    /// </summary>
    private static List<string> _properties = new List<String>
    {
      "connection", "labelRef", "valueRef"
    };
  }
}
