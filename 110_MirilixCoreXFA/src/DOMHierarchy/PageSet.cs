/*
 * Models an XFA pageSet node: it reads duplexImposition, relation and relevant from its XML
 * element, writes them back only where they differ from a template copy, and exposes the same
 * three values to scripts by name. Its two lookup tables tell the base container which child
 * elements become property nodes and which become ordinary children, including nested page sets.
 * It builds no layout element itself. PropagateEnter tracks focus: it passes enter up to the
 * parent once per entry and sends exit to the other direct children, and _focusInside stops
 * repeated passes.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Mirilix.Core.XFA.DOMLayout;
using System.Xml.Linq;
using Mirilix.Core.XFA.Common;
using Mirilix.Core.XFA.Interfaces;
using Mirilix.Core.XFA.DOMRoots.Interfaces;
using Mirilix.Core.XFA.DOMLayout.Interfaces;

namespace Mirilix.Core.XFA.DOMHierarchy
{
    internal class PageSet : Container
    {
        /// <summary>
        /// Keyed by XML element name and shared by every instance; ChildPropertyClassTypes returns
        /// it to say which single-valued property children map to which node type.
        /// </summary>
        private static IReadOnlyDictionary<string, Type> _childPropertyClassKeys = new Dictionary<string, Type>
        {
            { "extras", typeof(Extras) },
            { "occur", typeof(Occur) }
        };

        /// <summary>
        /// ChildrenClassTypes returns this table; because it lists pageSet, page sets can nest
        /// inside page sets alongside pageArea children.
        /// </summary>
        private static IReadOnlyDictionary<string, Type> _childrenClassKeys = new Dictionary<string, Type>
        {
            { "pageSet", typeof(PageSet) },
            { "pageArea", typeof(PageArea) }
        };

        /// <summary>
        /// Names the scripting properties handled in this class; GetProperties and IsXFAProperty
        /// read it, while the switch statements in SetXFAProperty and GetXFAProperty must be kept
        /// in step with it by hand.
        /// </summary>
        private static List<string> _properties = new List<string>()
        {
            "duplexImposition",
            "relation",
            "relevant"
        };

        public override string className { get { return "pageSet"; } }

        public DuplexImposition duplexImposition;
        public Relation relation;
        /// <summary>
        /// True while focus is inside this page set; an enter sets it and an exit clears it in
        /// PropagateEnter, so a second enter from another child does not walk up to the parent
        /// again.
        /// </summary>
        public bool _focusInside = false;

        /// <summary>
        /// The base constructor runs first, then the three attributes are read from the same
        /// element.
        /// </summary>
        public PageSet(XElement pElem) : base(pElem) { ApplyXAttributes(pElem); }
        /// <summary>
        /// Copies only the three scalar attribute values from the template; relevant is a field not
        /// declared in this class.
        /// </summary>
        public PageSet(PageSet pTemplate) : base(pTemplate)
        {
            duplexImposition = pTemplate.duplexImposition;
            relation = pTemplate.relation;
            relevant = pTemplate.relevant;
        }

        public override DOMRoots.XFANode Clone()
        {
            return new PageSet(this);
        }
        public override void ApplyXAttributes(XElement pElem)
        {
            XAttribute attrVal = null;

            // Enum.TryParse sets the out field to the enum's default value when the text is not a
            // valid name, so an unrecognised attribute overwrites any earlier value instead of
            // leaving it.
            if ((attrVal = pElem.Attribute("duplexImposition")) != null)
            {
                Enum.TryParse(attrVal.Value, out duplexImposition);
            }

            if ((attrVal = pElem.Attribute("relation")) != null)
            {
                Enum.TryParse(attrVal.Value, out relation);
            }

            // relevant is kept as raw text without any check.
            if ((attrVal = pElem.Attribute("relevant")) != null)
            {
                relevant = attrVal.Value;
            }
        }

        public override IReadOnlyDictionary<string, Type> ChildPropertyClassTypes { get { return _childPropertyClassKeys; } }
        public override IReadOnlyDictionary<string, Type> ChildrenClassTypes { get { return _childrenClassKeys; } }


        /// <summary>
        /// Returns null whatever isRoot is, so this method builds no layout element for a page set.
        /// </summary>
        public override LayoutElement CreateLayoutElement(bool isRoot)
        {
            return null;
        }

        // Property accessors.
        public Extras Extras { get { return (Extras)GetNode("extras"); } }
        public Occur Occur { get { return (Occur)GetNode("occur"); } }
        /// <summary>
        /// Builds a fresh list on each call; Cast throws InvalidCastException if a pageArea node is
        /// not a PageArea.
        /// </summary>
        public IReadOnlyList<PageArea> PageAreas { get { return GetNodes("pageArea").Cast<PageArea>().ToList(); } }
        /// <summary>
        /// Transparent exactly when the node has no name, that is when _name is null or empty.
        /// </summary>
        public override bool IsTransparent { get
            {
                if (string.IsNullOrEmpty(_name))
                    return true;
                else
                    return false;
            } }

        /// <summary>
        /// This and HasQualifiedPaginationStrategy are both true only for simplexPaginated and
        /// duplexPaginated; every other relation value makes both false.
        /// </summary>
        public bool IgnoreOccurProperty
        {
            get
            {
                return relation == Relation.duplexPaginated ||
                    relation == Relation.simplexPaginated;
            }
        }

        public bool HasQualifiedPaginationStrategy
        {
            get
            {
                return relation == Relation.simplexPaginated ||
                    relation == Relation.duplexPaginated;
            }
        }

        public override XElement SerializeRecur()
        {
            XElement result = new XElement("pageSet");

            // With no template the attribute is always written. With a template it is written only
            // on a difference; if TemplateRef is not a PageSet, the ?. gives null, the lifted
            // comparison is true, and the attribute is written.
            if (TemplateRef == null ||
                (TemplateRef != null && duplexImposition != (TemplateRef as PageSet)?.duplexImposition))
            {
                result.Add(new XAttribute("duplexImposition", EnumHelpers.GetStringValue(duplexImposition)));
            }

            // A null relevant is never written, even when the template holds a value.
            if (relevant != null)
            {
                if (TemplateRef == null ||
                    (TemplateRef != null && relevant != (TemplateRef as PageSet)?.relevant))
                {
                    result.Add(new XAttribute("relevant", relevant));
                }
            }

            if (TemplateRef == null ||
                (TemplateRef != null && relation != (TemplateRef as PageSet)?.relation))
            {
                result.Add(new XAttribute("relation", EnumHelpers.GetStringValue(relation)));
            }

            // The base overload takes the element with its attributes added and continues the
            // serialization from there.
            return SerializeRecur(result);
        }

        // Scripting
        public override List<string> GetProperties()
        {
            // Own names come first, then the base names, in a new list on each call.
            List<string> rList = new List<string>();
            rList.AddRange(_properties);
            rList.AddRange(base.GetProperties());
            return rList;
        }

        public override bool SetXFAProperty(string pPropertyName, JSXFAVal pValue)
        {
            try
            {

                switch (pPropertyName)
                {
                    case "duplexImposition":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        // Enum.Parse is case-sensitive here and throws on an unknown name; the
                        // catch turns that into a false return and leaves the field unchanged.
                        duplexImposition = (DuplexImposition)Enum.Parse(typeof(DuplexImposition), JSArgConvert.ToStr(pValue.JSValue));
                        return true;

                    case "relation":
                        relation = (Relation)Enum.Parse(typeof(Relation), JSArgConvert.ToStr(pValue.JSValue));
                        return true;

                    case "relevant":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        relevant = JSArgConvert.ToStr(pValue.JSValue);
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


            // Names not matched by the switch are passed to the base class.
            return base.SetXFAProperty(pPropertyName, pValue);
        }

        public override bool IsXFAProperty(string pPropertyName)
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

        public override JSXFAVal GetXFAProperty(string pPropertyName)
        {
            try
            {
                switch (pPropertyName)
                {
                    case "duplexImposition":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        // Enum ToString gives the member name, so a relation of
                        // Relation.duplexPaginated reads back as "duplexPaginated".
                        return new JSXFAVal(jsXFAType.JSString, duplexImposition.ToString());

                    case "relation":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSString, relation.ToString());

                    case "relevant":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        // Returned typed as void only when relevant holds no value.
                        return new JSXFAVal(relevant != null ? jsXFAType.JSString : jsXFAType.JSVoid, relevant);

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
        #region EVENT PROPAGATION

        public override void PropagateEnter(DOMRoots.XFANode sender, EventActivity pEventActivity)
        {
            // Example: child A sends enter. If focus was outside, the flag is set and enter goes
            // to the parent with this page set as sender. Then every direct node child except A
            // receives exit, because the sender is filtered out.
            if (pEventActivity == EventActivity.enter)
            {
                if (!_focusInside)
                {
                    _focusInside = true;
                    if (parent as DOMRoots.XFANode != null)
                        (parent as DOMRoots.XFANode).PropagateEnter(this, EventActivity.enter);
                }
                foreach (DOMRoots.XFANode nChild in DirectChildren.Where(c => c as DOMRoots.XFANode != null && c != sender))
                {
                    (nChild as DOMRoots.XFANode).PropagateEnter(this, EventActivity.exit);
                }
            }
            else if (pEventActivity == EventActivity.exit)
            {
                // An exit goes only down to the children, never to the parent, and only while the
                // flag is set, which stops repeated exit passes down the same branch.
                if (_focusInside)
                {
                    _focusInside = false;
                    foreach (DOMRoots.XFANode nChild in DirectChildren.Where(c => c as DOMRoots.XFANode != null && c != sender))
                    {
                        (nChild as DOMRoots.XFANode).PropagateEnter(this, EventActivity.exit);
                    }
                }
            }
        }

        #endregion
    }
}
