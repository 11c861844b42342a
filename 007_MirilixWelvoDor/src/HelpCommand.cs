/*
 * Opens the plugin's help after initializing the shared plugin state. Unlike the PDF and
 * change-settings commands, it attaches no dialog-dismiss handler to Revit. An initialization
 * failure code becomes a message through GetErrorMessageString, and an exception in either step
 * ends with Result.Failed and a generic message.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using System;

namespace Mirilix.WelvoDor
{
    [TransactionAttribute(Autodesk.Revit.Attributes.TransactionMode.ReadOnly)]
    [RegenerationAttribute(Autodesk.Revit.Attributes.RegenerationOption.Manual)]
    public class HelpCommand : RevitExternalCommand, IExternalCommand
    {
        #region IExternalCommand Members Implementation

        //-------------------------------------------------------------------------------------------------------
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                var result = Initialize(commandData);
                if (result != SelviDex.pbResult.pbSuccess)
                {
                    message = GetErrorMessageString(result);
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
                bool result = ShowHelp();
                // ShowHelp returns false only when the GUI call throws, which it has already
                // logged; message stays empty in that case.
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

            return Result.Succeeded;
        }

        //-------------------------------------------------------------------------------------------------------
        private bool ShowHelp()
        {
            bool bRetval = true;
            try
            {
                // Get the main window handle that we want to parent the dialog on.
                System.IntPtr hWnd = m_oPushbuttonPub.Plugin.Hwnd;
                // Plugin.Hwnd is read inside the try, so a null plugin object is logged as a
                // failure here rather than thrown to Execute.
                m_oPushbuttonPub.GUI.ShowHelp();
            }
            catch (System.Exception ex)
            {
                SelviDex.PushbuttonPub.log.Err("HelpCommand.ShowHelp", null, ex);
                bRetval = false;
            }
            return bRetval;
        }
        #endregion
    }
}
