/*
 * Supplies the script "hostContainer" object. Its messageHandler property lazily creates a single
 * JSMessageHandler, and postMessage forwards a message to that handler's onMessage. messageHandler
 * must be read before postMessage is called, because the handler does not exist until then and
 * postMessage raises a reference error without it.
 */
extern alias smjs;
using System;
using smjs::Mirilix.JavaScript;

namespace DradeZa.JavaScript
{
	public class JSHostContainer : JSObject
	{
		private JSXFA m_oJSXFA;
		private JSMessageHandler m_oMessageHandler;

		#region Ctor
		public JSHostContainer(JSXFA pJSXFA)
		{
			m_oJSXFA = pJSXFA;
			m_oMessageHandler = null;
			return;
		}
		#endregion

		#region Abstract properties
		protected override string ClassName
		{
			get { return "hostContainer"; }
		}
		#endregion

		#region Property building
		protected override bool BuildProperties()
		{
			BuildProperty(this.GetMessageHandler, null,
							"messageHandler",
							smjs::Mirilix.JavaScript.JavaScriptEngine.JSPROP_READONLY | smjs::Mirilix.JavaScript.JavaScriptEngine.JSPROP_ENUMERATE);

			BuildPropertiesFinalizer();

			return true;
		}

		/// <summary>
		/// The first read builds the handler and defines it on obj. Later reads return the cached
		/// pointer, so scripts always get the same object.
		/// </summary>
		private bool GetMessageHandler(IntPtr cx, IntPtr obj,
									IntPtr id, ref IntPtr vp)
		{
			if (m_oMessageHandler == null)
			{
				m_oMessageHandler = new JSMessageHandler(m_oJSXFA);
				vp = m_oMessageHandler.JSDefineObject(cx, obj);
				return true;
			}
			vp = m_oMessageHandler.Pointer;
			return true;
		}
		#endregion

		#region Method building
		protected override bool BuildMethods()
		{
			BuildMethod(this.PostMessage,
						"postMessage",
						1);

			BuildMethodsFinalizer();

			return true;
		}

		/// <summary>
		/// Accepts one or two arguments but passes only the first to the handler's onMessage.
		/// </summary>
		private bool PostMessage(IntPtr cx, IntPtr obj,
									uint argc, IntPtr[] argv,
									ref IntPtr rval)
		{
			if (argc < 1 || argc > 2)
			{
				return ThrowError(cx, JSErrorEnum.NumberOfArgsError);
			}

			if (m_oMessageHandler == null)
			{
				return ThrowError(cx, JSErrorEnum.ReferenceError);
			}

			IntPtr goMessageHandler = m_oMessageHandler.Pointer;
			return JavaScriptEngine.JS_CallFunctionName(cx, goMessageHandler, "onMessage", 1, argv[0], rval);
		}
		#endregion
	}
}
