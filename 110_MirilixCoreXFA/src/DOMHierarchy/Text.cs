/*
 * Defines the XFA DOM node classes for the text, textEdit, timeStamp, toolTip, traversal and
 * traverse elements. ApplyXAttributes fills fields from an XElement, and the copy constructors
 * behind Clone copy those fields from a template node. SerializeRecur writes an attribute back
 * only when there is no TemplateRef (sometimes only when the value is not the default) or when it
 * differs from the template's value. Every class except ToolTip and Traversal exposes its
 * attributes to scripts through GetProperties, IsXFAProperty, GetXFAProperty and SetXFAProperty,
 * and hands unknown names to XFANode. Several setters then call
 * ParentContainer.TriggerPropertyChangeEvent.
 */
using Type = System.Type;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Mirilix.Core.XFA.Common;
using Mirilix.Core.XFA.DOMConfig;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMRoots.Interfaces;
using Mirilix.Core.XFA.PictureClause;
using System.Globalization;
namespace Mirilix.Core.XFA.DOMHierarchy {
  #region CLASS text
  /// <summary>
  /// Holds the character data of a text element plus its maxChars and rid attributes.
  /// </summary>
  internal class Text : XFANode {
    // CONST_*: Message names its text children by them (the XFA spec's element name and message names)
    public const string CONST_Text = "text";
    public const string CONST_NullTest = "nullTest";
    public const string CONST_ScriptTest = "scriptTest";
    public const string CONST_FormatTest = "formatTest";
    public override string className => "text";
    /// <summary>
    /// -1 stands for "not set": SerializeRecur omits it when there is no template. A maxChars
    /// attribute that does not parse as an integer leaves it at -1.
    /// </summary>
    public int maxChars = -1;
    public string rid;
    private string pcdata;
    public Text() { }
    /// <summary>
    /// A name given here makes the node non-transparent, because IsTransparent only checks whether
    /// _name is null or empty.
    /// </summary>
    public Text(string pName): base() { _name = pName; }
    public Text(XElement pElem) : base(pElem) { ApplyXAttributes(pElem); }
    /// <summary>
    /// Copies attributes and character data from the template; Clone relies on this.
    /// </summary>
    public Text(Text pTemplate) : base(pTemplate) {
      maxChars = pTemplate.maxChars;
      rid = pTemplate.rid;
      pcdata = pTemplate.PCData;
    }
    public override XFANode Clone() { return new Text(this); }
    /// <summary>
    /// maxChars is parsed with XFAUtil.NFI and NumberStyles.Integer, so maxChars="12" gives 12. The
    /// field is only overwritten when parsing succeeds.
    /// </summary>
    public override void ApplyXAttributes(XElement pElem) {
      int _Val = 0;
      XAttribute a = null;
      if ((a = pElem.Attribute("maxChars")) != null && int.TryParse(a.Value, NumberStyles.Integer, XFAUtil.NFI, out _Val))
        maxChars = _Val;
      if ((a = pElem.Attribute("rid")) != null)
        rid = a.Value;
      // XElement.Value joins all descendant text, so an element with no text yields an empty
      // string, not null.
      pcdata = pElem.Value;
    }
    public string PCData { get { return pcdata; } set { pcdata = value; } }
    /// <summary>
    /// Falls back to an empty string when no character data was ever set.
    /// </summary>
    public override string ToString() { return this.PCData ?? string.Empty; }
    public override bool IsTransparent {
      get {
        if (String.IsNullOrEmpty(_name))
          return true;
        return false;
      }
    }
    /// <summary>
    /// True only when the direct parent node's className is "variables"; deeper ancestors are not
    /// checked.
    /// </summary>
    public override bool IsVariable {
      get {
        if (parent != null && parent.className == "variables")
          return true;
        return false;
      }
    }
    #region serialization
    /// <summary>
    /// maxChars is emitted when it is not -1 and there is no template, or when it differs from the
    /// template. Example: template 10 and this 10 omits it; this 20 writes "20". If TemplateRef is
    /// not a Text, the nullable comparison yields a difference, so maxChars is written.
    /// </summary>
    public override XElement SerializeRecur() {
      XElement _Element = new XElement("text");
      if ((TemplateRef == null && maxChars != -1) || (TemplateRef != null && maxChars != (TemplateRef as Text)?.maxChars))
        _Element.Add(new XAttribute("maxChars", maxChars.ToString()));
      if (rid != null && (TemplateRef == null || rid != (TemplateRef as Text)?.rid))
        _Element.Add(new XAttribute("rid", rid));
      // The node's own text wins when it is non-empty. When it is empty, the template's non-null
      // text is written instead, so an emptied node serializes with the template's content.
      if (!String.IsNullOrEmpty(pcdata))
        _Element.Value = pcdata;
      else if (TemplateRef != null && (TemplateRef as Text)?.pcdata != null)
        _Element.Value = (TemplateRef as Text).pcdata;
      return SerializeRecur(_Element);
      }
    #endregion
    #region scripting
    #region property
    /// <summary>
    /// Hides the base list with new; GetProperties places these names before the base class's
    /// names.
    /// </summary>
    private new static List<string> _properties = new List<string> {
      { "maxChars" },
      { "value" }
    };

