/*
 * Represents the form root of the XFA object tree: it owns the root subform and passes work and
 * messages between that tree, the script engines and the host application. Scripts reach it
 * through ExecMethod and the property accessors, and JavaScript and FormCalc run through
 * OnInvokeJS and OnInvokeFormCalc. Layout is requested in two steps: SetTriggerLayout marks it
 * pending, and the next script run or explicit TriggerLayout raises InvokeLayout once. Prompts,
 * printing, e-mail, HTTP, menu and URL requests go upward through events or the IPDFXFAForm host.
 * Setup calls run scripting events, initialize events, calculations and validations down the
 * subform tree.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;

using Mirilix.Core.XFA.Common;
using Mirilix.Core.XFA.SOM;
using Mirilix.Core.XFA.DOMData;
using Mirilix.Core.XFA.DOMRoots.Interfaces;
using Mirilix.Core.XFA.DOMForm;

namespace Mirilix.Core.XFA.DOMRoots
{
    // The container of all the ADOM tree, except Config, Locale and Connection Set
    internal class Form : XFAModel
    {
        /// <summary>
        /// URI scheme prefixes, exposed as public statics so other code can test submit targets
        /// against them.
        /// </summary>
        public static string MAILTO = "mailto:";
        public static string HTTP = "http:";
        /// <summary>
        /// Maps the element name "extras" to the class built for that single optional child
        /// property.
        /// </summary>
        private static IReadOnlyDictionary<string, Type> _childPropertyClassKeys = new Dictionary<string, Type>
        {
            { "extras", typeof(DOMHierarchy.Extras) },
        };
        /// <summary>
        /// Maps element names to the classes built for repeatable children; only subforms and
        /// instance managers are listed.
        /// </summary>
        private static IReadOnlyDictionary<string, Type> _childrenClassKeys = new Dictionary<string, Type>
        {
            { "subform", typeof(DOMHierarchy.SubForm) },
            { "instanceManager", typeof(DOMHierarchy.InstanceManager) },
        };
        /// <summary>
        /// Only the ready event is declared for the form root itself; other events fire on nodes of
        /// the tree.
        /// </summary>
        private static List<EventActivity> _supportedEvents = new List<EventActivity> {
            EventActivity.ready,
        };
        /// <summary>
        /// Script-visible method names, each paired with a number; GetMethods lists them before the
        /// base class entries.
        /// </summary>
        private static List<Tuple<string, int>> _methods = new List<Tuple<string, int>> {
            Tuple.Create("execCalculate", 0),
            Tuple.Create("execInitialize", 0),
            Tuple.Create("execValidate", 0),
            Tuple.Create("formNodes", 1),
            Tuple.Create("metadata", 1),
            Tuple.Create("recalculate", 1),
            Tuple.Create("remerge", 0),
        };
        private static List<string> _properties = new List<string> {
            "checksum",
        };

        /// <summary>
        /// Node passed as sender to InvokeLayout by CheckTriggerLayout; OnInvokeJS updates it only
        /// when layout is not postponed.
        /// </summary>
        private XFANode _layoutTriggerNode;
        /// <summary>
        /// Set by SetTriggerLayout and cleared as soon as InvokeLayout is raised, so a burst of
        /// requests yields one layout.
        /// </summary>
        private bool _pendingTriggerLayout;
        /// <summary>
        /// Data group exposed through FormDataRoot; nothing in this class assigns it except that
        /// setter.
        /// </summary>
        private DataGroup _formDataRoot;
        public Mirilix.Core.XFA.Interfaces.IXFARichTextMetrics RichTextMetricsHelper;
        /// <summary>
        /// True while global variable scripts load, so OnInvokeJS neither records a trigger node
        /// nor raises layout in between.
        /// </summary>
        private bool _postponeLayout;
        /// <summary>
        /// True only during InitializeCalcVal; _recalculate reads it to avoid starting a second
        /// calculation pass inside the first.
        /// </summary>
        private bool _lockInInitializeCalcVal;

        public override string className
        {
            get { return "form"; }
        }

        public event XFAJavaScript_EventHandler InvokeJS;
        public event EventHandler InvokeLayout;

        internal bool IsFormDynamic { get; private set; }

        /// <summary>
        /// Chains to the locale constructor with a null locale set, which then chains to the full
        /// constructor.
        /// </summary>
        public Form(DOMRoots.Template pTemplate, bool pIsDynamicXFA)
            : this(pTemplate, null, pIsDynamicXFA)
        {
            // set ADOM _name (i.e. "form")
            _name = "form";
        }
        // For Config compilation
        public Form(DOMRoots.Template pTemplate, LocaleSet pLocaleDOM, bool pIsDynamicXFA) :
            this(pTemplate, null, null, null, pLocaleDOM, pIsDynamicXFA)
        {
            // set ADOM _name (i.e. "form")
            _name = "form";
        }

        internal Form(DOMRoots.Template pTemplate, DataGroup dataGroup, DataModel dataDOM, bool pIsDynamicXFA) :
            this(pTemplate, dataGroup, dataDOM, null, null, pIsDynamicXFA)
        {
            // set ADOM _name (i.e. "form")
            _name = "form";
        }

        // Align mode data set from arg
        internal bool _adjustData = true;

        /// <summary>
        /// Throws ArgumentNullException when no template is given; the other arguments are not
        /// stored here.
        /// </summary>
        internal Form(DOMRoots.Template pTemplate, DataGroup dataGroup, DataModel dataDOM, SourceSet sourceSetDOM, LocaleSet localeSetDOM, bool pIsDynamicXFA)
        {
            if (pTemplate == null) throw new ArgumentNullException();
            // set ADOM _name (i.e. "form")
            _name = "form";
        }

        /// <summary>
        /// Only this constructor assigns XFARoot and IsFormDynamic, and template and DataDOM are
        /// read through that root.
        /// </summary>
        internal Form(XFARoot pRoot, bool pIsDynamicXFA, bool pAdjustData)
        {
            this.XFARoot = pRoot;
            IsFormDynamic = pIsDynamicXFA;
            _adjustData = pAdjustData;

            // set ADOM _name (i.e. "form")
            _name = "form";
        }

        // [0..1]: Child property classes
        public override IReadOnlyDictionary<string, Type> ChildPropertyClassTypes => _childPropertyClassKeys;

        // [1..*]: Child classes
        public override IReadOnlyDictionary<string, Type> ChildrenClassTypes => _childrenClassKeys;

        // members

            internal XFARoot XFARoot { get; private set; }

            public DataGroup DataGroup { get; private set; }

            public DOMRoots.Template template
            {
                get { return this.XFARoot.Template; }
            }

            public DataModel DataDOM
            {
                get { return this.XFARoot.DataSet; }
            }

            public SourceSet SourceSetDOM { get; private set; }

            public LocaleSet LocaleSetDOM { get; private set; }

            /// <summary>
            /// The first child node when it is a subform; null when the form has no children or the
            /// first child is of another type.
            /// </summary>
            public DOMHierarchy.SubForm RootSubform
            {
                get { return nodes.length > 0 ? nodes.item(0) as DOMHierarchy.SubForm : null; }
            }

            public DataGroup FormDataRoot
            {
                get { return _formDataRoot; }
                set { _formDataRoot = value; }
            }

            public override SOMExpression SOMExpression
            {
                get { return SOMExpression.FormRootNodeName; }
            }
            protected override SOMExpression RootSOMAddress => SOMExpression.FormRootNodeName;

        // methods

            public void LoadGlobalJSVariables()
            {
                // Make sure that the layout is not trigger when we process the global variables
                _postponeLayout = true;
                // Walks the subform tree depth first, running each subform's global scripts before
                // those of its children.
                LoadGlobalJSVariablesRecur(RootSubform);
                // Clearing the flag before CheckTriggerLayout lets a layout requested during
                // loading fire once here, with whatever trigger node was recorded before loading
                // began.
                _postponeLayout = false;
                CheckTriggerLayout();
            }
            /// <summary>
            /// Recursion ends at subforms with no child subforms; a subform without variables is
            /// still descended into.
            /// </summary>
            private void LoadGlobalJSVariablesRecur(DOMHierarchy.SubForm pSub)
            {
                // if this sub form has variables
                if ((pSub.Variables != null) && (pSub.Variables["script"].Count > 0))
                {
                    // execute the scripts
                    // use a list to store the scripts so we will not run foward iterator exception
                    foreach (var script in pSub.Variables["script"].Cast<DOMHierarchy.Script>().ToList())
                    {
                        // if it has data
                        if (script.IsJavaScript && (script.PCData != null))
                        {
                            // execute it
                            OnInvokeJS(script, new Mirilix.Core.XFA.DOMForm.JavaSriptActionTriggeredEventArgs(script.PCData, true));

                        }
                    }
                }

                // recursive go children
                foreach (DOMHierarchy.SubForm child in pSub.SubForms)
                    LoadGlobalJSVariablesRecur(child);
            }

            /// <summary>
            /// Read from the template's subform node, not from this form tree.
            /// </summary>
            internal DOMHierarchy.MergeMode MergeMode
            {
                get { return (template.GetNode("subform") as DOMHierarchy.SubForm).mergeMode; }
            }

        // Find a pageset which is not a child of any other page set
        public XFATreeNode FindFirstPageSet()
            {
                // Without a root subform there is nothing to search, so null is returned instead
                // of starting the searcher.
                if (RootSubform == null) return null;
                var pageSetFinder = new SearchNodesDFS<DOMHierarchy.PageSet>();
                return pageSetFinder.FindFirst(RootSubform);
            }

            /// <summary>
            /// Goes level by level from the root subform and returns the first page set met, so a
            /// shallow page set wins over a deeper one even when the deeper one lies under an
            /// earlier sibling.
            /// </summary>
            internal XFANode FindRootPageSetDFS()
            {
                // "Find" order IS IMPORTANT
                // (A) search between descendants (BFS)
                Queue<XFATreeNode> que = new Queue<XFATreeNode>();
                que.Enqueue(RootSubform);
                while (que.Count != 0)
                {
                    // Dequeue a node
                    XFATreeNode node = que.Dequeue() as XFATreeNode;
                    // Page sets are returned before being enqueued, so the contents of a page set
                    // are never searched.
                    foreach (XFATreeNode child in node.DirectChildren)
                    {
                        if (child is DOMHierarchy.PageSet)
                            return child as DOMHierarchy.PageSet;

                        // Enqueue all children of the dequeued node
                        que.Enqueue(child);
                    }
                }
                return null;
            }


            public event EventHandler<InvokeApplicationFunctionEventArgs> InvokeApplicationFunction;
            // upward communication : error msgbox
            public void UpwardReportError(string message, DOMHierarchy.Container container)
            {
               // Error and warning helpers go through UpwardReportFlaw with an OK button only and
               // ignore the prompt result.
               this.UpwardReportFlaw(message, container, PromptIconId.Error, PromptButtonId.OK);
            }

            public void UpwardReportWarning(string message, DOMHierarchy.Container container)
            {
                this.UpwardReportFlaw(message, container, PromptIconId.Warning, PromptButtonId.OK);
	 	    }

            /// <summary>
            /// Warnings and errors go through UpwardReportFlaw for duplicate suppression and a
            /// matching title; every other icon is prompted directly with the title "Form".
            /// </summary>
            public PromptResult UpwardReport(string message, DOMHierarchy.Container container, PromptIconId iconId, PromptButtonId buttonId)
            {
                if (iconId == PromptIconId.Warning || iconId == PromptIconId.Error)
                {
                    return this.UpwardReportFlaw(message, container, iconId, buttonId);
                }
                else
                {
                    var evtArgs = new XfaPromptEventArgs(message, "Form", iconId, buttonId);
                    this.IPDFXFAForm.DoXfaPrompt(this, evtArgs);
                    return evtArgs.Result;
                }
            }

            /// <summary>
            /// Suppression applies only when a container is given, a config exists and validation
            /// messaging is set to first message only. Example: the first message on a field sets
            /// its count to 1 and snapshots "abc"; a second call while the value is still "abc"
            /// returns OK with no prompt, but after the value changes to "abd" the prompt shows
            /// again.
            /// </summary>
            public PromptResult UpwardReportFlaw(string message, DOMHierarchy.Container container, PromptIconId iconId, PromptButtonId buttonId)
            {
                // check if we are to suppress the message because it's a duplicate
                if (container != null)
                {
                    var config = this.XFARoot.Config;
                    if (config != null)
                    {
                        // check content setting
                        if (config.Acrobat?.Common?.ValidationMessaging?.Content == DOMConfig.ValidationMessagingContent.firstMessageOnly)
                        {
                            // have we messaged before?
                            if (container.ValidationMessageDisplayed > 0)
                            {
                                // did the value change since last message?
                                String rawValueSnapshot = container.RawValueSnapshot ?? string.Empty;
                                // A null snapshot counts as empty text, so a null RawValue never
                                // matches it and is never suppressed.
                                String rawValue = container.RawValue;
                                if (rawValueSnapshot == rawValue)
                                {
                                    // suppress this message
                                    return PromptResult.OK;
                                }
                            }
                        }
                    }
                }

                // increment the count of messages displayed
                container?.IncrementValidationMessageCount();

                // capture the raw value at time of event
                container?.TakeRawValueSnapshot();

                // Determine title
                String title = "Form";
                // Only Error and Warning get their own title; any other icon keeps "Form".
                switch (iconId)
                {
                    case PromptIconId.Error:
                        title = "Error";
                        break;
                    case PromptIconId.Warning:
                        title = "Warning";
                        break;
                }

                var evtArgs = new XfaPromptEventArgs(message, title, iconId, buttonId);
                // The host fills Result on the same arguments object during DoXfaPrompt, which is
                // why it is read right after the call.
                this.IPDFXFAForm.DoXfaPrompt(this, evtArgs);
                return evtArgs.Result;
            }

            // upward communication : 'toward' application
	 	    public void UpwardPrintDocument(List<object> pArgs)
            {
                // Fire-and-forget: with no subscriber the request is dropped silently.
                InvokeApplicationFunction?.Invoke(this, new InvokeApplicationFunctionEventArgs(UpwardApplicationOperation.Print, pArgs));
            }

            public void UpwardSubmitEmail(string mailto, string cc, string bcc, string subject, string body, DOMHierarchy.SubmitFormat format)
            {
                // The recipient travels on its own; the list carries the other fields in the fixed
                // order cc, bcc, subject, body, format.
                var submitArgs = new List<object>() {
                    cc, bcc, subject, body, format
                };
                InvokeApplicationFunction?.Invoke(this, new InvokeApplicationFunctionEventArgs(UpwardApplicationOperation.SubmitEmail, mailto, submitArgs));
	 	    }

            public XElement UpwardSubmitHttp(string url, List<Tuple<string, string>> postHeaders, byte[] postRequestBody)
            {
                var pXfaForm = this.IPDFXFAForm;
                // Runs synchronously through the host and returns its XML response as is.
                return pXfaForm.SendHTTPRequest(url, postHeaders, postRequestBody);
            }

            internal void UpwardExecMenuItem(List<object> pArgs)
            {
                // Exactly one argument is allowed; its string form is the command id passed
                // upward.
                if (pArgs == null || pArgs.Count != 1)
                    throw new ArgumentException("pArgs in _execMenuItem");
                string cmdId = pArgs[0].ToString();
                InvokeApplicationFunction?.Invoke(this, new InvokeApplicationFunctionEventArgs(UpwardApplicationOperation.ExecMenuItem, cmdId));
            }
            internal void UpwardLaunchURL(List<object> pArgs)
            {
                // One or two arguments are allowed; the first is the URL, and the whole list goes
                // along so a second argument reaches the handler too.
                if (pArgs == null || (pArgs.Count < 1 || pArgs.Count > 2))
                    throw new ArgumentException("pArgs in _execLaunchURL");
                string url = pArgs[0].ToString();
                InvokeApplicationFunction?.Invoke(this, new InvokeApplicationFunctionEventArgs(UpwardApplicationOperation.LaunchURL, url, pArgs));
            }
        #region ScriptingEventsHandler

            public override List<EventActivity> SupportedEvents
            {
                get { return _supportedEvents; }
            }

            public bool LockInInitializeCalcVal
            {
                get { return _lockInInitializeCalcVal; }
            }

            public IPDFXFAForm IPDFXFAForm { get; internal set; }

            public override void InitializeScriptingEvents()
            {
                // A form with no root subform has no scripting events to set up.
                if (RootSubform != null)
                    RootSubform.InitializeScriptingEvents();
            }

            public void InitializeCalcVal()
            {
                // The flag brackets both passes so a recalculate request from a calculate or
                // validate script does not restart calculation.
                _lockInInitializeCalcVal = true;
                // Calculations run before validations, so validation scripts see calculated
                // values.
                this.RootSubform.InitializeCalculate();
                this.RootSubform.InitializeValidate();
                _lockInInitializeCalcVal = false;
            }
        #endregion

        /// <summary>
        /// Runs the script through the InvokeJS subscriber, returning null when none is attached,
        /// then raises a pending layout with the sender as trigger node unless layout is postponed.
        /// </summary>
        public XFAScriptRetVal OnInvokeJS(object pSender, EventArgs e)
        {
            XFAScriptRetVal retVal = null;
            if (InvokeJS != null)
                retVal = InvokeJS(pSender, e);
            if (!_postponeLayout)
            {
                _layoutTriggerNode = pSender as XFANode;
                CheckTriggerLayout();
            }
            return retVal;
        }

        /// <summary>
        /// Returns null for a missing node or script, for a script without a parsed FormCalc tree,
        /// and when running throws; the exception is only logged.
        /// </summary>
        internal XFAScriptRetVal OnInvokeFormCalc(XFANode xfaNode, DOMHierarchy.Script script)
        {
            XFAScriptRetVal retVal = null;

            if (xfaNode == null || script == null) {
                return retVal;
            }
            
            try {
                var pfs = new Scripting.FormCalcParser.ProcessFormCalcScript();
                var scriptSyntaxTree = script.FormCalcParsedSyntaxTree;
                if (scriptSyntaxTree != null) {
                    // FormCalc runs with the client run-at setting, with the given node as
                    // context.
                    retVal = pfs.Run(scriptSyntaxTree, xfaNode, DOMHierarchy.Runat.client);
                }
            } catch (Exception x) {
                LOG_DEBUG_SCRIPTING_MSG("Unable to run script " + x.Message);
            }


            return retVal;
        }

        /// <summary>
        /// Shared by OnInvokeJS and LoadGlobalJSVariables; uses the recorded trigger node rather
        /// than a caller-supplied sender.
        /// </summary>
        private void CheckTriggerLayout()
        {
            if (_pendingTriggerLayout)
            {
                _pendingTriggerLayout = false;
                if (InvokeLayout != null)
                {
                    InvokeLayout(_layoutTriggerNode, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Same one-shot rule as CheckTriggerLayout, but the caller's node is sent as the layout
        /// sender and the recorded node is left untouched.
        /// </summary>
        public void TriggerLayout(XFANode pSender)
        {
            if (_pendingTriggerLayout)
            {
                _pendingTriggerLayout = false;
                if (InvokeLayout != null)
                {
                    InvokeLayout(pSender, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Only marks layout as pending; the event itself waits for the next script run or
        /// TriggerLayout call, and the sender is not kept.
        /// </summary>
        public void SetTriggerLayout(XFANode pSender)
        {
            _pendingTriggerLayout = true;
        }

        public void TriggerInitializationEvents()
        {
            if (RootSubform != null)
            {
                TriggerInitializationEvents(RootSubform);
            }
        }
        /// <summary>
        /// Pre-order walk: a node's initialize event fires before any child's, and tree nodes that
        /// are not XFANode only pass the walk on to their children.
        /// </summary>
        public void TriggerInitializationEvents(XFATreeNode pParent)
        {
            // 1. root itself
            if (pParent is XFANode)
                (pParent as XFANode).InvokeEvent(EventActivity.initialize);

            // 2. recursive to children
            foreach (XFATreeNode child in pParent.Children)
                TriggerInitializationEvents(child);
        }

        /// <summary>
        /// Order matters: scripting events are set up before initialize events fire, and
        /// calculations run before validations, matching InitializeCalcVal but for a subtree and
        /// without its recalculate lock.
        /// </summary>
        public static void InitScriptsOnSubTree(XFANode pRoot)
        {
            pRoot.InitializeScriptingEvents();
            pRoot.FormDOMRoot.TriggerInitializationEvents(pRoot);
            pRoot.InitializeCalculate();
            pRoot.InitializeValidate();
        }


        // IXFAObject: methods
        public override List<string> GetProperties()
        {
            // Form-level names come first, then the inherited ones.
            List<string> properties = new List<string>();
            properties.AddRange(_properties);
            properties.AddRange(base.GetProperties());
            return properties;
        }

        public override List<Tuple<string, int>> GetMethods()
        {
            List<Tuple<string, int>> methods = new List<Tuple<string, int>>();
            methods.AddRange(_methods);
            methods.AddRange(base.GetMethods());
            return methods;
        }

        /// <summary>
        /// Form method names are dispatched here and any other name goes to the base class; any
        /// exception is logged and turned into a void value so script callers never see it.
        /// </summary>
        public override JSXFAVal ExecMethod(String pMethodName, List<Object> pArgs)
        {
            var faultValue = new JSXFAVal(jsXFAType.JSVoid);
            try
            {
                switch (pMethodName)
                {
                    case "execCalculate": { LOG_DEBUG_SCRIPTING_MSG(pMethodName + " Exec not implemented"); return _execCalculate(pArgs); }
                    case "execInitialize": { LOG_DEBUG_SCRIPTING_MSG(pMethodName + " Exec not implemented"); return _execInitialize(pArgs); }
                    case "execValidate": { LOG_DEBUG_SCRIPTING_MSG(pMethodName + " Exec not implemented"); return _execValidate(pArgs); }
                    case "formNodes": { LOG_DEBUG_SCRIPTING_MSG(pMethodName + " Exec not implemented"); return _formNodes(pArgs); }
                    case "metadata": { LOG_DEBUG_SCRIPTING_MSG(pMethodName + " Exec not implemented"); return _metadata(pArgs); }
                    // recalculate is the only form method that acts on the tree.
                    case "recalculate": { return _recalculate(pArgs); }
                    case "remerge": { LOG_DEBUG_SCRIPTING_MSG(pMethodName + " Exec not implemented"); return _remerge(pArgs); }
                }
                return base.ExecMethod(pMethodName, pArgs);
            }
            catch (Exception e)
            {
                LOG_DEBUG_SCRIPTING_MSG(pMethodName + " threw exception " + e.Message);
                return faultValue;
            }
        }

        /// <summary>
        /// Any exception while setting is logged and reported as false.
        /// </summary>
        public override bool SetXFAProperty(String pPropertyName, JSXFAVal pValue)
        {
            try
            {
                if (pPropertyName == "checksum")
                {
                    LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                    return true;
                }
                return base.SetXFAProperty(pPropertyName, pValue);
            }
            catch (Exception)
            {
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " set Exception thrown");
            }
            return false;
        }

        /// <summary>
        /// Form-level names are checked first, then the base class decides.
        /// </summary>
        public override bool IsXFAProperty(string pPropertyName)
        {
            if (_properties.Contains(pPropertyName))
                return true;
            return base.IsXFAProperty(pPropertyName);
        }

        /// <summary>
        /// Any exception while reading is logged and a void value is returned.
        /// </summary>
        public override JSXFAVal GetXFAProperty(string pPropertyName)
        {
            var faultValue = new JSXFAVal(jsXFAType.JSVoid);
            try
            {
                if (pPropertyName == "checksum")
                {
                    LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                    return faultValue;
                }
                return base.GetXFAProperty(pPropertyName);
            }
            catch (Exception)
            {
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " get Exception thrown");
            }
            return faultValue;
        }

        // Methods
        JSXFAVal _execCalculate(List<Object> pArgs)
        {
            return new JSXFAVal(jsXFAType.JSVoid);
        }

        JSXFAVal _execInitialize(List<Object> pArgs)
        {
            return new JSXFAVal(jsXFAType.JSVoid);
        }

        JSXFAVal _execValidate(List<Object> pArgs)
        {
            // Returns boolean true, so a script asking the form to validate is always told it
            // passed.
            return new JSXFAVal(jsXFAType.JSBoolean, true);
        }

        JSXFAVal _formNodes(List<Object> pArgs)
        {
            return new JSXFAVal(jsXFAType.JSVoid);
        }

        JSXFAVal _metadata(List<Object> pArgs)
        {
            return new JSXFAVal(jsXFAType.JSVoid);
        }

        /// <summary>
        /// Recalculates only when the first argument's text is "1", "True", "true" or "T"; "false"
        /// or "0" do nothing, and an empty list throws, which ExecMethod turns into a void result.
        /// </summary>
        JSXFAVal _recalculate(List<Object> pArgs)
        {
            Boolean bRecalc = false;
            if (pArgs[0].ToString() == "1" || pArgs[0].ToString() == "True" || pArgs[0].ToString() == "true" || pArgs[0].ToString() == "T")
                bRecalc = true;
            // Skipped while InitializeCalcVal runs, so a calculate script calling
            // recalculate(true) cannot re-enter the calculation pass.
            if (bRecalc && !_lockInInitializeCalcVal)
                RootSubform.InitializeCalculate();

            return new JSXFAVal(jsXFAType.JSVoid);
        }

        JSXFAVal _remerge(List<Object> pArgs)
        {
            return new JSXFAVal(jsXFAType.JSVoid);
        }

            //---------------------------------------------------------
            // From Align Mode when load data
            // remove all data nodes from dataDOM - they will still exist on disk though.  Used when reimporting data
        public override void ResetAllData()
            {
                // Delegates the whole reset to the root subform.
                RootSubform.ResetAllData();
            }

            /// <summary>
            /// Binds each page area element with global match, a bind name and no data yet to a
            /// same-named node under the root subform's data group, creating that node when none
            /// exists. Example: an unbound field named "total" with no "total" data gets a new data
            /// value carrying its current value, appended to that group.
            /// </summary>
            internal void BindPageAreaGlobalData()
            {
                foreach (DOMHierarchy.PageArea pageArea in RootSubform.PageSet.PageAreas)
                {
                    foreach (Mirilix.Core.XFA.Interfaces.IBindable bindable in pageArea.GlobalBindablesElements)
                    {
                        if (bindable.Match == DOMHierarchy.BindMatch.global && !String.IsNullOrEmpty(bindable.BindName) && bindable.DataElement == null)
                        {
                            // find global data node
                            XFATreeList dataElements = null;
                            DataGroup dataGroup = null; 
                            if (RootSubform != null)
                                dataGroup = RootSubform.DataElement as DataGroup;
                            if (dataGroup != null)
                                dataElements = dataGroup.nodes as XFATreeList;
                            // Returns from the whole method, not just this element, so every
                            // remaining page area element stays unbound.
                            if (dataElements == null)
                                return;

                            XFAData globalData = dataElements.namedItem(bindable.BindName) as XFAData;
                            if (globalData != null)
                                bindable.DataElement = globalData;
                            else
                            {
                                // create a matching global node
                                if (bindable.IsDataValue)
                                {
                                    // The new value copies the element's current value, as rich
                                    // text or flat text to match it.
                                    DataValue dataValue = new DataValue(bindable.BindName);

                                    // set the value from the bindable
                                    if (bindable.IsDOMValueRT)
                                        dataValue.SetRichTextValue(bindable.DOMValue, false);
                                    else
                                        dataValue.SetFlatTextValue(bindable.DOMValue, false);

                                    dataGroup.nodes.append(dataValue);
                                    bindable.DataElement = dataValue;
                                }
                                else
                                {
                                    // Elements that do not hold a data value get an empty data
                                    // group of the same name instead.
                                    DataGroup dataGroupClone = new DataGroup(bindable.BindName);
                                    dataGroup.nodes.append(dataGroupClone);
                                    bindable.DataElement = dataGroupClone;
                                }
                            }
                        }
                    }
                }
            }
    }
}
