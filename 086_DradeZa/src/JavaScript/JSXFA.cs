/*
 * Provides the script root "xfa" object and turns SOM expressions into script objects. GetNode
 * resolves an expression either to a form field or to a document-level named script variable. A
 * field is wrapped in a JSXFAField and cached in m_oNodes; a variable is wrapped in a JSVariables
 * object, rooted with the engine and cached in m_oVariablePointers under its SOM address text.
 * Global properties added through DefineGlobalProperty are resolved lazily by GetProperty through
 * the same caches. BuildChildren attaches the host, data and form child objects.
 */
extern alias smjs;
using System;
using System.Collections.Generic;
using System.Linq;
using smjs::Mirilix.JavaScript;
using DradeZa;
using DradeZa.Forms.XFA;
using Mirilix.Core.XFA.Interfaces;
using Mirilix.Core.XFA.SOM;

namespace DradeZa.JavaScript
{
	public class JSXFA : JSObject
	{
		private Document m_oDoc;
		private IntPtr m_iContext;
		private JSHost m_oHost;
		private JSXFAData m_oXFAData;
		private JSXFAForm m_oXFAForm;
		private JSHostContainer m_oHostContainer;
		/// <summary>
		/// Keyed either by the expression a script used or by a field's raw SOM address text. Each
		/// value is a wrapper whose Pointer is handed back to script.
		/// </summary>
		private Dictionary<string, JSNode> m_oNodes;
		private HashSet<string> m_oDefinedProps;
		/// <summary>
		/// Maps the SOM address text of each named script variable to its rooted JS object, so
		/// every variable resolves to one object.
		/// </summary>
		private Dictionary<string, IntPtr> m_oVariablePointers = new Dictionary<string, IntPtr>();

		public static object s_oSyncRoot = new Object();

		#region Ctor
		public JSXFA(IntPtr pContext, Document pDoc)
		{
			m_iContext = pContext;
			m_oDoc = pDoc;
			m_oNodes = new Dictionary<string, JSNode>();
			m_oDefinedProps = new HashSet<string>();
			m_oVariablePointers = new Dictionary<string, IntPtr>();
			m_oHost = null;
			m_oXFAData = null;
			m_oXFAForm = null;
			m_oHostContainer = null;
			return;
		}
		#endregion

		//Properties
		#region Document
		public Document Document
		{
			get { return m_oDoc; }
		}
		#endregion

		public Dictionary<string, IntPtr> VariablePointers
		{
			get { return m_oVariablePointers; }
		}

		#region DefinedProperties
		public HashSet<string> DefinedProperties
		{
			get { return m_oDefinedProps; }
		}
		#endregion

		#region HostContainer
		internal JSHostContainer HostContainer
		{
			get { return m_oHostContainer; }
			set { m_oHostContainer = value; }
		}
		#endregion

		#region Abstract properties
		protected override string ClassName
		{
			get { return "xfa"; }
		}
		#endregion

		#region Method building
		protected override bool BuildMethods()
		{
			BuildMethod(this.ResolveNode,
						"resolveNode",
						1);
			BuildMethod(this.ResolveNodes,
						"resolveNodes",
						1);

			BuildMethodsFinalizer();

			return true;
		}

		/// <summary>
		/// Takes exactly one argument, which is converted to a string and resolved with no current
		/// field. An unresolved expression yields null rather than an error.
		/// </summary>
		public bool ResolveNode(IntPtr cx, IntPtr obj,
									uint argc, IntPtr[] argv,
									ref IntPtr rval)
		{
			if (argc != 1)
			{
				ThrowError(cx, JSErrorEnum.NumberOfArgsError);
				return false;
			}

			IntPtr p1 = JavaScriptEngine.JS_ValueToString(cx, argv[0]);
			string path = JavaScriptEngine.JS_GetStringBytes(cx, p1);
			IntPtr node = GetNode(path, null);
			if (node == IntPtr.Zero)
			{
				JavaScriptEngine.SetNullRVal(cx, ref rval);
			}
			else
			{
				JavaScriptEngine.SetObjectRVal(cx, node, ref rval);
			}
			return true;
		}

