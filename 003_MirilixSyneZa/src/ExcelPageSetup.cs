/*
 * Holds Excel page-setup values as keyed settings in the base class and moves them between the
 * workbook, the document's stored data, the registry and named global setups. Initialize picks one
 * of three modes: custom values stored in the document, a named global setup, or native values
 * read from a sheet's PageSetup. It then fills the settings and media list and calls
 * UpdateSettings. SaveNativePageSetup writes the settings onto a sheet and reports paper size and
 * orientation into JobOpts, and ResetNativeSettings puts back the printer, paper and orientation
 * that the native read captured. GetAutomaticPageBreaks opens a copy of the workbook, applies the
 * settings to each visible worksheet and stores the automatic break rows and columns. Update saves
 * the current mode, and the custom values where that mode is custom, back into the document.
 */
using System;
using Microsoft.Office.Interop.Excel;
using Microsoft.Win32;
using SelviDex;
using Mirilix.Distillery;
using MediaUnits = SelviDex.MediaUnits;
using Excel = Microsoft.Office.Interop.Excel;
using System.Collections.Generic;
using System.Linq;
using System.Drawing.Printing;

namespace Mirilix.SyneZa
{
    /// <summary>
    /// Settings are addressed by string key; a key followed by a suffix such as " (Sheet1)" holds
    /// the value for one sheet when several sheets are read natively.
    /// </summary>
    public class ExcelPageSetup : APageSetup
    {
        #region Private Member Variables
        /// <summary>
        /// Set to true by the Initialize overloads that take a page-setup type, so that the inner
        /// Initialize skips LoadUsePageSetup and keeps the caller's type; only the constructor sets
        /// it back to false.
        /// </summary>
        private bool m_bForceSettings = false;

        /// <summary>
        /// Chooses where Initialize takes its media list from and whether SaveCustomPageSetup also
        /// stores the packed "Plots" list; the settings-string constructor always turns it on.
        /// </summary>
        public bool UseDistillery { get; set; }
        /// <summary>
        /// Stays null until Initialize runs. GetPageSize and SaveNativePageSetup loop over it when
        /// PlotSizeType is 1, so with no Initialize they fall into their catch blocks.
        /// </summary>
        private List<Media> m_oMediaList;

        /// <summary>
        /// Opened by LoadDefaultGlobalPageSetup and closed again there; LoadSetting reads through
        /// it while it is open.
        /// </summary>
        private RegistryKey m_oRegKey = null;

        #region Excel Constants
        private const string CLASS_NAME = "PbExcel.ExcelPageSetup.";
        /// <summary>
        /// Built once when the type is first used, from the brand's ProductYear, and opened under
        /// HKEY_CURRENT_USER by LoadDefaultGlobalPageSetup.
        /// </summary>
        private static readonly string PLUGINS_EXCEL_PAGE_SETTINGS_KEY = @"Software\Mirilix Software\" + Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Plugins\Office\Excel";
        /// <summary>
        /// Prefix for custom values kept in the document, so the Zoom value is stored under
        /// "PbPageSetupZoom".
        /// </summary>
        public const string PREF = "PbPageSetup";
        #endregion

        #region Default Values
        /// <summary>
        /// String defaults that LoadSetting uses when the registry has no value for a key; they are
        /// stored as text just as registry values are.
        /// </summary>
        private const string DEFAULT_USE_PAGE_SETUP = "0";
        private const string DEFAULT_PAPER_MARGIN_TOP = "0.0";
        private const string DEFAULT_PAPER_MARGIN_BOTTOM = "0.0";
        private const string DEFAULT_PAPER_MARGIN_LEFT = "0.0";
        private const string DEFAULT_PAPER_MARGIN_RIGHT = "0.0";
        private const string DEFAULT_PAPER_MARGIN_HEADER = "0.0";
        private const string DEFAULT_PAPER_MARGIN_FOOTER = "0.0";
        private const string DEFAULT_USE_STANDARD_MARGINS = "0";
        private const string DEFAULT_USE_ZOOM = "1";
        private const string DEFAULT_ZOOM = "100";
        private const string DEFAULT_FIT_TO_PAGES_TALL = "1";
        private const string DEFAULT_FIT_TO_PAGES_WIDE = "1";
        private const string DEFAULT_PAGE_ORIENTATION = "1";
        private const string DEFAULT_DRAWING_COLOR = "0";
        private const string DEFAULT_DRAFT_QUALITY = "0";
        private const string DEFAULT_PRINT_COMMENTS = "0";
        private const string DEFAULT_PRINT_CELL_ERRORS = "0";
        private const string DEFAULT_PRINT_GRIDLINES = "0";
        private const string DEFAULT_CHART_SIZE = "0";
        private const string DEFAULT_PLOT_SIZE_TYPE = "0";
        private const string DEFAULT_MEDIA_NAME = "Default";
        /// <summary>
        /// 612 x 792 points is 8.5 x 11 inches at 72 points per inch, the same letter size
        /// GetDimFromXlPaperSize falls back to.
        /// </summary>
        private const string DEFAULT_PAPER_WIDTH = "612.0";
        private const string DEFAULT_PAPER_HEIGHT = "792.0";
        /// <summary>
        /// Number of '|' fields the settings-string constructor needs: indices 0 to 21, in the same
        /// order as the 22 names in PersistantList.
        /// </summary>
        private const int MAX_PAGE_SETUP_SETTINGS = 22;
        #endregion

        #region Excel 9 (2000)
        /// <summary>
        /// Copied from the document only by the parameterless Initialize, and returned as is by
        /// CurrentPageType.
        /// </summary>
        private string m_sCurrentPageType;
        /// <summary>
        /// This field and the two below are captured by GetNativePageSetup before any change is
        /// made, so that ResetNativeSettings can put the sheet back.
        /// </summary>
        private string m_sNativePrinter;
        private XlPaperSize m_oNativePaperSize;
        private XlPageOrientation m_oNativeOrientation;
        #endregion

        #region Excel 10 (XP)
        /// <summary>
        /// Document data key for the mode: element 0 is "0" (native), "1" (custom) or "2" (global),
        /// and element 1 is the selected global setup name.
        /// </summary>
        private const string EXCEL_USE_PAGE_SETUP = "WhichPageSetup";
        /// <summary>
        /// Document data key for all persisted values packed in PersistantList order, written only
        /// when UseDistillery is on.
        /// </summary>
        private const string EXCEL_PAGE_SETUP = "Plots";
        #endregion
        #endregion Private Member Variables

        /// <summary>
        /// Opens the workbook at pPath in the same Excel instance and works on it, so the sheets
        /// the user sees are not changed. Each source sheet is matched to the copy by Index, which
        /// relies on the file at pPath having the same sheet order. The breaks found are stored as
        /// settings. Errors are logged and not thrown, and the finally block closes the copy
        /// unsaved and restores ScreenUpdating to its value at entry.
        /// </summary>
        public void GetAutomaticPageBreaks(ExcelNativeDoc pExcelNativeDoc, string pPath)
        {
            Workbook tempWorkbook = null;
            Application app = pExcelNativeDoc.ExcelDoc.Application;
            bool bScreenUpdating = app.ScreenUpdating;

            try
            {
                Sheets pSheets;
                ExcelPlugin p = (ExcelPlugin)pExcelNativeDoc.Plugin;
                // A WhatToPlot of 1 takes every worksheet; any other value takes the sheets
                // selected in the active window, and that selection can hold chart sheets, which
                // CalculateAutomaticPageBreaks skips.
                int iWhat = p.GlobalConversionSettings.GetInt("WhatToPlot");
                if (iWhat == 1)
                {
                    pSheets = pExcelNativeDoc.ExcelDoc.Worksheets;
                }
                else
                {
                    pSheets = app.ActiveWindow.SelectedSheets;
                }

                if (pSheets != null)
                {
                    app.ScreenUpdating = false;

                    PaperSize pPaperSize = null;
                    int iOrientation = 0;

                    // Paper size and orientation are only applied when PlotSizeType is 1;
                    // otherwise pPaperSize stays null and iOrientation stays 0, and the per-sheet
                    // step leaves both untouched.
                    if (GetInt("PlotSizeType") == 1)
                    {                
                        string customPaperSize = GetString("MediaName");
                        // The lookup always uses the Distillery paper list, whatever UseDistillery
                        // says, and takes the first media whose name matches; no match leaves
                        // pPaperSize null.
                        var selectedMedia = Mirilix.Distillery.OfficePageSettings.ExcelPaperSizes.Where(m => m.MediaName == customPaperSize).FirstOrDefault();
                        if (selectedMedia != null)
                        {
                            // PaperSize takes hundredths of an inch, so 8.5 x 11 inches becomes
                            // 850 x 1100, and the int cast drops any fraction. Every unit other
                            // than Inches goes through the other factor.
                            if (selectedMedia.Units == MediaUnits.Inches)
                            {
                                pPaperSize = new PaperSize(customPaperSize, (int)(selectedMedia.Width * 100), (int)(selectedMedia.Height * 100));
                            }
                            else
                            {
                                pPaperSize = new PaperSize(customPaperSize, (int)(selectedMedia.Width * 3.93701), (int)(selectedMedia.Height * 3.93701));
                            }
                            // Only RawKind is used later: it is compared with the sheet's paper
                            // size and cast to XlPaperSize, so the width and height above do not
                            // reach Excel.
                            pPaperSize.RawKind = selectedMedia.ID;
                        }

                        iOrientation = GetInt("PageOrientation");

                    }

                    // Margins and zoom are read from the unsuffixed keys and applied to every
                    // sheet alike.
                    double left = GetDouble("PaperMarginLeft");
                    double right = GetDouble("PaperMarginRight");
                    double top = GetDouble("PaperMarginTop");
                    double bottom = GetDouble("PaperMarginBottom");
                    int iCustomZoom = GetInt("Zoom");

                    tempWorkbook = app.Workbooks.Open(pPath);

                    // The sheet count is passed so that per-sheet key suffixes are only used when
                    // more than one sheet is processed.
                    foreach (Object oSheet in pSheets)
                    {
                        CalculateAutomaticPageBreaks(tempWorkbook, pPaperSize, left, right, top, bottom, iCustomZoom, iOrientation, oSheet, pSheets.Count);
                    }
                }
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err("ExcelPageBreaks GetAutomaticPageBreaks()", null, ex);
            }
            finally
            {
                object oMissing = Type.Missing;
                if (tempWorkbook != null)
                {
                    // Closing with false discards the changes made to the copy while the breaks
                    // were being measured.
                    tempWorkbook.Close(false, oMissing, oMissing);
                }
                app.ScreenUpdating = bScreenUpdating;
            }
        }

