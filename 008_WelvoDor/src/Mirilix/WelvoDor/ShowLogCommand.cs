/*
 * Opens the plugin log when the show-log button is pressed. Execute runs the shared one-time
 * Initialize and then ShowLog, and it fails with a message on an initialization error or an
 * exception. ShowLog calls the static PushbuttonPub.ShowLog and returns false only after logging
 * an exception that was thrown.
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
    public class ShowLogCommand : RevitExternalCommand, IExternalCommand
    {
        #region IExternalCommand implementation
        public ShowLogCommand() : base() { }


        public Result Execute( ExternalCommandData commandData, ref string message,
                              Autodesk.Revit.DB.ElementSet elements )
        {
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
                message = "Unknown exception while initializing component.";
                return Result.Failed;
            }

            try
            {
                if ( !ShowLog() )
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
        private bool ShowLog()
        {
            bool ret = true;
            try
            {
                // This static call uses neither the instance nor the window handle that Initialize
                // stored, but Initialize still runs first and can fail the command.
                PushbuttonPub.ShowLog();
            }
            catch ( Exception ex )
            {
                PushbuttonPub.log.Err( "ShowLogCommand.ShowLog", null, ex );
                ret = false;
            }

            return ret;
        }
        #endregion
    }
    #endregion
}