		public bool ResolveNodes(IntPtr cx, IntPtr obj,
									uint argc, IntPtr[] argv,
									ref IntPtr rval)
		{
			if (argc != 1)
			{
				ThrowError(cx, JSErrorEnum.NumberOfArgsError);
				return false;
			}

			IntPtr p1 = JavaScriptEngine.JS_ValueToString(cx, argv[0]);
			string sExpr = JavaScriptEngine.JS_GetStringBytes(cx, p1);
			IntPtr nodeList = GetNodes(sExpr);
			if (nodeList == IntPtr.Zero)
			{
				JavaScriptEngine.SetNullRVal(cx, ref rval);
			}
			else
			{
				JavaScriptEngine.SetObjectRVal(cx, nodeList, ref rval);
			}

			return true;
		}
	    #endregion

		#region Node resolution

	    public IntPtr GetNode(string pNodeExpression, IPDFXFAFormField currentField)
	    {
		    JSNode pJSNode = null;
		    IntPtr jsObject = IntPtr.Zero;
		    // Kept apart from pNodeExpression because the variable path below may replace it with
		    // a field's template address.
		    SOMExpression scriptSOM = new SOMExpression(pNodeExpression);

		    // The cache is checked first when there is no current field, so a repeated root
		    // expression returns the same JS object.
		    if (currentField == null && m_oNodes.TryGetValue(pNodeExpression, out pJSNode))
		    {
			    return pJSNode.Pointer;
		    }

		    // CMSTUDIO-7500 If document is not XFA, just return with nothing
		    IPDFXFAForm pXFAForm = m_oDoc.DocCatalog.AcroForm as IPDFXFAForm;
		    if (pXFAForm == null)
		    {
			    return IntPtr.Zero;
		    }

		    // With no current field, the form resolves the expression from its root. With a
		    // current field, the expression is resolved relative to that field and the first match
		    // is taken.
		    IPDFXFAFormField pXFAFormField = currentField == null 
			    ? pXFAForm.GetField(pNodeExpression) 
				: currentField.GetFields(new SOMExpression(pNodeExpression)).FirstOrDefault();
                        
		    if (pXFAFormField == null)
		    {
			    if (currentField != null)
			    {
				    // If the relative expression reaches a field through the indexer, that field's
				    // template SOM address is checked against the variable cache. It then replaces
				    // scriptSOM for the named-script search.
				    var resolvedFields = currentField.XFAFormField[scriptSOM];

				    if (resolvedFields != null && resolvedFields.Any())
				    {
					    var pXFAField = resolvedFields.First();
					    if (m_oVariablePointers.ContainsKey(pXFAField.TemplateSOMAddress.ToString()))
					    {
						    return m_oVariablePointers[pXFAField.TemplateSOMAddress.ToString()];
					    }
					    scriptSOM = pXFAField.TemplateSOMAddress;
				    }
			    }

			    // Not a XFAField, try document level variables
			    var variable = pXFAForm.XFANamedScripts.Where(ns => ns.VariableAddress == scriptSOM).FirstOrDefault();
			    if (variable == null)
			    {
				    return IntPtr.Zero;
			    }
			    if (m_oVariablePointers.ContainsKey(scriptSOM.ToString()))
			    {
				    return m_oVariablePointers[scriptSOM.ToString()];
			    }

			    // The variable wrapper has no backing field. JS_AddNamedRoot keeps the new object
			    // from being collected by the engine while it is cached, and the document's
			    // JavaScript context records the root as well.
			    pJSNode = new JSVariables(m_iContext, this, null, pNodeExpression);
			    jsObject = pJSNode.JSNewObject(m_iContext);
			    m_oVariablePointers.Add(scriptSOM.ToString(), jsObject);
			    smjs::Mirilix.JavaScript.JavaScriptEngine.JS_AddNamedRoot(m_iContext, jsObject, pNodeExpression);
			    m_oDoc.JavaScriptContext.AddNamedRootReference(m_iContext, jsObject);
		    }
		    else
		    {
			    if (m_oNodes.ContainsKey(pXFAFormField.SOMAddress.RawExpressionText))
			    {
				    return m_oNodes[pXFAFormField.SOMAddress.RawExpressionText].Pointer;
			    }

			    pJSNode = new JSXFAField(m_iContext, this, pXFAFormField, pNodeExpression);
			    jsObject = pJSNode.JSNewObject(m_iContext);
			    // The cache key becomes the field's raw SOM address text, so different expressions
			    // that resolve to the same field share one wrapper.
			    pNodeExpression = pXFAFormField.SOMAddress.RawExpressionText;
		    }
		    // Adding an expression that is already a key would throw, so an existing entry is kept.
		    if ((currentField == null || pXFAFormField != null) && !m_oNodes.ContainsKey(pNodeExpression))
		    {
			    // Variables resolved relative to a current field stay only in m_oVariablePointers.
			    // Variables resolved from the root are also cached here under the script's
			    // expression.
			    m_oNodes.Add(pNodeExpression, pJSNode);
		    }

		    return jsObject;
	    }

