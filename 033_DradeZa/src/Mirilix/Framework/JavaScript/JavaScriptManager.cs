/*
 * Hooks into document JavaScript setup: the constructor subscribes to two Documents events, each
 * initialization defines a console and an app object on the given object, and extender
 * construction wraps JSDoc and JSIdentity objects.
 */
namespace Mirilix.Framework.JavaScript
{
	using Mirilix.Framework.User;
	using Mirilix.JavaScript;
	using DradeZa;

	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Provides registration of javascript object classes.
	/// </summary>
	public class JavaScriptManager
	{
		#region Fields

		/// <summary>
		/// Gains two entries per initialization event and is never cleared by this class.
		/// </summary>
		private List<JSObject> objects;

		#endregion

		#region Constructors

		public JavaScriptManager()
		{
			this.objects = new List<JSObject>();

			Documents.OnJavaScriptInit += new HandlerJavaScriptInit(this.OnJavaScriptInit);

			Documents.OnConstructJSExtender += new HandlerConstructJSExtender(this.OnConstructJSExtender);
		}
		#endregion

		#region Private Methods

		private void OnJavaScriptInit(JavaScriptContext pContext, IntPtr pObject)
		{
			// The native context handle is shared by both JSDefineObject calls.
			IntPtr cx = pContext.Context;

			JSConsole console = new JSConsole();

			console.JSDefineObject(cx, pObject, IntPtr.Zero);

			this.objects.Add(console);

			JSApp app = new JSApp(pContext);

			app.JSDefineObject(cx, pObject, IntPtr.Zero);

			this.objects.Add(app);
		}

		private IJSExtender OnConstructJSExtender(JSObject pObject)
		{
			if (pObject is JSDoc)
			{
				return new JSDocExtension(pObject as JSDoc);
			}
			else if (pObject is JSIdentity)
			{
				return new JSIdentityExtension(pObject as JSIdentity);
			}

			// Any other object type gets no extender.
			return null;
		}

		#endregion
	}
}
