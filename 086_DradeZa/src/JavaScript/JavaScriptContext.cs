/*
 * Ties a JavaScript context to a document so that each error raised through OnError is printed as
 * a line on the worker's console provider, skipped when either is absent.
 */
using DradeZa.Dependencies;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using Microsoft.ClearScript;
using Microsoft.ClearScript.V8;
using SysDebug = System.Diagnostics.Debug;

namespace DradeZa.JavaScript
{
    public class JavaScriptContext : AJavaScriptContext
    {
        public JavaScriptContext(Document pDoc)
            : base(pDoc) 
        { 
            OnError += Error;
        }

        private void Error(string pstr)
        {
            PDFFactory.Worker?.GetJSConsoleProvider()?.PrintLine(pstr);
        }
    }
}
