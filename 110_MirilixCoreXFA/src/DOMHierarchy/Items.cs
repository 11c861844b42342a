namespace Mirilix.Core.XFA.DOMHierarchy
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    using Mirilix.Core.XFA.Common;
    using Mirilix.Core.XFA.DOMRoots;
    using Mirilix.Core.XFA.DOMRoots.Interfaces;

    /// <summary>
    /// Items DOM class
    /// </summary>
    internal class Items : XFANode
    {
        // ===================================================================
        // Class Key Members
        private static IReadOnlyDictionary<string, Type> _childrenClassKeys = new Dictionary<string, Type>
        { {"boolean", typeof(XFABoolean) },
          {"date", typeof(XFADate) },
          {"dateTime", typeof(XFADateTime) },
          {"decimal", typeof(XFADecimal) },
          {"exData", typeof(ExData) },
          {"float", typeof(XFAFloat) },
          {"image", typeof(XFAImage) },
          {"integer", typeof(Integer) },
          {"text", typeof(Text) },
          {"time", typeof(XFATime) }
        };

        // The list of properties implemented in this Mirilix extension
        private static List<string> _properties = new List<string>()
        { "presence",
          "ref",
          "save"
        };


        /// <summary>
        /// The XML Element name.
        /// This should be a unique key required by the parent class key.
        /// No two XML Nodes can share the same localName.
        /// </summary>
        public override string className => "items";


        // ===================================================================
        // non-static class members
        /// <summary>
        /// The presence attribute indicates whether the items are included. 
        /// include | exclude
        /// </summary>
        private Presence presence;

        /// <summary>
        /// The ref attribute identifies the candidate data uses to create the select options. 
        /// The value must be a valid SOM expression for data within the scope of the selectionData element 
        /// and must always return zero or more nodes when evaluated.
        /// </summary>
        private string _ref;


        /// <summary>
        /// The save attribute indicates whether the value of this element is stored. 
        /// 0 | 1
        /// </summary>
        private Save save;


        // ===================================================================
        // Constructors:

        public Items() : base()
        {
        }
        /// <summary>
        /// Builds the node from XML; fields not present as attributes keep their enum defaults and
        /// _ref stays null.
        /// </summary>
        public Items(XElement pElem)
           : base(pElem)
        {
            this.ApplyXAttributes(pElem);
        }
        /// <summary>
        /// Copy constructor used by Clone; all three attribute fields are copied so an unchanged
        /// clone serializes none of them.
        /// </summary>
        public Items(Items pTemplate)
            : base(pTemplate)
        {
            this.presence = pTemplate.presence;
            this._ref = pTemplate._ref;
            this.save = pTemplate.save;
        }

        public override XFANode Clone()
        {
            return new Items(this);
        }


        /// <summary>
        /// Set *XFA specific* XML Attributes on this Node, and any transient specialized member vars.
        /// </summary>
        /// <param name="pElem"></param>
        public override void ApplyXAttributes(XElement pElem)
        {
            //------------------------------------
            // Find the relevant XML Attributes
            XAttribute xAttrib = null;
            // Presence presence = include | exclude
            if ((xAttrib = pElem.Attribute("presence")) != null)
                Enum.TryParse<Presence>(xAttrib.Value, out this.presence);

            // Save save = 0 | 1
            if ((xAttrib = pElem.Attribute("save")) != null)
                Enum.TryParse<Save>("_" + xAttrib.Value, out this.save);

            // string ref
            if ((xAttrib = pElem.Attribute("ref")) != null)
                this._ref = xAttrib.Value;
        }

        /// <summary>
        /// Specialized Array of Triplets 
        ///     1) Key String: Case insensitive string value of the XML Element name
        ///     2) Type: The expected Type of the class which may resolve the Node, including polymorphism.
        /// Each XML Element can be mapped to a .NET Framework class with a common ancestor.
        /// This allows us to instantiate the correct class. 
        public override IReadOnlyDictionary<string, Type> ChildrenClassTypes => _childrenClassKeys;

        /// <summary>
        /// See base class description
        /// </summary>
        public override bool IsTransparent
        {
            get
            {
                // Unnamed items are transparent, so their children are treated as belonging to the
                // parent in scripting lookups; naming the element makes it visible.
                if (string.IsNullOrEmpty(_name))
                    return true;
                else
                    return false;
            }
        }


        /// <summary>
        /// Gets a list of child node Values
        /// </summary>
        public IReadOnlyList<string> ItemList
        {
            // Builds a new list on each read; later changes to the list do not reach the children.
            get
            {
                List<string> rv = new List<string>();

                // Only the ten value node types are collected, in child order; any other child is
                // skipped, so an empty or value-free items yields an empty list.
                foreach (XFATreeNode node in Children)
                {
                    if (node is XFABoolean)
                        rv.Add((node as XFABoolean).PCData);
                    else if (node is XFADate)
                        rv.Add((node as XFADate).PCData);
                    else if (node is XFADateTime)
                        rv.Add((node as XFADateTime).PCData);
                    else if (node is XFADecimal)
                        rv.Add((node as XFADecimal).PCData);
                    else if (node is ExData)
                        rv.Add((node as ExData).PCData);
                    else if (node is XFAFloat)
                        rv.Add((node as XFAFloat).PCData);
                    else if (node is XFAImage)
                        rv.Add((node as XFAImage).PCData);
                    else if (node is Integer)
                        rv.Add((node as Integer).PCData);
                    else if (node is XFA.DOMHierarchy.Text)
                        rv.Add((node as XFA.DOMHierarchy.Text).PCData);
                    else if (node is XFATime)
                        rv.Add((node as XFATime).PCData);
                }

                return rv;
            }
        }

        /// <summary>
        /// Serializes *XFA specific* XML Attributes on this Node. 
        /// </summary>
        /// <param name="pElem"></param>
        public override XElement SerializeRecur()
        {
            XElement rv = new XElement(this.className);

            // The null-conditional cast means a template of another type compares against null and
            // the attribute is written.
            if (this.TemplateRef == null || (this.TemplateRef != null && this.presence != (this.TemplateRef as Items)?.presence))
                rv.Add(new XAttribute("presence", this.presence.GetStringValue()));

            // A null _ref is never written, even without a template, since XAttribute cannot hold
            // a null value.
            if (this._ref != null)
                if (this.TemplateRef == null || this._ref != (this.TemplateRef as Items)?._ref)
                    rv.Add(new XAttribute("ref", this._ref));

            // Written whenever there is no template, so a fresh node always emits save even at its
            // default.
            if (this.TemplateRef == null || (this.TemplateRef != null && this.save != (this.TemplateRef as Items)?.save))
                rv.Add(new XAttribute("save", this.save.GetStringValue()));

            return SerializeRecur(rv);

        }

        public override List<string> GetProperties()
        {
            List<string> rvList = new List<string>();
            rvList.AddRange(Items._properties);
            rvList.AddRange(base.GetProperties());
            return rvList;
        }


        public override bool SetXFAProperty(string pPropertyName, JSXFAVal pValue)
        {
            try
            {
                switch (pPropertyName)
                {
                    case "presence":    // The presence attribute indicates whether the items are included when generating dynamic structures. 
                                        // The following table describes the permissible values.
                                        // include | exclude
                        {
                            // Enum.Parse throws on a name that is not a Presence member; the catch
                            // returns false and presence keeps its old value.
                            presence = (Presence)Enum.Parse(typeof(Presence), JSArgConvert.ToStr(pValue.JSValue));
                            return true;
                        }

                    case "ref":    // The ref attribute indicates the list of items used to generate dynamic structures. 
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                            // Stored as given, with no check of the SOM expression.
                            _ref = JSArgConvert.ToStr(pValue.JSValue);
                            return true;
                        }

                    case "save":    //  The save attribute indicates whether the value of this element used to generate dynamic structures is stored in the datasets. 
                                    // The following table describes the permissible values.
                                    // 0 | 1
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                            // The underscore prefix matches the Save member names, so a script
                            // value of "0" parses as "_0".
                            save = (Save)Enum.Parse(typeof(Save), "_" + JSArgConvert.ToStr(pValue.JSValue));
                            return true;
                        }
                }
                return base.SetXFAProperty(pPropertyName, pValue);
            }
            catch (Exception e)
            {
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " set Exception thrown");
                return false;
            }


        }   //End Set Property

        public override bool IsXFAProperty(string pPropertyName)
        {
            if (Items._properties.Contains(pPropertyName))
                return true;
            else
                return base.IsXFAProperty(pPropertyName);

        }

        public override JSXFAVal GetXFAProperty(string pPropertyName)
        {
            try
            {
                switch (pPropertyName)
                {
                    case "presence":
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                            return new JSXFAVal(jsXFAType.JSString, presence.ToString());
                        }
                    case "ref":
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                            // Returns null when no ref was read or set.
                            return new JSXFAVal(jsXFAType.JSString, this._ref);
                        }
                    case "save":
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                            // Uses GetStringValue, unlike presence, so the script gets the XML
                            // form rather than the enum member name.
                            return new JSXFAVal(jsXFAType.JSString, this.save.GetStringValue());
                        }
                    default:
                        return base.GetXFAProperty(pPropertyName);
                }

            }
            catch (Exception e)
            {
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " get Exception thrown");
                return new JSXFAVal(jsXFAType.JSVoid, null);
            }
        }   //End Get Property

    }
}
