/*
 * Forwards script console calls to the console provider fetched from PDFFactory.Worker on every
 * call. Script values are turned into printable text first, and a base provider with empty virtual
 * methods lets hosts override only what they need.
 */
namespace DradeZa.JavaScript
{
	using Mirilix.JavaScript;
	using DradeZa.Dependencies;
	using Microsoft.ClearScript;

	public class JSConsole
	{
		public void show()
		{
			PDFFactory.Worker.GetJSConsoleProvider().Show();
		}

		public void hide()
		{
			PDFFactory.Worker.GetJSConsoleProvider().Hide();
		}

		public void clear()
		{
			PDFFactory.Worker.GetJSConsoleProvider().Clear();
		}

		public void println(ScriptObject so)
		{
			var engine = so.Engine;

			// Built on each call: Error values print their stack, other values print as JSON, and
			// the value itself is returned when stringify throws, for example on a cyclic object.
			var jsonStringify = engine.Evaluate(@"(function(s) {
if (s instanceof Error)
    return s.stack;

try {return JSON.stringify(s); } 
catch(err) { return s; } })") as ScriptObject;

			var obj = JavaScriptEngine.UnwrapExceptionStatic(so);
			// When the helper returns a non-string, such as undefined, the cast yields null and
			// nothing is printed.
			var str = jsonStringify.InvokeAsFunction(obj) as string;

			if (str != null && !string.IsNullOrEmpty(str))
			{
				PDFFactory.Worker.GetJSConsoleProvider().PrintLine(str);
			}
		}

		public void println(string text)
		{
			PDFFactory.Worker.GetJSConsoleProvider().PrintLine(text);
		}

		public void println(object o)
		{
			this.println(o.ToString());
		}
	}

	public class JSConsoleProviderBase : IJSConsoleProvider
	{
		public virtual void Show() { }

		public virtual void Hide() { }

		public virtual void Clear() { }

		public virtual void PrintLine(string pText) { }
	}
}
