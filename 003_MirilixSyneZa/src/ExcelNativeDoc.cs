/*
 * Adapts an open Excel workbook to the plugin's native-document interface so its sheets can be
 * plotted into a PubDoc. Opening, initializing and closing manage the COM workbook and notify the
 * owning ExcelPlugin, and workbook names store string arrays inside the workbook. A plot resets
 * page counters and bookmark lists, may copy the workbook to a temporary one whose hyperlink cells
 * get unique fill colors registered with the PubDoc, transfers document properties, plots each
 * sheet, closes the temporary workbook and then emits bookmark trees. The other hyperlink path
 * maps cell positions through page breaks, print scale, DPI corrections and margins into page
 * coordinates. A registry flag read at construction decides which of the two hyperlink paths runs.
 */
using System;
using System.Drawing;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using SelviDex;
using Excel = Microsoft.Office.Interop.Excel;
using Mirilix.Core.Utilities.Dependencies;
using Microsoft.Win32;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Plugin.Localization;

namespace Mirilix.SyneZa
{
    public partial class ExcelNativeDoc : ANativeDoc
    {
        /// <summary>
        /// Prefix joined with method names in the log calls below.
        /// </summary>
        private const string CLASS_NAME = "PbExcel.ExcelNativeDoc.";
		/// <summary>
		/// Compared with the Excel application's Version string in Is2k; an exact match makes
		/// OpenDoc use the late-bound open call.
		/// </summary>
		private const string OFFICE2K = "9.0";

        //======================================================================
        #region Private Data
        private Excel.Workbook m_oExcelDoc;							// the Excel document associated with this NativeDoc
        private ExcelPlugin m_oExcelPlugin;							// the PushbuttonPub plugin that owns this doc.

        //=============================================
        // following is used by the command line plotting mechanism
        private string m_sCurrentSheetName;							// the currently active sheet when off line plotting takes place.
        //=============================================

        private int m_iPagesPlotted;								// the number of pages plotted total
        private int m_iPagesPlottedThisSheet;						// the number of pages plotted associated with this sheet.
        /// <summary>
        /// Static, so the running hyperlink color sequence is shared by every instance; PrePlot
        /// resets it through InitHyperlinkColor and UpdateNextHyperlinkColor steps it down.
        /// </summary>
        private static int m_redHyperlinkComponent;
        private static int m_greenHyperlinkComponent;
        private static int m_blueHyperlinkComponent;
        /// <summary>
        /// Sheet name and the absolute page number, counted over the whole plot, that a bookmark
        /// jumps to; collected while sheets are plotted and turned into bookmark trees at the end
        /// of PlotLayoutToPubDoc.
        /// </summary>
        private struct BookmarkNode
        {
            public string Name;
            public int Page;

            public BookmarkNode(string pName, int pPage)
            {
                this.Name = pName;
                this.Page = pPage;
            }
        }

        /// <summary>
        /// Display name and target address for one entry under the Hyperlinks bookmark tree.
        /// </summary>
        private struct HyperlinkNode
        {
            public string Name;
            public string Address;

            public HyperlinkNode(string pName, string pAddress)
            {
                this.Name = pName;
                this.Address = pAddress;
            }
        }
        #endregion
        //======================================================================
        
        #region Internal And Public Fields

        //======================================================================
        #region Internal Data
        private bool m_bIsInitialized;       // flag to indicate whether this doc has been initialized or not.

        /// <summary>
        /// Set by OnDocClose so the close notification goes out once; OpenDoc clears it again.
        /// </summary>
        private bool m_bOnClosed;             // flag to track whether the document has been closed or not. (OppDangling)

        /// <summary>
        /// Read from the registry at construction: when true DoColorHyperlinks works and
        /// AddHyperlinks returns at once, when false the reverse, so only one hyperlink mechanism
        /// runs per plot.
        /// </summary>
        private bool m_bPostProcesHyperlinks; // Decides if hyperlinks will be helt as Mirilix shapes with links or deferred links if
        // linked to source excel document, if the second is the option the soruve excel document
        // will be altered during a transfer to Mirilix
        //-----------------------------------
        // The following constants are used when calculating actual view Vs object model mapping.
        private float m_fBaseScale;
        private double m_dXdpiCorrection;		// Dpi correction factors accross and
        private double m_dYdpiCorrection;		//  down.
        private double m_dWidthErrorFactor;	// For accurate column width calc.
        private double m_dMarginLeft;			// Stores any left margin of the
        private double m_dMarginRight;			//   print area and applies this
        private double m_dMarginBottom;		//   offset to the coordinates when
        private double m_dMarginTop;			//   translated.

        // Bookmark Tree Nodes
        private ArrayList m_oWorksheetBookmarks;	// Worksheets node
        private ArrayList m_oChartBookmarks;		// Charts node
        private ArrayList m_oDialogSheetBookmarks;	// Dialog Sheets node
        private ArrayList m_oHyperlinkBookmarks;	// Hyperlinks node

        /// <summary>
        /// Row (X) and column (Y) of each cell already colored for a hyperlink on the current
        /// sheet; cleared per sheet in ColorHyperlinks so a cell shared by two links keeps the
        /// first color.
        /// </summary>
        private List<System.Drawing.Point> m_oHyperlinkPositions;
        #endregion
        //======================================================================

        // Members for handling hyperlinks over and above mirilix trasnfered hyperlinks
        private Color m_oColorPrev = Color.Black;
        /// <summary>
        /// Maps each generated hyperlink color to the original fill it replaced; a color missing
        /// from the map restores to white.
        /// </summary>
        private Dictionary<Color, Color> m_oHyperlinkRestoreColors = new Dictionary<Color, Color>();
        /// <summary>
        /// Remembers the color used for each internal target SubAddress, so links to the same place
        /// share one target color and one AddHyperlinkTarget call.
        /// </summary>
        private Dictionary<string, Color> m_oHyperlinkTargets = new Dictionary<string, Color>();

        /// <summary>
        /// When set, the public TranslateCoordinates takes the page size from this page setup
        /// instead of the document's own.
        /// </summary>
        private ExcelPageSetup m_oWorkingPageSetup;
        /// <summary>
        /// Temporary workbook holding the colored hyperlinks; while it is non-null ExcelDoc returns
        /// it instead of the source workbook.
        /// </summary>
        private Excel.Workbook m_oTempWorkbook;
        /// <summary>
        /// Non-empty only while CreateTempWorkBook saves and opens the copy, so FullName reports
        /// the copy's path during that window.
        /// </summary>
        private string m_sTempWorkbookFileName;

        #endregion // Internal And Public Fields

        #region Constructor and Hyperlink Initializer
        /// <summary>
        /// Starts uninitialized with the custom page setup selected and empty bookmark lists, reads
        /// the hyperlink mode from the registry, then measures screen DPI through a throwaway
        /// Control's Graphics to choose the coordinate correction factors.
        /// </summary>
        public ExcelNativeDoc(ExcelPlugin pPlugin)
            : base(pPlugin)
        {
            PushbuttonPub.log.Debug(CLASS_NAME + "ExcelNativeDoc()", null);

            m_bIsInitialized = false;
            m_oExcelPlugin = pPlugin;
            m_SelectedPageSetupType = pbPageSetupTypeEnu.pbCustomPageSetup;
            m_oExcelDoc = null;
            m_bOnClosed = false;
            m_iPagesPlotted = 0;
            m_iPagesPlottedThisSheet = 0;
            this.m_sTempWorkbookFileName = string.Empty;
            m_oWorksheetBookmarks = new ArrayList();
            m_oChartBookmarks = new ArrayList();
            m_oDialogSheetBookmarks = new ArrayList();
            m_oHyperlinkBookmarks = new ArrayList();

            m_oHyperlinkPositions = new List<System.Drawing.Point>();
            InitPostProcesHyperlinksFromRegistry();
            InitHyperlinks();

            m_oWorkingPageSetup = null;
            try
            {
                Control oBase = new Control();
                Graphics g = oBase.CreateGraphics();
                // The base scale starts as DPI divided by 96; 120 dpi gives 1.25 before the switch
                // adjusts it.
                m_fBaseScale = g.DpiX / 96.0F;
                // The cast truncates, so only exactly 72, 120 and 144 dpi get a special case;
                // anything else, 96 included, takes the default branch.
                switch ((int)g.DpiX)
                {
                    case 72:
                         // specific corrections for 72 dpi display
                        m_dXdpiCorrection = .87565;
                        m_dYdpiCorrection = .912;
                        m_dWidthErrorFactor = 6.435;
                        // At 72 dpi the base scale is fixed rather than derived from 72 / 96 =
                        // 0.75.
                        m_fBaseScale = .65F;
                        break;

                    case 120:
                        // specific corrections for 120 dpi display
                        m_dXdpiCorrection = .970;
                        m_dYdpiCorrection = .967;
                        m_dWidthErrorFactor = 5.765;
                        // Averages with 1.0: 1.25 becomes 1.125.
                        m_fBaseScale = (1.0F + m_fBaseScale) / 2;
                        break;

                    case 144:
                        // specific corrections for 144 dpi display
                        m_dXdpiCorrection = .9557;
                        m_dYdpiCorrection = 1.0185;
                        m_dWidthErrorFactor = 5.85;
                        // Weights two thirds toward the measured value: 1.5 becomes (1 + 3) / 3 =
                        // 1.333.
                        m_fBaseScale = (1.0F + 2.0F * m_fBaseScale) / 3;
                        break;

                    default:
                         // specific corrections for 96 dpi display
                        m_dXdpiCorrection = 1.0;
                        m_dYdpiCorrection = 1.0;
                        m_dWidthErrorFactor = 5.61;
                        break; // note, m_BaseScale is unchanged
                }
                g.Dispose();
                oBase.Dispose();
            }
            catch (Exception)
            {
                // If the Graphics cannot be created, the scale and DPI factors fall back to no
                // correction.
                m_fBaseScale = 1.0F;
                m_dXdpiCorrection = 1.0;
                m_dYdpiCorrection = 1.0;
            }
        }

        /// <summary>
        /// Clears the per-plot color bookkeeping; the static color counters are reset separately by
        /// InitHyperlinkColor.
        /// </summary>
        public void InitHyperlinks()
        {
            m_oColorPrev = Color.Black;
            m_oHyperlinkRestoreColors.Clear();
            m_oHyperlinkTargets.Clear();
        }
        /// <summary>
        /// Restarts the color sequence at (254, 254, 254), just below white, so a generated color
        /// never equals white; every component stays even as it counts down.
        /// </summary>
        public static void InitHyperlinkColor()
        {
            m_redHyperlinkComponent = 254;
            m_greenHyperlinkComponent = 254;
            m_blueHyperlinkComponent = 254;
        }

        #endregion Constructor and Hyperlink Initializer

        /// <summary>
        /// Uses the full path, falling back to Name when FullName is empty; a null workbook yields
        /// an empty string.
        /// </summary>
        public static string GetTheDocName(Excel.Workbook pExcelDoc)
        {
            string sName = "";
            if (pExcelDoc != null)
            {
                sName = pExcelDoc.FullName;
                if (sName.Length == 0)
                    sName = pExcelDoc.Name;
            }
            return sName;
        }

        //========== The following are the basic ANativeDoc interface methods ==========
        #region Obligatory ANativeDoc Implementations

        public override bool CloseDoc(bool pSave)
        {
            // OnDocClose runs before Close so FullName can still be read from the open workbook
            // for the notification; the COM reference is then released and cleared. A null
            // workbook is a successful no-op, and any exception is logged and returns false.
            bool bResult = true;
            try
            {
                PushbuttonPub.log.Begin(CLASS_NAME + "CloseDoc()");
                if (m_oExcelDoc != null)
                {
                    OnDocClose();                                                       // tell the plugin that the doc closed.
                    m_oExcelDoc.Close(pSave, System.Reflection.Missing.Value,
                                 System.Reflection.Missing.Value);       // close the doc depending on pSave.
                    ReleaseObject(m_oExcelDoc);                                            // release the doc
                    m_oExcelDoc = null;
                }
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err(null, null, e);
                return bResult = false;
            }
            finally
            {
                PushbuttonPub.log.End(bResult.ToString());
            }
            return true;
        }

        // this is a callback from the ExcelPlugin
        internal void OnDocClose()
        {
            // The flag makes the notification one-shot, whether the call comes from CloseDoc or
            // from the plugin.
            if (!m_bOnClosed)
            {
                m_bOnClosed = true;
                m_oPlugin.OnDocCloseStub(this.FullName);		// tell the doc list that our doc closed
                ReleaseDoc();
            }
        }

