using System;
using System.Windows.Forms;

using SelviDex;
using SelviDex.Interop;
using Autodesk.Revit;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Mirilix.WelvoDor.ExternalCommands;

namespace Mirilix.WelvoDor
{
	/// <summary>
	/// Summary description for ThreeD2U3DCommand.
	/// </summary>
	[Transaction(TransactionMode.Manual)]
	[Regeneration(RegenerationOption.Manual)]
	public class ThreeD2U3DCommand : RevitExternalCommand, IExternalCommand
	{
		#region IExternalCommand Members

		public Result Execute(ExternalCommandData commandData, ref String message, ElementSet elements)
		{
			// Initializes the static settings of this class with the information from Revit.
            try
            {
                // Same start-up sequence as the PDF command: initialize, check registration,
                // export, then release the license in finally.
                pbResult result = this.Initialize(commandData);
                if (result != pbResult.Success)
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
			// Make sure the application is registered
			if(!this.CheckRegistration())
			{
				return Result.Failed;
			}
			// Initializes stuff and stores relevant data for the entire document
            try
            {
                this.GenerateU3DFile();
            }
            catch
            {
                message = "Unknown exception while executing command.";
                return Result.Failed;
            }
			finally
			{
				// Runs on every exit after registration passed, including when the export was
				// cancelled.
				this.ReleaseLicense();
			}
			return Result.Succeeded;
		}
		#endregion
		#region private methods

        /// <summary>
        /// Function to generate a u3d file from a 3D	View
        /// </summary>
        private void GenerateU3DFile()
        {
            try
            {
                    UIDocument uiDoc = m_oApplication.ActiveUIDocument;
                    if (uiDoc == null)
                    {
                        throw new System.Exception("ActiveUIDocument is null.");
                    }

                    View3D view3D = uiDoc.ActiveView as View3D;
                    if (view3D == null)
                    {
                        MessageBox.Show(Properties.Resources.MSG_ERR_NOTA3DView, Properties.Resources.MSG_ERR_3DError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    // Saving the 3D as Universal3D
                    var saveDialog = new SaveFileDialog();
                    saveDialog.Filter = Properties.Resources.StrU3DFilter;
                    string proposedFilename = Properties.Resources.StrDefaultU3DFileName;
                    // An untitled document keeps the default U3D name; otherwise "House.rvt"
                    // becomes "House.u3d".
                    if (uiDoc.Document.Title != string.Empty)
                    {
                        proposedFilename = System.IO.Path.GetFileNameWithoutExtension(uiDoc.Document.Title);
                        proposedFilename += ".u3d";
                    }
                    saveDialog.FileName = proposedFilename;
                    saveDialog.FilterIndex = 0;
                    saveDialog.RestoreDirectory = true;
                    if (saveDialog.ShowDialog() == DialogResult.OK)
                    {
                        string path = saveDialog.FileName;
                        // Repeats until the target can be opened exclusively or the user picks
                        // Cancel.
                        while (IsFileLocked(path))
                        {
                            DialogResult result = MessageBox.Show(Properties.Resources.ErrMsgFileOpen.Replace("\\n", "\n"), Properties.Resources.SaveAsDialogTitle, MessageBoxButtons.RetryCancel, MessageBoxIcon.Warning);
                            if (result == DialogResult.Cancel)
                            {
                                return;
                            }
                        }

                        // false selects U3D output in the shared export class.
                        ProgressExport progress = new ProgressExport(uiDoc, view3D, path, false);
                        progress.Export();
                    }
            }
            catch (Exception e)
            {
                // Logged and rethrown, so Execute reports Failed after a failed export.
                PushbuttonPub.log.Err("ThreeD2U3DCommand.GenerateU3DFile", null, e);
                throw;
            }
        }
		/// <summary>
		/// Checks whether the specfied file is open also in another application
		/// </summary>
		/// <param name="pFile">The file path to check</param>
		/// <returns>True if the file is open in another application, and false overall</returns>
		public static bool IsFileLocked(string pFile)
		{
			try
			{
				// A missing file is reported as not locked; any exception while opening counts as
				// locked.
				if (System.IO.File.Exists(pFile))
				{
					System.IO.FileStream stream = new System.IO.FileStream(pFile,System.IO.FileMode.Open,System.IO.FileAccess.Read,System.IO.FileShare.None);
					stream.Close();
				}
			}
			catch(System.Exception)
			{
				return true;
			}
			return false;
		}

		#endregion
	}
}
