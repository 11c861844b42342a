/*
 * Adapts an open Revit document to the publishing framework's native-document contract: it lists
 * sheets and views, keeps per-document settings in an XML side file, and prints chosen views to
 * PostScript that is appended to a PubDoc. Initialize binds the document and the page setup and
 * reloads saved view selections. FilterSheets fills m_ViewsToPlot, and the per-sheet print later
 * searches that list by name. Plotting starts at PlotLayoutToPubDocStub, which runs the
 * event-bound PlotLayoutToPubDoc on the progress form's thread. That method installs a named print
 * setting, prints each sheet name through the private overload, and restores the print setup
 * afterwards.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.Revit;
using Autodesk.Revit.Elements;
using Autodesk.Revit.Parameters;
using SelviDex;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Utilities;
using Mirilix.COM.Interfaces;
using System.Reflection;
using System.Xml.Serialization;
using View = Autodesk.Revit.Elements.View;
using Application = System.Windows.Forms.Application;
namespace Mirilix.WelvoDor
{
    /// <summary>
    /// Holds one Revit Document at a time. m_bPrinting and m_oCallback are shared by every plotting
    /// call: the first protects the view list while a print runs, and the second drives progress,
    /// UI pumping and abort checks.
    /// </summary>
    public class RevitNativeDoc:ANativeDoc
    {
        /// <summary>
        /// Filter values recognised by FilterSheets. Any other value, including
        /// CURRENT_VIEW_OR_SHEET, makes it fall back to the active view.
        /// </summary>
        public const string CURRENT_VIEW_OR_SHEET = "Current View/Sheet";
        public const string ALL_SHEETS = "All Sheets";
        public const string ALL_SHEETS_WITH_VIEWS = "All Sheets with Views";

        /// <summary>
        /// Keys under which the chosen view types and view names are stored in the document's .bvl
        /// side file; LoadSavedViewsToPlotData reads both back.
        /// </summary>
        public const string SELECTED_VIEW_TYPES = "SelectedViewTypes";
        public const string SELECTED_VIEW_NAMES = "SelectedViewNames";

        private const string CLASS_NAME = "WelvoDor.RevitNativeDoc.";

        private RevitPlugin m_oRevitPlugin = null;

        private Document m_oRevitDoc = null;
        /// <summary>
        /// Set once the close notification has been sent, so OnDocClose reports a close only once
        /// per bind. Initialize with a different document, or a successful OpenDoc, clears it.
        /// </summary>
        private bool m_bOnClosed = false;
        /// <summary>
        /// Holds the driver DPI that Reduce3DContentDPI saves before lowering it for 3D content, so
        /// it can be written back after the print; it starts at 600.
        /// </summary>
        private int m_oldDPI = 600;

        /// <summary>
        /// Progress form for the current plot, set by PlotLayoutToPubDocStub. While it is null, the
        /// plot loops skip progress steps, status text, UI pumping and abort checks.
        /// </summary>
        private Mirilix.Core.Utilities.GUI.IProgressCallback m_oCallback = null;

        /// <summary>
        /// Clears the progress form, so later plots run without progress reporting or abort checks.
        /// </summary>
        public void ResetCallback()
        {
            m_oCallback = null;
        }

        /// <summary>
        /// Bound in the constructor to the public PlotLayoutToPubDoc. PlotLayoutToPubDocStub passes
        /// it to Form.Invoke, so the plot runs on the form's thread and its result comes back to
        /// the caller.
        /// </summary>
        internal event PlotLayoutToPubDocDelegate PlotLayoutToPubDocEvent;
        internal delegate SelviDex.AddToPubDocResultEnu PlotLayoutToPubDocDelegate(SelviDex.PubDoc pubDoc,
            string[] pSheetNames, SelviDex.JobOpts pJobOptions, bool Silent, bool PlotByView, System.Xml.XmlTextWriter pXw, string pOutputFile);

        #region Implementation

        public Document RevitDoc
        {
            get { return m_oRevitDoc; }
        }

        /// <summary>
        /// Views resolved by the last FilterSheets call or sheet-list helper. The per-sheet print
        /// finds its view here by the GetNameFromView name, so a name absent from this list is
        /// reported as not found.
        /// </summary>
        private List<View> m_ViewsToPlot = null;
        public List<View> ViewsToPlot 
        {
            get { return m_ViewsToPlot; }
            set { m_ViewsToPlot = value; }
        }
        private string[] m_ViewNamesToPlot = null;
        public string[] ViewNamesToPlot 
        {
            get { return m_ViewNamesToPlot; }
            set { m_ViewNamesToPlot = value; }
        }

        /// <summary>
        /// Saved custom selection, resolved against the current document by
        /// LoadSavedViewsToPlotData; it stays null when no saved name matched.
        /// </summary>
        private List<View> m_ViewsToPlotCustom = null;
        public List<View> ViewsToPlotCustom
        {
            get { return m_ViewsToPlotCustom; }
            set { m_ViewsToPlotCustom = value; }
        }
        private string[] m_ViewNamesToPlotCustom = null;
        public string[] ViewNamesToPlotCustom
        {
            get { return m_ViewNamesToPlotCustom; }
            set { m_ViewNamesToPlotCustom = value; }
        }

        /// <summary>
        /// View types saved under SELECTED_VIEW_TYPES. They are loaded as stored and are not
        /// checked against the document.
        /// </summary>
        private string[] m_SelectedViewTypes = null;
        
        public string[] SelectedViewTypes
        {
            get { return m_SelectedViewTypes; }
            set { m_SelectedViewTypes = value; }
        }

        /// <summary>
        /// True only while SubmitPrint runs. ResetViewsToPlot does nothing while it is set, so
        /// m_ViewsToPlot stays intact for the whole print.
        /// </summary>
        private bool m_bPrinting = false;

        #endregion

        /// <summary>
        /// The cast to RevitPlugin means any other APlugin throws InvalidCastException here. The
        /// constructor defaults the page setup type to sheet size and wires the plotting event used
        /// by PlotLayoutToPubDocStub.
        /// </summary>
        public RevitNativeDoc(APlugin pPlugin) :
            base(pPlugin)
        {
            PushbuttonPub.log.Debug(CLASS_NAME + "RevitNativeDoc()");

            m_oRevitPlugin = (RevitPlugin)pPlugin;

            m_SelectedPageSetupType = pbPageSetupTypeEnu.AsSheetSize;

            m_oRevitDoc = null;
            m_bOnClosed = false;
            m_oRevitPlugin.RevitApp.OnDocumentOpened += new Autodesk.Revit.Events.DocumentOpenedEventHandler(
                _OnDocumentOpened);

            m_oCallback = null;

            this.PlotLayoutToPubDocEvent += new PlotLayoutToPubDocDelegate(this.PlotLayoutToPubDoc);
        }

        public void ResetViewsToPlot()
        {
            if (m_bPrinting)
            {
                return;
            }
            

            m_ViewsToPlot = null;
            m_ViewNamesToPlot = null;
        }

        public void _OnDocumentOpened(Document doc)
        {
        }

        /// <summary>
        /// Prefers the full path and falls back to the title when PathName is empty. A null
        /// document, or an exception while reading either property, yields an empty string.
        /// </summary>
        static public string GetTheDocName(Document revitDocument)
        {
            string filename = string.Empty;

            if (revitDocument != null)
            {
                try
                {
                    filename = revitDocument.PathName;
                    if (filename.Length == 0)
                    {
                        filename = revitDocument.Title;
                    }
                }
                catch (Exception)
                {
                    filename = string.Empty;
                }
            }

            return filename;
        }

        /// <summary>
        /// Binds pCadDoc, which must be a Revit Document or the cast throws, and reinitializes the
        /// page setup on every call; the page setup object itself is created only once. Saved view
        /// selections are then reloaded from the side file. Any exception is logged and makes the
        /// result false.
        /// </summary>
        public override bool Initialize(Object pCadDoc)
        {
            bool bRes = true;
            try
            {
                PushbuttonPub.log.Begin(CLASS_NAME + "Initialize()");

                // This is a reference comparison, so passing the same document again leaves the
                // closed flag as it is.
                if (m_oRevitDoc != pCadDoc)
                {
                    m_bOnClosed = false;
                    m_oRevitDoc = (Document)pCadDoc;
                }

                if (m_oPageSetup == null)
                {
                    m_oPageSetup = new RevitPageSetup();
                }
                m_oPageSetup.Initialize(this);

                LoadSavedViewsToPlotData();
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err(null, null, e);
                bRes = false;
            }
            finally
            {
                PushbuttonPub.log.End(bRes.ToString());
            }

            return bRes;
        }

        /// <summary>
        /// Rebuilds the custom selection from the saved names. Sheets are matched first, then other
        /// views, each compared with the GetNameFromView form, such as "FloorPlan: Level 1".
        /// Matched names replace the saved array in document iteration order, so names no longer
        /// present are dropped and the array stays parallel to m_ViewsToPlotCustom. Requires
        /// m_oRevitDoc to be set.
        /// </summary>
        protected void LoadSavedViewsToPlotData()
        {
            m_ViewsToPlotCustom = null;
            m_ViewNamesToPlotCustom = null;
            m_SelectedViewTypes = GetNativeData(SELECTED_VIEW_TYPES);
            m_ViewNamesToPlotCustom = GetNativeData(SELECTED_VIEW_NAMES);
            // Without saved names, both custom fields stay null.
            if (m_ViewNamesToPlotCustom != null)
            {
                ArrayList arrayList = new ArrayList();
                
                // Sheets
                Autodesk.Revit.Filter filter;
                filter = m_oRevitDoc.Application.Create.Filter.NewCategoryFilter(
                    BuiltInCategory.OST_Sheets);
                ElementIterator iter = m_oRevitDoc.get_Elements(filter);
                while (iter.MoveNext())
                {
                    if (iter.Current is ViewSheet)
                    {
                        View viewSheet = (View)iter.Current;
                        string viewName = GetNameFromView(viewSheet);
                        // The break stops at the first equal saved name, so a name saved twice
                        // still adds its element only once.
                        foreach (string viewNameToPlot in m_ViewNamesToPlotCustom)
                        {
                            if (viewNameToPlot == viewName)
                            {
                                if (m_ViewsToPlotCustom == null)
                                {
                                    m_ViewsToPlotCustom = new List<View>();
                                }
                                m_ViewsToPlotCustom.Add(viewSheet);
                                arrayList.Add(viewNameToPlot);
                                break;
                            }
                        }
                    }
                }

                // Views
                filter = m_oRevitDoc.Application.Create.Filter.NewCategoryFilter(
                    BuiltInCategory.OST_Views);
                iter = m_oRevitDoc.get_Elements(filter);
                while (iter.MoveNext())
                {
                    if (iter.Current is View)
                    {
                        View view = (View)iter.Current;
                        string viewName = GetNameFromView(view);
                        foreach (string viewNameToPlot in m_ViewNamesToPlotCustom)
                        {
                            if (viewNameToPlot == viewName)
                            {
                                if (m_ViewsToPlotCustom == null)
                                {
                                    m_ViewsToPlotCustom = new List<View>();
                                }
                                m_ViewsToPlotCustom.Add(view);
                                arrayList.Add(viewNameToPlot);
                                break;
                            }
                        }
                    }
                }

                // If nothing matched, the names become an empty array while m_ViewsToPlotCustom
                // remains null.
                m_ViewNamesToPlotCustom = (string[])arrayList.ToArray(typeof(string));
            }
        }

        /// <summary>
        /// Returns sheet numbers only, such as "A101", and fills m_ViewsToPlot with the matching
        /// ViewSheet objects in the same order.
        /// </summary>
        protected List<string> GetAllSheetNames()
        {
            List<string> drawingSheetNames = new List<string>();
            m_ViewsToPlot = new List<View>();

            Autodesk.Revit.Filter filter;
            filter = m_oRevitDoc.Application.Create.Filter.NewCategoryFilter(
                BuiltInCategory.OST_Sheets);
            ElementIterator iter = m_oRevitDoc.get_Elements(filter);
            while (iter.MoveNext())
            {
                if (iter.Current is ViewSheet)
                {
                    ViewSheet sheet = (ViewSheet)iter.Current;

                    drawingSheetNames.Add(sheet.SheetNumber);
                    m_ViewsToPlot.Add(sheet);
                }
            }

            return drawingSheetNames;
        }

        // ALL sheets and embedded views
        protected List<string> GetAllSheetWithViewsNames()
        {
            // Each sheet number is followed by the names of the views placed on that sheet, and
            // m_ViewsToPlot receives the matching objects at the same positions, for example A101,
            // Level 1, Section 2, A102.
            List<string> drawingSheetNames = new List<string>();
            m_ViewsToPlot = new List<View>();

            Autodesk.Revit.Filter filter;
            filter = m_oRevitDoc.Application.Create.Filter.NewCategoryFilter(
                BuiltInCategory.OST_Sheets);
            ElementIterator iter = m_oRevitDoc.get_Elements(filter);
            while (iter.MoveNext())
            {
                if (iter.Current is ViewSheet)
                {
                    ViewSheet sheet = (ViewSheet)iter.Current;

                    drawingSheetNames.Add(sheet.SheetNumber);
                    m_ViewsToPlot.Add(sheet);
                    if (sheet.Views != null)
                    {
                        foreach (View view in sheet.Views)
                        {
                            drawingSheetNames.Add(view.Name);
                            m_ViewsToPlot.Add(view);
                        }
                    }
                }
            }

            return drawingSheetNames;
        }

        /// <summary>
        /// ALL_SHEETS and ALL_SHEETS_WITH_VIEWS return at once; every other filter uses the active
        /// view. With no active view the list is empty and m_ViewsToPlot keeps its previous
        /// contents.
        /// </summary>
        public override List<string> FilterSheets(string pSheetFilter)
        {
            List<string> drawingSheetNames = new List<string>();

            switch (pSheetFilter)
            {
                case CURRENT_VIEW_OR_SHEET:
                    break;

                case ALL_SHEETS:
                    drawingSheetNames = GetAllSheetNames();
                    return drawingSheetNames;

                case ALL_SHEETS_WITH_VIEWS:
                    drawingSheetNames = GetAllSheetWithViewsNames();
                    return drawingSheetNames;

                default:
                    break;
            }

            if (m_oRevitDoc.ActiveView == null)
            {
                return drawingSheetNames;
            }

            this.m_ViewsToPlot = new List<View>();
            this.m_ViewsToPlot.Add(m_oRevitDoc.ActiveView);

            // A sheet is listed by its sheet number and any other view by its name.
            string sheetName = m_oRevitDoc.ActiveView.Name;
            
            if (m_oRevitDoc.ActiveView is ViewSheet)
            {
                sheetName = ((ViewSheet)(m_oRevitDoc.ActiveView)).SheetNumber;
            }
            drawingSheetNames.Add(sheetName);

            return drawingSheetNames;
        }

        /// <summary>
        /// Converts document units to points at 72 per inch. Millimetres are first scaled by
        /// 0.0393700787 inches per millimetre, so 25.4 mm gives 72. Any unit other than "mm" is
        /// treated as inches, so 2 gives 144. The method reports success in every case.
        /// </summary>
        public override bool TranslateCoordinates(double pXpos, double pYpos, out double pX, out double pY)
        {
            if (Unit() == "mm")
            {
                pX = (pXpos * 0.0393700787) * 72;
                pY = (pYpos * 0.0393700787) * 72;
            }
            else
            {
                pX = pXpos * 72;
                pY = pYpos * 72;
            }

            return true;
        }

        /// <summary>
        /// Stores a string list under a key in an XML side file. The file is named after the
        /// document path plus ".bvl", or, for a document without a path, after its title in a
        /// folder under ProgramDataProductFolder. The whole file is read, changed and written back,
        /// so other keys survive. A null pData deletes the key, and returns true without writing
        /// when the key is absent. Any exception is logged and returns false.
        /// </summary>
        private bool SetNativeData2XML(string pKey, string[] pData)
        {
            string filename = m_oRevitDoc.PathName;
            try
            {
                if (string.IsNullOrEmpty(filename))
                {
                    filename = GetTempXMLFileName(m_oRevitDoc.Title);
                    if (string.IsNullOrEmpty(filename))
                    {
                        return false;
                    }
                }

                filename += ".bvl";
                // A missing file starts from an empty parameter set, so the first save creates the
                // file.
                XmlSerializer oXmlSerializer = new XmlSerializer(typeof(BBParameters));
                BBParameters oBBParameters = new BBParameters();
                FileStream oFileStream;
                if (File.Exists(filename))
                {
                    using (oFileStream = new FileStream(filename,
                        FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        oBBParameters = (BBParameters)oXmlSerializer.Deserialize(oFileStream);
                    }
                }

                BBParameter oBBParameter = oBBParameters.GetParameter(pKey);
                if (oBBParameter == null)
                {
                    if (pData == null)
                    {
                        return true;
                    }
                    oBBParameter = new BBParameter(pKey);
                    oBBParameters.Items.Add(oBBParameter);
                }

                if (pData == null)
                {
                    oBBParameters.Items.Remove(oBBParameter);
                }
                else
                {
                    // The data is copied into a new list, so later changes to the caller's array
                    // do not reach the stored parameter.
                    List<string> dataToSave = null;
                    if (pData != null)
                    {
                        dataToSave = new List<string>();
                        foreach (string data in pData)
                        {
                            dataToSave.Add(data);
                        }
                    }
                    oBBParameter.Data = dataToSave;
                }

                // StreamWriter overwrites the file. Its folder must already exist, otherwise the
                // write throws and the failure is logged.
                using (TextWriter oTextWriter = new StreamWriter(filename))
                {
                    oXmlSerializer.Serialize(oTextWriter, oBBParameters);
                }
            }
            catch (Exception exception)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "SetNativeData2XML()",
                    "Failure On Key: " + pKey,
                    exception);
                return false;
            }

            return true;
        }

        public override bool SetNativeData(string pKey, string[] pData)
        {
            return SetNativeData2XML(pKey, pData);
        }

        /// <summary>
        /// Concatenates with backslashes: a title "Project1" becomes the fixed folder under
        /// ProgramDataProductFolder followed by "\Project1". The caller appends the extension.
        /// </summary>
        public string GetTempXMLFileName(string projectName)
        {
            string filename = string.Empty;

            string outPutDirPath = Win32Util.ProgramDataProductFolder +
                "\\Pushbutton PDF\\Page Setup";
            
            filename = outPutDirPath + "\\" + projectName;

            return filename;
        }

        /// <summary>
        /// Uses the same side-file path rules as SetNativeData2XML. Returns the stored list as a
        /// new array, or null when the file or key is missing; any exception is logged and also
        /// gives null.
        /// </summary>
        private string[] GetNativeDataFromXML(string pKey)
        {
            string[] NativeDataToReturn = null;
            try
            {
                string filename = m_oRevitDoc.PathName;
                if (string.IsNullOrEmpty(filename))
                {
                    filename = GetTempXMLFileName(m_oRevitDoc.Title);
                    if (string.IsNullOrEmpty(filename))
                    {
                        return null;
                    }
                }

                filename += ".bvl";

                XmlSerializer oXmlSerializer = new XmlSerializer(typeof(BBParameters));
                BBParameters oBBParameters = new BBParameters();
                FileStream oFileStream;
                if (File.Exists(filename))
                {
                    using (oFileStream = new FileStream(filename,
                        FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        oBBParameters = (BBParameters)oXmlSerializer.Deserialize(oFileStream);
                    }
                }

                BBParameter oBBParameter = oBBParameters.GetParameter(pKey);
                if (oBBParameter != null)
                {
                    NativeDataToReturn = oBBParameter.Data.ToArray();
                }
            }
            catch (Exception exception)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "GetNativeDataFromXML()",
                    "Failure On Key: " + pKey,
                    exception);
            }

            return NativeDataToReturn;
        }

        public override string[] GetNativeData(string pKey)
        {
            return GetNativeDataFromXML(pKey);
        }

        public override bool GetPoint(out double pXpos, out double pYpos, string pLayout)
        {
            pXpos = 0;
            pYpos = 0;

            return true;
        }

        public override bool GetRectangle(out double pX1, out double pY1, out double pX2, out double pY2, string pLayout)
        {
            pX1 = 0;
            pX2 = 0;
            pY1 = 0;
            pY2 = 0;

            return true;
        }

        public override bool Refresh()
        {
            return true;
        }

        /// <summary>
        /// Opens the file through the Revit application, pumps pending UI messages, then closes
        /// whatever document the application reports as active, passing true. When the open
        /// succeeds, it binds the new document, puts this object first in the plugin's document
        /// list, and raises the open and activate notifications. The result is that of Initialize;
        /// exceptions are logged and return false.
        /// </summary>
        public override bool OpenDoc(ref object pNativeApp, string pFileName)
        {
            bool bRes = false;
            try
            {
                PushbuttonPub.log.Begin(CLASS_NAME 
                    + "OpenDoc()");

                PushbuttonPub.log.Log(null, "FileName = " + pFileName);

                PostedErrorArray aErrors = new PostedErrorArray();
                Document revitDocument = m_oRevitPlugin.RevitApp.OpenDocumentFile(pFileName, aErrors);
                Application.DoEvents();
                if (m_oRevitPlugin.RevitApp.ActiveDocument != null)
                {
                    PostedErrorArray pErrors = new PostedErrorArray();
                    m_oRevitPlugin.RevitApp.ActiveDocument.Close(true, pErrors);
                }

                if (revitDocument != null)
                {
                    bRes = true;
                    m_bOnClosed = false;
                }

                if (revitDocument != null)
                {
                    bRes = Initialize(revitDocument);

                    m_oPlugin.NativeDocList.Insert(0, this);

                    m_oRevitPlugin.OnDocOpenStub(pFileName);
                    m_oRevitPlugin.OnDocActivateStub(pFileName);
                }
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err(null, "Exception Opening Revit file!", e);
            }
            finally
            {
                PushbuttonPub.log.End(bRes.ToString());
            }

            return bRes;
        }

        public override bool GetDoc(ref object pNativeApp, ref object pDoc)
        {
            throw new NotSupportedException();
        }

        private void SetSheetProperties(PubDoc pPubDoc)
        {

        }

        /// <summary>
        /// Always records a Creator entry built from the application name and the version of the
        /// first product code. The file name, the current user, the current time for both dates,
        /// and the project information fields are added only when TransferFileProperties is on.
        /// </summary>
        private void SetDocProperties(PubDoc pPubDoc)
        {
            pPubDoc.AddCustomInfo("Creator", 
                PushbuttonPub.APP_NAME + " " + PushbuttonPub.GetVersionNumber(m_oPlugin.ProductCodes[0]));

            SelviDex.AConversionSettings settings = m_oRevitPlugin.GlobalConversionSettings;
            if (settings.GetBool("TransferFileProperties"))
            {
                string filename = Path.GetFileName(m_oRevitDoc.PathName);
                string authorName = System.Environment.UserName;
                pPubDoc.SetDocInfo(filename, authorName, 
                    DateTime.Now, DateTime.Now);
                Autodesk.Revit.Elements.ProjectInfo projectInfo = m_oRevitDoc.ProjectInformation;
                if (projectInfo != null)
                {
                    pPubDoc.AddCustomInfo("Client", projectInfo.ClientName);
                    pPubDoc.AddCustomInfo("Project", projectInfo.Name);
                    pPubDoc.AddCustomInfo("Project Issue Date", projectInfo.IssueDate);
                    pPubDoc.AddCustomInfo("Project Status", projectInfo.Status);
                    pPubDoc.AddCustomInfo("Project Address", projectInfo.Address);
                    pPubDoc.AddCustomInfo("Project Number", projectInfo.Number);
                }
            }
        }

        /// <summary>
        /// Plots a list of sheet names into one PubDoc. It switches to the configured printer
        /// driver, removes any earlier "BBCustomSettings" setting, applies the page setup, saves it
        /// under that name and makes it current. It then prints each name through the per-sheet
        /// overload. The first non-OK result or a user abort ends the loop, and that result is
        /// returned after the print setup is restored.
        /// </summary>
        public override AddToPubDocResultEnu PlotLayoutToPubDoc(PubDoc pubDoc, string[] pSheetNames,
            JobOpts pJobOptions, bool pSilent, bool pPlotByView, XmlTextWriter pXw, string pOutFile)
        {
            AddToPubDocResultEnu retVal = AddToPubDocResultEnu.ADD_SUCCESS_OK;

            SetDocProperties(pubDoc);

            Document revitDocument = this.RevitDoc;

            PrintManager printManagerNative = null;
            printManagerNative = revitDocument.PrintManager;

            // The setting that is current on entry; it is selected again at the end.
            Autodesk.Revit.Elements.PrintSetting printSettingsCurrent = printManagerNative.PrintSetup.CurrentPrintSetting;

            // Determine which driver to print with
            string driverToPrint = PushbuttonPub.GetPrinterName();
            printManagerNative.SelectNewPrintDriver(driverToPrint);

            RevitPageSetup rps = (RevitPageSetup)m_oPageSetup;
            Autodesk.Revit.Elements.PrintSetting printSettings = null;

            // Named print settings
            const string PrintSettingName = "BBCustomSettings";

            // Get old print settings
            printSettings = GetPrintSettings(PrintSettingName);
            // A setting left under this name by an earlier run is removed before the new one is
            // saved, and the entry setting is reselected so the page setup is applied on top of
            // it.
            if (printSettings != null)
            {
                // Selecting the named print settings
                printManagerNative.PrintSetup.CurrentPrintSetting = printSettings;
                // Deletes current print settings.
                printManagerNative.PrintSetup.Delete();
                // Select back current print settings
                printManagerNative.PrintSetup.CurrentPrintSetting = printSettingsCurrent;
            }

            // Then set the new print settings according to our settings
            rps.SetPageSetup(printManagerNative, pJobOptions, m_oRevitDoc);

            // Save settings
            printManagerNative.PrintSetup.SaveAs(PrintSettingName);

            // Selecting the named print settings
            printSettings = GetPrintSettings(PrintSettingName);
            printManagerNative.PrintSetup.CurrentPrintSetting = printSettings;

            Autodesk.Revit.Enums.PrintRange oldPrintRange = printManagerNative.PrintRange;
            // The range is forced to Current for the whole loop and set back to the entry value
            // afterwards.
            printManagerNative.PrintRange = Autodesk.Revit.Enums.PrintRange.Current;

            retVal = AddToPubDocResultEnu.ADD_SUCCESS_OK;

            int sheetsCounted = 0;
            if (pSheetNames != null)
            {
                if (pSheetNames.Length > 0)
                {
                    // sheetsCounted is the 1-based position shown in the progress text.
                    sheetsCounted = 1;

                    int sheetsCount = pSheetNames.Length;
                    // Progress is split into sheetsCount+1 equal steps. For 4 sheets each step is
                    // 20, and the bar moves to 0, 20, 40 and 60 before each sheet. nextStep
                    // advances only when a progress form is set.
                    double oneStep = 100.0 / (sheetsCount+1);
                    double nextStep = 0;
                    foreach (string currentSheetName in pSheetNames)
                    {
                        if (m_oCallback != null)
                        {
                            m_oCallback.StepTo(nextStep);
                        }

                        string shortName = LocalizeSheetName(currentSheetName);
                        // Long names are cut to 25 characters plus "...", so a 30-character name
                        // is shown as 28 characters.
                        if (shortName.Length > 25)
                        {
                            shortName = shortName.Substring(0, 25) + "...";
                        }

                        if (m_oCallback != null)
                        {
                            m_oCallback.SetText(String.Format(Properties.Resources.StrProcessingXofY,
                                shortName, sheetsCounted, sheetsCount));
                            Application.DoEvents();
                        }
                        // An empty or unknown name still returns OK from the per-sheet call, so
                        // only print, PostScript and system failures stop the loop here.
                        retVal = PlotLayoutToPubDoc(pubDoc, currentSheetName, pJobOptions, pSilent, pPlotByView, pXw);
                        if (retVal != AddToPubDocResultEnu.ADD_SUCCESS_OK)
                        {
                            break;
                        }
                        if (m_oCallback != null)
                        {
                            Application.DoEvents();
                        }
                        if (m_oCallback != null)
                        {
                            // The abort flag is read only after a sheet finishes, so a sheet in
                            // progress is completed before ADD_USER_ABORTED is returned.
                            if (m_oCallback.IsAborting)
                            {
                                retVal = AddToPubDocResultEnu.ADD_USER_ABORTED;
                                break;
                            }

                            nextStep += oneStep;
                            Application.DoEvents();
                        }

                        ++sheetsCounted;
                    }
                }
            }

            // Revit 2012 introduced a bug, which sets the PageRange to "Selected Pages",
            // when printing Sheets using the native Print & Print Setup dialogs.
            // So we will switch it back here.
            printManagerNative.PrintRange = oldPrintRange;

            // Cleanup
            printManagerNative.PrintSetup.Delete();
            // After deleting the named setting that was made current above, the setting that was
            // current on entry becomes current again.
            printManagerNative.PrintSetup.CurrentPrintSetting = printSettingsCurrent;

            return retVal;
        }

        /// <summary>
        /// Closes the bound document with the given save flag, and logs failures and returns false.
        /// The reference is kept either way, so IsActive stays true after a close.
        /// </summary>
        public override bool CloseDoc(bool pSave)
        {
            bool retVal = true;
            try
            {
                PushbuttonPub.log.Begin(CLASS_NAME + "CloseDoc()");

                if (m_oRevitDoc != null)
                {
                    m_oRevitDoc.Close(pSave);
                }
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err(null, null, e);
                return retVal = false;
            }
            finally
            {
                PushbuttonPub.log.End(retVal.ToString());
            }

            return true;
        }

        public override bool ReleaseDoc()
        {
            throw new NotSupportedException();
        }

        public override bool ExeCmd(string pCmd, string pArgs)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Reads the WhatToPlot setting. A value of 0 counts the active view as one sheet. Values
        /// 1, 3 and 4 count the names the plugin returns, or 0 when there are none. Any other
        /// value, such as 2, gives 0.
        /// </summary>
        public override int SheetCount
        {
            get
            {
                SelviDex.AConversionSettings settings = m_oRevitPlugin.GlobalConversionSettings;
                switch (settings.GetInt("WhatToPlot"))
                {
                    case 0: // Current Sheet/Plan Only
                        return 1;

                    case 1: // All Sheets in File
                        // Fall to next case.
                    case 4: // Select View/Sheets To Publish
                        // Fall to next case.
                    case 3: // All Sheets And Views
                        string[] arr = m_oRevitPlugin.GetSheetsToPlot();
                        if (arr != null &&
                            arr.Length > 0)
                        {
                            return arr.Length;
                        }
                        else
                        {
                            return 0;
                        }
                }

                return 0;
            }
        }

        /// <summary>
        /// pSheetNum is a zero-based index into the plugin's list. An empty list or an index out of
        /// range gives an empty string; otherwise the name is returned with its view-type prefix
        /// localized.
        /// </summary>
        public override string GetSheetName(int pSheetNum)
        {
            string[] arr = m_oRevitPlugin.GetSheetsToPlot();
            if (arr == null ||
                arr.Length == 0)
            {
                return String.Empty;
            }
            int sheetsCount = arr.Length;
            if (pSheetNum < 0 ||
                pSheetNum >= sheetsCount)
            {
                return String.Empty;
            }

            string sheetName = arr[pSheetNum];

            sheetName = LocalizeSheetName(sheetName);

            return sheetName;
        }
        
        /// <summary>
        /// Swaps a leading "Type:" prefix for its localized label; for example, "FloorPlan: Level
        /// 1" becomes the vtFloorPlan text followed by ": Level 1". Only a key at position 0
        /// triggers the swap, but Replace then changes every occurrence of that key. Names without
        /// a known prefix, such as a bare sheet number, come back unchanged.
        /// </summary>
        public string LocalizeSheetName(string sheetName)
        {
            string retVal = sheetName;
            string[] names = Enum.GetNames(typeof(Autodesk.Revit.Enums.ViewType));
            if (names == null)
            {
                return retVal;
            }

            foreach (string name in names)
            {
                string key = name + ":";
                int pos = retVal.IndexOf(key);
                if (pos == 0)
                {
                    string localizedName = GetViewTypeNameLocalized(name);
                    retVal = retVal.Replace(key, localizedName + ":");
                }
            }

            return retVal;
        }
        
        /// <summary>
        /// Returns the number of the first sheet whose "number - name" text appears anywhere in
        /// sheetID. For example, "DrawingSheet: A101 - Plans" yields "A101". The result is empty
        /// when no sheet matches.
        /// </summary>
        public string GetSheetNumber(string sheetID)
        {
            string retVal = string.Empty;

            Autodesk.Revit.Filter filter;
            filter = m_oRevitDoc.Application.Create.Filter.NewCategoryFilter(
                BuiltInCategory.OST_Sheets);
            ElementIterator iter = m_oRevitDoc.get_Elements(filter);
            while (iter.MoveNext())
            {
                if (iter.Current is ViewSheet)
                {
                    ViewSheet viewSheet = (ViewSheet)iter.Current;
                    if (sheetID.IndexOf(viewSheet.SheetNumber + 
                        " - " + viewSheet.ViewName) != -1)
                    {
                        retVal = viewSheet.SheetNumber;
                        return retVal;
                    }
                }
            }
            
            return retVal;
        }

        /// <summary>
        /// Builds the unlocalized name that LoadSavedViewsToPlotData and GetViewByName compare
        /// against. A sheet gives "DrawingSheet: A101 - Plans"; another view gives, for example,
        /// "FloorPlan: Level 1".
        /// </summary>
        public string GetNameFromView(View view)
        {
            string strViewName = string.Empty;

            string viewType = GetViewTypeName(view.ViewType);

            strViewName = viewType;
            if (view is ViewSheet)
            {
                strViewName += ": " + ((ViewSheet)view).SheetNumber +
                    " - " + view.ViewName;
            }
            else
            {
                strViewName += ": " + view.ViewName;
            }

            return strViewName;
        }

        /// <summary>
        /// Uses the same layout as GetNameFromView but with the localized type label. In this code
        /// it is used for the current sheet name, page labels and add-page notifications, never for
        /// lookups.
        /// </summary>
        public string GetNameFromViewLocalized(View view)
        {
            string strViewName = string.Empty;

            string viewType = GetViewTypeNameLocalized(view.ViewType);

            strViewName = viewType;
            if (view is ViewSheet)
            {
                strViewName += ": " + ((ViewSheet)view).SheetNumber +
                    " - " + view.ViewName;
            }
            else
            {
                strViewName += ": " + view.ViewName;
            }

            return strViewName;
        }

        /// <summary>
        /// Any failure while reading the active view is logged and gives an empty string;
        /// assignments are ignored.
        /// </summary>
        public override string CurrentSheetName
        {
            get
            {
                try
                {
                    return GetNameFromViewLocalized(m_oRevitDoc.ActiveView);
                }
                catch (Exception exc)
                {
                    PushbuttonPub.log.Err(CLASS_NAME + "CurrentSheetName",
                        "GET", exc);
                    return "";
                }
            }
            set
            {
            }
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

        public override string FullName
        {
            get
            {
                return GetTheDocName(m_oRevitDoc);
            }
        }

        public override string Name
        {
            get
            {
                return m_oRevitDoc.Title;
            }
        }

        /// <summary>
        /// True whenever a document reference is held, whether or not it is Revit's active
        /// document.
        /// </summary>
        public override bool IsActive
        {
            get
            {
                if (m_oRevitDoc != null)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Reports the close to the plugin only the first time after a bind. Repeated calls do
        /// nothing until Initialize binds another document or OpenDoc succeeds.
        /// </summary>
        internal void OnDocClose()
        {
            if (m_bOnClosed == false)
            {
                m_bOnClosed = true;
                m_oPlugin.OnDocCloseStub(this.FullName);
            }
        }

        private PrintSetting GetPrintSettings(string printSettingsName)
        {
            return GetPrintSettings(printSettingsName, null);
        }

        /// <summary>
        /// Searches the document's print settings linearly by exact name and returns the first
        /// match, or null when none exists. A null revitDoc means the bound document.
        /// </summary>
        private PrintSetting GetPrintSettings(string printSettingsName, Document revitDoc)
        {
            if (revitDoc == null)
            {
                revitDoc = this.RevitDoc;
            }

            PrintSetting printSettings = null;
            foreach (Element element in revitDoc.PrintSettings)
            {
                PrintSetting currentPrintSettings = element as PrintSetting;
                if (currentPrintSettings.Name == printSettingsName)
                {
                    printSettings = currentPrintSettings;
                    break;
                }
            }

            return printSettings;
        }

        /// <summary>
        /// Matches by the unlocalized GetNameFromView form. Returns null when the list is unset or
        /// holds no such view.
        /// </summary>
        private View GetViewByName(string viewName)
        {
            View returnView = null;
            if (m_ViewsToPlot == null)
            {
                return null;
            }
            foreach (View currentView in m_ViewsToPlot)
            {
                string currentViewName = GetNameFromView(currentView);
                if (currentViewName == viewName)
                {
                    returnView = currentView;
                    break;
                }
            }

            return returnView;
        }

        /// <summary>
        /// Enum.GetName gives the member name, such as "FloorPlan", or null for a value that is not
        /// a defined member.
        /// </summary>
        public string GetViewTypeName(Autodesk.Revit.Enums.ViewType viewType)
        {
            string name = string.Empty;

            name = Enum.GetName(typeof(Autodesk.Revit.Enums.ViewType), viewType);

            return name;
        }

        public string GetViewTypeNameLocalized(Autodesk.Revit.Enums.ViewType viewType)
        {
            string name = string.Empty;

            name = Enum.GetName(typeof(Autodesk.Revit.Enums.ViewType), viewType);

            return GetViewTypeNameLocalized(name);
        }

        /// <summary>
        /// Maps each view type name to its resource string. Names with no case are returned as
        /// given.
        /// </summary>
        public string GetViewTypeNameLocalized(string viewType)
        {
            string name = string.Empty;

            switch (viewType)
            {
                case "DrawingSheet":
                    name = Properties.Resources.vtDrawingSheet;
                    break;
                case "ThreeD":
                    name = Properties.Resources.vtThreeD;
                    break;
                case "FloorPlan":
                    name = Properties.Resources.vtFloorPlan;
                    break;
                case "CeilingPlan":
                    name = Properties.Resources.vtCeilingPlan;
                    break;
                case "Elevation":
                    name = Properties.Resources.vtElevation;
                    break;
                case "Schedule":
                    name = Properties.Resources.vtSchedule;
                    break;
                case "Report":
                    name = Properties.Resources.vtReport;
                    break;
                case "DraftingView":
                    name = Properties.Resources.vtDraftingView;
                    break;
                case "Legend":
                    name = Properties.Resources.vtLegend;
                    break;
                case "EngineeringPlan":
                    name = Properties.Resources.vtEngineeringPlan;
                    break;
                case "AreaPlan":
                    name = Properties.Resources.vtAreaPlan;
                    break;
                case "Section":
                    name = Properties.Resources.vtSection;
                    break;
                case "Detail":
                    name = Properties.Resources.vtDetail;
                    break;
                case "CostReport":
                    name = Properties.Resources.vtCostReport;
                    break;
                case "LoadsReport":
                    name = Properties.Resources.vtLoadsReport;
                    break;
                case "PresureLossReport":
                    name = Properties.Resources.vtPresureLossReport;
                    break;
                case "ColumnSchedule":
                    name = Properties.Resources.vtColumnSchedule;
                    break;
                case "PanelSchedule":
                    name = Properties.Resources.vtPanelSchedule;
                    break;
                case "Walkthrough":
                    name = Properties.Resources.vtWalkthrough;
                    break;
                case "Rendering":
                    name = Properties.Resources.vtRendering;
                    break;
                default:
                    name = viewType;
                    break;
            }

            return name;
        }

        /// <summary>
        /// Stores the form as the progress callback, then runs the plotting event through
        /// Form.Invoke, which executes it on the thread that owns the form and blocks until it
        /// returns. The form must implement IProgressCallback or the cast throws. The callback
        /// stays set until ResetCallback is called.
        /// </summary>
        public AddToPubDocResultEnu PlotLayoutToPubDocStub(PubDoc pubDoc, string[] pSheetNames,
            JobOpts pJobOptions, bool Silent, bool PlotByView, XmlTextWriter pXw, string pOutputFile, 
            Form pCallback)
        {
            m_oCallback = (IProgressCallback)pCallback;

            AddToPubDocResultEnu retVal = (AddToPubDocResultEnu)pCallback.Invoke(PlotLayoutToPubDocEvent, 
                pubDoc, pSheetNames, pJobOptions, Silent, PlotByView, pXw, pOutputFile);

            return retVal;
        }

        #region Helpers

        /// <summary>
        /// Returns "mm" only for a bound metric document. Everything else, including having no
        /// document, is reported with the inch marker.
        /// </summary>
        public string Unit()
        {
            if (m_oRevitDoc != null &&
                m_oRevitDoc.DisplayUnitSystem == Autodesk.Revit.Enums.DisplayUnit.Metric)
            {
                return "mm";
            }
            else
            {
                return "''";
            }
        }

        /// <summary>
        /// Sets the paper to the sheet's own size when that size can be measured and mapped to a
        /// media name, saves it as "BBCustomSettings_Native" and makes it current. Returns the
        /// setting that was current before, so the caller can delete the native one and reselect
        /// it; null means nothing was changed.
        /// </summary>
        private PrintSetting SetSheetNativeSize(PrintManager printManager, ViewSheet sheetToPrint, SDK.JobOpts pJobOptions)
        {
            if (sheetToPrint == null)
            {
                return null;
            }

            PrintSetting oldPrintSetting = null;

            //Set up paper for non-publishing case
            double width = -1;
            double height = -1;
            GetSheetSize(sheetToPrint, ref width, ref height);

            RevitPageSetup rps = (RevitPageSetup)m_oPageSetup;

            // Named print settings
            const string PrintSettingName = "BBCustomSettings_Native";

            // A value of -1 means GetSheetSize found no size parameter. Sizes are in tenths of a
            // millimetre and are truncated to int for the media lookup.
            if (width != -1 && height != -1)
            {
                string paperSizeName = rps.MediaFromPaperSize((int)width, (int)height);

                if (!string.IsNullOrEmpty(paperSizeName))
                {
                    rps.SetPaperSize(printManager, paperSizeName,
                        (int)width, (int)height, pJobOptions);
                    oldPrintSetting = printManager.PrintSetup.CurrentPrintSetting;

                    // Save settings
                    printManager.PrintSetup.SaveAs(PrintSettingName);

                    PrintSetting printSetting = GetPrintSettings(PrintSettingName);

                    // Selecting the named print settings
                    printManager.PrintSetup.CurrentPrintSetting = printSetting;
                }
            }

            return oldPrintSetting;
        }

        /// <summary>
        /// Creates the COM printer object from its ProgID on every call. If the ProgID is not
        /// registered, GetTypeFromProgID returns null and CreateInstance throws.
        /// </summary>
        private static ISystemPrinter GetISystemPrinter()
        {
            Type baseType = Type.GetTypeFromProgID(
                "Mirilix.Brewery.SystemPrinter");
            object comObj = Activator.CreateInstance(baseType);
            return (ISystemPrinter)comObj;
        }

        /// <summary>
        /// With reduce false, it writes back the DPI saved in m_oldDPI and returns true. With
        /// reduce true, it returns false without changes for views that have no 3D content;
        /// otherwise it saves the driver's DPI and applies the Reduce3DContentDPI setting. The
        /// return value tells the caller whether a restore is owed.
        /// </summary>
        private bool Reduce3DContentDPI(View viewToPrint, bool reduce)
        {
            ISystemPrinter systemPrinter = GetISystemPrinter();
            if (reduce == false)
            {
                systemPrinter.SetDriverName("MirilixPSDriver");
                systemPrinter.SetDPI(m_oldDPI);
                return true;
            }

            bool contains3DData = Contains3DData(viewToPrint);
            if (contains3DData == false)
            {
                return false;
            }

            systemPrinter.SetDriverName("MirilixPSDriver");
            m_oldDPI = systemPrinter.GetDPI();
            SelviDex.AConversionSettings settings = m_oRevitPlugin.GlobalConversionSettings;
            int dpi3d = settings.GetInt("Reduce3DContentDPI");
            systemPrinter.SetDPI(dpi3d);
            return true;
        }

        /// <summary>
        /// A view counts as 3D when it is a 3D view, a rendering view, or a sheet holding either of
        /// those. A sheet with no placed views counts as 2D.
        /// </summary>
        private bool Contains3DData(View view)
        {
            if (view is View3D)
            {
                return true;
            }

            if (view is ViewSheet)
            {
                ViewSheet sheet = (ViewSheet)view;
                if (sheet.Views == null)
                {
                    return false;
                }
                foreach (View sheetView in sheet.Views)
                {
                    if (sheetView is View3D ||
                        sheetView.ViewType == Autodesk.Revit.Enums.ViewType.Rendering)
                    {
                        return true;
                    }
                }
            }

            if (view.ViewType == Autodesk.Revit.Enums.ViewType.Rendering)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Prints one named view to a temporary PostScript file and appends it as a page. Empty
        /// names, and names not in m_ViewsToPlot, are skipped with OK; the latter are recorded with
        /// the plugin and logged. An ordinary print failure, or a nonzero AddPage result, returns
        /// ADD_FAILED_ADD_POSTSCRIPT. An access violation shows a message box and returns
        /// ADD_FAILED_SYSTEM_EXCEPTION.
        /// </summary>
        private AddToPubDocResultEnu PlotLayoutToPubDoc(PubDoc pubDoc, string pSheetName,
            JobOpts pJobOptionsX, bool Silent, bool PlotByView, XmlTextWriter pXw)
        {
            // Works on a copy of the job options, so the paper-size step for this sheet does not
            // share the caller's object with later sheets.
            JobOpts pJobOptions = pJobOptionsX.Copy();

            AddToPubDocResultEnu returnVal = AddToPubDocResultEnu.ADD_SUCCESS_OK;

            Document revitDocument = this.RevitDoc;

            View viewToPrint = null;

            if (pSheetName == null ||
                pSheetName.Length == 0)
            {
                return returnVal;
            }

            // The lookup uses m_ViewsToPlot, so FilterSheets or the ViewsToPlot setter must
            // already have placed this view there.
            viewToPrint = GetViewByName(pSheetName);
            if (viewToPrint == null)
            {
                // The plugin's not-found list gets the localized name, while the log gets the raw
                // name.
                string friendlySheetName = LocalizeSheetName(pSheetName);
                ((RevitPlugin)m_oPlugin).AddNotFoundView(friendlySheetName);
                PushbuttonPub.log.Err(null, "Sheet not found: " + pSheetName, null);
                return returnVal;
            }

            SelviDex.AConversionSettings settings = m_oRevitPlugin.GlobalConversionSettings;
            if (settings.GetBool("TransferSheetProperties"))
            {
                SetSheetProperties(pubDoc);
            }

            PrintManager printManagerNative = null;
            printManagerNative = revitDocument.PrintManager;

            // Hack to disallow the PrintManager to revert to "Combined" printing
            const string FILE_BEING_PRINTED = "m_bPrintToFile";
            Type printManagerChild = typeof(Autodesk.Revit.PrintManager);
            // The field is located by name at run time. If PrintManager has no such private
            // instance field, GetField returns null and the SetValue call throws, and this method
            // does not catch that.
            FieldInfo printManagerProperty = printManagerChild.GetField(FILE_BEING_PRINTED,
                BindingFlags.NonPublic | BindingFlags.Instance);
            printManagerProperty.SetValue(printManagerNative, true);

            if (m_oCallback != null)
            {
                Application.DoEvents();
            }
            // Name (folder)name for the source PS saved on the disk
            string psFileName = pubDoc.GetTempPsFileName() + ".ps";

            // SubmitPrint writes to this path, and AddPage below reads the same file as the page
            // content.
            printManagerNative.PrintToFileName = psFileName;

            // The range is forced to Current for this submission; the entry value is put back
            // after printing.
            Autodesk.Revit.Enums.PrintRange oldPrintRange = printManagerNative.PrintRange;
            printManagerNative.PrintRange = Autodesk.Revit.Enums.PrintRange.Current;

            PrintSetting printSettings = null;
            RevitPageSetup rps = (RevitPageSetup)m_oPageSetup;
            // Native sheet sizing applies only to sheets under the AsSheetSize page setup type.
            // Other views print with whatever setting is already current.
            if (viewToPrint is ViewSheet &&
                rps.PageSetupType == pbPageSetupTypeEnu.AsSheetSize)
            {
                printSettings = this.SetSheetNativeSize(printManagerNative, (ViewSheet)viewToPrint, pJobOptions);
            }

            bool bReduced3dContent = false;
            if (settings.GetBool("Reduce3DContent"))
            {
                bReduced3dContent = Reduce3DContentDPI(viewToPrint, true);
            }

            // Fast track to printing PS file on the disc
            m_bPrinting = true;
            // printFailed lets the generic exception path still run the DPI, print setting and
            // range cleanup below before it returns.
            bool printFailed = false;
            try
            {
                printManagerNative.SubmitPrint(viewToPrint);
                m_bPrinting = false;
            }
            catch (AccessViolationException exc)
            {
                // This path returns early, so it repeats the print setting and DPI cleanup itself.
                // The returned code then stops the caller's sheet loop.
                if (printSettings != null)
                {
                    // Deletes current print settings.
                    printManagerNative.PrintSetup.Delete();
                    // Select back current print settings
                    printManagerNative.PrintSetup.CurrentPrintSetting = printSettings;
                }

                if (bReduced3dContent)
                {
                    Reduce3DContentDPI(viewToPrint, false);
                }
                m_bPrinting = false;

                PushbuttonPub.log.Err(null, "SubmitPrint failed with AccessViolationException: " +
                    exc.Message + "\n\n" +
                    " while processing " + pSheetName, null);

                // Raise error message
                string message = "System exception while processing " + pSheetName + ".\n\n" +
                    "Possible cause: the media size too large for 3D plotting.\n" +
                    "The Revit Application must be restarted!";

                MessageBox.Show(message, "Access violation exception",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);

                return AddToPubDocResultEnu.ADD_FAILED_SYSTEM_EXCEPTION;
            }
            catch (Exception exc)
            {
                m_bPrinting = false;
                printFailed = true;
                PushbuttonPub.log.Err(null, "SubmitPrint failed: " +
                    exc.Message, null);
            }

            // Cleanup runs after a successful print and after an ordinary failure, in this order:
            // DPI, then print setting, then range.
            if (bReduced3dContent)
            {
                Reduce3DContentDPI(viewToPrint, false);
            }

            if (printSettings != null)
            {
                // Deletes native print settings.
                printManagerNative.PrintSetup.Delete();
                // Select back previous print settings
                printManagerNative.PrintSetup.CurrentPrintSetting = printSettings;
            }
            m_bPrinting = false;

            // Revit 2012 introduced a bug, which sets the PageRange to "Selected Pages",
            // when printing Sheets using the native Print & Print Setup dialogs.
            // So we will switch it back here.
            printManagerNative.PrintRange = oldPrintRange;
            if (printFailed)
            {
                return AddToPubDocResultEnu.ADD_FAILED_ADD_POSTSCRIPT;
            }


            // Ping the UI
            if (m_oCallback != null)
            {
                Application.DoEvents();
            }

            int pageNumber = 0;
            // With LayoutAsPageLabel on, the localized view name becomes the page label, for
            // example the localized sheet label followed by ": A101 - Plans".
            if (settings.GetBool("LayoutAsPageLabel"))
            {
                string layoutName = GetNameFromViewLocalized(viewToPrint);
                pageNumber = pubDoc.AddPage(psFileName, 1, pJobOptions, 0, layoutName);
            }
            else
            {
                pageNumber = pubDoc.AddPage(psFileName, 1, pJobOptions, 0);
            }

            // The AddPage return is treated as an error code, so 0 means success and any other
            // value fails this sheet.
            if (pageNumber != 0)
            {
                PushbuttonPub.log.Err(null, "Add postscript to pubdoc failed with code: " + pageNumber, null);
                return AddToPubDocResultEnu.ADD_FAILED_ADD_POSTSCRIPT;
            }
            
            string viewName = GetNameFromViewLocalized(viewToPrint);
            // The plugin is told about the added page using the localized name, with Silent passed
            // through.
            m_oPlugin.OnAddPageStub(pubDoc, viewName, Silent);

            // Ping the UI
            if (m_oCallback != null)
            {
                Application.DoEvents();
            }

            return returnVal;
        }

        #region Media size helpers

        /// <summary>
        /// Reads size parameters, in feet, from family instances on the sheet and converts them to
        /// tenths of a millimetre. For example, 1.5 ft is 18 in, which is 457.2 mm, rounded to 457
        /// and stored as 4570. A later instance overwrites an earlier one, and -1 remains when no
        /// instance carries the parameter.
        /// </summary>
        private void GetSheetSize(ViewSheet sheet, ref double width, ref double height)
        {
            width = height = -1;
            ElementSet elements = sheet.Elements;
            if (elements == null)
            {
                return;
            }
            foreach (Element element in elements)
            {
                if (element is FamilyInstance)
                {
                    Autodesk.Revit.Parameter heightParam = element.get_Parameter(BuiltInParameter.SHEET_WIDTH);
                    if (heightParam != null)
                    {
                        height = heightParam.AsDouble() * 12;
                        // Adding 0.5 before the int cast rounds positive sizes to the nearest
                        // whole millimetre.
                        height = (int)(height * 25.4 + 0.5) * 10;
                    }
                    Autodesk.Revit.Parameter widthParam = element.get_Parameter(BuiltInParameter.SHEET_HEIGHT);
                    if (widthParam != null)
                    {
                        width = widthParam.AsDouble() * 12;
                        width = (int)(width * 25.4 + 0.5) * 10;
                    }
                }
            }
        }
        #endregion
        #endregion
    }   
}
