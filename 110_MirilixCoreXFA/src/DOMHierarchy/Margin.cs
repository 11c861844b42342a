/*
 * Holds the four insets of a margin element as Measurement values, reads them from XML attributes,
 * writes them back and lets scripts read and change them. An inset read from an attribute keeps
 * its text form; otherwise it is the zero-inch default built from a number. Serialization writes
 * an inset if it came from text and there is no template, or if it differs from the template's
 * inset. A script write replaces an inset only when the new value differs, and then passes this
 * node to the form's SetTriggerLayout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Mirilix.Core.XFA.Common;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMRoots.Interfaces;

namespace Mirilix.Core.XFA.DOMHierarchy
{
    class Margin : XFANode
    {
    // CONST_Margin: Occur / NumericEdit name the child element by it (as Occur.CONST_Occur, Oid.CONST_Oid do)
    public const string CONST_Margin = "margin";
        public override string className { get { return "margin"; } }

        // Default Attributes

        public Measurement bottomInset = new Measurement(0);

        /// <summary>
        /// Like bottomInset, each inset defaults to 0 inches built from a number. Its StringValue
        /// stays null, which SerializeRecur uses to tell such defaults apart from values read from
        /// XML.
        /// </summary>
        public Measurement leftInset = new Measurement(0);

        public Measurement rightInset = new Measurement(0);

        public Measurement topInset = new Measurement(0);


        #region Constructors
        public Margin() : base() { }

        public Margin(XElement pElem)
                : base(pElem)
        {
            ApplyXAttributes(pElem);
        }

        public Margin(Margin pTemplate)
          : base(pTemplate)
        {
            // The template's Measurement instances are shared, not copied. The setters below
            // assign new instances instead of changing them, so a change here leaves the
            // template's insets as they were.
            this.bottomInset = pTemplate.bottomInset;
            this.leftInset = pTemplate.leftInset;
            this.rightInset = pTemplate.rightInset;
            this.topInset = pTemplate.topInset;
        }
        #endregion

        public override XFANode Clone()
        {
            return new Margin(this);
        }

        public override void ApplyXAttributes(XElement pElem)
        {
            XAttribute attribute = null;
            if ((attribute = pElem.Attribute("bottomInset")) != null)
            {
                // Parsing keeps the attribute text, for example "0.25in" or "5mm". Text the parser
                // rejects throws out of this method and out of the constructor.
                bottomInset = new Measurement(attribute.Value);
            }
            if ((attribute = pElem.Attribute("leftInset")) != null)
            {
                leftInset = new Measurement(attribute.Value);
            }
            if ((attribute = pElem.Attribute("rightInset")) != null)
            {
                rightInset = new Measurement(attribute.Value);
            }
            if ((attribute = pElem.Attribute("topInset")) != null)
            {
                topInset = new Measurement(attribute.Value);
            }
        }

        /// <summary>
        /// Update with all child tags without a propertyname, and their class type
        /// </summary>
        static IReadOnlyDictionary<string, Type> _childPropertyClassKeys = new Dictionary<string, Type>()
        {
            {"extras", typeof(Extras) },
        };

        public override IReadOnlyDictionary<string, Type> ChildPropertyClassTypes
        {
            get { return _childPropertyClassKeys; }
        }


        #region Data elements
        /// <summary>
        /// xfa ONLY: http://www.xfa.org/schema/xfa-template/3.1/#ht_extras_--_extras
        /// </summary>
        public Extras Extras
        {
            // Casts the node stored under the extras key that _childPropertyClassKeys declares.
            get { return (Extras)GetNode("extras"); }
        }
        #endregion
        #region Serialization
        public override XElement SerializeRecur()
        {
            XElement xml = new XElement("margin");

            // Because && binds tighter than ||, this reads: no template and an inset that came
            // from text, or a template whose inset differs by at least 0.0001 inch. For example, a
            // default 0-inch inset with no template is left out, while "0in" read from XML is
            // written back.
            if (TemplateRef == null && bottomInset.StringValue != null || (TemplateRef != null && bottomInset != (TemplateRef as Margin).bottomInset))
                xml.Add(new XAttribute("bottomInset", bottomInset.ToString()));
            if (TemplateRef == null && leftInset.StringValue != null || (TemplateRef != null && leftInset != (TemplateRef as Margin).leftInset))
                xml.Add(new XAttribute("leftInset", leftInset.ToString()));
            if (TemplateRef == null && rightInset.StringValue != null || (TemplateRef != null && rightInset != (TemplateRef as Margin).rightInset))
                xml.Add(new XAttribute("rightInset", rightInset.ToString()));
            if (TemplateRef == null && topInset.StringValue != null || (TemplateRef != null && topInset != (TemplateRef as Margin).topInset))
                xml.Add(new XAttribute("topInset", topInset.ToString()));

            return SerializeRecur(xml);
        }
        #endregion

        #region Scripting Object
        /// <summary>
        /// Update with all properties not in the DOM 
        /// </summary>
        static List<String> _properties = new List<string>()
        {
            "bottomInset", "leftInset", "rightInset", "topInset",};

        public override List<String> GetProperties()
        {
            List<String> props = new List<string>();
            // Inset names come first, then the base node's, in a fresh list that callers may
            // change without touching _properties.
            props.AddRange(_properties);
            props.AddRange(base.GetProperties());
            return props;
        }

        public override bool SetXFAProperty(string pPropertyName, JSXFAVal pValue)
        {
            try
            {
                // Text that Measurement cannot parse, such as "abc" or an empty string, throws in
                // the comparison; the catch then returns false and the inset stays unchanged.
                switch (pPropertyName)
                {
                    // Custom Properties

                    case "bottomInset":
                        // The comparison uses Measurement's tolerance in inches, so setting
                        // "2.54cm" on an inset of "1in" counts as no change: the old text is kept
                        // and no layout is triggered.
                        if (bottomInset != new Measurement(JSArgConvert.ToStr(pValue.JSValue)))
                        {
                            bottomInset = new Measurement(JSArgConvert.ToStr(pValue.JSValue));
                            (this.XFARoot as XFARoot).Form.SetTriggerLayout(this);
                        }
                        return true;
                    case "leftInset":
                        // Same rule as bottomInset: compare in inches, and only on a real change
                        // replace the inset and trigger layout.
                        if (leftInset != new Measurement(JSArgConvert.ToStr(pValue.JSValue)))
                        {
                            leftInset = new Measurement(JSArgConvert.ToStr(pValue.JSValue));
                            (this.XFARoot as XFARoot).Form.SetTriggerLayout(this);
                        }
                        return true;
                    case "rightInset":
                        if (rightInset != new Measurement(JSArgConvert.ToStr(pValue.JSValue)))
                        {
                            rightInset = new Measurement(JSArgConvert.ToStr(pValue.JSValue));
                            (this.XFARoot as XFARoot).Form.SetTriggerLayout(this);
                        }
                        return true;
                    case "topInset":
                        if (topInset != new Measurement(JSArgConvert.ToStr(pValue.JSValue)))
                        {
                            topInset = new Measurement(JSArgConvert.ToStr(pValue.JSValue));
                            (this.XFARoot as XFARoot).Form.SetTriggerLayout(this);
                        }
                        return true;

                    default:
                        return base.SetXFAProperty(pPropertyName, pValue);
                }
            }
            catch (Exception)
            {
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " set Exception thrown");
                return false;
            }
        }

        /// <summary>
        /// Declare properties as list in _properties
        /// </summary>
        /// <param name="pPropertyName"></param>
        /// <returns></returns>
        public override bool IsXFAProperty(string pPropertyName)
        {
            // Only the four inset names are claimed here; any other name is decided by the base
            // node.
            if (_properties.Contains(pPropertyName))
                return true;

            return base.IsXFAProperty(pPropertyName);
        }

        public override JSXFAVal GetXFAProperty(string pPropertyName)
        {
            try
            {
                switch (pPropertyName)
                {
                    // Custom Properties
                    case "bottomInset":
                        // ToString gives the source text, or the formatted measurement for insets
                        // that were never set from text.
                        return new JSXFAVal(jsXFAType.JSString, bottomInset.ToString());
                    case "leftInset":
                        return new JSXFAVal(jsXFAType.JSString, leftInset.ToString());
                    case "rightInset":
                        return new JSXFAVal(jsXFAType.JSString, rightInset.ToString());
                    case "topInset":
                        return new JSXFAVal(jsXFAType.JSString, topInset.ToString());

                    default:
                        return base.GetXFAProperty(pPropertyName);
                }
            }
            catch (Exception)
            {
                // A failure in ToString or in the base getter gives the script a void value
                // instead of an exception.
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " get Exception thrown");
                return new JSXFAVal(jsXFAType.JSVoid, null);
            }
        }
        #endregion //Scripting Object
    }
}
