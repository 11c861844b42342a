/*
 * Models an XFA pageArea, a container with page-selection settings (blankOrNotBlank, oddOrEven,
 * pagePosition), page-numbering values and a relevant string. Its children include content areas,
 * fields and subforms. Attributes are read from XML at construction, copied on Clone and
 * serialized against an optional template so that unchanged values are left out. Scripts read and
 * write the settings through GetXFAProperty and SetXFAProperty, where most changes ask the form to
 * run layout again. PropagateEnter tracks whether focus is inside the page area and passes enter
 * and exit notices to the parent and to the other children, and GlobalBindablesElements collects
 * globally bound descendants.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Mirilix.Core.XFA.Common;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMRoots.Interfaces;
using Mirilix.Core.XFA.Interfaces;

namespace Mirilix.Core.XFA.DOMHierarchy
{
    class PageArea : Container, IRepeatable
    {
        /// <summary>
        /// The enum settings start at each enum's zero value, which is also what a failed
        /// Enum.TryParse in ApplyXAttributes leaves.
        /// </summary>
        public BlankOrNotBlank blankOrNotBlank;
        public OddOrEven oddOrEven;
        public PagePosition pagePosition;

        public override string className
        {
            get
            {
                return "pageArea";
            }
        }

        /// <summary>
        /// Both start at 1. SerializeRecur leaves them out when there is no template and the value
        /// is still 1, and an unparsable attribute keeps the 1.
        /// </summary>
        public int initialNumber = 1;
        public int numbered = 1;

        public PageArea(XElement pElem) : base(pElem)
        {
            ApplyXAttributes(pElem);
        }

        /// <summary>
        /// Copies every attribute-backed field, including the inherited relevant; children and
        /// other state are left to the Container copy constructor.
        /// </summary>
        public PageArea(PageArea pTemplate) : base(pTemplate)
        {
            this.blankOrNotBlank = pTemplate.blankOrNotBlank;
            this.initialNumber = pTemplate.initialNumber;
            this.numbered = pTemplate.numbered;
            this.oddOrEven = pTemplate.oddOrEven;
            this.pagePosition = pTemplate.pagePosition;
            this.relevant = pTemplate.relevant;
        }

        public override XFANode Clone()
        {
            return new PageArea(this);
        }

        public override void ApplyXAttributes(XElement pElem)
        {
            XAttribute attr = null;

            // Receives each parse result. A field is assigned only when its TryParse succeeds, so
            // "abc" for initialNumber leaves the current value in place.
            int numVal = 0;

            if ((attr = pElem.Attribute("blankOrNotBlank")) != null)
            {
                Enum.TryParse(attr.Value, out this.blankOrNotBlank);
            }

            // NumberStyles.Integer with XFAUtil.NFI allows a leading sign and surrounding white
            // space, but no thousands separators or decimals.
            if ((attr = pElem.Attribute("initialNumber")) != null && Int32.TryParse(attr.Value, System.Globalization.NumberStyles.Integer, XFAUtil.NFI, out numVal))
            {
                this.initialNumber = numVal;
            }

            if ((attr = pElem.Attribute("numbered")) != null && Int32.TryParse(attr.Value, System.Globalization.NumberStyles.Integer, XFAUtil.NFI, out numVal))
            {
                this.numbered = numVal;
            }

            if ((attr = pElem.Attribute("oddOrEven")) != null)
            {
                Enum.TryParse(attr.Value, out this.oddOrEven);
            }

            if ((attr = pElem.Attribute("pagePosition")) != null)
            {
                Enum.TryParse(attr.Value, out this.pagePosition);
            }

            if ((attr = pElem.Attribute("relevant")) != null)
            {
                this.relevant = attr.Value;
            }

        }

        /// <summary>
        /// Element names of the property children this node declares, each paired with its node
        /// type; the typed getters below fetch them by these names.
        /// </summary>
        static IReadOnlyDictionary<string, Type> _childPropertyClassKeys = new Dictionary<string, Type>
        {
            { "desc", typeof(Desc) },
            { "extras", typeof(Extras) },
            { "medium", typeof(Medium) },
            { "occur", typeof(Occur) },
        };

        /// <summary>
        /// Element names of the content children this node declares, mapped to their node types;
        /// exclGroup maps to ExclusionGroup.
        /// </summary>
        static IReadOnlyDictionary<string, Type> _childrenClassKeys = new Dictionary<string, Type>
        {
            { "area", typeof(Area) },
            { "contentArea", typeof(ContentArea) },
            { "draw", typeof(Draw) },
            { "exclGroup", typeof(ExclusionGroup) },
            { "field", typeof(Field) },
            { "subform", typeof(SubForm) },
            { "instanceManager", typeof(InstanceManager) },
        };

        public override IReadOnlyDictionary<string, Type> ChildPropertyClassTypes
        {
            get
            {
                return _childPropertyClassKeys;
            }
        }

        public override IReadOnlyDictionary<string, Type> ChildrenClassTypes
        {
            get
            {
                return _childrenClassKeys;
            }
        }

        /// <summary>
        /// Each getter casts whatever GetNode returns for its element name.
        /// </summary>
        public Desc Desc
        {
            get
            {
                return (Desc)GetNode("desc");
            }
        }
        public Extras Extras
        {
            get
            {
                return (Extras)GetNode("extras");
            }
        }

        public Medium Medium
        {
            get
            {
                return (Medium)GetNode("medium");
            }
        }

        public Occur Occur
        {
            get
            {
                return (Occur)GetNode("occur");
            }
        }
        /// <summary>
        /// Builds a fresh list of contentArea children on every read; Cast throws if a node under
        /// that name has another type.
        /// </summary>
        public IReadOnlyList<ContentArea> ContentAreas
        {
            get
            {
                return GetNodes("contentArea").Cast<ContentArea>().ToList();
            }
        }

        public IReadOnlyList<Field> Fields
        {
            get
            {
                return GetNodes("field").Cast<Field>().ToList();
            }
        }

        /// <summary>
        /// A page area whose _name is null or empty reports itself as transparent; any non-empty
        /// name makes it not transparent.
        /// </summary>
        public override bool IsTransparent
        {
            get
            {
                if (string.IsNullOrEmpty(this._name))
                {
                    return true;
                }
                return false;
            }
        }

        public override XElement SerializeRecur()
        {
            XElement retElem = new XElement("pageArea");

            // The enum attributes are always written when there is no template, and otherwise only
            // when they differ from the template.
            if (TemplateRef == null || (TemplateRef != null && blankOrNotBlank != (TemplateRef as PageArea).blankOrNotBlank))
            {
                retElem.Add(new XAttribute("blankOrNotBlank", EnumHelpers.GetStringValue(this.blankOrNotBlank)));
            }

            // Without a template a number is written only when it is not 1; with a template, only
            // when it differs. Example: initialNumber 3 with no template writes initialNumber="3",
            // while 1 writes nothing.
            if ((TemplateRef == null && initialNumber != 1) || (TemplateRef != null && initialNumber != (TemplateRef as PageArea).initialNumber))
            {
                retElem.Add(new XAttribute("initialNumber", this.initialNumber.ToString()));
            }

            if ((TemplateRef == null && numbered != 1) || (TemplateRef != null && numbered != (TemplateRef as PageArea).numbered))
            {
                retElem.Add(new XAttribute("numbered", this.numbered.ToString()));
            }

            if (TemplateRef == null || (TemplateRef != null && oddOrEven != (TemplateRef as PageArea).oddOrEven))
            {
                retElem.Add(new XAttribute("oddOrEven", EnumHelpers.GetStringValue(this.oddOrEven)));
            }

            if (TemplateRef == null || (TemplateRef != null && pagePosition != (TemplateRef as PageArea).pagePosition))
            {
                retElem.Add(new XAttribute("pagePosition", EnumHelpers.GetStringValue(this.pagePosition)));
            }

            // If the template has relevant "-print" but this node's value is null, the values
            // differ, so the null-coalescing fallback writes the attribute as an empty string.
            if ((TemplateRef == null && relevant != null) || (TemplateRef != null && relevant != (TemplateRef as PageArea).relevant))
            {
                retElem.Add(new XAttribute("relevant", this.relevant ?? string.Empty));
            }

            return SerializeRecur(retElem);
        }

        /// <summary>
        /// True while focus is somewhere inside this page area. PropagateEnter uses it so that
        /// enter goes up and exit goes down only when the state changes.
        /// </summary>
        public bool _focusInside;


        public IReadOnlyList<IBindable> GlobalBindablesElements
        {
            get
            {
                return GlobalBindableElements(this);
            }
        }


        /// <summary>
        /// Walks the tree depth-first and collects children whose Match is BindMatch.global. Other
        /// children are searched only if their className is area, subformSet or subform. A matching
        /// node is not searched itself, so a global subform adds itself but none of its own global
        /// fields. Example: a subform that is not global and holds a global field yields that
        /// field, while a global field under a draw is never reached.
        /// </summary>
        private IReadOnlyList<IBindable> GlobalBindableElements(XFATreeNode pParent)
        {
            List<IBindable> allBindables = new List<IBindable>();

            foreach (var child in pParent.Children)
            {
                if (child is IBindable && (child as IBindable).Match == BindMatch.global)
                {
                    allBindables.Add((child as IBindable));
                }
                else
                {
                    if (child.className == "area" || child.className == "subformSet" || child.className == "subform")
                    {
                        allBindables.AddRange(GlobalBindableElements(child));
                    }
                }

            }
            return allBindables;
        }


        /// <summary>
        /// Names this class handles for scripts; IsXFAProperty checks them before asking the base
        /// class.
        /// </summary>
        private static List<string> _properties = new List<string> { "blankOrNotBlank" , "initialNumber", "numbered", "oddOrEven", "pagePosition", "relevant" };

        public override List<string> GetProperties()
        {
            List<string> properties = new List<string>();
            properties.AddRange(_properties);
            properties.AddRange(base.GetProperties());
            return properties;
        }

        /// <summary>
        /// Each case parses the incoming string and compares it with the field. Only on a change
        /// does it assign the value and call SetTriggerLayout, so writing the same value does not
        /// start layout. relevant is stored without starting layout. Enum.Parse and int.Parse throw
        /// on bad text such as numbered "two" before any assignment, and the catch turns that into
        /// false.
        /// </summary>
        public override bool SetXFAProperty(string pPropertyName, JSXFAVal pValue)
        {
            try
            {
                switch (pPropertyName)
                {
                    case "blankOrNotBlank":
                        {
                            // Enum.Parse here is case-sensitive and also accepts a numeric string,
                            // which becomes that underlying value even if no member has it.
                            if (blankOrNotBlank != (BlankOrNotBlank)Enum.Parse(typeof(BlankOrNotBlank), JSArgConvert.ToStr(pValue.JSValue)))
                            {
                                this.blankOrNotBlank = (BlankOrNotBlank)Enum.Parse(typeof(BlankOrNotBlank), JSArgConvert.ToStr(pValue.JSValue));
                                XFARoot.Form.SetTriggerLayout(this);
                            }

                        }
                        return true;
                    case "initialNumber":
                        {
                            if (initialNumber != int.Parse(JSArgConvert.ToStr(pValue.JSValue)))
                            {
                                this.initialNumber = int.Parse(JSArgConvert.ToStr(pValue.JSValue));
                                XFARoot.Form.SetTriggerLayout(this);
                            }
                        }
                        return true;
                    case "numbered":
                        {
                            if (numbered != int.Parse(JSArgConvert.ToStr(pValue.JSValue)))
                            {
                                this.numbered = int.Parse(JSArgConvert.ToStr(pValue.JSValue));
                                XFARoot.Form.SetTriggerLayout(this);
                            }
                        }
                        return true;
                    case "oddOrEven":
                        {
                            if (oddOrEven != (OddOrEven)Enum.Parse(typeof(OddOrEven), JSArgConvert.ToStr(pValue.JSValue)))
                            {
                                this.oddOrEven = (OddOrEven)Enum.Parse(typeof(OddOrEven), JSArgConvert.ToStr(pValue.JSValue));
                                XFARoot.Form.SetTriggerLayout(this);
                            }
                        }
                        return true;
                    case "pagePosition":
                        {
                            if (pagePosition != (PagePosition)Enum.Parse(typeof(PagePosition), JSArgConvert.ToStr(pValue.JSValue)))
                            {
                                this.pagePosition = (PagePosition)Enum.Parse(typeof(PagePosition), JSArgConvert.ToStr(pValue.JSValue));
                                XFARoot.Form.SetTriggerLayout(this);
                            }
                        }
                        return true;
                    case "relevant":
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                            this.relevant = JSArgConvert.ToStr(pValue.JSValue);
                        }
                        return true;
                    default:
                        break;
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
            if (_properties.Contains(pPropertyName))
            {
                return true;
            }
            return base.IsXFAProperty(pPropertyName);
        }
        /// <summary>
        /// Every value comes back as a JSString: enums as their ToString member names and numbers
        /// as decimal text, so initialNumber 3 is returned as "3".
        /// </summary>
        public override JSXFAVal GetXFAProperty(string pPropertyName)
        {
            try
            {
                switch (pPropertyName)
                {
                    case "blankOrNotBlank":
                        {
                            return new JSXFAVal(jsXFAType.JSString, this.blankOrNotBlank.ToString());
                        }
                    case "initialNumber":
                        {
                            return new JSXFAVal(jsXFAType.JSString, initialNumber.ToString());
                        }
                    case "numbered":
                        {
                            return new JSXFAVal(jsXFAType.JSString, numbered.ToString());
                        }
                    case "oddOrEven":
                        {
                            return new JSXFAVal(jsXFAType.JSString, oddOrEven.ToString());
                        }
                    case "pagePosition":
                        {
                            return new JSXFAVal(jsXFAType.JSString, pagePosition.ToString());
                        }
                    case "relevant":
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                            return new JSXFAVal(jsXFAType.JSString, relevant);
                        }
                    default:
                        break;
                }
                return base.GetXFAProperty(pPropertyName);
            }
            catch (Exception)
            {
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " get Exception thrown");
                // An exception from any case or from the base lookup returns JSVoid instead of
                // propagating.
                return new JSXFAVal(jsXFAType.JSVoid, null);
            }
        }

        /// <summary>
        /// On enter from a child, if focus was outside, this marks it inside and forwards enter to
        /// the parent with this node as sender. It then sends exit to every other direct XFANode
        /// child, so a sibling subtree that had focus can clear it. Enter while focus is already
        /// inside skips the parent but still sends the exits.
        /// </summary>
        public override void PropagateEnter(XFANode sender, EventActivity pEventActivity)
        {
            if (pEventActivity == EventActivity.enter)
            {
                if (!_focusInside)
                {
                    _focusInside = true;
                    if (parent is XFANode)
                    {
                        (parent as XFANode).PropagateEnter(this, EventActivity.enter);
                    }
                }

                foreach (var node in DirectChildren.Where(c => c is XFANode && c != sender))
                {
                    (node as XFANode).PropagateEnter(this, EventActivity.exit);
                }
            }else if (pEventActivity == EventActivity.exit)
            {
                // On exit, only when focus was inside does this clear it and pass exit to the
                // children other than sender. An exit while focus is already outside stops here,
                // which ends the downward cascade.
                if (_focusInside)
                {
                    _focusInside = false;
                    foreach (var node in DirectChildren.Where(c => c is XFANode && c != sender))
                    {
                        (node as XFANode).PropagateEnter(this, EventActivity.exit);
                    }
                }
            }

        }


        #region IRepeatable Implementation

        /// <summary>
        /// Fixed values for IRepeatable: one initial instance, one minimum instance and
        /// Int32.MaxValue as the maximum. They do not read the Occur child.
        /// </summary>
        public int InitialInstances
        {
            get
            {
                return 1;
            }
        }

        public int MaxInstances
        {
            get
            {
                return Int32.MaxValue;
            }
        }

        public int MinInstances
        {
            get
            {
                return 1;
            }
        }
        #endregion
    }
}
