/*
 * Turns Revit views and sheets into pages of a PubDoc: it picks the views to plot, prints each one
 * to a temporary PostScript file through Revit's PrintManager, and hands that file to the PubDoc
 * along with data taken from the model. A job enters through PlotLayoutToPubDocStub, which runs
 * the multi-sheet PlotLayoutToPubDoc on the thread of the progress form. That method captures the
 * document's current print setting, calls the single-sheet overload for each name, and puts the
 * captured setting back at the end. The single-sheet path looks each name up in _viewsToPlot,
 * which FilterSheets or the sheet-list helpers must fill first; it applies the page setup inside
 * transactions, collects tags, rooms, viewport measures, hyperlinks and custom bookmarks, prints,
 * restores the print state and adds the page. Saved view selections live in a side XML file beside
 * the project, or in a program-data folder for unsaved documents, and Initialize reads them back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using System.Text.RegularExpressions;
using System.Threading;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Mirilix.WelvoDor.Properties;
using Mirilix.Brewery;
using Mirilix.Core.Utilities.GUI;
using SelviDex;
using Mirilix.Windows.Utilities;
using Microsoft.Win32;
using Media = SelviDex.Media;
using View = Autodesk.Revit.DB.View;

namespace Mirilix.WelvoDor
{
   
    /// <summary>
    /// Holds per-document plotting state across calls: the selected views, the print setting
    /// captured at job start, the progress callback, and flags for an active print and a closed
    /// document. Most members dereference _revitDoc, so Initialize must bind a Revit Document
    /// before they are used.
    /// </summary>
    public class RevitNativeDoc : ANativeDoc
    {
        /// <summary>
        /// Rectangle from the last GetRectangle call; its Min and Max corners are also returned
        /// through that method's out parameters.
        /// </summary>
        public PickedBox _snapshotRectangle;

        #region CLASS VARIABLES

        /// <summary>
        /// Filter values read by FilterSheets. ALL_SHEETS and ALL_SHEETS_WITH_VIEWS have their own
        /// branches, while this value, like any other string, takes the default branch, which plots
        /// only the active view.
        /// </summary>
        public const string CURRENT_VIEW_OR_SHEET = "Current View/Sheet";
        public const string ALL_SHEETS = "All Sheets";
        public const string ALL_SHEETS_WITH_VIEWS = "All Sheets with Views";
        /// <summary>
        /// Keys under which the side XML file stores the chosen view types and the chosen view
        /// element ids; LoadSavedViewsToPlotData reads them back.
        /// </summary>
        public const string SELECTED_VIEW_TYPES = "SelectedViewTypes";
        public const string SELECTED_VIEW_TAGS = "SelectedViewTags";
        private const string CLASS_NAME = "WelvoDor.RevitNativeDoc.";
        private readonly RevitPlugin _revitPlugin;
        /// <summary>
        /// Sheet names of the running multi-sheet job. GetHyperlinks turns views into 1-based page
        /// numbers from their order here, so it only works after PlotLayoutToPubDoc has assigned
        /// this field.
        /// </summary>
        private string[] SheetNames;
        /// <summary>
        /// Set once the close notification has been sent for the current document, so OnDocClose
        /// reports each close only once; Initialize clears it when a different document is bound.
        /// </summary>
        private bool _onClosed;
        /// <summary>
        /// Progress form for the current job, set by PlotLayoutToPubDocStub; every use is
        /// null-checked, so jobs also run without one.
        /// </summary>
        private IProgressCallback _callback;
        /// <summary>
        /// Print setting that was current in Revit when the job started; each sheet starts from it,
        /// and it is put back after every sheet and at the end of the job.
        /// </summary>
        private IPrintSetting _nativePrintSettings;
        private Document _revitDoc;
        /// <summary>
        /// Views that sheet names are looked up in by GetViewByName; FilterSheets and the
        /// sheet-list helpers replace it, and ResetViewsToPlot clears it.
        /// </summary>
        private List<View> _viewsToPlot;
        private string[] _viewNamesToPlot;
        private List<View> _viewsToPlotCustom;
        private string[] _selectedViewTypes;
        public string[] OrderedViewNames;
        /// <summary>
        /// True while SubmitPrint runs, so ResetViewsToPlot cannot clear the view list during a
        /// print.
        /// </summary>
        private bool _printing;
        /// <summary>
        /// DPI to restore after 3D content was printed at reduced resolution; it stays 600 until
        /// Reduce3DContentDpi reads the printer's actual value.
        /// </summary>
        private int _oldDpi;

        #endregion

        #region GETTERS, SETTERS, & CLASS EVENTS

        /// <summary>
        /// Drops the progress form, so later plotting runs without progress updates or abort
        /// checks.
        /// </summary>
        public void ResetCallback()
        {
           _callback = null;
        }
        /// <summary>
        ///     For delegating between the Mirilix UI & MirilixRevitUI window.
        /// </summary>
        internal event PlotLayoutToPubDocDelegate PlotLayoutToPubDocEvent;

        /// <summary>
        /// Once any sheet reports a room export failure this stays true, because
        /// ExportRoomsToSpaces only assigns it while it is false; only the setter can clear it.
        /// </summary>
        public bool RoomsExportFailed { get; set; }

        public Document RevitDoc
        {
            get { return _revitDoc; }
        }

        public List<View> ViewsToPlot
        {
            get { return _viewsToPlot; }
            set { _viewsToPlot = value; }
        }

        public string[] ViewNamesToPlot
        {
            get { return _viewNamesToPlot; }
            set { _viewNamesToPlot = value; }
        }

        public List<View> ViewsToPlotCustom
        {
            get { return _viewsToPlotCustom; }
            set { _viewsToPlotCustom = value; }
        }

        /// <summary>
        /// Builds display keys for the custom view selection in the GetNameFromView form, for
        /// example 'FloorPlan: Level 1', in list order; returns null when no custom views were
        /// loaded.
        /// </summary>
        public string[] ViewNamesToPlotCustom
        {
            get
            {
                if (_viewsToPlotCustom == null)
                {
                    return null;
                }
                var tmp = new ArrayList();
                foreach (var view in _viewsToPlotCustom)
                {
                    tmp.Add(GetNameFromView(view));
                }
                return (string[])tmp.ToArray(typeof(string));
            }
        }
        public string[] SelectedViewTypes { get { return _selectedViewTypes; } set { _selectedViewTypes = value; } }

        #endregion

        #region Constructor - Destructor

        /// <summary>
        /// Binds the plugin and selects the native page setup type, but no document, so Initialize
        /// must supply one. The event is wired to the multi-sheet PlotLayoutToPubDoc so that
        /// PlotLayoutToPubDocStub can pass it to Form.Invoke.
        /// </summary>
        public RevitNativeDoc(APlugin pPlugin)
            : base(pPlugin)
        {
            _oldDpi = 600;


            PushbuttonPub.log.Debug(CLASS_NAME + "RevitNativeDoc()");
            _revitPlugin = (RevitPlugin)pPlugin;

            m_SelectedPageSetupType = pbPageSetupTypeEnu.pbPST_Native;


            _revitDoc = null;
            _onClosed = false;
           _callback = null;
           PlotLayoutToPubDocEvent += PlotLayoutToPubDoc;
        }

        #endregion

        #region Implemented methods

        /// <summary>
        ///     Resets the views and view names to plot.
        ///     This is done to ensure the correct sheets are collected for the next print job.
        /// </summary>
        public void ResetViewsToPlot()
        {
            // A print in progress still looks names up in _viewsToPlot, so the reset is skipped
            // rather than pulling the list away mid-job.
            if (_printing)
            {
                return;
            }
            _viewsToPlot = null;
            _viewNamesToPlot = null;
        }
        /// <summary>
        ///  Gets the title of a Revit document.
        /// </summary>
        public static string GetTheDocName(Document revitDocument)
        {
            // Returns the full path for saved documents and the title for documents never saved
            // (empty PathName); a null document, or any exception while reading, gives an empty
            // string.
            string theDocName = string.Empty;
            if (revitDocument != null)
            {
                try
                {
                    theDocName = revitDocument.PathName;
                    if (theDocName.Length == 0)
                    {
                        theDocName = revitDocument.Title;
                    }
                }
                catch (Exception)
                {
                    theDocName = string.Empty;
                }
            }
            return theDocName;
        }

        #region INITIALIZATION

        /// <summary>
        /// Binds the document and prepares the page setup; if any step throws, the error is logged
        /// and false is returned. Binding the same document again keeps _onClosed, so a close that
        /// was already reported is not reported again.
        /// </summary>
        public override bool Initialize(object pCadDoc)
        {
            bool rc = true;
            try
            {
                PushbuttonPub.log.Begin(CLASS_NAME + "Initialize()");
                if (!Equals(_revitDoc, pCadDoc))
                {
                    _onClosed = false;
                    _revitDoc = (Document)pCadDoc;
                }
                // The page setup object is created once and initialised again on every call so
                // that it sees the current document.
                if (m_oPageSetup == null)
                {
                    m_oPageSetup = new RevitPageSetup();
                }
                m_oPageSetup.Initialize(this);

                // Loads the saved view type and view id selection from the side XML file of the
                // document just bound.
                LoadSavedViewsToPlotData();
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err(e);
                rc = false;
            }
            finally
            {
                PushbuttonPub.log.End(rc.ToString());
            }
            return rc;
        }

        /// <summary>
        ///     Retrieves all the view names and view types currently stored in the XML file.
        /// </summary>
        protected void LoadSavedViewsToPlotData()
        {
            // Starts from null, so a document with no saved selection, or whose saved ids no
            // longer match a printable view, ends with no custom selection. Each stored tag is
            // compared with the string form of a view's id, and the break adds a view at most
            // once.
            _viewsToPlotCustom = null;
            string[] selectedViewFilters = null;

            _selectedViewTypes = GetNativeData(SELECTED_VIEW_TYPES);
            selectedViewFilters = GetNativeData(SELECTED_VIEW_TAGS);
            // Without stored ids there is nothing to match; the view types read above are kept
            // either way.
            if (selectedViewFilters == null)
            {
                return;
            }
            var mCollector = new FilteredElementCollector(_revitDoc);
            var temp = mCollector.OfClass(typeof(View));
            IList<Element> elements = mCollector.ToElements();
            foreach (var element in elements)
            {
                if (!(element is View))
                {
                    continue;
                }
                var view = (View)element;
                // Views Revit cannot print are skipped, so a saved id that points at an
                // unprintable view is dropped without notice.
                if (!view.CanBePrinted)
                {
                    continue;
                }
                var viewName = GetNameFromView(view);
                foreach (var filter in selectedViewFilters)
                {
                    if (filter != view.Id.ToString())
                    {
                        continue;
                    }
                    if (_viewsToPlotCustom == null)
                    {
                        _viewsToPlotCustom = new List<View>();
                    }
                    _viewsToPlotCustom.Add(view);
                    break;
                }
            }
        }

        /// <summary>
        /// Lists the sheet number of every printable sheet. As a side effect it replaces
        /// _viewsToPlot with those sheets in the same order, so the list and the returned numbers
        /// line up by index.
        /// </summary>
        protected List<string> GetAllSheetNames()
        {
            var list = new List<string>();
            _viewsToPlot = new List<View>();
            var mCollector = new FilteredElementCollector(_revitDoc);
            var temp = mCollector.OfClass(typeof(ViewSheet));
            IList<Element> elements = mCollector.ToElements();
            foreach (Element element in elements)
            {
                if (!(element is ViewSheet))
                {
                    continue;
                }
                var view = (ViewSheet)element;
                if (!view.CanBePrinted)
                {
                    continue;
                }
                list.Add(view.SheetNumber);
                _viewsToPlot.Add(view);
            }
            return list;
        }

        /// <summary>
        /// Works like GetAllSheetNames, but after each sheet number it appends the names of the
        /// views placed on that sheet, and those views follow their sheet in _viewsToPlot. Example:
        /// sheet A101 holding 'Level 1' and 'Section 1' yields A101, Level 1, Section 1.
        /// </summary>
        protected List<string> GetAllSheetWithViewsNames()
        {
            var list = new List<string>();
            _viewsToPlot = new List<View>();
            var mCollector = new FilteredElementCollector(_revitDoc);
            var temp = mCollector.OfClass(typeof(ViewSheet));
            IList<Element> elements = mCollector.ToElements();
            foreach (Element element in elements)
            {
                if (!(element is ViewSheet))
                {
                    continue;
                }
                var view = (ViewSheet)element;
                if (!view.CanBePrinted)
                {
                    continue;
                }
                list.Add(view.SheetNumber);
                _viewsToPlot.Add(view);
               if(!(view.Views is null))
                foreach (View v in view.Views)
                {
                    list.Add(v.Name);
                    _viewsToPlot.Add(v);
                }
            }
            return list;
        }
        #endregion

        /// <summary>
        /// Chooses which views a job can plot and returns their display entries; every branch
        /// except a missing active view also replaces _viewsToPlot. The default branch handles the
        /// current view: a sheet is listed by its number, any other view by its name.
        /// </summary>
        public override List<string> FilterSheets(string pSheetFilter)
        {
            var list = new List<string>();

            switch (pSheetFilter)
            {
                case ALL_SHEETS:
                    list = GetAllSheetNames();
                    break;
                case ALL_SHEETS_WITH_VIEWS:
                    list = GetAllSheetWithViewsNames();
                    break;               
                default:
                    // With no active view the list stays empty and _viewsToPlot keeps its previous
                    // contents.
                    if (_revitDoc.ActiveView == null)
                        return list;
                    _viewsToPlot = new List<View> { _revitDoc.ActiveView };
                    string str = _revitDoc.ActiveView.Name;
                   if (_revitDoc.ActiveView is ViewSheet)
                    {
                        str = ((ViewSheet)_revitDoc.ActiveView).SheetNumber;
                    }                    
                    list.Add(str);                    
                    break;
            }

            return list;
        }

        /// <summary>
        /// Converts page coordinates to PostScript points at 72 per inch, going through inches for
        /// metric documents. Example: 25.4 mm times 0.0393700787 is 1 inch, which gives 72 points;
        /// in a non-metric document 2 inches gives 144 points. It always reports success.
        /// </summary>
        public override bool TranslateCoordinates(double pXpos, double pYpos, out double pX, out double pY)
        {
            if (Unit() == "mm")
            {
                pX = pXpos * 0.0393700787 * 72;
                pY = pYpos * 0.0393700787 * 72;
            }
            else
            {
                pX = pXpos * 72;
                pY = pYpos * 72;
            }
            return true;
        }

        #region Native data

        /// <summary>
        /// Stores or removes one key in the document's side XML file. The file is read if it
        /// exists, the key is replaced by pData or removed when pData is null, and the whole file
        /// is written back. A null pData for a key that is absent returns true without touching the
        /// file. Any failure is logged and returns false.
        /// </summary>
        private bool SetNativeData2Xml(string pKey, string[] pData)
        {
            string filename = _revitDoc.PathName;
            try
            {
                // Unsaved documents have no path, so the file goes into a page-setup folder under
                // program data and is named after the document title.
                if (String.IsNullOrEmpty(filename))
                {
                    filename = GetTempXMLFileName(_revitDoc.Title);
                    if (String.IsNullOrEmpty(filename))
                    {
                        return false;
                    }
                }
                // The extension is added to the full name, so 'Tower.rvt' maps to 'Tower.rvt.bvl'.
                filename += ".bvl";
                var serializer = new XmlSerializer(typeof(BBParameters));
                var parameters = new BBParameters();
                // When the file does not exist, writing starts from an empty parameter set, so the
                // first write creates the file.
                if (File.Exists(filename))
                {
                    using (FileStream fs = new FileStream(
                       filename, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        parameters = (BBParameters)serializer.Deserialize(fs);
                    }
                }
                var parameter = parameters.GetParameter(pKey);
                if (parameter == null)
                {
                    if (pData == null)
                    {
                        return true;
                    }
                    parameter = new BBParameter(pKey);
                    parameters.Items.Add(parameter);
                }
                if (pData == null)
                {
                    parameters.Items.Remove(parameter);
                }
                else
                {
                    var data = pData.ToList<String>();
                    parameter.Data = data;
                }
                using (TextWriter writer = new StreamWriter(filename))
                {
                    serializer.Serialize(writer, parameters);
                }
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "SetNativeData2XML()", "Failure On Key: " + pKey, e);
                return false;
            }
            return (true);
        }

        /// <summary>
        /// Native data is kept only in the side XML file; see SetNativeData2Xml.
        /// </summary>
        public override bool SetNativeData(string pKey, string[] pData)
        {
            return (SetNativeData2Xml(pKey, pData));
        }


        /// <summary>
        /// Builds the side-file base path for unsaved documents under the product's program-data
        /// folder; the caller adds the extension.
        /// </summary>
        public string GetTempXMLFileName(string projectName)
        {
            string tempDir = Win32Util.ProgramDataProductFolder + "\\Pushbutton PDF\\Page Setup";
            string tempFileName = tempDir + "\\" + projectName;
            return tempFileName;
        }

        /// <summary>
        ///     Retrieves the selected views to plot from MirilixRevit.UI through the XML file.
        /// </summary>
        private string[] GetNativeDataFromXml(string pKey)
        {
            // Reads the same side file as SetNativeData2Xml. Returns null when the file does not
            // exist, when the key is absent, or when reading fails (the failure is logged);
            // otherwise it returns a new array of the stored strings.
            string[] data = null;
            try
            {
                string filename = _revitDoc.PathName;
                if (String.IsNullOrEmpty(filename))
                {
                    filename = GetTempXMLFileName(_revitDoc.Title);
                    if (String.IsNullOrEmpty(filename))
                    {
                        return null;
                    }
                }
                filename += ".bvl";
                var serializer = new XmlSerializer(typeof(BBParameters));
                var parameters = new BBParameters();
                if (File.Exists(filename))
                {
                    using (FileStream fs = new FileStream(
                       filename, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        parameters = (BBParameters)serializer.Deserialize(fs);
                    }
                }
                var parameter = parameters.GetParameter(pKey);
                if (parameter != null)
                {
                    data = parameter.Data.ToArray();
                }
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "GetNativeDataFromXML()", "Failure On Key: " + pKey, e);
            }
            return (data);
        }

        public override string[] GetNativeData(string pKey)
        {
            return (GetNativeDataFromXml(pKey));
        }
        #endregion


        public override bool GetPoint(out double pXpos, out double pYpos, string pLayout)
        {
            pXpos =
            pYpos = 0;
            return (true);
        }



        /// <summary>
        /// Switches Revit to the view named by pLayout, asks the user to drag an enclosing box, and
        /// returns the box's minimum and maximum X and Y; the box is also kept in
        /// _snapshotRectangle.
        /// </summary>
        public override bool GetRectangle(out double pX1, out double pY1, out double pX2, out double pY2, string pLayout)
        {
            pX1 = 0;
            pX2 = 0;
            pY1 = 0;
            pY2 = 0;
            var uiDoc = new UIDocument(_revitDoc);

            ChangeView(uiDoc, pLayout);

            Selection currSelection = uiDoc.Selection;
            _snapshotRectangle = currSelection.PickBox(PickBoxStyle.Enclosing, "Please select snapshot area");

            pX1 = _snapshotRectangle.Min.X;
            pY1 = _snapshotRectangle.Min.Y;
            pX2 = _snapshotRectangle.Max.X;
            pY2 = _snapshotRectangle.Max.Y;
            return (true);
        }

        /// <summary>
        /// Activates every view whose name occurs anywhere inside pLayout, so the last match in
        /// collector order wins, and a short view name such as 'A' matches any layout string
        /// containing that letter. If no view matches, the active view stays as it was.
        /// </summary>
        public void ChangeView(UIDocument uiDoc, string pLayout)
        {
            var mCollector = new FilteredElementCollector(_revitDoc);
           var temp = mCollector.OfClass(typeof(View));
            Element[] array = mCollector.ToArray<Element>();
            foreach (View view in array)
            {
                if (pLayout.Contains(view.Name))
                {
                    uiDoc.ActiveView = view;
                }
            }
        }

        public override bool Refresh()
        {
            return (true);
        }

        public override bool OpenDoc(ref object pNativeApp, string pFileName)
        {
            bool rc = false;
            return rc;
        }

        /// <summary>
        /// The creator entry is always added. File name, user, times and project information follow
        /// only when the TransferFileProperties setting is on, and both the creation and
        /// modification times are set to now. A document without project information gets the
        /// document info but no project entries.
        /// </summary>
        private void SetDocProperties(PubDoc pPubDoc)
        {
            pPubDoc.AddCustomInfo("Creator", PushbuttonPub.APP_NAME + " " + PushbuttonPub.GetVersionNumber(m_oPlugin.ProductCodes[0]));
            var conversionSettings = _revitPlugin.GlobalConversionSettings;
            if (conversionSettings.GetBool("TransferFileProperties"))
            {
                string fileName = Path.GetFileName(_revitDoc.PathName);
                string user = System.Environment.UserName;

                pPubDoc.SetDocInfo(fileName, user, System.DateTime.Now, System.DateTime.Now);
                var projectInfo = _revitDoc.ProjectInformation;
                if (projectInfo == null)
                {
                    return;
                }
                pPubDoc.AddCustomInfo("Client", projectInfo.ClientName);
                pPubDoc.AddCustomInfo("Project", projectInfo.Name);
                pPubDoc.AddCustomInfo("Project Issue Date", projectInfo.IssueDate);
                pPubDoc.AddCustomInfo("Project Status", projectInfo.Status);
                pPubDoc.AddCustomInfo("Project Address", projectInfo.Address);
                pPubDoc.AddCustomInfo("Project Number", projectInfo.Number);
            }
        }

        /// <summary>
        ///     Plots the selected layouts and adds them to the pubDoc.
        /// </summary>
        public override AddToPubDocResultEnu PlotLayoutToPubDoc(PubDoc pubDoc, string[] pSheetNames, JobOpts pJobOptions,
                                                                bool pSilent, bool pPlotByView, XmlTextWriter pXw,
                                                                string pOutFile)
        {
           // Plots each name in turn through the single-sheet overload and stops at the first
           // non-zero result. The print setting that was current before the job is captured before
           // the print driver is switched, and it is put back at the end.
           SetDocProperties(pubDoc);
            // Kept for GetHyperlinks, which maps views to page numbers by their index in this
            // array.
            this.SheetNames = pSheetNames;

            Document currentRevitDocument = RevitDoc;
            PrintManager printManager = currentRevitDocument.PrintManager;
            string printer = PushbuttonPub.GetPrinterName();
            // Captured before SelectNewPrintDriver changes the setup, so the original setting can
            // be restored afterwards.
            _nativePrintSettings = printManager.PrintSetup.CurrentPrintSetting;
            printManager.SelectNewPrintDriver(printer);

            // Zero means success; with no sheet names the loop is skipped, and zero is returned
            // after the setting is restored.
            AddToPubDocResultEnu pubDocAddResult = 0;
            if (pSheetNames != null && pSheetNames.Length > 0)
            {
                var iCount = 1;
                var iTotal = pSheetNames.Length;
                // Progress is split into iTotal + 1 equal steps, and the bar moves to the start of
                // each sheet before that sheet is plotted. Example: 3 sheets give a step of 25, so
                // the sheets start at 0, 25 and 50.
                var stepSize = (double)100 / (iTotal + 1);
                var stepTo = (double)0;
                foreach (string pSheetName in pSheetNames)
                {
                   if (_callback != null)
                        _callback.StepTo(stepTo);

                   string sheetName = LocalizeSheetName(pSheetName);

                    // Only the progress text is shortened: a name longer than 25 characters shows
                    // its first 25 characters followed by '...'. The full name is still plotted.
                    if (sheetName.Length > 25)
                    {
                        sheetName = sheetName.Substring(0, 25) + "...";
                    }

                   if (_callback != null)
                        _callback.SetText((string.Format(Resources.StrProcessingXofY,
                                                          sheetName,
                                                          iCount,
                                                          iTotal)));
                    // Pumps window messages so the progress form can repaint while Revit works on
                    // this thread.
                    if (_callback != null)
                        Application.DoEvents();

                    var conversionSettings = _revitPlugin.GlobalConversionSettings;
                    // Waits two seconds before every sheet after the first, and before the first
                    // sheet too when each page goes to its own PDF. The check compares names by
                    // value, so a later entry equal to the first name is not delayed.
                    if (pSheetNames[0] != pSheetName || conversionSettings.GetBool("OnePDFPerPage"))
                    {
                        Thread.Sleep(2000);
                    }
                    pubDocAddResult = PlotLayoutToPubDoc(pubDoc,
                                                         pSheetName,
                                                         pJobOptions,
                                                         pSilent,
                                                         pPlotByView,
                                                         pXw);
                    // The first non-zero result stops the whole run. The remaining sheets are not
                    // printed.
                    if (pubDocAddResult != 0)
                    {
                        break;
                    }
                   if (_callback != null)
                        Application.DoEvents();

                   // An abort request is checked only between sheets; the sheet just plotted stays
                   // in the document, and the run ends with the cancel result.
                   if (_callback != null)
                   {
                       if (_callback.IsAborting)
                       {
                           pubDocAddResult = AddToPubDocResultEnu.ADD_TO_PUBDOC_RC_ERROR_CANCEL;
                           break;
                       }
                       stepTo += stepSize;
                       Application.DoEvents();
                   }
                    iCount++;
                }
            }

            // Restoring the captured setting changes the document, so it needs a transaction;
            // failures here are swallowed so that the plot result is still returned.
            printManager = currentRevitDocument.PrintManager;

            try
            {
                using (Transaction transaction = new Transaction(currentRevitDocument))
                {
                    if (transaction.Start("Save native settings") == TransactionStatus.Started)
                    {
                        printManager.PrintSetup.CurrentPrintSetting = _nativePrintSettings;
                    }
                    transaction.Commit();
                }
                
            }
            catch (Exception)
            {
            }

            return (pubDocAddResult);
        }

        /// <summary>
        ///     Closes the Revit document within Revit.
        /// </summary>
        public override bool CloseDoc(bool pSave)
        {
            // Closes the document, saving it if asked; any exception is logged and returns false,
            // and a null document counts as success.
            bool rc = true;
            try
            {
                PushbuttonPub.log.Begin(CLASS_NAME + "CloseDoc()");
                if (_revitDoc != null)
                {
                    _revitDoc.Close(pSave);
                }
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err(e);
                return rc = false;
            }
            finally
            {
                PushbuttonPub.log.End(rc.ToString());
            }
            return true;
        }

        public override int SheetCount
        {
            // Number of pages for the WhatToPlot setting: 0 plots the current view, giving one
            // page; 1, 3 and 4 use the plugin's sheet list, giving 0 when that list is empty; any
            // other value, 2 included, gives 0.
            get
            {
                var conversionSettings = _revitPlugin.GlobalConversionSettings;
                var whatToPlotValue = conversionSettings.GetInt("WhatToPlot");
                switch (whatToPlotValue)
                {
                    case 0:
                        return 1;
                    case 1:
                    case 3:
                    case 4:
                        var selViews = _revitPlugin.GetSheetsToPlot();
                        if (selViews == null || selViews.Length == 0)
                        {
                            return 0;
                        }
                        return selViews.Length;                        
                }
                return 0;
            }
        }

        /// <summary>
        ///     Retrieves the sheet name of the sheet to be plotted.
        /// </summary>
        public override string GetSheetName(int pSheetNum)
        {
            // Indices start at 0; a missing list, or an index outside 0 to count-1, returns an
            // empty string instead of throwing.
            string[] sheetsList = _revitPlugin.GetSheetsToPlot();
            if (sheetsList == null || sheetsList.Length == 0)
            {
                return (string.Empty);
            }
            int count = sheetsList.Length;
            if (pSheetNum < 0 || pSheetNum >= count)
            {
                return (string.Empty);
            }
            string sheetName = sheetsList[pSheetNum];
            sheetName = LocalizeSheetName(sheetName);
            return sheetName;
        }
        /// <summary>
        /// Replaces a leading ViewType enum name and colon with the localized name and keeps the
        /// rest. Example: 'FloorPlan: Level 1' becomes the localized floor plan name followed by ':
        /// Level 1'. A string that starts with no enum name comes back unchanged. Replace acts on
        /// every occurrence of the prefix, not only the leading one.
        /// </summary>
        public string LocalizeSheetName(string sheetName)
        {
            var localizedSheetName = sheetName;
            Array viewTypes = Enum.GetNames(typeof(ViewType));
            if (viewTypes == null)
            {
                return localizedSheetName;
            }
            foreach (var viewType in viewTypes)
            {
                string viewTypePrefix = viewType + ":";
                int index = localizedSheetName.IndexOf(viewTypePrefix);
                if (index != 0)
                {
                    continue;
                }
                string localName = GetViewTypeNameLocalized((string)viewType);
                localizedSheetName = localizedSheetName.Replace(viewTypePrefix, localName + ":");
            }
            return localizedSheetName;
        }

        /// <summary>
        /// Returns the number of the first sheet whose 'number - name' text occurs anywhere in
        /// sheetId, or an empty string when none does. Example: 'DrawingSheet: A101 - Plan' yields
        /// A101.
        /// </summary>
        public string GetSheetNumber(string sheetId)
        {
            var sheetNumber = String.Empty;
            var mCollector = new FilteredElementCollector(_revitDoc);
            var temp = mCollector.OfClass(typeof(ViewSheet));
            IList<Element> elements = mCollector.ToElements();
            foreach (Element element in elements)
            {
                if (!(element is ViewSheet))
                {
                    continue;
                }
                var view = (ViewSheet)element;
                if (sheetId.IndexOf(view.SheetNumber + " - " + view.ViewName) != -1)
                {
                    sheetNumber = view.SheetNumber;
                    return sheetNumber;
                }
            }
            return sheetNumber;
        }

        /// <summary>
        /// Builds the key used throughout the class: the raw ViewType enum name and a colon,
        /// followed by 'number - name' for sheets or just the name for other views, e.g.
        /// 'DrawingSheet: A101 - Plan' or 'FloorPlan: Level 1'. GetViewByName and
        /// ViewNamesToPlotCustom depend on this exact form.
        /// </summary>
        public string GetNameFromView(View view)
        {
            var viewTypeName = GetViewTypeName(view.ViewType);
            var nameFromView = viewTypeName;
            if (view is ViewSheet)
            {
                nameFromView += ": " + ((ViewSheet)view).SheetNumber + " - " + view.ViewName;
            }
            else
            {
                nameFromView += ": " + view.ViewName;
            }
            return nameFromView;
        }

        /// <summary>
        /// Same layout as GetNameFromView but with the localized view type name; it is used for
        /// display, page labels and hyperlink matching.
        /// </summary>
        public string GetNameFromViewLocalized(View view)
        {
            var viewTypeName = GetViewTypeNameLocalized(view.ViewType);
            var nameFromView = viewTypeName;
            if (view is ViewSheet)
            {
                nameFromView += ": " + ((ViewSheet)view).SheetNumber + " - " + view.ViewName;
            }
            else
            {
                nameFromView += ": " + view.ViewName;
            }
            return nameFromView;
        }

        /// <summary>
        ///     Gets the name of the currently active view.
        /// </summary>
        public override string CurrentSheetName
        {
            // Any failure, for example no active view, is logged and yields an empty string; the
            // setter ignores its value.
            get
            {
                try
                {
                    return (GetNameFromViewLocalized(_revitDoc.ActiveView));
                }
                catch (Exception e)
                {
                    PushbuttonPub.log.Err(CLASS_NAME + "CurrentSheetName", "GET", e);
                    return "";
                }
            }
            set { }
        }

        public override string FullName
        {
            get { return (GetTheDocName(_revitDoc)); }
        }

        public override string Name
        {
            get { return (_revitDoc.Title); }
        }

        public override bool IsActive
        {
            // True once a document has been bound; nothing in this class sets it back to null.
            get { return (_revitDoc != null); }
        }

        /// <summary>
        /// Passes the close to the plugin, with the document's full name, only once per bound
        /// document.
        /// </summary>
        internal void OnDocClose()
        {
            if (_onClosed)
            {
                return;
            }
            _onClosed = true;
            m_oPlugin.OnDocCloseStub(FullName);
        }

        /// <summary>
        /// Finds a print setting by exact name among the print settings of the given document, or
        /// of the bound document when none is given; returns the first match, or null when there is
        /// none.
        /// </summary>
        private PrintSetting GetPrintSettings(string printSettingsName, Document revitDoc = null)
        {
            if(revitDoc == null)
                revitDoc = RevitDoc;

            PrintSetting printSettings = null;
            ICollection<ElementId> attributeList = revitDoc.GetPrintSettingIds();
            foreach (ElementId id1 in attributeList)
            {
                var element = revitDoc.GetElement(id1);
                var pSetting = element as PrintSetting;
                if (pSetting.Name == printSettingsName)
                {
                    printSettings = pSetting;
                    break;
                }
            }
            return printSettings;
        }

        #endregion
        #region PLOTTING

        /// <summary>
        ///     Gets the view name from the view selected on the UI.
        /// </summary>
        private View GetViewByName(string viewName)
        {
            // Compares the requested key with GetNameFromView of each view in _viewsToPlot.
            // Returns null when the list was never filled or has been reset, or when no key
            // matches exactly.
            View view = null;
            if (_viewsToPlot == null)
            {
                return null;
            }
            foreach (View v in _viewsToPlot)
            {
                string temp = GetNameFromView(v);
                if (temp != viewName)
                {
                    continue;
                }
                view = v;
                break;
            }
            return view;
        }

        /// <summary>
        /// Raw enum name, used in the non-localized keys.
        /// </summary>
        public string GetViewTypeName(ViewType viewType)
        {
            string viewTypeName = Enum.GetName(typeof(ViewType), viewType);
            return viewTypeName;
        }
        public string GetViewTypeNameLocalized(ViewType viewType)
        {
            string name = Enum.GetName(typeof(ViewType), viewType);
            return GetViewTypeNameLocalized(name);
        }
        /// <summary>
        /// Maps each listed ViewType enum name to its resource string; a name outside the list is
        /// returned unchanged.
        /// </summary>
        public string GetViewTypeNameLocalized(string viewType)
        {
            string viewTypeName;
            switch (viewType)
            {
                case "DrawingSheet":
                    viewTypeName = Resources.vtDrawingSheet;
                    break;
                case "ThreeD":
                    viewTypeName = Resources.vtThreeD;
                    break;
                case "FloorPlan":
                    viewTypeName = Resources.vtFloorPlan;
                    break;
                case "CeilingPlan":
                    viewTypeName = Resources.vtCeilingPlan;
                    break;
                case "Elevation":
                    viewTypeName = Resources.vtElevation;
                    break;
                case "Schedule":
                    viewTypeName = Resources.vtSchedule;
                    break;
                case "Report":
                    viewTypeName = Resources.vtReport;
                    break;
                case "DraftingView":
                    viewTypeName = Resources.vtDraftingView;
                    break;
                case "Legend":
                    viewTypeName = Resources.vtLegend;
                    break;
                case "EngineeringPlan":
                    viewTypeName = Resources.vtEngineeringPlan;
                    break;
                case "AreaPlan":
                    viewTypeName = Resources.vtAreaPlan;
                    break;
                case "Section":
                    viewTypeName = Resources.vtSection;
                    break;
                case "Detail":
                    viewTypeName = Resources.vtDetail;
                    break;
                case "CostReport":
                    viewTypeName = Resources.vtCostReport;
                    break;
                case "LoadsReport":
                    viewTypeName = Resources.vtLoadsReport;
                    break;
                case "PresureLossReport":
                    viewTypeName = Resources.vtPresureLossReport;
                    break;
                case "ColumnSchedule":
                    viewTypeName = Resources.vtColumnSchedule;
                    break;
                case "PanelSchedule":
                    viewTypeName = Resources.vtPanelSchedule;
                    break;
                case "Walkthrough":
                    viewTypeName = Resources.vtWalkthrough;
                    break;
                case "Rendering":
                    viewTypeName = Resources.vtRendering;
                    break;
                default:
                    viewTypeName = viewType;
                    break;
            }
            return viewTypeName;
        }
        #endregion

        /// <summary>
        /// Entry point for a plot job from the UI. It stores the form as the progress callback,
        /// runs the multi-sheet PlotLayoutToPubDoc through the form's Invoke so the job runs on the
        /// thread that owns the form, and returns its result. pCallback must implement
        /// IProgressCallback, or the cast throws.
        /// </summary>
        public AddToPubDocResultEnu PlotLayoutToPubDocStub(PubDoc pubDoc, string[] pSheetNames, JobOpts pJobOptions,
                                                                bool silent, bool plotByView, XmlTextWriter pXw,
                                                                string pOutputFile, Form pCallback)
        {
           _callback = (IProgressCallback)pCallback;
            var rc = (AddToPubDocResultEnu)pCallback.Invoke(PlotLayoutToPubDocEvent,
                                                            pubDoc, pSheetNames, pJobOptions,
                                                            silent, plotByView, pXw, pOutputFile);
            return rc;
        }

        /// <summary>
        ///     Determines the Revit Document unit type. Certain properties return different values than
        ///     expected depending on the unit type of a document.
        /// </summary>
        public string Unit()
        {
            // Metric display units give 'mm'; anything else, including no bound document, gives
            // the inch mark, which TranslateCoordinates treats as inches.
            if (_revitDoc != null && _revitDoc.DisplayUnitSystem == DisplayUnit.METRIC)
            {
                return "mm";
            }
            return "''";
        }

        /// <summary>
        ///     Sets the paper size of the page setup to the size of the sheet being printed.
        /// </summary>
        private void SetSheetNativeSize(PrintManager printManager, ViewSheet sheetToPrint, JobOpts pJobOptions)
        {
            // Views that are not sheets get no native sizing. The size comes from the sheet's
            // title block in tenths of a millimetre. When no title block matches, or no media fits
            // that size, the paper set by the page setup is kept.
            if (sheetToPrint == null)
            {
                return;
            }

            var width = -1.0;
            var height = -1.0;
            GetSheetSize(sheetToPrint, ref width, ref height);
            var pageSetup = (RevitPageSetup)m_oPageSetup;
            if (width != -1.0 && height != -1.0)
            {
                string paperType = pageSetup.MediaFromPaperSize((int)width, (int)height);
                if (!String.IsNullOrEmpty(paperType))
                {

                    pageSetup.SetPaperSize(printManager, paperType, (int)width, (int)height, pJobOptions);
                }
            }
        }

        /// <summary>
        /// With reduce false, the driver goes back to the saved DPI and the method returns true.
        /// With reduce true, only views that contain 3D data change: the current DPI is saved, the
        /// Reduce3DContentDPI setting is applied, and true is returned. Other views return false,
        /// so the caller knows there is nothing to restore.
        /// </summary>
        private bool Reduce3DContentDpi(View viewToPrint, bool reduce)
        {
            var printer = new SystemPrinter();
            if (!reduce)
            {
                printer.SetDriverName("MirilixPSDriver");
                printer.SetDPI(_oldDpi);
                return true;
            }
            bool contains3DData = Contains3DData(viewToPrint);
            if (!contains3DData)
            {
                return false;
            }
            printer.SetDriverName("MirilixPSDriver");
            _oldDpi = printer.GetDPI();
            var conversionSettings = _revitPlugin.GlobalConversionSettings;
            var old3DContentDpi = conversionSettings.GetInt("Reduce3DContentDPI");
            printer.SetDPI(old3DContentDpi);
            return true;
        }

        /// <summary>
        /// 3D content means a 3D view, a rendering, or a sheet with at least one placed 3D view or
        /// rendering; a sheet without placed views has none.
        /// </summary>
        private bool Contains3DData(View view)
        {
            if (view is View3D)
            {
                return true;
            }
            if (view is ViewSheet)
            {
                var viewSheet = (ViewSheet)view;
                if (viewSheet.Views == null)
                {
                    return false;
                }
                if (viewSheet.Views.Cast<View>().Any(childView => (childView is View3D) || childView.ViewType == ViewType.Rendering))
                {
                    return true;
                }
            }
            if (view.ViewType == ViewType.Rendering)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Per-user print-jobs folder under common application data, with the user name as the last
        /// folder; it is created if missing.
        /// </summary>
        private string GetBBPrintJobsPath()
        {
            string path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            path = Path.Combine(path, "Mirilix Software\\Print Jobs\\");
            path = Path.Combine(path, Environment.UserName);
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            return path;
        }

        /// <summary>
        /// Creates an empty marker file in the print-jobs folder, named from the PostScript file,
        /// e.g. 'job1.ps' gives '~job1~'. Returns the marker's path, or an empty string when it
        /// cannot be created, which the caller treats as an unwritable folder.
        /// </summary>
        private string CreatePlaceholderFile(string pPsFileName)
        {
            string placeholderFilePath = GetBBPrintJobsPath();
            string placeholderFileName = "~" + Path.GetFileNameWithoutExtension(pPsFileName) + "~";
            placeholderFileName = Path.Combine(placeholderFilePath, placeholderFileName);
            try
            {
                var fs = File.Create(placeholderFileName);
                fs.Close();
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err("RevitNativeDoc.CreatePlaceholderFile", "Error creating: " + placeholderFileName, e);
                placeholderFileName = String.Empty;
            }

            PushbuttonPub.log.Debug("RevitNativeDoc.CreatePlaceholderFile", "Placeholder = " + placeholderFileName);
            return placeholderFileName;
        }

        /// <summary>
        ///     Prints a single sheet or view to a PostScript file and adds it to the pubDoc.
        ///     Before the page is added, the page setup is applied and custom bookmarks, measurements,
        ///     tags, rooms as spaces, viewports and hyperlinks are collected for the sheet.
        /// </summary>
        private AddToPubDocResultEnu PlotLayoutToPubDoc(PubDoc pubDoc, string pSheetName, JobOpts pJobOptionsX, bool Silent, bool PlotByView, XmlTextWriter pXw)
        {
            // The sheet's page setup and AddPage use this copy rather than pJobOptionsX.
            JobOpts jobOptions = pJobOptionsX.Copy();
            var pubDocAddResult = (AddToPubDocResultEnu)0;

            Document currentRevitDocument = RevitDoc;
            // An empty name and an unknown name both return zero, which the caller treats as
            // success, so the job goes on with the next sheet; unknown names are reported to the
            // plugin in localized form.
            if (String.IsNullOrEmpty(pSheetName))
            {
                return (pubDocAddResult);
            }
            View viewToPrint = GetViewByName(pSheetName);
            if (viewToPrint == null)
            {
                string strSheetName = LocalizeSheetName(pSheetName);
                ((RevitPlugin)m_oPlugin).AddNotFoundView(strSheetName);
                PushbuttonPub.log.Err("Sheet not found: " + pSheetName);
                return (pubDocAddResult);
            }

            var conversionSettings = _revitPlugin.GlobalConversionSettings;
            PrintManager printManager = currentRevitDocument.PrintManager;
            var pageSetup = (RevitPageSetup)m_oPageSetup;

            // Each sheet starts from the setting captured when the job began.
            if (printManager.PrintSetup.CurrentPrintSetting != _nativePrintSettings)
            {
                printManager.PrintSetup.CurrentPrintSetting = _nativePrintSettings;
            }

            // A setting with the custom name left by an earlier sheet is removed first, because
            // the same name is saved again below. It must be current to be deleted, and then the
            // captured setting is put back; all of this runs in a transaction because it edits the
            // document.
            var customSettings = "BBCustomSettings";
            var bbSettings = GetPrintSettings(customSettings);
            if(bbSettings != null)
            using (Transaction transaction = new Transaction(currentRevitDocument))
            {
                if (transaction.Start("Save customPrint settings") == TransactionStatus.Started)
                {
                    printManager.PrintSetup.CurrentPrintSetting = bbSettings;
                    printManager.PrintSetup.Delete();
                    printManager = currentRevitDocument.PrintManager;
                    printManager.PrintSetup.CurrentPrintSetting = _nativePrintSettings;
                }
                transaction.Commit();
            }


            // Sets a non-public print-to-file field on the PrintManager through reflection; when
            // the field does not exist the step is skipped.
            var printToFileField = typeof(PrintManager).GetField("m_bPrintToFile",
                                                                 System.Reflection.BindingFlags.Instance |
                                                                 System.Reflection.BindingFlags.NonPublic);
            if (printToFileField != null)
            {
                printToFileField.SetValue(printManager, true);
            }

            // Applies the job's page setup to the PrintManager; for sheets under the native page
            // setup type, the paper is then resized to the sheet's title block.
            pageSetup.SetPageSetup(printManager, jobOptions, _revitDoc);

            if (viewToPrint is ViewSheet)
            {
                if (pageSetup.PageSetupType == pbPageSetupTypeEnu.pbPST_Native)
                {
                    SetSheetNativeSize(printManager, (ViewSheet)viewToPrint, jobOptions);
                }
            }

            // The Current range makes SubmitPrint print only the given view; the old range is put
            // back after printing.
            var oldPrintRange = printManager.PrintRange;
            printManager.PrintRange = PrintRange.Current;

            // We need to update all the windows so the vector conversions is able to execute.
            Application.DoEvents();

            // Temporary PostScript path that the print writes to; the measures, tags, spaces and
            // the final page all refer to this path.
            string psFileName = pubDoc.GetTempPsFileName() + ".ps";

           // Saves the prepared setup under the custom name and makes it current, so the print
           // uses a named setting; it is deleted again after printing.
           using (Transaction transaction = new Transaction(currentRevitDocument))
            {
                if (transaction.Start("Save custom settings") == TransactionStatus.Started)
                {
                    printManager.PrintSetup.SaveAs(customSettings);
                    bbSettings = GetPrintSettings(customSettings);
                    printManager.PrintSetup.CurrentPrintSetting = bbSettings;
                }
                transaction.Commit();
            }

            // Filled by room export; stays empty when rooms are not transferred or when the view
            // is neither a sheet nor a plan.
            Dictionary<string, KeyValuePair<List<PointF>, List<PointF>>>
                viewRooms = new Dictionary<string, KeyValuePair<List<PointF>, List<PointF>>>();

            // Maps view coordinates to page coordinates for this view, print setup and page setup;
            // bookmarks, viewport measures and hyperlinks all go through it.
            var transformCalculator = new TransformCalculator(viewToPrint, printManager, pageSetup);

            #region Handle SDK Bookmarks
            // Kind of view the current custom bookmark targets: 'ViewSheet' when its view info
            // contains 'Sheet', otherwise 'ViewPlan'. It is compared with the runtime type name of
            // the view being printed. A bookmark with no view-info entry keeps the kind set for
            // the previous bookmark.
            string viewBookmarkKey = null;

            foreach (var kvp in PubDoc.pubDocCustomBookmarks)
            {
                foreach (KeyValuePair<string, string> bookmark in PubDoc.bookmarkViewInfo)
                    if (bookmark.Key == kvp.Key)
                        if (bookmark.Value.Contains("Sheet"))
                            viewBookmarkKey = "ViewSheet";
                        else
                            viewBookmarkKey = "ViewPlan";
                var bookmarkCoordinates = PubDoc.pubDocCustomBookmarks[kvp.Key];
                if (viewToPrint.GetType().Name.ToString() == viewBookmarkKey)
                {
                    // The snapshot rectangle becomes page coordinates, stored as x1, y1, x2, y2; a
                    // key that was already processed keeps its first coordinates, so later
                    // matching views do not overwrite them.
                    PointF[] coordPoints = transformCalculator.TransformPointsOfSnapshot(bookmarkCoordinates);
                    
                    List<double> coords = new List<double>();
                    coords.Add((double)(coordPoints[0].X));
                    coords.Add((double)(coordPoints[0].Y));
                    coords.Add((double)(coordPoints[1].X));
                    coords.Add((double)(coordPoints[1].Y));
                    

                    if (!PubDoc.custBookmarksProcessedPoints.ContainsKey(kvp.Key))
                        PubDoc.custBookmarksProcessedPoints.Add(kvp.Key, coords);
                }
            }
            #endregion
            #region Set measures
            // Media units come from the media whose name equals the selected media, or from the
            // first media when none matches; with no media list the unit stays empty.
            var mediaName = pageSetup.Get("MediaName").ToString();
            var medias = pageSetup.Get("Medias") as List<Media>;
            var mediaUnit = string.Empty;
            if (medias != null)
            {
                var media = medias.FirstOrDefault(m => m.MediaName == mediaName) ?? medias.First();
                mediaUnit = media.Units.ToString();
            }

            // Length display unit and rounding accuracy of the document, passed with the measures
            // so they can be shown in the document's length units.
            DisplayUnitType displayUnitType = currentRevitDocument.GetUnits().GetFormatOptions(UnitType.UT_Length).DisplayUnits;
            double accuracy = currentRevitDocument.GetUnits().GetFormatOptions(UnitType.UT_Length).Accuracy;

            // Names the measure ViewPortWholePage and gives it zero corners, unlike the
            // per-viewport measures, which carry their own rectangles.
            pubDoc.AddMeasures(psFileName, transformCalculator.ScaleFactor, mediaUnit, displayUnitType.ToString(),
                               accuracy, "ViewPortWholePage", new PointF(0, 0), new PointF(0, 0));
            #endregion
            #region  Properties as tags & companies, rooms, hyperlinks & pure bookmarks.

            if (conversionSettings.GetBool("PropertiesAsTags"))
            {
                CreateTags(pubDoc, psFileName, viewToPrint);
            }

            // Skipped for family documents. When room export runs for a sheet, it also adds each
            // viewport's measure and destination, so the else branch supplies those only when
            // rooms are not exported.
            if (conversionSettings.GetBool("TransferRoomsToSpaces") && !currentRevitDocument.IsFamilyDocument)
            {
                AreaVolumeSettings areaVolumeSettings = AreaVolumeSettings.GetAreaVolumeSettings(RevitDoc);
                SpatialElementBoundaryLocation roomBoundaryLocation =
                    areaVolumeSettings.GetSpatialElementBoundaryLocation(SpatialElementType.Room);
                viewRooms = ExportRoomsToSpaces(pubDoc, currentRevitDocument, viewToPrint, conversionSettings, printManager,
                                                pageSetup, psFileName, roomBoundaryLocation, viewRooms, mediaUnit);
            }
            else if (viewToPrint is ViewSheet)
            {
                FilteredElementCollector filteredElement = new FilteredElementCollector(currentRevitDocument, viewToPrint.Id);
                filteredElement.OfCategory(BuiltInCategory.OST_Viewports);
                foreach (var element in filteredElement)
                {
                    AddViewPortMeasurements(element as Viewport, pubDoc, currentRevitDocument, viewToPrint, printManager,
                                            psFileName, transformCalculator, mediaUnit);
                }
            }

            // Hyperlink page numbers come from SheetNames, which the multi-sheet entry point sets.
            if (conversionSettings.GetBool("TransferHyperlinks"))
            {
                GetHyperlinks(pubDoc, viewToPrint, transformCalculator, printManager);
            }



            // Created before printing; if the folder cannot be written, the sheet is abandoned
            // with a folder error and nothing is printed.
            var placeholderFileName = CreatePlaceholderFile(psFileName);

            if (string.IsNullOrEmpty(placeholderFileName))
            {
                return pubDocAddResult = AddToPubDocResultEnu.ADD_TO_PUBDOC_RC_ERROR_NON_ACC_FOLDER;
            }
            #endregion
            printManager.PrintToFileName = psFileName;
            #region revit 3D Stuff

            bool changedDpi = false;

            // When 3D content reduction is on, the DPI is lowered only for views that contain 3D
            // data; changedDpi records whether it must be restored.
            if (conversionSettings.GetBool("Reduce3DContent"))
            {
                changedDpi = Reduce3DContentDpi(viewToPrint, true);
            }

            #endregion
            _printing = true;
            bool printFailed = false;
            #region SUBMIT USING REVIT PRINT API

            try
            {
                // Prints the view to psFileName using the current custom setting.
                printManager.SubmitPrint(viewToPrint);
                _printing = false;
            }
            catch (AccessViolationException exc)
            {
                // After an access violation, the custom setting is deleted, the captured setting
                // and DPI are restored, the user is told to restart Revit, and the job gets the
                // folder error, which stops the remaining sheets.
                using (var tx = new Transaction(currentRevitDocument))
                {
                    if (tx.Start("Deleting setup") == TransactionStatus.Started)
                    {
                        printManager.PrintSetup.Delete();
                    }
                    tx.Commit();
                }
                try
                {
                    if (_nativePrintSettings != null)
                    {
                        using (var tx = new Transaction(currentRevitDocument))
                        {
                            if (tx.Start("Save native print settings to current") == TransactionStatus.Started)
                            {
                                printManager = currentRevitDocument.PrintManager;
                                printManager.PrintSetup.CurrentPrintSetting = _nativePrintSettings;
                            }
                            tx.Commit();
                        }
                    }
                }
                catch (Exception e)
                {
                    PushbuttonPub.log.Err("Exception: " + e.Message + "\n\n while processing " + pSheetName);
                }
                if (changedDpi)
                {
                    Reduce3DContentDpi(viewToPrint, false);
                }
                _printing = false;
                PushbuttonPub.log.Err("SubmitPrint failed with AccessViolationException: " + exc.Message + "\n\n while processing " + pSheetName);
                string msg = "System exception while processing " + pSheetName + ".\n\nPossible cause: the media size too large for 3D plotting.\nThe Revit Application must be restarted!";
                MessageBox.Show(msg, "Access violation exception", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return pubDocAddResult = AddToPubDocResultEnu.ADD_TO_PUBDOC_RC_ERROR_NON_ACC_FOLDER;
            }
            catch (Exception exc)
            {
                // Any other print failure is logged, and after cleanup the sheet is not added as
                // a page.
                _printing = false;
                printFailed = true;
                PushbuttonPub.log.Err("SubmitPrint failed: " + exc.Message);
            }

            #endregion


            // Cleanup that runs after both success and an ordinary print failure: original DPI
            // first, then deletion of the custom setting that is still current, then the captured
            // setting, then the previous print range.
            if (changedDpi)
            {
                Reduce3DContentDpi(viewToPrint, false);
            }
            using (Transaction transaction = new Transaction(currentRevitDocument))
            {
                if (transaction.Start("Restore setup") == TransactionStatus.Started)
                {
                    printManager.PrintSetup.Delete();
                }
                transaction.Commit();
            }


            try
            {
                if (_nativePrintSettings != null)
                {
                    printManager = currentRevitDocument.PrintManager;
                    using (Transaction transaction = new Transaction(currentRevitDocument))
                    {
                        if (transaction.Start("Save native settings") == TransactionStatus.Started)
                        {
                            printManager.PrintSetup.CurrentPrintSetting = _nativePrintSettings;
                        }
                        transaction.Commit();
                    }
                }
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err("Exception: " + e.Message + "\n\n while processing " + pSheetName);
            }
            
            printManager.PrintRange = oldPrintRange;
            _printing = false;
            // The failure result is returned only after cleanup, so a failed sheet leaves Revit's
            // print setup as it was at job start.
            if (printFailed)
            {
                return pubDocAddResult = AddToPubDocResultEnu.ADD_TO_PUBDOC_RC_ERROR_FORMPDF_NON_ACC_FILE;
            }

            // We need to update all the windows so the vector conversions is able to execute.
            Application.DoEvents();
 
            // Strips pass-through bookmark blocks emitted by the print before the file becomes a
            // page.
            RemoveCreatedBookmarks(psFileName);
            // With LayoutAsPageLabel on, the page label is the localized name without the sheet
            // type prefix, e.g. 'A101 - Plan'.
            bool layoutAsPageLabel = conversionSettings.GetBool("LayoutAsPageLabel");
            int addPageRc;
            if (layoutAsPageLabel)
            {
                string pageLabel = RemoveSheetPrefix(GetNameFromViewLocalized(viewToPrint));
                addPageRc = pubDoc.AddPage(psFileName, 1, jobOptions, 0, pageLabel);
            }
            else
            {
                addPageRc = pubDoc.AddPage(psFileName, 1, jobOptions, 0);
            }

            // A non-zero code from AddPage is logged and returned as a file error, which ends the
            // job.
            if (addPageRc != 0)
            {
                PushbuttonPub.log.Err("Add postscript to pubdoc failed with code: " + addPageRc);
                return pubDocAddResult = AddToPubDocResultEnu.ADD_TO_PUBDOC_RC_ERROR_FORMPDF_NON_ACC_FILE;
            }
            // The name reported to the plugin keeps the sheet type prefix only when PrefixSheets
            // is set.
            string nameFromView = PrefixSheets ? GetNameFromViewLocalized(viewToPrint) : RemoveSheetPrefix(GetNameFromViewLocalized(viewToPrint));
            m_oPlugin.OnAddPageStub(pubDoc, nameFromView, Silent);

            // We need to update all the windows so the vector conversions is able to execute.
            Application.DoEvents();
            return pubDocAddResult;
        }
        /// <summary>
        /// Adds the parameters of every title block owned by the view, normally a sheet, to
        /// tagInfo; entries already present from the view are kept.
        /// </summary>
        public void CollectTitleBlockParams(View view, Dictionary<int, Tuple<string, string, object>> tagInfo)
        {
        
            IList<Element> familyInstances = new FilteredElementCollector(view.Document).OwnedByView(view.Id).
           OfClass(typeof(FamilyInstance)).OfCategory(BuiltInCategory.OST_TitleBlocks).ToElements();
            

            foreach (Element element in familyInstances)
            {
                AddParameterTagInfo(tagInfo, element.Parameters);
            }
        }


        /// <summary>
        /// Will add properties from parameterSet to key value pair.  Used for collecting tags from viewports & sheets.
        /// </summary>
        private static void AddParameterTagInfo(Dictionary<int, Tuple<string, string, object>> tagInfo, ParameterSet parameterSet)
        {
            // Each parameter becomes a tag keyed by its id, holding the display name, the storage
            // type name and the value.
            foreach (Parameter parameter in parameterSet)
            {
                string name = parameter.Definition.Name;
                object value = string.Empty;
                string storageType = parameter.StorageType.ToString();

                var key = parameter.Id.IntegerValue;
                // Renamed so the sheet issue date appears under the plain name.
                if (name == "Sheet Issue Date")
                {
                    name = "Issue Date";
                }

                // Strings and doubles are stored as read, and ids as ElementId. Integers listed by
                // name are turned into text: enum-backed ones become the enum member name, and the
                // yes/no ones become 'True' for 1 and 'False' for anything else; in both cases the
                // storage type becomes String. An integer with no matching enum member gives null
                // and is dropped below.
                switch (parameter.StorageType)
                {
                    case StorageType.String:
                        value = parameter.AsString();
                        break;
                    case StorageType.Double:
                        value = parameter.AsDouble();
                        break;
                    case StorageType.Integer:
                        value = parameter.AsInteger();
                        switch (parameter.StorageType)
                        {
                            case StorageType.String:
                                value = parameter.AsString();
                                break;
                            case StorageType.Double:
                                value = parameter.AsDouble();
                                break;
                            case StorageType.Integer:
                                value = parameter.AsInteger();
                                switch (name)
                                {
                                    case "Underlay":
                                        value = System.Enum.GetName(typeof(PlanViewPlane), value);
                                        storageType = StorageType.String.ToString();
                                        break;
                                    case "Discipline":
                                        value = System.Enum.GetName(typeof(ViewDiscipline), value);
                                        storageType = StorageType.String.ToString();
                                        break;
                                    case "Detail Level":
                                        value = System.Enum.GetName(typeof(ViewDetailLevel), value);
                                        storageType = StorageType.String.ToString();
                                        break;
                                    case "Parts Visibility":
                                        value = System.Enum.GetName(typeof(PartsVisibility), value);
                                        storageType = StorageType.String.ToString();
                                        break;
                                    case "Current Revision Issued":
                                        value = value.ToString() == "1" ? "True" : "False";
                                        storageType = StorageType.String.ToString();
                                        break;
                                    case "Crop View":
                                        value = value.ToString() == "1" ? "True" : "False";
                                        storageType = StorageType.String.ToString();
                                        break;
                                    case "Crop Region Visible":
                                        value = value.ToString() == "1" ? "True" : "False";
                                        storageType = StorageType.String.ToString();
                                        break;
                                    case "Annotation Crop":
                                        value = value.ToString() == "1" ? "True" : "False";
                                        storageType = StorageType.String.ToString();
                                        break;
                                }
                                break;
                            case StorageType.ElementId:
                                value = parameter.AsElementId();
                                break;
                        }
                        break;
                    case StorageType.ElementId:
                        value = parameter.AsElementId();
                        break;
                }

                //avoid empty and duplicated tags
                if (value == null || string.IsNullOrEmpty(value.ToString()) || tagInfo.ContainsKey(key))
                {
                    continue;
                }

                tagInfo.Add(key, new Tuple<string, string, object>(name, storageType, value));
            }
        }

        /// <summary>
        ///     Adds the parameters of the view, and for sheets those of the title block, as tags.
        /// </summary>
        private void CreateTags(PubDoc pubDoc, string psFileName, View view)
        {
            // View parameters go in first, so when a title block has a parameter with the same id,
            // the view's value is the one tagged.
            var tagInfo = new Dictionary<int, Tuple<string, string, object>>();

            //collect the properties from current View:
            AddParameterTagInfo(tagInfo, view.Parameters);

            //if it's viewSheet add also properties from titleBlock
            
            if (view is ViewSheet)
            {
                CollectTitleBlockParams(view, tagInfo);
            }
            pubDoc.AddTags(psFileName, tagInfo);
        }

        /// <summary>
        /// Removes every occurrence of the localized sheet type followed by ': '; with prefix P,
        /// 'P: A101 - Plan' becomes 'A101 - Plan'. Names of other view types are left unchanged.
        /// </summary>
        public string RemoveSheetPrefix(string name)
        {
            var prefix = GetLocalizedSheetTypeName() + ": ";
            return name.Replace(prefix, "");
        }
        public override string GetLocalizedSheetTypeName()
        {
            return Resources.vtDrawingSheet;
        }
        /// <summary>
        /// Collects every block from a pass-through Begin line through its EndDocument line into
        /// one string and keeps all other lines. The file is rewritten only when the collected text
        /// matches a pass-through with /Count, /Title and pdfmark, and the rewrite drops every
        /// pass-through block, not only the bookmark ones. When nothing matches, the file is left
        /// untouched.
        /// </summary>
        private void RemoveCreatedBookmarks(string psFileName)
        {
            var lines = File.ReadAllLines(psFileName);

            var newPsContents = new List<string>(lines.Length);

            int i = 0;
            bool insideCustomBookmark = false;
            var sb = new StringBuilder();

            // A Begin line with no later EndDocument sends the rest of the file into the removed
            // text.
            Regex beginPassThrough = new Regex(@"[%]{2}BeginDocument: Pscript_Win_PassThrough"),
                  endPassThrough = new Regex(@"[%]{2}EndDocument");

            Regex bookmarkRegex = new Regex(@"[%]{2}BeginDocument: Pscript_Win_PassThrough\[/Count \d /Title[\d\D]+pdfmark[\d\D]+[%]{2}EndDocument");

            while (i < lines.Count())
            {
                if (insideCustomBookmark)
                {
                    if (endPassThrough.IsMatch(lines[i]))
                    {
                        insideCustomBookmark = false;
                        sb.Append(lines[i++]); //consume this line so the End marker is collected with the pass-through block.
                    }
                    else
                    {
                        sb.Append(lines[i++]);
                    }
                    continue;
                }

                if (beginPassThrough.IsMatch(lines[i]))
                {
                    sb.Append(lines[i++]); //consume this line so the Begin marker is collected with the pass-through block.
                    insideCustomBookmark = true;
                }
                else
                {
                    newPsContents.Add(lines[i++]);
                }
            }

            // Lines are appended without separators, so the pattern can span several lines of one
            // block.
            bool willModify = bookmarkRegex.IsMatch(sb.ToString());

            if (willModify)
            {
                File.WriteAllLines(psFileName, newPsContents.ToArray());
            }
        }

        /// <summary>
        /// Works out the viewport's scale relative to its view and records the viewport measure and
        /// destination. The ratio is the viewport outline, inset by 0.01 on each side, over the
        /// view outline, taking the larger of the width and height ratios, divided by the view
        /// scale. Example: outline width 1.02, view width 100 and scale 100 give (1.02 - 0.02) /
        /// 100 / 100 = 0.0001.
        /// </summary>
        private void AddViewPortMeasurements(Viewport viewPort, PubDoc pubDoc, Document revitDoc, View viewToPrint, PrintManager printManager,
                                             string psFileName, TransformCalculator transformCalculator, string mediaUnit)
        {
            ElementId viewId = viewPort.ViewId;
            View view = (View)RevitDoc.GetElement(viewId);
            Outline viewportOutline = viewPort.GetBoxOutline();

            BoundingBoxUV viewBox = view.Outline;
            const double btwViewAndBorder = 0.01; //inch
            double scaleFactor = Math.Max((viewportOutline.MaximumPoint.X - btwViewAndBorder - viewportOutline.MinimumPoint.X - btwViewAndBorder) /
                                          (viewBox.Max.U - viewBox.Min.U),
                                          (viewportOutline.MaximumPoint.Y - btwViewAndBorder - viewportOutline.MinimumPoint.Y - btwViewAndBorder) /
                                          (viewBox.Max.V - viewBox.Min.V));
            scaleFactor /= view.Scale;

            CreateViewports(pubDoc, revitDoc, printManager, psFileName, transformCalculator, mediaUnit, view,
                            viewportOutline, scaleFactor);
        }
        /// <summary>
        /// Collects room outlines for the printed view and adds them to the PDF as spaces. A sheet
        /// gathers rooms from each viewport into viewRooms, making duplicate names unique; a plan
        /// view replaces viewRooms with its own rooms; other views pass on whatever viewRooms
        /// already holds. Failures from the collector or from any viewport set RoomsExportFailed,
        /// which is never cleared here.
        /// </summary>
        private Dictionary<string, KeyValuePair<List<PointF>, List<PointF>>> ExportRoomsToSpaces(PubDoc pubDoc, Document revitDoc, View viewToPrint,
                                                                                                 AConversionSettings globalConversionSettings, PrintManager printManager,
                                                                                                 RevitPageSetup pageSetup, string psFileName,
                                                                                                 SpatialElementBoundaryLocation spatialElementBoundaryLocation,
                                                                                                 Dictionary<string, KeyValuePair<List<PointF>, List<PointF>>>
                                                                                                     viewRooms, string mediaUnit)
        {
            var roomsCollector = new RoomsCollector(RevitDoc, viewToPrint, printManager, pageSetup);
            TransformCalculator transformCalculator = new TransformCalculator(viewToPrint, printManager, pageSetup);
            FilteredElementCollector filteredElement = new FilteredElementCollector(revitDoc, viewToPrint.Id);

            bool collectRoomHoles = globalConversionSettings.GetBool("TransferSubtractOpenings");
            bool exportFailed = false;


            bool isViewSheet = viewToPrint is ViewSheet;
            if (isViewSheet)
            {
                filteredElement.OfCategory(BuiltInCategory.OST_Viewports);
                foreach (var viewport in from objViewer in filteredElement
                                         select (Viewport)objViewer)
                {
                    var viewportRoomsFailed = GetViewportRooms(pubDoc, revitDoc, viewToPrint, printManager, pageSetup, psFileName,
                                                          spatialElementBoundaryLocation, viewRooms, transformCalculator, mediaUnit,
                                                          viewport, collectRoomHoles);

                    if (!exportFailed)
                        exportFailed = viewportRoomsFailed;
                }
            }
            else if (viewToPrint is ViewPlan)
            {
                viewRooms = roomsCollector.CollectRooms(RevitDoc, spatialElementBoundaryLocation, viewToPrint, collectRoomHoles, ViewportRotation.None);
            }

            if (!RoomsExportFailed)
                RoomsExportFailed = roomsCollector.RoomsExportFailed || exportFailed;

            // A null result from the collector means no spaces are added for this page.
            if (viewRooms == null) return viewRooms;

             pubDoc.AddSpaces(psFileName, viewRooms, globalConversionSettings.GetBool("TransferIncludeRoomArea"));

            return viewRooms;
        }

       
        /// <summary>
        /// Collects rooms for one viewport on a sheet. The view box is rotated with the viewport to
        /// find its minimum and maximum corners; from these come the scale (as in
        /// AddViewPortMeasurements) and an offset from view to sheet coordinates, multiplied by the
        /// view scale. Only plan views yield rooms, but every viewport gets its measure and
        /// destination. Returns whether room collection failed for this viewport.
        /// </summary>
        private bool GetViewportRooms(PubDoc pubDoc, Document revitDoc, View viewToPrint, PrintManager printManager,
                                      RevitPageSetup pageSetup, string psFileName, SpatialElementBoundaryLocation spatialElementBoundaryLocation,
                                      Dictionary<string, KeyValuePair<List<PointF>, List<PointF>>> viewRooms,
                                      TransformCalculator transformCalculator, string mediaUnit, Viewport viewPort, bool collectRoomHoles)
        {
           //get coordinates offset between the bottom-left of the view & the view box:
            ElementId viewId = viewPort.ViewId;
            ViewportRotation viewportRotation = viewPort.Rotation;

            var view = (View)RevitDoc.GetElement(viewId);

            Outline viewportOutline = viewPort.GetBoxOutline();
            BoundingBoxUV viewBox = view.Outline;

            PointF[] viewBoxCoords = new PointF[]
                                         {
                                             new PointF((float)viewBox.Min.U, (float)viewBox.Min.V),
                                             new PointF((float)viewBox.Max.U, (float)viewBox.Min.V),
                                             new PointF((float)viewBox.Max.U, (float)viewBox.Max.V),
                                             new PointF((float)viewBox.Min.U, (float)viewBox.Max.V)
                                         };
            PointF[] viewOriginPoints = new[] { new PointF(0, 0) };

            // Rotates the four corners about the origin by the viewport's rotation.
            viewBoxCoords = RoomsCollector.RotatePoints(viewPort.Rotation, viewBoxCoords, viewOriginPoints);

            PointF viewBoxMinimum = new PointF((float)viewBox.Min.U, (float)viewBox.Min.V);
            PointF viewBoxMaximum = new PointF((float)viewBox.Max.U, (float)viewBox.Max.V);

            //Assign Max/Min points based on rotation of the view:
            AssignMinMaxOfViewBox(viewPort, viewBoxCoords, ref viewBoxMinimum, ref viewBoxMaximum);

            const double opacity = 0.01; //inch
            double scaleFactor = Math.Max((viewportOutline.MaximumPoint.X - opacity - viewportOutline.MinimumPoint.X - opacity) /
                                          (viewBoxMaximum.X - viewBoxMinimum.X),
                                          (viewportOutline.MaximumPoint.Y - opacity - viewportOutline.MinimumPoint.Y - opacity) /
                                          (viewBoxMaximum.Y - viewBoxMinimum.Y));
            double offsetX = viewportOutline.MinimumPoint.X + opacity - viewBoxMinimum.X;
            double offsetY = viewportOutline.MinimumPoint.Y + opacity - viewBoxMinimum.Y;
            scaleFactor /= view.Scale;
            offsetX *= view.Scale;
            offsetY *= view.Scale;

            RoomsCollector roomsCollector = new RoomsCollector(RevitDoc, view, printManager, pageSetup, scaleFactor, offsetX, offsetY,
                                                            viewToPrint);

            if (view is ViewPlan)
            {
                Dictionary<string, KeyValuePair<List<PointF>, List<PointF>>> roomCoords = roomsCollector.CollectRooms(RevitDoc, spatialElementBoundaryLocation, view, collectRoomHoles,viewportRotation);
                foreach (var roomCoord in roomCoords)
                {
                    var roomName = roomCoord.Key;
                    int i = 1;
                    // A room name already used on this sheet gets a numeric suffix: a second
                    // 'Office' becomes 'Office-1', a third 'Office-2'.
                    while (viewRooms.ContainsKey(roomName))
                    {
                        roomName = roomCoord.Key + "-" + i;
                        i++;
                    }
                    viewRooms.Add(roomName, roomCoord.Value);
                }
            }

            
            CreateViewports(pubDoc, revitDoc, printManager, psFileName, transformCalculator, mediaUnit, view, viewportOutline, scaleFactor);
            return roomsCollector.RoomsExportFailed;
        }

        /// <summary>
        /// An unrotated viewport keeps the box passed in. For a rotated one, the minimum is the
        /// corner with the smallest X, ties going to the smaller Y, and the maximum is the corner
        /// with the largest X, ties going to the larger Y. Example: corners (0,0), (0,2), (-3,2),
        /// (-3,0) give minimum (-3,0) and maximum (0,2).
        /// </summary>
        private static void AssignMinMaxOfViewBox(Viewport viewPort, PointF[] viewBoxCoords, ref PointF viewBoxMinimum, ref PointF viewBoxMaximum)
        {
            if (viewPort.Rotation != ViewportRotation.None)
            {
                float xMin = float.MaxValue;
                float xMax = float.MinValue;

                foreach (PointF corner in viewBoxCoords)
                {
                    if (corner.X < xMin)
                    {
                        xMin = corner.X;
                        viewBoxMinimum = corner;
                    }
                    if (corner.X == xMin && corner.Y < viewBoxMinimum.Y)
                    {
                        viewBoxMinimum = corner;
                    }

                    if (corner.X > xMax)
                    {
                        xMax = corner.X;
                        viewBoxMaximum = corner;
                    }
                    if (corner.X == xMax && corner.Y > viewBoxMaximum.Y)
                    {
                        viewBoxMaximum = corner;
                    }
                }
            }
        }

        /// <summary>
        /// Transforms the viewport's outline corners to page coordinates in the same order as
        /// hyperlinks: to the view origin, scale, optional zoom, then offset. The measure uses the
        /// page scale divided by the viewport's scaleFactor, and the same rectangle becomes a
        /// destination named after the view.
        /// </summary>
        private void CreateViewports(PubDoc pubDoc, Document revitDoc, PrintManager printManager, string psFileName,
                                     TransformCalculator transformCalculator, string mediaUnit, View view, Outline viewportOutline, double scaleFactor)
        {
            PointF viewportMin = new PointF((float)viewportOutline.MinimumPoint.X, (float)viewportOutline.MinimumPoint.Y);
            PointF viewportMax = new PointF((float)viewportOutline.MaximumPoint.X, (float)viewportOutline.MaximumPoint.Y);
            PointF[] viewportPoints = new[] { viewportMin, viewportMax };

            transformCalculator.TranslateToViewOrigin.TransformPoints(viewportPoints);
            transformCalculator.ScaleMatrix.TransformPoints(viewportPoints);
            if (printManager.PrintSetup.CurrentPrintSetting.PrintParameters.ZoomType == ZoomType.Zoom)
            {
                ZoomPoints(ref viewportPoints, transformCalculator, printManager);
            }
            transformCalculator.OffsetMatrix.TransformPoints(viewportPoints);

            DisplayUnitType displayUnitType = revitDoc.GetUnits().GetFormatOptions(UnitType.UT_Length).DisplayUnits;
            double accuracy = revitDoc.GetUnits().GetFormatOptions(UnitType.UT_Length).Accuracy;

            pubDoc.AddMeasures(psFileName, transformCalculator.ScaleFactor / scaleFactor, mediaUnit, displayUnitType.ToString(), accuracy, view.Name,
                               viewportPoints[0], viewportPoints[1]);

            pubDoc.AddDestination(psFileName, view.Name, viewportPoints[0], viewportPoints[1]);
        }

        /// <summary>
        /// For centred paper, points are shifted by half the print area, zoomed and shifted back,
        /// so the zoom acts about the centre of the print area; otherwise it acts about the origin.
        /// Example: print area 100 by 80, point (60,40) and a zoom that halves distances give
        /// (10,0), then (5,0), then (55,40).
        /// </summary>
        private void ZoomPoints(ref PointF[] pts, TransformCalculator transformCalculator, PrintManager printManager)
        {
            //Zoom-to-fit plus center therefore to center we need to translate points to zero by subtracting half print area.
            if (printManager.PrintSetup.CurrentPrintSetting.PrintParameters.PaperPlacement == PaperPlacementType.Center)
            {
                pts = pts.Select(x => new PointF(
                    (float)(x.X - transformCalculator.PrintAreaWidth / 2),
                    (float)(x.Y - transformCalculator.PrintAreaHeight / 2))
                    ).ToArray();
                transformCalculator.ZoomMatrix.TransformPoints(pts);
                pts = pts.Select(x => new PointF(
                    (float)(x.X + transformCalculator.PrintAreaWidth / 2),
                    (float)(x.Y + transformCalculator.PrintAreaHeight / 2))
                    ).ToArray();
            }
            else
            {
                transformCalculator.ZoomMatrix.TransformPoints(pts);
            }
        }

        private static int GetMilliSecondsFromRegistry(string pName, int pDefault)
        {
           var iTimeout = pDefault;

            RegistryKey HKCU = Registry.CurrentUser.CreateSubKey("software\\mirilix software\\Pushbutton PDF\\Revit");
            if (HKCU != null)
            {
                var sTimeout = HKCU.GetValue(pName) as string;
                if (string.IsNullOrEmpty(sTimeout))
                {
                    HKCU.SetValue(pName, pDefault.ToString(System.Globalization.CultureInfo.InvariantCulture));
                }
                else
                {
                    iTimeout = Convert.ToInt32(sTimeout);
                }
                HKCU.Close();
            }
            return (iTimeout);
        }

        /// <summary>
        /// Reads the sheet size from the title block whose sheet number matches and converts
        /// Revit's feet to tenths of a millimetre, rounded to the nearest millimetre. Example:
        /// 2.7592 ft is 33.110 in, or 841.0 mm, stored as 8410. Both values stay -1 when no title
        /// block matches; with several matches, the last one wins.
        /// </summary>
        private void GetSheetSize(ViewSheet sheet, ref double width, ref double height)
        {
            width = height = -1;
            FilteredElementCollector coll =
                new FilteredElementCollector(_revitDoc);
            coll.OfCategory(BuiltInCategory.OST_TitleBlocks);
            coll.OfClass(typeof(FamilyInstance));

			Parameter param;
            foreach (FamilyInstance fi in coll)
            {
                param = fi.get_Parameter(BuiltInParameter.SHEET_NUMBER);
                string sheetNumber = param.AsString();
                if (sheetNumber != sheet.SheetNumber)
                    continue;

                param = fi.get_Parameter(BuiltInParameter.SHEET_WIDTH);
                width = param.AsDouble();
                width = width * 12;
                width = ((int)((width * 25.4) + 0.5)) * 10;
                param = fi.get_Parameter(BuiltInParameter.SHEET_HEIGHT);
                height = param.AsDouble();

                height = height * 12;
                height = ((int)((height * 25.4) + 0.5)) * 10;
            }
        }

        /// <summary>
        /// Adds links from view markers and levels shown in the view to the pages of their target
        /// views. Each element's box in the view is flattened to two points and sent through the
        /// same transforms as viewports. Page numbers are 1-based positions in SheetNames, so a
        /// link is only added when both the printed view and the target are part of this job.
        /// </summary>
        private void GetHyperlinks(PubDoc pubDoc, View view, TransformCalculator transformCalculator, PrintManager printManager)
        {
            Document revitDoc = view.Document;
            List<Element> hyperLinks = new FilteredElementCollector(revitDoc, view.Id).WhereElementIsNotElementType().
                OfCategory(BuiltInCategory.OST_Viewers).ToList();
            List<Element> levels = new FilteredElementCollector(revitDoc, view.Id).WhereElementIsNotElementType().
                OfCategory(BuiltInCategory.OST_Levels).ToList();
            hyperLinks.AddRange(levels);
            string viewName = GetNameFromViewLocalized(view);

            foreach (Element element in hyperLinks)
            {
                // The element's id parameter names the view or level it refers to.
                ElementId refViewId = element.get_Parameter(BuiltInParameter.ID_PARAM).AsElementId();

                Element refView = revitDoc.GetElement(refViewId);
                BoundingBoxXYZ bBox = element.get_BoundingBox(view);
                if (bBox == null)
                    continue;

                PointF[] points = GetHyperlinkPoints(element, bBox);
                transformCalculator.TranslateToViewOrigin.TransformPoints(points);
                transformCalculator.ScaleMatrix.TransformPoints(points);
                if (printManager.PrintSetup.CurrentPrintSetting.PrintParameters.ZoomType == ZoomType.Zoom)
                {
                    ZoomPoints(ref points, transformCalculator, printManager);
                }
                transformCalculator.OffsetMatrix.TransformPoints(points);
                string bookmarkName = string.Empty;

                // Section-type views link to their localized key, and levels link to the floor
                // plan carrying the level's name. Any other target leaves the name empty, so it
                // cannot match a non-empty sheet name and no link is made.
                if (refView.GetType() == typeof(ViewSection))
                {
                    bookmarkName = GetNameFromViewLocalized((View)refView);
                }
                else if (refView.GetType() == typeof(Level))
                {
                    bookmarkName = Resources.vtFloorPlan + ": " + refView.Name;
                }

                int pageIndex = 0;
                int refIndex = 0;

                // When several entries match, the last one wins; an entry equal to the printed
                // view is never taken as the target.
                for (int i = 0; i < SheetNames.Count(); i++)
                {
                    if (LocalizeSheetName(SheetNames[i]) == viewName)
                    {
                        pageIndex = i + 1;
                    }
                    else if (LocalizeSheetName(SheetNames[i]) == bookmarkName)
                    {
                        refIndex = i + 1;
                    }
                }

                // Sheet number shown with the link, or '-' when the target has none.
                var viewRef = refView.get_Parameter(BuiltInParameter.VIEWER_SHEET_NUMBER);
                string refNumber = "-";
                if (viewRef != null)
                    refNumber = viewRef.AsString() ?? "-";

                if (pageIndex != 0 && refIndex != 0)
                {

                    pubDoc.AddHyperlinkInfo(pageIndex, points[0].X, points[0].Y, points[1].X, points[1].Y,
                                            refIndex, bookmarkName.Replace(Resources.vtFloorPlan + ": ", ""), refNumber);
                }
            }
        }

        /// <summary>
        /// Projects the 3D box onto its flat plane: no Z extent gives X and Y, no Y extent gives X
        /// and Z, no X extent gives Y and Z. A box flat in none of these returns two points at the
        /// origin.
        /// </summary>
        private PointF[] GetHyperlinkPoints(Element viewer, BoundingBoxXYZ bBox)
        {
            var opts = new Options();
            GeometryElement geo = viewer.get_Geometry(opts);

            PointF p1 = new PointF();
            PointF p2 = new PointF();

            const double precision = 0.00000000001;

            if ((bBox.Max.Z - bBox.Min.Z) < precision)
            {
                p1 = new PointF((float)bBox.Min.X, (float)bBox.Min.Y);
                p2 = new PointF((float)bBox.Max.X, (float)bBox.Max.Y);
            }
            else if ((bBox.Max.Y - bBox.Min.Y) < precision)
            {
                p1 = new PointF((float)bBox.Min.X, (float)bBox.Min.Z);
                p2 = new PointF((float)bBox.Max.X, (float)bBox.Max.Z);
            }
            else if ((bBox.Max.X - bBox.Min.X) < precision)
            {
                p1 = new PointF((float)bBox.Min.Y, (float)bBox.Min.Z);
                p2 = new PointF((float)bBox.Max.Y, (float)bBox.Max.Z);
            }

            PointF[] points = new[] { p1, p2 };
            return points;
        }

        /// <summary>
        /// Signature of the multi-sheet PlotLayoutToPubDoc, so the event can be passed to
        /// Form.Invoke together with the job arguments.
        /// </summary>
        internal delegate AddToPubDocResultEnu PlotLayoutToPubDocDelegate(PubDoc pubDoc, string[] pSheetNames, JobOpts pJobOptions,
                                                                          bool silent, bool plotByView, XmlTextWriter pXw,
                                                                          string pOutputFile);
    }
}
