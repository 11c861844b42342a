/*
 * Revit external command that opens the batch conversion dialog. Execute sets up the shared
 * publishing link, maps a failed setup code to Revit's message, and then calls BatchPDF. BatchPDF
 * passes the stored main window handle to the library's Batch.Show and returns its result. A false
 * result or any exception makes the command return Result.Failed.
 */
using System;
using System.Windows.Forms;

using Autodesk.Revit;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using SelviDex;

namespace Mirilix.WelvoDor
{
    /// <summary>
    /// Show the batch conversion dialog.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class BatchPDFCommand : RevitExternalCommand, IExternalCommand
    {
        #region IExternalCommand Members

        /// <summary>
        /// The main entry point for the application into Revit.
        /// This is analogous to Main(…) in standalone applications.
        /// </summary>
        public Result Execute(ExternalCommandData commandData,
            ref string message, ElementSet elements)
        {
            try
            {
                // A non-success code stops the command before any dialog is shown, and its text
                // becomes Revit's error message.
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
                // A false from Batch.Show also fails the command here, but with the message left
                // empty.
                bool result = BatchPDF();
                if (!result)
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

        /// <summary>
        /// Show the Batch Convert dialog.
        /// </summary>
        private bool BatchPDF()
        {
            bool result = true;

            try
            {
                IntPtr hWnd = m_oPushbuttonPub.Plugin.Hwnd;
                // Unlike the about command, the outcome comes from the dialog call itself and not
                // only from whether it threw.
                result = m_oPushbuttonPub.Batch.Show(hWnd);
            }
            catch (Exception ex)
            {
                // Exceptions are logged under this method's name and reduced to false instead of
                // being rethrown.
                PushbuttonPub.log.Err("BatchPDFCommand.BatchPDF", null, ex);
                result = false;
            }

            return result;
        }
        #endregion
    }
}
