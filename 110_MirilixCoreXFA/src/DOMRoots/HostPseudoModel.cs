/*
 * Exposes the XFA scripting "host" object to form scripts: it reports a fixed class name and SOM
 * address, lists the events, property names and method names it answers to, and dispatches script
 * calls by name. ExecMethod, GetXFAProperty and SetXFAProperty each switch on the name string,
 * handle host-specific names here and pass any other name on to the XFAModel base. The property
 * and method lists put the host entries ahead of the base ones in the same way. Calls that reach
 * the form go through XFARoot.Form (message box, print, whole-form reset, menu items, URL launch),
 * while a targeted reset resolves SOM expressions through this object's indexer. Each dispatcher
 * catches any exception and turns it into a void result or false, so a failing script call does
 * not propagate out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Mirilix.Core.XFA.DOMRoots.Interfaces;
using Mirilix.Core.XFA.SOM;


namespace Mirilix.Core.XFA.DOMRoots
{
    /// <summary>
    /// Every override below either answers a host-specific name or falls back to the XFAModel
    /// implementation, so base behaviour stays available for any name not listed here.
    /// </summary>
    internal class HostPseudoModel : XFAModel
    {
        //Host Pseudo Model SEE: S7 P29 XFAScript Object Model
        #region Fields

        public override string className
        {
            get
            {
                // Fixed literal, independent of instance state, so every instance reports the same
                // class name.
                return "host";
            }
        }

        #endregion Fields

        #region Constructors

        public HostPseudoModel()
            : base()
        {
        }
        #endregion Constructors

        #region Properties

        /// <summary>
        /// This public address and the protected RootSOMAddress below return the same
        /// HostRootNodeName expression, so the object's own address and the root address the base
        /// class reads through the override always agree.
        /// </summary>
        public override SOMExpression SOMExpression
        {
            get
            {
                return SOMExpression.HostRootNodeName;
            }
        }

        #endregion Properties

        #region Methods

        protected override SOMExpression RootSOMAddress
        {
            get { return SOMExpression.HostRootNodeName; }
        }

        /// <summary>
        /// The getter hands out the static list itself rather than a copy, so the six events are
        /// one shared instance for all HostPseudoModel objects.
        /// </summary>
        public override List<EventActivity> SupportedEvents
        {
            get { return _supportedEvents; }
        }

        private static List<EventActivity> _supportedEvents = new List<EventActivity>
        {
            EventActivity.docClose, EventActivity.docReady, EventActivity.prePrint, EventActivity.postPrint, EventActivity.preSave, EventActivity.postSave
        };

        /// <summary>
        /// Builds a fresh list on each call with the twelve host names first and then whatever the
        /// base returns; there is no duplicate check, so a name present in both lists appears
        /// twice.
        /// </summary>
        public override List<string> GetProperties()
        {
            List<string> properties = new List<string>();
            properties.AddRange(_properties);
            properties.AddRange(base.GetProperties());
            return properties;
        }

        /// <summary>
        /// Same pattern as GetProperties: a new list with the 18 host entries ahead of the base
        /// entries, so a caller can change the result without touching the static table.
        /// </summary>
        public override List<Tuple<string, int>> GetMethods()
        {
            List<Tuple<string, int>> methods = new List<Tuple<string,int>>();
            methods.AddRange(_methods);
            methods.AddRange(base.GetMethods());
            return methods;
        }

        /// <summary>
        /// Each entry pairs a script-visible method name with an integer; every name here has a
        /// matching case in ExecMethod, which keeps the two in step when a method is added.
        /// </summary>
        private static List<Tuple<string, int>> _methods = new List<Tuple<string, int>>
        {
            Tuple.Create("beep", 1),
            Tuple.Create("currentDateTime", 1),
            Tuple.Create("documentCountInBatch", 1),
            Tuple.Create("documentInBatch", 1),
            Tuple.Create("exportData", 1),
            Tuple.Create("getFocus", 1),
            Tuple.Create("gotoURL", 1),
            Tuple.Create("importData", 1),
            Tuple.Create("messageBox", 1),
            Tuple.Create("openList", 1),
            Tuple.Create("pageDown", 1),
            Tuple.Create("pageUp", 1),
            Tuple.Create("print", 1),
            Tuple.Create("resetData", 1),
            Tuple.Create("response", 1),
            Tuple.Create("setFocus", 1),
            Tuple.Create("execMenuItem", 1),
            Tuple.Create("launchURL", 2)
        };

        /// <summary>
        /// Dispatch is on the exact, case-sensitive name. Unknown names go to base.ExecMethod
        /// inside the same try block, so an exception thrown by the base is also logged and turned
        /// into a void result.
        /// </summary>
        public override JSXFAVal ExecMethod(string pMethodName, List<object> pArgs)
        {
            try
            {
                switch (pMethodName)
                {
                    // Most host cases write a debug log line before calling their helper;
                    // messageBox, print, resetData, execMenuItem and launchURL call their helpers
                    // without that line.
                    case "beep":
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pMethodName + " Exec not implemented");
                            return _beep(pArgs);
                        }
                    case "currentDateTime":
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pMethodName + " Exec not implemented");
                            return _currentDateTime(pArgs);
                        }
                    case "documentCountInBatch":
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pMethodName + " Exec not implemented");
                            return _documentCountInBatch(pArgs);
                        }
                    case "documentInBatch":
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pMethodName + " Exec not implemented");
                            return _documentInBatch(pArgs);
                        }
                    case "exportData":
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pMethodName + " Exec not implemented");
                            return _exportData(pArgs);
                        }
                    case "getFocus":
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pMethodName + " Exec not implemented");
                            return _getFocus(pArgs);
                        }
                    case "gotoURL":
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pMethodName + " Exec not implemented");
                            return _gotoURL(pArgs);
                        }
                    case "importData":
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pMethodName + " Exec not implemented");
                            return _importData(pArgs);
                        }
                    case "messageBox":
                        {
                            return _messageBox(pArgs);
                        }
                    case "openList":
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pMethodName + " Exec not implemented");
                            return _openList(pArgs);
                        }
                    case "pageDown":
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pMethodName + " Exec not implemented");
                            return _pageDown(pArgs);
                        }
                    case "pageUp":
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pMethodName + " Exec not implemented");
                            return _pageUp(pArgs);
                        }
                    case "print":
                        {
                            return _print(pArgs);
                        }
                    case "resetData":
                        {
                            return _resetData(pArgs);
                        }
                    case "response":
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pMethodName + " Exec not implemented");
                            return _response(pArgs);
                        }
                    case "setFocus":
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pMethodName + " Exec not implemented");
                            return _setFocus(pArgs);
                        }
                    case "execMenuItem":
                        {
                            return _execMenuItem(pArgs);
                        }
                    case "launchURL":
                        {
                            // launchURL is the one script name whose helper has a different name,
                            // _execLaunchURL.
                            return _execLaunchURL(pArgs);
                        }
                    default:
                        {
                            return base.ExecMethod(pMethodName, pArgs);
                        }
                }
            }
            catch (Exception e)
            {
                LOG_DEBUG_SCRIPTING_MSG(pMethodName + " threw exception " + e.Message);
                // Any exception ends here, including an empty argument list or an unparsable
                // number in _messageBox and a non-string first argument in _resetData; the script
                // then receives a void value instead of an error.
                return new JSXFAVal(jsXFAType.JSVoid, null);  //Return void as swallow.
            }
        }

        /// <summary>
        /// Names checked by IsXFAProperty and reported by GetProperties. aliasNode and context have
        /// no case in GetXFAProperty or SetXFAProperty, so reads and writes of those two fall
        /// through to the base.
        /// </summary>
        private static List<string> _properties = new List<string>
        {
            "aliasNode",
            "context",
            "appType",
            "calculationsEnabled",
            "currentPage",
            "language", 
            "numPages", 
            "platform", 
            "title",
            "validationsEnabled",
            "variation", 
            "version"
        };

        /// <summary>
        /// Each host name in the switch returns true; any other name, including aliasNode and
        /// context, goes to the base. false comes back only when an exception is caught, whether
        /// thrown here or by the base setter.
        /// </summary>
        public override bool SetXFAProperty(string pPropertyName, JSXFAVal pValue)
        {
            try
            {
                switch (pPropertyName)
                {
                    case "appType":
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                            return true;
                        }
                    case "calculationsEnabled":
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                            return true;
                        }
                    case "currentPage":
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                            return true;
                        }
                    case "language":
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                            return true;
                        }
                    case "numPages":
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                            return true;
                        }
                    case "platform":
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                            return true;
                        }
                    case "title":
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                            return true;
                        }
                    case "validationsEnabled":
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                            return true;
                        }
                    case "variation":
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                            return true;
                        }
                    case "version":
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                            return true;
                        }
                    default:
                        {
                            return base.SetXFAProperty(pPropertyName, pValue);
                        }
                }
            }
            catch (Exception)
            {
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " set Exception thrown");
                return false;
            }
        }
        /// <summary>
        /// Checks the host list first and asks the base only on a miss, so a host name counts as a
        /// property even if the base would not report it.
        /// </summary>
        public override bool IsXFAProperty(string pPropertyName)
        {
            if (_properties.Contains(pPropertyName))
            {
                return true;
            }
            return base.IsXFAProperty(pPropertyName);
        }

        /// <summary>
        /// Answers reads per name. An exception from the base getter or from the page count lookup
        /// is caught and yields a void value rather than reaching the script.
        /// </summary>
        public override JSXFAVal GetXFAProperty(string pPropertyName)
        {
            try
            {
                switch (pPropertyName)
                {
                    case "appType":
                        {
                            // Returns the same fixed application name string for every document.
                            return new JSXFAVal(jsXFAType.JSString, "Revu");
                        }
                    case "calculationsEnabled":
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                            return new JSXFAVal(jsXFAType.JSVoid, null);
                        }
                    case "currentPage":
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                            return new JSXFAVal(jsXFAType.JSVoid, null);
                        }
                    case "language":
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                            return new JSXFAVal(jsXFAType.JSVoid, null);
                        }
                    case "numPages":
                        {
                            // Page count comes from the root layout. When XFARoot.Layout is null
                            // the ?. operator yields null, so the result is a JSInteger carrying
                            // null rather than a number. If XFARoot itself is null, the exception
                            // is caught below.
                            return new JSXFAVal(jsXFAType.JSInteger, (XFARoot.Layout?.PageCount));
                        }
                    case "platform":
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                            return new JSXFAVal(jsXFAType.JSVoid, null);
                        }
                    case "title":
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                            return new JSXFAVal(jsXFAType.JSVoid, null);
                        }
                    case "validationsEnabled":
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                            return new JSXFAVal(jsXFAType.JSVoid, null);
                        }
                    case "variation":
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                            return new JSXFAVal(jsXFAType.JSVoid, null);
                        }
                    case "version":
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                            return new JSXFAVal(jsXFAType.JSVoid, null);
                        }
                    default:
                        {
                            return base.GetXFAProperty(pPropertyName);
                        }
                }
            }
            catch (Exception)
            {
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " get Exception thrown");
                return new JSXFAVal(jsXFAType.JSVoid, null);
            }
        }

        //Not Currently needed in Revu
        private JSXFAVal _beep(List<object> pArgs)
        {
            return new JSXFAVal(jsXFAType.JSVoid, null);
        }

        //Not Currently needed in Revu
        private JSXFAVal _currentDateTime(List<object> pArgs)
        {
            return new JSXFAVal(jsXFAType.JSVoid, null);
        }

        //Not Currently needed in Revu
        private JSXFAVal _documentCountInBatch(List<object> pArgs)
        {
            return new JSXFAVal(jsXFAType.JSVoid, null);
        }

        //Not Currently needed in Revu
        private JSXFAVal _documentInBatch(List<object> pArgs)
        {
            return new JSXFAVal(jsXFAType.JSVoid, null);
        }

        //Not Currently needed in Revu
        private JSXFAVal _exportData(List<object> pArgs)
        {
            return new JSXFAVal(jsXFAType.JSVoid, null);
        }

        //Not Currently needed in Revu
        private JSXFAVal _getFocus(List<object> pArgs)
        {
            return new JSXFAVal(jsXFAType.JSVoid, null);
        }

        //Not Currently needed in Revu
        private JSXFAVal _gotoURL(List<object> pArgs)
        {
            return new JSXFAVal(jsXFAType.JSVoid, null);
        }

        //Not Currently needed in Revu
        private JSXFAVal _importData(List<object> pArgs)
        {
            return new JSXFAVal(jsXFAType.JSVoid, null);
        }

        //Currently needed in Revu
        private JSXFAVal _messageBox(List<object> pArgs)
        {
            // Defaults used when the script passes fewer than three or four arguments, or a number
            // that is not a defined member of the enum.
            var icon = PromptIconId.Error;
            var btn = PromptButtonId.OK;
            
            // The first argument is required and becomes the message text through ToString; an
            // empty list or a null first element throws here, and ExecMethod returns void.
            string message = pArgs[0].ToString();
            // The third argument selects the icon and the second argument is not read. For
            // example, with arguments ("Saved", "x", "3"), 3 is parsed and used only if
            // PromptIconId defines 3; otherwise Error stays.
            if (pArgs.Count > 2)
            {
                // The argument is converted to text, then parsed with XFAUtil.NFI as the number
                // format. Text such as "2.5" or "" makes int.Parse throw, which aborts the whole
                // call rather than keeping the default.
                int tmpIcon = int.Parse(JSArgConvert.ToStr(pArgs[2]), XFAUtil.NFI);
                if (Enum.IsDefined(typeof(PromptIconId), tmpIcon))
                {
                    icon = (PromptIconId)tmpIcon;
                }
            }
            // The fourth argument selects the buttons under the same parse-and-check rule,
            // independently of whether the icon value was accepted.
            if(pArgs.Count > 3)
            {
                int tmpBtn = int.Parse(JSArgConvert.ToStr(pArgs[3]), XFAUtil.NFI);
                if (Enum.IsDefined(typeof(PromptButtonId), tmpBtn))
                {
                    btn = (PromptButtonId)tmpBtn;
                }
            }
            // Blocks on the form's report call with null as the second argument; the chosen
            // PromptResult is returned to the script as its integer value.
            PromptResult res = XFARoot.Form.UpwardReport(message, null, icon, btn);
            return new JSXFAVal(jsXFAType.JSInteger, (int)(res)); //No translation needed, Enum order from Report() function
        }

        //Not Currently needed in Revu
        private JSXFAVal _openList(List<object> pArgs)
        {
            return new JSXFAVal(jsXFAType.JSVoid, null);
        }

        //Not Currently needed in Revu
        private JSXFAVal _pageDown(List<object> pArgs)
        {
            return new JSXFAVal(jsXFAType.JSVoid, null);
        }

        //Not Currently needed in Revu
        private JSXFAVal _pageUp(List<object> pArgs)
        {
            return new JSXFAVal(jsXFAType.JSVoid, null);
        }

        //Currently needed in Revu
        private JSXFAVal _print(List<object> pArgs)
        {
            // The script's argument list is forwarded unchanged, and UpwardPrintDocument decides
            // how to read it.
            XFARoot.Form.UpwardPrintDocument(pArgs);
            return new JSXFAVal(jsXFAType.JSVoid, null);
        }

        //Currently needed in Revu
        private JSXFAVal _resetData(List<object> pArgs)
        {
            // Resets the nodes named by a comma-separated list of SOM expressions in the first
            // argument; with no arguments it resets the whole form.
            List<XFATreeNode> nodes = new List<XFATreeNode>();
            if( pArgs.Count > 0)
            {
                // The first argument must be a string: any other type makes the as cast null and
                // Split throw. Each piece is used exactly as split, so "a, b" yields the
                // expressions "a" and " b", the second with its leading space.
                foreach(string item in(pArgs[0] as string).Split(','))
                {
                    // The indexer resolves each expression against this object and all matches are
                    // added. An expression matching nothing adds nothing, and a node matched by
                    // two expressions is reset twice.
                    nodes.AddRange(this[new SOMExpression(item)] );
                }
            }
            // When a list was given but nothing matched, neither branch runs and nothing is reset,
            // because the else branch requires an empty argument list.
            if(nodes.Count > 0)
            {
                foreach( var node in nodes)
                {
                    node.ResetData();
                }
            }
            else if (pArgs == null || pArgs.Count == 0)
            {
                // Whole-form reset through the form object, reached only when the script passed no
                // arguments.
                XFARoot.Form.ResetAllData();
            }

            return new JSXFAVal(jsXFAType.JSVoid, null);
        }

        //Not Currently needed in Revu
        private JSXFAVal _response(List<object> pArgs)
        {
            return new JSXFAVal(jsXFAType.JSVoid, null);
        }

        //Not Currently needed in Revu
        private JSXFAVal _setFocus(List<object> pArgs)
        {
            return new JSXFAVal(jsXFAType.JSVoid, null);
        }

        //Currently needed in Revu
        private JSXFAVal _execMenuItem(List<object> pArgs)
        {
            // Arguments go to the form unchanged; the menu item is chosen and run by
            // UpwardExecMenuItem.
            XFARoot.Form.UpwardExecMenuItem(pArgs);
            return new JSXFAVal(jsXFAType.JSVoid, null);
        }
       
        //Currently needed in Revu
        private JSXFAVal _execLaunchURL(List<object> pArgs)
        {
            // Arguments go to the form unchanged; UpwardLaunchURL reads the address and any
            // further options from them.
            XFARoot.Form.UpwardLaunchURL(pArgs);
            return new JSXFAVal(jsXFAType.JSVoid, null);
        }
        #endregion Methods

    }

}
