/*
 * Models a check button UI element. It holds the mark, shape, size and allowNeutral attributes and
 * the border, extras and margin children. It also reads its on, off and neutral values from the
 * items list of the enclosing field. Values come from XML in ApplyXAttributes, are copied for
 * Clone, and are written back by SerializeRecur, which leaves out values equal to those of
 * TemplateRef. Scripts reach the four attributes through the XFA property methods. A size change
 * triggers layout, while the other three notify the parent container.
 */
using Type = System.Type;
using Mirilix.Core.XFA.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Mirilix.Core.XFA.DOMConfig;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMRoots.Interfaces;

namespace Mirilix.Core.XFA.DOMHierarchy
{
    internal class CheckButton : XFANode
    {
        /// <summary>
        /// Maps child element names to their node classes; ChildPropertyClassTypes returns this
        /// table.
        /// </summary>
        static IReadOnlyDictionary<string, Type> _childPropertyClassKeys = new Dictionary<string, Type>
        {
            { "border",                 typeof(Border)},                                                                                                     
            { "extras",                 typeof(Extras)},                                                                                                     
            { "margin",                 typeof(Margin)},                                                                                                     
        };
        /// <summary>
        /// Script-visible attribute names, checked by IsXFAProperty and listed first by
        /// GetProperties.
        /// </summary>
        static List<string> _properties = new List<string>()
        {
            "allowNeutral",
            "mark",
            "shape",
            "size"
        };
        
        /// <summary>
        /// ItemOnValue returns this in place of the single item "Off" when that is the only entry
        /// in the list.
        /// </summary>
        internal const string KEY_OFF_PDF_SAFE = "RADIO_OFF";
        internal const string KEY_OFF_PDF_UNSAFE = "Off";

        override public string className => "checkButton";
        public Mark mark;                                                                                                                                                                     
        public Shape shape;
        /// <summary>
        /// Defaults to 10pt. With no template, SerializeRecur compares size against the text "10pt"
        /// to decide whether to write it.
        /// </summary>
        public Measurement size = new Measurement("10pt");
        public BinaryValue allowNeutral = BinaryValue._0;
        public CheckButton() { }

        public CheckButton(XElement pElem) : base(pElem)
        {
            ApplyXAttributes(pElem);
        }

        public CheckButton(CheckButton pCheckButton) : base(pCheckButton)
        {
            mark = pCheckButton.mark;
            shape = pCheckButton.shape;
            size = pCheckButton.size;
            allowNeutral = pCheckButton.allowNeutral;
        }

        public override XFANode Clone()
        {
            return new CheckButton(this);
        }

        public override void ApplyXAttributes(XElement pElem)
        {
            XAttribute resultAttrib = null;
            // Mark is looked up as "_" plus the attribute text, so the XML value need not carry
            // the underscore the enum member names use. SetXFAProperty adds the same prefix.
            if ((resultAttrib = pElem.Attribute("mark")) != null) { Enum.TryParse("_" + (string)resultAttrib, out mark); }
            if ((resultAttrib = pElem.Attribute("shape")) != null) { Enum.TryParse((string)resultAttrib, out shape); }
            if ((resultAttrib = pElem.Attribute("allowNeutral")) != null) { Enum.TryParse((string)resultAttrib, out allowNeutral); }
            if ((resultAttrib = pElem.Attribute("size")) != null) { size = new Measurement((string)resultAttrib); }
        }

        public override IReadOnlyDictionary<string, Type> ChildPropertyClassTypes
        {
            get { return _childPropertyClassKeys; }
        }
        #region Children
        public Border Border => GetNode("border") as Border;
        public Extras Extras => GetNode("extras") as Extras;
        public Margin Margin => GetNode("margin") as Margin;
        #endregion

