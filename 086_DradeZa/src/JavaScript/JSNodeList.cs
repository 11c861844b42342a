/*
 * Wraps a sequence of XFA form fields as the script "list" class, with a read-only length and an
 * item(index) method. The sequence is enumerated anew for each length read and each item call.
 * Every item call builds a fresh JSNode wrapper, so two calls for the same index give distinct
 * script objects.
 */
extern alias smjs;
using System;
using System.Collections.Generic;
using System.Linq;
using smjs::Mirilix.JavaScript;

namespace DradeZa.JavaScript
{
	public class JSNodeList : JSObject
	{
		private IntPtr m_iContext;
		private JSXFA m_oJSXFA;
		private IEnumerable<Forms.XFA.IPDFXFAFormField> m_oNodes;

		#region Ctor
		public JSNodeList(IntPtr pContext, JSXFA pJSXFA, IEnumerable<Forms.XFA.IPDFXFAFormField> pNodeList)
		{
			m_iContext = pContext;
			m_oJSXFA = pJSXFA;
			m_oNodes = pNodeList;
		}
		#endregion

		#region Abstract properties
		protected override string ClassName
		{
			get { return "list"; }
		}
		#endregion

		#region Method building
		protected override bool BuildMethods()
		{
			BuildMethod(this.GetItem,
						"item",
						1);

			BuildMethodsFinalizer();

			return true;
		}

		public bool GetItem(IntPtr cx, IntPtr obj,
									 uint argc, IntPtr[] argv,
									 ref IntPtr rval)
		{
			if (argc < 1)
			{
				return ThrowError(cx, JSErrorEnum.MissingArgError);
			}

			if (argc > 2)
			{
				return ThrowError(cx, JSErrorEnum.NumberOfArgsError);
			}

			// The index must be an engine integer, so a fractional or string argument raises a
			// type error. A second argument is allowed but ignored.
			IntPtr iv = argv[0];
			if (!JavaScriptEngine.JSVAL_IS_INT(iv))
			{
				return ThrowError(cx, JSErrorEnum.TypeError);
			}

			int iIndex = JavaScriptEngine.JSVAL_TO_INT(iv);
			// The valid range is 0 to Count - 1. With three fields, item(3) or item(-1) raises a
			// range error.
			if (iIndex < 0 ||
				iIndex >= m_oNodes.Count())
			{
				return ThrowError(cx, JSErrorEnum.RangeError);
			}

			Forms.XFA.IPDFXFAFormField node = m_oNodes.ToList()[iIndex];
			JSNode jsNode = new JSNode(m_iContext, m_oJSXFA, node, node.FieldName);
			rval = jsNode.JSNewObject(m_iContext);

			return true;
		}
		#endregion

		#region Property building
		protected override bool BuildProperties()
		{
			BuildProperty(this.GetLength, null,
							"length",
							smjs::Mirilix.JavaScript.JavaScriptEngine.JSPROP_READONLY | smjs::Mirilix.JavaScript.JavaScriptEngine.JSPROP_ENUMERATE);

			BuildPropertiesFinalizer();

			return true;
		}

		public bool GetLength(IntPtr cx, IntPtr obj,
									IntPtr id, ref IntPtr vp)
		{
			int nLength = m_oNodes.Count();
			JavaScriptEngine.SetIntRVal(cx, nLength, ref vp);
			return true;
		}
		#endregion
	}
}
