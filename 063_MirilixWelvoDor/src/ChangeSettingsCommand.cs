/*
 * Runs the Revit command that opens the tool settings dialog, showing every tab owned by the
 * plugin window. Execute has two phases, each in its own try block: Initialize sets up
 * m_oPushbuttonPub, then ChangeSettings uses it to call GUI.ShowAllTabs. A failure in either phase
 * returns Result.Failed, so the second phase runs only after Initialize returns pb_Result_OK. Each
 * phase's finally block detaches RevitAddin.DismissDialog from the application's DialogBoxShowing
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
    public class ChangeSettingsCommand : RevitExternalCommand, IExternalCommand
    {
        public ChangeSettingsCommand() { }

        #region IExternalCommand Members

        /// <summary>
        /// The message set here is the text Revit shows when the command reports Failed.
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                // Initialize must run first because ChangeSettings reads m_oPushbuttonPub; a
                // non-OK code is turned into the failure message by GetErrorMessageString.
                pbResult result = Initialize(commandData);
                if (result != pbResult.pb_Result_OK)
                {
                    message = GetErrorMessageString(result);

                    return Result.Failed;
                }
            }
            catch
            {
                // The bare catch also covers exceptions not derived from System.Exception, so
                // nothing from initialization reaches Revit.
                message = "Unknown exception while initializing *ChangeSettings* component.";

                return Result.Failed;
            }
            finally
            {
                commandData.Application.DialogBoxShowing -= new EventHandler<Autodesk.Revit.UI.Events.DialogBoxShowingEventArgs>(RevitAddin.DismissDialog);
            }


            try
            {
                // When ChangeSettings returns false, message keeps whatever Revit passed in, and
                // the reason is only in the log it wrote.
                bool bOk = ChangeSettings();
                if (!bOk)
                {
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
                commandData.Application.DialogBoxShowing -= new EventHandler<Autodesk.Revit.UI.Events.DialogBoxShowingEventArgs>(RevitAddin.DismissDialog);
            }

            return Result.Succeeded;
        }

        /// <summary>
        /// Returns false if an exception is logged, so Execute reports Failed then.
        /// </summary>
        private bool ChangeSettings()
        {
            bool bOk = true;

            // start i.e. open up Tool Settings dialog
            try
            {
                // The plugin's window handle is passed to ShowAllTabs, which uses it as the
                // dialog's owner.
                System.IntPtr hWnd = m_oPushbuttonPub.Plugin.Hwnd;
                m_oPushbuttonPub.GUI.ShowAllTabs(hWnd);

                bOk = true;
            }
            catch (System.Exception e)
            {
                PushbuttonPub.log.Err("ChangeSettingsCommand.ChangeSettings", null, e);
                bOk = false;
            }

            return bOk;
        }
        #endregion

    } // End of class ChangeSettingsCommand

} // End of namespace WelvoDor