        /// <summary>
        /// Applies the settings to the matching worksheet of the copy, then has RefreshPageBreaks
        /// record the breaks for each direction that is not fixed by a fit-to-pages count. Hidden
        /// sheets and anything that is not a Worksheet are skipped. Failures are logged so that the
        /// remaining sheets still get done.
        /// </summary>
        private void CalculateAutomaticPageBreaks(Workbook pTempWorkbook, PaperSize pPaperSize, double pLeftMargin, double pRightMargin, double pTopMargin, double pBottomMargin, int pZoom, int pOrientation, object pSheet, int sheetCount)
        {
            Worksheet pWorksheet = pSheet as Worksheet;
            if (pWorksheet != null)
            {
                if (pWorksheet.Visible == XlSheetVisibility.xlSheetVisible)
                {
                    // sSuffix names the output keys whenever there are several sheets. _sSuffix is
                    // used for reading settings only in native mode, because only native mode
                    // stores per-sheet values. For example, sheet "Data" among three gives output
                    // keys ending " (Data)", and in native mode it reads "UseZoom (Data)".
                    string sSuffix = string.Empty;
                    if (sheetCount > 1)
                    { sSuffix = " (" + pWorksheet.Name + ")"; }
                    string _sSuffix = string.Empty;

                    if(m_epbPageSetupType == pbPageSetupTypeEnu.pbNoPageSetup)
                    { _sSuffix = sSuffix; }

                    int pagesWide, pagesTall;
                    bool bUseZoom = GetBool(@"UseZoom" + _sSuffix);
                    // In zoom mode both counts are 0, so RefreshPageBreaks collects both row and
                    // column breaks.
                    if (bUseZoom)
                    {
                        pagesTall = 0;
                        pagesWide = 0;
                    }
                    else
                    {
                        // With FitToPagesWide 1 and FitToPagesTall 0, only the row breaks are
                        // collected, because the column layout is fixed to one page; when both
                        // counts are above 0 there is nothing to measure.
                        pagesTall = GetInt(@"FitToPagesTall" + _sSuffix);
                        pagesWide = GetInt(@"FitToPagesWide" + _sSuffix);

                        // Stop calculating if the pages tall and wide are defined
                        if (pagesTall > 0 && pagesWide > 0)
                            return;
                    }

                    try
                    {
                        // Looked up by position in the copy, not by name; a sheet there that is
                        // not a Worksheet ends the work for this sheet.
                        Worksheet pTempWorksheet = pTempWorkbook.Sheets[pWorksheet.Index] as Worksheet;
                        if (pTempWorksheet == null)
                            return;

                        // In native mode the copy already carries the sheet's own page setup, so
                        // nothing is written before the breaks are read.
                        if (m_epbPageSetupType == pbPageSetupTypeEnu.pbNoPageSetup)
                        {
                            RefreshPageBreaks(pTempWorksheet, sSuffix, pagesTall, pagesWide);
                        }
                        else
                        {
                            // Each property is written only when it differs from the value the
                            // copy already has.
                            PageSetup pTempPageSetup = pTempWorksheet.PageSetup;
                            if (pTempPageSetup.LeftMargin != pLeftMargin)
                            {
                                pTempPageSetup.LeftMargin = pLeftMargin;
                            }
                            if (pTempPageSetup.RightMargin != pRightMargin)
                            {
                                pTempPageSetup.RightMargin = pRightMargin;
                            }
                            if (pTempPageSetup.TopMargin != pTopMargin)
                            {
                                pTempPageSetup.TopMargin = pTopMargin;
                            }
                            if (pTempPageSetup.BottomMargin != pBottomMargin)
                            {
                                pTempPageSetup.BottomMargin = pBottomMargin;
                            }
                            // Zoom comes back as false while fit-to-pages is active and as an int
                            // percentage otherwise, so the int test below fails in the first case
                            // and the zoom gets written.
                            object oCurrentZoom = pTempPageSetup.Zoom;
                            if (!bUseZoom)
                            {
                                // Fit-to-pages is applied as in SaveNativePageSetup. A count of 0 is passed as false.
                                pTempPageSetup.Zoom = false;
                                pTempPageSetup.FitToPagesWide = pagesWide != 0 ? (object)pagesWide : false;
                                pTempPageSetup.FitToPagesTall = pagesTall != 0 ? (object)pagesTall : false;
                            }
                            else if (!(oCurrentZoom is int && (int)oCurrentZoom == pZoom))
                            {
                                // The zoom value won't match if we set use zoom and the number of pages tall*wide so
                                // we'll only try setting the zoom value if it wasn't already.
                                pTempPageSetup.Zoom = pZoom;
                            }
                            // Orientation is positive only when PlotSizeType was 1, and the stored
                            // values 1 and 2 are cast straight to XlPageOrientation.
                            if (pOrientation > 0 && pTempPageSetup.Orientation != (XlPageOrientation)pOrientation)
                            {
                                pTempPageSetup.Orientation = (XlPageOrientation)pOrientation;
                            }
                            // Written only when a media entry was found and its ID differs from
                            // the copy's current paper size.
                            if (pPaperSize != null && ((int)pTempPageSetup.PaperSize) != pPaperSize.RawKind)
                            {
                                pTempPageSetup.PaperSize = (XlPaperSize)pPaperSize.RawKind;
                            }
                            RefreshPageBreaks(pTempWorksheet, sSuffix, pagesTall, pagesWide);
                        }
                    }
                    catch (Exception ex)
                    {
                        PushbuttonPub.log.Err("ExcelPageBreaks CalculateAutomaticPageBreaks()", null, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Makes the sheet active, then switches its window to normal view and back to page-break
        /// preview so that the break collections are read after the window has laid out the pages
        /// with the current settings. The window is left in page-break preview. Only automatic
        /// breaks are kept, and any break whose properties throw on reading is silently skipped.
        /// </summary>
        private void RefreshPageBreaks(Worksheet pWorksheet, string pSuffix, int pPagesTall, int pPagesWide)
        {
            Application app = pWorksheet.Application;
            if (!object.ReferenceEquals(pWorksheet, (app.ActiveSheet as Worksheet)))
            {
                pWorksheet.Activate();
            }
            app.ActiveWindow.View = XlWindowView.xlNormalView;
            app.ActiveWindow.View = XlWindowView.xlPageBreakPreview;

            if (pPagesTall == 0)
            {
                List<int> vertBreaks = new List<int>();
                HPageBreaks hpbs = pWorksheet.HPageBreaks;
                // The break collections are 1-based, so the loop runs from 1 through Count.
                for (int i = 1; i <= hpbs.Count; ++i)
                {
                    try
                    {
                        if (hpbs[i].Type == XlPageBreak.xlPageBreakAutomatic)
                        {
                            // Row numbers of horizontal breaks are collected when the height is
                            // not fixed, and stored under the key below plus the sheet suffix.
                            vertBreaks.Add(hpbs[i].Location.Row);
                        }
                    }
                    catch
                    {

                    }
                }
                Set("HorizonatalBreaks" + pSuffix, vertBreaks);
            }

            if (pPagesWide == 0)
            {
                List<int> horzBreaks = new List<int>();
                VPageBreaks vpbs = pWorksheet.VPageBreaks;
                for (int i = 1; i <= vpbs.Count; ++i)
                {
                    try
                    {
                        if (vpbs[i].Type == XlPageBreak.xlPageBreakAutomatic)
                        {
                            // Column numbers of vertical breaks are collected when the width is
                            // not fixed.
                            horzBreaks.Add(vpbs[i].Location.Column);
                        }
                    }
                    catch
                    {

                    }
                }
                Set("VerticalBreaks" + pSuffix, horzBreaks);
            }
        }

        /// <summary>
        /// Leaves the mode to be chosen by a later Initialize call; m_oMediaList stays null until
        /// then.
        /// </summary>
        public ExcelPageSetup(bool useDistillery)
            : base()
        {
            m_bForceSettings = false;
            this.UseDistillery = useDistillery;

        }
        /// <summary>
        /// Loads all 22 values straight from a '|' separated string in PersistantList order, stored
        /// as raw strings with no parsing, and sets the base PageSetupType. Fields after index 21
        /// are ignored. The string is not checked beyond its field count, and no Initialize is run,
        /// so the media list stays unset.
        /// </summary>
        public ExcelPageSetup(string settingsString, pbPageSetupTypeEnu type = pbPageSetupTypeEnu.pbCustomPageSetup)
            : this(true)
        {
            var source = settingsString.Split('|');
            // An empty string splits into one field and so throws here; a null string throws from
            // Split before this check.
            if (source.Length < MAX_PAGE_SETUP_SETTINGS)
                throw new Exception("Invalid word doc settings string");

            Set("PaperMarginBottom", source[0]);
            Set("PaperMarginTop", source[1]);
            Set("PaperMarginRight", source[2]);
            Set("PaperMarginLeft", source[3]);
            Set("PaperMarginHeader", source[4]);
            Set("PaperMarginFooter", source[5]);
            Set("UseStandardMargins", source[6]);
            Set("UseZoom", source[7]);
            Set("Zoom", source[8]);
            Set("FitToPagesTall", source[9]);
            Set("FitToPagesWide", source[10]);
            Set("PageOrientation", source[11]);
            Set("DrawingColor", source[12]);
            Set("DraftQuality", source[13]);
            Set("PrintCellErrors", source[14]);
            Set("PrintComments", source[15]);
            Set("PrintGridlines", source[16]);
            Set("ChartSize", source[17]);
            Set("PlotSizeType", source[18]);
            Set("MediaName", source[19]);
            Set("PaperWidth", source[20]);
            Set("PaperHeight", source[21]);

            base.PageSetupType = type;
        }

        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Only worksheets, chart sheets and dialog sheets have a PageSetup here; any other object
        /// is logged and null is returned, so callers get null rather than an exception.
        /// </summary>
        public static PageSetup GetPageSetupFromSheet(object pSheet)
        {
            if (pSheet is Worksheet)
                return ((Worksheet)pSheet).PageSetup;
            else if (pSheet is Chart)
                return ((Chart)pSheet).PageSetup;
            else if (pSheet is DialogSheet)
                return ((DialogSheet)pSheet).PageSetup;
            else
            {
                PushbuttonPub.log.Err(CLASS_NAME + "GetPageSetupFromSheet", "Refusing to get page setup from non-sheet object", null);
                return null;
            }
        }
        
        /// <summary>
        /// Returns the page size in points, with width and height swapped for landscape. The size
        /// comes from the PaperWidth and PaperHeight settings, or from the media list when
        /// PlotSizeType is 1. For example, letter 612 x 792 with orientation 2 comes back as 792 x
        /// 612. On any exception it returns false with 792 x 612 landscape.
        /// </summary>
        public bool GetPageSize(ExcelNativeDoc pExcelNativeDoc, out double pWidth, out double pHeight, out XlPageOrientation pOrientation)
        {
            try
            {
                // The stored 1 or 2 is cast straight to XlPageOrientation, whose portrait and
                // landscape members have those values, matching what GetNativePageSetup stores.
                int nOrientation = GetInt("PageOrientation");
                double width = GetDouble("PaperWidth");
                double height = GetDouble("PaperHeight");
           
                int iType = GetInt("PlotSizeType");
                if (iType == 1)
                {
                    foreach (Media pMedia in m_oMediaList)
                    {
                        if (pMedia.MediaName == GetString("MediaName"))
                        {
                            // The media size is converted to points: inches are multiplied by 72
                            // and millimetres by 72 / 25.4; for example, 8.5 x 11 inches becomes
                            // 612 x 792. There is no break, so if several entries share the name,
                            // the last match wins.
                            double dScale = pMedia.Units == MediaUnits.Millimeters ? 72 / 25.4 : 72;
                            width = pMedia.Width * dScale;
                            height = pMedia.Height * dScale;
                        }
                    }
                }

                pWidth = width;
                pHeight = height;
                pOrientation = (XlPageOrientation)nOrientation;
                // The swap happens only when the page is landscape and taller than wide, so a
                // media entry already given wider than tall is not flipped back.
                if(pOrientation == XlPageOrientation.xlLandscape && height > width)
                {
                    pWidth = height;
                    pHeight = width;
                }
                return true;
            }
            catch (Exception ex)
            {
                pWidth = 792;
                pHeight = 612;
                pOrientation = XlPageOrientation.xlLandscape;
                PushbuttonPub.log.Err(CLASS_NAME + "GetPageSize()", null, ex);
                return false;
            }
        }
        /// <summary>
        /// Uses the active sheet's name for the native read and releases that sheet object once the
        /// inner Initialize returns. It then records the document's CurrentPageType, which only
        /// this overload does.
        /// </summary>
        public override bool Initialize(ANativeDoc pNativeDoc)
        {
            try
            {
                object activeSheet = ((ExcelNativeDoc)pNativeDoc).ExcelDoc.ActiveSheet;
                m_bIsInitialed = Initialize(pNativeDoc, ExcelNativeDoc.GetSheetNameInternal(activeSheet));
                ((ExcelNativeDoc)pNativeDoc).ReleaseObject(activeSheet);

                m_sCurrentPageType = pNativeDoc.CurrentPageType;
                return m_bIsInitialed;
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "Initialize()", null, ex);
                return false;
            }
        }

        /// <summary>
        /// The order matters. Global setups are loaded first so that global mode can find a name.
        /// The stored mode is read next unless a caller forced it. The media list is set before the
        /// per-mode read, and UpdateSettings runs last. Any exception is logged and gives false.
        /// </summary>
        public bool Initialize(ANativeDoc pNativeDoc, string pSheetName)
        {
            try
            {
                // Preset to true so that a mode matching no case below still counts as
                // initialised.
                m_bIsInitialed = true;

                LoadGlobalPageSetups(pNativeDoc);

                if (!m_bForceSettings)
                {
                    LoadUsePageSetup((ExcelNativeDoc)pNativeDoc);
                }   

                if (UseDistillery)
                    m_oMediaList = Mirilix.Distillery.OfficePageSettings.ExcelPaperSizes;
                else
                    m_oMediaList = PushbuttonPub.GetPrinterForms();

                // The same media list is also published as the "Medias" setting.
                Set("Medias", m_oMediaList);

                switch (m_epbPageSetupType)
                {
                    // Custom values are read from the document over whatever the global setups
                    // loaded, and UsePageSetup becomes "1".
                    case pbPageSetupTypeEnu.pbCustomPageSetup:
                        m_bIsInitialed = GetCustomPageSetup((ExcelNativeDoc)pNativeDoc);
                        Set("UsePageSetup", "1");
                        break;
                    case pbPageSetupTypeEnu.pbGlobalPageSetup:
                        // An empty, missing or unknown name falls back to "Global". If that setup
                        // cannot be applied either, the mode drops to native and the sheet's own
                        // setup is read, which makes the forced overloads return false.
                        string sGlobalPageSetupSelected = GetString("GlobalPageSetupSelected");
                        if (sGlobalPageSetupSelected == null || sGlobalPageSetupSelected == "" || !ContainsGlobalPageSetup(sGlobalPageSetupSelected))
                        {
                            sGlobalPageSetupSelected = "Global";
                        }
                        m_bIsInitialed = GetGlobalPageSetup(sGlobalPageSetupSelected);
                        if (m_bIsInitialed)
                        {
                            Set("GlobalPageSetupSelected", sGlobalPageSetupSelected);
                            Set("UsePageSetup", "2");
                        }
                        else
                        {
                            m_epbPageSetupType = pbPageSetupTypeEnu.pbNoPageSetup;
                            m_bIsInitialed = GetNativePageSetup((ExcelNativeDoc)pNativeDoc, pSheetName);
                            Set("UsePageSetup", "0");
                        }
                        break;
                    case pbPageSetupTypeEnu.pbNoPageSetup:
                        m_bIsInitialed = GetNativePageSetup((ExcelNativeDoc)pNativeDoc, pSheetName);
                        Set("UsePageSetup", "0");
                        break;
                }

                UpdateSettings();

                return m_bIsInitialed;
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "Initialize()", null, ex);
                return false;
            }
        }

        /// <summary>
        /// Applies the named global setup and switches to global mode only on success. On failure
        /// it returns false with the mode and UsePageSetup unchanged and skips UpdateSettings. The
        /// media list is not touched.
        /// </summary>
        public override bool InitalizeGlobal(ANativeDoc pNativeDoc, string pName)
        {
            LoadGlobalPageSetups(pNativeDoc);
            if (this.GetGlobalPageSetup(pName))
            {
                m_epbPageSetupType = pbPageSetupTypeEnu.pbGlobalPageSetup;
                Set("UsePageSetup", "2");
                Set("GlobalPageSetupSelected", pName);
                UpdateSettings();
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Forces the requested mode on the active sheet. The result is true only if initialisation
        /// succeeds and the mode is still the requested one, which catches the global-to-native
        /// fallback.
        /// </summary>
        public override bool Initialize(ANativeDoc pNativeDoc, pbPageSetupTypeEnu pPageSetupTypeEnu)
        {
            m_epbPageSetupType = pPageSetupTypeEnu;
            m_bForceSettings = true;
            string sheetName = ExcelNativeDoc.GetSheetNameInternal(((ExcelNativeDoc)pNativeDoc).ExcelDoc.ActiveSheet);
            m_bIsInitialed = (Initialize(pNativeDoc, sheetName) && (m_epbPageSetupType == pPageSetupTypeEnu));
            return m_bIsInitialed;
        }

        /// <summary>
        /// Same as the overload above, but for a named sheet instead of the active one.
        /// </summary>
        public bool Initialize(ANativeDoc pNativeDoc, pbPageSetupTypeEnu pPageSetupTypeEnu, string pSheetName)
        {
            m_epbPageSetupType = pPageSetupTypeEnu;
            m_bForceSettings = true;
            m_bIsInitialed = (Initialize(pNativeDoc, pSheetName) && (m_epbPageSetupType == pPageSetupTypeEnu));
            return m_bIsInitialed;
        }

        /// <summary>
        /// Null until the parameterless Initialize has run.
        /// </summary>
        public override string CurrentPageType
        {
            get
            {
                return m_sCurrentPageType;
            }
        }

        public override string NativePageSetupName
        {
            get
            {
                return "Native (Excel)";
            }
        }

        public override string GlobalXMLFileName
        {
            get
            {
                return "Excel.plugin.xml";
            }
        }

        public override void Restore()
        {
            RestoreSettings();
        }

        /// <summary>
        /// Writes back the printer, paper size and orientation captured by GetNativePageSetup, so
        /// it should follow a native read; without one the fields hold their default values. A
        /// printer that can't be set is ignored so that paper and orientation are still restored.
        /// Other errors are logged.
        /// </summary>
        internal void ResetNativeSettings(ExcelNativeDoc pExcelNativeDoc, string pSheetName)
        {
            try
            {
                Workbook oExcelDoc = pExcelNativeDoc.ExcelDoc;
                PageSetup pPageSetup = GetPageSetupFromSheet(oExcelDoc.Sheets.get_Item(pSheetName));
                try
                {
                    pPageSetup.Application.ActivePrinter = m_sNativePrinter;
                }
                catch (Exception)
                {

                }
                pPageSetup.PaperSize = m_oNativePaperSize;
                pPageSetup.Orientation = m_oNativeOrientation;
            }
            catch(Exception ex)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "ResetNativeSettings()", null, ex);
            }

        }
        /// <summary>
        /// Writes the current settings onto the named sheet's PageSetup and works out the resulting
        /// paper size in points and orientation. Unless pReset is set, it stores them in the
        /// settings and copies them into pJobOptions. Screen updating is switched off only if it
        /// was on, and turned back on in finally. Every path returns 0 and errors are only logged.
        /// </summary>
        public int SaveNativePageSetup(ExcelNativeDoc pExcelNativeDoc, string pSheetName, bool pSilent, double version, JobOpts pJobOptions, bool pReset)
        {
            bool bApplicationScreenUpdating = false;
            Application oApplication = null;
            try
            {
                PushbuttonPub.log.Begin(CLASS_NAME + "SaveNativePageSetup()");

                ExcelPlugin oExcelPlugin = (ExcelPlugin)pExcelNativeDoc.Plugin;
                oApplication = (Application)oExcelPlugin.NativeApp;
                Workbook oExcelDoc = pExcelNativeDoc.ExcelDoc;

                bApplicationScreenUpdating = oApplication.ScreenUpdating;
                if (bApplicationScreenUpdating)
                {
                    oApplication.ScreenUpdating = false;
                }

                #region try to set an active printer
                // Tries the printer name from PushbuttonPub with the suffixes " on Ne00:" through
                // " on Ne09:", stops at the first one Excel accepts and ignores each one it
                // rejects; if none is accepted the current printer stays.
                for (int i = 0; i < 10; i++)
                {
                    var number = "0" + i.ToString();
                    try
                    {
                        oExcelDoc.Application.ActivePrinter = PushbuttonPub.GetPrinterName() + " on Ne" + number + ":";
                        break;
                    }
                    catch (Exception)
                    {

                    }
                }
                #endregion try to set an active printer

                PageSetup pPageSetup = GetPageSetupFromSheet(oExcelDoc.Sheets.get_Item(pSheetName));

                // A failure in this block skips the rest of its assignments but not the zoom and
                // size steps that follow.
                try
                { 
                    pPageSetup.BottomMargin = GetDouble("PaperMarginBottom");
                    pPageSetup.TopMargin = GetDouble("PaperMarginTop");
                    pPageSetup.RightMargin = GetDouble("PaperMarginRight");
                    pPageSetup.LeftMargin = GetDouble("PaperMarginLeft");
                    pPageSetup.FooterMargin = GetDouble("PaperMarginFooter");
                    pPageSetup.HeaderMargin = GetDouble("PaperMarginHeader");
                    // A DrawingColor of true means black and white, the same meaning
                    // GetNativePageSetup gives it when it stores "1".
                    pPageSetup.BlackAndWhite = GetBool("DrawingColor");
                    pPageSetup.Draft = GetBool("DraftQuality");
                    int iPrintComments = GetInt("PrintComments");
                    // A 0 maps to no comments; any other number is cast directly to
                    // XlPrintLocation.
                    pPageSetup.PrintComments = iPrintComments == 0 ? XlPrintLocation.xlPrintNoComments : (XlPrintLocation)iPrintComments;
                    // PrintErrors is skipped for documents where Is2k is true, matching the native
                    // read, which also leaves PrintCellErrors alone there.
                    if (!pExcelNativeDoc.Is2k())
                    {
                        pPageSetup.PrintErrors = (XlPrintErrors)GetInt("PrintCellErrors");
                    }
                    pPageSetup.PrintGridlines = GetBool("PrintGridlines");

                    // PrintQuality is read as an array and the element at index 1 is tested. Only
                    // a value of zero or less is replaced, with ImageResolution used for both
                    // directions, so a positive quality already set on the sheet is kept.
                    Array optionalPrintQualities = (Array)pPageSetup.get_PrintQuality();
                    object optionalPrintQuality = optionalPrintQualities.GetValue(1);
                    double printQualityValue = System.Convert.ToDouble(optionalPrintQuality);
                    if (printQualityValue <= 0)
                    {
                        pPageSetup.set_PrintQuality(pJobOptions.ImageResolution, pJobOptions.ImageResolution);
                    }
                }
                catch (Exception ex)
                {
                    PushbuttonPub.log.Err(null, "Error Modifying Excel PageSetup Object", ex);
                }

                try
                {
                    // Zoom and the fit-to-pages counts are set by name through reflection with
                    // SetProperty, passing the value as a single argument.
                    Type pType = pPageSetup.GetType();
                    if (GetBool("UseZoom"))
                    {
                        pType.InvokeMember("Zoom", System.Reflection.BindingFlags.SetProperty, null, pPageSetup, new object[] { GetInt("Zoom") });
                    }
                    else
                    {
                        // Zoom is turned off first, then each count of 0 becomes false. For
                        // example, Wide 1 and Tall 0 gives one page across with any number of
                        // pages down.
                        pPageSetup.Zoom = false;
                        int iFitToWidth = GetInt("FitToPagesWide");
                        int iFitToHeight = GetInt("FitToPagesTall");
                        object oFitToWidth = false;
                        if(iFitToWidth != 0)
                            oFitToWidth = iFitToWidth;

                        object oFitToHeight = false;
                        if(iFitToHeight != 0)
                            oFitToHeight = iFitToHeight;

                        pType.InvokeMember("FitToPagesWide", System.Reflection.BindingFlags.SetProperty, null, pPageSetup, new object[] { oFitToWidth });
                        pType.InvokeMember("FitToPagesTall", System.Reflection.BindingFlags.SetProperty, null, pPageSetup, new object[] { oFitToHeight });                        
                    }
                }
                catch (Exception ex)
                {
                    PushbuttonPub.log.Err(null, "Error Modifying Excel PageSetup Zoom", ex);
                }

                // Starts from portrait letter 612 x 792, which stays in place when the sheet uses
                // a user-defined paper size.
                int nOrientation = 1;
                double nWidth = 612;
                double nHeight = 792;
                
                if (pPageSetup.PaperSize != XlPaperSize.xlPaperUser)
                {
                    GetDimFromXlPaperSize(pPageSetup.PaperSize, out nWidth, out nHeight);
                }
                                  
                // Only portrait and landscape are mapped; any other orientation keeps 1.
                switch (pPageSetup.Orientation)
                {
                    case XlPageOrientation.xlPortrait:
                        nOrientation = 1;
                        break;
                    case XlPageOrientation.xlLandscape:
                        nOrientation = 2;
                        break;                    
                }
                
                // With PlotSizeType 1 the orientation setting replaces the sheet's, and the first
                // media with the set name supplies the size and becomes the sheet's paper size. If
                // no name matches, the sheet's size is kept and the sheet's orientation is left as
                // is, but the stored orientation is still reported.
                int iType = GetInt("PlotSizeType");
                if (iType == 1)
                {
                    nOrientation = GetInt("PageOrientation");
                    foreach (Media pMedia in m_oMediaList)
                    {
                        if (pMedia.MediaName == GetString("MediaName"))
                        {
                            // Converts to points. For example, A4 at 210 x 297 mm times 72 / 25.4
                            // gives about 595.3 x 841.9.
                            double dScale = pMedia.Units == MediaUnits.Millimeters ? 72 / 25.4 : 72;
                            nWidth = pMedia.Width * dScale;
                            nHeight = pMedia.Height * dScale;

                            try
                            {
                                // A paper ID the printer rejects is logged, and the orientation
                                // below is still applied.
                                pPageSetup.PaperSize = (XlPaperSize)pMedia.ID;
                            }
                            catch (Exception ex)
                            {
                                PushbuttonPub.log.Err(null, "Error Setting PageSize", ex);
                            }
                            switch (nOrientation)
                            {
                                case 1:
                                    pPageSetup.Orientation = XlPageOrientation.xlPortrait;
                                    break;
                                case 2:
                                    pPageSetup.Orientation = XlPageOrientation.xlLandscape;
                                    break;                                    
                            }
                            break;
                        }
                    }
                }

                // With pReset the sheet is still changed, but the settings and job options keep
                // their values.
                if (!pReset)
                {
                    Set("PageOrientation", nOrientation);
                    Set("PaperWidth", nWidth);
                    Set("PaperHeight", nHeight);
                }

                // The job option uses 3 for landscape and 0 for everything else.
                int iPortraitOrientationSet;
                if (nOrientation == 2)
                {
                    iPortraitOrientationSet = 3;
                }
                else
                {
                    iPortraitOrientationSet = 0;
                }
                if(!pReset)
                {
                    pJobOptions.Orient = iPortraitOrientationSet;
                    // The unrotated paper dimensions are passed; orientation goes separately
                    // through Orient.
                    pJobOptions.Width = nWidth;
                    pJobOptions.Height = nHeight;
                }

                // Pumps pending Windows Forms messages before returning.
                System.Windows.Forms.Application.DoEvents();
                return 0;
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err(null, null, ex);
                return 0;
            }

            finally
            {
                // ScreenUpdating is only switched back on if this method turned it off.
                if (bApplicationScreenUpdating && oApplication != null)
                {
                    oApplication.ScreenUpdating = true;
                }

                PushbuttonPub.log.End();
            }
        }

        /// <summary>
        /// In native mode only, and only when more than one sheet is chosen, this stores each
        /// sheet's own page setup under keys with a " (Name)" suffix. The suffix is the same one
        /// CalculateAutomaticPageBreaks builds for reading and writing per-sheet values. Sheet
        /// choice follows the same WhatToPlot rule as GetAutomaticPageBreaks. Errors are logged and
        /// end the loop.
        /// </summary>
        public void GetNativePageSetupFromMultipleSheets(ExcelNativeDoc pExcelNativeDoc)
        {
            if (m_epbPageSetupType != pbPageSetupTypeEnu.pbNoPageSetup)
            { return; }

            PageSetup pPageSetup = null;
            try
            {
                Sheets pSheets;
                ExcelPlugin pExcelPlugin = (ExcelPlugin)pExcelNativeDoc.Plugin;
                int iWhat = pExcelPlugin.GlobalConversionSettings.GetInt("WhatToPlot");
                if (iWhat == 1)
                {
                    pSheets = pExcelNativeDoc.ExcelDoc.Worksheets;
                }
                else
                {
                    Application pApplication = (Application)pExcelNativeDoc.Plugin.NativeApp;
                    pSheets = pApplication.ActiveWindow.SelectedSheets;
                }

                if (pSheets != null && pSheets.Count > 1)
                {
                    foreach (Object oSheet in pSheets)
                    {
                        string sSuffix = string.Empty;

                        Worksheet pWorksheet = oSheet as Worksheet;
                        if (pWorksheet != null)
                        { sSuffix = " (" + pWorksheet.Name + ")"; }
                        else
                        {
                            Chart pChart = oSheet as Chart;
                            if (pChart != null)
                            { sSuffix = " (" + pChart.Name + ")"; }
                            else
                            {
                                DialogSheet pDialogSheet = oSheet as DialogSheet;
                                if (pDialogSheet != null)
                                { sSuffix = " (" + pDialogSheet.Name + ")"; }
                            }
                        }

                        pPageSetup = GetPageSetupFromSheet(oSheet);
                        GetNativePageSetupFromSheet(pExcelNativeDoc, oSheet, pPageSetup, sSuffix);
                        // Each PageSetup is released as soon as it has been read, and the variable
                        // is cleared so that the finally block cannot release it a second time.
                        pExcelNativeDoc.ReleaseObject(pPageSetup);
                        pPageSetup = null;
                    }
                }
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "GetNativePageSetupFromMultipleSheets()", null, ex);
            }
            finally
            {
                // A PageSetup still held when an error stopped the loop is released here.
                if (pPageSetup != null)
                {
                    pExcelNativeDoc.ReleaseObject(pPageSetup);
                }
            }
        }

        public override void SetMedia(Media pMedia)
        {
        }
        public override string ToString()
        {
            return base.ToString();
        }

        #region Protected Methods
        /// <summary>
        /// SaveUsePageSetup runs first and sets the mode again from the "UsePageSetup" setting, so
        /// the switch acts on that setting's current value. Custom values go to the document,
        /// global values go through the base under the current setup name, and native mode stores
        /// nothing more.
        /// </summary>
        protected override bool Update(ANativeDoc pNativeDoc)
        {
            bool bSaved = false;
            this.SaveUsePageSetup((ExcelNativeDoc)pNativeDoc);
            switch (m_epbPageSetupType)
            {
                case pbPageSetupTypeEnu.pbCustomPageSetup:
                    bSaved = SaveCustomPageSetup((ExcelNativeDoc)pNativeDoc);
                    break;
                case pbPageSetupTypeEnu.pbGlobalPageSetup:
                    base.SetGlobalPageSetup(m_sCurrentPageSetup);
                    bSaved = base.SaveGlobalPageSetups(pNativeDoc);
                    break;
                case pbPageSetupTypeEnu.pbNoPageSetup:
                    bSaved = true;
                    break;
            }
            UpdateSettings();
            return bSaved;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Reads each of the 22 custom values from the document; a key the document does not hold
        /// keeps the value loaded earlier, for example from the global setups. It returns false
        /// only on an exception.
        /// </summary>
        private bool GetCustomPageSetup(ExcelNativeDoc pExcelNativeDoc)
        {
            try
            {
                GetCustomSetting(pExcelNativeDoc, "PaperMarginBottom");
                GetCustomSetting(pExcelNativeDoc, "PaperMarginTop");
                GetCustomSetting(pExcelNativeDoc, "PaperMarginRight");
                GetCustomSetting(pExcelNativeDoc, "PaperMarginLeft");
                GetCustomSetting(pExcelNativeDoc, "PaperMarginHeader");
                GetCustomSetting(pExcelNativeDoc, "PaperMarginFooter");
                GetCustomSetting(pExcelNativeDoc, "UseStandardMargins");
                GetCustomSetting(pExcelNativeDoc, "UseZoom");
                GetCustomSetting(pExcelNativeDoc, "Zoom");
                GetCustomSetting(pExcelNativeDoc, "FitToPagesTall");
                GetCustomSetting(pExcelNativeDoc, "FitToPagesWide");
                GetCustomSetting(pExcelNativeDoc, "PageOrientation");
                GetCustomSetting(pExcelNativeDoc, "DrawingColor");
                GetCustomSetting(pExcelNativeDoc, "DraftQuality");
                GetCustomSetting(pExcelNativeDoc, "PrintCellErrors");
                GetCustomSetting(pExcelNativeDoc, "PrintComments");
                GetCustomSetting(pExcelNativeDoc, "PrintGridlines");
                GetCustomSetting(pExcelNativeDoc, "ChartSize");
                GetCustomSetting(pExcelNativeDoc, "PlotSizeType");
                GetCustomSetting(pExcelNativeDoc, "MediaName");
                GetCustomSetting(pExcelNativeDoc, "PaperWidth");
                GetCustomSetting(pExcelNativeDoc, "PaperHeight");

                // Custom mode always marks the paper as -1, the same value GetDimFromXlPaperSize
                // returns for a paper size it knows.
                Set("UndefinedPaperSize", -1);

                return true;
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "GetCustomPageSetup()", null, ex);
                return false;
            }
        }
        /// <summary>
        /// Only the first element of the stored array is used.
        /// </summary>
        private void GetCustomSetting(ExcelNativeDoc pExcelNativeDoc, string pSettingName)
        {
            if (pExcelNativeDoc.GetNativeData(PREF + pSettingName) != null)
            {
                Set(pSettingName, pExcelNativeDoc.GetNativeData(PREF + pSettingName)[0]);
            }
        }
        public override bool GetGlobalPageSetup(string pName)
        {
            return base.GetGlobalPageSetup(pName);
        }
        /// <summary>
        /// CreateSubKey opens the key or creates it when it is missing. Each value is then taken
        /// from the registry or from its DEFAULT constant, and the key is closed. A null key skips
        /// the loading but still returns true; an exception is logged and returns false.
        /// </summary>
        public override bool LoadDefaultGlobalPageSetup()
        {
            try
            {
                m_oRegKey = Registry.CurrentUser.CreateSubKey(PLUGINS_EXCEL_PAGE_SETTINGS_KEY);
                if (m_oRegKey != null)
                {
                    LoadSetting("PaperMarginBottom", DEFAULT_PAPER_MARGIN_BOTTOM);
                    LoadSetting("PaperMarginTop", DEFAULT_PAPER_MARGIN_TOP);
                    LoadSetting("PaperMarginRight", DEFAULT_PAPER_MARGIN_RIGHT);
                    LoadSetting("PaperMarginLeft", DEFAULT_PAPER_MARGIN_LEFT);
                    LoadSetting("PaperMarginHeader", DEFAULT_PAPER_MARGIN_HEADER);
                    LoadSetting("PaperMarginFooter", DEFAULT_PAPER_MARGIN_FOOTER);
                    LoadSetting("UseStandardMargins", DEFAULT_USE_STANDARD_MARGINS);
                    LoadSetting("UseZoom", DEFAULT_USE_ZOOM);
                    LoadSetting("Zoom", DEFAULT_ZOOM);
                    LoadSetting("FitToPagesTall", DEFAULT_FIT_TO_PAGES_TALL);
                    LoadSetting("FitToPagesWide", DEFAULT_FIT_TO_PAGES_WIDE);
                    LoadSetting("PageOrientation", DEFAULT_PAGE_ORIENTATION);
                    LoadSetting("DrawingColor", DEFAULT_DRAWING_COLOR);
                    LoadSetting("DraftQuality", DEFAULT_DRAFT_QUALITY);
                    LoadSetting("PrintCellErrors", DEFAULT_PRINT_CELL_ERRORS);
                    LoadSetting("PrintComments", DEFAULT_PRINT_COMMENTS);
                    LoadSetting("PrintGridlines", DEFAULT_PRINT_GRIDLINES);
                    LoadSetting("ChartSize", DEFAULT_CHART_SIZE);
                    LoadSetting("PlotSizeType", DEFAULT_PLOT_SIZE_TYPE);
                    LoadSetting("MediaName", DEFAULT_MEDIA_NAME);
                    LoadSetting("PaperWidth", DEFAULT_PAPER_WIDTH);
                    LoadSetting("PaperHeight", DEFAULT_PAPER_HEIGHT);
                    m_oRegKey.Close();
                }
                return true;
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "GetGlobalPageSetup()", null, ex);
                return false;
            }
        }

        /// <summary>
        /// Builds a new list on each call; the order is what the packed "Plots" data and the
        /// settings-string constructor both use.
        /// </summary>
        protected override List<string> PersistantList
        {
            get
            {
                List<string> list = new List<string>();
                list.Add("PaperMarginBottom");
                list.Add("PaperMarginTop");
                list.Add("PaperMarginRight");
                list.Add("PaperMarginLeft");
                list.Add("PaperMarginHeader");
                list.Add("PaperMarginFooter");
                list.Add("UseStandardMargins");
                list.Add("UseZoom");
                list.Add("Zoom");
                list.Add("FitToPagesTall");
                list.Add("FitToPagesWide");
                list.Add("PageOrientation");
                list.Add("DrawingColor");
                list.Add("DraftQuality");
                list.Add("PrintCellErrors");
                list.Add("PrintComments");
                list.Add("PrintGridlines");
                list.Add("ChartSize");
                list.Add("PlotSizeType");
                list.Add("MediaName");
                list.Add("PaperWidth");
                list.Add("PaperHeight");
                return list;
            }
        }

        /// <summary>
        /// Captures the sheet's paper size, orientation and the active printer for
        /// ResetNativeSettings, then copies the sheet's values into the unsuffixed settings.
        /// UseStandardMargins is always true here. PlotSizeType is set to "0" so GetPageSize uses
        /// the paper size just read. The PageSetup is released in finally whether or not the read
        /// succeeds.
        /// </summary>
        private bool GetNativePageSetup(ExcelNativeDoc pExcelNativeDoc, string pSheetName)
        {
            PageSetup pPageSetup = null;
            try
            {
                Workbook currentWorkBook = pExcelNativeDoc.ExcelDoc;
                object currentSheet = currentWorkBook.Sheets.get_Item(pSheetName);
                pPageSetup = GetPageSetupFromSheet(currentSheet);
                m_oNativePaperSize = pPageSetup.PaperSize;
                m_oNativeOrientation = pPageSetup.Orientation;
                m_sNativePrinter = pPageSetup.Application.ActivePrinter;
                // Orientations other than portrait and landscape leave the previous
                // PageOrientation value in place.
                switch (pPageSetup.Orientation)
                {
                    case XlPageOrientation.xlPortrait:
                        Set("PageOrientation", 1);
                        break;
                    case XlPageOrientation.xlLandscape:
                        Set("PageOrientation", 2);
                        break;
                }
                Set("UseStandardMargins", true);
                // Black-and-white printing is stored as "1", the value SaveNativePageSetup turns
                // back into BlackAndWhite.
                Set("DrawingColor", pPageSetup.BlackAndWhite ? "1" : "0");
                Set("DraftQuality", pPageSetup.Draft);
                Set("ChartSize", ((int)pPageSetup.ChartSize));
                Set("PlotSizeType", "0");
                GetNativePageSetupFromSheet(pExcelNativeDoc, currentSheet, pPageSetup, string.Empty);
                return true;
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "GetNativePageSetup()", null, ex);
                return false;
            }
            finally
            {
                pExcelNativeDoc.ReleaseObject(pPageSetup);
            }
        }
        
