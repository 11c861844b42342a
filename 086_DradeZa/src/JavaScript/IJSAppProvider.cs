/*
 * Declares the host services scripts call: alerts, beeps, dialogs, popup menus, response prompts,
 * mail, opening documents, launching URLs, view history, command execution and path lookup. It
 * also provides read-only host facts such as platform, printer names and version.
 */
using System;
using System.Collections.Generic;
using Microsoft.ClearScript;

namespace DradeZa.JavaScript
{
    /// <summary>
    /// Provides the host application services used by scripts.
    /// </summary>
    public interface IJSAppProvider
    {
        bool DrawFocusRect { get; set; }
        string Platform { get; }
        string[] PrinterNames { get; }
        string VersionNumber { get; }
        string DefaultDialogTitle { get; }

        int PresentAlert(AlertData pData);
        void Beep(int pType);
        /// <summary>
        /// The inherited dialog and parent document default to null, so callers may pass just the
        /// app and monitor object.
        /// </summary>
        string ExecDialog(JSApp pApp, ScriptObject monitor, ScriptObject inheritDialog = null, ScriptObject parentDoc = null);
        bool ExecuteCommand(AJavaScriptContext pContext, string pCommand);
        bool Mail(bool pUI, string pTo, string pCc, string pBcc, string pSubject, string pMsg);
        JSDoc Open(AJavaScriptContext pContext, Document pRelativeDoc, string pPath, bool pHidden, string pDestination);
        string PopUpMenu(object[] args);
        string PopupMenuEx(object[] args);
        string PresentResponse(ResponseData pResponse);
        void PreviousView();
        void NextView();
        void LaunchURL(AJavaScriptContext pContext, string pURL);
        /// <summary>
        /// Returns whether a path was found, with the path in pPath.
        /// </summary>
        bool TryGetPath(string pCategory, string pFolder, out string pPath);

        /// <summary>
        /// Keyed by Type, so at most one extender exists per type.
        /// </summary>
        Dictionary<Type, Mirilix.JavaScript.IJSExtender> JSExtenders { get; }
    }
}
