/*
 * Represents an XFA imageEdit node: one data setting parsed from an XElement attribute, plus
 * border, extras and margin children reached by name. ChildPropertyClassTypes maps those three
 * child names to their classes, and the Border, Extras and Margin accessors fetch each child with
 * GetNode and cast it. ValidateDOM makes sure a Margin child exists before validating every child
 * in turn. The data value is written back to XML unless it equals the template's. Scripts can read
 * or change it, and a change notifies the parent container.
 */
namespace Mirilix.Core.XFA.DOMHierarchy
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using System.Xml.Linq;

    using Mirilix.Core.XFA.Common;
    using Mirilix.Core.XFA.DOMRoots;
    using Mirilix.Core.XFA.DOMRoots.Interfaces;
    using Mirilix.Core.XFA.DOMConfig;
    using Type = System.Type;

    internal class ImageEdit : XFANode
    {
        // properties
        public ImageEditData data;

        public override String className
        {
            get { return "imageEdit"; }
        }

        // constructors
        public ImageEdit()
        {
        }

        public ImageEdit(XElement pElem)
            : base(pElem)
        {
            ApplyXAttributes(pElem);
        }

        public ImageEdit(ImageEdit pTemplate)
            : base(pTemplate)
        {
            this.data = pTemplate.data;
        }

        // methods
        public override XFANode Clone()
        {
            return new ImageEdit(this);
        }

        public override void ApplyXAttributes(XElement pElem)
        {
            XAttribute thisAttrib = null;
            if ((thisAttrib = pElem.Attribute("data")) != null)
            {
                // A value that matches no ImageEditData member sets data to the enum's default,
                // while an absent attribute leaves data unchanged.
                Enum.TryParse<ImageEditData>(thisAttrib.Value, out this.data);
            }
        }

        /// <summary>
        /// The keys here are the same strings that the Border, Extras and Margin accessors pass to
        /// GetNode.
        /// </summary>
        private static IReadOnlyDictionary<String, Type> _childPropertyClassKeys = new Dictionary<String, Type>
        {
            {"border", typeof(Border)},
            {"extras", typeof(Extras)},
            {"margin", typeof(Margin)}
        };

        public override IReadOnlyDictionary<String, Type> ChildPropertyClassTypes
        {
            get { return _childPropertyClassKeys; }
        }

        public Border Border
        {
            get
            {
                // This is a plain reference cast, so a null from GetNode yields null; ValidateDOM
                // relies on that to detect a missing margin.
                return (Border)this.GetNode("border");
            }
        }

        public Extras Extras
        {
            get
            {
                return (Extras)this.GetNode("extras");
            }
        }

        public Margin Margin
        {
            get
            {
                return (Margin)this.GetNode("margin");
            }
        }

        public override XElement SerializeRecur()
        {
            XElement elem = new XElement("imageEdit");

            // data is always written when there is no template, and otherwise only when it differs
            // from the template's value.
            if (this.TemplateRef == null || (this.TemplateRef != null && this.data != (this.TemplateRef as ImageEdit).data))
            {
                elem.Add(new XAttribute("data", this.data.GetStringValue()));
            }

            return SerializeRecur(elem);
        }

        public override void ValidateDOM()
        {
            // A default Margin is appended before the child loop, so after validation every
            // imageEdit has a margin child.
            if (this.Margin == null)
            {
                this.nodes.append(new Margin());
            }

            foreach (XFANode node in this.XFANodes)
            {
                node.ValidateDOM();
            }
        }

        private static List<String> _properties = new List<String>
        {
            "data"
        };

        public override List<String> GetProperties()
        {
            List<String> props = new List<String>();
            props.AddRange(_properties);
            props.AddRange(base.GetProperties());
            return props;
        }

        public override Boolean SetXFAProperty(String pPropertyName, JSXFAVal pValue)
        {
            try
            {
                if (pPropertyName == "data")
                {
                    LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " " + "Set not implemented");
                    // The script string is parsed as the exact member name, with no prefix added.
                    // A string that matches no member throws, and the catch returns false.
                    this.data = (ImageEditData)Enum.Parse(typeof(ImageEditData), JSArgConvert.ToStr(pValue.JSValue));
                    // Only the parent container is notified, and only when one is attached;
                    // notification happens after data has been assigned.
                    if (this.ParentContainer != null)
                    {
                        this.ParentContainer.TriggerPropertyChangeEvent();
                    }
                   
                    return true;
                }
            }
            catch (Exception)
            {
                // A failed parse leaves data unchanged and skips the property change event.
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " " + "set Exception thrown");
                return false;
            }

            return base.SetXFAProperty(pPropertyName, pValue);
        }

        public override Boolean IsXFAProperty(String pPropertyName)
        {
            if (_properties.Contains(pPropertyName))
            {
                return true;
            }
            else
            {
                return base.IsXFAProperty(pPropertyName);
            }
        }

        public override JSXFAVal GetXFAProperty(String pPropertyName)
        {
            try
            {
                if (pPropertyName == "data")
                {
                    LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " " + "Get not implemented");
                    // The full member name is returned, so a value read here can be passed back
                    // unchanged to SetXFAProperty.
                    return new JSXFAVal(jsXFAType.JSString, this.data.ToString());
                }
                else
                {
                    return base.GetXFAProperty(pPropertyName);
                }
            }
            catch (Exception)
            {
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " " + "get Exception thrown");
                return new JSXFAVal(jsXFAType.JSVoid, null);
            }
        }
    }
}
