/*
 * Supplies host operations behind a JavaScript app object: alerts, beeps, dialogs, commands, mail,
 * opening documents, popup menus, view navigation, URL launching and named path lookup, along with
 * platform, printer and version details.
 */
using System;

namespace DradeZa.JavaScript
{
	/// <summary>
	/// This interface adds dependencies for interop with the operating system not just from app.*
	/// but also exec blind commands, etc.
	/// </summary>
	public interface IJSAppProvider
	{
		bool DrawFocusRect { get; set; }

		string Platform { get; }

		string[] PrinterNames { get; }

		string VersionNumber { get; }

		string DefaultDialogTitle { get; }

		/// <summary>
		/// Returns an int rather than a bool, so the result can carry more than two outcomes.
		/// </summary>
		int PresentAlert(AlertData pData);

		void Beep(int pType);

		/// <summary>
		/// Follows a native callback shape: context and object pointers, an argument count and
		/// array, and the result written back through rval.
		/// </summary>
		bool ExecDialog(JSApp pApp, IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval);

		bool ExecuteCommand(AJavaScriptContext pContext, IntPtr cx, string pCommand);

		bool Mail(bool pUI, string pTo, string pCc, string pBcc, string pSubject, string pMsg);

		bool Open(AJavaScriptContext pContext, IntPtr cx, PDF.Document pRelativeDoc, string pPath, bool pHidden, string pDestination, ref IntPtr rval);

		bool PopUpMenu(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval);

		bool PopupMenuEx(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval);

		string PresentResponse(DradeZa.JavaScript.ResponseData pResponse);

		void PreviousView();
		void NextView();

		bool LaunchURL(AJavaScriptContext pContext, IntPtr cx, string pURL);

		/// <summary>
		/// Uses the Try pattern: the bool tells whether a path was found and pPath carries it.
		/// </summary>
		bool TryGetPath(string pCategory, string pFolder, out string pPath);
	}
}
