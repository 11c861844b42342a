/*
 * Shows the about dialog when Revit runs this ribbon command. Execute first calls the inherited
 * Initialize, which creates the shared PushbuttonPub only once per session, and then calls
 * ShowAboutWindow. A failure in either step returns Failed to Revit, but a message is set only for
 * initialization errors or exceptions. ShowAboutWindow passes the stored Revit main window handle
 * so the dialog has Revit as its parent, and it logs and absorbs its own exceptions.
 */
using System;
using Mirilix.Plugin.Localization;
using SelviDex;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
using Application = Autodesk.Revit.ApplicationServices.Application;

namespace Mirilix.WelvoDor
{
    #region Command connectors
    [Transaction( TransactionMode.Manual )]
    [Regeneration( RegenerationOption.Manual )]
    public class AboutCommand : RevitExternalCommand, IExternalCommand
    {
        #region IExternalCommand implementation
        public AboutCommand() : base() { }


        public Result Execute( ExternalCommandData commandData, ref string message,
              Autodesk.Revit.DB.ElementSet elements )
        {
            try
            {
                // A non-success code is turned into fixed text by GetErrorMessageString, and any
                // code it does not list gives "Undefined error.".
                pbResult result = Initialize( commandData );
                if ( result != pbResult.pbSuccess )
                {
                    message = GetErrorMessageString( result );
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
                // A false return leaves message unset, because ShowAboutWindow has already logged
                // the exception that caused it.
                if ( !ShowAboutWindow() )
                {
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
        #endregion

        #region Others
        private bool ShowAboutWindow()
        {
            bool ret = true;
            try
            {

                //Get the Revit main window handle. This will set the parent window for dialog.
                IntPtr hwnd = m_oPushbuttonPub.Plugin.Hwnd;

                m_oPushbuttonPub.GUI.ShowAbout( hwnd );
            }
            catch ( Exception ex )
            {
                PushbuttonPub.log.Err( "AboutCommand.ShowAboutWindow", null, ex );
                ret = false;
            }

            return ret;
        }
        #endregion
    }
    #endregion
}
