/*
 * Exposes the scripting object whose class name is "event" and which sits at the event root SOM
 * address, answering property and method requests from scripts. Every request (listing properties
 * or methods, testing a name, reading or writing a property, running a method) checks this class's
 * own static name lists or switch cases first and passes any other name to the XFAModel base, so a
 * name here shadows the same name in the base. Reads of its own properties and its two methods
 * give a void JSXFAVal, and writes of its own properties report true, each after a debug scripting
 * log line. Exceptions raised during dispatch, including those from the base, are caught and
 * turned into a void value or false.
 */
using Mirilix.Core.XFA.DOMRoots.Interfaces;
using Mirilix.Core.XFA.SOM;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Core.XFA.DOMRoots
{
    internal class EventPseudoModel : XFAModel
    {
        /// <summary>
        /// Method names offered by this object, each paired with the integer 0. The list is static
        /// and shared by every instance; GetMethods copies it into a new list, so callers cannot
        /// change it through that result.
        /// </summary>
        private static List<Tuple<String, int>> _methods = new List<Tuple<string, int>>
        {
            Tuple.Create<string, int>("emit", 0),
            Tuple.Create<string, int>("reset", 0),
        };

        /// <summary>
        /// Property names that IsXFAProperty and GetProperties report for this object. Each of the
        /// 17 names also has a case in both GetXFAProperty and SetXFAProperty. A name added here
        /// without matching cases would be claimed by IsXFAProperty but then fall through to the
        /// base in get and set.
        /// </summary>
        private static List<String> _properties = new List<string>
        {
            "cancelAction",
            "change",
            "commitKey",
            "fullText",
            "keyDown",
            "modifier",
            "newContentType",
            "newText",
            "prevContentType",
            "prevText",
            "reenter",
            "selEnd",
            "selStart",
            "shift",
            "soapFaultCode",
            "soapFaultString",
            "target"
        };

        public override string className => "event";

        public EventPseudoModel(): base()
        {

        }

        /// <summary>
        /// Both this and RootSOMAddress return EventRootNodeName, so the object's own SOM address
        /// and its root address are the same value.
        /// </summary>
        public override SOMExpression SOMExpression => SOMExpression.EventRootNodeName;
        protected override SOMExpression RootSOMAddress => SOMExpression.EventRootNodeName;
        /// <summary>
        /// Builds a new list with the 17 own names first and the base names after them. Duplicates
        /// are not filtered, so a name the base also lists would appear twice.
        /// </summary>
        public override List<String> GetProperties()
        {
            var result = new List<String>();
            result.AddRange(_properties);
            result.AddRange(base.GetProperties());
            return result;
        }

        /// <summary>
        /// Same layout as GetProperties: emit and reset come first, followed by whatever the base
        /// reports, all in a fresh list.
        /// </summary>
        public override List<Tuple<string, int>> GetMethods()
        {
            var result = new List<Tuple<string, int>>();
            result.AddRange(_methods);
            result.AddRange(base.GetMethods());
            return result;
        }

        /// <summary>
        /// String switch matching is ordinal and case-sensitive, so "Emit" goes to the base rather
        /// than to _emit. A null name matches no case and reaches the default branch. For emit and
        /// reset, pArgs is not passed on.
        /// </summary>
        public override JSXFAVal ExecMethod(String pMethodName, List<object> pArgs)
        {
            try
            {
                switch (pMethodName)
                {
                    case "emit":
                        LOG_DEBUG_SCRIPTING_MSG(pMethodName + " Exec not implemented");
                        return _emit();

                    case "reset":
                        LOG_DEBUG_SCRIPTING_MSG(pMethodName + " Exec not implemented");
                        return _reset();

                    default:
                        // Every other name is handled by the base, and any exception it throws is
                        // still caught below.
                        return base.ExecMethod(pMethodName, pArgs);
                }
            }
            catch (Exception ex)
            {
                // The exception's message is logged, and the caller receives a void value instead
                // of the exception.
                LOG_DEBUG_SCRIPTING_MSG(pMethodName + " threw exception " + ex.Message);
                return new JSXFAVal(jsXFAType.JSVoid, null);
            }
        }

        /// <summary>
        /// Returns true for the 17 own names and the base's result for any other name. False comes
        /// back only when an exception is thrown.
        /// </summary>
        public override Boolean SetXFAProperty(String pPropertyName, JSXFAVal pValue)
        {
            try
            {
                switch (pPropertyName)
                {
                    case "cancelAction":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        return true;

                    case "change":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        return true;

                    case "fullText":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        return true;

                    case "commitKey":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        return true;

                    case "keyDown":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        return true;

                    case "modifier":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        return true;

                    case "newContentType":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        return true;

                    case "prevContentType":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        return true;

                    case "prevText":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        return true;

                    case "reenter":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        return true;

                    case "selEnd":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        return true;

                    case "selStart":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        return true;

                    case "shift":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        return true;

                    case "soapFaultCode":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        return true;

                    case "soapFaultString":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        return true;

                    case "target":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        return true;

                    case "newText":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        return true;

                    default:
                        // Names outside the own list, including a null name, are left to the base
                        // to accept or reject.
                        return base.SetXFAProperty(pPropertyName, pValue);
                }
            }
            catch (Exception )
            {
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " set Exception thrown");
                return false;
            }
        }

        /// <summary>
        /// Checks the static list with a linear, case-sensitive Contains. For example, "selStart"
        /// matches here, while "selstart" is passed on to the base.
        /// </summary>
        public override Boolean IsXFAProperty(String pPropertyName)
        {
            if (_properties.Contains(pPropertyName))
                return true;
            return base.IsXFAProperty(pPropertyName);
        }


        /// <summary>
        /// Own names resolve to a fresh void JSXFAVal, so a script reading any of them gets a void
        /// value rather than an error. Other names are read by the base.
        /// </summary>
        public override JSXFAVal GetXFAProperty(String pPropertyName)
        {
            try
            {
                switch (pPropertyName)
                {

                    case "cancelAction":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSVoid, null);

                    case "change":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSVoid, null);

                    case "commitKey":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSVoid, null);
                    case "fullText":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSVoid, null);

                    case "keyDown":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSVoid, null);

                    case "modifier":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSVoid, null);

                    case "newContentType":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSVoid, null);

                    case "newText":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSVoid, null);

                    case "prevContentType":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSVoid, null);

                    case "prevText":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSVoid, null);

                    case "reenter":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSVoid, null);

                    case "selEnd":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSVoid, null);

                    case "selStart":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSVoid, null);

                    case "shift":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSVoid, null);

                    case "soapFaultCode":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSVoid, null);

                    case "soapFaultString":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSVoid, null);

                    case "target":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSVoid, null);

                    default:
                        // Only the base can supply a non-void value for a property name outside
                        // the own list.
                        return base.GetXFAProperty(pPropertyName);

                }
            }
            catch (Exception )
            {
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " get Exception thrown");
                return new JSXFAVal(jsXFAType.JSVoid, null);
            }
        }


        /// <summary>
        /// Returns a new void JSXFAVal on each call; ExecMethod calls it for "emit".
        /// </summary>
        private JSXFAVal _emit()
        {
            return new JSXFAVal(jsXFAType.JSVoid, null);
        }

        /// <summary>
        /// Returns a new void JSXFAVal, the same as _emit; ExecMethod calls it for "reset".
        /// </summary>
        private JSXFAVal _reset()
        {
            return new JSXFAVal(jsXFAType.JSVoid, null);
        }



    }
}