        /// <summary>
        /// Copies one sheet's paper size in points, margins, zoom or fit counts and print options
        /// into settings whose keys end in pSuffix; an empty suffix writes the plain keys.
        /// </summary>
        private void GetNativePageSetupFromSheet(ExcelNativeDoc pExcelNativeDoc, object pSheet, PageSetup pPageSetup, string pSuffix)
        {
            // A user-defined paper size is stored as code 1 with 612 x 792; otherwise the code is
            // whatever GetDimFromXlPaperSize returns.
            int xlPaperSize = 1; // Default to letter
            double nWidth = 612;
            double nHeight = 792;
            if (pPageSetup.PaperSize != XlPaperSize.xlPaperUser)
            {
                xlPaperSize = GetDimFromXlPaperSize(pPageSetup.PaperSize, out nWidth, out nHeight);
            }
            Set("UndefinedPaperSize" + pSuffix, xlPaperSize);
            Set("PaperWidth" + pSuffix, nWidth);
            Set("PaperHeight" + pSuffix, nHeight);
            Set("PaperMarginBottom" + pSuffix, pPageSetup.BottomMargin);
            Set("PaperMarginTop" + pSuffix, pPageSetup.TopMargin);
            Set("PaperMarginRight" + pSuffix, pPageSetup.RightMargin);
            Set("PaperMarginLeft" + pSuffix, pPageSetup.LeftMargin);
            Set("PaperMarginHeader" + pSuffix, pPageSetup.HeaderMargin);
            Set("PaperMarginFooter" + pSuffix, pPageSetup.FooterMargin);

            if (pSheet is Worksheet)
            {
                // A false Zoom means fit-to-pages is in effect, so UseZoom becomes false and Zoom
                // is stored as 100. An int Zoom of 85 gives UseZoom true and Zoom 85.
                if (pPageSetup.Zoom is bool)
                {
                    Set("UseZoom" + pSuffix, (bool)pPageSetup.Zoom);
                    Set("Zoom" + pSuffix, 100);
                }
                else
                {
                    Set("UseZoom" + pSuffix, ((int)pPageSetup.Zoom) > 0);
                    Set("Zoom" + pSuffix, pPageSetup.Zoom);
                }
                // The counts are stored as Excel returns them, which can be a number or false.
                Set("FitToPagesTall" + pSuffix, pPageSetup.FitToPagesTall);
                Set("FitToPagesWide" + pSuffix, pPageSetup.FitToPagesWide);
            }
            else
            {
                // Chart and dialog sheets always get zoom mode at 100 and a 1 x 1 fit.
                Set("UseZoom" + pSuffix, true);
                Set("Zoom" + pSuffix, 100);
                Set("FitToPagesTall" + pSuffix, 1);
                Set("FitToPagesWide" + pSuffix, 1);
            }

            // PrintCellErrors is only read where Is2k is false, so such documents keep their
            // previous value.
            if (!pExcelNativeDoc.Is2k())
            {
                Set("PrintCellErrors" + pSuffix, (int)pPageSetup.PrintErrors);
            }
            Set("PrintComments" + pSuffix, (int)pPageSetup.PrintComments);
            Set("PrintGridlines" + pSuffix, pPageSetup.PrintGridlines);
        }
        
