using System;
using System.Collections.Generic;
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
	/// Summary description for ThreeD2PDFCommand.
	/// </summary>
	[Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
	public class ThreeD2PDFCommand : RevitExternalCommand, IExternalCommand
	{
        #region IExternalCommand Members

        public Result Execute(ExternalCommandData commandData, ref String message, ElementSet elements)
        {
            // Initializes the static settings of this class with the information from Revit.
            try
            {
                // Initialize must succeed before anything else runs; on a non-success result the
                // caller gets a readable message and the command stops without touching the model.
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
            if (!this.CheckRegistration())
            {
                return Result.Failed;
            }
            // Initializes stuff and stores relevant data for the entire document
            try
            {
                // GeneratePDFFile logs its own exceptions and passes them on to this catch.
                this.GeneratePDFFile();
            }
            catch
            {
                message = "Unknown exception while executing command.";
                return Result.Failed;
            }
            finally
            {
                // Runs on success, on failure and on the early return from the catch, so the
                // license is released exactly once per export attempt that passed registration.
                this.ReleaseLicense();
            }
            // Cancelling the dialog, or a non-3D active view, still ends here as Succeeded.
            return Result.Succeeded;
        }
        #endregion

        //Diagnostic method to show the names of the passed in elements
        private void ShowElements(
            ICollection<Element> elements,
            Autodesk.Revit.DB.View view) {
            // A null collection shows no message box at all, while an empty one shows only the
            // header.
            if (elements == null) {
                return;
            }
            String str = string.Empty;
            foreach (var e in elements) {
                str += "Element: " + e.Name + "\n";
                BoundingBoxXYZ box = e.get_BoundingBox(view);
            }
            System.Windows.Forms.MessageBox.Show("Elements: \n" + str);
        }

        // Diagnostic method to highlight the bounding boxes of the section box elements in the passed in view
        private void HighlightSectionBoxesInActiveView(Document doc, Autodesk.Revit.DB.View view) {
            var collector = new FilteredElementCollector(doc, view.Id);
            
            // Filters by a raw built-in category value; Revit defines BuiltInCategory members as
            // negative numbers, hence the cast from a negative int.
            collector.OfCategory((BuiltInCategory)(- 2000278));
            foreach (var e in collector) {
                // get_BoundingBox can return null for an element with no box in this view; such
                // elements are skipped.
                BoundingBoxXYZ box = e.get_BoundingBox(view);
                if (box == null) {
                    continue;
                }
                CreateRectangle2(view, box.Min, box.Max);
            }
        }

        // Diagnostich method to highlight a bounding box in the passed in view
        private void CreateRectangle2(Autodesk.Revit.DB.View view, XYZ min, XYZ max) {
            // Only views looking exactly along an axis get a rectangle; any other direction leaves
            // lines empty, so nothing is drawn.
            XYZ viewDirection = view.ViewDirection;
            var lines = new System.Collections.Generic.List<Curve>();
            // Top or bottom view: the rectangle lies in the XY plane at min.Z, so the far corner
            // is projected onto min.Z to close the loop.
            if (viewDirection.IsAlmostEqualTo(XYZ.BasisZ) || viewDirection.IsAlmostEqualTo(-XYZ.BasisZ)) {
                var pt2 = new XYZ(min.X, max.Y, min.Z);
                var pt3 = new XYZ(max.X, min.Y, min.Z);
                var ptMax = new XYZ(max.X, max.Y, min.Z);
                lines.Add(Line.CreateBound(min, pt2));
                lines.Add(Line.CreateBound(pt2, ptMax));
                lines.Add(Line.CreateBound(ptMax, pt3));
                lines.Add(Line.CreateBound(pt3, min));
            }
            else if (viewDirection.IsAlmostEqualTo(XYZ.BasisX) || viewDirection.IsAlmostEqualTo(-XYZ.BasisX)) {
                var pt2 = new XYZ(min.X, min.Y, max.Z);
                var pt3 = new XYZ(min.X, max.Y, min.Z);
                var ptMax = new XYZ(min.X, max.Y, max.Z);
                lines.Add(Line.CreateBound(min, pt2));
                lines.Add(Line.CreateBound(pt2, ptMax));
                lines.Add(Line.CreateBound(ptMax, pt3));
                lines.Add(Line.CreateBound(pt3, min));
            }
            else if (viewDirection.IsAlmostEqualTo(XYZ.BasisY) || viewDirection.IsAlmostEqualTo(-XYZ.BasisY)) {
                var pt2 = new XYZ(min.X, min.Y, max.Z);
                var pt3 = new XYZ(max.X, min.Y, min.Z);
                var ptMax = new XYZ(max.X, min.Y, max.Z);
                lines.Add(Line.CreateBound(min, pt2));
                lines.Add(Line.CreateBound(pt2, ptMax));
                lines.Add(Line.CreateBound(ptMax, pt3));
                lines.Add(Line.CreateBound(pt3, min));
            }
            foreach (var l in lines) {
                // Creating detail curves changes the document, so with manual transaction mode
                // this needs an open transaction around it.
                view.Document.Create.NewDetailCurve(view, l);
            }
        }
        #region private methods

        /// <summary>
        /// Function to generate a pdf file from a 3D	View
        /// </summary>
        private void GeneratePDFFile()
        {
            try {
                var uiDoc = m_oApplication.ActiveUIDocument;
                if (uiDoc == null) {
                    throw new Exception("ActiveUIDocument is null.");
                }
                // Only a 3D view can be exported; any other active view shows a message and
                // returns without opening the save dialog.
                var view3D = uiDoc.ActiveView as View3D;
                if (view3D == null) {
                    System.Windows.Forms.MessageBox.Show(
                        Properties.Resources.MSG_ERR_NOTA3DView,
                        Properties.Resources.MSG_ERR_3DError,
                        System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Hand);
                    return;
                }
                // Saving the 3D as PDF
                var saveDialog = new SaveFileDialog {Filter = Properties.Resources.StrPDFFilter};
                var proposedFilename = Properties.Resources.StrDefaultPDFFileName;
                // Proposes the document title with its extension swapped, e.g. "House.rvt" becomes
                // "House.pdf"; an untitled document gets the default name from resources.
                if (uiDoc.Document.Title != string.Empty) {
                    proposedFilename = System.IO.Path.GetFileNameWithoutExtension(uiDoc.Document.Title);
                    proposedFilename += ".pdf";
                }
                saveDialog.FileName = proposedFilename;
                saveDialog.FilterIndex = 0;
                saveDialog.RestoreDirectory = true;
                if (saveDialog.ShowDialog() == DialogResult.OK)
                {
                    string path = saveDialog.FileName;
                    // Loops until the file can be opened exclusively or the user cancels; Retry
                    // simply checks again, so closing the file in the other program lets the
                    // export go on.
                    while (IsFileLocked(path))
                    {
                        // The resource text stores line breaks as the two characters backslash and
                        // n, which are turned into real newlines here.
                        DialogResult result = MessageBox.Show(Properties.Resources.ErrMsgFileOpen.Replace("\\n", "\n"), Properties.Resources.SaveAsDialogTitle, MessageBoxButtons.RetryCancel, MessageBoxIcon.Warning);
                        if (result == DialogResult.Cancel)
                        {
                            return;
                        }
                    }
                    // The last argument true selects PDF output; the U3D command passes false to
                    // the same class.
                    ProgressExport progress = new ProgressExport(uiDoc, view3D, path, true);
                    progress.Export();
                }
            } catch (Exception e) {
                // Errors are logged and rethrown, so the caller's catch reports the failure.
                PushbuttonPub.log.Err("ThreeD2PDFCommand.GeneratePDFFile", null, e);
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
                // A file that does not exist yet counts as not locked, so a new path passes
                // straight through.
                if (System.IO.File.Exists(pFile))
                {
                    // FileShare.None fails if any other handle is open on the file, which is how
                    // an open PDF viewer is detected; access errors such as a read-only file also
                    // count as locked.
                    System.IO.FileStream stream = new System.IO.FileStream(pFile, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.None);
                    stream.Close();
                }
            }
            catch (System.Exception)
            {
                return true;
            }
            return false;
        }
        #endregion
    }
}
