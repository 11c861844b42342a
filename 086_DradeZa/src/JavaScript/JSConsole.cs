using Mirilix.Core.Utilities.Extensions;
using Mirilix.JavaScript;
using DradeZa.Dependencies;
using Microsoft.ClearScript;

namespace DradeZa.JavaScript
{
    /// <summary>
    /// Script console object. Every call goes to the console provider registered with the PDF
    /// worker.
    /// </summary>
    public class JSConsole
	{
		/// <summary>
		/// Show the JavaScript console to the user.
		/// </summary>
		public void show()
		{
			PDFFactory.Worker.GetJSConsoleProvider().Show();
		}
		
		/// <summary>
		/// Hide the JavaScript console.
		/// </summary>
		public void hide()
		{
			PDFFactory.Worker.GetJSConsoleProvider().Hide();
		}
		
		/// <summary>
		/// Clear the JavaScript console.
		/// </summary>
		public void clear()
		{
		    PDFFactory.Worker.GetJSConsoleProvider().Clear();
		}
		
		/// <summary>
		/// Add an Error exception to the JavaScript console.
		/// </summary>
		/// <param name="so">An error object, within which is a stack from which the error can be deduced.</param>
		public void println(ScriptObject so)
		{
            // The function must be evaluated in the same engine as the argument. Error objects
            // print their stack. Anything JSON.stringify rejects, such as a cyclic object, is
            // passed back unchanged.
            string stringify =
                "(function(s) {\r\n"
                + "if (s instanceof Error)\r\n"
                + "    return s.stack;\r\n"
                + "\r\n"
                + "try {" + "return JSON.stringify(s); } \r\n" + "catch(err) { return s; } "
                + "})";

            ScriptObject stringifyFunction = so.Engine.Evaluate(stringify) as ScriptObject;
            object unwrappedException = JavaScriptEngine.UnwrapExceptionStatic(so);

            string result = stringifyFunction.InvokeAsFunction(unwrappedException) as string;

            // Results that are not strings, or are empty, print nothing.
            if (result != null && !string.IsNullOrEmpty(result))
                PDFFactory.Worker.GetJSConsoleProvider().PrintLine(result);
		}
		
		/// <summary>
		/// Print a string to the JavaScript console.
		/// </summary>
		/// <param name="text">The text to print.</param>
		public void println(string text)
		{
			PDFFactory.Worker.GetJSConsoleProvider().PrintLine(text);
		}
		
		/// <summary>
		/// Print a generic object to the console using ToPreciseString()
		/// </summary>
		/// <param name="o">The object to print.</param>
		public void println(object o)
		{
            // Values that reach neither string nor ScriptObject overload are formatted with
            // ToPreciseString.
            string result = o.ToPreciseString();
			PDFFactory.Worker.GetJSConsoleProvider().PrintLine(result);
		}
	}
};
