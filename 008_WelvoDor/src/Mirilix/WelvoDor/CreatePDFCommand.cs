/*
 * Runs the plugin's PDF conversion when the ribbon button is pressed. Execute attaches
 * RevitAddin.DismissDialog to DialogBoxShowing, runs the shared one-time Initialize, removes the
 * handler in a finally block, and then calls ConvertToPDF. ConvertToPDF hands the stored Revit
 * main window handle to the plugin's ConvertToPDF and passes its boolean back. Exceptions are
 * logged and treated as false.
 */
using System;
using System.Windows.Forms;
using Mirilix.Plugin.Localization;
using SelviDex;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
using Mirilix.WelvoDor.U3D;

using Mirilix.Core.Analytics;
using Application = Autodesk.Revit.ApplicationServices.Application;

namespace Mirilix.WelvoDor
{
    #region Command connectors

    [Transaction( TransactionMode.Manual )]
    [Regeneration( RegenerationOption.Manual )]
    public class CreatePDFCommand : RevitExternalCommand, IExternalCommand
    {
        #region IExternalCommand implementation
        public CreatePDFCommand() : base() {}

        public Result Execute( ExternalCommandData commandData, ref string message,
                              Autodesk.Revit.DB.ElementSet elements )
        {
            // The handler is in place only while Initialize runs, so dialogs shown later during
            // conversion are not answered by DismissDialog.
            commandData.Application.DialogBoxShowing += new EventHandler<Autodesk.Revit.UI.Events.DialogBoxShowingEventArgs>(RevitAddin.DismissDialog);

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
            finally
            { 
                commandData.Application.DialogBoxShowing -= new EventHandler<Autodesk.Revit.UI.Events.DialogBoxShowingEventArgs>(RevitAddin.DismissDialog);
            }

            try
            {
                // A false from the plugin fails the command without a message, since no exception
                // was raised.
                if (!ConvertToPDF())
                {
                    return Result.Failed;
                }
            }
            catch
            {
                message = "Unknown exception while executing command.";
                return Result.Failed;
            }
            finally
            { 
                commandData.Application.DialogBoxShowing -= new EventHandler<Autodesk.Revit.UI.Events.DialogBoxShowingEventArgs>(RevitAddin.DismissDialog);
            }


            return Result.Succeeded;
        }
        #endregion

        #region Others
        private bool ConvertToPDF()
        {

            bool ret = true;
            try
            {

                //Get the Revit main window handle. This will set the parent window for dialog.
                IntPtr hwnd = m_oPushbuttonPub.Plugin.Hwnd;

                // The window handle was read from the process in the first Initialize and is
                // reused on every later run.
                ret = m_oPushbuttonPub.Plugin.ConvertToPDF( hwnd );
            }
            catch ( Exception ex )
            {
                PushbuttonPub.log.Err( "CreatePDFCommand.ConvertToPDF", null, ex );
                ret = false;
            }



            return ret;
        }
        #endregion
    }
    #endregion
}