        /// <summary>
        /// Gives the size of a known XlPaperSize in points: inch sizes times 72, and millimetre
        /// sizes times mmToDPI, which is about 72 / 25.4. For example, Legal 8.5 x 14 inches gives
        /// 612 x 1008. It returns -1 for every listed size and 1, with letter dimensions, for any
        /// other. Some entries such as Ledger, FanfoldUS and EnvelopeB6 are wider than tall.
        /// </summary>
        private static int GetDimFromXlPaperSize(XlPaperSize xlPaperSize, out double pWidth, out double pHeight)
        {
            int xlPaperSizeValue = -1;
            int dpi = 72;
            // 2.83464567 points per millimetre matches the 72 / 25.4 scale that GetPageSize and
            // SaveNativePageSetup use.
            double mmToDPI = 2.83464567;
            switch (xlPaperSize)
            {
                case XlPaperSize.xlPaperTabloid:
                    pWidth = 11 * dpi;
                    pHeight = 17 * dpi;
                    break;
                case XlPaperSize.xlPaperLedger:
                    pWidth = 17 * dpi;
                    pHeight = 11 * dpi;
                    break;
                case XlPaperSize.xlPaperA3:
                    pWidth = 297 * mmToDPI;
                    pHeight = 420 * mmToDPI;
                    break;
                case XlPaperSize.xlPaperA4:
                    pWidth = 210 * mmToDPI;
                    pHeight = 297 * mmToDPI;
                    break;
                case XlPaperSize.xlPaperA4Small:
                    pWidth = 210 * mmToDPI;
                    pHeight = 297 * mmToDPI;
                    break;
                case XlPaperSize.xlPaperA5:
                    pWidth = 148 * mmToDPI;
                    pHeight = 210 * mmToDPI;
                    break;
                case XlPaperSize.xlPaperB4:
                    pWidth = 250 * mmToDPI;
                    pHeight = 354 * mmToDPI;
                    break;
                case XlPaperSize.xlPaperB5:
                    pWidth = 176 * mmToDPI;
                    pHeight = 250 * mmToDPI;
                    break;
                case XlPaperSize.xlPaperLegal:
                    pWidth = 8.5 * dpi;
                    pHeight = 14 * dpi;
                    break;
                case XlPaperSize.xlPaperStatement:
                    pWidth = 5.5 * dpi;
                    pHeight = 8.5 * dpi;
                    break;
                case XlPaperSize.xlPaperQuarto:
                    pWidth = 215 * mmToDPI;
                    pHeight = 275 * mmToDPI;
                    break;
                case XlPaperSize.xlPaperLetter:
                    pWidth = 8.5 * dpi;
                    pHeight = 11 * dpi;
                    break;
                case XlPaperSize.xlPaperLetterSmall:
                    pWidth = 8.5 * dpi;
                    pHeight = 11 * dpi;
                    break;
                case XlPaperSize.xlPaperExecutive:
                    pWidth = 7.5 * dpi;
                    pHeight = 10.5 * dpi;
                    break;
                case XlPaperSize.xlPaperEnvelope9:
                    pWidth = 3.875 * dpi;
                    pHeight = 8.875 * dpi;
                    break;
                case XlPaperSize.xlPaperEnvelope10:
                    pWidth = 4.125 * dpi;
                    pHeight = 9.5 * dpi;
                    break;
                case XlPaperSize.xlPaperEnvelope11:
                    pWidth = 4.5 * dpi;
                    pHeight = 10.375 * dpi;
                    break;
                case XlPaperSize.xlPaperEnvelope12:
                    pWidth = 4.5 * dpi;
                    pHeight = 11 * dpi;
                    break;
                case XlPaperSize.xlPaperEnvelope14:
                    pWidth = 5 * dpi;
                    pHeight = 11.5 * dpi;
                    break;
                case XlPaperSize.xlPaperEnvelopeB4:
                    pWidth = 250 * mmToDPI;
                    pHeight = 353 * mmToDPI;
                    break;
                case XlPaperSize.xlPaperEnvelopeB5:
                    pWidth = 176 * mmToDPI;
                    pHeight = 250 * mmToDPI;
                    break;
                case XlPaperSize.xlPaperEnvelopeB6:
                    pWidth = 176 * mmToDPI;
                    pHeight = 125 * mmToDPI;
                    break;
                case XlPaperSize.xlPaperEnvelopeC3:
                    pWidth = 324 * mmToDPI;
                    pHeight = 458 * mmToDPI;
                    break;
                case XlPaperSize.xlPaperEnvelopeC4:
                    pWidth = 229 * mmToDPI;
                    pHeight = 324 * mmToDPI;
                    break;
                case XlPaperSize.xlPaperEnvelopeC5:
                    pWidth = 162 * mmToDPI;
                    pHeight = 229 * mmToDPI;
                    break;
                case XlPaperSize.xlPaperEnvelopeC6:
                    pWidth = 114 * mmToDPI;
                    pHeight = 162 * mmToDPI;
                    break;
                case XlPaperSize.xlPaperEnvelopeC65:
                    pWidth = 114 * mmToDPI;
                    pHeight = 229 * mmToDPI;
                    break;
                case XlPaperSize.xlPaperEnvelopeDL:
                    pWidth = 110 * mmToDPI;
                    pHeight = 220 * mmToDPI;
                    break;
                case XlPaperSize.xlPaperEnvelopeItaly:
                    pWidth = 110 * mmToDPI;
                    pHeight = 230 * mmToDPI;
                    break;
                case XlPaperSize.xlPaperEnvelopeMonarch:
                    pWidth = 3.875 * dpi;
                    pHeight = 7.5 * dpi;
                    break;
                case XlPaperSize.xlPaperEnvelopePersonal:
                    pWidth = 3.625 * dpi;
                    pHeight = 6.5 * dpi;
                    break;
                case XlPaperSize.xlPaperFanfoldLegalGerman:
                    pWidth = 8.5 * dpi;
                    pHeight = 13 * dpi;
                    break;
                case XlPaperSize.xlPaperFolio:
                    pWidth = 8.5 * dpi;
                    pHeight = 13 * dpi;
                    break;
                case XlPaperSize.xlPaperNote:
                    pWidth = 8.5 * dpi;
                    pHeight = 11 * dpi;
                    break;
                case XlPaperSize.xlPaperFanfoldStdGerman:
                    pWidth = 8.5 * dpi;
                    pHeight = 12 * dpi;
                    break;
                case XlPaperSize.xlPaperFanfoldUS:
                    pWidth = 14.875 * dpi;
                    pHeight = 11 * dpi;
                    break;
                case XlPaperSize.xlPaper10x14:
                    pWidth = 10 * dpi;
                    pHeight = 14 * dpi;
                    break;
                case XlPaperSize.xlPaper11x17:
                    pWidth = 11 * dpi;
                    pHeight = 17 * dpi;
                    break;
                case XlPaperSize.xlPaperCsheet:
                    pWidth = 17 * dpi;
                    pHeight = 22 * dpi;
                    break;
                case XlPaperSize.xlPaperDsheet:
                    pWidth = 22 * dpi;
                    pHeight = 34 * dpi;
                    break;
                case XlPaperSize.xlPaperEsheet:
                    pWidth = 34 * dpi;
                    pHeight = 44 * dpi;
                    break;
                // Gives 0 x 0, but both callers in this class skip the call for xlPaperUser and
                // keep 612 x 792.
                case XlPaperSize.xlPaperUser:
                    pWidth = 0;
                    pHeight = 0;
                    break;
                // Any size not listed is reported as code 1 with letter dimensions, 612 x 792.
                default:
                    xlPaperSizeValue = 1;
                    pHeight = 792;
                    pWidth = 612;
                    break;
            }
            return xlPaperSizeValue;
        }
       
