/*
 * Exports the active 3D view to a 3D PDF. Execute sets up the shared publishing link and checks
 * registration. It then runs GeneratePDFFile, which confirms that a 3D view is active, proposes a
 * file name, asks for a save location, waits while the chosen file is locked, and hands the work
 * to ProgressExport with its flag set to true. Failures are logged and reported as Result.Failed.
 * The class also has helpers that list element names in a message box and draw detail-line
 * rectangles around the section boxes in a view.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Runtime.ExceptionServices;

using Autodesk.Revit;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using View = Autodesk.Revit.DB.View;
using Autodesk.Revit.UI;
using SelviDex;
using Mirilix.WelvoDor.ExternalCommands;
using Mirilix.Core;
using Mirilix.Core.Analytics;

namespace Mirilix.WelvoDor
{
    /// <summary>
    /// Defines an external command to convert the active Revit 3D view
    /// to a 3D PDF file.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class ThreeD2PDFCommand : RevitExternalCommand, IExternalCommand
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
                // The setup is shared with the other commands and returns at once if it was
                // already done.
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
                // A failed registration check returns Failed without setting the message.
                return Result.Failed;
            }

            // Main 3D PDF functionality.
            try
            {
                // A false result means the export did not complete.
                if (!this.GeneratePDFFile())
                {
                    // GeneratePDFFile returns false when the view is not 3D, when the user cancels
                    // the locked-file prompt, when the export reports false, or after a logged
                    // exception. Cancelling the save dialog itself leaves the result true, so that
                    // path reports Succeeded.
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
        /// DEBUG - Displays a list of element names.
        /// Can be used to determine which elements are being hidden.
        /// </summary>
        /// <param name="elements"></param>
        private void ShowElements(ICollection<Element> elements, View view)
        {
            // A null collection returns without showing anything. An empty one still shows the box
            // with only its heading.
            if (elements == null)
            {
                return;
            }

            string allElements = string.Empty;
            foreach (Element element in elements)
            {
                allElements += "Element: " + element.Name + "\n";
                var bb = element.get_BoundingBox(view);
            }

            // All names go into a single message box, one line per element.
            MessageBox.Show("Elements: \n" + allElements);
        }

        /// <summary>
        /// Temporary method to pick out the section boxes in the view and 
        /// highlight them somehow. 
        /// </summary>
        /// <param name="doc"></param>
        private void HighlightSectionBoxesInActiveView(Document doc, View view)
        {
            // The view-id overload limits the collector to elements visible in that view.
            // OfCategory then narrows the same collector in place, so its return value does not
            // need to be kept.
            FilteredElementCollector sectionBoxes = new FilteredElementCollector(doc, view.Id);
            sectionBoxes.OfCategory(BuiltInCategory.OST_SectionBox);
            foreach (Element element in sectionBoxes)
            {
                // get_BoundingBox can return null for an element; such elements are skipped.
                BoundingBoxXYZ bb = element.get_BoundingBox(view);
                if (bb == null)
                {
                    continue;
                }
                // Each box's min and max corners are handed on to be drawn as a rectangle in the
                // view.
                CreateRectangle2(view, bb.Min, bb.Max);
            }
        }

        private void CreateRectangle2(View view, XYZ min, XYZ max)
        {
            // The view direction decides which axis is flattened. Along Z the rectangle lies at
            // min.Z, along X at min.X and along Y at min.Y. Any other direction leaves the list
            // empty and nothing is drawn. For example, with min (0,0,0), max (2,3,1) and direction
            // Z, the corners are (0,0,0), (0,3,0), (2,3,0) and (2,0,0).
            XYZ viewDirection = view.ViewDirection;
            List<Curve> curveList = new List<Curve>();

            // IsAlmostEqualTo compares within Revit's tolerance, and both signs are tested, so a
            // view looking up or down takes the same branch.
            if (viewDirection.IsAlmostEqualTo(XYZ.BasisZ) || viewDirection.IsAlmostEqualTo(- XYZ.BasisZ))
            {
                // Top or bottom view
                XYZ bottomLeft = min;
                XYZ topLeft = new XYZ(min.X, max.Y, min.Z);
                XYZ topRight = new XYZ(max.X, max.Y, min.Z);
                XYZ bottomRight = new XYZ(max.X, min.Y, min.Z);

                // Line.CreateBound throws when its two points are closer than Revit's minimum
                // length. A box with zero extent along one of the plotted axes would therefore
                // fail here.
                curveList.Add(Line.CreateBound(bottomLeft, topLeft));
                curveList.Add(Line.CreateBound(topLeft, topRight));
                curveList.Add(Line.CreateBound(topRight, bottomRight));
                curveList.Add(Line.CreateBound(bottomRight, bottomLeft));
            }
            else if (viewDirection.IsAlmostEqualTo(XYZ.BasisX) || viewDirection.IsAlmostEqualTo(-XYZ.BasisX))
            {
                // Left or Right view
                XYZ front_Bottom = min;
                // In this branch X stays fixed at min.X, and the rectangle spans Y and Z.
                XYZ front_Top = new XYZ(min.X, min.Y, max.Z);
                XYZ back_Top = new XYZ(min.X, max.Y, max.Z);
                XYZ back_Bottom = new XYZ(min.X, max.Y, min.Z);

                curveList.Add(Line.CreateBound(front_Bottom, front_Top));
                curveList.Add(Line.CreateBound(front_Top, back_Top));
                curveList.Add(Line.CreateBound(back_Top, back_Bottom));
                curveList.Add(Line.CreateBound(back_Bottom, front_Bottom));
            }
            else if (viewDirection.IsAlmostEqualTo(XYZ.BasisY) || viewDirection.IsAlmostEqualTo(-XYZ.BasisY))
            {
                XYZ front_Bottom = min;
                XYZ front_Top = new XYZ(min.X, min.Y, max.Z);
                XYZ back_Top = new XYZ(max.X, min.Y, max.Z);
                // Corners are built in the XZ plane at min.Y.
                XYZ back_Bottom = new XYZ(max.X, min.Y, min.Z);

                curveList.Add(Line.CreateBound(front_Bottom, front_Top));
                curveList.Add(Line.CreateBound(front_Top, back_Top));
                curveList.Add(Line.CreateBound(back_Top, back_Bottom));
                curveList.Add(Line.CreateBound(back_Bottom, front_Bottom));
            }

            foreach(Curve curve in curveList)
            {
                // NewDetailCurve adds elements to the document, which Revit allows only while a
                // transaction is open on it.
                view.Document.Create.NewDetailCurve(view, curve);
            }
        }

        private bool GeneratePDFFile()
        {
            bool result = true;
            try {
                UIDocument activeDocument = m_oApplication.ActiveUIDocument;

                // Track revit command
                _analytics?.EventTrack(AnalyticsCategory.Revit, "BeginGenerate3DPDFFile");

                // The begin event is sent before this check, so it is recorded even when no
                // document is active.
                if (activeDocument == null)
                {
                    throw new Exception("ActiveUIDocument is null.");
                }

                View3D view = activeDocument.ActiveView as View3D;
                if (view == null)
                {
                    // A non-3D view gets a message box and a false result, with no exception and
                    // no log entry.
                    MessageBox.Show(Properties.Resources.MSG_ERR_NOTA3DView, Properties.Resources.MSG_ERR_3DError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                // Query user for file name and location for new PDF
                SaveFileDialog saveDialog = new SaveFileDialog();
                saveDialog.Filter = Properties.Resources.StrPDFFilter;

                // An empty or null name falls back to the default from the resources, used as it
                // stands. Otherwise ".pdf" is appended, so "Tower" becomes "Tower.pdf".
                string fileName = GetOutputFileName(activeDocument, view);

                if (string.IsNullOrEmpty(fileName))
                {
                    fileName = Properties.Resources.StrDefaultPDFFileName;
                }
                else
                {
                    fileName += ".pdf";
                }

                saveDialog.FileName = fileName;
                saveDialog.FilterIndex = 0;
                // RestoreDirectory puts the process working directory back after the dialog
                // closes, so choosing a folder does not move it.
                saveDialog.RestoreDirectory = true;

                if (saveDialog.ShowDialog() == DialogResult.OK)
                {
                    // This second event fires only after the user has confirmed a path.
                    _analytics?.EventTrack(AnalyticsCategory.Revit, "Generate3DPDFFile");
                    string outputFileName = saveDialog.FileName;

                    // Retry while the target file is in use.
                    while (IsFileLocked(outputFileName)){
                        // The Replace turns literal backslash-n sequences in the resource text
                        // into real line breaks. Retry loops back to test the lock again, and
                        // Cancel ends the method with false.
                        DialogResult dr = MessageBox.Show(
                            Properties.Resources.ErrMsgFileOpen.Replace("\\n", "\n"),
                            Properties.Resources.SaveAsDialogTitle,
                            MessageBoxButtons.RetryCancel,
                            MessageBoxIcon.Exclamation);
                        if (dr == DialogResult.Cancel) return false;
                    }
                

                    // The fourth argument is true here and false in the U3D command. The export's
                    // own result becomes this method's return value.
                    ProgressExport progressExport = new ProgressExport(activeDocument, view, outputFileName, true);
                    return progressExport.Export();
                }
            }
            catch (Exception ex)
            {
                _analytics?.HandledException(ex, "Error creating 3D PDF from Revit");

                // Exceptions are sent to analytics, logged and turned into false instead of being
                // rethrown.
                PushbuttonPub.log.Err("ThreeD2PDFCommand.GeneratePDFFile", null, ex);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Opening an existing file with FileShare.None throws while another handle has it open,
        /// and the file then counts as locked. A missing file counts as unlocked. Any other
        /// exception on opening, such as denied access, also returns true, so the retry prompt
        /// keeps appearing.
        /// </summary>
        public static bool IsFileLocked(string pFile){
            try{
                if (System.IO.File.Exists(pFile)){
                    FileStream stream = new FileStream(pFile, FileMode.Open, FileAccess.Read, FileShare.None);
                    // The stream is closed at once, because only the attempt to open it is the
                    // test.
                    stream.Close();
                }
            }catch(Exception){
                return true;
            }

            return false;
        }
    }
}
