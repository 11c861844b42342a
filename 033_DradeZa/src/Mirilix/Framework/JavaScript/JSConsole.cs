/*
 * Exposes a script object named "console" whose native methods forward to a docked JavaScript
 * console panel. The constructor looks up that panel once and caches it. BuildMethods registers
 * show, clear, hide and println with their argument counts before finalizing. Each method uses the
 * cached panel only when it is not null.
 */
using System;
using Mirilix.Framework.Tabs;
using Mirilix.JavaScript;

namespace Mirilix.Framework.JavaScript
{
    /// <summary>
    /// Script-facing "console" object; every method returns true, so a missing panel never
    /// raises a script error.
    /// </summary>
    public class JSConsole : JSObject
    {
        protected override string ClassName
        {
            get { return "console"; }
        }

        private DockTabJavaScriptConsole m_dtjsc;

        public JSConsole()
        {
            // The "as" cast leaves the field null when the tab is not a DockTabJavaScriptConsole,
            // and every method then skips the panel.
            m_dtjsc = Redline.Core.DockTabs["JavaScript Console"] as DockTabJavaScriptConsole;
        }

        protected override bool BuildMethods()
        {
            BuildMethod(new JavaScriptEngine.JSNative(Show), "show", 0);
            BuildMethod(new JavaScriptEngine.JSNative(Clear), "clear", 0);
            BuildMethod(new JavaScriptEngine.JSNative(Hide), "hide", 0);
            // Println reads only argv[0], so any extra arguments are ignored.
            BuildMethod(new JavaScriptEngine.JSNative(Println), "println", 1);
            BuildMethodsFinalizer();
            return true;
        }

        public bool Show(IntPtr cx, IntPtr obj, UInt32 argc, IntPtr[] argv, ref IntPtr rval)
        {
            if (m_dtjsc != null)
            {
                m_dtjsc.ShowConsole();
            }
            return true;
        }

        public bool Hide(IntPtr cx, IntPtr obj, UInt32 argc, IntPtr[] argv, ref IntPtr rval)
        {
            if (m_dtjsc != null)
            {
                m_dtjsc.HideConsole();
            }
            return true;
        }

        public bool Clear(IntPtr cx, IntPtr obj, UInt32 argc, IntPtr[] argv, ref IntPtr rval)
        {
            if (m_dtjsc != null)
            {
                m_dtjsc.Clear();
            }
            return true;
        }

        public bool Println(IntPtr cx, IntPtr obj, UInt32 argc, IntPtr[] argv, ref IntPtr rval)
        {
            // Set before the panel check, so scripts get true from println even with no panel,
            // while the other three methods leave rval untouched.
            rval = JavaScriptEngine.BOOLEAN_TO_JSVAL(true);

            if (m_dtjsc != null)
            {
                // The engine converts any value to text first, so println(5) prints "5".
                IntPtr arg0 = JavaScriptEngine.JS_ValueToString(cx, argv[0]);
                string text = JavaScriptEngine.JS_GetStringBytes(arg0);
                // Calls from other threads are printed on the panel's own thread.
                if (!m_dtjsc.InvokeRequired)
                {
                    m_dtjsc.PrintLine(text);
                }
                else
                {
                    // BeginInvoke only queues the call, so the script carries on before the line
                    // is printed.
                    m_dtjsc.BeginInvoke(new Action<string>(m_dtjsc.PrintLine), text);
                }
            }
            return true;
        }
    }
}
