/*
 * Specializes the base script context by passing constructor arguments straight through and
 * supplying an error reporter that forwards to a shared static handler.
 */
using Mirilix.JavaScript;
using System;
using Mirilix.JavaScript.Interfaces;

namespace DradeZa.JavaScript
{
    public class JavaScriptContext : AJavaScriptContext
    {
        public JavaScriptContext(JavaScriptEngine pEngine, ILibraryLoader pLibraryLoader, Document pDoc, int pTimeOut = -1) : base(pEngine, pLibraryLoader, pDoc, pTimeOut)
        { }

        protected override JavaScriptEngine.JSErrorReporter CreateErrorHandler()
        {
            return ErrorHandler;
        }

        /// <summary>
        /// Static, so the returned delegate holds no reference to any context instance; all three
        /// arguments pass through unchanged.
        /// </summary>
        private static void ErrorHandler(IntPtr cx, string pMessage, IntPtr pReport)
        {
            AJavaScriptContext.ExecuteErrorHandler(cx, pMessage, pReport);
        }
    }
}
