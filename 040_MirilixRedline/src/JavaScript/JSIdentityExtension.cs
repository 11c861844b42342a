/*
 * Exposes a read-write name property on a JavaScript identity object, backed by the application's
 * stored user name. BuildProperties registers the getter and setter as an enumerable property, and
 * BuildMethods adds nothing.
 */
using System;

using DradeZa.JavaScript;

namespace Mirilix.Redline.JavaScript
{
	public class JSIdentityExtension : IJSExtender
	{
		#region Fields
		Redline m_oRedline;
		JSIdentity m_oJS;
		#endregion

		#region Constructors
		public JSIdentityExtension(Redline pRedline, JSIdentity pJSIdentity)
		{
			m_oJS = pJSIdentity;
			m_oRedline = pRedline;
		}
		#endregion

		#region IJSExtender Members
		public void BuildMethods()
		{ }

		public void BuildProperties()
		{
			m_oJS.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetName),
				new JavaScriptEngine.JS_PropertyDelegate(SetName), "name", JavaScriptPropFlags.Enumerate);
		}
		#endregion

		#region GetSet Methods

		/// <summary>
		/// Get JS property:
		/// Identity.name
		/// </summary>
		public bool GetName(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			// Each read creates a fresh engine string copied from the current preference value.
			IntPtr jsString = JavaScriptEngine.JS_NewStringCopyZ(cx, PreferenceKeg.UserName);
			vp = JavaScriptEngine.STRING_TO_JSVAL(jsString);
			return true;
		}


		/// <summary>
		/// Set JS property:
		/// Identity.name
		/// </summary>
		public bool SetName(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			// Non-string values are rejected with a wrong-type error, and the stored name is left
			// unchanged.
			if (!JavaScriptEngine.JSVAL_IS_STRING(vp))
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.WrongType);
			}

			IntPtr jsString = JavaScriptEngine.JS_ValueToString(cx, vp);
			string sName = JavaScriptEngine.JS_GetStringBytes(jsString);
			PreferenceKeg.UserName = sName;

			return true;
		}
		#endregion
	}
}
