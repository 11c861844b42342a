/*
 * Runs the Revit command that converts to PDF through the plugin's ConvertToPDF call. Execute
 * attaches RevitAddin.DismissDialog to DialogBoxShowing, calls Initialize, and fails with a
 * message if Initialize returns a non-OK code or throws. The handler is removed in the first
 * finally block, so the conversion phase runs without it attached. ConvertToPDF then reports
 * success or failure, and any exception it hits is logged and becomes false.
 */
namespace Mirilix.WelvoDor
{
    using System;

    using Autodesk.Revit;
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;
    using Autodesk.Revit.UI.Selection;

    using SelviDex;

    [Transaction(TransactionMode.Automatic)]
    [Autodesk.Revit.Attributes.Regeneration(Autodesk.Revit.Attributes.RegenerationOption.Automatic)]
    public class CreatePDFCommand : RevitExternalCommand, IExternalCommand
    {
        public CreatePDFCommand() { }

        #region IExternalCommand Members

        public Autodesk.Revit.UI.Result Execute(Autodesk.Revit.UI.ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            // Attached before Initialize so that task dialogs raised while the component starts
            // are answered by DismissDialog.
            commandData.Application.DialogBoxShowing += new EventHandler<Autodesk.Revit.UI.Events.DialogBoxShowingEventArgs>(RevitAddin.DismissDialog);

            try
            {
                pbResult result = Initialize(commandData);
                if (result != pbResult.pb_Result_OK)
                {
                    message = GetErrorMessageString(result);

                    return Autodesk.Revit.UI.Result.Failed;
                }
            }
            catch
            {
                message = "Unknown exception while initializing component.";

                return Autodesk.Revit.UI.Result.Failed;
            }
            finally
            {
                // This finally runs on every exit from the first phase, including the early
                // returns, so the handler never stays attached after an initialization failure.
                commandData.Application.DialogBoxShowing -= new EventHandler<Autodesk.Revit.UI.Events.DialogBoxShowingEventArgs>(RevitAddin.DismissDialog);
            }


            try
            {
                // A false result fails the command and leaves message as Revit passed it in; the
                // cause is in the log.
                bool bOk = ConvertToPDF();
                if (!bOk)
                {
                    return Autodesk.Revit.UI.Result.Failed;
                }
            }
            catch
            {
                message = "Unknown exception while executing command.";

                return Autodesk.Revit.UI.Result.Failed;
            }
            finally
            {
                commandData.Application.DialogBoxShowing -= new EventHandler<Autodesk.Revit.UI.Events.DialogBoxShowingEventArgs>(RevitAddin.DismissDialog);
            }

            return Autodesk.Revit.UI.Result.Succeeded;
        }

        /// <summary>
        /// Returns the plugin's own ConvertToPDF result; an exception is logged under
        /// "CreatePDFCommand.ConvertToPDF" and turned into false, so Execute's catch only sees
        /// exceptions from outside this method.
        /// </summary>
        private bool ConvertToPDF()
        {
            bool bOk = true;

            // start the process
            try
            {
                System.IntPtr hWnd = m_oPushbuttonPub.Plugin.Hwnd;
                bOk = m_oPushbuttonPub.Plugin.ConvertToPDF(hWnd);
            }
            catch (System.Exception e)
            {
                PushbuttonPub.log.Err("CreatePDFCommand.ConvertToPDF", null, e);
                bOk = false;
            }

            return bOk;
        }

        #endregion

    } // End of class CreatePDFCommand    

} // End of namespace WelvoDor
