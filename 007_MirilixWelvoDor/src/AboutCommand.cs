/*
 * Revit external command that shows the component's about dialog. Execute first sets up the shared
 * publishing link through the base class and turns a non-success code into Revit's message text.
 * It then calls ShowAboutWindow, which passes the main window handle stored during setup to the
 * publishing library's GUI. Setup and the command itself each have their own catch block, so the
 * message says which phase threw, and every failure returns Result.Failed.
 */
using System;

using Autodesk.Revit;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using SelviDex;

namespace Mirilix.WelvoDor
{
    /// <summary>
    /// Show the about dialog for this component.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class AboutCommand : RevitExternalCommand, IExternalCommand
    {
        #region IExternalCommand Members

        /// <summary>
        /// The main entry point for the application into Revit.
        /// This is analogous to Main(…) in standalone applications.
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message,
            ElementSet elements)
        {
            try
            {
                // Initialize returns success at once when IsInitialized reports true, so later
                // clicks reuse the existing publishing object.
                pbResult initResult = this.Initialize(commandData);
                if (initResult != pbResult.pbSuccess)
                {
                    message = GetErrorMessageString(initResult);
                    return Result.Failed;
                }
            }
            catch
            {
                message = "Unknown exception while initializing component.";
                return Result.Failed;
            }

            try
            {
                bool result = ShowAboutWindow();
                if (!result)
                {
                    // The message is left empty on this path because ShowAboutWindow has already
                    // logged the exception.
                    return Result.Failed;
                }
            }
            catch
            {
                message = "Unknown exception while executing command.";
                return Result.Failed;
            }

            return Result.Succeeded;
        }

        /// <summary>
        /// Show the about window.
        /// </summary>
        private bool ShowAboutWindow()
        {
            bool result = true;

            try
            {
                // The handle was stored in Initialize from the current process's main window.
                IntPtr hWnd = m_oPushbuttonPub.Plugin.Hwnd;
                m_oPushbuttonPub.GUI.ShowAbout(hWnd);
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err("AboutCommand.ShowAboutWindow", null, ex);
                result = false;
            }

            return result;
        }
        #endregion
    }
}
