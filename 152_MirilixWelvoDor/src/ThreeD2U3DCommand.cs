using System;
using Convert = System.Convert;
using StartupPath = SelviDex.PushbuttonPub;
using FilterSpec = System.Collections.Generic.KeyValuePair<string, string>;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;

using Autodesk.Revit;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

using Xml = System.Xml;
using Mirilix.WelvoDor.Properties;
using RevitMessageBox = Autodesk.Revit.UI.TaskDialog;

namespace Mirilix.WelvoDor
{
	/// <summary>
	/// Transaction class.
	/// </summary>
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Automatic)]
    [Autodesk.Revit.Attributes.Regeneration(Autodesk.Revit.Attributes.RegenerationOption.Manual)]
	public class ThreeD2U3DCommand : RevitExternalCommand, Autodesk.Revit.UI.IExternalCommand
	{
		#region Interface
		/// <summary>
		/// Method for an external command called from a menu.
		/// </summary>
		/// <param name="commandData"></param>
		/// <param name="message">
		/// if "Failed" is returned the message is displayed in a dialog.
		/// </param>
		/// <param name="elements"></param>
		/// <returns></returns>
		public Autodesk.Revit.UI.Result Execute(
			Autodesk.Revit.UI.ExternalCommandData commandData, 
			ref string message, 
			Autodesk.Revit.DB.ElementSet elements)
		{
			try
			{
				SDK.pbResult eResult = Initialize(commandData);
				if (eResult != SDK.pbResult.pbSuccess)
				{
					message = this.GetErrorMessageString(eResult);
					return Autodesk.Revit.UI.Result.Failed;
				}
			}
			catch
			{
				message = "Unknown exception while initializing component.";
				return Autodesk.Revit.UI.Result.Failed;
			}

			if (!CheckRegistration())
			{
				return Autodesk.Revit.UI.Result.Failed;
			}

			// The license is released in the finally block whether the export succeeds, returns
			// early or throws.
			try
			{
				// Generate the U3D File.
				GenerateU3DFile();
			}
			catch
			{
				message = "Unknown exception while executing command.";
				return Autodesk.Revit.UI.Result.Failed;
			}
			finally
			{
                // Release the license.
                ReleaseLicense();
            }
			return Autodesk.Revit.UI.Result.Succeeded;
		}
		#endregion
		
		#region GenerateU3DFile
		/// <summary>
		/// Generate the U3D file.
		/// </summary>
		private void GenerateU3DFile()
		{
			
			try
			{
				UIDocument uidoc = m_oApplication.ActiveUIDocument;
				if (null == uidoc)
				{
					throw new Exception("ActiveUIDocument is null.");
				}

                // Only a 3D view can be exported; any other active view shows an error and does
                // nothing.
                View3D doc = uidoc.ActiveView as View3D;
				if (null == doc)
				{
                    MessageBox.Show(Resources.MSG_ERR_NOTA3DView, Resources.MSG_ERR_3DError, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}

				SaveFileDialog saveFileDialog = new SaveFileDialog();
				saveFileDialog.Filter = Resources.StrU3DFilter;
				string newFileName = Resources.StrDefaultU3DFileName;


				// A non-empty document title becomes the default name with a .u3d extension in
				// place of its own.
				if (uidoc.Document.Title != string.Empty)
				{
					newFileName = Path.GetFileNameWithoutExtension(uidoc.Document.Title) + ".u3d";
				}

				saveFileDialog.FileName = newFileName;
				saveFileDialog.FilterIndex = 0;
				saveFileDialog.RestoreDirectory = true;

				if (saveFileDialog.ShowDialog() == DialogResult.OK)
				{
					string u3dOutName = saveFileDialog.FileName;
					// Loops until the file is no longer held open or the user cancels.
					while (ThreeD2U3DCommand.IsFileLocked(u3dOutName))
					{
						DialogResult result = MessageBox.Show(Resources.ErrMsgFileOpen.Replace("\\n", "\n"),
							Resources.SaveAsDialogTitle, MessageBoxButtons.RetryCancel, MessageBoxIcon.Warning);
						if (result == DialogResult.Cancel)
						{
							return;
						}
					}

                    // false selects U3D output rather than PDF.
                    var exporter = new ExternalCommands.ProgressExport(uidoc, doc, u3dOutName, false);
                    exporter.Export();
				}
			}
			catch (System.Exception E)
			{
				// Exceptions are logged here and rethrown, so Execute reports Failed.
				StartupPath.log.Err("ThreeD2U3DCommand.GenerateU3DFile", null, E);
				throw;
			}
		}//GenerateU3DFile
		#endregion

		#region CheckFileOpen

		/// <summary>
		/// True when the file exists but cannot be opened exclusively; a missing file counts as not
		/// locked.
		/// </summary>
		public static bool IsFileLocked(string pFile)
		{
			//see if the file exists
			try
			{
				if (File.Exists(pFile))
				{
					//if it exists, see if we can open it exclusively
					FileStream fscheck = new FileStream(pFile, FileMode.Open, FileAccess.Read, FileShare.None);
					fscheck.Close();
				}
			}
			catch (Exception)
			{
				//file is locked, or access denied
				return true;
			}

			return false;
		}

		#endregion
    }//ThreeD2U3DCommand
}//Mirilix.WelvoDor