        /// <summary>
        /// Activates the given sheet using the method appropriate to its type.
        /// </summary>
        /// <param name="pSheet">Object pointing to a valid Excel sheet</param>
        public static void ActivateSheet(object pSheet)
        {
            // Anything that is not a worksheet, chart or dialog sheet is only logged.
            if (pSheet is Excel.Worksheet)
                ((Excel.Worksheet)pSheet).Activate();
            else if (pSheet is Excel.Chart)
                ((Excel.Chart)pSheet).Activate();
            else if (pSheet is Excel.DialogSheet)
                ((Excel.DialogSheet)pSheet).Activate();
            else
                PushbuttonPub.log.Err("PbExcel.ExcelNativeDoc.ActivateSheet()", "Refusing to activate non-sheet object", null);
        }

        public override string CurrentPageType
        {
            // No page type is reported for workbooks.
            get { return null; }
        }

        public override string CurrentSheetName
        {
            get 
            {
                // The active sheet COM object is released right after its name is read.
                Object oSheet = m_oExcelDoc.ActiveSheet;
                string sName = GetSheetNameInternal(oSheet);
                m_oExcelPlugin.ReleaseObject(oSheet);
                oSheet = null;
                return sName;
            }
            set 
            { 
                // The setter only records the name that AddHyperlinks compares link targets
                // against; the getter always reads Excel's active sheet instead.
                m_sCurrentSheetName = value;
            }
        }

        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        public override bool ExeCmd(string pCmd, string pArgs)
        {
            return false;
        }

        public override string FullName
        {
            get 
            {
                // While the temporary workbook is being created this reports the temporary file's
                // path.
                string fullName = string.IsNullOrEmpty(this.m_sTempWorkbookFileName) ? this.m_oExcelDoc.FullName : this.m_sTempWorkbookFileName;
                return fullName;
            }
        }

