/*
 * Wraps one XFA node as a JavaScript object whose members are set up on demand. The engine calls
 * JSNewResolve for each name it does not know yet, and a getter/setter pair is defined only if the
 * XFA node has a child or an XFA property by that name. BuildMethods registers HandleMethod for
 * each method the node reports. Script calls come in through FunctionDispatcher, which builds an
 * argument array with the method name first and passes it to the stored native callback.
 * HandleMethod turns JS values into CLR objects, runs the XFA method and converts the JSXFAVal
 * result back through HandleReturnVal. The shared JS_XFA_Manager maps XFA nodes to JS object
 * pointers and holds the stack of calling nodes that several lookups read.
 */
using Mirilix.Core.BCalsaLin;
using Mirilix.Core.XFA;
using Mirilix.Core.XFA.DOMRoots.Interfaces;
using Mirilix.JavaScript;
using Mirilix.JavaScript.Interfaces;
using DradeZa.Util;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace DradeZa.JavaScript
{
	/// <summary>
	/// JS Node wrapper class that will encapsulate all the JS callback magic
	/// </summary>
	public class JSNode : JSObject
	{
		#region Members

		//manager for XFA/JS translations
		protected JS_XFA_Manager _JSManager = null;

		//the XFA node we are translating into JS
		protected IJSXFANode _XFAObject;

		//you sneaky - we store a reference here so we can refer to it globally from the 
		//function dispatcher
		protected IntPtr m_iContext = IntPtr.Zero;

		//remember what properties we have defined on this instance
		protected HashSet<string> m_oDefinedProps;

		#endregion

		#region Overrides

		/// <summary>
		/// Asks the engine to use the new-style resolve hook, so unknown names on this object reach
		/// JSNewResolve rather than failing at once.
		/// </summary>
		protected override uint ClassFlags
		{
			get { return JavaScriptEngine.JSCLASS_NEW_RESOLVE; }
		}

		#endregion

		#region Constructors

		/// <summary>
		/// The context is kept because FunctionDispatcher has no context of its own for building
		/// the method-name jsid.
		/// </summary>
		public JSNode(IntPtr pContext, JS_XFA_Manager pJSXFA, IJSXFANode pXFAObject)
			: base()
		{
			m_iContext = pContext;
			this._JSManager = pJSXFA;
			this._XFAObject = pXFAObject;
		}

		#endregion

		#region Methods

		protected override string ClassName => "node";

		/// <summary>
		/// The lookup flag is true when this wrapper is the node now running script or wraps a
		/// "script" node. When neither a child nor an XFA property matches, no property is defined,
		/// but the call still returns true with this object in vp.
		/// </summary>
		public override bool JSNewResolve(IntPtr cx, IntPtr obj, IntPtr id, uint flags, ref IntPtr vp)
		{
			string lookupForJS = JavaScriptEngine.ReadJSIdAsString(cx, id, true);

			if (_XFAObject.JSLookup(lookupForJS, (_JSManager.CallingJSNode == this || _XFAObject.className == "script")) != null)
			{
				DefineProperty(cx, lookupForJS, GetProperty, SetProperty, JavaScriptEngine.JSPROP_ENUMERATE);
			}
			else if (_XFAObject.IsXFAProperty(lookupForJS))
			{
				DefineProperty(cx, lookupForJS, GetProperty, SetProperty, JavaScriptEngine.JSPROP_ENUMERATE);
			}
			vp = m_oPointer;
			return true;
		}


		/// <summary>
		/// Each tuple from GetMethods gives the method name and its argument count, and the count
		/// is narrowed to a byte for BuildMethod.
		/// </summary>
		protected override bool BuildMethods()
		{
			foreach (var method in _XFAObject.GetMethods())
			{

				BuildMethod(HandleMethod, method.Item1, Convert.ToByte(method.Item2));
			}

			// Runs once, after every method has been registered.
			BuildMethodsFinalizer();
			return true;
		}

		/// <summary>
		/// handle JavaScript method call
		/// </summary>
		/// <param name="cx"></param>
		/// <param name="obj"></param>
		/// <param name="argc"></param>
		/// <param name="argv"></param>
		/// <param name="rval"></param>
		/// <returns></returns>
		public bool HandleMethod(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
		{
			// argv[0] is the method name as a jsid, put there by FunctionDispatcher, so argc
			// counts that name as well as the script arguments.
			try
			{
				//the first element of args is always the method
				string methodJSName = JavaScriptEngine.ReadJSIdAsString(cx, argv[0], false);
				System.Collections.Generic.List<object> parameters = new System.Collections.Generic.List<object>();

				//skip the first argument, its the name
				for (int i = 1; i < argc; i++)
				{

					IntPtr param = argv[i];
					// The checks run in order: string, object, bool, int, then number. A value the
					// engine tags as int is therefore passed as int, and only other numbers become
					// double.
					if (JavaScriptEngine.JSVAL_IS_STRING(param))
					{
						IntPtr strVal = JavaScriptEngine.JS_ValueToString(cx, param);
						string val = JavaScriptEngine.JS_GetStringBytes(cx, strVal);
						parameters.Add(val);
					}
					else if (JavaScriptEngine.JSVAL_IS_OBJECT(param))
					{
						// Objects go back to their XFA node through the manager's pointer table;
						// an object the manager did not create becomes null.
						IntPtr ptrRef = JavaScriptEngine.JSVAL_TO_OBJECT(param);
						var jsXFAObject = this._JSManager.GetJSNode(ptrRef);
						parameters.Add(jsXFAObject);
					}
					else if (JavaScriptEngine.JSVAL_IS_BOOLEAN(param))
					{
						bool val = JavaScriptEngine.JSVAL_TO_BOOLEAN(param);
						parameters.Add(val);
					}
					else if (JavaScriptEngine.JSVAL_IS_INT(param))
					{
						int val = JavaScriptEngine.JSVAL_TO_INT(param);
						parameters.Add(val);
					}
					else if (JavaScriptEngine.JSVAL_IS_NUMBER(param))
					{
						double val = JavaScriptEngine.JSVAL_TO_DOUBLE(param);
						parameters.Add(val);
					}
					else
					{
						//unknown - boo
						return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
					}
				}

				// For some reason, these two methods require this scope nudge
				bool runMethodInContext = false;
				// The "$." or "this." prefix is stripped from the search path. Example: on the
				// "xfa" root, resolveNode("$.form1") becomes "form1" and runs on the node that is
				// calling the script. A non-string first argument returns null to script.
				if (methodJSName == "resolveNode" || methodJSName == "resolveNodes")
				{
					if (parameters[0] is string)
					{
						string findString = parameters[0] as string;
						// The length tests mean a bare "$." or "this." is passed through
						// unchanged.
						if (findString.Length > 2 && 0 == string.Compare("$.", findString.Substring(0, 2)))
						{
							findString = findString.Substring(2);
							runMethodInContext = _XFAObject.className.Equals("xfa", StringComparison.OrdinalIgnoreCase);
						}
						else if (findString.Length > 5 && 0 == string.Compare("this.", findString.Substring(0, 5)))
						{
							findString = findString.Substring(5);
							runMethodInContext = _XFAObject.className.Equals("xfa", StringComparison.OrdinalIgnoreCase);
						}
						// The stripped path replaces the first argument, so the XFA method never
						// sees the prefix.
						parameters[0] = findString;
					}
					else
					{
						JavaScriptEngine.SetNullRVal(cx, ref rval);
						return true;
					}
				}

				JSXFAVal retVal = new JSXFAVal();
				// CallingXFANode peeks the manager's stack, so a calling entry must have been
				// pushed before this runs.
				if (runMethodInContext)
				{
					retVal = this._JSManager.CallingXFANode.ExecMethod(methodJSName, parameters);
				}
				else
				{
					retVal = this._XFAObject.ExecMethod(methodJSName, parameters);
				}

				return HandleReturnVal(retVal, cx, ref rval);
			}
			catch (Exception)
			{

			}

			// Any exception caught above ends here, and false goes back to the engine.
			return false;
		}

		/// <summary>
		/// handle JavaScript property get
		/// </summary>
		/// <param name="cx"></param>
		/// <param name="obj"></param>
		/// <param name="id"></param>
		/// <param name="vp"></param>
		/// <returns></returns>
		protected virtual bool GetProperty(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			// A child node found by JSLookup wins and is returned as its JS wrapper. Only when
			// there is no child, or no wrapper can be made, is the name read as an XFA property.
			try
			{
				string JSAccessPath = JavaScriptEngine.ReadJSIdAsString(cx, id, false);
				IntPtr pJSObj = IntPtr.Zero;

				IJSXFANode pXFANode = this._XFAObject.JSLookup(JSAccessPath, (this._JSManager.CallingJSNode == this || this._XFAObject.className == "script"));
				if (pXFANode != null)
				{
					// GetNode reuses a cached wrapper or creates one, and returns zero when the
					// manager has no context.
					pJSObj = _JSManager.GetNode(pXFANode, false, false);
				}

				if (pJSObj != IntPtr.Zero)
				{
					JavaScriptEngine.SetObjectRVal(cx, pJSObj, ref vp);
					return true;
				}

				JSXFAVal val = _XFAObject.GetXFAProperty(JSAccessPath);

				return HandleReturnVal(val, cx, ref vp);
			}
			catch (Exception)
			{

			}

			return false;
		}

		/// <summary>
		/// handle JavaScript property set
		/// </summary>
		/// <param name="cx"></param>
		/// <param name="obj"></param>
		/// <param name="id"></param>
		/// <param name="vp"></param>
		/// <returns></returns>
		protected bool SetProperty(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			// Scalars are stored as text inside a JSXFAVal tagged with their type, and nodes are
			// stored as the XFA node. The result is false for an unhandled value type or when
			// SetXFAProperty refuses the value.
			try
			{
				string JSAccessPath = JavaScriptEngine.ReadJSIdAsString(cx, id, false);
				jsXFAType type = jsXFAType.VOID;
				object propVal = string.Empty;
				bool foundProp = false;

				if (JavaScriptEngine.JSVAL_IS_STRING(vp))
				{
					foundProp = true;
					IntPtr strVal = JavaScriptEngine.JS_ValueToString(cx, vp);
					type = jsXFAType.STRING;
					propVal = JavaScriptEngine.JS_GetStringBytes(cx, strVal);
				}
				else if (JavaScriptEngine.JSVAL_IS_INT(vp))
				{
					foundProp = true;
					int val = JavaScriptEngine.JSVAL_TO_INT(vp);
					type = jsXFAType.INT;
					// Formatted with PDFUtil.NFI so that HandleReturnVal can parse the text back
					// with the same format, e.g. 7 is stored as "7".
					propVal = val.ToString(PDFUtil.NFI);
				}
				else if (JavaScriptEngine.JSVAL_IS_BOOLEAN(vp))
				{
					foundProp = true;
					bool val = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
					type = jsXFAType.BOOL;
					// bool.ToString gives "True" or "False", which bool.TryParse in
					// HandleReturnVal reads back.
					propVal = val.ToString();
				}
				else if (JavaScriptEngine.JSVAL_IS_NUMBER(vp))
				{
					foundProp = true;
					double val = JavaScriptEngine.JSVAL_TO_DOUBLE(vp);
					type = jsXFAType.FLT;
					propVal = val.ToString(PDFUtil.NFI);

				}
				else if (JavaScriptEngine.JSVAL_IS_OBJECT(vp))
				{
					foundProp = true;
					IntPtr ptrRef = JavaScriptEngine.JSVAL_TO_OBJECT(vp);
					type = jsXFAType.NODE;
					propVal = _JSManager.GetJSNode(ptrRef);
				}

				if (foundProp)
				{
					JSXFAVal jsVal = new JSXFAVal(type, propVal);
					// The setter's result is whatever the XFA node reports.
					foundProp = _XFAObject.SetXFAProperty(JSAccessPath, jsVal);
				}

				return foundProp;

			}
			catch (Exception)
			{
			}

			return false;
		}

		/// <summary>
		/// build the properties for the JSNode
		/// </summary>
		/// <returns></returns>
		protected override bool BuildProperties()
		{
			// No properties are defined up front, because JSNewResolve adds them by name when
			// script first touches them.
			BuildPropertiesFinalizer();
			return true;
		}

		/// <summary>
		/// Returns null when the pointer is not in KEEP_ALIVE_LIST or belongs to a JSObject that is
		/// not a JSNode. The manager relies on this to spot stale cached pointers.
		/// </summary>
		public static JSNode RetrieveJSNode(IntPtr obj)
		{
			try
			{
				JSObject jsObj;
				if (KEEP_ALIVE_LIST.TryGetValue(obj, out jsObj))
				{
					return jsObj as JSNode;
				}
			}
			catch (Exception)
			{
			}

			return null;
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// builds the return value from a property get or method call
		/// </summary>
		/// <param name="pVal"></param>
		/// <param name="cx"></param>
		/// <param name="vp"></param>
		/// <returns></returns>
		private bool HandleReturnVal(JSXFAVal pVal, IntPtr cx, ref IntPtr vp)
		{
			// VOID results and null values both become JS null. For typed values whose text fails
			// to parse, vp is left unchanged and true is still returned. For example, INT "42"
			// gives 42, while INT "4.2" fails int.TryParse.
			IntPtr res = IntPtr.Zero;
			if (pVal.JSRetType != jsXFAType.VOID)
			{
				if (pVal.JSValue == null)
				{
					JavaScriptEngine.SetNullRVal(cx, ref vp);
					return true;
				}
				else
				{
					switch (pVal.JSRetType)
					{
						case jsXFAType.BOOL:
							bool boolRetVal = false;
							if (bool.TryParse(pVal.JSValue.ToString(), out boolRetVal))
							{
								JavaScriptEngine.SetBoolRVal(cx, boolRetVal, ref vp);
							}
							break;
						case jsXFAType.FLT:
							double fltRetVal = 0.0;
							// Parsed as double with the same number format used when the value
							// was stored, so the current culture does not change it.
							if (double.TryParse(pVal.JSValue.ToString(), NumberStyles.Float | NumberStyles.AllowThousands, PDFUtil.NFI, out fltRetVal))
							{
								JavaScriptEngine.SetDoubleRVal(cx, fltRetVal, ref vp);
							}
							break;
						case jsXFAType.INT:
							int intRetVal = 0;
							if (int.TryParse(pVal.JSValue.ToString(), out intRetVal))
							{
								JavaScriptEngine.SetIntRVal(cx, intRetVal, ref vp);
							}
							break;
						// If the value is not an IJSXFANode or no wrapper can be obtained, vp is
						// left as it was.
						case jsXFAType.NODE:
							res = IntPtr.Zero;
							if (pVal.JSValue is IJSXFANode)
							{
								res = this._JSManager.GetNode((IJSXFANode)pVal.JSValue, false, false);
								if (res != IntPtr.Zero)
								{
									JavaScriptEngine.SetObjectRVal(cx, res, ref vp);
								}
							}
							return true;
						case jsXFAType.STRING:
							JavaScriptEngine.SetStringRVal(cx, pVal.JSValue.ToString(), ref vp);
							break;
					}
					return true;
				}
			}

			JavaScriptEngine.SetNullRVal(cx, ref vp);
			return true;
		}

		/// <summary>
		/// vp points at the callee slot; the this slot follows it, and the arguments start two
		/// slots after vp. A callee that is not an object, or not in jsFuncToNativeOld, returns
		/// true without calling anything.
		/// </summary>
		public override bool FunctionDispatcher(IntPtr cx, uint argc, IntPtr vp)
		{
			IJSValue calledFunc = JavaScriptEngine.CreateJSValue(vp);
			if (!calledFunc.IsObject)
			{
				return true;
			}

			if (!jsFuncToNativeOld.ContainsKey(calledFunc.ToObject))
			{
				return true;
			}

			var jsNativeOld = jsFuncToNativeOld[calledFunc.ToObject].jsNativeOld;
			// The jsid is built with the stored context m_iContext, not with cx.
			var methodNamePtr = JavaScriptEngine.StringToJsidPtr(m_iContext, jsFuncToNativeOld[calledFunc.ToObject].jsFunctionSpec.name);
			var args = new IntPtr[argc + 1]; // add one for method name 
			args[0] = methodNamePtr;

			for (int i = 0; i < argc; i++)
			{
				// Each entry is the address of an argument slot. For example, with argc 2, args[1]
				// is vp + 2 * JSValueSize and args[2] is vp + 3 * JSValueSize.
				args[i + 1] = IntPtr.Add(vp, (2 + i) * JavaScriptEngine.JSValueSize);
			}

			// Passes the registered object, the count including the name, and vp as the slot for
			// the return value.
			return jsNativeOld(cx, jsFuncToNativeOld[calledFunc.ToObject].OriginalObj, argc + 1, args, ref vp);
		}

		#endregion
	}
}
