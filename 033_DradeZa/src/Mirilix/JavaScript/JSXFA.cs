/*
 * Builds the root xfa script object: its host, data and form children, the resolveNode method, the
 * event property, and global properties defined at run time that resolve to form nodes by name.
 * Node lookup goes through GetNode, which caches JSNode wrappers in m_dictNodes and resolves an
 * expression either to a form field or to a named script variable. Variable objects are also
 * recorded in m_dictVariables under the last part of their SOM expression and rooted in the
 * engine. Global properties defined through DefineGlobalProperty share one getter, which checks
 * m_dictVariables first and then falls back to GetNode.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Drawing.Printing;
using System.Linq;

using System.Windows.Forms;
using JavaScriptEngine;
using DradeZa.XFA.StaticXFA;
using DradeZa.XFA.JavaScriptXFA;

using Mirilix.Forms;
using Mirilix.NORTEVEX;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.IO;
using Mirilix.Debugging.Logging;
using Mirilix.NORTEVEX.ResourceData;
using Mirilix.Properties;
using Mirilix.Framework.Dialogs;
using Mirilix.Forms.Flags;
using System.Drawing.Imaging;
using System.Drawing.Text;
using Mirilix.Framework.Redline;
using Mirilix.XFA.SOM;
using Mirilix.Framework.Forms.Interactive;
using Mirilix.NORTEVEX.TimerThreads;
using System.Collections.Concurrent;
using Mirilix.Utilities;

namespace Mirilix.JavaScript
{
    /// <summary>
    /// Root object for XFA
    /// </summary>
    public class JSXFA : JSObject
    {
        #region members
        private Document m_pDoc;
        /// <summary>
        /// Context used to create node objects and to root variable objects, separate from the cx
        /// passed to callbacks.
        /// </summary>
        private IntPtr m_pContext;
        private JSHost m_pJSHost;
        private JSXFAData m_pJSXFAData;
        private JSXFAForm m_pJSXFAForm;
        private JSHostContainer m_pJSHostContainer;
        /// <summary>
        /// Cache of node wrappers keyed by expression text; field nodes are keyed by their raw SOM
        /// address, and variable nodes by the expression that found them.
        /// </summary>
        private Dictionary<string, JSNode> m_dictNodes;
        /// <summary>
        /// Maps the last part of a variable's SOM expression to its rooted object pointer;
        /// getProperty checks it before calling GetNode.
        /// </summary>
        private Dictionary<string, IntPtr> m_dictVariables = new Dictionary<string, IntPtr>();
        /// <summary>
        /// Names already defined as global properties, so that DefineProperty defines each name
        /// only once.
        /// </summary>
        private HashSet<string> m_oProperties;
        private JS_PropertyDelegate m_getProperty;
        private JS_PropertyDelegate m_setProperty;

        #endregion

        #region constructors
        /// <summary>
        /// Creates a new JavaScriptXFA object
        /// </summary>
        /// <param name="pDoc">The document to tie the object to</param>
        public JSXFA(IntPtr pContext, Document pDoc)
        {
            m_pContext = pContext;
            m_pDoc = pDoc;

            m_dictNodes = new Dictionary<string, JSNode>();
            m_oProperties = new HashSet<string>();
            m_dictVariables = new Dictionary<string, IntPtr>();

            // sub-objects
            m_pJSHost = null;
            m_pJSXFAData = null;
            m_pJSXFAForm = null;
            m_pJSHostContainer = null;

            m_getProperty = getProperty;
            m_setProperty = setProperty;
        }

        public Document Document { get { return m_pDoc; } }

        public Dictionary<string, IntPtr> VariablePointers { get { return m_dictVariables; } }

        public HashSet<string> DefinedProperties { get { return m_oProperties; } }

        internal JSHostContainer hostContainer
        {
            get { return m_pJSHostContainer; }
            set { m_pJSHostContainer = value; }
        }
        #endregion 

        #region properties
        protected override string ClassName
        {
            get { return "xfa"; }
        }

        protected override bool BuildMethods()
        {
            BuildMethod(ResolveNode, "resolveNode", 1);
            BuildMethod(ResolveNodes, "resolveNodes", 1);
            // Finalize
            BuildMethodsFinalizer();
            return true;
        }

        /// <summary>
        /// Resolves the expression from the form root because no current field is passed, and an
        /// unresolved expression gives null rather than an error.
        /// </summary>
        public bool ResolveNode(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            // xfa/host.resolveNode/id_1/seq_1

            if (argc != 1)
            {
                // The argument count must be exactly one.
                JSObject.ThrowError(cx, JSErrorEnum.NumberOfArgsError);
                return false;
            }

            IntPtr pIddleString = JavaScriptEngine.JS_ValueToString(cx, argv[0]);
            // The argument is converted to a string first, so a non-string value is looked up by
            // its string form.
            string sNodeExpression = JavaScriptEngine.JS_GetStringBytes(pIddleString);

            IntPtr pJSNode = GetNode(sNodeExpression, null);

            if (pJSNode == IntPtr.Zero)
            {
                rval = JavaScriptEngine.JSVAL_NULL;
                return true;
            }

            rval = JavaScriptEngine.OBJECT_TO_JSVAL(pJSNode);

            return true;
        }

        public bool ResolveNodes(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            if (argc != 1)
            {
                JSObject.ThrowError(cx, JSErrorEnum.NumberOfArgsError);
                return false;
            }

            IntPtr pIddleString = JavaScriptEngine.JS_ValueToString(cx, argv[0]);
            string sNodeExpression = JavaScriptEngine.JS_GetStringBytes(pIddleString);

            IntPtr pJSNodes = GetNodes(sNodeExpression);

            if (pJSNodes == IntPtr.Zero)
            {
                rval = JavaScriptEngine.JSVAL_NULL;
                return true;
            }

            rval = JavaScriptEngine.OBJECT_TO_JSVAL(pJSNodes);

            return true;
        }

        /// <summary>
        /// Returns the script object for an expression, creating and caching it on first use, or
        /// IntPtr.Zero when the form is not a static XFA form or nothing matches. With currentField
        /// null, the expression is resolved from the form; otherwise it is resolved relative to
        /// that field and the first match is taken.
        /// </summary>
        public IntPtr GetNode(string pNodeExpression, IStaticXFAFormField currentField)
        {
            JSNode pJSNode = null;
            IntPtr nodePointer = IntPtr.Zero;

            // This is an exact-text cache hit; a different expression for an already cached field
            // misses here and is caught by the SOM address check further down.
            if (m_dictNodes.TryGetValue(pNodeExpression, out pJSNode))
            {
                return pJSNode.Pointer;
            }
            else
            {
                var form = m_pDoc.DocCatalog.AcroForm as IStaticXFAForm;
                if (form == null)
                    return IntPtr.Zero;

                IStaticXFAFormField pXFAField = currentField == null ? form.GetField(pNodeExpression) : currentField.GetFields(new SOMExpression(pNodeExpression)).FirstOrDefault();

                if(pXFAField == null)
                {
                    // look for JSVariables node
                    SOMExpression scriptSOM = new SOMExpression(pNodeExpression);
                    // Named scripts are matched by comparing their variable address with the
                    // parsed expression.
                    var xfaScripts = form.XFANamedScripts.Where(ns => ns.VariableAddress == scriptSOM);

                    var varNode = xfaScripts.FirstOrDefault();
                    if(varNode == null)
                    {
                        return IntPtr.Zero;
                    }
                    else
                    {
                        pJSNode = new JSVariables(m_pContext, this, null, pNodeExpression);
                        nodePointer = pJSNode.JSNewObject(m_pContext, IntPtr.Zero, IntPtr.Zero);
                        // A later expression with the same last part replaces the earlier entry.
                        m_dictVariables[scriptSOM.LastPart.ToString()] = nodePointer;
                        // Rooting the object under the expression name keeps it from being
                        // collected while only native code refers to it, and the context also
                        // records the reference.
                        JavaScriptEngine.JS_AddNamedRoot(m_pContext, nodePointer, pNodeExpression);
                        m_pDoc.JavaScriptContext.AddNamedRootReference(m_pContext, nodePointer);
                    }
                }
                else
                {
                    // Example: resolving "x" first creates a field node cached under its raw SOM
                    // address, say "form1.x"; a later resolve of "x" misses the cache at the top,
                    // finds the same field here and returns the existing pointer.
                    if(m_dictNodes.ContainsKey(pXFAField.SOMAddress.RawExpressionText) == true)
                    {
                        // return if we have one already
                         return m_dictNodes[pXFAField.SOMAddress.RawExpressionText].Pointer;
                    }


                    pJSNode = new JSXFAField(m_pContext, this, pXFAField, pNodeExpression);
                    nodePointer = pJSNode.JSNewObject(m_pContext, IntPtr.Zero, IntPtr.Zero);
                    // The cache key switches to the field's raw SOM address only after the
                    // constructor has received the original expression as the node name.
                    pNodeExpression = pXFAField.SOMAddress.RawExpressionText;
                }

                // This Add cannot hit a duplicate key: the variable path uses an expression
                // already shown absent from the cache, and the field path uses a SOM address
                // checked above.
                m_dictNodes.Add(pNodeExpression, pJSNode);
                return nodePointer;
            }
        }

        /// <summary>
        /// Looks only in the cache and returns IntPtr.Zero instead of resolving or creating a node.
        /// </summary>
        public IntPtr GetExistingNode(string pNodeExpression)
        {
            JSNode pJSNode = null;

            if (m_dictNodes.TryGetValue(pNodeExpression, out pJSNode))
            {
                return pJSNode.Pointer;
            }

            return IntPtr.Zero;
        }

        public IntPtr GetNodes(string pNodeExpression)
        {
            return IntPtr.Zero;
        }
        #endregion

        #region properties

        protected override bool BuildProperties()
        {
            BuildProperty(this.getEvent, null, "event", 3);
            BuildPropertiesFinalizer();
            return true;
        }

        private bool getEvent(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            // Returns the event object the context currently holds; when none is set, it returns
            // false and leaves vp untouched.
            JSEvent evt = m_pDoc.JavaScriptContext.CurrentJSEvent;

            if (evt != null)
            {
                vp = JavaScriptEngine.OBJECT_TO_JSVAL(evt.Pointer);
                return true;
            }

            return false;
        }

        public void DefineGlobalProperty(string pKey)
        {
            // Properties are defined on this xfa object itself, using its own pointer converted to
            // a value.
            IntPtr jsCurrentContext = JavaScriptEngine.OBJECT_TO_JSVAL(Pointer);
            DefineProperty(m_pContext, jsCurrentContext, pKey);
        }

        private void DefineProperty(IntPtr cx, IntPtr jsCurrent, string pKey)
        {
            // A name that was already defined is ignored, so each global property is defined once
            // per JSXFA.
            if (m_oProperties.Contains(pKey))
                return;

            // The new delegates are stored in m_oDelegates so they stay referenced for as long as
            // the engine may call them; without that reference, the garbage collector could
            // reclaim a callback the engine still uses.
            JS_PropertyDelegate getDelegate = new JS_PropertyDelegate(getProperty);
            m_oDelegates.Add(getDelegate);

            JS_PropertyDelegate setDelegate = new JS_PropertyDelegate(setProperty);
            m_oDelegates.Add(setDelegate);

            JavaScriptEngine.JS_DefineUCProperty(cx,
                                                 jsCurrent,
                                                 pKey,
                                                 (uint)pKey.Length,
                                                 IntPtr.Zero,
                                                 getDelegate,
                                                 setDelegate,
                                                 1u);

            m_oProperties.Add(pKey);
        }

        private bool getProperty(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            // The property id is turned into its name, so a property "total" is looked up under
            // the key "total".
            IntPtr str = JavaScriptEngine.JS_ValueToString(cx, id);
            string result = JavaScriptEngine.JS_GetStringBytes(str);

            IntPtr pJSNode = IntPtr.Zero;

            // Variables take precedence over form fields with the same name, and other names go
            // through GetNode from the form root.
            if (m_dictVariables.ContainsKey(result))
            {
                pJSNode = m_dictVariables[result];
            }
            else
            {
                pJSNode = GetNode(result, null);
            }

            if (pJSNode == IntPtr.Zero)
            {
                // A name that does not resolve reads as null instead of raising an error.
                vp = JavaScriptEngine.JSVAL_NULL;
            }
            else
            {
                vp = JavaScriptEngine.OBJECT_TO_JSVAL(pJSNode);
            }

            return true;
        }

        private bool setProperty(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            return true;
        }

        #endregion

        /// <summary>
        /// Creates the host, data and form children and defines each one on obj; the host container
        /// is not created here.
        /// </summary>
        public override void BuildChildren(IntPtr cx, IntPtr obj)
        {
            // Sub-objects
            m_pJSHost = new JSHost(m_pDoc);
            m_pJSHost.JSDefineObject(cx, obj, IntPtr.Zero);

            m_pJSXFAData = new JSXFAData(m_pDoc);
            m_pJSXFAData.JSDefineObject(cx, obj, IntPtr.Zero);

            m_pJSXFAForm = new JSXFAForm(m_pDoc);
            m_pJSXFAForm.JSDefineObject(cx, obj, IntPtr.Zero);
        }

        public static object s_oSyncRoot = new object();
    }
}
