/*
 * Exposes a "console" scripting object whose show, hide, clear and println methods forward to the
 * console provider returned by PDFFactory.Worker at each call. The object keeps no state of its
 * own. println converts its first argument to a string before printing and returns true to the
 * script.
 */
using System;

using Mirilix.JavaScript;
using DradeZa.Dependencies;

namespace DradeZa.JavaScript
{
    public class JSConsole : JSObject
    {
        public JSConsole()
        {
        }

        #region JSObject overrides

        protected override string ClassName
        {
            get
            {
                return ("console");
            }
        }

        protected override bool BuildMethods()
        {
            BuildMethod(Show, "show", 0);
            BuildMethod(Clear, "clear", 0);
            BuildMethod(Hide, "hide", 0);
            BuildMethod(Println, "println", 1);

            BuildMethodsFinalizer();
            return (true);
        }

        #endregion

        #region JSMethods

        public bool Show(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            PDFFactory.Worker.GetJSConsoleProvider().Show();
            return (true);
        }

        public bool Hide(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            PDFFactory.Worker.GetJSConsoleProvider().Hide();
            return (true);
        }

        public bool Clear(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            PDFFactory.Worker.GetJSConsoleProvider().Clear();
            return (true);
        }


        /// <summary>
        /// The argument goes through JS_ValueToString, so a number 42 prints as "42" and an object
        /// prints as its string conversion.
        /// </summary>
        public bool Println(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            IntPtr p = JavaScriptEngine.JS_ValueToString(cx, argv[0]);
            string text = JavaScriptEngine.JS_GetStringBytes(cx, p);
            PDFFactory.Worker.GetJSConsoleProvider().PrintLine(text);
            rval = JavaScriptEngine.BOOLEAN_TO_JSVAL(true);
            return (true);
        }

        #endregion
    }
}
