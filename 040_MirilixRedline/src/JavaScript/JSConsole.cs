/*
 * Exposes a script object named console whose show, clear, hide and println methods act on the
 * JavaScript console dock tab. The constructor looks up that tab once. BuildMethods registers each
 * handler with its argument count, and the handlers forward to the tab.
 */
using System;

using Mirilix.Redline.DockTabs;
using DradeZa.JavaScript;

namespace Mirilix.Redline.JavaScript
{
	public class JSConsole : JSObject
	{
		private Redline redline;

		private DockTabJavaScriptConsole consoleTab;

		public JSConsole(Redline pRedline)
		{
			redline = pRedline;
			// The tab is found once here and reused by every method call.
			consoleTab = redline.DockContainer.FindDockTab(typeof(DockTabJavaScriptConsole)) as DockTabJavaScriptConsole;
		}

		protected override String ClassName
		{
			get { return "console"; }
		}

		protected override Boolean BuildMethods()
		{
			BuildMethod(Show, "show", 0);
			BuildMethod(Clear, "clear", 0);
			BuildMethod(Hide, "hide", 0);
			BuildMethod(Println, "println", 1);

			// The finalizer call comes after all methods are registered.
			BuildMethodsFinalizer();
			return true;
		}

		public Boolean Show(IntPtr cx, IntPtr obj, UInt32 argc, Int32[] argv, ref Int32 rval)
		{
			consoleTab.ShowConsole();
			// Returning true tells the script engine the call succeeded.
			return true;
		}

		public Boolean Hide(IntPtr cx, IntPtr obj, UInt32 argc, Int32[] argv, ref Int32 rval)
		{
			consoleTab.HideConsole();
			return true;
		}

		public Boolean Clear(IntPtr cx, IntPtr obj, UInt32 argc, Int32[] argv, ref Int32 rval)
		{
			consoleTab.Clear();
			return true;
		}

		public Boolean Println(IntPtr cx, IntPtr obj, UInt32 argc, Int32[] argv, ref Int32 rval)
		{
			// Converts the first argument to a string with the script engine before printing
			// it; called off the UI thread, the line is printed on the UI thread.
			IntPtr text = JavaScriptEngine.JS_ValueToString(cx, argv[0]);
			String luaText = JavaScriptEngine.JS_GetStringBytes(text);
			if (!consoleTab.InvokeRequired)
			{
				consoleTab.PrintLine(luaText);
			}
			else
			{
				// BeginInvoke queues the print and returns at once, so the script goes on before
				// the line appears.
				consoleTab.BeginInvoke(new Action<String>(delegate(String s) { consoleTab.PrintLine(s); }), luaText);
			}
			// The script receives true as the value of println.
			rval = JavaScriptEngine.BOOLEAN_TO_JSVAL(true);

			return true;
		}
	}
}
