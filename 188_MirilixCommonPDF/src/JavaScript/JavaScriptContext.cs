/*
 * Supplies the engine's error-reporter callback for a document's JavaScript context:
 * CreateErrorHandler wraps the static ErrorHandler, which passes the context pointer, message and
 * report pointer straight to the inherited ExecuteErrorHandler.
 */
using System;

using Mirilix.JavaScript;
using Mirilix.JavaScript.Interfaces;
using DradeZa;
using DradeZa.JavaScript;

namespace Mirilix.Common.PDF.JavaScript
{
	public class JavaScriptContext : AJavaScriptContext
	{
		public JavaScriptContext(JavaScriptEngine pEngine, ILibraryLoader pLibraryLoader, Document pDoc)
			: base(pEngine, pLibraryLoader, pDoc)
		{
		}

		protected override JavaScriptEngine.JSErrorReporter CreateErrorHandler()
		{
			return new JavaScriptEngine.JSErrorReporter(ErrorHandler);
		}

		private static void ErrorHandler(IntPtr cx, String pMessage, IntPtr pReport)
		{
			ExecuteErrorHandler(cx, pMessage, pReport);
		}
		
	}
}
