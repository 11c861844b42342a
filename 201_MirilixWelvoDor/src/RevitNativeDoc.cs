/*
 * Connects a Revit document to the publishing framework: it lists printable sheets and views,
 * keeps per-project view selections in an XML side file, and turns each chosen view into a
 * PostScript page added to a PubDoc. The public PlotLayoutToPubDoc captures the current print
 * setting, switches to the plugin's printer, optionally copies linked rooms, then hands each sheet
 * name to the private overload. That overload configures a working print setting inside Revit
 * transactions, adds measures, tags, room spaces, viewport destinations and hyperlinks, submits
 * the print, waits for the spooled file and appends it as a page. Names are resolved only against
 * _viewsToPlot, so FilterSheets or the ViewsToPlot setter must fill it before plotting. Fields
 * such as _nativePrintSettings, _oldDpi, _currentDpi, _callback and _printing carry state between
 * the run loop and its helpers.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Resources;
using System.IO;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.Exceptions;

using Mirilix.Core.Analytics;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Brand;
using Mirilix.Windows.Utilities.UI;
using Mirilix.Core.Utilities.Interfaces;

using Mirilix.Brewery;

using Mirilix.Plugin.Localization;

using SelviDex;

using Microsoft.Win32;

using View = Autodesk.Revit.DB.View;
using AnalyticsCategory = Mirilix.Core.Utilities.Dependencies.AnalyticsCategory;


namespace Mirilix.WelvoDor
{
    public class RevitNativeDoc : ANativeDoc
    {
        /// <summary>
        /// FilterSheets switches on these three display strings; any other string is handled like
        /// the current view or sheet.
        /// </summary>
        public const string CURRENT_VIEW_OR_SHEET = "Current View/Sheet";
        public const string ALL_SHEETS = "All Sheets";
        public const string ALL_SHEETS_WITH_VIEWS = "All Sheets with Views";
        /// <summary>
        /// Side-file keys for the selected view types and the selected view element ids;
        /// ExportSelectedViews also writes copies under locale-suffixed keys.
        /// </summary>
        public const string SELECTED_VIEW_TYPES = "SelectedViewTypes";
        public const string SELECTED_VIEW_TAGS = "SelectedViewTags";

        private const string CLASS_NAME = "WelvoDor.RevitNativeDoc.";

        private readonly RevitPlugin _revitPlugin;
        /// <summary>
        /// Has the same signature as the public PlotLayoutToPubDoc, so that method can be
        /// subscribed to PlotLayoutToPubDocEvent and run through the progress form's Invoke in
        /// PlotLayoutToPubDocStub.
        /// </summary>
        internal delegate AddToPubDocResultEnu PlotLayoutToPubDocDelegate(PubDoc pubDoc, string[] pSheetNames, JobOpts pJobOptions, bool silent, bool plotByView, XmlTextWriter pXw, string pOutputFile);
        /// <summary>
        /// Holds the sheet names of the current public plot call; GetHyperlinks turns view titles
        /// into 1-based positions in this array.
        /// </summary>
        private string[] SheetNames;
        /// <summary>
        /// Looked up again on every access; callers use ?. so analytics calls are skipped when
        /// there is no worker or no analytics object.
        /// </summary>
        private IAnalytics _analytics => UtilitiesFactory.Worker?.GetAnalytics();
        /// <summary>
        /// Makes OnDocClose notify the plugin at most once per bound document; Initialize clears it
        /// only when a different document is bound.
        /// </summary>
        bool _onClosed;
        /// <summary>
        /// Corners of the box most recently picked by the user in GetRectangle.
        /// </summary>
        public Autodesk.Revit.UI.Selection.PickedBox _snapshotRectangle;

        /// <summary>
        /// _oldDpi is the driver DPI read at the start of a plot run, and _currentDpi is the DPI
        /// now applied; Reduce3DContentDpi compares against _currentDpi so it reselects the driver
        /// only when the value changes.
        /// </summary>
        private int _oldDpi;
        private int _currentDpi;

        /// <summary>
        /// Without a progress form the plot loop skips progress text, cancel checks and message
        /// pumping.
        /// </summary>
        public void ResetCallback()
        {
            _callback = null;
        }
        /// <summary>
        /// Set only by PlotLayoutToPubDocStub and cleared only by ResetCallback, so it persists
        /// across runs until reset.
        /// </summary>
        private IProgressCallback _callback;
        internal event PlotLayoutToPubDocDelegate PlotLayoutToPubDocEvent;
        /// <summary>
        /// Set by the progress form's cancel button and read after each sheet, so a cancel takes
        /// effect only between sheets.
        /// </summary>
        private bool _formProgressCancelClicked;


        /// <summary>
        /// The print setting that was current before the run switched drivers; each sheet starts
        /// from it and the end of the run restores it.
        /// </summary>
        private IPrintSetting _nativePrintSettings;

        /// <summary>
        /// Once set to true it stays true, because ExportRoomsToSpaces assigns it only while it is
        /// false; callers read it to decide on a warning at the end.
        /// </summary>
        public bool RoomsExportFailed { get; set; }

        /// <summary>
        /// Replaced by a new empty list at the start of every public PlotLayoutToPubDoc call and
        /// filled with the names of sheets whose conversion did not succeed.
        /// </summary>
        public List<string> FailedToConvertSheetsList { get; private set; }

        /// <summary>
        /// With the list null, the next run's check of whether every requested sheet failed before
        /// evaluates to false.
        /// </summary>
        public void ClearSheetPsCollections()
        {
            FailedToConvertSheetsList = null;
        }

        #region Initialize and Close

        /// <summary>
        /// Leaves the instance unbound: _revitDoc stays null until Initialize, so members that read
        /// the document must not run before then.
        /// </summary>
        public RevitNativeDoc(APlugin pPlugin)
            : base(pPlugin)
        {
            PushbuttonPub.log.Debug("WelvoDor.RevitNativeDoc.RevitNativeDoc()", "Constructor");

            //
            // Revit plugin
            //
            _revitPlugin = (RevitPlugin)pPlugin;

            //
            // Set default
            //
            m_SelectedPageSetupType = pbPageSetupTypeEnu.pbNativePageSetup;

            //
            // Revit Native document
            //
            _revitDoc = null;
            _onClosed = false;
            _callback = null;

            // set the delegate for the window messages handler.
            PlotLayoutToPubDocEvent += PlotLayoutToPubDoc;

            // The handler subscribed above makes raising PlotLayoutToPubDocEvent call this
            // instance's public PlotLayoutToPubDoc.
            _formProgressCancelClicked = false;
        }

        /// <summary>
        /// True only while SubmitPrint is running inside the per-sheet step.
        /// </summary>
        private bool _printing;
        /// <summary>
        /// A call made while a print is being submitted leaves the lists intact; otherwise
        /// GetViewByName returns null for every name until the list is filled again.
        /// </summary>
        public void ResetViewsToPlot()
        {
            if (_printing)
                return;

            _viewsToPlot = null;
            _viewNamesToPlot = null;
        }

        /// <summary>
        /// Prefers the saved file path; an unsaved document has an empty PathName, so its Title is
        /// used. A null document or any exception yields an empty string.
        /// </summary>
        public static string GetTheDocName(Autodesk.Revit.DB.Document revitDocument)
        {

            string theName = String.Empty;

            if (revitDocument != null)
            {
                try
                {
                    theName = revitDocument.PathName;

                    if (theName.Length == 0)
                    {
                        theName = revitDocument.Title;
                    }
                }
                catch (System.Exception)
                {
                    theName = String.Empty;
                }
            }

            return theName;
        }

        private Document _revitDoc = null;

        public Document RevitDoc
        {
            get { return _revitDoc; }
        }

        /// <summary>
        /// The page setup object is created once and reinitialized on every call, then the saved
        /// view selection is reloaded. Any exception is logged and makes the method return false.
        /// </summary>
        public override bool Initialize(object pCadDoc)
        {

            bool bDone = true;

            try
            {
                PushbuttonPub.log.Begin("WelvoDor.RevitNativeDoc.Initialize()");

                // Only a change of document resets _onClosed, so re-initializing with the same
                // document cannot make a finished close notification fire again.
                if (!object.Equals(_revitDoc, pCadDoc))
                {
                    _onClosed = false;
                    _revitDoc = (Autodesk.Revit.DB.Document)pCadDoc;
                }

                if (m_oPageSetup == null)
                { m_oPageSetup = new RevitPageSetup(); }

                m_oPageSetup.Initialize(this);

                LoadSavedViewsToPlotData();

            }
            catch (System.Exception ex)
            {
                PushbuttonPub.log.Err(ex);
                bDone = false;
            }
            finally
            {
                PushbuttonPub.log.End(bDone.ToString());
            }

            return bDone;
        }
        /// <summary>
        /// _viewsToPlot is the list that plot names are resolved against, _viewNamesToPlot its
        /// names as set by callers, and _viewsToPlotCustom the user's saved selection.
        /// </summary>
        protected List<View> _viewsToPlot = null;
        protected string[] _viewNamesToPlot = null;
        protected List<View> _viewsToPlotCustom = null;

        /// <summary>
        /// Also reloads _selectedViewTypes. Stored entries are element id strings; each printable
        /// view whose Id.ToString equals one of them is added. Ids that match no printable view are
        /// dropped, and if none match, _viewsToPlotCustom stays null rather than empty.
        /// </summary>
        protected void LoadSavedViewsToPlotData()
        {
            _viewsToPlotCustom = null;
            string[] selectedViewNames = null;

            // load the last set of selected view types and view names
            _selectedViewTypes = GetNativeData(SELECTED_VIEW_TYPES);
            selectedViewNames = GetNativeData(SELECTED_VIEW_TAGS);
            // Nothing stored leaves the custom selection null, while the view types loaded above
            // are kept.
            if (selectedViewNames == null)
                return;  // nothing to do

            //
            // Start walking through the views in the document
            //
            FilteredElementCollector viewCollector = new FilteredElementCollector(_revitDoc);
            viewCollector.OfClass(typeof(View));


            foreach (Element currentElement in viewCollector.ToElements())
            {
                if (currentElement is View)
                {
                    View currentView = (View)currentElement;

                    if (currentView.CanBePrinted)
                    {

                        // walk through the list of view names to plot
                        // looking for a match
                        foreach (string currentViewName in selectedViewNames)
                        {
                            // The comparison uses the same Id.ToString form that
                            // ExportSelectedViews writes, so both sides must change together.
                            if (currentViewName == currentView.Id.ToString())
                            {
                                if (_viewsToPlotCustom == null)
                                {
                                    _viewsToPlotCustom = new List<View>();
                                }

                                // found a match, add it to the list to plot
                                _viewsToPlotCustom.Add(currentView);
                                // Stopping at the first matching id adds each view once even if
                                // the stored list repeats its id.
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the sheet numbers of printable sheets in collector order and rebuilds
        /// _viewsToPlot with the same sheets at the same positions.
        /// </summary>
        protected List<string> GetAllSheetNames()
        {
            List<string> sheetNames = new List<string>();
            _viewsToPlot = new List<View>();

            //
            // Start walking through the views in the document
            //
            FilteredElementCollector viewCollector = new FilteredElementCollector(_revitDoc);
            viewCollector.OfClass(typeof(ViewSheet));

            foreach (Element currentElement in viewCollector.ToElements())
            {
                if (currentElement is ViewSheet)
                {
                    ViewSheet currentSheet = (ViewSheet)currentElement;

                    if (currentSheet.CanBePrinted)
                    {
                        sheetNames.Add(currentSheet.SheetNumber);
                        _viewsToPlot.Add(currentSheet);
                    }
                }
            }
            return sheetNames;
        }

        /// <summary>
        /// Each printable sheet is followed by the views placed on it, so a sheet A101 holding two
        /// plans yields A101, then both plan names. A view placed on two sheets appears twice in
        /// both lists.
        /// </summary>
        protected List<string> GetAllSheetWithViewsNames()
        {

            List<string> sheetNames = new List<string>();
            _viewsToPlot = new List<View>();

            //
            // Start walking through the views in the document
            //
            FilteredElementCollector viewCollector = new FilteredElementCollector(_revitDoc);
            viewCollector.OfClass(typeof(ViewSheet));

            foreach (Element currentElement in viewCollector.ToElements())
            {
                if (currentElement is ViewSheet)
                {
                    ViewSheet currentSheet = (ViewSheet)currentElement;

                    if (currentSheet.CanBePrinted)
                    {
                        sheetNames.Add(currentSheet.SheetNumber);
                        _viewsToPlot.Add(currentSheet);

                        ICollection<ElementId> placedViewIds = currentSheet.GetAllPlacedViews();

                        foreach (ElementId id in placedViewIds)
                        {
                            View plvView = (View)_revitDoc.GetElement(id);
                            sheetNames.Add(plvView.Name);
                            _viewsToPlot.Add(plvView);
                        }
                    }
                }
            }

            return sheetNames;
        }

        /// <summary>
        /// Every branch that finds something also replaces _viewsToPlot, so this call decides which
        /// names later plots can resolve. With no active view the result is empty and _viewsToPlot
        /// is left as it was.
        /// </summary>
        public override List<string> FilterSheets(string pSheetFilter)
        {
            List<string> sheetNames = new List<string>();

            switch (pSheetFilter)
            {
                case ALL_SHEETS:
                    sheetNames = GetAllSheetNames();
                    break;

                case ALL_SHEETS_WITH_VIEWS:
                    sheetNames = GetAllSheetWithViewsNames();
                    break;

                default: // CURRENT_VIEW_OR_SHEET
                    if (_revitDoc.ActiveView == null)
                        return sheetNames;  // none

                    _viewsToPlot = new List<View> { _revitDoc.ActiveView };

                    String name = _revitDoc.ActiveView.Name;

                    // A sheet is reported by its sheet number and any other view by its name,
                    // matching the forms used by the two list builders.
                    if (_revitDoc.ActiveView is ViewSheet)
                    {
                        name = ((ViewSheet)_revitDoc.ActiveView).SheetNumber;
                    }
                    sheetNames.Add(name);
                    break;
            }

            return sheetNames;
        }

        #endregion Initialize and Close

        #region Transformation

        /// <summary>
        /// Converts document units to PostScript points at 72 per inch. In metric, 0.0393700787 is
        /// inches per millimetre, so 25.4 mm gives 72 points; otherwise values are taken as inches,
        /// so 2 gives 144. The method always returns true.
        /// </summary>
        public override bool TranslateCoordinates(double pXpos, double pYpos, out double pX, out double pY)
        {

            if (this.Unit() == "mm")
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

        /// <summary>
        /// Stores one key in the project's side file. The path is, in order: ExportFilePath when it
        /// is set, else the document's BVL path, else a .bvl file named after the document title in
        /// the temp page setup folder. Any existing file is read in full and updated, so other keys
        /// survive. Null data removes the key, and if the key is absent as well nothing is written.
        /// Errors are logged, and the method then returns false.
        /// </summary>
        private bool SetNativeData2Xml(string pKey, string[] pData)
        {
            string xmlName;
            // first see if this document as a BVL file
            if (string.IsNullOrEmpty(ExportFilePath))
            {
                xmlName = BvlFileHelper.GetBvlFilePath(_revitDoc);
            }
            else
            {
                xmlName = ExportFilePath;
            }
            try
            {
                if (string.IsNullOrEmpty(xmlName))
                {
                    xmlName = GetTempXmlFileName(_revitDoc.Title);
                    if (string.IsNullOrEmpty(xmlName))
                        return false;
                    xmlName += ".bvl";
                }


                XmlSerializer serializer = new XmlSerializer(typeof(BbParameters));

                // start with new hash table
                BbParameters ht = new BbParameters();

                // Reading the existing file first keeps every other key in it; a missing file
                // starts from an empty parameter collection.
                if (File.Exists(xmlName))
                {
                    using (FileStream fileStream = new FileStream(xmlName, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        ht = (BbParameters)serializer.Deserialize(fileStream);
                    }
                }

                BbParameter parameter = ht.GetParameter(pKey);
                // A null value for a key that is not stored returns true without writing, so
                // removing an absent key never creates a file.
                if (parameter == null)
                {
                    if (pData == null)
                    {
                        return true;
                    }
                    parameter = new BbParameter(pKey);
                    ht.Items.Add(parameter);
                }

                // For a stored key, null removes the entry; any other value replaces the previous
                // list completely.
                if (pData == null)
                {
                    ht.Items.Remove(parameter);
                }
                else
                {
                    List<string> dataList = pData.ToList();
                    parameter.Data = dataList;
                }

                // If the chosen path cannot be written for lack of access, the same content is
                // written to the path returned by BvlFileHelper.AddToBvlTable; other write errors
                // reach the outer catch and return false.
                try
                {
                    using (TextWriter writer = new StreamWriter(xmlName))
                    {
                        serializer.Serialize(writer, ht);
                    }

                }
                catch (UnauthorizedAccessException)
                {
                    using (TextWriter writer = new StreamWriter(BvlFileHelper.AddToBvlTable(_revitDoc)))
                    {
                        serializer.Serialize(writer, ht);
                    }
                }

            }

            catch (System.Exception e)
            {
                PushbuttonPub.log.Err("WelvoDor.RevitNativeDoc.SetNativeData2XML()", "Failure On Key: " + pKey, e);
                return false;
            }

            return true;
        }

        #endregion Transformation

        #region NativeData

        /// <summary>
        /// Returns the side-file result, which is false when no path could be formed or an error
        /// was logged.
        /// </summary>
        public override bool SetNativeData(string pKey, string[] pData)
        {
            // this may look like it lived in the registry but it currently in the XML file somehow

            return SetNativeData2Xml(pKey, pData);
        }


        /// <summary>
        /// Gets the path of the temporary page setup file for the project.
        /// </summary>
        /// <returns>Path to that file.</returns>
        public string GetTempXmlFileName(string projectName)
        {
            // Joins the product data folder, a fixed subfolder and the raw project name with
            // backslashes and adds no extension; callers append .bvl.
            var path = Win32Util.ProgramDataProductFolder + "\\Pushbutton PDF\\Page Setup";
            return path + "\\" + projectName;
        }

        /// <summary>
        /// Returns the stored values as a new array, or the passed-in result when the file does not
        /// exist or the key is absent. Read or deserialization errors propagate to the callers,
        /// which log them.
        /// </summary>
        private string[] GetNativeDataFromXml(string pKey, string[] result, string pathName)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(BbParameters));

            // start with new hash table
            BbParameters ht = new BbParameters();

            if (File.Exists(pathName))
            {
                using (FileStream fileStream = new FileStream(pathName, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    ht = (BbParameters)serializer.Deserialize(fileStream);
                }
            }

            BbParameter parameter = ht.GetParameter(pKey);
            if (parameter != null)
            {
                result = parameter.Data.ToArray();
            }
            return result;
        }

        /// <summary>
        /// Uses the document's BVL path, else the temp file; unlike SetNativeData2Xml it does not
        /// look at ExportFilePath. A missing file, missing key or logged error gives null.
        /// </summary>
        public override string[] GetNativeData(String pKey)
        {
            string[] result = null;

            try
            {
                // first see if this document as a BVL file
                string xmlName = BvlFileHelper.GetBvlFilePath(_revitDoc);
                if (string.IsNullOrEmpty(xmlName))
                {
                    xmlName = GetTempXmlFileName(_revitDoc.Title);
                    if (string.IsNullOrEmpty(xmlName))
                        return null;
                    xmlName += ".bvl";
                }

                result = GetNativeDataFromXml(pKey, result, xmlName);

            }

            catch (System.Exception e)
            {
                PushbuttonPub.log.Err("WelvoDor.RevitNativeDoc.GetNativeData()", "Failure On Key: " + pKey, e);
            }

            return result;
        }
        /// <summary>
        /// Reads a key from the given file instead of the project's own file; ImportSelectedViews
        /// uses it to copy selections between files. Errors are logged and give null.
        /// </summary>
        public override string[] GetNativeDataFromFile(String pKey, String pathName)
        {
            string[] result = null;

            try
            {
                result = GetNativeDataFromXml(pKey, result, pathName);
            }

            catch (System.Exception e)
            {
                PushbuttonPub.log.Err("WelvoDor.RevitNativeDoc.GetNativeDataFromFile()", "Failure On Key: " + pKey, e);
            }

            return result;
        }
        #endregion NativeData

        #region Snapshot

        /// <summary>
        /// Gets the coordinates of the point in the native document which is specified by the user.
        /// </summary>
        /// <param name="pXpos">X position</param>
        /// <param name="pYpos">Y position</param>
        public override bool GetPoint(out double pXpos, out double pYpos, string pLayout)
        {
            pXpos = 0;
            pYpos = 0;
            return true;
        }

        /// <summary>
        /// Gets the coordinates of the rectangle in the native document which is specified by the user.
        /// </summary>
        /// <param name="pX1">first rectangle point X</param>
        /// <param name="pY1">first rectangle point Y</param>
        /// <param name="pX2">second rectangle point X</param>
        /// <param name="pY2">second rectangle point Y</param>
        public override bool GetRectangle(out double pX1, out double pY1, out double pX2, out double pY2, string pLayout)
        {
            pX1 = 0;
            pX2 = 0;
            pY1 = 0;
            pY2 = 0;

            // Wraps the bound document in a UIDocument so the view named by pLayout can be made
            // active before the user picks.
            UIDocument thisDoc = new UIDocument(_revitDoc);

            ChangeView(thisDoc, pLayout);

            Selection sel = thisDoc.Selection;

            // PickBox waits for the user to drag a box; if the user cancels, Revit raises
            // OperationCanceledException, which nothing here catches.
            _snapshotRectangle = sel.PickBox(PickBoxStyle.Enclosing, "Please select snapshot area");

            pX1 = _snapshotRectangle.Min.X;
            pY1 = _snapshotRectangle.Min.Y;
            pX2 = _snapshotRectangle.Max.X;
            pY2 = _snapshotRectangle.Max.Y;

            return true;
        }

        /// <summary>
        /// Change current view to pLayout
        /// </summary>
        /// <param name="uiDoc"></param>
        /// <param name="pLayout"></param>
        public void ChangeView(UIDocument uiDoc, string pLayout)
        {
            //
            // Start walking through the views in the document
            //
            FilteredElementCollector viewCollector = new FilteredElementCollector(_revitDoc);
            viewCollector.OfClass(typeof(View));

            // walk through the list of views and activate the one named in the layout
            foreach (View currentView in viewCollector.ToArray<Element>())
            {
                if (pLayout.Contains(currentView.Name))
                {
                    uiDoc.ActiveView = currentView;
                }
            }
        }
        #endregion Snapshot

        #region Control

        public override bool Refresh()
        {
            // Nothing to do
            return true;
        }

        /// <summary>
        /// Always reports failure.
        /// </summary>
        public override bool OpenDoc(ref object pNativeApp, string pFileName)
        {
            // cannot open
            return false;
        }

        /// <summary>
        /// The creator entry is always added. File title, user name and current time are set only
        /// when TransferFileProperties is on, and project fields only when the document has
        /// ProjectInformation; an unsaved document gives an empty title.
        /// </summary>
        private void SetDocProperties(PubDoc pPubDoc)
        {
            pPubDoc.AddCustomInfo("Creator", PushbuttonPub.APP_NAME + " " + PushbuttonPub.Version);

            if (_revitPlugin.GlobalConversionSettings.GetBool("TransferFileProperties"))
            {
                string title = Path.GetFileName(_revitDoc.PathName);
                string author = Environment.UserName;
                pPubDoc.SetDocInfo(title, author, DateTime.Now, DateTime.Now);

                ProjectInfo projectInfo = _revitDoc.ProjectInformation;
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
        /// Runs the whole conversion for the given sheets; the returned value is the result of the
        /// last sheet processed, or the abort code after a cancel, while every failed sheet is
        /// listed in FailedToConvertSheetsList.
        /// </summary>
        public override AddToPubDocResultEnu PlotLayoutToPubDoc(PubDoc pubDoc, string[] pSheetNames, JobOpts pJobOptions, bool pSilent, bool pPlotByView, XmlTextWriter pXw, string pOutFile)
        {
            SetDocProperties(pubDoc);

            SheetNames = pSheetNames;

            // Evaluated before the list is replaced, so it reflects the previous run: true when
            // every requested sheet had failed then.
            var oldDoc = FailedToConvertSheetsList != null && pSheetNames.All(el => FailedToConvertSheetsList.Contains(el));

            FailedToConvertSheetsList = new List<string>();

            var theDoc = RevitDoc;

            // The current print setting is captured before the printer is switched so the end of
            // the run can restore it.
            var thisPrintManager = theDoc.PrintManager;

            // get the printer (driver name) from Printserver
            string theIPpDriver = PushbuttonPub.GetPrinterName();

            // get current print settings
            _nativePrintSettings = thisPrintManager.PrintSetup.CurrentPrintSetting;

            // change the printer
            thisPrintManager.SelectNewPrintDriver(theIPpDriver);

            // Cleared per run so a cancel from an earlier run does not stop this one.
            _formProgressCancelClicked = false;

            var ok = AddToPubDocResultEnu.pbAddToPubDocSuccessful;

            // A null or empty list skips the loop and only restores the native print setting.
            if (pSheetNames != null && pSheetNames.Length > 0)
            {
                // Copy linked rooms into the host model, so they can be exported later
                RoomsCopyManager roomsCopyManager = null;
                try
                {
                    // Linked rooms are copied once, before any sheet; a non-success result returns
                    // at once, and the finally block still rolls back the copy manager's
                    // transactions.
                    if (_revitPlugin.GlobalConversionSettings.GetBool("TransferRoomsToSpaces"))
                    {
                        roomsCopyManager = new RoomsCopyManager(_revitPlugin, this, _callback);
                        ok = roomsCopyManager.CopyLinkedRoomsToHostModel(RevitDoc, pSheetNames);
                    }
                    // don't continue if something fails when copying rooms
                    if (ok != AddToPubDocResultEnu.pbAddToPubDocSuccessful)
                        return ok;

                    // get the System printer driver to set the resolution
                    SystemPrinter sysPrinter = GetISystemPrinter();
                    // The DPI read here becomes the baseline that Reduce3DContentDpi returns to
                    // for views without 3D content.
                    sysPrinter.SetDriverName("MirilixPSDriver");
                    _oldDpi = sysPrinter.GetDPI();
                    _currentDpi = _oldDpi;

                    // Each sheet advances the bar by 100/(total+1) percent and StepTo is called
                    // before each sheet, so with 3 sheets the bar is set to 0, 25 and 50.
                    double index = 1;
                    var total = pSheetNames.Length;
                    var percentageBarFill = 100.0 / (total + 1);
                    var progress = 0.0;

                    foreach (String sheetName in pSheetNames)
                    {
                        _callback?.StepTo(progress);
                        // Long display names are cut to 25 characters plus "...", so a
                        // 30-character name shows its first 25 characters followed by the
                        // ellipsis.
                        var normSheetName = LocalizeSheetName(sheetName);
                        if (normSheetName.Length > 25)
                        {
                            normSheetName = normSheetName.Substring(0, 25) + "...";
                        }
                        _callback?.SetText(string.Format(CoreLoc.Translated.StrProcessingXofY, normSheetName, index, total));
                        // Pumping window messages lets the progress form repaint and its cancel
                        // button respond while this method runs; it happens only when a form is
                        // attached.
                        if (_callback != null)
                            Application.DoEvents();

                        var globalConversionSettings = _revitPlugin.GlobalConversionSettings;

                        // Each sheet's result overwrites ok, so a later success hides an earlier
                        // failure in the return value; the failure list keeps the record.
                        ok = PlotLayoutToPubDoc(pubDoc, sheetName, pJobOptions, pSilent, pPlotByView,
                            pXw, out bool psFileExists);

                        if (ok != AddToPubDocResultEnu.pbAddToPubDocSuccessful)
                        {
                            FailedToConvertSheetsList.Add(sheetName);
                        }

                        if (_callback != null)
                            Application.DoEvents();

                        if (_callback != null)
                        {
                            // The cancel check runs after the sheet has finished; the abort code
                            // replaces ok and the remaining sheets are skipped.
                            if (_formProgressCancelClicked || _callback.IsAborting)
                            {
                                ok = (AddToPubDocResultEnu)FailedConvertError.ErrorAborting;
                                break;
                            }
                            progress += percentageBarFill;
                            Application.DoEvents();
                        }
                        index++;
                    }
                }
                finally
                {
                    // to transactions should be rolled back
                    roomsCopyManager?.RollBackTransactions();
                }
            }

            // The native setting is restored in its own transaction, and any exception there is
            // swallowed so the run's result is still returned.
            thisPrintManager = theDoc.PrintManager;


            // change back to the native driver
            try
            {
                using (Transaction transaction = new Transaction(theDoc))
                {
                    // The setting is applied only when the transaction actually started.
                    if (transaction.Start("Save native settings") == Autodesk.Revit.DB.TransactionStatus.Started)
                    {
                        thisPrintManager.PrintSetup.CurrentPrintSetting = _nativePrintSettings;
                    }
                    transaction.Commit();
                }
            }
            catch (Exception exeption)
            {
                // we don't know the cause, but don't fail
            }

            return ok;
        }

        #region Overloaded functions

        /// <summary>
        /// Closes the Native Revit document.
        /// </summary>
        /// <returns></returns>
        public override bool CloseDoc(bool pSave)
        {
            bool bDone = true;

            try
            {
                PushbuttonPub.log.Begin("WelvoDor.RevitNativeDoc.CloseDoc()");

                if (_revitDoc != null)
                {
                    _revitDoc.Close(pSave);
                }
            }

            catch (System.Exception ex)
            {
                PushbuttonPub.log.Err(ex);
                return bDone = false;
            }
            finally
            {
                PushbuttonPub.log.End(bDone.ToString());
            }

            return true;
        }

        #endregion Overloaded functions

        #endregion Control

        #region Worksheets

        /// <summary>
        /// Gets the number of sheets in the Native Revit document.
        /// </summary>
        /// <returns></returns>
        public override Int32 SheetCount
        {
            get
            {
                // WhatToPlot 0 counts one page for the current view; 1, 3 and 4 count the plugin's
                // sheet list, with null or empty giving 0; any other value, such as 2, gives 0.
                int val = _revitPlugin.GlobalConversionSettings.GetInt("WhatToPlot");
                switch (val)
                {
                    case 0:
                        return 1;

                    case 1:
                    case 4:
                    case 3:
                        // check the numbers of sheets to plot
                        {
                            String[] sheetsToPlot = _revitPlugin.GetSheetsToPlot();

                            if (sheetsToPlot == null || sheetsToPlot.Length == 0)
                            {
                                return 0;
                            }
                            return sheetsToPlot.Length;
                        }
                }

                return 0;
            }
        }

        /// <summary>
        /// Gets the names of the sheets in the Native Revit file.
        /// </summary>
        /// <param name="pSheetNum"></param>
        /// <returns></returns>
        public override String GetSheetName(Int32 pSheetNum)
        {
            // Empty lists and indexes outside 0 to count-1 give an empty string; found names pass
            // through LocalizeSheetName, so "FloorPlan: Level 1" returns with the translated type
            // prefix.
            String sheetName;

            String[] sheetsToPlot = _revitPlugin.GetSheetsToPlot();

            if (sheetsToPlot == null || sheetsToPlot.Length == 0)
            {
                return String.Empty;
            }

            Int32 numSheets = sheetsToPlot.Length;

            if (pSheetNum < 0 || pSheetNum >= numSheets)
            {
                return String.Empty;
            }

            //
            // Get the name of the sheet
            //
            sheetName = sheetsToPlot[pSheetNum];

            sheetName = LocalizeSheetName(sheetName);

            return sheetName;
        }

        /// <summary>
        /// Each ViewType enum name followed by a colon is tried as a prefix; on a match Replace
        /// changes every occurrence of that text, not only the first. "DrawingSheet: A101 - Ground"
        /// becomes the translated sheet word plus ": A101 - Ground"; names without such a prefix
        /// return unchanged.
        /// </summary>
        public string LocalizeSheetName(string sheetName)
        {
            string sheetNameLocalized = sheetName;

            String[] names = Enum.GetNames(typeof(ViewType));
            if (names == null)
            {
                return sheetNameLocalized;
            }

            //
            // Determine what type of view we have and prepend the string with the type, however
            // localize the type
            //
            foreach (var currentType in names)
            {
                String typeName = currentType + ":";
                if (sheetNameLocalized.IndexOf(typeName) == 0)
                {
                    String localized = GetViewTypeNameLocalized(currentType);
                    sheetNameLocalized = sheetNameLocalized.Replace(typeName, (localized + ":"));
                }
            }
            return sheetNameLocalized;
        }

        /// <summary>
        /// Expects the "DrawingSheet: number - name" form; the prefix is removed and the rest
        /// trimmed before comparing with "SheetNumber - Name" of each sheet. "DrawingSheet: A101 -
        /// Ground" returns "A101"; no match returns an empty string.
        /// </summary>
        public String GetSheetNumber(string sheetID)
        {
            string retVal = string.Empty;

            //
            // Start walking through the views in the document
            //
            FilteredElementCollector viewCollector = new FilteredElementCollector(_revitDoc);
            viewCollector.OfClass(typeof(ViewSheet));

            IList<Element> views = viewCollector.ToElements();

            sheetID = sheetID.Replace("DrawingSheet:", string.Empty).Trim();

            //
            // Walk through the views
            //
            foreach (Element currentElement in views)
            {
                if (currentElement is ViewSheet)
                {
                    ViewSheet currentSheet = (ViewSheet)currentElement;

                    if (sheetID.Equals(currentSheet.SheetNumber + " - " + currentSheet.Name))
                    {
                        retVal = currentSheet.SheetNumber;
                        return retVal;
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Builds the unlocalized key that GetViewByName and ViewNamesToPlotCustom use:
        /// "DrawingSheet: A101 - Ground" for a sheet, "FloorPlan: Level 1" for other views.
        /// </summary>
        public string GetNameFromView(View view)
        {
            // Get the type of the view
            string name = GetViewTypeName(view.ViewType);

            if (view is ViewSheet)
            {
                name = name + ": " + ((ViewSheet)view).SheetNumber + " - " + view.Name;
            }
            else
            {
                name = name + ": " + view.Name;
            }
            return name;
        }

        /// <summary>
        /// Same layout as GetNameFromView with the translated type text, used for page labels and
        /// names passed to the plugin; because that text depends on the locale, lookups use
        /// GetNameFromView instead.
        /// </summary>
        public string GetNameFromViewLocalized(View view)
        {
            string name = String.Empty;

            // Get the type of the view
            name = GetViewTypeNameLocalized(view.ViewType);

            if (view is ViewSheet)
            {
                name = name + ": " + ((ViewSheet)view).SheetNumber + " - " + view.Name;
            }
            else
            {
                name = name + ": " + view.Name;
            }
            return name;
        }

        /// <summary>
        /// These base members are not available for Revit documents and throw NotSupportedException
        /// on every call.
        /// </summary>
        public override bool GetDoc(ref object pNativeApp, ref object pDoc)
        {
            throw new NotSupportedException();
        }

        public override bool ReleaseDoc()
        {
            throw new NotSupportedException();
        }

        public override bool ExeCmd(string pCmd, string pArgs)
        {
            throw new NotSupportedException();
        }

        public override string CurrentPageType
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public override PbWindowStateEnu WindowState
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Gets the native sheet of the Native Revit document.
        /// </summary>
        /// <value></value>
        public override string CurrentSheetName
        {
            set
            {
                // Ignored.  Revit doesn't allow this value to be set programmatically.
            }
            // Any failure, including a document without an active view, is logged and returns an
            // empty string.
            get
            {
                try
                {
                    string retVal = this.GetNameFromViewLocalized(_revitDoc.ActiveView);
                    return retVal;
                }
                catch (Exception ex)
                {
                    PushbuttonPub.log.Err("WelvoDor.RevitNativeDoc.CurrentSheetName", "GET", ex);
                    return "";
                }
            }
        }

        #endregion // Worksheets

        /// <summary>
        /// Gets the full name of the Native Revit file with the complete path.
        /// </summary>
        /// <value></value>
        public override string FullName
        {
            get
            {
                return GetTheDocName(_revitDoc);
            }
        }

        /// <summary>
        /// Gets the name of the Native Revit file without the path.
        /// </summary>
        /// <value></value>
        public override string Name
        {
            get
            {
                // Unlike FullName this reads _revitDoc directly, so it throws before Initialize
                // has bound a document.
                return _revitDoc.Title;
            }
        }

        /// <summary>
        /// The active state of a Native Revit document.
        /// The native Revit document can be closed by the user during a publishing session even though a plug-in has an initiated a object to the doc.
        /// </summary>
        /// <value></value>
        public override bool IsActive
        {
            // True whenever a document reference is held; no check is made of whether Revit still
            // has that document open.
            get
            {
                if (_revitDoc != null)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Passes FullName to the plugin once; further calls do nothing until Initialize binds a
        /// different document.
        /// </summary>
        internal void OnDocClose()
        {
            if (!_onClosed)
            { _onClosed = true; m_oPlugin.OnDocCloseStub(FullName); }
        }

        #region Convert Helper Method

        /// <summary>
        /// Retrieves (if any) the custom print settings for the Revit document. Defaults to no valid settings found.
        /// </summary>
        /// 
        /// <param name="printSettingsName">Custom print settings name to search for.</param>
        /// <param name="revitDoc">Revit document to search within.</param>
        ///
        /// <returns>PrintSetting The first custom print setting found. Null if none found.</returns>
        private PrintSetting GetPrintSettings(String printSettingsName, Document revitDoc = null)
        {
            // Searches by exact name and returns the first match, or null; the bound document is
            // used when none is given.
            if (revitDoc == null)
            {
                revitDoc = RevitDoc;
            }

            PrintSetting printSettings = null;

            foreach (ElementId printSettingId in revitDoc.GetPrintSettingIds())
            {
                PrintSetting currentPrintSetting = revitDoc.GetElement(printSettingId) as PrintSetting;

                if (currentPrintSetting.Name == printSettingsName)
                {
                    printSettings = currentPrintSetting;
                    break;
                }
            }

            return printSettings;
        }

        /// <summary>
        /// Names must be in the unlocalized form from GetNameFromView, such as "FloorPlan: Level
        /// 1"; a plain sheet number finds nothing. Returns null when the list is unset or nothing
        /// matches, and the first match when names repeat.
        /// </summary>
        public View GetViewByName(String viewName)
        {
            View view = null;

            if (_viewsToPlot == null)
            {
                return null;
            }

            foreach (View currentView in _viewsToPlot)
            {
                if (GetNameFromView(currentView) == viewName)
                {
                    view = currentView;
                    break;
                }
            }

            return view;
        }
        #endregion Convert Helper Method

        public string GetViewTypeName(ViewType viewType)
        {
            // Gives the raw enum name such as "FloorPlan"; Enum.GetName returns null for a value
            // that is not defined.
            return Enum.GetName(typeof(ViewType), viewType);
        }

        public string GetViewTypeNameLocalized(ViewType viewType)
        {
            string viewName = Enum.GetName(typeof(ViewType), viewType);
            return GetViewTypeNameLocalized(viewName);
        }

        /// <summary>
        /// Case labels must equal ViewType enum names; any name not listed, such as
        /// "SystemBrowser", is returned unchanged.
        /// </summary>
        public string GetViewTypeNameLocalized(string viewType)
        {
            string localized;

            switch (viewType)
            {
                case "DrawingSheet":
                    localized = CoreLoc.Translated.VtDrawingSheet;
                    break;

                case "ThreeD":
                    localized = CoreLoc.Translated.VtThreeD;
                    break;

                case "FloorPlan":
                    localized = CoreLoc.Translated.VtFloorPlan;
                    break;

                case "CeilingPlan":
                    localized = CoreLoc.Translated.VtCeilingPlan;
                    break;

                case "Elevation":
                    localized = CoreLoc.Translated.VtElevation;
                    break;

                case "Schedule":
                    localized = CoreLoc.Translated.VtSchedule;
                    break;

                case "Report":
                    localized = CoreLoc.Translated.VtReport;
                    break;

                case "DraftingView":
                    localized = CoreLoc.Translated.VtDraftingView;
                    break;

                case "Legend":
                    localized = CoreLoc.Translated.VtLegend;
                    break;

                case "EngineeringPlan":
                    localized = CoreLoc.Translated.VtEngineeringPlan;
                    break;

                case "AreaPlan":
                    localized = CoreLoc.Translated.VtAreaPlan;
                    break;

                case "Section":
                    localized = CoreLoc.Translated.VtSection;
                    break;

                case "Detail":
                    localized = CoreLoc.Translated.VtDetail;
                    break;

                case "CostReport":
                    localized = CoreLoc.Translated.VtCostReport;
                    break;

                case "LoadsReport":
                    localized = CoreLoc.Translated.VtLoadsReport;
                    break;

                case "PresureLossReport":
                    localized = CoreLoc.Translated.VtPresureLossReport;
                    break;

                case "ColumnSchedule":
                    localized = CoreLoc.Translated.VtColumnSchedule;
                    break;

                case "PanelSchedule":
                    localized = CoreLoc.Translated.VtPanelSchedule;
                    break;

                case "Walkthrough":
                    localized = CoreLoc.Translated.VtWalkthrough;
                    break;

                case "Rendering":
                    localized = CoreLoc.Translated.VtRendering;
                    break;

                default:
                    localized = viewType;
                    break;
            }

            return localized;
        }

        /// <summary>
        /// The form is kept in _callback and the run executes through the form's Invoke of the
        /// event. The cancel handler is added on every call, and _callback stays set afterwards
        /// until ResetCallback.
        /// </summary>
        public AddToPubDocResultEnu PlotLayoutToPubDocStub(PubDoc pubDoc, String[] pSheetNames, JobOpts pJobOptions, bool silent, bool plotByView, XmlTextWriter pXw, string pOutputFile, FormProgress pCallback)
        {
            _callback = pCallback;
            pCallback.AddCancelHandler(FormProgressCancelButton_Click);
            var ret = (AddToPubDocResultEnu)pCallback.Invoke(PlotLayoutToPubDocEvent, pubDoc, pSheetNames, pJobOptions, silent, plotByView, pXw, pOutputFile);
            return (AddToPubDocResultEnu)ret;
        }
        private void FormProgressCancelButton_Click(object sender, EventArgs e)
        {
            this._formProgressCancelClicked = true;
        }
        #region Setup

        /// <summary>
        /// Any other state, including an unbound document, gives two apostrophes, which
        /// TranslateCoordinates treats as inches.
        /// </summary>
        public string Unit()
        {
            if (_revitDoc != null && _revitDoc.DisplayUnitSystem == DisplayUnit.METRIC)
            {
                return "mm";
            }
            return "''";
        }

        /// <summary>
        /// Looks up a media name from the title block size that GetSheetSize returns in tenths of
        /// millimetres and applies it only when one is found; a sheet without a matching title
        /// block keeps -1 and nothing changes.
        /// </summary>
        private void SetSheetNativeSize(PrintManager printManager, ViewSheet sheetToPrint, JobOpts pJobOptions)
        {
            if (sheetToPrint == null)
            {
                return;
            }

            double width = -1;
            double height = -1;

            GetSheetSize(sheetToPrint, ref width, ref height);

            if (width != -1 && height != -1)
            {
                RevitPageSetup pageSetup = (RevitPageSetup)m_oPageSetup;
                string media = pageSetup.MediaFromPaperSize((int)width, (int)height);

                if (!string.IsNullOrEmpty(media))
                {
                    pageSetup.SetPaperSize(printManager, media, (int)width, (int)height, pJobOptions);
                }
            }
        }

        /// <summary>
        /// Each call creates a new wrapper, so callers set the driver name before reading or
        /// writing its DPI.
        /// </summary>
        private static SystemPrinter GetISystemPrinter()
        {
            SystemPrinter sysPrinter = new SystemPrinter();
            return sysPrinter;
        }

        /// <summary>
        /// Views with 3D content use the configured reduced DPI and all others go back to _oldDpi.
        /// With a baseline of 600 and a setting of 150, a 2D sheet changes nothing, a 3D sheet sets
        /// 150 and reselects the driver, a second 3D sheet changes nothing, and the next 2D sheet
        /// restores 600.
        /// </summary>
        private void Reduce3DContentDpi(View viewToPrint)
        {
            int dpi;
            if (Contains3DData(viewToPrint))
            {
                dpi = _revitPlugin.GlobalConversionSettings.GetInt("Reduce3DContentDPI");
            }
            else
            {
                dpi = _oldDpi;
            }

            if (dpi != _currentDpi)
            {
                SystemPrinter sysPrinter = GetISystemPrinter();
                sysPrinter.SetDriverName("MirilixPSDriver");
                sysPrinter.SetDPI(dpi);
                _currentDpi = dpi;

                // reset the driver so that the new settings are set
                string theIPpDriver = PushbuttonPub.GetPrinterName();
                RevitDoc.PrintManager.SelectNewPrintDriver(theIPpDriver);
            }
        }

        /// <summary>
        /// A 3D view or rendering counts, and so does a sheet holding at least one such viewport;
        /// placed ids that resolve to no view are skipped by the null check.
        /// </summary>
        private bool Contains3DData(View view)
        {
            if (view is View3D || view.ViewType == ViewType.Rendering)
                return true;

            ViewSheet sheet = view as ViewSheet;
            if (sheet != null)
            {
                ICollection<ElementId> placedViewIds = sheet.GetAllPlacedViews();
                foreach (ElementId id in placedViewIds)
                {
                    var plvView = (View)_revitDoc.GetElement(id);
                    if (plvView is View3D || (plvView != null && plvView.ViewType == ViewType.Rendering))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Per-user folder under the common application data folder, created when missing;
        /// GetPsFile waits for the driver's output in this folder.
        /// </summary>
        private string GetBBPrintJobsPath()
        {
            string rootDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            rootDir = Path.Combine(rootDir, @"Mirilix Software\Print Jobs\");
            rootDir = Path.Combine(rootDir, Environment.UserName);
            if (Directory.Exists(rootDir) == false)
            {
                Directory.CreateDirectory(rootDir);
            }
            return rootDir;
        }

        /// <summary>
        /// For a temp file "abc.ps" this creates an empty "~abc~" in the print jobs folder and
        /// returns its path, or an empty string on failure, which makes the caller stop the sheet
        /// with a synchronization error.
        /// </summary>
        private string CreatePlaceholderFile(string pPsFileName)
        {
            string rootDir = GetBBPrintJobsPath();
            string placeholder = "~" + Path.GetFileNameWithoutExtension(pPsFileName) + "~";
            placeholder = Path.Combine(rootDir, placeholder);
            try
            {
                File.Create(placeholder).Close();
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err("RevitNativeDoc.CreatePlaceholderFile", "Error creating: " + placeholder, ex);
                placeholder = string.Empty;
            }
            PushbuttonPub.log.Debug("RevitNativeDoc.CreatePlaceholderFile", "Placeholder = " + placeholder);
            return placeholder;
        }
        #endregion Setup

        #region Conversion

        /// <summary>
        /// Converts one named view to a page: configure the working print setting, add measures,
        /// tags, rooms or viewports and hyperlinks, print to a temp PostScript file, wait for it,
        /// restore settings and add the page.
        /// </summary>
        private AddToPubDocResultEnu PlotLayoutToPubDoc(
            PubDoc pubDoc,
            string pSheetName,
            JobOpts pJobOptionsX,
            bool Silent,
            bool plotByView,
            XmlTextWriter pXw,
            out bool psFileExists)
        {
            // A copy is used so page changes made for this sheet never reach the caller's options
            // or later sheets.
            JobOpts pJobOptions = pJobOptionsX.Copy();

            psFileExists = false;

            var ok = AddToPubDocResultEnu.pbAddToPubDocSuccessful;
            Document revitDoc = RevitDoc;

            // An empty name counts as success with nothing added.
            if (String.IsNullOrEmpty(pSheetName))
            {
                return ok;
            }

            View theView = GetViewByName(pSheetName);

            // Names that do not resolve are reported to the plugin and logged but return success,
            // so they never enter FailedToConvertSheetsList.
            if (theView == null)
            {
                var theName = LocalizeSheetName(pSheetName);
                ((RevitPlugin)m_oPlugin).AddNotFoundView(theName);
                PushbuttonPub.log.Err(null, "Sheet not found: " + pSheetName, null);
                return ok;
            }

            AConversionSettings globalConversionSettings = _revitPlugin.GlobalConversionSettings;
            if (globalConversionSettings.GetBool("Reduce3DContent"))
            {
                Reduce3DContentDpi(theView);
            }

            PrintManager printManager = revitDoc.PrintManager;

            //
            // Cast the Page Setup Object.
            //
            var pageSetup = (RevitPageSetup)m_oPageSetup;

            // Each sheet starts from the captured native setting so settings made for the previous
            // sheet do not carry over.
            if (printManager.PrintSetup.CurrentPrintSetting != _nativePrintSettings)
            {
                printManager.PrintSetup.CurrentPrintSetting = _nativePrintSettings;
            }


            // A working setting with this name left from an earlier sheet or run is made current
            // and deleted first, so the SaveAs further down starts without a setting of that name.
            string customSettingsName = "BBCustomSettings";
            PrintSetting customPrintSettings = GetPrintSettings(customSettingsName);
            if (customPrintSettings != null)
            {
                ExecuteTransaction("set native settings", revitDoc, () =>
                {
                    // set curent print settings back to the custom
                    printManager.PrintSetup.CurrentPrintSetting = customPrintSettings;

                    // Delete settings so we dont end up with too many settings.
                    printManager.PrintSetup.Delete();

                    // change back to the native driver
                    printManager = revitDoc.PrintManager;
                    printManager.PrintSetup.CurrentPrintSetting = _nativePrintSettings;
                });
            }



            // set print to file
            FieldInfo field = typeof(PrintManager).GetField("m_bPrintToFile",
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            // When the non-public field is not found, this step is skipped without notice.
            if (field != null)
            {
                field.SetValue(printManager, true);
            }


            // setup the page, margins, media and offsets
            pageSetup.SetPageSetup(printManager, pJobOptions, _revitDoc);


            // The title block size is applied only to sheets under the native page setup type;
            // other views and setup types keep what SetPageSetup chose.
            if (theView is ViewSheet && pageSetup.PageSetupType == pbPageSetupTypeEnu.pbNativePageSetup)
            {
                SetSheetNativeSize(printManager, (ViewSheet)theView, pJobOptions);
            }

            // set the print range to current view
            PrintRange range = printManager.PrintRange;
            // The previous range is kept in range and restored after printing.
            printManager.PrintRange = PrintRange.Current;

            //
            // Process the window messages before executing the command
            //
            Application.DoEvents();

            // get name for a new psFileName
            String psFileName = pubDoc.GetTempPsFileName() + ".ps";


            // The configured setup is saved under the working name and made current so SubmitPrint
            // uses it; it is deleted again after printing.
            ExecuteTransaction("set custom settings", revitDoc, () =>
            {
                // now that the print settings are set, save them under a custom name, then change back to the native driver
                printManager.PrintSetup.SaveAs(customSettingsName);

                // Cache a reference to the saved print setting and set it as the new current.
                customPrintSettings = GetPrintSettings(customSettingsName);
                printManager.PrintSetup.CurrentPrintSetting = customPrintSettings;
            });

            // Built once per sheet and shared by the bookmark, measure, viewport and hyperlink
            // steps below.
            TransformCalculator transformCalculator = new TransformCalculator(
                theView, printManager, pageSetup);


            //Custom Bookmarks, Rooms, Linked Rooms etc.
            string type = null;

            //get sheet/view name of current file
            foreach (var customBookmarks in PubDoc.pubDocCustomBookmarks)
            {
                // The matching view-info entry decides whether a bookmark belongs to sheets or
                // plan views; if no entry matches, type keeps the value from the previous
                // bookmark, or null for the first.
                foreach (var item in PubDoc.bookmarkViewInfo)
                {
                    if (item.Key == customBookmarks.Key)
                    {
                        if (item.Value.Contains("Sheet"))
                        {
                            type = "ViewSheet";
                        }

                        // All other Views are of Type View Plan
                        else
                        {
                            type = "ViewPlan";
                        }
                    }
                }

                List<Double> currentbookmarksPoints = PubDoc.pubDocCustomBookmarks[customBookmarks.Key];

                // The runtime class name must equal type, so only ViewSheet or ViewPlan instances
                // qualify; a key already processed keeps its first points, so the first fitting
                // sheet wins.
                if (theView.GetType().Name.ToString() == type)
                {
                    //coordinates list of bookmarks wrt view size
                    PointF[] rtran = transformCalculator.TransformPointsOfSnapshot(currentbookmarksPoints);

                    List<Double> procPts = new List<double>();

                    procPts.Add(rtran[0].X);
                    procPts.Add(rtran[0].Y);
                    procPts.Add(rtran[1].X);
                    procPts.Add(rtran[1].Y);

                    if (!(PubDoc.custBookmarksProcessedPoints.ContainsKey(customBookmarks.Key)))
                        PubDoc.custBookmarksProcessedPoints.Add(customBookmarks.Key, procPts);
                }
            }


            // The unit comes from the selected media, falling back to the first listed media, and
            // stays empty when there is no media list.
            string mediaName = pageSetup.Get("MediaName").ToString();
            var medias = pageSetup.Get("Medias") as List<Media>;
            var mediaUnit = string.Empty;
            if (medias != null)
            {
                var media = medias.FirstOrDefault(m => m.MediaName == mediaName) ?? medias.First();

                mediaUnit = media.Units.ToString();
            }

            // A whole-page measure with two zero points is added first, using the overall scale of
            // this view.
            AddMeasures(pubDoc, revitDoc, psFileName, transformCalculator.ScaleFactor, mediaUnit, "ViewPortWholePage",
                new PointF[] { new PointF(0, 0), new PointF(0, 0) });

            if (globalConversionSettings.GetBool("PropertiesAsTags"))
            {
                // AddTags must be run prior to exporting rooms to spaces.
                // In that function, we use a different pdf file and then merge the two.
                // This causes the destinations created by AddTags to be lost.
                CreateTags(pubDoc, psFileName, theView);
            }

            // Room export needs a project document; in that branch viewport measures and
            // destinations come from GetViewportRooms, otherwise sheets get them from
            // AddViewPortMeasurements, and plan views get none.
            if (globalConversionSettings.GetBool("TransferRoomsToSpaces")
                && !revitDoc.IsFamilyDocument)
            {
                var spatialElementBoundaryLocation = AreaVolumeSettings.GetAreaVolumeSettings(RevitDoc).GetSpatialElementBoundaryLocation(SpatialElementType.Room);
                ExportRoomsToSpaces(pubDoc, revitDoc, theView, globalConversionSettings, printManager, pageSetup, psFileName, spatialElementBoundaryLocation, mediaUnit);
            }
            else if (theView is ViewSheet)
            {
                // export the viewport rooms if rooms will not be exported
                var viewPortCollector = new FilteredElementCollector(revitDoc, theView.Id).OfCategory(BuiltInCategory.OST_Viewports);
                foreach (var viewportElem in viewPortCollector)
                {
                    var viewPort = viewportElem as Viewport;
                    AddViewPortMeasurements(viewPort, pubDoc, revitDoc, theView, printManager, psFileName, transformCalculator, mediaUnit);
                }
            }

            // Hyperlink page numbers come from SheetNames, so this step relies on the public
            // PlotLayoutToPubDoc having stored them.
            if (globalConversionSettings.GetBool("TransferHyperlinks"))
            {
                GetHyperlinks(pubDoc, theView, transformCalculator, printManager);
            }

            // Failing to create the placeholder stops this sheet before anything is printed.
            var phfile = CreatePlaceholderFile(psFileName);
            if (string.IsNullOrEmpty(phfile))
            {
                return (AddToPubDocResultEnu)FailedConvertError.ErrorSyncronization;
            }

            // Print-to-file
            printManager.PrintToFileName = psFileName;

            // Set while SubmitPrint runs so ResetViewsToPlot leaves the view lists alone.
            _printing = true;
            try
            {

                // submit the print job
                if (printManager.SubmitPrint(theView) == false)
                {
                    // A false result is only logged; whether output appears in GetPsFile decides
                    // success.
                    PushbuttonPub.log.Err(null, "RevitNativeDoc.SubmitPrint() fail: " + pSheetName, null);
                }
                _printing = false;

            }
            catch (AccessViolationException excep)
            {

                // After an access violation the working setting is deleted, the native setting
                // restored, the user told to restart, and a synchronization error returned without
                // waiting for output or restoring the print range.
                ExecuteTransaction("restore backup print setup", revitDoc, () =>
                {
                    printManager.PrintSetup.Delete();
                });

                try
                {

                    // restore
                    if (_nativePrintSettings != null)
                    {
                        ExecuteTransaction("Set native settings", revitDoc, () =>
                        {
                            // change back to the native driver
                            printManager = revitDoc.PrintManager;
                            printManager.PrintSetup.CurrentPrintSetting = _nativePrintSettings;
                        });
                    }
                }
                catch (Exception e1)
                {
                    PushbuttonPub.log.Err(null, "Exception: " + e1.Message + "\n\n while processing " + pSheetName, null);
                }

                _printing = false;
                PushbuttonPub.log.Err(null, "SubmitPrint failed with AccessViolationException: " + excep.Message
                    + "\n\n while processing " + pSheetName, null);
                MessageBox.Show("System exception while processing " + pSheetName
                    + ".\n\nPossible cause: the media size too large for 3D plotting.\nThe Revit Application must be restarted!",
                    "Access violation exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return (AddToPubDocResultEnu)FailedConvertError.ErrorSyncronization;

            }
            catch (Exception excep)
            {
                // Other exceptions are logged and fall through to the wait, so output that still
                // arrives is used.
                _printing = false;
                PushbuttonPub.log.Err(null, "SubmitPrint failed: " + excep.Message, null);
            }

            // if the file exists then add is to the bookmarks,
            // otherwise put the error information in the log file
            psFileExists = GetPsFile(psFileName);

            // cleanup the printing. remove the custom print settings profile from the revit document. This was created above.
            ExecuteTransaction("restore nativepage setup", revitDoc, () =>
            {
                // The working setting is removed whether or not output arrived.
                printManager.PrintSetup.Delete();
            });


            // Missing output marks the sheet as failed, but cleanup and restoring still run.
            if (psFileExists == false)
            {
                ok = (AddToPubDocResultEnu)FailedConvertError.ErrorNoRevitOutput;
            }
            try
            {

                // Restore native settings
                if (_nativePrintSettings != null)
                {
                    // change back to the native driver
                    printManager = revitDoc.PrintManager;

                    ExecuteTransaction("set native settings", revitDoc, () =>
                    {
                        printManager.PrintSetup.CurrentPrintSetting = _nativePrintSettings;
                    });
                }
            }
            catch (Exception exceptionx)
            {
                _analytics?.HandledException(exceptionx, "Error during printing 2D PDF from Revit");
                PushbuttonPub.log.Err(null, "Exception: " + exceptionx.Message + "\n\n while processing " + pSheetName, null);
            }

            // set the print range back to original range
            printManager.PrintRange = range;

            // stop printing to file
            _printing = false;

            Application.DoEvents();

            // Remove any user created bookmarks that were added above
            // Do this with any sheet with bookmarks.
            if (psFileExists)
            {
                RemoveCreatedBookmarks(psFileName);
            }

            var addPageResult = 0;

            // With LayoutAsPageLabel the label is the localized name without its type prefix, so
            // "Floor Plan: Level 1" becomes "Level 1".
            if (psFileExists && globalConversionSettings.GetBool("LayoutAsPageLabel"))
            {
                string pageLabel = RemoveSheetPrefix(GetNameFromViewLocalized(theView));
                addPageResult = pubDoc.AddPage(psFileName, 1, pJobOptions, 0, pageLabel);
            }
            else if (psFileExists)
            {
                addPageResult = pubDoc.AddPage(psFileName, 1, pJobOptions, 0);
            }

            // A non-zero AddPage code returns the no-output error and skips the plugin's page
            // notification.
            if (addPageResult != 0)
            {
                PushbuttonPub.log.Err(null, "Add postscript to pubdoc failed with code: " + addPageResult, null);
                return (AddToPubDocResultEnu)FailedConvertError.ErrorNoRevitOutput;
            }

            if (psFileExists)
            {
                // The type prefix is kept in the name passed to the plugin only when PrefixSheets
                // is set.
                string name = base.PrefixSheets ? GetNameFromViewLocalized(theView) : RemoveSheetPrefix(GetNameFromViewLocalized(theView));
                m_oPlugin.OnAddPageStub(pubDoc, name, Silent, base.PrefixSheets);
                Application.DoEvents();
            }

            // Process the window messages before executing the command
            Application.DoEvents();

            return ok;
        }

        /// <summary>
        /// Adds the parameters of every title block instance owned by the view; a parameter id seen
        /// on an earlier block keeps its first value.
        /// </summary>
        public void CollectTitleBlockParams(View view,
            Dictionary<long, Tuple<string, string, object>> tagInfo)
        {
            var elemLst = new FilteredElementCollector(view.Document)
                .OwnedByView(view.Id)
                .OfClass(typeof(FamilyInstance))
                .OfCategory(BuiltInCategory.OST_TitleBlocks)
                .ToElements();
            foreach (var titleBlock in elemLst)
            {
                AddParameterTagInfo(tagInfo, titleBlock.Parameters);
            }
        }

        /// <summary>
        /// Keys are parameter ids, "Sheet Issue Date" is reported as "Issue Date", and listed
        /// integer parameters become enum names or "True"/"False" with String as the reported
        /// storage type; "Crop View" with 1 becomes "True", with 0 "False".
        /// </summary>
        private static void AddParameterTagInfo(Dictionary<long, Tuple<string, string, object>> tagInfo,
            ParameterSet parameterSet)
        {
            foreach (Parameter param in parameterSet)
            {
                string currentParamName = param.Definition.Name;
                object value = string.Empty;
                string currentValueStorageType = param.StorageType.ToString();
                int id = param.Id.IntegerValue;

                if (currentParamName == "Sheet Issue Date")
                {
                    currentParamName = "Issue Date";
                }

                switch (param.StorageType)
                {
                    case StorageType.String:
                        value = param.AsString();
                        break;

                    case StorageType.Double:
                        value = param.AsDouble();
                        break;

                    case StorageType.Integer:
                        value = param.AsInteger();
                        switch (param.StorageType)
                        {
                            case StorageType.String:
                                value = param.AsString();
                                break;

                            case StorageType.Double:
                                value = param.AsDouble();
                                break;

                            case StorageType.Integer:
                                value = param.AsInteger();
                                switch (currentParamName)
                                {
                                    case "Underlay":
                                        value = Enum.GetName(typeof(PlanViewPlane), value);
                                        currentValueStorageType = StorageType.String.ToString();
                                        break;

                                    case "Show Hidden Lines":
                                        value = Enum.GetName(typeof(ShowHiddenLinesValues), value);
                                        currentValueStorageType = StorageType.String.ToString();
                                        break;

                                    case "Discipline":
                                        value = Enum.GetName(typeof(ViewDiscipline), value);
                                        currentValueStorageType = StorageType.String.ToString();
                                        break;

                                    case "Detail Level":
                                        value = Enum.GetName(typeof(ViewDetailLevel), value);
                                        currentValueStorageType = StorageType.String.ToString();
                                        break;

                                    case "Parts Visibility":
                                        value = Enum.GetName(typeof(PartsVisibility), value);
                                        currentValueStorageType = StorageType.String.ToString();
                                        break;

                                    case "Current Revision Issued":
                                        value = value.ToString() == "1" ? "True" : "False";
                                        currentValueStorageType = StorageType.String.ToString();
                                        break;

                                    case "Crop View":
                                        value = value.ToString() == "1" ? "True" : "False";
                                        currentValueStorageType = StorageType.String.ToString();
                                        break;

                                    case "Crop Region Visible":
                                        value = value.ToString() == "1" ? "True" : "False";
                                        currentValueStorageType = StorageType.String.ToString();
                                        break;

                                    case "Annotation Crop":
                                        value = value.ToString() == "1" ? "True" : "False";
                                        currentValueStorageType = StorageType.String.ToString();
                                        break;
                                }
                                break;

                            case StorageType.ElementId:
                                value = param.AsElementId();
                                break;
                        }
                        break;

                    case StorageType.ElementId:
                        value = param.AsElementId();
                        break;
                }

                // Null or empty values are skipped and an id already present keeps its first
                // value, so in CreateTags the view's own parameters take precedence over title
                // block ones.
                if (value != null && !string.IsNullOrEmpty(value.ToString())
                    && !tagInfo.ContainsKey(id))
                {
                    tagInfo.Add(id, new Tuple<string, string, object>(currentParamName, currentValueStorageType, value));
                }
            }
        }

        /// <summary>
        /// View parameters are collected before title block ones, and for sheets both go into one
        /// dictionary passed to AddTags.
        /// </summary>
        private void CreateTags(PubDoc pubDoc, string psFileName, View view)
        {
            Dictionary<long, Tuple<string, string, object>> tagInfo
                = new Dictionary<long, Tuple<string, string, object>>();

            AddParameterTagInfo(tagInfo, view.Parameters);

            if (view is ViewSheet)
            {
                CollectTitleBlockParams(view, tagInfo);
            }

            pubDoc.AddTags(psFileName, tagInfo);
        }

        /// <summary>
        /// Drops everything up to the first colon and trims, so "Floor Plan: Level 1" gives "Level
        /// 1" and "Section: A:B" gives "A:B"; without a colon IndexOf is -1 and the whole name is
        /// kept, and null stays null.
        /// </summary>
        public string RemoveSheetPrefix(string name)
        {
            var prefixSeperator = name?.IndexOf(':');

            return name?.Substring(prefixSeperator.GetValueOrDefault() + 1)?.Trim();
        }

        public override string GetLocalizedSheetTypeName()
        {
            return CoreLoc.Translated.VtDrawingSheet;
        }
        private void RemoveCreatedBookmarks(string psFileName)
        {
            //Regex to find the section of the file with no info about the page 3:
            //we removed the bookmarks from the summary page.
            //Below is the structure of the block
            //%%BeginDocument: Pscript_Win_PassThrough[/Count 3 /Title (Linked Rooms: Site - FAKE LINKED ROOM)] pdfmark ..... 
            //......%%EndDocument

            string[] lines = File.ReadAllLines(psFileName);
            // Every line from a start marker through the next end marker is left out of
            // alteredLines and gathered, without separators, into currentCreatedBookmark; a start
            // marker with no end marker drops all remaining lines.
            IList<string> alteredLines = new List<string>(lines.Length);
            Int32 index = 0;
            bool removeSection = false;
            StringBuilder currentCreatedBookmark = new StringBuilder();

            Regex startDoc = new Regex(@"[%]{2}BeginDocument: Pscript_Win_PassThrough");
            Regex endDoc = new Regex(@"[%]{2}EndDocument");
            // \d matches a single digit, so "/Count 3 /Title" fits the pattern while "/Count 12
            // /Title" does not.
            Regex wholeSection = new Regex(@"[%]{2}BeginDocument: Pscript_Win_PassThrough\[/Count \d /Title[\d\D]+pdfmark[\d\D]+[%]{2}EndDocument");

            while (index < lines.Count())
            {
                if (removeSection)
                {
                    if (endDoc.IsMatch(lines[index]))
                    {
                        //if end of section
                        removeSection = false;
                        currentCreatedBookmark.Append(lines[index++]);
                    }
                    else
                    {
                        currentCreatedBookmark.Append(lines[index++]);
                        continue;
                    }
                }
                else if (startDoc.IsMatch(lines[index]))
                {
                    currentCreatedBookmark.Append(lines[index++]);
                    removeSection = true;
                    continue;
                }
                else
                {
                    // Write the lines
                    alteredLines.Add(lines[index++]);
                    continue;
                }
            }

            // The file is rewritten only when the gathered text fits the whole-section pattern;
            // otherwise it is left untouched.
            if (wholeSection.IsMatch(currentCreatedBookmark.ToString()))
            {
                File.WriteAllLines(psFileName, alteredLines.ToArray());
            }
        }

        /// <summary>
        /// The scale is the viewport box on the sheet, inset by 0.01 on each side, divided by the
        /// view outline extent, taking the larger of the X and Y ratios, then divided by the view
        /// scale. A box 1.02 wide over an outline 100 wide gives 0.01, and at scale 100 gives
        /// 0.0001.
        /// </summary>
        private void AddViewPortMeasurements(Viewport viewPort, PubDoc pubDoc, Document revitDoc, View viewToPrint, PrintManager printManager,
            string psFileName, TransformCalculator transformCalculator, string mediaUnit)
        {
            var viewPortViewId = viewPort.ViewId;
            var viewPortView = (View)RevitDoc.GetElement(viewPortViewId);
            var viewportOutline = viewPort.GetBoxOutline();
            var viewOutlineBBoxUV = viewPortView.Outline;
            double offsetFromSide_X = 0.01;
            double scaleFactor
                = Math.Max((viewportOutline.MaximumPoint.X - offsetFromSide_X - viewportOutline.MinimumPoint.X - offsetFromSide_X) /
                    (viewOutlineBBoxUV.Max.U - viewOutlineBBoxUV.Min.U),
                    (viewportOutline.MaximumPoint.Y - offsetFromSide_X - viewportOutline.MinimumPoint.Y - offsetFromSide_X) /
                    (viewOutlineBBoxUV.Max.V - viewOutlineBBoxUV.Min.V));
            scaleFactor /= viewPortView.Scale;

            CreateViewports(pubDoc, revitDoc, printManager, psFileName, transformCalculator, mediaUnit, viewPortView, viewportOutline, scaleFactor);
        }

        /// <summary>
        /// For a sheet every viewport goes through GetViewportRooms, for a plan view rooms are
        /// collected directly, and for other views the dictionary stays empty but is still passed
        /// to AddSpaces. Failure flags from the collector and the viewports are merged into
        /// RoomsExportFailed.
        /// </summary>
        private Dictionary<String, KeyValuePair<List<PointF>, List<PointF>>> ExportRoomsToSpaces(PubDoc pubDoc, Document revitDoc, View viewToPrint, AConversionSettings globalConversionSettings,
            PrintManager printManager, RevitPageSetup pageSetup, string psFileName, SpatialElementBoundaryLocation spatialElementBoundaryLocation, string mediaUnit)
        {
            _analytics?.EventTrack(AnalyticsCategory.Conversion, $"ExportRoomsToSpaces");

            RoomsCollector roomsCollector = new RoomsCollector(RevitDoc, viewToPrint, printManager, pageSetup);
            TransformCalculator transformCalculator = new TransformCalculator(viewToPrint, printManager, pageSetup);
            Dictionary<String, KeyValuePair<List<PointF>, List<PointF>>> viewRooms = new Dictionary<string, KeyValuePair<List<PointF>, List<PointF>>>();

            // get all viewports to print
            FilteredElementCollector viewCollector = new FilteredElementCollector(revitDoc, viewToPrint.Id);

            bool collectRoomHoles = globalConversionSettings.GetBool("TransferSubtractOpenings");
            bool viewportRoomsExportFailed = false;
            if (viewToPrint is ViewSheet)
            {
                viewCollector.OfCategory(BuiltInCategory.OST_Viewports);
                foreach (var viewElem in viewCollector)
                {
                    Viewport viewPort = (Viewport)viewElem;
                    var viewPortExportFailed = GetViewportRooms(pubDoc, revitDoc, viewToPrint, printManager, pageSetup, psFileName, spatialElementBoundaryLocation, viewRooms, transformCalculator, mediaUnit, viewPort, collectRoomHoles);
                    // Any viewport that fails keeps viewportRoomsExportFailed true for the rest of
                    // the loop.
                    if (!viewportRoomsExportFailed)
                    {
                        viewportRoomsExportFailed = viewPortExportFailed;
                    }
                }
            }
            else if (viewToPrint is ViewPlan)
            {
                viewRooms = roomsCollector.CollectRooms(RevitDoc, spatialElementBoundaryLocation, viewToPrint, collectRoomHoles, ViewportRotation.None, globalConversionSettings);
            }
            // if some rooms on the view failed to export, RoomsExportFailed is set to true.
            // it is used later when showing caution message at the end.
            if (!RoomsExportFailed)
            {
                RoomsExportFailed = (roomsCollector.RoomsExportFailed || viewportRoomsExportFailed);
            }

            if (viewRooms != null)
            {
                bool include = globalConversionSettings.GetBool("TransferIncludeRoomArea");
                pubDoc.AddSpaces(psFileName, viewRooms, include);
            }

            return viewRooms;
        }

        /// <summary>
        /// The view outline corners are rotated about the origin by the viewport rotation, the
        /// scale is found as in AddViewPortMeasurements, and the offset is the inset viewport
        /// minimum minus the view minimum, multiplied by the view scale. Rooms come only from plan
        /// views, but every viewport gets a destination and measure.
        /// </summary>
        private bool GetViewportRooms(PubDoc pubDoc, Document revitDoc, View viewToPrint, PrintManager printManager, RevitPageSetup pageSetup, string psFileName, SpatialElementBoundaryLocation spatialElementBoundaryLocation, Dictionary<String, KeyValuePair<List<PointF>, List<PointF>>> viewRooms, TransformCalculator transformCalculator, string mediaUnit, Viewport viewPort, bool collectRoomHoles)
        {
            var viewPortViewId = viewPort.ViewId;
            var vpRotation = viewPort.Rotation;
            var viewPortView = (View)RevitDoc.GetElement(viewPortViewId);
            var viewportOutline = viewPort.GetBoxOutline();
            var viewOutline = viewPortView.Outline;

            PointF[] viewBoxCoords = new PointF[] { new PointF((float)viewOutline.Min.U, (float)viewOutline.Min.V), new PointF((float)viewOutline.Max.U, (float)viewOutline.Min.V),
            new PointF((float)viewOutline.Max.U, (float)viewOutline.Max.V), new PointF((float)viewOutline.Min.U, (float)viewOutline.Max.V)};
            PointF[] viewCenterCoord = new PointF[] { new PointF(0, 0) };

            viewBoxCoords = RoomsCollector.RotatePoints(viewPort.Rotation, viewBoxCoords, viewCenterCoord);
            PointF viewBoxMinimum = new PointF((float)viewOutline.Min.U, (float)viewOutline.Min.V);
            PointF viewBoxMaximum = new PointF((float)viewOutline.Max.U, (float)viewOutline.Max.V);
            AssignMinMaxOfViewBox(viewPort, viewBoxCoords, ref viewBoxMinimum, ref viewBoxMaximum);

            double offsetFromSide_X = 0.01;

            // find the scale from sheet to model
            double scaleFactor
                = Math.Max((viewportOutline.MaximumPoint.X - offsetFromSide_X - viewportOutline.MinimumPoint.X - offsetFromSide_X) /
                     (viewBoxMaximum.X - viewBoxMinimum.X),
                    (viewportOutline.MaximumPoint.Y - offsetFromSide_X - viewportOutline.MinimumPoint.Y - offsetFromSide_X) /
                    (viewBoxMaximum.Y - viewBoxMinimum.Y));

            // setting offset of viewBox from sheet origin, so that they match the sheetOrigin during scene cropping.
            double offsetFromSheetOrigin_X = viewportOutline.MinimumPoint.X + offsetFromSide_X - viewBoxMinimum.X;
            double offsetFromSheetOrigin_Y = viewportOutline.MinimumPoint.Y + offsetFromSide_X - viewBoxMinimum.Y;
            scaleFactor /= viewPortView.Scale;
            offsetFromSheetOrigin_X *= viewPortView.Scale;
            offsetFromSheetOrigin_Y *= viewPortView.Scale;
            // only collect rooms for ViewPlans, not any other views.
            RoomsCollector roomsCollector = new RoomsCollector(RevitDoc, viewPortView, printManager, pageSetup, scaleFactor, offsetFromSheetOrigin_X, offsetFromSheetOrigin_Y, viewToPrint);
            if (viewPortView is ViewPlan)
            {
                var viewRoomsFromView = roomsCollector.CollectRooms(RevitDoc, spatialElementBoundaryLocation, viewPortView, collectRoomHoles, vpRotation, _revitPlugin.GlobalConversionSettings);
                foreach (var room in viewRoomsFromView)
                {
                    var roomName = room.Key;
                    var roomIterator = 1;
                    // Repeated room names get suffixes: a second "Office" becomes "Office-1" and a
                    // third "Office-2".
                    while (viewRooms.ContainsKey(roomName))
                    {
                        roomName = $"{room.Key}-{roomIterator}";
                        ++roomIterator;
                    }
                    viewRooms.Add(roomName, room.Value);
                }
            }

            CreateViewports(pubDoc, revitDoc, printManager, psFileName, transformCalculator, mediaUnit, viewPortView, viewportOutline, scaleFactor);

            return roomsCollector.RoomsExportFailed;
        }

        /// <summary>
        /// For rotated viewports the minimum is the corner with the smallest X, ties going to
        /// smaller Y, and the maximum the corner with the largest X, ties going to larger Y; these
        /// are corner points, not axis-aligned bounds. Unrotated viewports keep the outline corners
        /// passed in.
        /// </summary>
        private static void AssignMinMaxOfViewBox(Viewport viewPort, PointF[] viewBoxCoords, ref PointF viewBoxMinimum, ref PointF viewBoxMaximum)
        {
            // while plotting to sheets, for different rotations, we need different minimum and maximum
            // since the coordinate system remains same. Following is used to assign correct minimum and maximum
            if (viewPort.Rotation != ViewportRotation.None)
            {
                float xMin = Single.MaxValue;
                float xMax = Single.MinValue;
                foreach (var point in viewBoxCoords)
                {
                    if (point.X < xMin)
                    {
                        xMin = point.X;
                        viewBoxMinimum = point;
                    }
                    if (point.X == xMin)
                    {
                        if (point.Y < viewBoxMinimum.Y)
                            viewBoxMinimum = point;
                    }

                    if (point.X > xMax)
                    {
                        xMax = point.X;
                        viewBoxMaximum = point;
                    }
                    if (point.X == xMax)
                    {
                        if (point.Y > viewBoxMaximum.Y)
                            viewBoxMaximum = point;
                    }
                }
            }
        }

        /// <summary>
        /// The viewport corners go through translate, scale, zoom when the print uses Zoom, then
        /// offset; the measure scale is the sheet's ScaleFactor divided by the viewport's scale,
        /// and the destination takes the view name.
        /// </summary>
        private void CreateViewports(PubDoc pubDoc, Document revitDoc, PrintManager printManager, string psFileName,
            TransformCalculator transformCalculator, string mediaUnit, View view, Outline viewportOutline, double scaleFactor)
        {
            PointF[] pts = new PointF[]
                    {
                        new PointF((float)viewportOutline.MinimumPoint.X, (float)viewportOutline.MinimumPoint.Y),
                        new PointF((float)viewportOutline.MaximumPoint.X, (float)viewportOutline.MaximumPoint.Y)
                    };

            // transform point coords
            transformCalculator.TranslateToViewOrigin.TransformPoints(pts);
            transformCalculator.ScaleMatrix.TransformPoints(pts);
            if (printManager.PrintSetup.CurrentPrintSetting.PrintParameters.ZoomType == ZoomType.Zoom)
            {
                ZoomPoints(ref pts, transformCalculator, printManager);
            }
            transformCalculator.OffsetMatrix.TransformPoints(pts);

            AddMeasures(pubDoc, revitDoc, psFileName, transformCalculator.ScaleFactor / scaleFactor, mediaUnit, view.Name, pts);
            pubDoc.AddDestination(psFileName, view.Name, pts[0], pts[1]);
        }

        /// <summary>
        /// The unit id and accuracy come from the document's length format options.
        /// </summary>
        private static void AddMeasures(PubDoc pubDoc, Document revitDoc, string psFileName, double scaleFactor, string mediaUnit, string viewName, PointF[] pts)
        {
            var unitTypeId = revitDoc.GetUnits().GetFormatOptions(SpecTypeId.Length).GetUnitTypeId();
            var accuracy = revitDoc.GetUnits().GetFormatOptions(SpecTypeId.Length).Accuracy;
            pubDoc.AddMeasures(psFileName, scaleFactor, mediaUnit, unitTypeId.ToString(), accuracy, viewName, pts[0], pts[1]);
        }

        /// <summary>
        /// With centred placement points are zoomed about the print area centre: shifted by half
        /// the width and height, transformed, shifted back. For a 10 by 8 area, point (7,4) becomes
        /// (2,0), then (4,0) if the zoom doubles, then (9,4).
        /// </summary>
        private void ZoomPoints(ref PointF[] pts, TransformCalculator transformCalculator, PrintManager printManager)
        {
            if (printManager.PrintSetup.CurrentPrintSetting.PrintParameters.PaperPlacement == PaperPlacementType.Center)
            {
                pts = pts.Select(x => new PointF((float)(x.X - transformCalculator.PrintAreaWidth / 2), (float)(x.Y - transformCalculator.PrintAreaHeight / 2))).ToArray();
                transformCalculator.ZoomMatrix.TransformPoints(pts);
                pts = pts.Select(x => new PointF((float)(x.X + transformCalculator.PrintAreaWidth / 2), (float)(x.Y + transformCalculator.PrintAreaHeight / 2))).ToArray();
            }
            else
            {
                transformCalculator.ZoomMatrix.TransformPoints(pts);
            }
        }

        /// <summary>
        /// Gets section markers and levels from view and creates hyperlinks from them
        /// </summary>
        /// <param name="pubDoc"></param>
        /// <param name="view"></param>
        private void GetHyperlinks(PubDoc pubDoc, View view, TransformCalculator transformCalculator, PrintManager printManager)
        {
            // Viewer and level elements visible in the view are linked through the element id in
            // their ID_PARAM. Sections target their view title, levels the translated floor plan
            // word plus ": " and the level name, and any other element an empty target.
            Document theDoc = view.Document;

            List<Element> viewers = new FilteredElementCollector(theDoc, view.Id).WhereElementIsNotElementType()
                .OfCategory(BuiltInCategory.OST_Viewers).ToList();

            List<Element> detailViews = new FilteredElementCollector(theDoc, view.Id).WhereElementIsNotElementType()
                .OfCategory(BuiltInCategory.OST_Levels).ToList();

            viewers.AddRange(detailViews);
            //Go through all the viewers in the document and get the Bounding Box
            foreach (Element x in viewers)
            {
                ElementId id = (x.get_Parameter(BuiltInParameter.ID_PARAM).AsElementId());
                Element link = theDoc.GetElement(id);

                BoundingBoxXYZ bbox = x.get_BoundingBox(view);

                if (bbox != null)
                {
                    PointF[] viewpts = GetHyperlinkPoints(x, bbox);

                    // needed to transform coordinates into snapshot space
                    transformCalculator.TranslateToViewOrigin.TransformPoints(viewpts);
                    transformCalculator.ScaleMatrix.TransformPoints(viewpts);
                    if (printManager.PrintSetup.CurrentPrintSetting.PrintParameters.ZoomType == ZoomType.Zoom)
                    {
                        ZoomPoints(ref viewpts, transformCalculator, printManager);
                    }
                    transformCalculator.OffsetMatrix.TransformPoints(viewpts);

                    String targetView = String.Empty;

                    //Set Hyperlink name of a Floorplan. A floorplan does not have a Title parmeter.
                    //It's refenced by the Floorplan Level.
                    //Lookup the Level to get the target name.
                    if (link.GetType() == typeof(ViewSection))
                    {
                        targetView = ((View)link).Title;
                    }
                    else if (link.GetType() == typeof(Level))
                    {
                        targetView = CoreLoc.Translated.VtFloorPlan + ": " + link.Name;
                    }

                    int fileSheetIndex = 0;
                    int targetSheetIndex = 0;

                    // The target's LEVEL_NAME text is passed along, or "-" when the parameter or
                    // its value is missing.
                    Parameter paramFloorPlan = link.get_Parameter(BuiltInParameter.LEVEL_NAME);
                    var strFloorPlan = "-";
                    if (paramFloorPlan != null)
                    {
                        var setFloorPlan = paramFloorPlan.AsString();

                        if (setFloorPlan != null)
                        {
                            strFloorPlan = setFloorPlan;
                        }
                    }

                    // Positions are 1-based; if a name appears twice, the later position wins. A
                    // link is added only when both this view and its target are among the plotted
                    // sheets.
                    for (int z = 0; z < SheetNames.Count(); z++)
                    {
                        if (LocalizeSheetName(SheetNames[z]) == view.Title)
                            fileSheetIndex = z + 1;

                        else if (LocalizeSheetName(SheetNames[z]) == targetView)
                            targetSheetIndex = z + 1;
                    }



                    if (fileSheetIndex != 0 && targetSheetIndex != 0)
                    {
                        pubDoc.AddHyperlinkInfo(fileSheetIndex, viewpts[0].X,
                            viewpts[0].Y, viewpts[1].X, viewpts[1].Y,
                            targetSheetIndex, targetView.Replace(CoreLoc.Translated.VtFloorPlan + ": ", ""), strFloorPlan);
                    }
                }
            }
        }

        /// <summary>
        /// Flattens the bounding box to the plane where it has no depth: a Z extent below 1e-11
        /// uses X and Y, a flat Y uses X and Z, a flat X uses Y and Z; a box with depth on all
        /// three axes gives two (0,0) points.
        /// </summary>
        private PointF[] GetHyperlinkPoints(Element viewer, BoundingBoxXYZ bBox)
        {
            // Determine hyperlink location.
            PointF one = default(PointF);
            PointF two = default(PointF);

            Options opt = new Options();
            viewer.get_Geometry(opt);

            // Check view normals to determine side view
            double zz = 1e-11;
            if ((bBox.Max.Z - bBox.Min.Z) < zz)
            {
                one = new PointF((float)bBox.Min.X, (float)bBox.Min.Y);
                two = new PointF((float)bBox.Max.X, (float)bBox.Max.Y);
            }

            else if ((bBox.Max.Y - bBox.Min.Y) < zz)
            {
                one = new PointF((float)bBox.Min.X, (float)bBox.Min.Z);
                two = new PointF((float)bBox.Max.X, (float)bBox.Max.Z);
            }

            else if ((bBox.Max.X - bBox.Min.X) < zz)
            {
                one = new PointF((float)bBox.Min.Y, (float)bBox.Min.Z);
                two = new PointF((float)bBox.Max.Y, (float)bBox.Max.Z);
            }

            return new PointF[] { one, two };
        }

        //
        // Reads a number of milliseconds from the registry, storing the default when none is set.
        //
        private static int GetMilliSecondsFromRegistry(String pName, int pDefault)
        {
            int result = pDefault;
            // CreateSubKey also creates the key when missing. A value stored as a number rather
            // than text reads as null here and is overwritten with the default; non-numeric text
            // makes Convert.ToInt32 throw.
            RegistryKey key = Registry.CurrentUser.CreateSubKey(@"software\mirilix software\Plugins\Revit");

            if (key != null)
            {
                string number = key.GetValue(pName) as String;
                if (String.IsNullOrEmpty(number))
                {
                    key.SetValue(pName, pDefault.ToString());
                }
                else
                {
                    result = Convert.ToInt32(number);
                }
                key.Close();
            }
            return result;
        }

        /// <summary>
        /// Polls the print jobs folder every 500 ms, blocking the calling thread, for a file named
        /// like the temp PostScript file, then moves it to pPsFileName. With the default limit of
        /// 60000 ms a file found at 60000 ms is taken, while the loop gives up once the count
        /// reaches 60500.
        /// </summary>
        private bool GetPsFile(string pPsFileName)
        {

            PushbuttonPub.log.Debug("RevitNativeDoc.GetPsFile", "Begin");

            bool result = false;
            string fileName = System.IO.Path.GetFileName(pPsFileName);

            fileName = System.IO.Path.Combine(GetBBPrintJobsPath(), fileName);

            Int64 currTimeInMs = 0;
            Int64 timeLimitInMs = GetMilliSecondsFromRegistry("2DPrintTimeOut", 60000);
            while (!File.Exists(fileName))
            {
                Thread.Sleep(500);
                currTimeInMs += 500;
                if (currTimeInMs > timeLimitInMs)
                {
                    PushbuttonPub.log.Debug("RevitNativeDoc.GetPsFile", "Timeout");
                    break;
                }
            }

            if (currTimeInMs <= timeLimitInMs)
            {
                try
                {
                    PushbuttonPub.log.Debug("RevitNativeDoc.GetPsFile", "bbPrintPsFile = " + fileName);
                    PushbuttonPub.log.Debug("RevitNativeDoc.GetPsFile", "psFileName = " + pPsFileName);
                    File.Move(fileName, pPsFileName);
                    result = true;
                }
                catch (Exception ex)
                {
                    // A failed move is logged and the method returns false, leaving the file in
                    // the print jobs folder.
                    PushbuttonPub.log.Err("RevitNativeDoc.GetPsFile", "Error moving file: " + fileName, ex);
                }
            }
            return result;
        }

        /// <summary>
        /// Searches every title block in the document for the sheet's number and converts its feet
        /// to tenths of a millimetre: 2.75 ft gives 33 in, 838.2 mm, rounds to 838 and returns
        /// 8380. If several title blocks share the number the last one wins; with none both values
        /// stay -1.
        /// </summary>
        private void GetSheetSize(ViewSheet sheet, ref double width, ref double height)
        {
            width = height = -1;

            FilteredElementCollector viewCollector = new FilteredElementCollector(_revitDoc);
            viewCollector.OfCategory(BuiltInCategory.OST_TitleBlocks);
            viewCollector.OfClass(typeof(FamilyInstance));

            //
            // Walk through the views
            //
            foreach (FamilyInstance currentElement in viewCollector)
            {
                Parameter sheetNumParam = currentElement.get_Parameter(BuiltInParameter.SHEET_NUMBER);

                if (sheetNumParam.AsString() != sheet.SheetNumber)
                    continue;

                sheetNumParam = currentElement.get_Parameter(BuiltInParameter.SHEET_WIDTH);
                width = sheetNumParam.AsDouble();
                width = width * 12;
                width = ((int)((width * 25.4) + 0.5) * 10);


                sheetNumParam = currentElement.get_Parameter(BuiltInParameter.SHEET_HEIGHT);
                height = sheetNumParam.AsDouble();
                height = height * 12;
                height = ((int)((height * 25.4) + 0.5) * 10);
            }
        }

        /// <summary>
        /// Throws when the transaction cannot start; if the action throws, the transaction is
        /// disposed without Commit, and Revit rolls back such a transaction on dispose.
        /// </summary>
        private void ExecuteTransaction(string transactionName, Document document, Action action)
        {
            using (Transaction transaction = new Transaction(document))
            {
                if (transaction.Start(transactionName) != TransactionStatus.Started)
                {
                    throw new Exception("start Revit transaction failed");
                }

                action();

                transaction.Commit();
            }
        }
        #endregion conversion

        #region export/import view selections
        private String[] _selectedViewTypes;

        public String[] SelectedViewTypes
        {
            get { return _selectedViewTypes; }
            set { _selectedViewTypes = value; }
        }

        public List<View> ViewsToPlot
        {
            get { return _viewsToPlot; }
            set { _viewsToPlot = value; }
        }

        public String[] ViewNamesToPlot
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
        /// Returns the unlocalized names from GetNameFromView for the custom selection, or null
        /// when there is none.
        /// </summary>
        public string[] ViewNamesToPlotCustom
        {
            get
            {
                if (_viewsToPlotCustom == null)
                {
                    return null;
                }
                ArrayList outObj = new ArrayList();
                foreach (var view in _viewsToPlotCustom)
                {
                    outObj.Add(GetNameFromView(view));
                }
                return (string[])outObj.ToArray(typeof(string));
            }
        }

        /// <summary>
        /// Saved by ExportSelectedViews only when it is not null.
        /// </summary>
        public String[] OrderedViewNames;
        /// <summary>
        /// Writes the view types and the custom selection's element ids under plain and
        /// locale-suffixed keys; a null custom selection writes null, which removes the stored ids.
        /// </summary>
        public override void ExportSelectedViews()
        {
            string[] selectedViewTags = null;
            string locale = CoreLoc.Translated.StrDefault;

            selectedViewTags = SelectedViewTypes;
            SetNativeData(SELECTED_VIEW_TYPES, selectedViewTags);
            SetNativeData($"selectedviewtypes_{locale}", selectedViewTags);

            var viewNameArray = new ArrayList();
            selectedViewTags = null;
            if (_viewsToPlotCustom != null)
            {
                foreach (View currentView in _viewsToPlotCustom)
                {
                    viewNameArray.Add(currentView.Id.ToString());
                }
                selectedViewTags = (string[])viewNameArray.ToArray(typeof(string));
            }
            SetNativeData(SELECTED_VIEW_TAGS, selectedViewTags);
            SetNativeData($"selectedviewtags_{locale}", selectedViewTags);

            if (this.OrderedViewNames != null)
            {
                SetNativeData($"orderedviewnames_{locale}", this.OrderedViewNames);
            }
        }

        /// <summary>
        /// Copies the selection keys from another file into this project's file; a key missing in
        /// the source removes it here, except the ordered names, which are written only when
        /// present. The in-memory custom selection is rebuilt on the next Initialize.
        /// </summary>
        public override void ImportSelectedViews(string pathName)
        {
            var locale = CoreLoc.Translated.StrDefault;

            string[] selectedViewTags = null;

            selectedViewTags = GetNativeDataFromFile(SELECTED_VIEW_TYPES, pathName);
            SetNativeData(SELECTED_VIEW_TYPES, selectedViewTags);

            selectedViewTags = GetNativeDataFromFile($"selectedviewtypes_{locale}", pathName);
            SetNativeData($"selectedviewtypes_{locale}", selectedViewTags);

            selectedViewTags = GetNativeDataFromFile(SELECTED_VIEW_TAGS, pathName);
            SetNativeData(SELECTED_VIEW_TAGS, selectedViewTags);

            selectedViewTags = GetNativeDataFromFile($"selectedviewtags_{locale}", pathName);
            SetNativeData($"selectedviewtags_{locale}", selectedViewTags);

            selectedViewTags = GetNativeDataFromFile($"orderedviewnames_{locale}", pathName);
            if (selectedViewTags != null)
            {
                SetNativeData($"orderedviewnames_{locale}", selectedViewTags);
            }
        }
    }

    #endregion export/import view selections
}