        /// <summary>
        /// True for any allowNeutral value other than _0.
        /// </summary>
        public bool AllowNeutral
        {
            get { return ((allowNeutral == BinaryValue._0) ? false : true); }
        }
        public string ItemOnValue
        {
            get
            {
                // Expects the grandparent to be a Field and reads that field's items child; the
                // first item is the on value. For example, items [Off] gives RADIO_OFF, items [1,
                // 0] gives 1, and no items node or an empty list gives an empty string.
                Items items = (this.parent.parent as Field).GetNode("items") as Items;
                if (items != null)
                {
                    if (items.ItemList.Count == 1 && String.Equals(KEY_OFF_PDF_UNSAFE, items.ItemList[0]))
                    {
                        return KEY_OFF_PDF_SAFE;
                    }
                    else if (items.ItemList.Count >= 1)
                    {
                        return items.ItemList[0];
                    }
                }
                return String.Empty;
            }
        }
        public string ItemOffValue
        {
            get
            {
                // Returns the second item as the off value, or an empty string when there are
                // fewer than two items; for example, [1, 0] gives 0.
                Items items = (this.parent.parent as Field).GetNode("items") as Items;
                if (items != null)
                {
                    if (items.ItemList.Count >= 2)
                    {
                        return items.ItemList[1];
                    }
                }
                return String.Empty;
            }
        }
        public string ItemNeutralValue
        {
            get
            {
                // Returns the third item as the neutral value, or an empty string when there are
                // fewer than three items; for example, [1, 0] gives empty and [1, 0, 2] gives 2.
                Items items = (this.parent.parent as Field).GetNode("items") as Items;
                if (items != null)
                {
                    if (items.ItemList.Count >= 3)
                    {
                        return items.ItemList[2];
                    }
                }
                return String.Empty;
            }
        }
        /// <summary>
        /// With no template, mark, shape and allowNeutral are always written, and size only when it
        /// is not 10pt. With a template, each is written only if it differs from the TemplateRef
        /// check button's value.
        /// </summary>
        public override XElement SerializeRecur()
        {
            XElement serNode = new XElement("checkButton");

            if (TemplateRef == null ||
                (TemplateRef != null && mark != (TemplateRef as CheckButton).mark))
            {
                serNode.Add(new XAttribute("mark", EnumHelpers.GetStringValue(mark)));
            }

            if (TemplateRef == null ||
                (TemplateRef != null && shape != (TemplateRef as CheckButton).shape))
            {
                serNode.Add(new XAttribute("shape", EnumHelpers.GetStringValue(shape)));
            }

            if ((TemplateRef == null && size.ToString() != "10pt") ||
                (TemplateRef != null && size != (TemplateRef as CheckButton).size))
            {
                serNode.Add(new XAttribute("size", size.ToString()));
            }

            if (TemplateRef == null ||
                (TemplateRef != null && allowNeutral != (TemplateRef as CheckButton).allowNeutral))
            {
                serNode.Add(new XAttribute("allowNeutral", EnumHelpers.GetStringValue(allowNeutral)));
            }

            return SerializeRecur(serNode);
        }

        /// <summary>
        /// Appends an empty margin child when none exists, then calls ValidateDOM on each node in
        /// XFANodes.
        /// </summary>
        public override void ValidateDOM()
        {
            if (Margin == null)
            {
                nodes.append(new Margin());
            }

            foreach (XFANode X in XFANodes)
            {
                X.ValidateDOM();
            }
        }

        public override List<string> GetProperties()
        {
            List<string> propList = new List<string>();
            propList.AddRange(_properties);
            propList.AddRange(base.GetProperties());
            return propList;
        }

        /// <summary>
        /// A failed Enum.Parse throws before the assignment, so the field keeps its value and false
        /// is returned. Size triggers layout only when the newly built measurement differs from the
        /// current one, and the other three names notify the parent container if there is one.
        /// </summary>
        public override bool SetXFAProperty(string pPropertyName, JSXFAVal pValue)
        {
            try
            {
                switch (pPropertyName)
                {
                    case "allowNeutral":
                        allowNeutral = (BinaryValue)Enum.Parse(typeof(BinaryValue), JSArgConvert.ToStr(pValue.JSValue));
                        if (ParentContainer != null) { ParentContainer.TriggerPropertyChangeEvent(); }
                        return true;

                    case "mark":
                        mark = (Mark)Enum.Parse(typeof(Mark), "_" + JSArgConvert.ToStr(pValue.JSValue));
                        if (ParentContainer != null) { ParentContainer.TriggerPropertyChangeEvent(); }
                        return true;

                    case "shape":
                        shape = (Shape)Enum.Parse(typeof(Shape), JSArgConvert.ToStr(pValue.JSValue));
                        if (ParentContainer != null) { ParentContainer.TriggerPropertyChangeEvent(); }
                        return true;

                    case "size":
                        if (size != new Measurement(JSArgConvert.ToStr(pValue.JSValue)))
                        {
                            size = new Measurement(JSArgConvert.ToStr(pValue.JSValue));
                            XFARoot.Form.SetTriggerLayout(this);
                        }
                        return true;
                }
            }
            catch (Exception)
            {
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " set Exception thrown");
                return false;
            }
            return base.SetXFAProperty(pPropertyName, pValue);
        }

        public override bool IsXFAProperty(string pPropertyName)
        {
            if (_properties.Contains(pPropertyName)) { return true; }
            return base.IsXFAProperty(pPropertyName);
        }

        /// <summary>
        /// allowNeutral drops the first character of its member name, so _0 is returned as "0".
        /// Mark goes through EnumHelpers.GetStringValue, while shape uses the plain member name.
        /// Exceptions yield a JSVoid value.
        /// </summary>
        public override JSXFAVal GetXFAProperty(string pPropertyName)
        {
            try
            {
                switch (pPropertyName)
                {
                    case "allowNeutral":
                        return new JSXFAVal(jsXFAType.JSString, allowNeutral.ToString().Substring(1));
                    case "mark":
                        return new JSXFAVal(jsXFAType.JSString, EnumHelpers.GetStringValue(mark));
                    case "shape":
                        return new JSXFAVal(jsXFAType.JSString, shape.ToString());
                    case "size":
                        return new JSXFAVal(jsXFAType.JSString, size.StringValue);
                    default:
                        return base.GetXFAProperty(pPropertyName);
                }
            }
            catch (Exception)
            {
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " get Exception thrown");
                return new JSXFAVal(jsXFAType.JSVoid, null);
            }
        }
    }
}
