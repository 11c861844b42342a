/*
 * Exports the active 3D view to a U3D file, following the same steps as the PDF command. Execute
 * sets up the link and checks registration. GenerateU3DFile then confirms that a 3D view is
 * active, proposes a name with a .u3d default, waits while the file is locked, and runs
 * ProgressExport with its flag set to false. Unlike the PDF command, GenerateU3DFile returns
 * nothing and rethrows after logging, so only exceptions become Result.Failed. ReleaseLicense runs
 * in a finally block on every path after the registration check.
 */
using System;

using System.Windows.Forms;
using System.IO;
using System.Runtime.ExceptionServices;

using Autodesk.Revit;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using SelviDex;
using Mirilix.WelvoDor.ExternalCommands;
using Mirilix.WelvoDor.U3D;
using Mirilix.Core;
using Mirilix.Core.Analytics;

namespace Mirilix.WelvoDor
{
    /// <summary>
    /// Defines an external command to convert Revit 3D view to a u3d file.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class ThreeD2U3DCommand : RevitExternalCommand, IExternalCommand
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

            if (!this.CheckRegistration())
            {
                // This return comes before the try block, so ReleaseLicense is not called on this
                // path.
                return Result.Failed;
            }

            // Main 3D U3D functionality.
            try
            {
                // Only an exception fails the command. A non-3D view, a cancelled save dialog and
                // a cancelled retry all return normally, and Execute then reports Succeeded.
                this.GenerateU3DFile();
            }
            catch
            {
                message = "Unknown exception while executing command.";
                return Result.Failed;
            }
            finally
            {
                // The finally block runs after success and also after the return in the catch
                // block.
                this.ReleaseLicense();
            }

            return Result.Succeeded;
        }

        /// <summary>
        /// Generates a U3D file form the currently selected view.
        /// </summary>
        private void GenerateU3DFile()
        {
            try
            {
                UIDocument activeDocument = m_oApplication.ActiveUIDocument;
                // Track revit command
                _analytics?.EventTrack(AnalyticsCategory.Revit, "BeginGenerateU3DFile");

                // The begin event has already been sent, so it is counted even when no document is
                // active.
                if (activeDocument == null)
                {
                    throw new Exception("ActiveUIDocument is null.");
                }

                View3D view = activeDocument.ActiveView as View3D;
                if (view == null)
                {
                    MessageBox.Show(Properties.Resources.MSG_ERR_NOTA3DView, Properties.Resources.MSG_ERR_3DError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // Query user for file name and location for new U3D file
                SaveFileDialog saveDialog = new SaveFileDialog();
                saveDialog.Filter = Properties.Resources.StrU3DFilter;

                // An empty or null name falls back to the default from the resources. Otherwise
                // ".u3d" is appended, so "Tower" becomes "Tower.u3d".
                string fileName = GetOutputFileName(activeDocument, view);

                if (string.IsNullOrEmpty(fileName))
                {
                    fileName = Properties.Resources.StrDefaultU3DFileName;
                }
                else
                {
                    fileName += ".u3d";
                }

                saveDialog.FileName = fileName;
                saveDialog.FilterIndex = 0;
                // RestoreDirectory keeps the process working directory unchanged after the dialog
                // closes.
                saveDialog.RestoreDirectory = true;

                if (saveDialog.ShowDialog() == DialogResult.OK)
                {
                    _analytics?.EventTrack(AnalyticsCategory.Revit, "GenerateU3DFile");
                    string outputFileName = saveDialog.FileName;

                    // Retry while the target file is in use.
                    while (IsFileLocked(outputFileName))
                    {
                        DialogResult dr = MessageBox.Show(
                            Properties.Resources.ErrMsgFileOpen.Replace("\\n", "\n"),
                            Properties.Resources.SaveAsDialogTitle,
                            MessageBoxButtons.RetryCancel,
                            MessageBoxIcon.Exclamation);
                        // Cancel returns normally here, so the command still reports Succeeded.
                        if (dr == DialogResult.Cancel) return;
                    }
                

                    // The false flag is the only argument that differs from the PDF command's
                    // ProgressExport call.
                    ProgressExport progressExport = new ProgressExport(activeDocument, view, outputFileName, false);
                    progressExport.Export();
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                _analytics?.HandledException(ex, "Error creating 3D U3D from Revit");
                PushbuttonPub.log.Err("ThreeD2U3DCommand.GenerateU3DFile", null, ex);
                // A bare throw rethrows the caught exception with its original stack trace, after
                // logging, so Execute's catch can set the message.
                throw;
            }

            return;
        }

        /// <summary>
        /// This is the same test as ThreeD2PDFCommand.IsFileLocked. A missing file is unlocked, and
        /// any exception while opening it counts as locked.
        /// </summary>
        public static bool IsFileLocked(string pFile)
        {
            try
            {
                if (System.IO.File.Exists(pFile))
                {
                    FileStream stream = new FileStream(pFile, FileMode.Open, FileAccess.Read, FileShare.None);
                    stream.Close();
                }
            }
            catch (Exception)
            {
                return true;
            }
            return false;
        }
    }
}
