using System;
using System.Windows.Forms;
using System.Runtime.ExceptionServices;

using Autodesk.Revit;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using SelviDex;
using Mirilix.WelvoDor.U3D;
using Mirilix.Core;
using Mirilix.Core.Analytics;

namespace Mirilix.WelvoDor
{
    /// <summary>
    /// Defines an external command to convert Revit 3D view to PDF and
    /// put it onto Mirilix Revu clipboard.
    /// </summary>
    [Transaction(TransactionMode.ReadOnly)]
    [Regeneration(RegenerationOption.Manual)]
    public class ThreeD2ClipboardCommand : RevitExternalCommand, IExternalCommand
    {
        /// <summary>
        /// The main entry point for the application into Revit.
        /// This is analogous to Main(…) in standalone applications.
        /// </summary>
        public Result Execute(ExternalCommandData commandData,
            ref string message, ElementSet elements)
        {
            // We can only respond to the execute command at this stage.
            try
            {
                // Initialization runs before the registration check, because the check needs the
                // publishing object.
                pbResult initResult = this.Initialize(commandData);
                if (initResult != pbResult.pbSuccess)
                {
                    message = GetErrorMessageString(initResult);
                    return Result.Failed;
                }
            }
            catch
            {
                // Any exception here is turned into a failed result and never reaches Revit.
                message = "Unknown exception while initializing component.";
                return Result.Failed;
            }

            // Returns Failed with no message, so Revit shows no error text for this case.
            if (!this.CheckRegistration())
            {
                return Result.Failed;
            }

            // Main 3D U3D functionality.
            try
            {
                // A false result means nothing was copied.
                if (!Copy3DToClipboard())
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
                // The license is released after success, after a failure and after an exception
                // alike.
                this.ReleaseLicense();
            }

            return Result.Succeeded;
        }

        /// <summary>
        /// Converts the currently selected Revit view into a PDF, sending
        /// that file to the clipboard.
        /// </summary>
        private bool Copy3DToClipboard()
        {
            bool result = true;

            try
            {
                UIDocument activeDocument = m_oApplication.ActiveUIDocument;
                if (activeDocument == null)
                {
                    throw new Exception("ActiveUIDocument is null.");
                }

                // Sheets, plans and other non-3D views become null here and are refused with a
                // message box.
                View3D view = activeDocument.ActiveView as View3D;
                if (view == null)
                {
                    MessageBox.Show(Properties.Resources.MSG_ERR_NOTA3DView, Properties.Resources.MSG_ERR_3DError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                // Track revit command
                _analytics?.EventTrack(AnalyticsCategory.Revit, "Copy3DToClipboard");

                Revit3DConversion U3DHelper = new Revit3DConversion(m_oApplication);
                // The result from the conversion helper is what the caller gets; false means
                // nothing was copied.
                result = U3DHelper.Copy3DToClipboard();
            }
            catch (Exception ex)
            {
                // Errors are recorded in analytics and the log, then reported as false and never
                // rethrown.
                _analytics?.HandledException(ex, "Error copying 3D clipboard PDF from Revit");
                PushbuttonPub.log.Err("ThreeD2ClipboardCommand.Copy3DToClipboard", null, ex);
                result = false;
            }

            return result;
        }
    }
}
