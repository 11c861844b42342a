/*
 * Represents a manifest element of the XFA DOM. It reads its action attribute from XML, holds
 * extras as a single child and ref elements as repeating children, writes itself back to XML, and
 * exposes the action and four zero-argument methods to form scripts. A node is built empty, from
 * an XElement, or from a template node whose values it copies. Serialization compares against that
 * template, so an unchanged action is not written again. Script access goes through GetProperties,
 * GetXFAProperty, SetXFAProperty and ExecMethod, and each passes any name it does not handle to
 * the base node.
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
    class Manifest : XFANode
    {
        /// <summary>
        /// Set from the action attribute; when the attribute is absent it keeps the enum's default
        /// value.
        /// </summary>
        public Action action;

        public override string className { get { return "manifest"; } }

        public Manifest(): base() { }

        public Manifest(XElement pElem)
              : base(pElem)
        {
            // Only this constructor reads the action attribute; the empty and template
            // constructors never call ApplyXAttributes.
            ApplyXAttributes(pElem);
        }

        public Manifest(Manifest pTemplate)
        : base(pTemplate)
        {
            // Copying action lets SerializeRecur leave out the attribute until parsing or a script
            // changes it away from the template's value.
            this.action = pTemplate.action;
        }

        public override XFANode Clone()
        {
            return new Manifest(this);
        }

        public override void ApplyXAttributes(XElement pElem)
        {
            XAttribute attribute = null;
            if ((attribute = pElem.Attribute("action")) != null)
            {
                // TryParse is case-sensitive and assigns its out argument even on failure, so text
                // matching no Action member sets action to the enum's zero value instead of
                // keeping the previous one.
                Enum.TryParse<Action>(attribute.Value, out action);
            }
        }

        /// <summary>
        /// Update with all child tags without a propertyname, and their class type
        /// </summary>
        static IReadOnlyDictionary<string, Type> _childPropertyClassKeys = new Dictionary<string, Type>()
        {
            {"extras", typeof(Extras) },
        };

        /// <summary>
        /// Maps the tag name of a child that may occur only once to its node type; the Extras
        /// getter looks up the same key.
        /// </summary>
        public override IReadOnlyDictionary<string, Type> ChildPropertyClassTypes
        {
            get { return _childPropertyClassKeys; }
        }

        /// <summary>
        /// Update with all subtag children that can repeat, and their class type
        /// </summary>
        static IReadOnlyDictionary<string, Type> _childrenClassKeys = new Dictionary<string, Type>()
        {
                { "ref", typeof(Ref) },
        };

        /// <summary>
        /// Maps tag names of children that may repeat to node types; here only ref, which the Refs
        /// getter reads.
        /// </summary>
        public override IReadOnlyDictionary<string, Type> ChildrenClassTypes
        {
            get { return _childrenClassKeys; }
        }

        #region Data elements
        /// <summary>
        /// xfa ONLY: http://www.xfa.org/schema/xfa-template/3.1/#ht_extras_--_extras
        /// </summary>
        public Extras Extras
        {
            get { return (Extras)GetNode("extras"); }
        }

        public List<Ref> Refs
        {
            // Builds a new list on each call, so adding to or removing from it does not change the
            // node's children; Cast throws if a ref child is not a Ref.
            get { return GetNodes("ref").Cast<Ref>().ToList(); }
        }
        #endregion

        #region General XFA Info

        public override bool IsTransparent
        {
            get
            {
                if (string.IsNullOrEmpty(_name))
                    return true;
                return false;
            }
        }

        public override bool IsVariable
        {
            get
            {
                // Only a direct parent named variables counts; a manifest nested deeper under
                // variables is not treated as a variable.
                if (parent != null && parent.className == "variables")
                    return true;
                return false;
            }
        }

        #endregion

        #region Serialization
        public override XElement SerializeRecur()
        {
            // With no template the action is always written, even at its default value; with a
            // template it is written only when it differs from the template's action.
            XElement xml = new XElement("manifest");

            //action
            if (TemplateRef == null || (TemplateRef != null && this.action != (TemplateRef as Manifest).action))
                xml.Add(new XAttribute("action", action.GetStringValue()));

            return SerializeRecur(xml);
        }
        #endregion

        #region Scripting Object
        /// <summary>
        /// Update with all properties not in the DOM 
        /// </summary>
        static List<String> _properties = new List<string>()
        {
            "{default}", "action"};

        public override List<String> GetProperties()
        {
            List<String> props = new List<string>();
            // Own names come first, then the base node's, in a fresh list so that callers cannot
            // alter the static _properties.
            props.AddRange(_properties);
            props.AddRange(base.GetProperties());
            return props;
        }

        /// <summary>
        /// Update with all methods not in the DOM 
        /// </summary>
        static List<Tuple<String, int>> _methods = new List<Tuple<String, int>>()
        {
            Tuple.Create("evaluate", 0),Tuple.Create("execCalculate", 0),Tuple.Create("execInitialize", 0),Tuple.Create("execValidate", 0)
        };

        public override List<Tuple<String, int>> GetMethods()
        {
            List<Tuple<String, int>> props = new List<Tuple<String, int>>();

            props.AddRange(_methods);
            props.AddRange(base.GetMethods());
            return props;
        }

        public override JSXFAVal ExecMethod(string pMethodName, List<Object> pArgs)
        {
            try
            {
                // The four manifest methods are logged and then answered by the stubs below; every
                // other name goes to the base node.
                switch (pMethodName)
                {
                    // Custom Methods
                    case "evaluate":
                        LOG_DEBUG_SCRIPTING_MSG(pMethodName + " Exec not implemented");
                        return _evaluate(pArgs);

                    case "execCalculate":
                        LOG_DEBUG_SCRIPTING_MSG(pMethodName + " Exec not implemented");
                        return _execCalculate(pArgs);

                    case "execInitialize":
                        LOG_DEBUG_SCRIPTING_MSG(pMethodName + " Exec not implemented");
                        return _execInitialize(pArgs);

                    case "execValidate":
                        LOG_DEBUG_SCRIPTING_MSG(pMethodName + " Exec not implemented");
                        return _execValidate(pArgs);
                    default:
                        return base.ExecMethod(pMethodName, pArgs);
                }
            }
            catch (Exception e)
            {
                // Any exception, from these stubs or from the base method, is logged and turned
                // into a void result instead of reaching the script.
                LOG_DEBUG_SCRIPTING_MSG(pMethodName + " threw exception " + e.Message);
                return new JSXFAVal(jsXFAType.JSVoid, null);
            }
        }

        public override bool SetXFAProperty(string pPropertyName, JSXFAVal pValue)
        {
            try
            {
                switch (pPropertyName)
                {
                    // Custom Properties

                    case "{default}":
                        // Writing {default} changes nothing but still reports success.
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " set invalid");
                        return true;
                    case "action":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented - deprecated");
                        // Enum.Parse needs a matching member name, so unknown text throws; the
                        // catch below then returns false and action keeps its old value.
                        action = (Action)Enum.Parse(typeof(Action), JSArgConvert.ToStr(pValue.JSValue));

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

                    case "{default}":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " not gettable");
                        return new JSXFAVal(jsXFAType.JSVoid, null);
                    case "action":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        // Returns the Action member name from ToString, the same spelling that
                        // ApplyXAttributes and SetXFAProperty parse.
                        return new JSXFAVal(jsXFAType.JSString, action.ToString());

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

        #region Methods

        JSXFAVal _evaluate(List<Object> pArgs)
        {
            return new JSXFAVal(jsXFAType.JSVoid, null);
        }

        JSXFAVal _execCalculate(List<Object> pArgs)
        {
            return new JSXFAVal(jsXFAType.JSVoid, null);
        }

        JSXFAVal _execInitialize(List<Object> pArgs)
        {
            return new JSXFAVal(jsXFAType.JSVoid, null);
        }

        JSXFAVal _execValidate(List<Object> pArgs)
        {
            // execValidate always reports success by returning true, while the other three methods
            // return void.
            return new JSXFAVal(jsXFAType.JSBoolean, true);
        }

        #endregion Methods
        #endregion //Scripting Object
    }
}
