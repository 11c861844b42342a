/*
 * Shared scripting layer for breakBefore and breakAfter nodes. Subclasses supply storage for the
 * five break attributes through abstract properties, and this class exposes them to scripts by
 * name. GetProperties and IsXFAProperty advertise the names, and GetXFAProperty returns each one
 * as a string. SetXFAProperty converts the incoming value and, for startNew, target and
 * targetType, asks the form to redo layout when the value actually changes. Names not handled here
 * fall through to XFANode.
 */
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMRoots.Interfaces;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMHierarchy
{
    internal abstract class BreakBase : XFANode
    {
        #region Construction

        /// <summary>
        /// Script-visible names added on top of those of XFANode; both IsXFAProperty and
        /// GetProperties read this list.
        /// </summary>
        private static List<string> _properties = new List<string> { "leader", "startNew", "target",
                                                                     "targetType", "trailer"};
        #endregion

        #region Properties

        public abstract string leader { get; set; }
        public abstract StartNew startNew { get; set; }
        public abstract LayoutTarget LayoutTarget { get; }
        public abstract BreakPlacement targetType { get; set; }
        public abstract string target { get; set; }
        public abstract string trailer { get; set; }

        #endregion


        #region Construction

        public BreakBase() { }

        public BreakBase(XElement pElem)
            : base(pElem)
        {
        }

        public BreakBase(BreakBase pBreakBase) :
            base(pBreakBase)
        { }


        #endregion

        public abstract Script Script { get; }

        public override List<string> GetProperties()
        {
            // Builds a fresh list, own names first and then the base names, so callers cannot
            // alter the shared static list.
            var properties = new List<string>();
            properties.AddRange(_properties);
            properties.AddRange(base.GetProperties());

            return properties;
        }

        public override bool SetXFAProperty(String pPropertyName, JSXFAVal pValue)
        {
            try
            {
                switch (pPropertyName)
                {
                    // Assigns the new leader without requesting layout.
                    case "leader":

                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        leader = JSArgConvert.ToStr(pValue.JSValue);
                        return true;


                    case "startNew":
                        // Compares before assigning so that layout is requested only on a change;
                        // an unknown name makes Enum.Parse throw, and the catch turns that into a
                        // false return.
                        if (startNew != (StartNew) Enum.Parse(typeof(StartNew), "_" + JSArgConvert.ToStr(pValue.JSValue)))
                        {
                            startNew = (StartNew) Enum.Parse(typeof(StartNew), "_" + JSArgConvert.ToStr(pValue.JSValue));
                            XFARoot.Form.SetTriggerLayout(this);
                        }

                        return true;

                    case "target":
                        if (target != JSArgConvert.ToStr(pValue.JSValue))
                        {
                            // Through the subclass setter, a changed target also clears the cached
                            // LayoutTarget before layout is requested.
                            target = JSArgConvert.ToStr(pValue.JSValue);
                            XFARoot.Form.SetTriggerLayout(this);
                        }

                        return true;

                    case "targetType":
                        if (targetType != (BreakPlacement) Enum.Parse(typeof(BreakPlacement), JSArgConvert.ToStr(pValue.JSValue)))
                        {
                            targetType = (BreakPlacement) Enum.Parse(typeof(BreakPlacement), JSArgConvert.ToStr(pValue.JSValue));
                            XFARoot.Form.SetTriggerLayout(this);
                        }

                        return true;

                    case "trailer":

                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        // The trailer value is updated, but unlike target no layout is requested.
                        if (trailer != JSArgConvert.ToStr(pValue.JSValue))
                        {
                            trailer = JSArgConvert.ToStr(pValue.JSValue);
                        }

                        return true;

                }
            }
            catch (Exception)
            {
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " set Exception thrown");
                return false;
            }

            // Reached only for names outside the switch; this call sits outside the try, so
            // exceptions from the base setter are not caught here.
            return base.SetXFAProperty(pPropertyName, pValue);
        }

        public override bool IsXFAProperty(String pPropertyName)
        {
            if (_properties.Contains(pPropertyName))
                return true;

            return base.IsXFAProperty(pPropertyName);
        }

        public override JSXFAVal GetXFAProperty(String pPropertyName)
        {
            try
            {
                switch (pPropertyName)
                {
                    case "leader":

                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSString, leader);

                    case "startNew":

                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        // Strips the leading underscore the enum members carry, undoing the prefix
                        // added when parsing.
                        return new JSXFAVal(jsXFAType.JSString, startNew.ToString().Substring(1));

                    case "target":
                        return new JSXFAVal(jsXFAType.JSString, target);

                    case "targetType":

                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSString, targetType.ToString());

                    case "trailer":

                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSString, trailer);
                }

                // This call sits inside the try, so an exception from the base getter also ends in
                // a JSVoid value.
                return base.GetXFAProperty(pPropertyName);
            }
            catch (Exception)
            {
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " get Exception thrown");
                return new JSXFAVal(jsXFAType.JSVoid, null);
            }

        }
    }
}
