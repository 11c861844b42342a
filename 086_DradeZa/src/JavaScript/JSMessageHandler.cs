/*
 * Implements the script "messageHandler" object. onDisclose records a container URL and a document
 * URL when the document's JavaScript context reports disclosure. onMessage is rejected until such
 * a recording exists, and then returns the first readable element of an array argument.
 */
extern alias smjs;
using System;
using smjs::Mirilix.JavaScript;

namespace DradeZa.JavaScript
{
	public class JSMessageHandler : JSObject
	{
		private JSXFA m_oJSXFA;
		private string m_sContainerURL;
		private string m_sDocumentURL;

		#region Ctor
		public JSMessageHandler(JSXFA pJSXFA)
		{
			m_oJSXFA = pJSXFA;
			m_sContainerURL = null;
			m_sDocumentURL = null;
			return;
		}
		#endregion

		#region Abstract properties
		protected override string ClassName
		{
			get { return "messageHandler"; }
		}
		#endregion

		#region Method building
		protected override bool BuildMethods()
		{
			BuildMethod(this.OnDisclose,
						"onDisclose",
						2);
			BuildMethod(this.OnMessage,
						"onMessage",
						1);

			BuildMethodsFinalizer();

			return true;
		}

		/// <summary>
		/// Requires exactly two arguments. The disclosure flag is returned to script whether it is
		/// set or not; only when it is true are both arguments converted to strings and stored. A
		/// failed conversion returns false without raising a specific error; if only the second
		/// conversion fails, the container URL is already updated but the document URL is not.
		/// </summary>
		private bool OnDisclose(IntPtr cx, IntPtr obj,
									uint argc, IntPtr[] argv,
									ref IntPtr rval)
		{
			if (argc != 2)
			{
				return ThrowError(cx, JSErrorEnum.NumberOfArgsError);
			}

			bool bDisclosed = m_oJSXFA.Document.JavaScriptContext.Disclosed;
			JavaScriptEngine.SetBoolRVal(cx, bDisclosed, ref rval);

			if (bDisclosed)
			{
				IntPtr p1 = JavaScriptEngine.JS_ValueToString(cx, argv[0]);
				if (p1 == IntPtr.Zero)
				{
					return false;
				}
				m_sContainerURL = JavaScriptEngine.JS_GetStringBytes(cx, p1);
				IntPtr p2 = JavaScriptEngine.JS_ValueToString(cx, argv[1]);
				if (p2 == IntPtr.Zero)
				{
					return false;
				}
				m_sDocumentURL = JavaScriptEngine.JS_GetStringBytes(cx, p2);
			}

			return true;
		}

		private bool OnMessage(IntPtr cx, IntPtr obj,
									uint argc, IntPtr[] argv,
									ref IntPtr rval)
		{
			if (argc < 1 || argc > 2)
			{
				return ThrowError(cx, JSErrorEnum.NumberOfArgsError);
			}

			// An empty or null container URL means onDisclose has not yet stored one with
			// disclosure on, so the message is rejected.
			if (String.IsNullOrEmpty(m_sContainerURL))
			{
				return ThrowError(cx, JSErrorEnum.GeneralError);
			}

			var v = argv[0];
			if (!JavaScriptEngine.JSVAL_IS_OBJECT(v))
			{
				return ThrowError(cx, JSErrorEnum.GeneralError);
			}

			var ao = JavaScriptEngine.JSVAL_TO_OBJECT(v);
			// For an array, the first element that can be fetched becomes the return value:
			// onMessage(["a", "b"]) returns "a". An empty array returns true and leaves the return
			// value untouched. A non-array object raises a type error.
			if (JavaScriptEngine.JS_IsArrayObject(cx, ao))
			{
				uint length = 0;
				if (JavaScriptEngine.JS_GetArrayLength(cx, ao, ref length) && length >= 0)
				{
					for (int i = 0; i < length; ++i)
					{
						IntPtr pValue = IntPtr.Zero;
						if (JavaScriptEngine.JS_GetElement(cx, ao, i, ref pValue))
						{
							rval = pValue;
							IntPtr p = JavaScriptEngine.JS_ValueToString(cx, pValue);
							if (p == IntPtr.Zero)
							{
								return ThrowError(cx, JSErrorEnum.TypeError);
							}
							JavaScriptEngine.JS_GetStringBytes(cx, p);
							break;
						}
					}
				}
				return true;
			}
			return ThrowError(cx, JSErrorEnum.TypeError);
		}
		#endregion
	}
}