        public override bool GetDoc(ref object pNativeApp, ref object pDoc)
        {
            return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string[] GetNativeData(string pKey)
        {
            // Reads an array written by SetNativeData: the prefixed key, with spaces replaced by
            // \x0001, names a count, and names key_0 to key_(count-1) hold chunks that are joined
            // and split on 'þ'. Any failure, including a missing key, returns null.
            try
            {
                if (m_oExcelDoc != null)
                {
                    string sName = "BSI" + pKey.Replace(" ", "\x0001");
                    Excel.Names oNames = m_oExcelDoc.Names;
                    Excel.Name oName = oNames.Item(sName, System.Reflection.Missing.Value,
                        System.Reflection.Missing.Value);
                    // RefersTo comes back as a formula; the first character is dropped and, when
                    // the rest is quoted, the enclosing quotes too, so =3 becomes 3 and ="abc"
                    // becomes abc.
                    string sCount = (string)oName.RefersTo;
                    sCount = sCount.Remove(0, 1);
                    if (sCount[0] == '"')
                    {
                        sCount = sCount.Remove(0, 1);
                        sCount = sCount.Remove(sCount.Length - 1, 1);
                    }
                    int iCount = int.Parse(sCount);

                    StringBuilder sBuilder = new StringBuilder();

                    for (int i = 0; i < iCount; i++)
                    {
                        oName = oNames.Item(sName + "_" + i.ToString(), System.Reflection.Missing.Value,
                            System.Reflection.Missing.Value);
                        string sKey = (string)oName.RefersTo;
                        sKey = sKey.Remove(0, 1);
                        if (sKey[0] == '"')
                        {
                            sKey = sKey.Remove(0, 1);
                            sKey = sKey.Remove(sKey.Length - 1, 1);
                        }
                        sBuilder.Append(sKey);
                    }
                    // Splits on the separator SetNativeData put between items; an empty stored
                    // string yields one empty item.
                    string[] sArray = sBuilder.ToString().Split('þ');
                    return sArray;
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        public override bool SetNativeData(string pKey, string[] pData)
        {
            // Joins the items with 'þ', cuts the result into 255-character chunks and stores each
            // as a workbook name, plus one name holding the chunk count; null or empty data
            // deletes the key instead.
            try
            {
                if (m_oExcelDoc == null)
                    return false;

                string sName = "BSI" + pKey.Replace(" ", "\x0001");

                //===================================================================================
                // The following block checks to see if the data array is null and if so it erases
                // the key from the NativeDoc.
                if (pData == null || pData.Length == 0)
                {
                    try
                    {
                        // A missing name throws from Item and is ignored, so clearing reports true
                        // either way.
                        Excel.Name oName = m_oExcelDoc.Names.Item(sName, Missing.Value, Missing.Value);
                        if (oName != null)
                            oName.Delete();
                    }
                    catch (Exception)
                    {
                    }
                    return true;
                }


                //===================================================================================
                StringBuilder sTotal = new StringBuilder();
                foreach (string sData in pData)
                {
                    sTotal.Append(sData);
                    sTotal.Append('þ');
                }
                // Drops the trailing separator, so ["a", "b"] becomes "aþb".
                if (sTotal.Length > 0)
                    sTotal.Remove(sTotal.Length - 1, 1);

                // Ceiling division: 600 characters give 600 / 255 = 2 plus 1 for the remainder of
                // 90, so 3 chunks; exactly 510 gives 2; a join that is empty gives 0.
                int iCount = sTotal.Length / 255 + (sTotal.Length % 255 != 0 ? 1 : 0);
                m_oExcelDoc.Names.Add(sName, iCount.ToString(),
                    false, Missing.Value,
                    Missing.Value, Missing.Value,
                    Missing.Value, Missing.Value,
                    Missing.Value, Missing.Value,
                    Missing.Value);
                string sTotalData = sTotal.ToString();
                for (int i = 0; i < iCount; i++)
                {
                    string sData = null;
                    // All chunks but the last are 255 long; the last takes the rest, 90 characters
                    // from index 510 in the 600 example.
                    if (i != iCount - 1)
                        sData = sTotalData.Substring(i * 255, 255);
                    else
                        sData = sTotalData.Substring(i * 255);
                    m_oExcelDoc.Names.Add(sName + "_" + i.ToString(), sData, false, Missing.Value,
                        Missing.Value, Missing.Value, Missing.Value,
                        Missing.Value, Missing.Value, Missing.Value,
                        Missing.Value);
                }
                return true;
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "SetNativeData()",
                    "Failure On Key: " + pKey, e);
            }
            return false;
        }

        public override string GetSheetName(int pSheetNum)
        {
            // Sheet numbers are zero-based here while Sheets is one-based, hence the +1; ExcelDoc
            // means the temporary workbook is read when one exists.
            return GetSheetNameInternal(ExcelDoc.Sheets[pSheetNum + 1]);
        }

        /// <summary>
        /// Returns null after logging when the object is not a worksheet, chart or dialog sheet.
        /// </summary>
        internal static string GetSheetNameInternal(object pSheet)
        {
            if (pSheet is Excel.Worksheet)
                return ((Excel.Worksheet)pSheet).Name;
            else if (pSheet is Excel.Chart)
                return ((Excel.Chart)pSheet).Name;
            else if (pSheet is Excel.DialogSheet)
                return ((Excel.DialogSheet)pSheet).Name;
            else
                PushbuttonPub.log.Err("PbExcel.ExcelNativeDoc.GetSheetName()", "Refusing to get name of non-sheet object", null);
            return null;
        }

        // this function is our only public initialization function.
        public override bool Initialize(object pExcelDoc)
        {
            // Adopts the workbook, creates the ExcelPageSetup once and re-initializes it on every
            // call; m_bIsInitialized is set only if no exception occurs, and OpenDoc consults it.
            bool bRet = true;
            try
            {
                PushbuttonPub.log.Begin(CLASS_NAME + "Initialize()");
                if (m_oExcelDoc != pExcelDoc)
                    m_oExcelDoc = (Excel.Workbook)pExcelDoc;

                if (m_oPageSetup == null)
                    m_oPageSetup = new ExcelPageSetup(m_oExcelPlugin.UseDistillery);
                m_oPageSetup.Initialize(this);
                m_bIsInitialized = true;
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err(null, null, e);
                bRet = false;
            }
            finally
            {
                PushbuttonPub.log.End(bRet.ToString());
            }

            return bRet;
        }

        public override bool IsActive
        {
            get { return false; }
        }

        public override string Name
        {
            get { return m_oExcelDoc.Name; }
        }

        public override bool OpenDoc(ref object pNativeApp, string pFileName)
        {
            // The plugin's open-document event is disabled for the whole open and re-enabled in
            // finally even on failure, while this method does the registration and the open and
            // activate notifications itself, and only on the first successful open of an
            // uninitialized document.
            bool bRet = false;
            try
            {
                PushbuttonPub.log.Begin(CLASS_NAME + "OpenDoc()");
                PushbuttonPub.log.Log(null, "FileName = " + pFileName);
                m_oExcelPlugin.DisableOpenDocEvent();
                Excel.Application oExcelApp = (Excel.Application)pNativeApp;

                object oMissing = System.Reflection.Missing.Value;
                Excel.Workbooks wkBooks = oExcelApp.Workbooks;

                if (wkBooks != null)
                {
                    Excel.Workbook wkBook = null;
                    // The version string 9.0 opens through the late-bound _Open member with 13
                    // arguments; any other version uses the 15-argument Open.
                    if (this.Is2k())
                    {
                        wkBook =
                            (Excel.Workbook)wkBooks.GetType().InvokeMember(
                            "_Open", System.Reflection.BindingFlags.InvokeMethod, null, wkBooks,
                            new object[13] { pFileName, oMissing, oMissing, oMissing, oMissing, oMissing,
                                        oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing });
                    }
                    else
                    {
                        wkBook = wkBooks.Open(pFileName, oMissing,
                            oMissing, oMissing, oMissing, oMissing,
                            oMissing, oMissing, oMissing, oMissing,
                            oMissing, oMissing, oMissing, oMissing, oMissing);
                    }
                    if (!m_bIsInitialized && wkBook != null)
                    {
                        bRet = Initialize(wkBook);
                        m_oExcelPlugin.AddNativeDoc(this);
                        m_oExcelPlugin.OnDocOpenStub(pFileName);
                        m_oExcelPlugin.OnDocActivateStub(pFileName);
                    }

                    // The Workbooks collection is released, the closed flag cleared, and the
                    // result set to true whenever this point is reached.
                    ReleaseObject(wkBooks);
                    m_bOnClosed = false;
                    bRet = true;
                }
                else
                {
                    PushbuttonPub.log.Err(null, "Workbooks Object Null", null);
                }
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err(null, "Error Opening Document", e);
            }
            finally
            {
                m_oExcelPlugin.EnableOpenDocEvent();
                PushbuttonPub.log.End(bRet.ToString());
            }
            return bRet;
        }

        public override void PrePlot()
        {
            // Restarts the shared hyperlink color sequence before a plot.
            InitHyperlinkColor();
        }

        public override AddToPubDocResultEnu PlotLayoutToPubDoc(
            PubDoc pubDoc,
            string[] pSheetNames,
            JobOpts pJobOptions,
            bool pSilent,
            bool pPlotByView,
            XmlTextWriter pXw,
            string pOutFile)
        {
            // Public entry point without progress reporting.
            return PlotLayoutToPubDoc(pubDoc, pSheetNames, pJobOptions, pSilent, pPlotByView, pXw, pOutFile, null);
        }
        internal AddToPubDocResultEnu PlotLayoutToPubDoc(
            PubDoc pubDoc,
            string[] pSheetNames,
            JobOpts pJobOptions,
            bool pSilent,
            bool pPlotByView,
            XmlTextWriter pXw,
            string pOutFile,
            IProgressCallback pProgressCallback)
        {
            // Resets the running page total and all bookmark lists, colors hyperlinks in a
            // temporary workbook when enabled, copies document properties, then plots each named
            // sheet in order. An exception closes the temporary workbook and returns
            // pbRuntimeError; bookmarks are added only after every sheet is plotted.
            m_iPagesPlotted = 0;
            m_oWorksheetBookmarks.Clear();
            m_oChartBookmarks.Clear();
            m_oDialogSheetBookmarks.Clear();
            m_oHyperlinkBookmarks.Clear();
            try
            {
                DoColorHyperlinks(pubDoc, pSheetNames, false);
                TransferFileProperties(pubDoc);
                // An 80-unit progress budget split over the sheet count plus one: 3 sheets give 20
                // each, and integer division truncates, so 7 sheets give 10.
                int dIncremParts = 80 / (pSheetNames.Length + 1);
                for (int iLoopIndex = 0; iLoopIndex < pSheetNames.Length; iLoopIndex++)
                {
                    // Pumps the message loop so the progress UI stays responsive and a cancel can
                    // register between sheets.
                    Application.DoEvents();
                    if (pProgressCallback != null)
                    {
                        pProgressCallback.SetText(CoreLoc.Translated.MsgPlottingColon + " " + pSheetNames[iLoopIndex]);
                        pProgressCallback.Increment(dIncremParts);
                        if (pProgressCallback.IsAborting)
                            return AddToPubDocResultEnu.pbUserCancelled;
                    }

                    // Each sheet is plotted by name with the result of pJobOptions.Copy() rather
                    // than the shared options object.
                    PlotLayoutToPubDoc(pubDoc, pSheetNames[iLoopIndex], pJobOptions.Copy(),
                                       pSilent, pPlotByView, pXw, pOutFile);
                }
                // The temporary workbook is closed only after the loop, because ExcelDoc serves it
                // for sheet lookups until then.
                CloseTempWorkbook();
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err(null, null, e);
                CloseTempWorkbook();
                return AddToPubDocResultEnu.pbRuntimeError;
            }

            // Add bookmarks to Mirilix document, if applicable
            bool bUseBookmarks = m_oPlugin.GlobalConversionSettings.GetBool("TransferBookmarks");
            bool bUseHyperlinkBookmarks = m_oPlugin.GlobalConversionSettings.GetBool("TransferHyperlinkBookmarks");
            // Each enabled tree is a parent bookmark carrying the child count and jumping to the
            // first child's page, followed by one child per sheet.
            if (bUseBookmarks)
            {
                // Add Worksheets bookmark tree
                if (m_oWorksheetBookmarks.Count > 0)
                {
                    pubDoc.AddJumpToPageBookmark("Worksheets", m_oWorksheetBookmarks.Count, 
                                                 0, 0, ((BookmarkNode)m_oWorksheetBookmarks[0]).Page);

                    foreach (BookmarkNode node in m_oWorksheetBookmarks)
                    {
                        // PageOffset is set relative to the final total: with 10 pages plotted and
                        // a node on page 3 it is -7, and it is reset to 0 after each tree.
                        pubDoc.PageOffset = -m_iPagesPlotted + node.Page;
                        pubDoc.AddJumpToPageBookmark(node.Name, 0, 0, 0, 0);
                    }
                    pubDoc.PageOffset = 0;
                }

                // Add Chart bookmark tree
                if (m_oChartBookmarks.Count > 0)
                {
                    pubDoc.AddJumpToPageBookmark("Charts", m_oChartBookmarks.Count, 
                                                 0, 0, ((BookmarkNode)m_oChartBookmarks[0]).Page);

                    foreach (BookmarkNode node in m_oChartBookmarks)
                    {
                        pubDoc.PageOffset = -m_iPagesPlotted + node.Page;
                        pubDoc.AddJumpToPageBookmark(node.Name, 0, 0, 0, 0);
                    }
                    pubDoc.PageOffset = 0;
                }

                // Add Dialog Sheets bookmark tree
                if (m_oDialogSheetBookmarks.Count > 0)
                {
                    pubDoc.AddJumpToPageBookmark("Dialogs", m_oDialogSheetBookmarks.Count, 
                                                 0, 0, ((BookmarkNode)m_oDialogSheetBookmarks[0]).Page);
                    
                    foreach (BookmarkNode node in m_oDialogSheetBookmarks)
                    {
                        pubDoc.PageOffset = -m_iPagesPlotted + node.Page;
                        pubDoc.AddJumpToPageBookmark(node.Name, 0, 0, 0, 0);
                    }
                    pubDoc.PageOffset = 0;
                }
            }
            if (bUseHyperlinkBookmarks)
            {
                // Add Hyperlink bookmark tree
                if (m_oHyperlinkBookmarks.Count > 0)
                {
                    // Child hyperlink bookmarks are blue; the parent takes the first node's
                    // address and color 0.
                    System.Drawing.Color col = System.Drawing.Color.Blue;
                    int pColor = col.ToArgb();

                    pubDoc.AddHyperlinkBookmark("Hyperlinks", m_oHyperlinkBookmarks.Count, 0, 0, 0,
                                                ((HyperlinkNode)m_oHyperlinkBookmarks[0]).Address);

                    foreach (HyperlinkNode node in m_oHyperlinkBookmarks)
                    {
                        pubDoc.AddHyperlinkBookmark(node.Name, 0, pColor, 0, 0, node.Address);
                    }
                }
            }
            return AddToPubDocResultEnu.pbAddToPubDocSuccessful;
        }

        private void CloseTempWorkbook()
        {
            // Closes the copy without saving and deletes its file only when its path has a
            // directory, which a workbook made by Workbooks.Add lacks; the field is always cleared
            // so ExcelDoc reverts to the source.
            if (this.m_oTempWorkbook != null)
            {
                string fileName = this.m_oTempWorkbook.FullName;
                this.m_oTempWorkbook.Close(false, Type.Missing, Type.Missing);
                if (!string.IsNullOrEmpty(Path.GetDirectoryName(fileName)))
                    File.Delete(fileName); // Given the option to save it as temporary excel doc, delete it.
                this.ReleaseObject(this.m_oTempWorkbook);
            }
            this.m_oTempWorkbook = null;
        }

        private void UpdateNextHyperlinkColor()
        {
            // Steps the shared color down like a counter: blue drops by 2 and, once below 0, wraps
            // to 254 and decrements green, whose wrap decrements red. From (254, 254, 254) the
            // sequence runs through (254, 254, 0) and then (254, 252, 254). Once red reaches 0 the
            // color stops changing.
            if (m_redHyperlinkComponent == 0)
                return;
            m_blueHyperlinkComponent -= 2;
            if (m_blueHyperlinkComponent < 0)
            {
                m_blueHyperlinkComponent = 0xFE;
                m_greenHyperlinkComponent -= 2;
                if (m_greenHyperlinkComponent < 0)
                {
                    m_greenHyperlinkComponent = 0xFE;
                    m_redHyperlinkComponent -= 2;
                }
            }
        }
        private Color UpdateHyperlinkColor(Excel.Range pRange)
        {
            // Takes the current sequence color and advances the sequence, records the cell's
            // existing fill as that color's restore value unless it is white or the previous link
            // cell's color, then fills the cell with the new color and returns it.
            Color oTargetColor;
            oTargetColor = System.Drawing.Color.FromArgb(m_redHyperlinkComponent, m_greenHyperlinkComponent, m_blueHyperlinkComponent);
            UpdateNextHyperlinkColor();
            int colorBefore = Convert.ToInt32(pRange.Interior.Color);
            Color backgroundColor = System.Drawing.ColorTranslator.FromOle(colorBefore);
            if ((backgroundColor != Color.White) && (backgroundColor != m_oColorPrev))
            {
                m_oHyperlinkRestoreColors[oTargetColor] = backgroundColor;
            }
            pRange.Interior.Color = System.Drawing.ColorTranslator.ToOle(oTargetColor);
            return oTargetColor;
        }
        private Excel.Hyperlinks GetHyperLinks(object pSheet)
        {
            // Returns null for anything that is not a worksheet, chart or dialog sheet, which the
            // caller treats as nothing to color.
            Excel.Hyperlinks oLinks = null;
            if (pSheet is Excel.Worksheet)
                oLinks = ((Excel.Worksheet)pSheet).Hyperlinks;
            else if (pSheet is Excel.Chart)
                oLinks = ((Excel.Chart)pSheet).Hyperlinks;
            else if (pSheet is Excel.DialogSheet)
                oLinks = ((Excel.DialogSheet)pSheet).Hyperlinks;
            return oLinks;
        }
        private void CopyTemporarySheets(string[] pSheetNames)
        {
            // Copies each named sheet from the source workbook to the end of the temporary one, so
            // the copies keep the given order; worksheets anchor on the last item of Worksheets,
            // charts and dialog sheets on the last item of Sheets.
            foreach (string name in pSheetNames)
            {
                object currentSheet = this.m_oExcelDoc.Sheets.get_Item(name);
                if (currentSheet is Excel.Worksheet)
                {
                    Excel.Worksheet sheetToCopy = (Excel.Worksheet)currentSheet;
                    sheetToCopy.Copy(Type.Missing, this.m_oTempWorkbook.Worksheets[this.m_oTempWorkbook.Worksheets.Count]);
                }
                else if (currentSheet is Excel.Chart)
                {
                    Excel.Chart sheetToCopy = (Excel.Chart)currentSheet;
                    sheetToCopy.Copy(Type.Missing, this.m_oTempWorkbook.Sheets[this.m_oTempWorkbook.Sheets.Count]);
                }
                else if (currentSheet is Excel.DialogSheet)
                {
                    Excel.DialogSheet sheetToCopy = (Excel.DialogSheet)currentSheet;
                    sheetToCopy.Copy(Type.Missing, this.m_oTempWorkbook.Sheets[this.m_oTempWorkbook.Sheets.Count]);
                }
            }
        }
        private void CopySheetsToTempWorkbook(Excel.Application pExcelApp, string[] pSheetNames)
        {
            // Fallback when the saved copy cannot be opened: a new workbook is created, its first
            // sheet renamed, the selected sheets copied after it, and that first sheet then
            // deleted. The existing sheet gives the first copy an anchor.
            this.m_oTempWorkbook = pExcelApp.Workbooks.Add(Type.Missing);
            Excel.Worksheet tempSheet = (Excel.Worksheet)this.m_oTempWorkbook.Worksheets[1];
            tempSheet.Name = "qxzv";
            this.CopyTemporarySheets(pSheetNames);
            // Fetched again at index 1, which is still the renamed sheet because every copy went
            // after it.
            tempSheet = (Excel.Worksheet)this.m_oTempWorkbook.Worksheets[1];
            tempSheet.Delete();
        }
        private void UpdateTempWorkbookFileName(PubDoc pPubDoc)
        {
            // Builds the copy's path next to the source: source name, underscore, the PubDoc temp
            // file's name, then the source extension. For C:\data\book.xlsx and a temp file named
            // x1.tmp this gives C:\data\book_x1.tmp.xlsx. A source with no directory uses the temp
            // path plus the extension instead.
            string extension = System.IO.Path.GetExtension(this.FullName);
            string tempFileName = System.IO.Path.GetFileNameWithoutExtension(this.m_oExcelDoc.FullName) + "_" + System.IO.Path.GetFileName(pPubDoc.GetTempPsFileName()) + extension;
            string directory = System.IO.Path.GetDirectoryName(this.m_oExcelDoc.FullName);
            string separator = string.Empty;
            // A root directory such as C:\ already ends in a backslash; the Replace below
            // collapses any doubled separator that results.
            if (!string.IsNullOrEmpty(directory) && directory != "\\")
            {
                separator = "\\";
            }
            if (string.IsNullOrEmpty(directory))
            {
                this.m_sTempWorkbookFileName = pPubDoc.GetTempPsFileName() + extension;
            }
            else
            {
                this.m_sTempWorkbookFileName = directory + separator + tempFileName;
            }
            this.m_sTempWorkbookFileName = this.m_sTempWorkbookFileName.Replace("\\\\", "\\");
        }
        private void CreateTempWorkBook(PubDoc pPubDoc, string[] pSheetNames)
        {
            // Saves a copy of the source to the computed path and opens it in the same Excel
            // instance; if that fails, the selected sheets are copied into a new workbook instead.
            // A visible window of the copy is hidden, and the path field is cleared at the end so
            // FullName reports the source again.
            this.UpdateTempWorkbookFileName(pPubDoc);
            Excel.Application pExcelApp = (Excel.Application)this.m_oExcelPlugin.NativeApp;
            try
            {
                this.SaveCopyAs(this.m_sTempWorkbookFileName);
                this.m_oTempWorkbook = pExcelApp.Workbooks.Open(this.m_sTempWorkbookFileName,
                                                                Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                                                Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                                                Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                                                Type.Missing, Type.Missing);
            }
            catch (Exception error)
            {
                PushbuttonPub.log.Err(null, null, error);
                this.CopySheetsToTempWorkbook(pExcelApp, pSheetNames);
            }

            if (this.m_oTempWorkbook.Windows[1].Visible)
            {
                this.m_oTempWorkbook.Windows[1].Caption = string.Empty;
                this.m_oTempWorkbook.Windows[1].Visible = false;
            }

            this.m_sTempWorkbookFileName = string.Empty;
        }
        public void DoColorHyperlinks(PubDoc pPubDoc, string[] pSheetNames, bool pRestoreColors)
        {
            // Runs only when the registry flag selects post-processing and the TransferHyperlinks
            // setting is on. All coloring happens in the temporary workbook, leaving the source
            // workbook's fills as they were; pRestoreColors selects restoring instead of coloring.
            if (!m_bPostProcesHyperlinks)
                return;

            if (!m_oPlugin.GlobalConversionSettings.GetBool("TransferHyperlinks"))
                return;

            // Copy/Restore
            this.CreateTempWorkBook(pPubDoc, pSheetNames);

            foreach (string sheetName in pSheetNames)
            {
                object sheet = null;
                try
                {
                    // A sheet missing from the copy closes the temporary workbook and stops
                    // processing the remaining sheets.
                    sheet = this.m_oTempWorkbook.Sheets.get_Item(sheetName);
                }
                catch (Exception)
                {
					// This should never get called! If it does the Excel doc has been messed up so, close the temporary doc 
					this.CloseTempWorkbook();
					break;
				}
                Excel.Hyperlinks oLinks = this.GetHyperLinks(sheet);
                if (oLinks != null)
                {
                    this.ColorHyperlinks(oLinks, pPubDoc, pRestoreColors, sheet);
                }
            }
        }

        private Excel.Range GetHyperlinkTargetRange(Excel.Hyperlink pLink)
        {
            // Resolves an internal link's SubAddress to a range in ExcelDoc, returning null when
            // nothing matches.
            if (pLink.SubAddress == null)
                return null;

            Excel.Range oRange = null;
            // Sheet-qualified form: 'Sheet 2'!B4 splits into the sheet name Sheet 2, with
            // surrounding single quotes trimmed, and the reference B4.
            if (pLink.SubAddress.Contains("!"))
            {
                string[] sepTarget = { "!" };
                string[] targetParts = pLink.SubAddress.Split(sepTarget, StringSplitOptions.RemoveEmptyEntries);

                string sheetName = targetParts[0];
                sheetName = sheetName.TrimStart('\'');
                sheetName = sheetName.TrimEnd('\'');
                string target = targetParts[1];

                Excel.Worksheet oReferncedWorkSheet = null;
                try
                {
                    oReferncedWorkSheet = (Excel.Worksheet)this.ExcelDoc.Worksheets.get_Item(sheetName);
                }
                catch (Exception)
                {
                    oRange = null;
                    return oRange;
                }

                try
                {
                    oRange = oReferncedWorkSheet.get_Range(target, Type.Missing);
                }
                catch (Exception)
                {
                    oRange = null;
                }
                // When the reference is not a valid address it is matched against the sheet's
                // local names, whose Name has the form Sheet!LocalName; the last match wins.
                if (oRange == null)
                {
                    try
                    {
                        Excel.Names oExcelObjectivesNames = oReferncedWorkSheet.Names;
                        foreach (Excel.Name oExcelObjectivesName in oExcelObjectivesNames)
                        {
                            targetParts = oExcelObjectivesName.Name.Split(sepTarget, StringSplitOptions.RemoveEmptyEntries);
                            if (target == targetParts[1])
                                oRange = oExcelObjectivesName.RefersToRange;
                        }
                    }
                    catch (Exception)
                    {
                        oRange = null;
                    }
                }
            }
            else
            {
                // Without a sheet part the SubAddress must equal a workbook name exactly; Names is
                // one-based.
                for (int i = 1; i <= ExcelDoc.Names.Count; ++i)
                {
                    Excel.Name oExcelObjectivesName = ExcelDoc.Names.Item(i, Type.Missing, Type.Missing);
                    if (pLink.SubAddress == oExcelObjectivesName.Name)
                    {
                        oRange = oExcelObjectivesName.RefersToRange;
                        break;
                    }
                }
            }

            return oRange;
        }
        /// <summary>
        /// Unknown colors restore to white, which RestoreCellColor treats as resetting the color
        /// index.
        /// </summary>
        private Color GetRestoreColor(Color pColor)
        {
            Color oRestoreColor = System.Drawing.Color.White;
            if (m_oHyperlinkRestoreColors.ContainsKey(pColor))
                oRestoreColor = m_oHyperlinkRestoreColors[pColor];
            return oRestoreColor;
        }
        private string GetUrl(Excel.Hyperlink pLink)
        {
            // Internal links yield their SubAddress; an external address is returned unchanged
            // when the source workbook has a directory.
            string bookPath = System.IO.Path.GetDirectoryName(m_oExcelDoc.FullName);
            string sUrl = string.Empty;
            if (pLink.Address == null)
            {
                sUrl = pLink.SubAddress;
            }
            else if (String.IsNullOrEmpty(bookPath))
            {
                // the source workbook has no directory, so the address is resolved
                // against the path of the workbook being plotted.
                string wholePathAddress = System.IO.Path.Combine(ExcelDoc.Path, pLink.Address);
                sUrl = System.IO.Path.GetFullPath(wholePathAddress);
            }
            else
            {
                sUrl = pLink.Address;
            }

            return sUrl;
        }
        private void AddShapeHyperlink(PubDoc pPubDoc, Excel.Hyperlink pLink,
            Color pTargetColor, object pSheet)
        {
            // Handles non-range links on worksheets only: it takes the next color, records the
            // shape's fill as the restore color, and overlays a borderless rectangle of that color
            // at the shape's position and size. Registration passes true as the last argument,
            // where cell links pass false.
            if (!(pSheet is Excel.Worksheet))
                return;

            Color oSourceColor = System.Drawing.Color.FromArgb(m_redHyperlinkComponent, m_greenHyperlinkComponent, m_blueHyperlinkComponent);
            UpdateNextHyperlinkColor();
            Color oCol = System.Drawing.ColorTranslator.FromOle(pLink.Shape.Fill.ForeColor.RGB);
            if (oSourceColor != Color.White)
            {
                m_oHyperlinkRestoreColors[oSourceColor] = oCol;
            }
            Excel.Worksheet oWorkSheet = pSheet as Excel.Worksheet;
            Excel.Shape oNewShape =
                ((Excel.Worksheet)oWorkSheet).Shapes.AddShape(
                    Microsoft.Office.Core.MsoAutoShapeType.msoShapeRectangle,
                    pLink.Shape.Left, pLink.Shape.Top, pLink.Shape.Width, pLink.Shape.Height);


            oNewShape.Line.Visible = Microsoft.Office.Core.MsoTriState.msoFalse;
            oNewShape.Fill.ForeColor.RGB = System.Drawing.ColorTranslator.ToOle(oSourceColor);
            string oUrl = GetUrl(pLink);
            pPubDoc.AddHyperlink(oSourceColor, oUrl, pTargetColor, oCol, true);
        }

        private bool CellContainsMultiHyperlinks(int pRow, int pCol)
        {
            // Linear search of the positions colored so far on this sheet; X holds the row and Y
            // the column.
            bool bRes = false;

            foreach (System.Drawing.Point oPos in m_oHyperlinkPositions)
            {
                if (oPos.X == pRow && oPos.Y == pCol)
                {
                    bRes = true;
                    break;
                }
            }

            return bRes;
        }
        private Color DoUpdateHyperlinkColor(Excel.Range pRange)
        {
            // A cell already colored by an earlier link on this sheet keeps its current fill as
            // the link color, so overlapping links share one color and the sequence does not
            // advance.
            Color oLinkColor = System.Drawing.Color.White;
            if (CellContainsMultiHyperlinks(pRange.Row, pRange.Column))
            {
                int colorBefore = Convert.ToInt32(pRange.Interior.Color);
                oLinkColor = System.Drawing.ColorTranslator.FromOle(colorBefore);
            }
            else
            {
                oLinkColor = this.UpdateHyperlinkColor(pRange);
            }

            return oLinkColor;
        }
        private void AddHyperlink(PubDoc pPubDoc, Excel.Hyperlink pLink,
            Color pTargetColor, object pSheet)
        {

            // Anything other than a range link is handled as a shape link.
            if (pLink.Type != (int)Microsoft.Office.Interop.Excel.XlHyperlinkType.xlHyperlinkTypeRange)
            {
                AddShapeHyperlink(pPubDoc, pLink, pTargetColor, pSheet);
                return;
            }

            Color oSourceColor = System.Drawing.Color.White;

            // Every cell of the link's range gets its own color and its own AddHyperlink entry
            // with the same URL and target color; a 2 by 3 range produces six entries.
            for (int iRow = 1; iRow <= pLink.Range.Cells.Rows.Count; iRow++)
            {
                for (int iCol = 1; iCol <= pLink.Range.Cells.Columns.Count; iCol++)
                {
                    Excel.Range oRange = (Excel.Range)pLink.Range.Cells[iRow, iCol];
                    oSourceColor = DoUpdateHyperlinkColor(oRange);
                    string oUrl = GetUrl(pLink);
                    Color oRetColor = GetRestoreColor(oSourceColor);
                    pPubDoc.AddHyperlink(oSourceColor, oUrl, pTargetColor, oRetColor, false);
                    // Recorded after the cell is handled, so the next cell does not record this
                    // color as a restore value and a later link over this cell reuses it.
                    m_oColorPrev = oSourceColor;
                    m_oHyperlinkPositions.Add(new System.Drawing.Point(oRange.Row, oRange.Column));
                }
            }
        }

        private void RestoreHyperlinkColor(Excel.Hyperlink pLink)
        {
            // Restores each cell of the link's range in turn.
            for (int iRow = 1; iRow <= pLink.Range.Cells.Rows.Count; iRow++)
            {
                for (int iCol = 1; iCol <= pLink.Range.Cells.Columns.Count; iCol++)
                {
                    Excel.Range oRange = (Excel.Range)pLink.Range.Cells[iRow, iCol];
                    RestoreCellColor(oRange);
                }
            }
        }

        private void RestoreCellColor(Excel.Range pRange)
        {
            // Looks up the cell's current fill in the restore map; with an empty map or an unknown
            // color it sets ColorIndex to 0 instead of painting a color.
            Color oRestoreColor = System.Drawing.Color.White;
            if (m_oHyperlinkRestoreColors.Count > 0)
            {
                int colorBefore = Convert.ToInt32(pRange.Interior.Color);
                Color backgroundColor = System.Drawing.ColorTranslator.FromOle(colorBefore);
                oRestoreColor = GetRestoreColor(backgroundColor);
            }
            if (oRestoreColor == System.Drawing.Color.White)
            {
                pRange.Interior.ColorIndex = 0;
            }
            else
            {
                pRange.Interior.Color = System.Drawing.ColorTranslator.ToOle(oRestoreColor);
            }
        }

        private Color UpdateHyperlinkToPlaceInDoc(PubDoc pPubDoc, Excel.Range pTargetRange,
            string pSubAddress)
        {
            if (m_oHyperlinkTargets.ContainsKey(pSubAddress))	// If we've already seen this subaddress before
            {
                return m_oHyperlinkTargets[pSubAddress];		// just return the color we used then
            }
            Color pTargetColor = UpdateHyperlinkColor(pTargetRange);    // otherwise update to a different color
            Color pRetColor = GetRestoreColor(pTargetColor);
            m_oHyperlinkTargets[pSubAddress] = pTargetColor;
            // Registered once per SubAddress with the color the target cell now has and the fill
            // it replaced.
            pPubDoc.AddHyperlinkTarget(pTargetColor, pRetColor);
            return pTargetColor;
        }

        private void ColorHyperlink(PubDoc pPubDoc, Excel.Hyperlink pLink, bool pRestoreColor, object pSheet)
        {
            Excel.Range oTarget = null;
            Color pTargetColor = default(System.Drawing.Color);
            // External links and unresolved targets pass opaque white as the target color.
            pTargetColor = System.Drawing.Color.FromArgb(255, 255, 255, 255);
            oTarget = null;

            if (pLink.Address == null)					// we have a sub address only
            {
                oTarget = GetHyperlinkTargetRange(pLink);		// we need to figure out the target range
                if (oTarget != null)
                {
                    if (pRestoreColor)
                    {
                        RestoreCellColor(oTarget);
                    }
                    else
                    {
                        pTargetColor = UpdateHyperlinkToPlaceInDoc(pPubDoc, oTarget, pLink.SubAddress);
                    }
                }
            }

            if ((pLink.Address != null) || (oTarget != null))	// As long as we have either an internal or external URL
            {								// we should restore/color the source Hyperlink
                if (pRestoreColor)
                {
                    RestoreHyperlinkColor(pLink);
                }
                else
                {
                    AddHyperlink(pPubDoc, pLink, pTargetColor, pSheet);
                }
            }
        }
        private void ColorHyperlinks(Excel.Hyperlinks pLinks, PubDoc pPubDoc, bool pRestoreColor, object pSheet)
        {
            // Clears the colored-cell positions so overlap detection is per sheet. External links
            // are always processed, internal ones only when WhatToPlot is 1, and a failure on one
            // link is swallowed so the rest still get colored.
            if (pLinks == null)
                return;

            m_oHyperlinkPositions.Clear();
            int iPlotLinks = m_oPlugin.GlobalConversionSettings.GetInt("WhatToPlot");	// only plot the links on the current print area
            // Hyperlinks is one-based.
            for (int i = 1; i <= pLinks.Count; i++)
            {
                Excel.Hyperlink pLink = pLinks[i];
                if ((iPlotLinks == 1) || (pLink.Address != null))
                {
                    try
                    {
                        ColorHyperlink(pPubDoc, pLink, pRestoreColor, pSheet);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        #endregion

        //======================================================================
        #region Internal Members
        // For 2003 the workbook file format needs manual specification
        // but this only works when the extension matches the format.
        // This piece of code brings back the actual extension of the opened
        // workbook so that it is saved and printed as such.
        internal string WorkbookFileExtension
        {
            get
            {
                // A found extension includes its dot, such as .xls; the fallback xlsx has none,
                // and Path.ChangeExtension in CreateTempFile accepts either form.
                string extension = System.IO.Path.GetExtension(this.m_oExcelDoc.FullName);
                if (!string.IsNullOrEmpty(extension))
                    return extension;
                else
                    return "xlsx"; // default fileformat.
            }
        }

        private void SaveCopyAs(string path)
        {
            // Turns off link updating on save and remote-reference updating around SaveCopyAs,
            // then puts back the previous values.
            bool oldSetting = this.m_oExcelDoc.Application.DefaultWebOptions.UpdateLinksOnSave;
            this.m_oExcelDoc.Application.DefaultWebOptions.UpdateLinksOnSave = false;
            bool updateRemoteReferences1 = this.m_oExcelDoc.UpdateRemoteReferences;
            this.m_oExcelDoc.UpdateRemoteReferences = false;
            this.m_oExcelDoc.SaveCopyAs(path); //For both 2003 and 2007 the extension of file determines the actual file type
            this.m_oExcelDoc.UpdateRemoteReferences = updateRemoteReferences1;
            this.m_oExcelDoc.Application.DefaultWebOptions.UpdateLinksOnSave = oldSetting;
        }

        public override string CreateTempFile(PubDoc pubDoc)
        {
            // Saves a copy under the PubDoc temp name with the workbook's own extension in place
            // of the temp extension; an empty extension throws before anything is written.
            string ext = WorkbookFileExtension;
            if (string.IsNullOrEmpty(ext))
                throw new System.Exception("Unknown ExcelNativeDoc format");
            string tempFileName = System.IO.Path.ChangeExtension(pubDoc.GetTempPsFileName(), ext);

            bool readOnlyRecommended = m_oExcelDoc.ReadOnlyRecommended;
            bool saved = m_oExcelDoc.Saved;
            try
            {
                // ReadOnlyRecommended is cleared so the copy is saved without it; putting it back
                // changes the workbook, so the Saved flag is restored too and the source is not
                // left marked as modified.
                if (readOnlyRecommended)
                    m_oExcelDoc.ReadOnlyRecommended = false;
                SaveCopyAs(tempFileName);
            }
            finally
            {
                if (readOnlyRecommended)
                {
                    m_oExcelDoc.ReadOnlyRecommended = true;
                    m_oExcelDoc.Saved = saved;
                }
            }

            // After saving, the page setup reads automatic page breaks from the copy.
            ProcessTempExcelFile(tempFileName);

            return tempFileName;
        }

        private void ProcessTempExcelFile(string path)
        {
            ExcelPageSetup pageSetup = m_oPageSetup as ExcelPageSetup;
            if (pageSetup != null)
                pageSetup.GetAutomaticPageBreaks(this, path);
        }

        public string SheetSelection
        {
            get
            {
                // Returns the A1 address of the active window's selection, or an empty string when
                // the call fails.
                string sheetName = string.Empty;
                try
                {
                    sheetName = m_oExcelDoc.Application.ActiveWindow.RangeSelection.get_Address(Type.Missing, Type.Missing, Excel.XlReferenceStyle.xlA1, Type.Missing, Type.Missing);
                }
                catch (Exception)
                {
                }
                return sheetName;
            }
        }

        private int GetSheetPageCount(object sheet)
        {
            // The sheet is activated first, since the macro queries below take no sheet argument.
            ActivateSheet(sheet);
            int pageCount1 = 1;
            // Before version 12 the macro result is parsed directly as the page count.
            if (sheet is Excel.Worksheet && GetVersion() < 12)
            {
                string sheetPageCount = ((object)this.m_oExcelDoc.Application.ExecuteExcel4Macro("GET.DOCUMENT(50)")).ToString();
                pageCount1 = int.Parse(sheetPageCount);
            }

            // From version 12 on, page breaks are shown while Pages.Count is read and the previous
            // display state restored; the larger of that count and the starting 1 is kept, so a
            // count of 0 leaves 1.
            if (sheet is Excel.Worksheet && GetVersion() >= 12)
            {
                Excel.Worksheet sheetObj = (Excel.Worksheet)sheet;
                bool saveState = sheetObj.DisplayPageBreaks;
                sheetObj.DisplayPageBreaks = true;
                int pageCount2 = ((Excel.Worksheet)sheet).PageSetup.Pages.Count;
                if (pageCount2 > pageCount1)
                {
                    pageCount1 = pageCount2;
                }
                sheetObj.DisplayPageBreaks = saveState;
            }

            // If the pageCount info can't be obtained by an older API method
            // the page breaks of the sheet give the page count.
            if (pageCount1 < 0)
            {
                if (sheet is Excel.Worksheet)
                {
                    // Pages form a grid: 2 horizontal and 1 vertical break give (2 + 1) * (1 + 1)
                    // = 6.
                    pageCount1 = (((Excel.Worksheet)sheet).HPageBreaks.Count + 1) * (((Excel.Worksheet)sheet).VPageBreaks.Count + 1);
                }
                else if (sheet is Excel.Chart)
                {
                    pageCount1 = 1;
                }
                else if (sheet is Excel.DialogSheet)
                {
                    pageCount1 = (((Excel.DialogSheet)sheet).HPageBreaks.Count + 1) * (((Excel.DialogSheet)sheet).VPageBreaks.Count + 1);
                }
            }
            if (((ExcelPageSetup)(object)this.m_oPageSetup).GetInt("PrintComments") == 1)		// if plotting notes on their own pages
            {
                // The second macro result is added to the total only when positive.
                int iComments = int.Parse(((object)this.m_oExcelDoc.Application.ExecuteExcel4Macro("GET.DOCUMENT(51)")).ToString());
                if (iComments > 0)
                {
                    pageCount1 += iComments;
                }
            }
            return pageCount1;
        }
        internal void AddWorksheetBookmark(string pName, int pPage)
        {
            // Pages given here are absolute over the whole plot; the bookmark pass converts them
            // to offsets from the final total.
            BookmarkNode node = new BookmarkNode(pName, pPage);
            m_oWorksheetBookmarks.Add(node);
        }

        internal void AddChartBookmark(string pName, int pPage)
        {
            BookmarkNode node = new BookmarkNode(pName, pPage);
            m_oChartBookmarks.Add(node);
        }

        internal void AddDialogSheetBookmark(string pName, int pPage)
        {
            BookmarkNode node = new BookmarkNode(pName, pPage);
            m_oDialogSheetBookmarks.Add(node);
        }

        internal void AddHyperlinkBookmark(string pName, string pAddress)
        {
            HyperlinkNode node = new HyperlinkNode(pName, pAddress);
            m_oHyperlinkBookmarks.Add(node);
        }

        private void TransferFileProperties(PubDoc pPubDoc)
        {
            // Title and author always go first; custom properties follow only when
            // TransferFileProperties is enabled, built-in ones always. Errors are logged and do
            // not stop the plot.
            try
            {
                SetDocProperties(pPubDoc);

                if (m_oPlugin.GlobalConversionSettings.GetBool("TransferFileProperties"))
                {
                    TransferFileProperties(m_oExcelDoc.CustomDocumentProperties, pPubDoc);
                }
                TransferFileProperties(m_oExcelDoc.BuiltinDocumentProperties, pPubDoc);
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "TransferFileProperties()", null, e);
            }
        }

        private void TransferFileProperties(object pDocPropertiesObj, PubDoc pPubDoc)
        {
            // Walks an Office properties collection by late binding: Count, then Item with a
            // one-based index, then each item's Value and Name. A property whose Value is not a
            // string fails the cast and is skipped, as are empty names and values.
            Type docPropertiesType = pDocPropertiesObj.GetType();
            int count = (int)docPropertiesType.InvokeMember("Count",
                System.Reflection.BindingFlags.GetProperty, null, pDocPropertiesObj, null);
            for (int i = 0; i < count; ++i)
            {
                try
                {
                    object prop = docPropertiesType.InvokeMember("Item",
                        System.Reflection.BindingFlags.GetProperty, null, pDocPropertiesObj, new object[] { i + 1 });
                    Type propType = prop.GetType();

                    string value = ((string)propType.InvokeMember("Value",
                        System.Reflection.BindingFlags.GetProperty, null, prop, null));
                    string name = ((string)propType.InvokeMember("Name",
                        System.Reflection.BindingFlags.GetProperty, null, prop, null));
                    if (name != null && name != "" && value != null && value != "")
                    {
                        pPubDoc.AddCustomInfo(name, value);
                    }

                }
                catch (Exception)
                {
                }
            }
        }

        private void SetDocProperties(PubDoc pPubDoc)
        {
            // Title is used as the subject, falling back to the file name from FullName when
            // empty; creation and modification times are both the current time, and a Creator
            // entry holds the application name and version.
            try
            {
                object prop = m_oExcelDoc.BuiltinDocumentProperties.GetType().InvokeMember("Item",
                    System.Reflection.BindingFlags.GetProperty, null,
                    m_oExcelDoc.BuiltinDocumentProperties, new object[] { "Author" });
                string sAuthor = ((string)prop.GetType().InvokeMember("Value",
                    System.Reflection.BindingFlags.GetProperty, null, prop, null));

                prop = m_oExcelDoc.BuiltinDocumentProperties.GetType().InvokeMember("Item",
                    System.Reflection.BindingFlags.GetProperty, null,
                    m_oExcelDoc.BuiltinDocumentProperties, new object[] { "Title" });
                string sSubject = ((string)prop.GetType().InvokeMember("Value",
                    System.Reflection.BindingFlags.GetProperty, null, prop, null));

                if ((sSubject == null) || (sSubject.Length == 0))
                    sSubject = Path.GetFileName(this.FullName);
                pPubDoc.SetDocInfo(sSubject, sAuthor, DateTime.Now, DateTime.Now);
                pPubDoc.AddCustomInfo("Creator", PushbuttonPub.APP_NAME + " " + PushbuttonPub.Version);
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err(null, "Error Setting Properties!", e);
            }
        }

        public override bool Refresh()
        {
            // Only a custom page setup is re-initialized, for the active sheet of ExcelDoc; false
            // is returned in every case.
            if (m_SelectedPageSetupType == pbPageSetupTypeEnu.pbCustomPageSetup)
            {
                ((ExcelPageSetup)m_oPageSetup)
                    .Initialize(this, GetSheetNameInternal(ExcelDoc.ActiveSheet));
            }
            return false;
        }

        public override bool ReleaseDoc()
        {
            return false;
        }

        public void ResetPageCount()
        {
            m_iPagesPlotted = 0;
            m_iPagesPlottedThisSheet = 0;
        }

        public override int SheetCount
        {
            get
            {
                return m_oExcelDoc.Sheets.Count;
            }
        }

        public override string ToString()
        {
            return base.ToString();
        }

        public override bool TranslateCoordinates(double pXpos, double pYpos, out double pX, out double pY)
        {
            // Scales both inputs by 72 and flips Y against the page height: pYpos 1 on a page 792
            // high gives 792 - 72 = 720. The working page setup, when set, supplies the page size.
            pX = pXpos * 72.0;
            pY = pYpos * 72.0;

            double dWidth = 0;
            double dHeight = 0;
            Excel.XlPageOrientation orientation = Excel.XlPageOrientation.xlPortrait;

            ExcelPageSetup pageSetup;

            if (m_oWorkingPageSetup != null)
                pageSetup = m_oWorkingPageSetup;
            else
                pageSetup = (ExcelPageSetup)m_oPageSetup;

            pageSetup.GetPageSize(this, out dWidth, out dHeight, out orientation);
            pY = dHeight - pY;
            return true;
        }

        public override PbWindowStateEnu WindowState
        {
            get
            {
                return PbWindowStateEnu.pbNorm;
            }
            set
            {
            }
        }

        public Excel.Workbook ExcelDoc
        {
            get
            {
                // Sheet lookups and hyperlink resolution go through this property, so while the
                // temporary workbook exists they see the colored copy.
                if (m_oTempWorkbook != null)
                    return m_oTempWorkbook;
                return m_oExcelDoc;
            }
        }
        #endregion
        //======================================================================

        #region Currently Unimplemented Members

        public override System.Collections.Generic.List<string> FilterSheets(string pSheetFilter)
        {
            List<string> sheetNames = new List<string>();

            // *Current* gives the active sheet; an empty, null or all-sheets filter gives every
            // sheet in Excel's order; any other value is returned as a single sheet name without
            // checking that it exists.
            switch (pSheetFilter)
            {
                case "*Current*":
                    {
                        sheetNames.Add(CurrentSheetName);
                        break;
                    }
                case "":
                case "All Sheets by Name":
                case "All Sheets":
                case null:
                    {
                        for (int i = 0; i < SheetCount; i++)
                        {
                            sheetNames.Add(GetSheetName(i));
                        }
                        break;
                    }
                default:
                    {
                        sheetNames.Add(pSheetFilter);
                        break;
                    }
            }
            return sheetNames;
        }

        public override bool GetPoint(out double pXpos, out double pYpos, string sLayout)
        {
            pXpos = 0;
            pYpos = 0;
            return false;
        }

        public override bool GetRectangle(out double pX1, out double pY1, out double pX2, out double pY2, string sLayout)
        {
            pX1 = 0; pY1 = 0; pX2 = 0; pY2 = 0;
            return false;
        }

        #endregion

        #region Private Methods

        private AddToPubDocResultEnu PrintToPubDoc(PrintFunction print, object pFrom
            , object pTo, int nPreCalcPageCount, PubDoc pubDoc, JobOpts pJobOptions)
        {
            // Prints through the delegate to a .ps file named after the PubDoc temp file, then
            // adds it to the PubDoc. The page count is To - From + 1 when both bounds are given,
            // so From 2 and To 5 give 4, otherwise the precomputed count.
            string tempWorkPath = pubDoc.GetTempPsFileName() + ".ps";

            PushbuttonPub.log.Log(null, "Temp File Name : " + tempWorkPath);

            Application.DoEvents();
            print(pFrom, pTo, 1, false, PushbuttonPub.GetPrinterName(), true, false, tempWorkPath);

            int iPages = 0;
            int pPageCount = 1;

            if (pFrom != System.Reflection.Missing.Value && pTo != System.Reflection.Missing.Value)
                pPageCount = (int)pTo - (int)pFrom + 1;
            else
                pPageCount = nPreCalcPageCount;

            iPages = pubDoc.AddPage(tempWorkPath, pPageCount, pJobOptions, 0);

            // A non-zero result from AddPage is treated as failure and resets the per-sheet
            // counter; success adds the pages to it.
            if (iPages != 0)
            {
                m_iPagesPlottedThisSheet = 0;
                return AddToPubDocResultEnu.pbAddPstoPubDocFailed;
            }

            m_iPagesPlottedThisSheet += pPageCount;
            return AddToPubDocResultEnu.pbAddToPubDocSuccessful;
        }
        #endregion

        /// <summary>
        /// PrintToPubDoc calls it with one copy, no preview, the configured printer, print-to-file
        /// on, no collate and the .ps path.
        /// </summary>
        private delegate void PrintFunction(object From, object To, object Copies, object Preview,
                                            object ActivePrinter, object PrintToFile, object Collate, object PrToFileName);

        internal bool Is2k()
        {
			// Reads Version by late binding and requires an exact match with 9.0.
			Object application = this.m_oExcelPlugin.NativeApp;
			string versionString = (string)application.GetType().InvokeMember("Version",
				System.Reflection.BindingFlags.GetProperty, null, application, null);

			return versionString == OFFICE2K;
		}

		internal int GetVersion()
		{
			// Keeps the major number, so 12.0 gives 12; a string that does not parse gives 0,
			// which counts as below 12 in GetSheetPageCount.
			Object application = this.m_oExcelPlugin.NativeApp;
			string versionString = (string)application.GetType().InvokeMember("Version",
				System.Reflection.BindingFlags.GetProperty, null, application, null);

			int toReturn = 0;
			try
			{
				int index = versionString.IndexOf('.');
				if (index > 0)
					versionString = versionString.Substring(0, index);

				toReturn = int.Parse(versionString);
			}
			catch { }
			return toReturn;
		}
		internal void ReleaseObject(object o)
		{
			this.m_oExcelPlugin.ReleaseObject(o);
			o = null;
		}

		#region Added From ExcelPlusPrint
		private bool TranslateCoordinates(double xtls, double xtlsLim, double ytls, int col, int row,
			double xtlo,double ytlo, double pScale, bool pbAccurateScale, object sheet,
			out int iVPBLeft, out int iHPBTop, out double xblp, out double yblp, bool bTopLeft)
		{
			// Maps a sheet position to a page index pair and page coordinates: it finds the breaks
			// before the point, takes the offset from them, corrects for DPI, applies
			// scale-specific adjustments proportional to the offset of the produced object,
			// multiplies by the print scale, centers when the page setup asks, adds the margins
			// and flips Y. With bTopLeft a point exactly on a break starts the next page;
			// otherwise it ends the previous one.
			try
			{
				// GetPageSize's first output goes into sheetHeight and its second into sheetWidth;
				// sheetWidth is what the final Y flip subtracts from.
				double sheetWidth, sheetHeight;
				Excel.XlPageOrientation dummy;
				((ExcelPageSetup)m_oPageSetup).GetPageSize(this, out sheetHeight, out sheetWidth, out dummy);

				Excel.HPageBreaks hpb;
				Excel.VPageBreaks vpb;
				GetPageBreaks(sheet, out hpb, out vpb);

				iVPBLeft = iHPBTop = 0;

				try
				{
					// Breaks at Left 500 and 1000 with xtls 700 give iVPBLeft 1 and an offset of
					// 200; an end point exactly at 1000 stops at break 2 on the equality test, so
					// it stays on index 1 with offset 500.
					for (int i = 1; i <= vpb.Count; i++)
					{
						Excel.VPageBreak opb = vpb.get_Item(i);
						if ((double)opb.Location.Left > xtls)		// if we found our page break
							break;								// we've got our page left index
						// A text-limited right edge that coincides with a break replaces xtls, so
						// the edge is measured against that break.
						if (xtlsLim != 0 && (double)(opb.Location.Left) == xtlsLim)
							xtls = xtlsLim;
						if (!bTopLeft && (double)(opb.Location.Left) == xtls)
							break;
						iVPBLeft = i;
					}
				}
				catch (Exception e)
				{
					PushbuttonPub.log.Err("PbExcel.ExcelNativeDoc.TranslateCoordinates()", "Page break indexing error.", e);
				}

				try
				{
					for (int j = 1; j <= hpb.Count; j++)
					{
						Excel.HPageBreak opb = hpb.get_Item(j);
						if ((double)opb.Location.Top > ytls || (!bTopLeft && (double)opb.Location.Top == ytls))
							break;
						iHPBTop = j;
					}
				}
				catch (Exception e)
				{
					PushbuttonPub.log.Err("PbExcel.ExcelNativeDoc.TranslateCoordinates()", "Page break indexing error.", e);
				}

				int iFirstVPB = 1;		// Set the default leftmost column position to the start of the sheet
				int iFirstHPB = 1;		// Set the default topmost row position to the start of the sheet
				if (iVPBLeft != 0)
					iFirstVPB = vpb.get_Item(iVPBLeft).Location.Column;		// Get the actual left column position
				if (iHPBTop != 0)
					iFirstHPB = hpb.get_Item(iHPBTop).Location.Row;			// Get the actual top row position

				Excel.VPageBreak vpbLeft = null;
				Excel.HPageBreak hpbTop = null;
				if (iVPBLeft != 0)
					vpbLeft = vpb.get_Item(iVPBLeft);
				if (iHPBTop != 0)
					hpbTop = hpb.get_Item(iHPBTop);

				double xos = xtls;							// Initialize the left offset variable
				if (vpbLeft != null)
				{
					xos = xtls - (double)vpbLeft.Location.Left;	// Calculate the left offset from the previous page break
					xtlo -= (double)vpbLeft.Location.Left;		// Calculate the left offset to the produced object
					// An object starting on an earlier page gives a negative offset, which is
					// clamped to 0.
					if (xtlo < 0)
						xtlo = 0;
				}

				double yos = ytls;							// Initialize the top offset variable
				if (hpbTop != null)
				{
					yos = ytls - (double)hpbTop.Location.Top;	// Calculate the top offset from the previous page break
					ytlo -= (double)hpbTop.Location.Top;		// Calculate the top offset to the produced object
					if (ytlo < 0)
						ytlo = 0;
				}

				xos *= m_dXdpiCorrection;	// Correct the left and top position calculations for different
				yos *= m_dYdpiCorrection;	//  DPI resolution
				xtlo *= m_dXdpiCorrection;	// Correct the left and top position offsets to the produced object.
				ytlo *= m_dYdpiCorrection;

				// Truncation to whole percent picks the case: a scale of 0.495 gives 49, which
				// shares the 50 adjustments in the accurate table; scales without a case get only
				// the base adjustment.
				int intScale = (int)(pScale * 100);		// Convert the scale from excel object model to an integer for switching
				if (pbAccurateScale)
				{
					xos += 0.083 * xtlo;					// These are exact calculations for limits on certain
					yos -= 0.0028 * ytlo;					//  print scales
					switch (intScale)
					{
						case 10:
							xos -= 0.200 * xtlo;
							yos += 0.0125 * ytlo;
							break;
						case 19:
						case 20:
							xos -= 0.045 * xtlo;
							yos += 0.0027 * ytlo;
							break;
						case 25:
							yos -= 0.0005 * ytlo;
							break;
						case 28:
						case 29:
						case 30:
							xos += 0.017 * xtlo;
							yos += 0.0036 * ytlo;
							break;
						case 39:
						case 40:
							xos -= 0.042 * xtlo;
							yos += 0.0010 * ytlo;
							break;
						case 49:
						case 50:
							xos -= 0.010 * xtlo;
							yos += 0.0008 * ytlo;
							break;
						case 60:
							xos -= 0.0004 * xtlo;
							yos += 0.0120 * ytlo;
							break;
						case 68:
						case 69:
						case 70:
							xos -= 0.017 * xtlo;
							yos += 0.0010 * ytlo;
							break;
						case 73:
						case 74:
						case 75:
							xos -= 0.010 * xtlo;
							yos -= 0.0027 * ytlo;
							break;
						case 78:
						case 79:
						case 80:
							yos -= 0.0012 * ytlo;
							break;
						case 86:
						case 87:
						case 88:
						case 89:
						case 90:
							xos += 0.025 * xtlo;
							break;
					}
				}
				else // approximated error in results, no attempt to scale other than proportional
				{
					xos += 0.055 * xtlo;					// These are approximated calculations from calibration
					yos -= 0.030 * ytlo;					//  data that proved inaccurate overall
					switch (intScale)
					{
						case 25:
							xos += 0.044 * xtlo;
							yos += 0.050 * ytlo;
							break;
						case 50:
							yos += 0.0110 * ytlo;
							break;
						case 110:
							xos += 0.008 * xtlo;
							yos += 0.015 * ytlo;
							break;
						case 120:
							xos += 0.015 * xtlo;
							yos += 0.011 * ytlo;
							break;
						case 125:
							xos += 0.0125 * xtlo;
							break;
						case 140:
							xos += 0.014 * xtlo;
							yos += 0.0125 * ytlo;
							break;
						case 150:
							xos += 0.019 * xtlo;
							yos += 0.003 * ytlo;
							break;
						case 200:
							xos += 0.015 * xtlo;
							yos += 0.011 * ytlo;
							break;
						case 300:
							xos += 0.003 * xtlo;
							yos += 0.005 * ytlo;
							break;
						case 400:
							xos += 0.010 * xtlo;
							yos += 0.010 * ytlo;
							break;
					}
				}
				xos *= pScale;						// Correct for intentional scaling of the print area that will take
				yos *= pScale;						//  place in the DLL
				Excel.PageSetup pageSetup = ExcelPageSetup.GetPageSetupFromSheet(sheet);
				// Centering uses the page index pair found above to locate the page's breaks.
				if (pageSetup.CenterHorizontally || pageSetup.CenterVertically)
					this.CenterCoordinates(sheet, iVPBLeft, iHPBTop, xos, yos, pScale, out xos, out yos);
				yos += m_dMarginTop;				// Account for any margin while printing
				xos += m_dMarginLeft;
				yblp = sheetWidth - yos;			// Flip the Y cordinate
				xblp = xos;
				return true;
			}
			catch (Exception e)
			{
				// On failure every output is zeroed and false returned, so AddHyperlinks skips the
				// link.
				xblp = yblp = iHPBTop = iVPBLeft = 0;
				PushbuttonPub.log.Err(CLASS_NAME + "TranslateCoordinates()", null, e);
				return false;
			}
		}

		private void AddHyperlinks(object sheet, Excel.Hyperlinks links, PubDoc pubDoc)
		{
			// Runs only when post-processing is off, as the alternative to DoColorHyperlinks. For
			// each link in the print area it computes the link rectangle, translates both corners
			// to pages and adds one PubDoc link for each page the rectangle spans.
			if (m_bPostProcesHyperlinks)
				return;

			try
			{
				double sheetWidth, sheetHeight;
				Excel.XlPageOrientation dummy;
				((ExcelPageSetup)m_oPageSetup).GetPageSize(this, out sheetHeight, out sheetWidth, out dummy);

				Excel.HPageBreaks hpb;
				Excel.VPageBreaks vpb;
				GetPageBreaks(sheet, out hpb, out vpb);

				Excel.PageSetup pageSetup = ExcelPageSetup.GetPageSetupFromSheet(sheet);
				// Stored in fields because TranslateCoordinates and CenterCoordinates read the
				// margins.
				m_dMarginLeft = pageSetup.LeftMargin;
				m_dMarginRight = pageSetup.RightMargin;
				m_dMarginBottom = pageSetup.BottomMargin;
				m_dMarginTop = pageSetup.TopMargin;

				Excel.Range areaRange = null;
				try
				{
					// The print area, with $ signs removed, is resolved through the application; a
					// parse failure leaves areaRange null, so no link is filtered out.
					if (pageSetup.PrintArea != null && pageSetup.PrintArea != "")
						areaRange = m_oExcelDoc.Application.get_Range(
							pageSetup.PrintArea.Replace("$", ""), Type.Missing);
				}
				catch (Exception e)
				{
					PushbuttonPub.log.Err("ExcelNativeDoc", "Could not parse Print Area", e);
				}

				double scale = 1.0;

				bool accurateScale = GetAccuratePrintScale(sheet, areaRange, out scale);

				for (int iLoopIndex = 1; iLoopIndex <= links.Count; iLoopIndex++)
				{
					Excel.Hyperlink pLink = links[iLoopIndex];

					if (areaRange != null)
					{
						int firstRow = areaRange.Row;
						int lastRow = firstRow + (areaRange.Rows.Count - 1);
						int firstCol = areaRange.Column;
						int lastCol = firstCol + (areaRange.Columns.Count - 1);

						// Only the link's top-left cell is tested, so a link starting inside the
						// print area is kept even if it extends past it.
						if (pLink.Range.Row < firstRow || pLink.Range.Row > lastRow ||
							pLink.Range.Column < firstCol || pLink.Range.Column > lastCol)
							continue;
					}

					double xtl, ytl, xbr, ybr, xbrTextLimited;
					int col1, row1, col2, row2;
					double xtlp, ytlp;
					int iXtl, iYtl, iXbr, iYbr;
					xbrTextLimited = ytlp = xtlp = ybr = xbr = ytl = xtl = 0;
					// Cell indexes default to 1 and coordinates to 0 before the link type fills
					// them.
					row1 = col1 = row2 = col2 = iYbr = iXbr = iYtl = iXtl = 1;
					if (pLink.Type == (int)Excel.XlHyperlinkType.xlHyperlinkTypeRange)
					{
						double xos = 0, yos = 0;
						if (areaRange != null)
						{
							xos = (double)areaRange.Left;		// account for the print range if anys
							yos = (double)areaRange.Top;		//  being used
						}
						// Range links are measured from the print area's top-left and then
						// narrowed to the text they display.
						xtlp = xtl = (double)pLink.Range.Left - xos;
						ytlp = ytl = (double)pLink.Range.Top - yos;
						xbr = xtl + (double)pLink.Range.Width;
						ybr = ytl + (double)pLink.Range.Height;
						col1 = pLink.Range.Column;
						row1 = pLink.Range.Row;
						col2 = col1 + pLink.Range.Columns.Count - 1;
						row2 = row1 + pLink.Range.Rows.Count - 1;
						FitCoordsToText(xtl, ytl, xbr, ybr, pLink, out xtl, out ytl, out xbr, out xbrTextLimited, out ybr);
					}
					else if ((int)Excel.XlHyperlinkType.xlHyperlinkTypeShape == pLink.Type)
					{
						Excel.PageSetup pSetup = ExcelPageSetup.GetPageSetupFromSheet(sheet);
						if (pSetup.Draft)		// When in Draft Mode no drawn objects are printed
							continue;
						// Shape links use the Left and Top of the cells under the shape's corners,
						// so the rectangle ends where the bottom-right cell begins.
						xtlp = xtl = (double)pLink.Shape.TopLeftCell.Left;
						ytlp = ytl = (double)pLink.Shape.TopLeftCell.Top;
						xbr = (double)pLink.Shape.BottomRightCell.Left;
						ybr = (double)pLink.Shape.BottomRightCell.Top;
						col1 = pLink.Shape.TopLeftCell.Column;
						row1 = pLink.Shape.TopLeftCell.Row;
						col2 = pLink.Shape.BottomRightCell.Column;
						row2 = pLink.Shape.BottomRightCell.Row;
					}
					else
						continue;
					// The top-left corner is translated as a start point and the bottom-right as
					// an end point with the text-limited edge, giving page indexes iXtl to iXbr
					// across and iYtl to iYbr down.
					if (TranslateCoordinates(xtl, 0, ytl, col1, row1, xtlp, ytlp, scale, accurateScale, sheet, out iXtl, out iYtl, out xtl, out ytl, true) &&
						TranslateCoordinates(xbr, xbrTextLimited, ybr, col2, row2, xtlp, ytlp, scale, accurateScale, sheet, out iXbr, out iYbr, out xbr, out ybr, false))
					{
						// A rectangle crossing pages is split: the first page keeps the computed
						// start, the last the computed end, and inner edges use the margin or the
						// distance between adjacent breaks times the scale.
						for (int i = iXtl; i <= iXbr; i++)
						{
							for (int j = iYtl; j <= iYbr; j++)
							{
								// Page numbers are absolute: with 5 pages already plotted and
								// GetPageNumber returning 2, the link lands on page 7.
								int iPage = m_iPagesPlotted + GetPageNumber(i, j, sheet);
								double x1, y1, x2, y2;
								if (i == iXtl)
									x1 = xtl;
								else
									x1 = m_dMarginLeft;
								if (j == iYtl)
									y1 = ytl;
								else
									y1 = sheetWidth - m_dMarginTop;
								if (i == iXbr)
									x2 = xbr;
								else
								{
									x2 = (double)vpb.get_Item(i + 1).Location.Left;
									if (i != 0)
										x2 -= (double)vpb.get_Item(i).Location.Left;
									x2 = x2 * scale + m_dMarginLeft;
								}
								if (j == iYbr)
									y2 = ybr;
								else
								{
									y2 = (double)hpb.get_Item(j + 1).Location.Left;
									if (j != 0)
										y2 -= (double)hpb.get_Item(j).Location.Left;
									y2 = y2 * scale + m_dMarginTop;
								}
								if (pLink.Address == null)
								{
									try
									{
										if (pLink.SubAddress != null &&
											pLink.SubAddress.Contains("!") &&
											(sheet is Excel.Worksheet))
										{
											string sLocation;
											sLocation = pLink.SubAddress;

											// WhatToPlot above 1 skips internal links; exactly 1
											// also allows links to other worksheets, and any other
											// value only same-sheet ones.
											int what = m_oPlugin.GlobalConversionSettings.GetInt("WhatToPlot");
											if (what > 1)
												continue;

											string[] sepTarget = { "!" };
											string[] targetParts = sLocation.Split(sepTarget, StringSplitOptions.RemoveEmptyEntries);

											string sheetName = targetParts[0];
											string target = targetParts[1];
											Excel.Worksheet oReferencedWorksheet = null;
											int currentPage = 0;
											// A same-sheet target counts from the pages plotted so
											// far; another sheet's start page is the sum of the
											// page counts of the worksheets before it in ExcelDoc.
											if (sheetName == m_sCurrentSheetName)
											{
												oReferencedWorksheet = (Excel.Worksheet)sheet;
												currentPage = m_iPagesPlotted;
											}
											else
											{
												if (what == 1)		// Only when adding ALL hyperlinks
												{
													oReferencedWorksheet = (Excel.Worksheet)(this.m_oExcelDoc.Sheets.get_Item(sheetName));
													foreach (object currentSheetObject in this.ExcelDoc.Sheets)
													{
														if (currentSheetObject is Excel.Worksheet)
														{
															if (currentSheetObject == oReferencedWorksheet)
																break;
															currentPage += GetSheetPageCount(currentSheetObject);
														}
													}
												}
												else
													continue;	// Only add links to current worksheet
											}

											Excel.Range oTargetRange = oReferencedWorksheet.get_Range(target, Type.Missing);
											double xPos = (double)oTargetRange.Left;
											double yPos = (double)oTargetRange.Top;


											// The target sheet is activated for the translation,
											// and the plotted sheet is activated again afterwards.
											if (sheetName != m_sCurrentSheetName)
												oReferencedWorksheet.Activate();

											// Translate to PDF compatible dimensions
											int col11;
											int row11;
											if (this.TranslateCoordinates(xPos, 0, yPos, 0, 0, xPos, yPos, scale, accurateScale, oReferencedWorksheet, out col11, out row11, out xPos, out yPos, true))
											{
												// Add hyperlink.
												int iPageDest = currentPage + this.GetPageNumber(col11, row11, oReferencedWorksheet);

												pubDoc.AddHyperlink(iPage, x1, y1, x2, y2, iPageDest);
											}

											if (sheetName != m_sCurrentSheetName)
												((Excel.Worksheet)sheet).Activate();
										}
									}
									catch (Exception e)
									{
										PushbuttonPub.log.Err("PbExcel.ExcelNativeDoc.AddHyperlinks()", "Problem creating hyperlink to cell.", e);
									}
								}
								else
								{
									// External links carry their address straight onto the page
									// rectangle.
									pubDoc.AddHyperLink(iPage, x1, y1, x2, y2, pLink.Address);
								}
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				PushbuttonPub.log.Err(CLASS_NAME + "AddHyperlinks()", null, e);
			}
		}

		private System.Drawing.Size GetLinkTextSize(Excel.Hyperlink pLink)
		{
			// Builds a GDI font from the cell font and measures the displayed text in pixels. The
			// text comes from Text, then FormulaLocal as a string, then the first element of a
			// FormulaLocal array, then the link name when it differs from the address; otherwise
			// it throws, which FitCoordsToText catches.
			System.Drawing.FontStyle fStyle = GetLinkFontStyle((string)pLink.Range.Font.FontStyle);
			float fSize = (float)(double)pLink.Range.Font.Size;
			System.Drawing.Font font = new System.Drawing.Font((string)pLink.Range.Font.Name, fSize, fStyle);
			string text = string.Empty;
			try
			{
				text = (string)pLink.Range.Text;
			}
			catch
			{
				try
				{
					text = (string)pLink.Range.FormulaLocal;
				}
				catch
				{
					try
					{
						object[,] dates = (object[,])pLink.Range.FormulaLocal;
						text = (string)dates[1, 1];
					}
					catch
					{
						if (pLink.Name != pLink.Address)
							text = pLink.Name;
						else
							throw new Exception("Could not identify hyperlink displayed text");
					}
				}
			}
			return System.Windows.Forms.TextRenderer.MeasureText(text, font);
		}

		private void FitCoordsToText(double pxtl, double pytl, double pxbr, double pybr, Excel.Hyperlink pLink,
			out double xtlText, out double ytlText, out double xbrText, out double xbrTextLimited, out double ybrText)
		{
			try
			{
				// Narrows the cell rectangle to where the text is drawn, using alignment and
				// indent; on any error the cell rectangle is returned unchanged with
				// xbrTextLimited 0.
				System.Drawing.Size textSize = GetLinkTextSize(pLink);

				xbrTextLimited = 0;		// when non-zero, this is the value of the right limit based on the page break
				double correctFactor = 0.70;
				double correctFactorHeight = 1.0;
				double areaWidth = 8.3;	// an arbitrary width to make the indentation look good.
				// Column width converted by the DPI-dependent factor, less the range width: 8.43 ×
				// 5.61 = 47.29 against a width of 48 gives about -0.71.
				double padding = (double)pLink.Range.ColumnWidth *
					m_dWidthErrorFactor - (double)pLink.Range.Width;
				// Measured pixels are scaled by 0.70 and divided by the base scale, so 100 pixels
				// at 96 dpi give 70.
				double width = textSize.Width * correctFactor / m_fBaseScale;
				double height = textSize.Height * correctFactorHeight / m_fBaseScale;
				if (width < (double)pLink.Range.Width + padding)
				{
					int horizAlign = (int)pLink.Range.HorizontalAlignment;
					int indent = (int)pLink.Range.IndentLevel;

					// General alignment follows the content: TRUE or FALSE is centered, text that
					// parses as a number is right-aligned, anything else stays left.
					if (horizAlign == (int)Excel.XlHAlign.xlHAlignGeneral)
					{
						string text = (string)pLink.Range.Text;
						if ((text == "FALSE") || (text == "TRUE"))
							horizAlign = (int)Excel.XlHAlign.xlHAlignCenter;
						else
						{
							try
							{
								double test = Double.Parse(text);
								horizAlign = (int)Excel.XlHAlign.xlHAlignRight;
							}
							catch { }
						}
					}
					// Centered text of width 30 in a cell from 0 to 64 with zero padding runs from
					// 17 to 47.
					if ((horizAlign == (int)Excel.XlHAlign.xlHAlignCenter) ||
						(horizAlign == (int)Excel.XlHAlign.xlHAlignCenterAcrossSelection) ||
						(horizAlign == (int)Excel.XlHAlign.xlHAlignDistributed))
						xtlText = pxtl + ((double)padding + pxbr - pxtl - width) / 2;
					else if (horizAlign == (int)Excel.XlHAlign.xlHAlignRight)
					{
						// Right-aligned text is pulled left by the indent times 8.3 and never
						// starts before the cell.
						xtlText = pxtl + ((double)padding + pxbr - pxtl - width - indent * areaWidth);
						if (xtlText < pxtl)
							xtlText = pxtl;
					}
					else
						xtlText = pxtl + indent * areaWidth;
					xbrText = xtlText + width;
					// Text running past the cell's right edge reports that edge in xbrTextLimited,
					// which TranslateCoordinates uses as a snap value against page breaks.
					if (xbrText > pxbr)
						xbrTextLimited = pxbr;
				}
				else
				{		// text wider than link can contain, no need to crop
					xtlText = pxtl;
					xbrText = pxbr;
				}
				// Centered or distributed text sits in the middle, top or justified text at the
				// top, anything else at the bottom, with the bottom clamped to the cell.
				if (height < (double)pLink.Range.Height)
				{
					int vertAlign = (int)pLink.Range.VerticalAlignment;
					if ((vertAlign == (int)Excel.XlVAlign.xlVAlignCenter) ||
						(vertAlign == (int)Excel.XlVAlign.xlVAlignDistributed))
						ytlText = pytl + ((double)pLink.Range.Height - height) / 2;
					else if ((vertAlign == (int)Excel.XlVAlign.xlVAlignTop) ||
							 (vertAlign == (int)Excel.XlVAlign.xlVAlignJustify))
						ytlText = pytl;
					else
						ytlText = pytl + ((double)pLink.Range.Height - height);

					ybrText = ytlText + height;
					if (ybrText > pybr)
						ybrText = pybr;
				}
				else
				{		// text higher than link can contain, no need to crop
					ytlText = pytl;
					ybrText = pybr;
				}
			}
			catch (Exception e)
			{
				PushbuttonPub.log.Err(CLASS_NAME + "FitCoordsToText()", null, e);
				xtlText = pxtl;
				xbrText = pxbr;
				ytlText = pytl;
				ybrText = pybr;
				xbrTextLimited = 0;
			}
		}

		private System.Drawing.FontStyle GetLinkFontStyle(string pFSString)
		{
			// Only single-word style names map; a combined style such as Bold Italic falls through
			// to Regular.
			switch (pFSString.ToLower())
			{
				case "bold":
					return System.Drawing.FontStyle.Bold;
				case "italic":
					return System.Drawing.FontStyle.Italic;
				case "strikeout":
					return System.Drawing.FontStyle.Strikeout;
				case "underline":
					return System.Drawing.FontStyle.Underline;
			}
			return System.Drawing.FontStyle.Regular;
		}
		private bool CenterCoordinates(object sheet, int iVPBLeft, int iHPBTop,
			double xtlp, double ytlp, double pScale, out double xtlpCentered, out double ytlpCentered)
		{
			// Adds the centering shift for a page whose content is narrower or shorter than the
			// printable area. Page extents come from the breaks around the page index, and the
			// last page runs to the scaled whole-sheet size.
			try
			{
				Excel.HPageBreaks hpb;
				Excel.VPageBreaks vpb;
				GetPageBreaks(sheet, out hpb, out vpb);

				double sheetWidth, sheetHeight;
				Excel.XlPageOrientation dummy;
				((ExcelPageSetup)m_oPageSetup).GetPageSize(this, out sheetHeight, out sheetWidth, out dummy);

				// Printable size is the page size less the margins, and vertically less a further
				// constant; the page-size outputs land in the same variables as in
				// TranslateCoordinates.
				double printableWidth = sheetHeight - m_dMarginLeft - m_dMarginRight, printableHeight = sheetWidth - m_dMarginBottom - m_dMarginTop - 0.56;

				Excel.PageSetup pageSetup = ExcelPageSetup.GetPageSetupFromSheet(sheet);

				double wholeSheetWidth, wholeSheetHeight;
				GetSheetDims(sheet, out wholeSheetWidth, out wholeSheetHeight);

				double pageLeftBreak;
				if (iVPBLeft == 0)
					pageLeftBreak = 0;
				else
					pageLeftBreak = (double)vpb.get_Item(iVPBLeft).Location.Left;

				double pageRightBreak;
				if (iVPBLeft == vpb.Count)
					pageRightBreak = wholeSheetWidth * pScale;
				else
					pageRightBreak = (double)vpb.get_Item(iVPBLeft + 1).Location.Left;

				double pageTopBreak;
				if (iHPBTop == 0)
					pageTopBreak = 0;
				else
					pageTopBreak = (double)hpb.get_Item(iHPBTop).Location.Top;


				double pageBottomBreak;
				if (iHPBTop == hpb.Count)
					pageBottomBreak = wholeSheetHeight * pScale;
				else
					pageBottomBreak = (double)hpb.get_Item(iHPBTop + 1).Location.Top;

				double horizCenterAdjustment = 0, vertCenterAdjustment = 0;

				// Content wider than the printable area is capped, so the shift never goes
				// negative; 300 wide on a printable width of 540 shifts by 120.
				double pageWidth = pageRightBreak - pageLeftBreak;
				if (pageWidth > printableWidth)
					pageWidth = printableWidth;


				double pageHeight = pageBottomBreak - pageTopBreak;
				if (pageHeight > printableHeight)
					pageHeight = printableHeight;

				if (pageSetup.CenterHorizontally)
					horizCenterAdjustment = (printableWidth - pageWidth) / 2;

				if (pageSetup.CenterVertically)
					vertCenterAdjustment = (printableHeight - pageHeight) / 2;

				xtlpCentered = xtlp + horizCenterAdjustment;
				ytlpCentered = ytlp + vertCenterAdjustment;
				return true;
			}
			catch (Exception e)
			{
				xtlpCentered = ytlpCentered = 0;
				PushbuttonPub.log.Err(CLASS_NAME + "CenterCoordinates()", null, e);
				return false;
			}
		}
		private bool GetAccuratePrintScale(object sheet, Excel.Range pAreaRange, out double scale)
		{
			// Chooses the print scale from the first page's extent and reports whether the
			// accurate correction table applies.
			scale = 1.0;

			try
			{
				ExcelPageSetup xlPageSetup = (ExcelPageSetup)m_oPageSetup;
				bool zoom = xlPageSetup.GetBool("UseZoom");
				// A zoom of 100% or more is returned as the scale with false; a smaller zoom
				// becomes the starting scale.
				if (zoom)
				{
					scale = xlPageSetup.GetInt("Zoom") / 100.0;
					if (scale >= 1.0)
						return false;
				}

				Excel.HPageBreaks hpb;
				Excel.VPageBreaks vpb;
				GetPageBreaks(sheet, out hpb, out vpb);

				double sheetWidth, sheetHeight;
				Excel.XlPageOrientation dummy;
				((ExcelPageSetup)m_oPageSetup).GetPageSize(this, out sheetHeight, out sheetWidth, out dummy);

				double printableWidth = sheetHeight - m_dMarginLeft - m_dMarginRight;
				double printableHeight = sheetWidth - m_dMarginBottom - m_dMarginTop - 0.56;

				double wholeSheetWidth, wholeSheetHeight;
				GetSheetDims(sheet, out wholeSheetWidth, out wholeSheetHeight);
				// A print area replaces the used-range size for the no-break case.
				if (pAreaRange != null)
				{
					wholeSheetWidth = (double)pAreaRange.Width;
					wholeSheetHeight = (double)pAreaRange.Height;
				}

				double pageLeftBreak = 0;
				double pageRightBreak;
				if (vpb.Count == 0)
					pageRightBreak = wholeSheetWidth;
				else
					pageRightBreak = (double)vpb.get_Item(1).Location.Left;

				double pageTopBreak = 0;
				double pageBottomBreak;
				if (hpb.Count == 0)
					pageBottomBreak = wholeSheetHeight;
				else
					pageBottomBreak = (double)hpb.get_Item(1).Location.Top;

				double xchange = 1.0, ychange = 1.0;

				double pageWidth = pageRightBreak - pageLeftBreak;
				// Only overflow below 20 times the printable size counts: a first page 720 wide on
				// a printable width of 540 gives 0.75.
				if (pageWidth > printableWidth &&
					pageWidth < printableWidth * 20.0)
				{
					xchange = printableWidth / pageWidth;
					pageWidth = printableWidth;
				}

				double pageHeight = pageBottomBreak - pageTopBreak;
				if (pageHeight > printableHeight &&
					pageHeight < printableHeight * 20.0)
				{
					ychange = printableHeight / pageHeight;
					pageHeight = printableHeight;
				}

				double newScale = Math.Min(xchange, ychange);

				// The fitted scale is kept only when below the starting scale plus 0.01: without
				// zoom, 0.75 returns true with 0.75 and a fitting page returns true with 1.0; with
				// 80% zoom a fitting page gives 1.0, not below 0.81, so false keeps 0.8.
				if (newScale < scale + 0.01)
				{
					scale = newScale;
					return true;
				}
				return false;
			}
			catch (Exception e)
			{
				PushbuttonPub.log.Err(CLASS_NAME + "GetAccuratePrintScale()", null, e);
				return false;
			}
		}
		private void GetPageBreaks(object sheet, out Excel.HPageBreaks hPageBreaks, out Excel.VPageBreaks vPageBreaks)
		{
			// Charts and any other object get null for both collections, which GetPageNumber
			// treats as a single page across or down.
			if (sheet is Excel.Worksheet)
			{
				vPageBreaks = ((Excel.Worksheet)sheet).VPageBreaks;
				hPageBreaks = ((Excel.Worksheet)sheet).HPageBreaks;
				return;
			}
			if (sheet is Excel.DialogSheet)
			{
				vPageBreaks = ((Excel.DialogSheet)sheet).VPageBreaks;
				hPageBreaks = ((Excel.DialogSheet)sheet).HPageBreaks;
				return;
			}
			// Chart is independent on number of pages but it cannot be activated and called with
			// GetVPageBreks method. Because of this escape from this method.
			vPageBreaks = null;
			hPageBreaks = null;
		}

		private int GetPageNumber(int iVPBLeft, int iHPBTop, object sheet)
		{
			// Turns a page index pair into a one-based page number for the sheet's page order.
			// Over-then-down multiplies the row index by the number of page columns: with 2
			// vertical breaks (3 columns), iVPBLeft 1 and iHPBTop 2 give 2 × 3 + 1 + 1 = 8.
			// Down-then-over multiplies the column index by the number of page rows instead.
			Excel.PageSetup pageSetup = ExcelPageSetup.GetPageSetupFromSheet(sheet);
			Excel.HPageBreaks hpb;
			Excel.VPageBreaks vpb;
			GetPageBreaks(sheet, out hpb, out vpb);

			int vpbCount, hpbCount;
			if ((Excel.XlOrder.xlOverThenDown) == pageSetup.Order)
			{
				if (vpb != null)
					vpbCount = vpb.Count + 1;
				else
					vpbCount = 1;
				hpbCount = 1;
			}
			else
			{
				if (hpb != null)
					hpbCount = hpb.Count + 1;
				else
					hpbCount = 1;
				vpbCount = 1;
			}
			return iHPBTop * vpbCount + iVPBLeft * hpbCount + 1;
		}
		#endregion

		#region Color Hyperlinks

		private void InitPostProcesHyperlinksFromRegistry()
		{
			// Defaults to post-processing. The per-user key under the brand's product year is
			// created if absent; a missing or empty PostProcessHyperlinks value is written as 1,
			// otherwise only the value 1 enables it.
			m_bPostProcesHyperlinks = true;
			RegistryKey divaKey = Registry.CurrentUser.CreateSubKey(
				@"Software\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Plugins\Office\Excel");
			if (divaKey != null)
			{
				String usePostProcessing = divaKey.GetValue("PostProcessHyperlinks") as string;
				if (string.IsNullOrEmpty(usePostProcessing))
					divaKey.SetValue("PostProcessHyperlinks", "1");	// if undefined default to true
				else
					m_bPostProcesHyperlinks = usePostProcessing == "1";
				divaKey.Close();
			}
		}
		private bool GetSheetDims(object sheet, out double sheetWidth, out double sheetHeight)
		{
			try
			{
				// Starts from the page size; worksheets replace it with the used range's size,
				// dialog sheets multiply it by the number of pages across and down, and charts
				// keep the page size. Errors zero both outputs and return false.
				Excel.XlPageOrientation dummy;
				((ExcelPageSetup)m_oPageSetup).GetPageSize(this, out sheetWidth, out sheetHeight, out dummy);

				if (sheet is Excel.Worksheet)
				{
					sheetWidth = (double)((Excel.Worksheet)sheet).UsedRange.Width;
					sheetHeight = (double)((Excel.Worksheet)sheet).UsedRange.Height;
				}
				else if (sheet is Excel.DialogSheet)
				{
					Excel.HPageBreaks hpb;
					Excel.VPageBreaks vpb;
					GetPageBreaks(sheet, out hpb, out vpb);
					sheetWidth = sheetWidth * (vpb.Count + 1);
					sheetHeight = sheetHeight * (hpb.Count + 1);
				}
				return true;
			}
			catch (Exception e)
			{
				sheetWidth = sheetHeight = 0;
				PushbuttonPub.log.Err(CLASS_NAME + "GetSheetDims()", null, e);
				return false;
			}
		}
		#endregion
	}
}
