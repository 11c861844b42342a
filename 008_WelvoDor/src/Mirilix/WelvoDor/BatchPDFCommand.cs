/*
 * Opens the batch PDF dialog from the ribbon. Execute runs the shared one-time Initialize and then
 * BatchPDF, and it maps a failed initialization, a false return or any exception to Result.Failed.
 * BatchPDF hands back the dialog's own result, so a false from Batch.Show also fails the command.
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
    public class BatchPDFCommand : RevitExternalCommand, IExternalCommand
    {
        #region IExternalCommand implementation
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

                // No message is set on this path, so Revit reports the failure without text.
                if ( !BatchPDF() )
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




        private bool BatchPDF()
        {


            bool ret = true;
            try
            {

                //Get the Revit main window handle. This will set the parent window for dialog.
                IntPtr hwnd = m_oPushbuttonPub.Plugin.Hwnd;

                // The return value of Batch.Show becomes the command result, while an exception is
                // logged under this method's name and also yields false.
                ret = m_oPushbuttonPub.Batch.Show( hwnd );

            }
            catch ( Exception ex )
            {
                PushbuttonPub.log.Err( "BatchPDFCommand.BatchPDF", null, ex );
                ret = false;
            }

            return ret;
        }

        #endregion

    }

    #endregion

}
