/*
 * Runs the change-settings command inside Revit. It first initializes the shared plugin state
 * through Initialize, then asks the plugin GUI to show all of its tabs, parented on the plugin
 * window. RevitAddin.DismissDialog is attached to Revit's DialogBoxShowing event only for the
 * initialization step. Each failure path returns Result.Failed: initialization errors set a
 * message, and GUI errors are written to the log.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;

namespace Mirilix.WelvoDor
{
    [TransactionAttribute(Autodesk.Revit.Attributes.TransactionMode.ReadOnly)]
    [RegenerationAttribute(Autodesk.Revit.Attributes.RegenerationOption.Manual)]
    public class ChangeSettingsCommand : RevitExternalCommand, IExternalCommand
    {
        #region IExternalCommand Members Implementation

        //-------------------------------------------------------------------------------------------------------
        public Result Execute(ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            commandData.Application.DialogBoxShowing += RevitAddin.DismissDialog;
            // The finally below detaches the handler whether Initialize succeeds, returns an error
            // code or throws, so dialogs raised later by ChangeSettings are not dismissed.
            try
            {
                var result = Initialize(commandData);
                if (result != SelviDex.pbResult.pbSuccess)
                {
                    // GetErrorMessageString turns the non-success code into text, which Revit
                    // reports when Failed is returned.
                    message = GetErrorMessageString(result);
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
               commandData.Application.DialogBoxShowing -= RevitAddin.DismissDialog;
            }

            try
            {
                var result = ChangeSettings();
                if (!result)
                {
                    // At least one of the actions failed.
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
               commandData.Application.DialogBoxShowing -= RevitAddin.DismissDialog;
            }

            return Result.Succeeded;
        }

        //-------------------------------------------------------------------------------------------------------
        private bool ChangeSettings()
        {
            bool bRetval = true;
            try
            {
                System.IntPtr hWnd = m_oPushbuttonPub.Plugin.Hwnd;
                var result = m_oPushbuttonPub.GUI.ShowAllTabs(hWnd);
                // Success depends only on ShowAllTabs returning without an exception; its return
                // value is not inspected.
                bRetval = true;
            }
            catch (System.Exception ex)
            {
                // The exception is logged here, and the command reports failure.
                SelviDex.PushbuttonPub.log.Err("ChangeSettingsCommand.ChangeSettings", null, ex);
                bRetval = false;
            }
            return bRetval;
        }
        #endregion
    }
}