    public override List<string> GetProperties() {
      List<string> _ListRet = new List<string>();
      _ListRet.AddRange(_properties);
      _ListRet.AddRange(base.GetProperties());
      return _ListRet;
    }

    /// <summary>
    /// Parse failures, such as a non-integer maxChars or a value the conversion rejects, are
    /// caught, logged, and reported as false.
    /// </summary>
    public override bool SetXFAProperty(string pPropertyName, JSXFAVal pValue) {
      try {
        switch (pPropertyName) {
          case "maxChars" :
          // Int32.Parse with XFAUtil.NFI throws on text like "abc", which lands in the catch
          // below.
          maxChars = Int32.Parse(JSArgConvert.ToStr(pValue.JSValue), XFAUtil.NFI);
          if (ParentContainer != null) {
            // For a Field container, the field's current RawValue is passed back into SetRawValue
            // with true before the change event fires.
            if (ParentContainer is Field)
              (ParentContainer as Field).SetRawValue((ParentContainer as Field).RawValue, true);
            ParentContainer.TriggerPropertyChangeEvent();
          }
          return true;
          case "value" :
          // PCData is stored first on both paths below, so the text node holds the new value even
          // when the container takes over.
          this.PCData = JSArgConvert.ToStr(pValue.JSValue);
          // When this text sits directly inside the container's value node, the assignment is
          // forwarded to the container's rawValue property and no change event is raised here.
          // Otherwise the container is only notified.
          if (ParentContainer != null && ParentContainer.GetNode("value") == this.parent) {
            ParentContainer.SetXFAProperty("rawValue", pValue);
            return true;
          }
            if (ParentContainer != null)
              ParentContainer.TriggerPropertyChangeEvent();
            return true;
            default: break;
          }
      }
      catch (Exception) {
        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " set Exception thrown");
        return false;
      }
      // Names not handled above, and values that reach no case, go to the base class.
      return base.SetXFAProperty(pPropertyName, pValue);
    }
    public override bool IsXFAProperty(string pPropertyName) {
      if (_properties.Contains(pPropertyName))
        return true;
      return base.IsXFAProperty(pPropertyName);
    }
    public override JSXFAVal GetXFAProperty(string pPropertyName) {
      try {
        switch (pPropertyName) {
          case "maxChars" :
          // Each read of maxChars or value is reported to XFARoot.RegisterDependency before the
          // value is returned.
          XFARoot.RegisterDependency(this);
          // maxChars is returned as a string, so an unset value reads as "-1".
          return new JSXFAVal(jsXFAType.JSString, maxChars.ToString());
          case "value" :
          XFARoot.RegisterDependency(this);
          // Returns pcdata as it is, which can be null.
          return new JSXFAVal(jsXFAType.JSString, pcdata);
          default: break;
        }
      }
      catch (Exception) {
        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " get Exception thrown");
        return new JSXFAVal(jsXFAType.JSVoid, null);
      }
      return base.GetXFAProperty(pPropertyName);
    }
    #endregion
    #endregion
  }
  #endregion
  #region CLASS textEdit
  /// <summary>
  /// Models a textEdit UI element: rich-text, scroll and multi-line settings, with border, comb,
  /// extras and margin children.
  /// </summary>
  internal class TextEdit : XFANode {
    public override string className => "textEdit";
    /// <summary>
    /// AllowRichText members carry a leading underscore because C# identifiers cannot start with a
    /// digit. _0 also means "not set explicitly" to the allowRichText getter.
    /// </summary>
    private AllowRichText _allowRichText = AllowRichText._0;
    public ScrollPolicy hScrollPolicy;
    public BinaryValue multiLine;
    public ScrollPolicy vScrollPolicy;
    public TextEdit() { }
    public TextEdit(XElement pElem) : base(pElem) { ApplyXAttributes(pElem); }
    public TextEdit(TextEdit pTemplate) : base(pTemplate) {
      _allowRichText = pTemplate._allowRichText;
      hScrollPolicy = pTemplate.hScrollPolicy;
      multiLine = pTemplate.multiLine;
      vScrollPolicy = pTemplate.vScrollPolicy;
    }
    public override XFANode Clone() { return new TextEdit(this); }
    public override void ApplyXAttributes(XElement pElem) {
      XAttribute a = null;
      if ((a = pElem.Attribute("allowRichText")) != null)
        Enum.TryParse<AllowRichText>("_" + a.Value, out _allowRichText);
      if ((a = pElem.Attribute("hScrollPolicy")) != null)
        Enum.TryParse<ScrollPolicy>(a.Value, out hScrollPolicy);
      if ((a = pElem.Attribute("multiLine")) != null)
        Enum.TryParse<BinaryValue>(a.Value, out multiLine);
      if ((a = pElem.Attribute("vScrollPolicy")) != null)
        Enum.TryParse<ScrollPolicy>(a.Value, out vScrollPolicy);
    }

    #region children
    // class ordering
    private static IReadOnlyDictionary<string, Type> _childPropertyClassKeys = new Dictionary<string, Type> {
      { "border", typeof(Border) },
      { "comb", typeof(Comb) },
      { "extras", typeof(Extras) },
      { "margin", typeof(Margin) }
    };
    /// <summary>
    /// Tells the base class which element names are property children and which node type each one
    /// becomes.
    /// </summary>
    public override IReadOnlyDictionary<string, Type> ChildPropertyClassTypes { get { return _childPropertyClassKeys; } }
    /// <summary>
    /// Each accessor looks up the child by element name through GetNode and casts the result.
    /// </summary>
    public Border Border { get { return (Border)GetNode("border"); } }
    public Comb Comb { get { return (Comb)GetNode("comb"); } }
    public Extras Extras { get { return (Extras)GetNode("extras"); } }
    public Margin Margin { get { return (Margin)GetNode("margin"); } }

    #endregion

    /// <summary>
    /// An explicit non-_0 value wins. Otherwise the result is _1 when the parent Field or Draw has
    /// a value whose OneOfChild is ExData, and _0 in every other case. Example: no attribute, and a
    /// field value holding exData, reports _1.
    /// </summary>
    public AllowRichText allowRichText {
      get {
        if (_allowRichText != AllowRichText._0)
            return _allowRichText;
        else if (ParentContainer is Field) {
            Field _FieldRef = ParentContainer as Field;
            if (_FieldRef != null)
              if (_FieldRef.Value != null)
                if (_FieldRef.Value.OneOfChild is ExData)
                    return AllowRichText._1;
          }
        else if (ParentContainer is Draw) {
            Draw _DrawRef = ParentContainer as Draw;
            if (_DrawRef != null)
              if (_DrawRef.Value != null)
                if (_DrawRef.Value.OneOfChild is ExData)
                    return AllowRichText._1;
          }
        return AllowRichText._0;
        }
    }
    #region serialization
    /// <summary>
    /// Without a template, all four attributes are always written, even at their defaults. With a
    /// template, only the ones that differ are written. The direct cast assumes TemplateRef is a
    /// TextEdit.
    /// </summary>
    public override XElement SerializeRecur() {
      XElement _Element = new XElement("textEdit");
      // Serializes the raw field, not the computed allowRichText, so rich text inferred from an
      // ExData value is never written out.
      if (TemplateRef == null || (TemplateRef != null && _allowRichText != ((TextEdit)TemplateRef)._allowRichText))
        _Element.Add(new XAttribute("allowRichText", _allowRichText.GetStringValue()));
      if (TemplateRef == null || (TemplateRef != null && hScrollPolicy != ((TextEdit)TemplateRef).hScrollPolicy))
        _Element.Add(new XAttribute("hScrollPolicy", hScrollPolicy.GetStringValue()));
      if (TemplateRef == null || (TemplateRef != null && multiLine != ((TextEdit)TemplateRef).multiLine))
        _Element.Add(new XAttribute("multiLine", multiLine.GetStringValue()));
      if (TemplateRef == null || (TemplateRef != null && vScrollPolicy != ((TextEdit)TemplateRef).vScrollPolicy))
        _Element.Add(new XAttribute("vScrollPolicy", vScrollPolicy.GetStringValue()));
      return SerializeRecur(_Element);
      }
    #endregion
    #region DOM construction
    /// <summary>
    /// Adds a Comb and a Margin when either is missing, then validates every child. Appending first
    /// means the new nodes are also validated in the loop.
    /// </summary>
    public override void ValidateDOM() {
      if (Comb == null)
        nodes.append(new Comb());
      if (Margin == null)
        nodes.append(new Margin());
        foreach (XFANode _Node in XFANodes)
          _Node.ValidateDOM();
      }
    #endregion
    #region scripting
    #region property
    private new static List<string> _properties = new List<string> {
      { "allowRichText" },
      { "hScrollPolicy" },
      { "multiLine" },
      { "vScrollPolicy" }
    };

    public override List<string> GetProperties() {
      List<string> _ListRet = new List<string>();
      _ListRet.AddRange(_properties);
      _ListRet.AddRange(base.GetProperties());
      return _ListRet;
    }

    public override bool SetXFAProperty(string pPropertyName, JSXFAVal pValue) {
      try {
        switch (pPropertyName) {
          case "allowRichText" :
          // Script text gets the "_" prefix before Enum.Parse, so "1" becomes _1. An unknown value
          // throws and the setter returns false.
          this._allowRichText = (AllowRichText)Enum.Parse(typeof(AllowRichText), "_" + JSArgConvert.ToStr(pValue.JSValue));
          if (ParentContainer != null)
            ParentContainer.TriggerPropertyChangeEvent();
          return true;
          case "hScrollPolicy" :
          // Scroll policies must match an enum member name exactly, with no prefix.
          this.hScrollPolicy = (ScrollPolicy)Enum.Parse(typeof(ScrollPolicy), JSArgConvert.ToStr(pValue.JSValue));
          if (ParentContainer != null)
            ParentContainer.TriggerPropertyChangeEvent();
          return true;
          case "multiLine" :
          // The multiLine setter also prepends "_", so scripts pass "0" or "1".
          this.multiLine = (BinaryValue)Enum.Parse(typeof(BinaryValue), "_" + JSArgConvert.ToStr(pValue.JSValue));
          if (ParentContainer != null)
            ParentContainer.TriggerPropertyChangeEvent();
          return true;
          case "vScrollPolicy" :
          LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
          // The value is still parsed and stored, and the container is notified, after the log
          // line.
          this.vScrollPolicy = (ScrollPolicy)Enum.Parse(typeof(ScrollPolicy), JSArgConvert.ToStr(pValue.JSValue));
          if (ParentContainer != null)
            ParentContainer.TriggerPropertyChangeEvent();
          return true;
          default: break;
        }
      }
      catch (Exception) {
        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " set Exception thrown");
        return false;
      }
      return base.SetXFAProperty(pPropertyName, pValue);
    }
    public override bool IsXFAProperty(string pPropertyName) {
      if (_properties.Contains(pPropertyName))
        return true;
      return base.IsXFAProperty(pPropertyName);
    }
    public override JSXFAVal GetXFAProperty(string pPropertyName) {
      try {
        switch (pPropertyName) {
          case "allowRichText" :
          // Uses the computed property, so scripts see rich text that is inferred from an ExData
          // value.
          return new JSXFAVal(jsXFAType.JSString, allowRichText.GetStringValue());
          case "hScrollPolicy" :
          LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
          return new JSXFAVal(jsXFAType.JSString, hScrollPolicy.ToString());
          case "multiLine" :
          LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
          // Substring(1) drops the leading underscore of the member name, turning _1 into "1" to
          // mirror the setter's prefix.
          return new JSXFAVal(jsXFAType.JSString, multiLine.ToString().Substring(1));
          case "vScrollPolicy" :
          LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
          return new JSXFAVal(jsXFAType.JSString, vScrollPolicy.ToString());
          default: break;
        }
      }
      catch (Exception) {
        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " get Exception thrown");
        return new JSXFAVal(jsXFAType.JSVoid, null);
      }
      return base.GetXFAProperty(pPropertyName);
    }
    #endregion
    #endregion
  }
  #endregion
  #region CLASS timeStamp
  /// <summary>
  /// Models a timeStamp element: an optional server string and a type value.
  /// </summary>
  internal class TimeStamp : XFANode {
    public override string className => "timeStamp";
    public string server;
    public OptionalRequired type;
    public TimeStamp() { }
    public TimeStamp(XElement pElem) : base(pElem) { ApplyXAttributes(pElem); }
    public TimeStamp(TimeStamp pTemplate) : base(pTemplate) {
      server = pTemplate.server;
      type = pTemplate.type;
    }
    public override XFANode Clone() { return new TimeStamp(this); }
    public override void ApplyXAttributes(XElement pElem) {
      XAttribute a = null;
      // On a failed parse, TryParse leaves the enum's zero value in type.
      if ((a = pElem.Attribute("type")) != null)
        Enum.TryParse<OptionalRequired>(a.Value, out type);
      if ((a = pElem.Attribute("server")) != null)
        server = a.Value;
    }
    #region serialization
    public override XElement SerializeRecur() {
      XElement _Element = new XElement("timeStamp");
      // server is only written when set. type is always written without a template, and with one
      // only when it differs (the nullable comparison counts a non-TimeStamp template as
      // different).
      if (server != null && (TemplateRef == null || server != (TemplateRef as TimeStamp)?.server))
        _Element.Add(new XAttribute("server", server));
      if (TemplateRef == null || type != (TemplateRef as TimeStamp)?.type)
        _Element.Add(new XAttribute("type", type.GetStringValue()));
      return SerializeRecur(_Element);
      }
    #endregion
    #region scripting
    #region property
    private new static List<string> _properties = new List<string> {
      { "server" },
      { "type" }
    };

    public override List<string> GetProperties() {
      List<string> _ListRet = new List<string>();
      _ListRet.AddRange(_properties);
      _ListRet.AddRange(base.GetProperties());
      return _ListRet;
    }

    /// <summary>
    /// Neither setter notifies the parent container. An invalid type name throws and returns false.
    /// </summary>
    public override bool SetXFAProperty(string pPropertyName, JSXFAVal pValue) {
      try {
        switch (pPropertyName) {
          case "server" :
          LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
          this.server = JSArgConvert.ToStr(pValue.JSValue);
          return true;
          case "type" :
          LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
          this.type = (OptionalRequired)Enum.Parse(typeof(OptionalRequired), JSArgConvert.ToStr(pValue.JSValue));
          return true;
          default: break;
        }
      }
      catch (Exception) {
        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " set Exception thrown");
        return false;
      }
      return base.SetXFAProperty(pPropertyName, pValue);
    }
    public override bool IsXFAProperty(string pPropertyName) {
      if (_properties.Contains(pPropertyName))
        return true;
      return base.IsXFAProperty(pPropertyName);
    }
    public override JSXFAVal GetXFAProperty(string pPropertyName) {
      try {
        switch (pPropertyName) {
          case "server" :
          LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
          // Returns server as it is, which is null when the attribute was absent.
          return new JSXFAVal(jsXFAType.JSString, server);
          case "type" :
          LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
          return new JSXFAVal(jsXFAType.JSString, type.ToString());
          default: break;
        }
      }
      catch (Exception) {
        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " get Exception thrown");
        return new JSXFAVal(jsXFAType.JSVoid, null);
      }
      return base.GetXFAProperty(pPropertyName);
    }
    #endregion
    #endregion
  }
  #endregion
  #region CLASS toolTip
  /// <summary>
  /// Only the rid attribute is handled here; all other behaviour comes from XFATextNode.
  /// </summary>
  internal class ToolTip : XFATextNode {
    public override string className => "toolTip";
    public string rid;
    public ToolTip() { }
    public ToolTip(XElement pElem) : base(pElem) { ApplyXAttributes(pElem); }
    public ToolTip(ToolTip pTemplate) : base(pTemplate) { rid = pTemplate.rid; }
    public override XFANode Clone() { return new ToolTip(this); }
    public override void ApplyXAttributes(XElement pElem) {
      XAttribute a = null;
      if ((a = pElem.Attribute("rid")) != null)
        rid = a.Value;
    }
    #region serialization
    /// <summary>
    /// rid is written when set and either there is no template or it differs from the template's
    /// rid.
    /// </summary>
    public override XElement SerializeRecur() {
      XElement _Element = new XElement("toolTip");
      if (rid != null && (TemplateRef == null || rid != (TemplateRef as ToolTip)?.rid))
        _Element.Add(new XAttribute("rid", rid));
      return SerializeRecur(_Element);
      }
    #endregion
  }
  #endregion
  #region CLASS traversal
  /// <summary>
  /// Has no attributes. It declares extras as a property child and traverse as its children node
  /// type.
  /// </summary>
  internal class Traversal : XFANode {
    public override string className => "traversal";
    public Traversal() { }
    public Traversal(XElement pElem) : base(pElem) { ApplyXAttributes(pElem); }
    public Traversal(Traversal pTemplate) : base(pTemplate) { }
    public override XFANode Clone() { return new Traversal(this); }
    /// <summary>
    /// Nothing to read, since traversal carries no attributes of its own.
    /// </summary>
    public override void ApplyXAttributes(XElement pElem) {  }

    #region children
    // class ordering
    private static IReadOnlyDictionary<string, Type> _childPropertyClassKeys = new Dictionary<string, Type> {
      { "extras", typeof(Extras) }
    };
    public override IReadOnlyDictionary<string, Type> ChildPropertyClassTypes { get { return _childPropertyClassKeys; } }
    private static IReadOnlyDictionary<string, Type> _childrenClassKeys = new Dictionary<string, Type> {
      { "traverse", typeof(Traverse) }
    };
    public override IReadOnlyDictionary<string, Type> ChildrenClassTypes { get { return _childrenClassKeys; } }
    public Extras Extras { get { return (Extras)GetNode("extras"); } }

    #endregion
  }
  #endregion
  #region CLASS traverse
  /// <summary>
  /// Models one traverse entry: an operation and a ref string, with optional extras and script
  /// children.
  /// </summary>
  internal class Traverse : XFANode {
    public override string className => "traverse";
    public TraverseOperation operation;
    /// <summary>
    /// "0" is the default ref; SerializeRecur leaves it out when there is no template.
    /// </summary>
    private string _ref = "0";
    public Traverse() { }
    public Traverse(XElement pElem) : base(pElem) { ApplyXAttributes(pElem); }
    public Traverse(Traverse pTemplate) : base(pTemplate) {
      operation = pTemplate.operation;
      _ref = pTemplate._ref;
    }
    public override XFANode Clone() { return new Traverse(this); }
    public override void ApplyXAttributes(XElement pElem) {
      XAttribute a = null;
      if ((a = pElem.Attribute("operation")) != null)
        Enum.TryParse<TraverseOperation>(a.Value, out operation);
      if ((a = pElem.Attribute("ref")) != null)
        _ref = a.Value;
    }

    #region children
    // class ordering
    private static IReadOnlyDictionary<string, Type> _childPropertyClassKeys = new Dictionary<string, Type> {
      { "extras", typeof(Extras) },
      { "script", typeof(Script) }
    };
    public override IReadOnlyDictionary<string, Type> ChildPropertyClassTypes { get { return _childPropertyClassKeys; } }
    public Extras Extras { get { return (Extras)GetNode("extras"); } }
    public Script Script { get { return (Script)GetNode("script"); } }

    #endregion
    #region property
    /// <summary>
    /// The node's name always follows its operation, whatever _name holds.
    /// </summary>
    public override string name { get { return operation.ToString(); } }
    #endregion
    #region serialization
    public override XElement SerializeRecur() {
      XElement _Element = new XElement("traverse");
      // Without a template, operation is always written. With a template, it is written only when
      // different; the direct cast assumes the template is a Traverse.
      if (TemplateRef == null || (TemplateRef != null && operation != ((Traverse)TemplateRef).operation))
        _Element.Add(new XAttribute("operation", operation.GetStringValue()));
      // Example: ref "0" with no template is omitted; ref "next" is written. With a template, ref
      // is written only when it differs.
      if ((TemplateRef == null && _ref != "0") || (TemplateRef != null && _ref != ((Traverse)TemplateRef)._ref))
        _Element.Add(new XAttribute("ref", _ref.ToString()));
      return SerializeRecur(_Element);
      }
    #endregion
    #region scripting
    #region property
    private new static List<string> _properties = new List<string> {
      { "operation" },
      { "ref" }
    };

    public override List<string> GetProperties() {
      List<string> _ListRet = new List<string>();
      _ListRet.AddRange(_properties);
      _ListRet.AddRange(base.GetProperties());
      return _ListRet;
    }

    public override bool SetXFAProperty(string pPropertyName, JSXFAVal pValue) {
      try {
        switch (pPropertyName) {
          case "operation" :
          this.operation = (TraverseOperation)Enum.Parse(typeof(TraverseOperation), JSArgConvert.ToStr(pValue.JSValue));
          // _name is updated along with operation so the stored name matches the name getter.
          this._name = this.operation.ToString();
          return true;
          case "ref" :
          LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
          // The ref text is stored as given, without validation.
          this._ref = JSArgConvert.ToStr(pValue.JSValue);
          return true;
          default: break;
        }
      }
      catch (Exception) {
        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " set Exception thrown");
        return false;
      }
      return base.SetXFAProperty(pPropertyName, pValue);
    }
    public override bool IsXFAProperty(string pPropertyName) {
      if (_properties.Contains(pPropertyName))
        return true;
      return base.IsXFAProperty(pPropertyName);
    }
    public override JSXFAVal GetXFAProperty(string pPropertyName) {
      try {
        switch (pPropertyName) {
          case "operation" :
          return new JSXFAVal(jsXFAType.JSString, operation.ToString());
          case "ref" :
          return new JSXFAVal(jsXFAType.JSString, _ref);
          // "name" is answered here from operation, but it is not in _properties, so IsXFAProperty
          // defers to the base class for it.
          case "name" :
          return new JSXFAVal(jsXFAType.JSString, operation.ToString());
          default: break;
        }
      }
      catch (Exception) {
        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " get Exception thrown");
        return new JSXFAVal(jsXFAType.JSVoid, null);
      }
      // Any other property name goes to the base class.
      return base.GetXFAProperty(pPropertyName);
    }
    #endregion
    #endregion
  }
  #endregion
}
