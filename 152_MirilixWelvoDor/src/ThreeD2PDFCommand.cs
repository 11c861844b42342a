/*
 * Exports the active 3D view to a PDF file the user picks. Execute first runs the initialization
 * and registration check inherited from RevitExternalCommand. GeneratePDFFile then requires a
 * View3D, proposes a file name from the document title and waits while the chosen file is held
 * open elsewhere. It passes the view and path to ProgressExport, and the result of Export becomes
 * the command result. The class also holds helpers that list elements and draw detail-line
 * rectangles around section boxes.
 */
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
using System.Xml;

namespace Mirilix.WelvoDor
{
	/// <summary>
	/// Transaction class.
	/// </summary>
	[Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Automatic)]
    [Autodesk.Revit.Attributes.Regeneration(Autodesk.Revit.Attributes.RegenerationOption.Manual)]
	public class ThreeD2PDFCommand : RevitExternalCommand, Autodesk.Revit.UI.IExternalCommand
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
				// Initialization comes first; a non-success code or any exception stops the
				// command before registration is checked, and the text set in message appears in
				// Revit's failure dialog.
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

			// A false export result, like an exception, makes the command report Failed.
			try
			{
				// Generate the PDF File.
				bool bResult = GeneratePDFFile();
				if (!bResult)
				{
					return Autodesk.Revit.UI.Result.Failed;
				}
			}
			catch
			{
				message = "Unknown exception while executing command.";
				return Autodesk.Revit.UI.Result.Failed;
			}
			return Autodesk.Revit.UI.Result.Succeeded;
		}

		private void ShowElements(ICollection<Autodesk.Revit.DB.Element> elements, Autodesk.Revit.DB.View view)
		{
			if (elements == null)
			{
				return;
			}
			string elementString = string.Empty;
			foreach (Element elem in elements)
			{
				elementString += "Element: " + elem.Name + "\n";
				BoundingBoxXYZ xyztest = elem.get_BoundingBox(view);
			}
			MessageBox.Show("Elements: \n" + elementString);
		}
		private void HighlightSectionBoxesInActiveView(Autodesk.Revit.DB.Document doc, Autodesk.Revit.DB.View view)
		{
			FilteredElementCollector collector = new FilteredElementCollector(doc, view.Id); 
            collector.OfCategory(BuiltInCategory.OST_SectionBox);

			foreach (Element e in collector)
			{
				// get_BoundingBox can return null for an element with no box in this view; such
				// elements are skipped.
				BoundingBoxXYZ bb = e.get_BoundingBox(view); 
				if (bb == null)
					continue;
				CreateRectangle2(view, bb.Min, bb.Max);
			}

		}
    /// <summary>
    /// Draws four detail lines around the face of the box that lies in one plane facing the view.
    /// Only views looking along a world axis are handled; for any other direction the list stays
    /// empty and nothing is drawn.
    /// </summary>
    private void CreateRectangle2(Autodesk.Revit.DB.View view, XYZ min, XYZ max) 
    { 
    XYZ vecDir = view.ViewDirection; 
    List<Curve> rectangle = new List<Curve>(); 
    if (vecDir.IsAlmostEqualTo(XYZ.BasisZ) ||     
            vecDir.IsAlmostEqualTo(-XYZ.BasisZ)) 
    { 
            // The four corners are min, pt2, ptMax, pt3 in turn, all at min.Z, so the lines close
            // the loop. For min (0,0,0) and max (2,3,1) the corners are (0,0), (0,3), (2,3), (2,0).
            XYZ pt2 = new XYZ(min.X, max.Y, min.Z);  
            XYZ pt3 = new XYZ(max.X, min.Y, min.Z);
            XYZ ptMax = new XYZ(max.X, max.Y, min.Z);
            rectangle.Add(Line.CreateBound(min, pt2));
            rectangle.Add(Line.CreateBound(pt2, ptMax));  
            rectangle.Add(Line.CreateBound(ptMax, pt3));  
            rectangle.Add(Line.CreateBound(pt3, min));
    } 
    else if (vecDir.IsAlmostEqualTo(XYZ.BasisX) ||     
            vecDir.IsAlmostEqualTo(-XYZ.BasisX)) 
    { 
            // Views along X get a Y–Z rectangle held at min.X; for min (0,0,0) and max (2,3,1) the
            // (y,z) corners are (0,0), (0,1), (3,1), (3,0).
            XYZ pt2 = new XYZ(min.X, min.Y, max.Z);  
            XYZ pt3 = new XYZ(min.X, max.Y, min.Z);
            XYZ ptMax = new XYZ(min.X, max.Y, max.Z);
            rectangle.Add(Line.CreateBound(min, pt2));
            rectangle.Add(Line.CreateBound(pt2, ptMax));  
            rectangle.Add(Line.CreateBound(ptMax, pt3));  
            rectangle.Add(Line.CreateBound(pt3, min));
    } 
    else if (vecDir.IsAlmostEqualTo(XYZ.BasisY) ||     
            vecDir.IsAlmostEqualTo(-XYZ.BasisY)) 
    { 
            XYZ pt2 = new XYZ(min.X, min.Y, max.Z);  
            XYZ pt3 = new XYZ(max.X, min.Y, min.Z);
            XYZ ptMax = new XYZ(max.X, min.Y, max.Z);
            rectangle.Add(Line.CreateBound(min, pt2));
            rectangle.Add(Line.CreateBound(pt2, ptMax));  
            rectangle.Add(Line.CreateBound(ptMax, pt3));  
            rectangle.Add(Line.CreateBound(pt3, min));
    } 
    foreach (Curve curve in rectangle) 
    { 
            view.Document.Create.NewDetailCurve(view, curve); 
    } 
 	} 
    #endregion
        
		
		#region GeneratePDFFile
		/// <summary>
		/// Generate the PDF file.
		/// </summary>
		/// <returns></returns>
		private bool GeneratePDFFile()
		{
			// Starts true, so cancelling the save dialog falls through, the method returns true
			// and Execute reports Succeeded; only the not-a-3D-view path, the Cancel on a locked
			// file and exceptions return false.
			bool bRes = true;

			try
			{
				UIDocument uidoc = m_oApplication.ActiveUIDocument;
				if (null == uidoc)
				{
					throw new Exception("ActiveUIDocument is null.");
				}

                // Only a View3D can be exported; any other active view fails the cast, and the
                // user gets an error box instead of the save dialog.
                View3D doc = uidoc.ActiveView as View3D;
				if (null == doc)
				{
                    MessageBox.Show(Resources.MSG_ERR_NOTA3DView, Resources.MSG_ERR_3DError, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return false;
				}

				SaveFileDialog saveFileDialog = new SaveFileDialog();
				saveFileDialog.Filter = Resources.StrPDFFilter;
				string newFileName = Resources.StrDefaultPDFFileName;

				// For a title such as Tower.rvt the proposed name is Tower.pdf; an empty title
				// keeps the default name from the resources.
				if (uidoc.Document.Title != string.Empty)
				{
					newFileName = Path.GetFileNameWithoutExtension(uidoc.Document.Title) + ".pdf";
				}

				saveFileDialog.FileName = newFileName;
				saveFileDialog.FilterIndex = 0;
				saveFileDialog.RestoreDirectory = true;

				if (saveFileDialog.ShowDialog() == DialogResult.OK)
				{
					string pdfOutName = saveFileDialog.FileName;
					// Each Retry tests the file again; the loop ends only when the file can be
					// opened exclusively or the user picks Cancel.
					while (ThreeD2PDFCommand.IsFileLocked(pdfOutName))
					{
						// The resource text holds line breaks as a literal backslash-n, which this
						// call turns into real newlines.
						DialogResult result = MessageBox.Show(Resources.ErrMsgFileOpen.Replace("\\n", "\n"),
							Resources.SaveAsDialogTitle, MessageBoxButtons.RetryCancel, MessageBoxIcon.Warning);
						if (result == DialogResult.Cancel)
						{
							return false;
						}
					}

                    // The true argument is the one difference from the U3D command, which builds
                    // the same ProgressExport with false.
                    var exporter = new ExternalCommands.ProgressExport(uidoc, doc, pdfOutName, true);
                    return exporter.Export();
				}

			}
			catch (System.Exception E)
			{
				// Logged through the static log of the type aliased as StartupPath, with the
				// method name as the source.
				StartupPath.log.Err("ThreeD2PDFCommand.GeneratePDFFile", null, E);
				bRes = false;
			}

			return bRes;
		}
		#endregion

		#region CheckFileOpen

		/// <summary>
		/// Returns false for a path that does not exist yet, so a new file is never reported as
		/// locked. An existing file is opened for reading with FileShare.None, which fails while
		/// another handle is open, and any exception, access denied included, counts as locked.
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
					// Closed at once so that the check itself does not keep the file locked for
					// the exporter.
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
	}//ThreeD2PDFCommand
}//Mirilix.WelvoDor