        /// <summary>
        /// Sets the mode from the document's stored data. "0" means native, and "2" means global,
        /// with the name from element 1 or "Global" when there is only one element. Any other
        /// value, including "1", means custom. With no stored data the base InitWithDefault runs,
        /// and with no document the mode becomes global.
        /// </summary>
        private void LoadUsePageSetup(ExcelNativeDoc pExcelNativeDoc)
        {
            if (pExcelNativeDoc != null)
            {
                string[] usePageSetupData = pExcelNativeDoc.GetNativeData(EXCEL_USE_PAGE_SETUP);
                if (usePageSetupData != null)
                {
                    string usePageSetup = usePageSetupData[0];
                    Set("UsePageSetup", usePageSetup);
                    if (usePageSetup == "0")
                    {
                        m_epbPageSetupType = pbPageSetupTypeEnu.pbNoPageSetup;
                    }
                    else if (usePageSetup == "2")
                    {
                        m_epbPageSetupType = pbPageSetupTypeEnu.pbGlobalPageSetup;
                        string globalPageSetupSelected = "Global";
                        if (usePageSetupData.Length > 1)
                        {
                            globalPageSetupSelected = usePageSetupData[1];
                        }
                        Set("GlobalPageSetupSelected", globalPageSetupSelected);
                    }
                    else
                    {
                        m_epbPageSetupType = pbPageSetupTypeEnu.pbCustomPageSetup;
                    }
                }
                else
                {
                    InitWithDefault();
                }
            }
            else
            {
                m_epbPageSetupType = pbPageSetupTypeEnu.pbGlobalPageSetup;
            }
        }
        /// <summary>
        /// Takes the registry value, or pDefaultValue when it is absent. A value that is not a
        /// string fails the cast and also falls back to the default, and a null result leaves the
        /// setting unchanged.
        /// </summary>
        private void LoadSetting(string pKey, object pDefaultValue)
        {
            string sValue = null;
            try
            {
                sValue = (string)m_oRegKey.GetValue(pKey, pDefaultValue);
            }
            catch (Exception)
            {
                sValue = (string)pDefaultValue;
            }
            if (sValue != null)
            {
                Set(pKey, sValue);
            }
        }
        /// <summary>
        /// Sets the mode from "UsePageSetup" with the same mapping as LoadUsePageSetup, then stores
        /// it with the global setup name as a two-element array. With a null document neither the
        /// mode nor the stored data changes.
        /// </summary>
        private void SaveUsePageSetup(ExcelNativeDoc pExcelNativeDoc)
        {
            if (pExcelNativeDoc != null)
            {
                string[] usePageSetupData = new string[2];
                string usePageSetup = GetString("UsePageSetup");
                string globalPageSetupSelected = GetString("GlobalPageSetupSelected");
                if (usePageSetup == "0")
                {
                    m_epbPageSetupType = pbPageSetupTypeEnu.pbNoPageSetup;
                }
                else if (usePageSetup == "2")
                {
                    m_epbPageSetupType = pbPageSetupTypeEnu.pbGlobalPageSetup;
                }
                else
                {
                    m_epbPageSetupType = pbPageSetupTypeEnu.pbCustomPageSetup;
                }
                usePageSetupData[0] = usePageSetup;
                usePageSetupData[1] = globalPageSetupSelected;
                pExcelNativeDoc.SetNativeData(EXCEL_USE_PAGE_SETUP, usePageSetupData);
            }
        }
        /// <summary>
        /// Stores each value under its own prefixed key, so the order here does not matter. The
        /// packed list, built only when UseDistillery is on, follows PersistantList order.
        /// </summary>
        private bool SaveCustomPageSetup(ExcelNativeDoc pExcelNativeDoc)
        {
            try
            {
                m_epbPageSetupType = pbPageSetupTypeEnu.pbCustomPageSetup;
                SaveCustomSetting(pExcelNativeDoc, "PaperMarginBottom");
                SaveCustomSetting(pExcelNativeDoc, "PaperMarginTop");
                SaveCustomSetting(pExcelNativeDoc, "PaperMarginRight");
                SaveCustomSetting(pExcelNativeDoc, "PaperMarginLeft");
                SaveCustomSetting(pExcelNativeDoc, "PaperMarginHeader");
                SaveCustomSetting(pExcelNativeDoc, "PaperMarginFooter");
                SaveCustomSetting(pExcelNativeDoc, "UseStandardMargins");
                SaveCustomSetting(pExcelNativeDoc, "UseZoom");
                SaveCustomSetting(pExcelNativeDoc, "Zoom");
                SaveCustomSetting(pExcelNativeDoc, "FitToPagesTall");
                SaveCustomSetting(pExcelNativeDoc, "FitToPagesWide");
                SaveCustomSetting(pExcelNativeDoc, "DrawingColor");
                SaveCustomSetting(pExcelNativeDoc, "DraftQuality");
                SaveCustomSetting(pExcelNativeDoc, "PrintCellErrors");
                SaveCustomSetting(pExcelNativeDoc, "PrintComments");
                SaveCustomSetting(pExcelNativeDoc, "PrintGridlines");
                SaveCustomSetting(pExcelNativeDoc, "ChartSize");
                SaveCustomSetting(pExcelNativeDoc, "PlotSizeType");
                SaveCustomSetting(pExcelNativeDoc, "MediaName");
                SaveCustomSetting(pExcelNativeDoc, "PageOrientation");
                SaveCustomSetting(pExcelNativeDoc, "PaperWidth");
                SaveCustomSetting(pExcelNativeDoc, "PaperHeight");

                if (UseDistillery)
                {
                    string[] list = (from p in PersistantList
                                     select GetString(p)).ToArray();
                    pExcelNativeDoc.SetNativeData(EXCEL_PAGE_SETUP, list);
                }

                return true;
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "SaveCustomPageSetup()", null, ex);
                return false;
            }
        }
        /// <summary>
        /// Each value is stored as a one-element array, the shape GetCustomSetting reads back
        /// through element 0.
        /// </summary>
        private void SaveCustomSetting(ExcelNativeDoc pExcelNativeDoc, string sSettingName)
        {
            string[] sArray = new string[1];
            sArray[0] = GetString(sSettingName);
            pExcelNativeDoc.SetNativeData(PREF + sSettingName, sArray);
        }
        /// <summary>
        /// Writes one setting to the registry key when its value is not null. Any exception,
        /// including a closed or null key, is ignored.
        /// </summary>
        private void SaveSetting(string pKey)
        {
            string sValue = GetString(pKey);
            if (sValue != null)
            {
                try
                {
                    m_oRegKey.SetValue(pKey, sValue);
                }
                catch (Exception)
                {
                }
            }
        }
        #endregion Private Methods
    }
}
