/*
 * Opens the full settings dialog from the ribbon. While Initialize runs, RevitAddin.DismissDialog
 * is attached to Revit's DialogBoxShowing event so that task dialogs with an empty id get an
 * automatic answer, and a finally block detaches it. ChangeSettings then shows all settings tabs
 * parented to the Revit main window.
 */
#region Usings
using System;
using Mirilix.Plugin.Localization;
using SelviDex;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.Attributes;
using Application = Autodesk.Revit.ApplicationServices.Application;

#endregion

namespace Mirilix.WelvoDor
{
    #region Command connectors
    [Transaction( TransactionMode.Manual )]
    [Regeneration( RegenerationOption.Manual )]
    public class ChangeSettingsCommand : RevitExternalCommand, IExternalCommand
    {
        #region IExternalCommand Implementation

        public Result Execute( ExternalCommandData commandData, ref string message,
                               Autodesk.Revit.DB.ElementSet elements )
        {
            // The handler covers only the Initialize step, because the first finally block removes
            // it whether Initialize succeeds, fails or throws.
            commandData.Application.DialogBoxShowing += new EventHandler<DialogBoxShowingEventArgs>(RevitAddin.DismissDialog);

            try
            {
                pbResult result = Initialize( commandData );
                if ( result != pbResult.pbSuccess )
                {
                    message = GetErrorMessageString( result );
                    return Result.Failed;
                }
            }
            catch
            {
                message = "Unknown exception while initializing *ChangeSettings* component.";
                return Result.Failed;
            }
            finally
            { 
                // This runs on every exit from the try block, including both early returns.
                commandData.Application.DialogBoxShowing -= new EventHandler<DialogBoxShowingEventArgs>(RevitAddin.DismissDialog);
            }

            try
            {
                if (!ChangeSettings())
                {
                    return Result.Failed;
                }


            }
            catch
            {
                message = "Unknown exception while executing *ChangeSettings* command.";
                return Result.Failed;
            }
            finally
            { 
                commandData.Application.DialogBoxShowing -= new EventHandler<DialogBoxShowingEventArgs>(RevitAddin.DismissDialog);
            }
            return Result.Succeeded;
        }
        #endregion

        #region Others

        /// <summary>
        /// Returns false if showing the settings fails. Exceptions are logged and fail the command.
        /// </summary>
        private bool ChangeSettings()
        {

            bool ret = true;
            try
            {

                //Get the Revit main window handle. This will set the parent window for dialog.
                IntPtr hwnd = m_oPushbuttonPub.Plugin.Hwnd;

                // ShowAllTabs has no return value, so this method returns false only when an
                // exception is thrown and logged.
                m_oPushbuttonPub.GUI.ShowAllTabs(hwnd);
                ret = true;

            }
            catch( Exception ex )
            {
                PushbuttonPub.log.Err( "ChangeSettingsCommand.ChangeSettings", null, ex );
                ret = false;
            }

            return ret;


        }

        #endregion

    }

    #endregion

}
