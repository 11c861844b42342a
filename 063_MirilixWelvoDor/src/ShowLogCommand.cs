/*
 * Runs the Revit command that opens the plugin's log viewer. Execute calls Initialize and fails
 * with a message on a non-OK code or an exception. Only then does ShowLog call GUI.ShowLog on the
 * m_oPushbuttonPub that Initialize prepared. This command never touches the DialogBoxShowing
 * event.
 */
namespace Mirilix.WelvoDor
{
    using System;

    using Autodesk.Revit;
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;

    using SelviDex;

    [Autodesk.Revit.Attributes.Regeneration(Autodesk.Revit.Attributes.RegenerationOption.Automatic)]
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Automatic)]
    public class ShowLogCommand : RevitExternalCommand, IExternalCommand
    {
        public ShowLogCommand() { }

        #region IExternalCommand Members

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                // Initialize has to succeed before ShowLog runs, since ShowLog dereferences
                // m_oPushbuttonPub.
                pbResult result = Initialize(commandData);
                if (result != pbResult.pb_Result_OK)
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
                // False means ShowLog caught and logged an exception; message is then left as
                // Revit passed it in.
                bool bOk = ShowLog();
                if (!bOk)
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
        /// Any exception, including one from reading Plugin.Hwnd, is logged under
        /// "ShowLogCommand.ShowLog" and turned into false rather than rethrown.
        /// </summary>
        private bool ShowLog()
        {
            bool bOk = true;

            // start
            try
            {
                System.IntPtr hWnd = m_oPushbuttonPub.Plugin.Hwnd;
                m_oPushbuttonPub.GUI.ShowLog();
            }
            catch (System.Exception e)
            {
                PushbuttonPub.log.Err("ShowLogCommand.ShowLog", null, e);

                bOk = false;
            }

            return bOk;
        }

        #endregion

    } // End of class ShowLogCommand

} // End of namespace WelvoDor
