/*
 * Runs the 2D PDF conversion command. After Initialize sets up the shared plugin state, it calls
 * the plugin's ConvertToPDF with the plugin window handle and maps the boolean outcome to a Revit
 * Result. Revit dialogs are auto-dismissed through RevitAddin.DismissDialog only while Initialize
 * runs, because the first finally detaches the handler before conversion starts.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;

namespace Mirilix.WelvoDor
{
    [TransactionAttribute(Autodesk.Revit.Attributes.TransactionMode.ReadOnly)]
    [RegenerationAttribute(Autodesk.Revit.Attributes.RegenerationOption.Manual)]
    public class CreatePDFCommand : RevitExternalCommand, IExternalCommand
    {
        #region IExternalCommand Members Implementation

        //-------------------------------------------------------------------------------------------------------
        public Result Execute(ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            commandData.Application.DialogBoxShowing += RevitAddin.DismissDialog;
            try
            {
                var result = Initialize(commandData);
                if (result != SelviDex.pbResult.pbSuccess)
                {
                    // GetErrorMessageString maps the failure code to the text that Revit reports
                    // when Failed is returned.
                    message = GetErrorMessageString(result);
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
               commandData.Application.DialogBoxShowing -= RevitAddin.DismissDialog;
            }

            try
            {
                var result = ConvertToPDF();
                // A false result from the plugin fails the command without setting message, so
                // Revit gets no explanation text.
                if (!result)
                {
                    // At least one of the actions failed.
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
               commandData.Application.DialogBoxShowing -= RevitAddin.DismissDialog;
            }

            return Result.Succeeded;
        }

        //-------------------------------------------------------------------------------------------------------
        private bool ConvertToPDF()
        {
            bool bRetval = true;
            try
            {
                // Get the main window handle that we want to parent the dialog on.
                System.IntPtr hWnd = m_oPushbuttonPub.Plugin.Hwnd;
                // The plugin's own boolean is passed straight through. Any exception it throws is
                // logged under this method's name and turned into false instead of reaching
                // Execute.
                bRetval = m_oPushbuttonPub.Plugin.ConvertToPDF(hWnd);
            }
            catch (System.Exception ex)
            {
                SelviDex.PushbuttonPub.log.Err("CreatePDFCommand.ConvertToPDF", null, ex);
                bRetval = false;
            }
            return bRetval;
        }
        #endregion
    }
}