	    public IntPtr GetExistingNode(string pNodeExpression)
	    {
		    JSNode pJSNode = null;

		    if (m_oNodes.TryGetValue(pNodeExpression, out pJSNode))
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

		#region Property building
		protected override bool BuildProperties()
		{
			BuildProperty(this.GetEvent,
						null,
						"event",
						smjs::Mirilix.JavaScript.JavaScriptEngine.JSPROP_READONLY | smjs::Mirilix.JavaScript.JavaScriptEngine.JSPROP_ENUMERATE);

			BuildPropertiesFinalizer();

			return true;
		}

		private bool GetEvent(IntPtr cx, IntPtr obj,
									IntPtr id, ref IntPtr vp)
		{
			// With no event in progress, the getter returns false and leaves vp unset.
			JSEvent pJSEvent = m_oDoc.JavaScriptContext.CurrentEvent;
			if (pJSEvent != null)
			{
				JavaScriptEngine.SetObjectRVal(cx, pJSEvent.Pointer, ref vp);
				return true;
			}
			return false;
		}
		#endregion

		#region Property management

		public void DefineGlobalProperty(string pKey)
		{
			this.DefineProperty(m_iContext, this.Pointer, pKey);
		}
		/// <summary>
		/// Each key is defined once, and a repeated key returns early. Every global property shares
		/// the GetProperty and SetProperty callbacks.
		/// </summary>
		private void DefineProperty(IntPtr cx, IntPtr obj, string pKey)
		{
			if (m_oDefinedProps.Contains(pKey))
			{
				return;
			}

			DefineProperty(cx, pKey,
							this.GetProperty, this.SetProperty,
							smjs::Mirilix.JavaScript.JavaScriptEngine.JSPROP_ENUMERATE);

			m_oDefinedProps.Add(pKey);
		}

		internal bool GetProperty(IntPtr cx, IntPtr obj,
									IntPtr id, ref IntPtr vp)
		{
			// The property name is tried first as a variable address and then resolved as a root
			// expression. An unknown name reads as null.
			string pKey = JavaScriptEngine.ReadJSIdAsString(cx, id);
			IntPtr pNode = IntPtr.Zero;
			if (m_oVariablePointers.ContainsKey(pKey))
			{
				pNode = m_oVariablePointers[pKey];
			}
			else
			{
				pNode = GetNode(pKey, null);
			}
			if (pNode == IntPtr.Zero)
			{
				JavaScriptEngine.SetNullRVal(cx, ref vp);
			}
			else
			{
				JavaScriptEngine.SetObjectRVal(cx, pNode, ref vp);
			}
			return true;
		}

		internal bool SetProperty(IntPtr cx, IntPtr obj,
									IntPtr id, ref IntPtr vp)
		{
			// Assignments to global properties are accepted and discarded; the value in vp is not
			// stored.
			return true;
		}
		#endregion

		#region Object child management
		/// <summary>
		/// Creates fresh host, data and form objects and defines each on obj. The host container is
		/// not created here; it is supplied through HostContainer.
		/// </summary>
		public override void BuildChildren(IntPtr cx, IntPtr obj)
		{
			m_oHost = new JSHost(m_oDoc);
			m_oHost.JSDefineObject(cx, obj);
			m_oXFAData = new JSXFAData(m_oDoc);
			m_oXFAData.JSDefineObject(cx, obj);
			m_oXFAForm = new JSXFAForm(m_oDoc);
			m_oXFAForm.JSDefineObject(cx, obj);
		}
		#endregion
	}
}
