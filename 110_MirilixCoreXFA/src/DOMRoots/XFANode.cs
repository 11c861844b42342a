/*
 * Provides the shared behavior of every element in an XFA document tree: links to a template node,
 * attribute and id bookkeeping, serialization back to XML, and recursive searches by class name or
 * id. A node built from a template reads its child properties through that template whenever it
 * has no child of the requested class itself. Event scripts and submits are wired in a fixed
 * order: InitializeScriptingEvents registers each "event" child on the node it targets, and later
 * InvokeEvent on that target runs the registered JavaScript, FormCalc and submit actions. The
 * Validate helpers each return a status paired with a message, and the recursive validation
 * methods combine them across descendants. The scripting members expose properties and methods by
 * name, and JSLookup resolves SOM expressions for scripts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using Mirilix.Core.XFA.SOM;
using Mirilix.Core.XFA.Scripting;
using Mirilix.Core.XFA.Common;
using Mirilix.Core.XFA.DOMForm;
using Mirilix.Core.XFA.DOMLayout;
using Mirilix.Core.XFA.DOMRoots.Interfaces;
using Mirilix.Core.XFA.DOMHierarchy;
using Mirilix.Core.XFA.ServerInteraction;
using Mirilix.Core.XFA.PictureClause;
using Mirilix.Core.XFA.Scripting.FormCalcParser;
using Mirilix.FormCalc;
using static Mirilix.FormCalc.AST; // AST is a static class (its node types are nested in it)

namespace Mirilix.Core.XFA.DOMRoots
{
    /// <summary>
    /// Base class for all XFA nodes
    /// </summary>
    /// <remarks>
    /// Representing each element in the XFA document with a .NET type allows us to
    /// represent and manipulate the XML nodes in a much more direct manner.
    /// </remarks>
    internal class XFANode : XFATreeNode
    {
        /// <summary>
        /// Template this form node was instantiated from; null for template or standalone nodes,
        /// which is what IsFormNode tests.
        /// </summary>
        XFANode _templateNode; // NOT serialized
        public string id; // WILL BE serialized
        public string use; // MAY be serialized
        public string usehref; // MAY be serialized

        /// <summary>
        /// Class name reported by this base type; derived node types override it.
        /// </summary>
        public override string className { get { return "node"; } }

        public XFANode TemplateRef { get { return _templateNode; } }

        public bool IsFormNode { get { return _templateNode != null; } }

        /// <summary>
        /// Child list used by this node; the base returns the plain nodes collection and derived
        /// types may supply another.
        /// </summary>
        protected virtual XFAList _xfaList { get { return nodes; } }

        /// <summary>
        /// Used to decide if a form node is fully initialized and can behave
        /// like a form node without its template.
        /// </summary>
        public bool IsReferenceResolved { get; set; }

        /// <summary>
        /// Namespace text for the node, exposed through the ns property; starts empty rather than
        /// null.
        /// </summary>
        public string _ns = string.Empty;

        public bool isContainer
        {
            get { return (this is Container); }
        }

        /// <summary>
        /// The base node always reports itself as null; value-bearing derived nodes override this.
        /// </summary>
        public virtual bool isNull
        {
            get { return true; }
        }

        /// <summary>
        /// Attempt to find the parent model node
        /// </summary>
        /// <remarks>
        /// If there is no model node found, the document got constructed
        /// poorly.
        /// </remarks>
        public XFANode model
        {
            get
            {
                // The walk starts from this node but checks only ancestors, so a model node asking
                // for its own model gets its enclosing model, or null.
                var tmpNode = (XFANode)this;

                while ((tmpNode = tmpNode.parent as XFANode) != null)
                {
                    if (tmpNode is XFAModel)
                        return tmpNode;
                }

                return null;
            }
        }

        public string ns
        {
            get { return _ns; }
            set { _ns = value; }
        }

        public virtual XFANode OneOfChild { get { return null; } set { } }

        public System.Xml.Linq.XElement xElem { get; set; }

        /// <summary>
        /// Nearest ancestor that is a Container, skipping any non-container XFANode parents in
        /// between; null once the chain reaches a parent that is not an XFANode.
        /// </summary>
        public XFANode ParentContainer
        {
            get
            {
                if (!(this.parent is XFANode))
                    return null;

                var parentXFANode = this.parent as XFANode;
                if (parentXFANode.isContainer)
                    return parentXFANode;
                if (parentXFANode.parent is XFANode)
                    return (this.parent as XFANode).ParentContainer;
                return null;
            }
        }

        public XFANode()
            : base()
        {
        }

        /// <summary>
        /// Form-DOM constructor: the new node keeps its template and copies id, use and usehref, so
        /// an unchanged id is not written out again by SerializeRecur.
        /// </summary>
        public XFANode(XFANode pTemplateNode)
            : base(pTemplateNode)
        {
            // A form node without a template cannot forward property lookups, so null is rejected
            // up front.
            if (pTemplateNode == null)
                throw new System.ArgumentNullException();
            _templateNode = pTemplateNode;
            this.id = pTemplateNode.id;
            this.use = pTemplateNode.use;
            this.usehref = pTemplateNode.usehref;
        }

        public XFANode(System.Xml.Linq.XElement pElem)
            : base(pElem)
        {
            // Builds a detached element with the same name and attributes; setting Value replaces
            // its content with the source's concatenated text, so child elements are not copied.
            xElem = new System.Xml.Linq.XElement(pElem.Name);
            foreach (var attribute in pElem.Attributes())
            {
                xElem.SetAttributeValue(attribute.Name, attribute.Value);
            }
            xElem.Value = pElem.Value;

            XAttribute tmpXAtt = null;
            // Nodes read from XML start unresolved; IsReferenceResolved is set elsewhere once the
            // node can work without its template.
            IsReferenceResolved = false;

            if ((tmpXAtt = pElem.Attribute("id")) != null)
                this.id = tmpXAtt.Value;
            if ((tmpXAtt = pElem.Attribute("use")) != null)
                this.use = tmpXAtt.Value;
            if ((tmpXAtt = pElem.Attribute("usehref")) != null)
                this.usehref = tmpXAtt.Value;
        }

        /// <summary>
        /// Creates a copy of the properties of this node.
        /// </summary>
        /// <returns></returns>
        /// <remarks>
        /// Any charateristics defined thru attributes.
        /// Children are not cloned.
        /// </remarks>
        public virtual XFANode Clone()
        {
            // The base copy is a fresh empty node; derived types override to copy their own
            // attribute-driven settings.
            return new XFANode();
        }

        public virtual void ApplyXAttributes(System.Xml.Linq.XElement pElem)
        {
        }

        /// <summary>
        /// Clears the private xElem of this node and its descendants, removing their content and
        /// attributes while leaving the node tree itself in place.
        /// </summary>
        protected void RemoveAllXElements()
        {
            // Depth-first traversal with an explicit stack instead of recursion; every popped node
            // pushes its own direct children.
            Stack<XFATreeNode> allNodes = new Stack<XFATreeNode>(DirectChildren);
            allNodes.Push(this);
            while (allNodes.Count > 0)
            {
                XFATreeNode node = allNodes.Pop();
                foreach (var child in node.DirectChildren)
                    allNodes.Push(child);
                if (node is XFANode)
                {
                    var xfaNode = node as XFANode;
                    // Nodes that have no xElem, such as ones built from a template, are skipped.
                    if (xfaNode.xElem != null)
                        xfaNode.xElem.RemoveAll();
                }
            }
        }

        public virtual LayoutElement CreateLayoutElement(bool isRoot)
        {
            return null;
        }

        /// <summary>
        /// Splits the relevant attribute on spaces and keeps tokens without a leading minus,
        /// dropping a leading plus; for relevant "+print -screen" this yields "print" and
        /// ExcludedViews yields "screen". Both return null, not an empty sequence, when relevant is
        /// blank.
        /// </summary>
        public IEnumerable<string> IncludedViews
        {
            get
            {
                return !string.IsNullOrWhiteSpace(relevant)
                    ? relevant.Trim().Split(' ').Where(v => !v.StartsWith("-")).Select(v => v.TrimStart('+')) : null;
            }
        }

        public IEnumerable<string> ExcludedViews
        {
            get
            {
                return !string.IsNullOrWhiteSpace(relevant)
                    ? relevant.Trim().Split(' ').Where(v => v.StartsWith("-")).Select(v => v.TrimStart('-')) : null;
            }
        }

        /// <summary>
        /// Both locks start engaged; ValidateScriptTest releases the validation lock only while a
        /// validation script runs.
        /// </summary>
        protected bool _calcUpdateLocked = true;
        protected bool _valUpdateLocked = true;

        string[] includedViews = new string[] { };
        string[] excludedViews = new string[] { };

        /// <summary>
        /// Default validation messages; the Validate helpers prefix them with the node name when
        /// the form supplies no message of its own.
        /// </summary>
        protected const string DEFAULT_MSG_FORMAT_TEST = "Please enter a value in the correct format:\r\n ";
        protected const string DEFAULT_MSG_NULL_TEST = "Please enter a non-null value.";
        protected const string DEFAULT_MSG_SCRIPT_TEST = "Field value fails script validation.";
        protected const string MSG_OVERRIDE_ERROR = "Calculated value cannot be overriden.";
        protected const string MSG_OVERRIDE_WARNING = "Warning - Calculated value is being overriden.";

        /// <summary>
        /// Each entry records, on the node that raises the event, the activity, the registering
        /// node (whose context the action runs in) and the script to run; the submit list has the
        /// same shape.
        /// </summary>
        protected System.Collections.Generic.List<System.Tuple<EventActivity, XFANode, Script>> _eventScriptRegistration
            = new System.Collections.Generic.List<System.Tuple<EventActivity, XFANode, Script>>();
        protected System.Collections.Generic.List<System.Tuple<EventActivity, XFANode, Submit>> _eventSubmitRegistration
            = new System.Collections.Generic.List<System.Tuple<EventActivity, XFANode, Submit>>();

        public event System.EventHandler<InvokeContentRedrawArgs> XFANodePropertyChanged;

        public event System.EventHandler<ErrorStateChangedEventArgs> ErrorStateChanged;

        /// <summary>
        /// Raised with this node's SOM expression so listeners can tell which node needs redrawing.
        /// </summary>
        public void TriggerPropertyChangeEvent()
        {
            if (XFANodePropertyChanged != null)
                XFANodePropertyChanged(this, new InvokeContentRedrawArgs(SOMExpression));
        }

        public void TriggerErrorStateChangedEvent(bool isInErrorState)
        {
            if (ErrorStateChanged != null)
                ErrorStateChanged(this, new ErrorStateChangedEventArgs(isInErrorState, SOMExpression));
        }

        /// <summary>
        /// Raw relevant attribute text, a space-separated list of view names each optionally
        /// prefixed with + or -.
        /// </summary>
        protected string relevant;
        private const string PrintOnly = "+print";
        private const string ScreenOnly = "-print";

        /// <summary>
        /// Substring test on the raw text, so "+print" anywhere in relevant makes the node
        /// print-only and "-print" makes it screen-only; with "+print -print" both properties
        /// return true.
        /// </summary>
        public bool IsPrintOnly
        {
            get
            {
                if (string.IsNullOrWhiteSpace(relevant))
                    return false;

                return relevant.Contains(PrintOnly);
            }
        }

        public bool IsScreenOnly
        {
            get
            {
                if (string.IsNullOrWhiteSpace(relevant))
                    return false;

                return relevant.Contains(ScreenOnly);
            }
        }

        /// <summary>
        /// Returns a prototype reference within the same document: usehref ".#proto" becomes
        /// "#proto", while "other.xdp#proto" gives null. When usehref is set, use is never
        /// consulted, even if usehref does not point inside the document.
        /// </summary>
        public string LocalPrototypeString
        {
            get
            {
                if (usehref != null)
                {
                    var localUseHref = usehref;
                    if (localUseHref.StartsWith("."))
                        localUseHref = localUseHref.Substring(1);
                    if (localUseHref.StartsWith("#"))
                        return localUseHref;
                }
                else if (use != null)
                    return use;
                return null;
            }
        }

        /// <summary>
        /// Base nodes produce no element; XContainer.Add ignores null, so such children simply
        /// vanish from the parent's serialized output.
        /// </summary>
        public virtual System.Xml.Linq.XElement SerializeRecur()
        {
            return null;
        }

        /// <summary>
        /// Shared serialization step for derived types: adds name and id to the given element and
        /// appends each XFANode child's serialized form in child order.
        /// </summary>
        protected System.Xml.Linq.XElement SerializeRecur(System.Xml.Linq.XElement pElem)
        {
            if (pElem == null)
                throw new System.InvalidOperationException();
            if (_name != null)
                pElem.Add(new System.Xml.Linq.XAttribute("name", _name.ToString()));
            // The id is written for standalone nodes, and for form nodes only when it differs from
            // the template's, so inherited ids are not duplicated.
            if ((TemplateRef == null && this.id != null) || (TemplateRef != null && this.id != null && this.id != TemplateRef.id))
                pElem.Add(new System.Xml.Linq.XAttribute("id", this.id.ToString()));
            foreach (var child in this.DirectChildren)
            {
                if (child is XFANode)
                {
                    var childxfaNode = (XFANode)child;
                    pElem.Add(childxfaNode.SerializeRecur());
                }
            }

            return pElem;
        }

        /// <summary>
        /// Used to make inital data cleansing or decisions on this node
        /// and all of its descendants.
        /// </summary>
        public virtual void ValidateDOM()
        {
            // Visits only XFANode children; derived types override to add their own checks and
            // should call back into this to reach descendants.
            foreach (XFANode xfaNode in this.XFANodes)
            {
                xfaNode.ValidateDOM();
            }
        }

        /// <summary>
        /// Create a new instance of this node that is properly initialized
        /// to be part of the form DOM
        /// </summary>
        public virtual XFANode CreateTempInstance()
        {
            // Wraps this node as the template of a new form node; derived types override to
            // produce their own form-node type.
            return new XFANode(this);
        }

        /// <summary>
        /// Looks for a direct child of the given class name, falling back to the template chain; a
        /// form node thus sees template-defined properties it has not overridden.
        /// </summary>
        public XFANode GetNode(string pClassName)
        {
            var node = this.nodes.GetNodeByKey(pClassName);
            if (node != null && node is XFANode)
                return node as XFANode;
            else if (this.TemplateRef != null)
                return this.TemplateRef.GetNode(pClassName);
            else
                return null;
        }

        public System.Collections.Generic.List<XFANode> GetNodes(string pClassName)
        {
            // Template fallback happens only when the lookup returns null; with no match and no
            // template an empty list is returned, never null.
            var nodes = this.nodes.GetNodesByKey(pClassName);
            if (nodes != null)
                return nodes.Cast<XFANode>().ToList();
            else if (this.TemplateRef != null)
                return TemplateRef.GetNodes(pClassName);
            else
                return new System.Collections.Generic.List<XFANode>();
        }

        public XFANode FDEParent
        {
            get { return this.parent as XFANode; }
        }

        /// <summary>
        /// Builds a new filtered list on every access, so loops that index it repeatedly, as
        /// IndexOf does, rebuild it each time.
        /// </summary>
        public IReadOnlyList<XFANode> XFANodes
        {
            get { return DirectChildren.Where(n => n is XFANode).Select(n => n as XFANode).ToList(); }
        }

        public List<XFANode> this[string pKey]
        {
            get { return GetNodes(pKey); }
        }

        /// <summary>
        /// Position among XFANode children only, so non-XFANode children do not count toward the
        /// index; -1 when absent.
        /// </summary>
        public int IndexOf(XFANode child)
        {
            for (int i = 0; i < XFANodes.Count; i++)
            {
                if (XFANodes[i] == child)
                    return i;
            }

            return -1;
        }

        /// <summary>
        /// Depth-first pre-order search of descendants returning the first node whose id matches;
        /// this node's own id is not checked, and a blank id returns null immediately.
        /// </summary>
        public XFANode FindElementByID(string xmlID)
        {
            if (string.IsNullOrWhiteSpace(xmlID))
                return null;

            foreach (XFANode node in XFANodes)
            {
                if (node.id == xmlID)
                    return node;

                var childNode = node.FindElementByID(xmlID);
                if (childNode != null)
                    return childNode;
            }

            return null;
        }

        /// <summary>
        /// Determines whether a container (defined here as znode with CreateLayoutElement) can
        /// be split or not
        /// </summary>
        public virtual bool IsSplittable
        {
            get { return true; }
        }

        #region JSXFANode methods

        /// <summary>
        /// Scripting method table merged into GetMethods; each name here is dispatched by
        /// ExecMethod.
        /// </summary>
        static List<System.Tuple<string, int>> _methods = new List<System.Tuple<string, int>>
        {
            System.Tuple.Create<string, int>("applyXSL", 1),
            System.Tuple.Create<string, int>("assignNode", 1),
            System.Tuple.Create<string, int>("clone", 1),
            System.Tuple.Create<string, int>("getAttribute", 1),
            System.Tuple.Create<string, int>("getElement", 1),
            System.Tuple.Create<string, int>("isPropertySpecified", 1),
            System.Tuple.Create<string, int>("loadXML", 1),
            System.Tuple.Create<string, int>("saveFilteredXML", 1),
            System.Tuple.Create<string, int>("saveXML", 1),
            System.Tuple.Create<string, int>("setAttribute", 1),
            System.Tuple.Create<string, int>("setElement", 1)
        };

        /// <summary>
        /// Scripting property names recognized by IsXFAProperty and served by GetXFAProperty.
        /// </summary>
        static List<string> _properties = new List<string>
        {
            "id",
            "isContainer",
            "isNull",
            "model",
            "ns",
            "oneOfChild",
            "use",
            "usehref"
        };

        /// <summary>
        /// Dispatches a script call by name to the matching private helper, or to the base for
        /// unknown names; any exception is logged and turned into a void result so a failing call
        /// does not abort the script.
        /// </summary>
        public override JSXFAVal ExecMethod(string pMethodName, List<object> pArgs)
        {
            try
            {
                switch (pMethodName)
                {
                    case "applyXSL":
                        LOG_DEBUG_SCRIPTING_MSG(pMethodName + " Exec not implemented");
                        return _applyXSL(pArgs);
                    case "assignNode":
                        LOG_DEBUG_SCRIPTING_MSG(pMethodName + " Exec not implemented");
                        return _assignNode(pArgs);
                    case "clone":
                        LOG_DEBUG_SCRIPTING_MSG(pMethodName + " Exec not implemented");
                        return _clone(pArgs);
                    case "getAttribute":
                        LOG_DEBUG_SCRIPTING_MSG(pMethodName + " Exec not implemented");
                        return _getAttribute(pArgs);
                    case "getElement":
                        LOG_DEBUG_SCRIPTING_MSG(pMethodName + " Exec not implemented");
                        return _getElement(pArgs);
                    case "isPropertySpecified":
                        LOG_DEBUG_SCRIPTING_MSG(pMethodName + " Exec not implemented");
                        return _isPropertySpecified(pArgs);
                    case "loadXML":
                        LOG_DEBUG_SCRIPTING_MSG(pMethodName + " Exec not implemented");
                        return _loadXML(pArgs);
                    case "saveFilteredXML":
                        LOG_DEBUG_SCRIPTING_MSG(pMethodName + " Exec not implemented");
                        return _saveFilteredXML(pArgs);
                    case "saveXML":
                        // saveXML takes an optional formatting argument; without it SaveXML uses
                        // its default.
                        var returnData = string.Empty;
                        if (pArgs.Count > 0)
                        {
                            returnData = SaveXML(JSArgConvert.ToStr(pArgs[0]));
                        }
                        else
                        {
                            returnData = SaveXML();
                        }
                        return new JSXFAVal(jsXFAType.JSString, returnData);
                    case "setAttribute":
                        return _setAttribute(pArgs);
                    case "setElement":
                        LOG_DEBUG_SCRIPTING_MSG(pMethodName + " Exec not implemented");
                        return _setElement(pArgs);
                    default:
                        // Names not handled here fall through to the base class dispatcher.
                        return base.ExecMethod(pMethodName, pArgs);
                }
            }
            catch (System.Exception e)
            {
                LOG_DEBUG_SCRIPTING_MSG(pMethodName + " threw exception " + e.Message);
                return new JSXFAVal(jsXFAType.JSVoid, null);
            }
        }

        /// <summary>
        /// This type's names come first, followed by the base class's names.
        /// </summary>
        public override System.Collections.Generic.List<string> GetProperties()
        {
            var retVal = new System.Collections.Generic.List<string>();
            retVal.AddRange(_properties);
            retVal.AddRange(base.GetProperties());
            return retVal;
        }

        public override List<System.Tuple<string, int>> GetMethods()
        {
            var retVal = new List<System.Tuple<string, int>>();
            retVal.AddRange(_methods);
            retVal.AddRange(base.GetMethods());
            return retVal;
        }

        /// <summary>
        /// Only id is stored directly; other names go to the base class. A conversion failure
        /// returns false instead of throwing.
        /// </summary>
        public override bool SetXFAProperty(string pPropertyName, JSXFAVal pValue)
        {
            try
            {
                switch (pPropertyName)
                {
                    case "id":
                        this.id = JSArgConvert.ToStr(pValue.JSValue);
                        return true;
                    case "oneOfChild":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        return true;
                    default:
                        break;
                }
            }
            catch (System.Exception)
            {
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " set Exception thrown");
                return false;
            }

            return base.SetXFAProperty(pPropertyName, pValue);
        }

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
                    case "id":
                        return new JSXFAVal(jsXFAType.JSString, this.id);
                    case "isContainer":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSBoolean, this is Container);
                    case "isNull":
                        // Registers this node with the root as a dependency before its isNull
                        // value is read.
                        this.XFARoot.RegisterDependency(this);
                        return new JSXFAVal(jsXFAType.JSBoolean, this.isNull);
                    case "model":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSObject, this.model);
                    case "ns":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSVoid, null);
                    case "oneOfChild":
                        return new JSXFAVal(jsXFAType.JSObject, this.OneOfChild);
                    case "use":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSString, this.use);
                    case "usehref":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSString, this.usehref);
                    default:
                        return base.GetXFAProperty(pPropertyName);
                }
            }
            catch (System.Exception)
            {
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " get Exception thrown");
                return new JSXFAVal(jsXFAType.JSVoid, null);
            }
        }

        #endregion // JSXFANode methods

        public bool CalcUpdateLocked { get { return _calcUpdateLocked; } }
        public bool ValUpdateLocked { get { return _valUpdateLocked; } }

        /// <summary>
        /// The base node supports no events, so RegisterForEvent and InvokeEvent do nothing for it
        /// until a derived type lists its events.
        /// </summary>
        public virtual List<EventActivity> SupportedEvents { get { return new List<EventActivity>(); } }

        /// <summary>
        /// Runs once per node, guarded by _scriptEventsInitialized, yet always recurses so children
        /// added later still get initialized on a later call.
        /// </summary>
        public virtual void InitializeScriptingEvents()
        {
            if (!_scriptEventsInitialized)
            {
                _scriptEventsInitialized = true;
                foreach (Event evt in this["event"])
                {
                    // Find a node which matches either null, which means it applies to all nodes 
                    // or a the somExpression
                    XFANode sourceNode = null;
                    // An event with no ref listens on its own node; otherwise only the first node
                    // matched by the ref SOM expression is used, and an unmatched ref registers
                    // nothing.
                    if (string.IsNullOrEmpty(evt._ref))
                        sourceNode = this;
                    else
                    {
                        var targetElements = this[new SOMExpression(evt._ref)].ToList();
                        if (targetElements.Count > 0)
                            sourceNode = targetElements.First() as XFANode;
                    }

                    if (sourceNode != null)
                    {
                        // Events carrying neither a script nor a submit are not registered; the
                        // event's owner is passed as registrant so its action runs in the owner's
                        // context.
                        if (evt.Script != null || evt.Submit != null)
                            sourceNode.RegisterForEvent(this, evt.activity, evt.Script, evt.Submit, evt.listen);
                    }
                }
            }

            foreach (var child in XFANodes)
                child.InitializeScriptingEvents();
        }

        bool _scriptCalcInitialized = false;

        /// <summary>
        /// Runs this node's calculation at most once, then continues into every child, so calling
        /// it on the root computes the whole tree.
        /// </summary>
        public virtual void InitializeCalculate()
        {
            if (!_scriptCalcInitialized)
            {
                _scriptCalcInitialized = true;
                InvokeCalculate();
            }

            foreach (var child in XFANodes)
                child.InitializeCalculate();
        }

        /// <summary>
        /// The base node has nothing to calculate and only forwards the request to its children.
        /// </summary>
        public virtual void TriggerNestedCalculate()
        {
            foreach (var child in XFANodes)
                child.TriggerNestedCalculate();
        }

        bool _scriptValInitialized = false;

        /// <summary>
        /// Same once-per-node pattern as InitializeCalculate, applied to validation.
        /// </summary>
        public virtual void InitializeValidate()
        {
            if (!_scriptValInitialized)
            {
                _scriptValInitialized = true;
                InvokeValidate();
            }

            foreach (var child in XFANodes)
                child.InitializeValidate();
        }

        /// <summary>
        /// Adds the script and/or submit to this node's registrations when it supports the
        /// activity; an exact duplicate makes it return false at once, which also skips propagation
        /// to descendants.
        /// </summary>
        public virtual bool RegisterForEvent(XFANode pRegistrant, EventActivity pActivity, Script pScript, Submit pSubmit, Listen pListen)
        {
            if (this.SupportedEvents.Contains(pActivity))
            {
                // Check if item already regsitered, if so return false
                foreach (var slot in this._eventScriptRegistration)
                {
                    if (slot.Item1 == pActivity
                        && slot.Item2 == pRegistrant
                        && slot.Item3 == pScript)
                        return false;
                }

                foreach (var slot in this._eventSubmitRegistration)
                {
                    if (slot.Item1 == pActivity
                        && slot.Item2 == pRegistrant
                        && slot.Item3 == pSubmit)
                        return false;
                }

                // A null script or submit is not stored, so one call can register either or both.
                if (pScript != null)
                    _eventScriptRegistration.Add(new Tuple<EventActivity, XFANode, Script>(pActivity, pRegistrant, pScript));
                if (pSubmit != null)
                    _eventSubmitRegistration.Add(new Tuple<EventActivity, XFANode, Submit>(pActivity, pRegistrant, pSubmit));
            }
            else
                LOG_DEBUG_SCRIPTING_MSG(pActivity.ToString() + " event not supported");
            // With refAndDescendents the same registration is repeated on every child, whether or
            // not this node supported the activity.
            if (pListen == Listen.refAndDescendents)
                foreach (XFANode child in this.Children)
                    child.RegisterForEvent(pRegistrant, pActivity, pScript, pSubmit, pListen);

            return true;
        }

        /// <summary>
        /// Rebuilds both lists without the matching entries; it succeeds even when nothing matched
        /// and mirrors RegisterForEvent's descent for refAndDescendents.
        /// </summary>
        public virtual bool UnRegisterForEvent(XFANode pRegistrant, EventActivity pActivity, Script pScript, Submit pSubmit, Listen pListen)
        {
            _eventScriptRegistration = _eventScriptRegistration.Where(i => !(i.Item1 == pActivity
                                                                           && i.Item2 == pRegistrant
                                                                           && i.Item3 == pScript)).ToList();
            _eventSubmitRegistration = _eventSubmitRegistration.Where(i => !(i.Item1 == pActivity
                                                                           && i.Item2 == pRegistrant
                                                                           && i.Item3 == pSubmit)).ToList();

            if (pListen == Listen.refAndDescendents)
                foreach (XFANode child in this.Children)
                    child.UnRegisterForEvent(pRegistrant, pActivity, pScript, pSubmit, pListen);
            return true;
        }

        /// <summary>
        /// The base node has no calculation; derived types override.
        /// </summary>
        public virtual void InvokeCalculate()
        {
            return;
        }

        /// <summary>
        /// The base node always passes; derived types override to apply their Validate rules to the
        /// given potential value.
        /// </summary>
        public virtual ValidationStatus InvokeValidate(string pPotentialValue = "", bool pScriptOnly = false)
        {
            return ValidationStatus.Passed;
        }

        public virtual void PropagateEnter(XFANode sender, EventActivity pEventActivity)
        {
            // concrete implementation needed in derived classes
        }

        public virtual void InvokeEvent(EventActivity pEventActivity)
        {
            // Unsupported activities and nodes detached from a root are ignored.
            if (!this.SupportedEvents.Contains(pEventActivity) || this.XFARoot == null)
                return;
            // ToList takes a snapshot, so scripts that register or unregister events during the
            // run do not disturb this loop.
            foreach (var slot in _eventScriptRegistration.Where(r => r.Item1 == pEventActivity).Select(o => new Tuple<XFANode, Script>(o.Item2, o.Item3)).ToList())
            {
                // JavaScript goes to the form's JS host with the registrant as context; any other
                // script is treated as FormCalc and run on the client.
                if (slot.Item2.IsJavaScript)
                    this.XFARoot.Form.OnInvokeJS(slot.Item1, new JavaSriptActionTriggeredEventArgs(slot.Item2.PCData, false));
                else
                {
                    // A script that cannot be parsed has no syntax tree and is skipped.
                    try
                    {
                        ProcessFormCalcScript pFCScript = new ProcessFormCalcScript();
                        formCalculation pFCPT = slot.Item2.FormCalcParsedSyntaxTree;
                        // Scripts without a parsed syntax tree are skipped without error.
                        if (pFCPT != null)
                            pFCScript.Run(pFCPT, slot.Item1, Runat.client);
                    }
                    catch(Exception)
                    {
                        LOG_DEBUG_SCRIPTING_MSG("Failed to run script: " + slot.Item2.PCData);
                    }
                }
            }

            // Submits run after all scripts for the same activity, each through its own submission
            // object.
            foreach (var slot in _eventSubmitRegistration.Where(r => r.Item1 == pEventActivity).Select(o => new Tuple<XFANode, Submit>(o.Item2, o.Item3)).ToList())
            {
                submission sub = new submission(slot);
                sub.Submit();
            }
        }

        /// <summary>
        /// Checks that a text value parses as the node's declared content type; empty values and
        /// graphic or rich-content types always pass.
        /// </summary>
        protected System.Tuple<ValidationStatus, string> ValidateDataType(XFANode pType, string pValue)
        {
            if (string.IsNullOrEmpty(pValue) || pType is Arc|| pType is ExData
                || pType is Mirilix.Core.XFA.DOMHierarchy.XFAImage
                || pType is Line || pType is Rectangle)
            {
                return new System.Tuple<ValidationStatus, string>(ValidationStatus.Passed, string.Empty);
            }

            // Starts as an error and is reset to Passed only when no type check fails; a value
            // that parses, or a type not listed, falls through to the final branch. Example: an
            // Integer type with "12.5" fails int.TryParse and yields "name: Invalid type - Please
            // enter a integer value".
            var returnSts = ValidationStatus.Error;
            var invalidMsg =  base.name + ": Invalid type - Please enter a ";
            bool boolResult;
            System.DateTime dateResult;
            decimal decimalValue;
            float floatValue;
            int intValue;
            // Dates, times and numbers are parsed with the shared XFAUtil format providers, so the
            // result does not depend on the machine's culture.
            if (pType is XFABoolean && !bool.TryParse(pValue, out boolResult))
                invalidMsg += "boolean (true, false) value";
            else if (pType is XFADate && !System.DateTime.TryParse(pValue, XFAUtil.DFI, System.Globalization.DateTimeStyles.None, out dateResult))
                invalidMsg += "valid date";
            else if (pType is XFADateTime && !System.DateTime.TryParse(pValue, XFAUtil.DFI, System.Globalization.DateTimeStyles.None, out dateResult))
                invalidMsg += "valid date/time";
            else if (pType is XFADecimal && !decimal.TryParse(pValue, System.Globalization.NumberStyles.Number, XFAUtil.NFI, out decimalValue))
                invalidMsg += "decimal value";
            else if (pType is XFAFloat && !float.TryParse(pValue, System.Globalization.NumberStyles.Number, XFAUtil.NFI, out floatValue))
                invalidMsg += "valid floating point value";
            else if (pType is Integer && !int.TryParse(pValue, System.Globalization.NumberStyles.Integer, XFAUtil.NFI, out intValue))
                invalidMsg += "integer value";
            else if (pType is XFATime && !System.DateTime.TryParse(pValue, XFAUtil.DFI, System.Globalization.DateTimeStyles.None, out dateResult))
                invalidMsg += "valid time";
            else
            {
                invalidMsg = string.Empty;
                returnSts = ValidationStatus.Passed;
            }
            return new System.Tuple<ValidationStatus, string>(returnSts, invalidMsg);
        }

        /// <summary>
        /// A blank or whitespace value fails unless the null test is disabled; the form's null
        /// message is preferred, else the default with the node name. An error-level test gives
        /// Error, any other enabled level gives Warning.
        /// </summary>
        protected System.Tuple<ValidationStatus, string> ValidateNullTest(Validate pValidate, string pValue)
        {
            ValidationStatus rtnSts = ValidationStatus.Passed;
            var invalidMsg = string.Empty;
            if (pValidate.nullTest != Mirilix.Core.XFA.DOMHierarchy.NullTest.disabled && string.IsNullOrWhiteSpace(pValue))
            {
                invalidMsg = pValidate.Message != null ? pValidate.Message.NullMessage : string.Empty;
                if (string.IsNullOrWhiteSpace(invalidMsg))
                    invalidMsg = base.name + ": " + DEFAULT_MSG_NULL_TEST;
                if (pValidate.nullTest == Mirilix.Core.XFA.DOMHierarchy.NullTest.error)
                    rtnSts = ValidationStatus.Error;
                else
                    rtnSts = ValidationStatus.Warning;
            }
            return new Tuple<ValidationStatus, string>(rtnSts, invalidMsg);
        }

        /// <summary>
        /// Fails only when a format test is enabled, a picture exists and the value does not match
        /// it; the default message appends the picture text so the user sees the expected format.
        /// </summary>
        protected System.Tuple<ValidationStatus, string> ValidateFormatTest(Validate pValidate, string pValue)
        {
            ValidationStatus rtnSts = ValidationStatus.Passed;
            var invalidMsg = string.Empty;
            if (pValidate.formatTest != FormatTest.disabled
                && pValidate.Picture != null && !new PictureClauseParser(pValidate.Picture.PCData).ValidateOut(pValue))
            {
                invalidMsg = pValidate.Message != null ? pValidate.Message.FormatMessage : string.Empty;
                // Unlike the null test, only a null or empty custom message is replaced here; a
                // whitespace message is kept.
                if (string.IsNullOrEmpty(invalidMsg))
                    invalidMsg = base.name + ": " + DEFAULT_MSG_FORMAT_TEST + pValidate.Picture.PCData;
                if (pValidate.formatTest == FormatTest.error)
                    rtnSts = ValidationStatus.Error;
                else
                    rtnSts = ValidationStatus.Warning;
            }
            return new Tuple<ValidationStatus, string>(rtnSts, invalidMsg);
        }

        /// <summary>
        /// hasScript reports whether a script test applies even when the script's outcome leaves
        /// the status at Passed.
        /// </summary>
        protected System.Tuple<ValidationStatus, string> ValidateScriptTest(Validate pValidate, out bool hasScript)
        {
            ValidationStatus rtnSts = ValidationStatus.Passed;
            var invalidMsg = string.Empty;
            hasScript = pValidate.scriptTest != Mirilix.Core.XFA.DOMHierarchy.ScriptTest.disabled && pValidate.Script != null;
            if (hasScript)
            {
                var scriptText = pValidate.Script.PCData;

                XFAScriptRetVal result = null;
                // Only a JavaScript script is run here; otherwise result stays null and the status
                // remains Passed.
                if (pValidate.Script.IsJavaScript)
                {
                    // The validation lock is released only for the script run, and the root drops
                    // this node's validation registrations beforehand.
                    _valUpdateLocked = false;
                    this.XFARoot.ValidateUnRegisterAll(this);
                    // protect against the change in value causing re-entrant events
                    if (this.XFARoot.ValidateCallerStack.Count == 0 || this.XFARoot.ValidateCallerStack.Peek() != this)
                    {
                        this.XFARoot.ValidateCallerStack.Push(this);
                        result = this.XFARoot.Form.OnInvokeJS(this, new JavaSriptActionTriggeredEventArgs(scriptText, false));
                        this.XFARoot.ValidateCallerStack.Pop();
                    }
                    _valUpdateLocked = true;
                }

                //boolean false
                if (result != null && result.Success && result.Value == "false")
                {
                    invalidMsg = pValidate.Message != null ? pValidate.Message.ScriptMessage : string.Empty;
                    if (string.IsNullOrEmpty(invalidMsg))
                        invalidMsg = base.name + ": " + DEFAULT_MSG_SCRIPT_TEST;
                    if (pValidate.scriptTest == Mirilix.Core.XFA.DOMHierarchy.ScriptTest.error)
                        rtnSts = ValidationStatus.Error;
                    else
                        rtnSts = ValidationStatus.Warning;
                }
            }

            return new Tuple<ValidationStatus, string>(rtnSts, invalidMsg);
        }

        /// <summary>
        /// Base nodes have no null test and always pass; field-like types override.
        /// </summary>
        public virtual ValidationStatus NullTest()
        {
            return ValidationStatus.Passed;
        }

        #region jsXFANode methods

        JSXFAVal _applyXSL(System.Collections.Generic.List<object> pArgs)
        {
            return new JSXFAVal(jsXFAType.JSVoid, null);
        }

        /// <summary>
        /// Hook for derived types; the base assigns nothing and returns null.
        /// </summary>
        protected virtual XFANode assignNode(SOMExpression pSOM, string pValue = "", int pAction = 0)
        {
            return null;
        }

        /// <summary>
        /// Script arguments are the SOM target, an optional value and an optional integer action,
        /// defaulting to empty text and 0; a call with no arguments returns void.
        /// </summary>
        JSXFAVal _assignNode(System.Collections.Generic.List<object> pArgs)
        {
            SOMExpression targetnode = null;
            string value = string.Empty;
            int action = 0;
            if (pArgs.Count > 0)
            {
                targetnode = new SOMExpression(JSArgConvert.ToStr(pArgs[0]));
                if (pArgs.Count > 1)
                {
                    value = JSArgConvert.ToStr(pArgs[1]);
                    if (pArgs.Count > 2)
                        action = (int)JSArgConvert.ToInt32(pArgs[2]);
                }
                return new JSXFAVal(jsXFAType.JSObject, assignNode(targetnode, value, action));
            }
            else
                return new JSXFAVal(jsXFAType.JSVoid, null);
        }

        JSXFAVal _clone(System.Collections.Generic.List<object> pArgs)
        {
            return new JSXFAVal(jsXFAType.JSVoid, null);
        }

        JSXFAVal _getAttribute(System.Collections.Generic.List<object> pArgs)
        {
            return new JSXFAVal(jsXFAType.JSVoid, null);
        }

        JSXFAVal _getElement(System.Collections.Generic.List<object> pArgs)
        {
            return new JSXFAVal(jsXFAType.JSVoid, null);
        }

        JSXFAVal _isPropertySpecified(System.Collections.Generic.List<object> pArgs)
        {
            return new JSXFAVal(jsXFAType.JSVoid, null);
        }

        JSXFAVal _loadXML(System.Collections.Generic.List<object> pArgs)
        {
            return new JSXFAVal(jsXFAType.JSVoid, null);
        }

        JSXFAVal _saveFilteredXML(System.Collections.Generic.List<object> pArgs)
        {
            return new JSXFAVal(jsXFAType.JSVoid, null);
        }

        /// <summary>
        /// Base nodes serialize to an empty string; derived types override and may use the
        /// pretty-print argument.
        /// </summary>
        public virtual string SaveXML(string pPretty = "")
        {
            return string.Empty;
        }

        /// <summary>
        /// The first script argument is the value and the second the property name, stored through
        /// SetXFAProperty as a string; fewer than two arguments throws, and ExecMethod turns that
        /// into a void result.
        /// </summary>
        JSXFAVal _setAttribute(System.Collections.Generic.List<object> pArgs)
        {
            var prop = JSArgConvert.ToStr(pArgs[1]);
            var value = pArgs[0];
            SetXFAProperty(prop, new JSXFAVal(jsXFAType.JSString, value));
            return new JSXFAVal(jsXFAType.JSVoid, null);
        }

        JSXFAVal _setElement(System.Collections.Generic.List<object> pArgs)
        {
            return new JSXFAVal(jsXFAType.JSVoid, null);
        }
        #endregion // jsXFANode methods

        bool _scriptEventsInitialized = false;

        #region IJSXFANodeManager methods

        /// <summary>
        /// Resolves a script reference: rooted paths go through the SOM indexer, relative paths try
        /// ProcessRelativePath, then a child lookup by class name, then creation of a missing
        /// property child. Any exception yields null.
        /// </summary>
        public override IJSXFANode JSLookup(string pNodeExpression, bool pFirstAttempt)
        {
            try
            {
                IJSXFANode ret = null;
                var lookupExpression = new SOMExpression(pNodeExpression);
                if (lookupExpression.IsRootedPath)
                {
                    ret = this[lookupExpression].FirstOrDefault();
                    if (ret == null)
                        LOG_DEBUG_SCRIPTING_MSG("JSLookup RootedPath failed for " + lookupExpression.ToString());
                }
                else
                {
                    ret = ProcessRelativePath(lookupExpression, pFirstAttempt).FirstOrDefault() as XFANode;
                    if (ret == null)
                        ret = this.GetNode(pNodeExpression);
                    // Only names listed in ChildPropertyClassTypes are created, so unknown names
                    // still resolve to null.
                    if (ret == null && ChildPropertyClassTypes.ContainsKey(pNodeExpression))
                    {
                        // For completeness, properties that are not found in this DOM are created.
                        // Example: $.print in the subforms initialized invoke is added since the initialized
                        // invoke event needs to be provided.
                        var newNode = Activator.CreateInstance(ChildPropertyClassTypes[pNodeExpression]) as XFANode;
                        // The created node joins this node's children, so later lookups find it
                        // instead of creating another.
                        this.nodes.append(newNode);
                        ret = newNode;
                    }
                }

                // Call RegisterInstanceMgmtHeierarchy because objects references directly from scripting
                // should have complete ownership.
                // Example: $data.Message.AllEntries.entry[#] = 10;
                // Without registering ownership of $data, when a reference to $data.Message.AllEntries.entry[#]
                // is used later, evaluating where the reference is useful requires that the entire hierarchy
                // not be disconnected.
                if (ret is XFANode)
                    RegisterInstanceMgmtHierarchy(ret as XFANode);

                return ret;
            }
            catch(Exception)
            {
                return null;
            }
        }

        #endregion  // IJSXFANodeManager methods

        /// <summary>
        /// Depth-first check that stops at the first failing descendant; both the null test and the
        /// validation run for each child, but a null-test failure is reported ahead of a validation
        /// failure.
        /// </summary>
        public virtual ValidationStatus RecursiveValidateChildren()
        {
            foreach (var item in this.DirectChildren.Where(c => c is XFANode).Select(c => (XFANode)c))
            {
                var nullTestStatus = item.NullTest();
                var validateStatus = item.InvokeValidate();
                if (nullTestStatus != ValidationStatus.Passed)
                    return nullTestStatus;
                else if (validateStatus != ValidationStatus.Passed)
                    return validateStatus;
                // A child's own descendants are checked only after the child itself passes.
                var subResult = item.RecursiveValidateChildren();
                if (subResult != ValidationStatus.Passed)
                    return subResult;
            }

            return ValidationStatus.Passed;
        }

        /// <summary>
        /// Unlike RecursiveValidateChildren, this collects every failing node instead of stopping,
        /// and descends only through fields, exclusion groups and subforms; each failing node is
        /// listed before its failing descendants.
        /// </summary>
        public virtual List<XFANode> RecursiveFindInValidChildren()
        {
            var retVal = new List<XFANode>();
            foreach (var child in DirectChildren.Where(c => c is Field || c is ExclusionGroup || c is SubForm).Select(c => (XFANode)c).ToList())
            {
                var nullTestStatus = child.NullTest();
                var validateStatus = child.InvokeValidate();
                if (nullTestStatus != ValidationStatus.Passed || validateStatus != ValidationStatus.Passed)
                    retVal.Add(child);
                foreach (var invalidDescendant in child.RecursiveFindInValidChildren())
                {
                    retVal.Add(invalidDescendant);
                }
            }

            return retVal;
        }
    }
}
