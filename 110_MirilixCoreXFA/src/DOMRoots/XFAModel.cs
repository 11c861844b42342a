/*
 * Provides the scripting surface shared by XFA model roots: it lists its own property and method
 * names ahead of those from XFANode, handles three method names and two property names itself, and
 * passes every other name to the base class. Exceptions raised during dispatch are caught and
 * become a void value or false instead of propagating. createNode is the one handler that builds
 * something: it maps a class name to a type by reflection in two namespaces and instantiates it.
 * Subclasses must supply the root SOM address, and the DOM parent is assigned from outside through
 * SetDOMParent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Mirilix.Core.XFA.SOM;
using Mirilix.Core.XFA.DOMRoots.Interfaces;

namespace Mirilix.Core.XFA.DOMRoots
{
    abstract class XFAModel : XFANode
    {
        // members and properties
        protected abstract SOMExpression RootSOMAddress
        {
            get;
        }

        public override string className
        {
            get { return "model"; }
        }

        public XFAObject aliasNode;
        public XFAObject context;

        // interface option functions
        public XFAModel()
            : base()
        { }
        public XFAModel(XElement pElem)
            : base(pElem)
        { }

        /// <summary>
        /// Assigns the inherited parent link directly, letting the owner attach the model into the
        /// DOM tree after construction.
        /// </summary>
        public void SetDOMParent(XFATreeNode pParent)
        {
            parent = pParent;
        }

        // inherited from base
        public override List<string> GetProperties()
        {
            // A fresh list is built on each call, so callers may modify the result without
            // altering the shared static list or the base class list.
            List<string> lProperties = new List<string>();

            lProperties.AddRange(_properties);
            lProperties.AddRange(base.GetProperties());

            return lProperties;
        }

        // inherited from base
        public override List<Tuple<string, int>> GetMethods()
        {
            List<Tuple<string, int>> lMethods = new List<Tuple<string, int>>();

            lMethods.AddRange(_methods);
            lMethods.AddRange(base.GetMethods());

            return lMethods;
        }

        // inherited from base
        public override JSXFAVal ExecMethod(string pMethodName, List<Object> pArgs) 
        {
            // The catch also covers base.ExecMethod, so an exception from any handler is reported
            // to script as void.
            try
            {
                switch (pMethodName)
                {
                    case "clearErrorList":
                        LOG_DEBUG_SCRIPTING_MSG(pMethodName + " Exec not implemented");
                        // The handler always returns void and ignores its arguments.
                        return _clearErrorList(pArgs);
                    case "createNode":
                        return _createNode(pArgs);
                    case "isCompatibleNS":
                        LOG_DEBUG_SCRIPTING_MSG(pMethodName + " Exec not implemented");
                        return _isCompatibleNS(pArgs);
                    default:
                        return base.ExecMethod(pMethodName, pArgs);
                }
            }
            catch (Exception lException)
            {
                LOG_DEBUG_SCRIPTING_MSG(pMethodName + " threw exception " + lException.Message);
                return new JSXFAVal(jsXFAType.JSVoid);
            }
        }

        // inherited from base
        public override bool SetXFAProperty(string pPropertyName, JSXFAVal pValue)
        {
            // aliasNode and context report success by returning true while leaving the fields
            // unchanged; only other names reach the base setter.
            try
            {
                switch (pPropertyName)
                {
                    case "aliasNode":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        return true;
                    case "context":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented - deprecated");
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

        // inherited from base
        public override bool IsXFAProperty(string pPropertyName)
        {
            // Checks its own names before the base class, so these two names count as properties
            // without consulting the base.
            if (_properties.Contains(pPropertyName))
            {
                return true;
            }

            return base.IsXFAProperty(pPropertyName);
        }

        // inherited from base
        public override JSXFAVal GetXFAProperty(string pPropertyName)
        {
            try
            {
                switch (pPropertyName)
                {
                    // Both model-level properties read as void here, whatever the public fields
                    // hold.
                    case "aliasNode":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSVoid);
                    case "context":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSVoid);
                    default:
                        return base.GetXFAProperty(pPropertyName);
                }
            }
            catch (Exception)
            {
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " get Exception thrown");
                return new JSXFAVal(jsXFAType.JSVoid);
            }
        }

        private JSXFAVal _clearErrorList(List<Object> pArgs)
        {
            return new JSXFAVal(jsXFAType.JSVoid);
        }

        private JSXFAVal _isCompatibleNS(List<Object> lArgs)
        {
            return new JSXFAVal(jsXFAType.JSVoid);
        }

        private JSXFAVal _createNode(List<Object> pArgs)
        {
            try
            {
                // A missing first argument or one that is not a string ends in the catch as void:
                // an empty list throws on index 0, and a null lClass throws at the capitalisation
                // below.
                String lClass = pArgs[0] as String;
                String lName = String.Empty;
                String lNamespace = String.Empty;

                // Optional arguments are read only when present; a non-string name or namespace
                // becomes null through the as cast.
                if (pArgs.Count > 1)
                {
                    lName = pArgs[1] as String;
                }
                if (pArgs.Count > 2)
                {
                    lNamespace = pArgs[2] as String;
                }

                XFANode lNewNode = null;

                // Only the first character is uppercased, so "subform" becomes "Subform" and
                // "exclGroup" becomes "ExclGroup"; an empty string throws here and yields void.
                lClass = char.ToUpper(lClass[0]) + lClass.Substring(1);

                // Container classes from this list are refused and give void, even when a matching
                // type exists.
                if (new String[] { "Area", "Draw", "ExclGroup", "PageArea", "PageSet", "Subform", "SubformSet" }.Contains(lClass))
                {
                    return new JSXFAVal(jsXFAType.JSVoid);
                }
                if (new String[] { "Boolean", "Date", "DateTime", "Decimal", "Float", "Image", "Time" }.Contains(lClass))
                {
                    // Value class names get a prefix, for example "date" becomes "Date" and then
                    // "XFADate", which is the name looked up.
                    lClass = "XFA" + lClass;
                }
                // Type.GetType with a namespace-qualified name and no assembly searches only the
                // calling assembly and the core library, so the DOMHierarchy namespace is tried
                // first and DOMData only when that lookup returns null.
                Type lClassType = Type.GetType("Mirilix.Core.XFA.DOMHierarchy." + lClass);
                if (lClassType == null)
                {
                    lClassType = Type.GetType("Mirilix.Core.XFA.DOMData." + lClass);
                }
                // If neither lookup finds the type, lNewNode stays null and void is returned. A
                // found type that is not an XFANode fails the cast and ends in the catch, which
                // returns void.
                if (lClassType != null)
                {
                    // Activator.CreateInstance needs a public parameterless constructor; a type
                    // without one throws and the catch returns void.
                    lNewNode = (XFANode)Activator.CreateInstance(lClassType);
                    lNewNode.name = lName;
                    lNewNode.ns = lNamespace;
                }

                if (lNewNode == null)
                {
                    return new JSXFAVal(jsXFAType.JSVoid);
                }
                return new JSXFAVal(jsXFAType.JSObject, lNewNode);
            }
            catch (Exception)
            {
                // In this case we don't need to track the exception, 
                // just return void since this means the class wasn't found
                return new JSXFAVal(jsXFAType.JSVoid);
            }
        }

        /// <summary>
        /// Static and shared by every subclass instance; GetMethods copies these entries ahead of
        /// the base class entries.
        /// </summary>
        static List<Tuple<String, int>> _methods = new List<Tuple<string, int>>()
        {
            Tuple.Create("clearErrorList", 1),
            Tuple.Create("createNode", 1),
            Tuple.Create("isCompatibleNS", 1),
        };

        /// <summary>
        /// Static list that both GetProperties and IsXFAProperty read, so a name added here appears
        /// in the listing and is also recognised as a property.
        /// </summary>
        static List<String> _properties = new List<string>()
        {
            "aliasNode",
            "context",
        };
    }


}
