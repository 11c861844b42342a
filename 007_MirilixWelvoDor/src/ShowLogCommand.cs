/*
 * Shows the PushbuttonPub log. Execute first runs Initialize, converting a failure code into a
 * message through GetErrorMessageString, then calls the static ShowLog. If showing the log fails,
 * the error is logged and Revit gets Result.Failed with no message. An exception that escapes
 * either step produces a generic message.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;

namespace Mirilix.WelvoDor
{
    [TransactionAttribute(TransactionMode.ReadOnly)]
    [RegenerationAttribute(RegenerationOption.Manual)]
    public class ShowLogCommand : RevitExternalCommand, IExternalCommand
    {
        #region IExternalCommand Members Implementation

        //-------------------------------------------------------------------------------------------------------
        public Result Execute(ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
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
                // Show log if needed...
                bool result = ShowLog();
                // False here means PushbuttonPub.ShowLog threw, and that exception is already in
                // the log.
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
        private bool ShowLog()
        {
            bool bRetval = true;
            try
            {
               // ShowLog is called statically on PushbuttonPub and does not use the
               // m_oPushbuttonPub instance.
               SelviDex.PushbuttonPub.ShowLog();
            }
            catch (System.Exception ex)
            {
                SelviDex.PushbuttonPub.log.Err("ShowLogCommand.ShowLog", null, ex);
                bRetval = false;
            }
            return bRetval;
        }
        #endregion
    }
}
