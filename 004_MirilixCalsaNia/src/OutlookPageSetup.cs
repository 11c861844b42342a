/*
 * Holds page-setup settings for Word documents and moves them among several places: the document's
 * Word PageSetup, native-data entries stored with the document, per-user registry values, global
 * setups kept by the base class, and the printer driver. Initialize picks a mode (native, custom
 * or global) from stored data or from the caller, fills the settings through the base class's Set,
 * and then calls UpdateSettings. Update writes the mode back and, for custom or global, the values
 * too. SaveNativePageSetup pushes the current settings into Word, the printer and the job options
 * before a job. GetNativePageSetup and GetFromDocument capture Word's values into private fields,
 * which ResetSettings and SetDocument later write back. Sizes and margins are in points, 72 per
 * inch.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using Microsoft.Office.Interop.Word;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using SelviDex;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Logger;

namespace Mirilix.CalsaNia
{
    public class OutlookPageSetup : APageSetup
    {
        /// <summary>
        /// Per-user registry path opened by LoadDefaultGlobalPageSetup. It changes with whatever
        /// ProductYear the brand object returns, so values saved under one year's path are not read
        /// under another.
        /// </summary>
        private static readonly string PLUGINS_OUTLOOK_PAGE_SETTINGS_KEY =
            @"Software\Mirilix Software\" + UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Plugins\Office\Outlook";

        /// <summary>
        /// Prefix for log messages from this class; method names are appended directly to it.
        /// </summary>
        private const string CLASS_NAME = @"DrareTix.OutlookPageSetup";

        /// <summary>
        /// Keys used with the base class's Set and Get. Except MEDIAS and NATIVE_UNIT, these keys
        /// also name the registry values and fill slots 1 to 15 of the custom native-data array.
        /// </summary>
        public const string PAPER_MARGIN_TOP = "PaperMarginTop";
        public const string PAPER_MARGIN_BOTTOM = "PaperMarginBottom";
        public const string PAPER_MARGIN_LEFT = "PaperMarginLeft";
        public const string PAPER_MARGIN_RIGHT = "PaperMarginRight";
        public const string USE_STANDARD_MARGINS = "UseStandardMargins";
        public const string PAPER_GUTTER = "PaperGutter";
        public const string PAPER_GUTTER_POSITION = "PaperGutterPosition";
        public const string PAGE_ORIENTATION = "PageOrientation";
        public const string MEDIAS = "Medias";
        public const string PLOT_SIZE_TYPE = "PlotSizeType";
        public const string MEDIA_NAME = "MediaName";
        public const string PAPER_WIDTH = "PaperWidth";
        public const string PAPER_HEIGHT = "PaperHeight";
        public const string PAPER_SCALE_TYPE = "PaperScaleType";
        public const string DRAWING_COLOR = "DrawingColor";
        public const string UNITS = "Units";
        public const string NATIVE_UNIT = "NativeUnit";

        // Defaults
        private const string DEFAULT_USE_PAGE_SETUP = "0";
        /// <summary>
        /// Default margins in points: 72 is one inch for top and bottom, and 90 is 1.25 inches for
        /// left and right. GetNativePageSetup falls back to the same figures when Word's margins
        /// can't be read.
        /// </summary>
        private const string DEFAULT_PAPER_MARGIN_TOP = "72";
        private const string DEFAULT_PAPER_MARGIN_BOTTOM = "72";
        private const string DEFAULT_PAPER_MARGIN_LEFT = "90";
        private const string DEFAULT_PAPER_MARGIN_RIGHT = "90";
        private const string DEFAULT_USE_STANDARD_MARGINS = "0";
        private const string DEFAULT_PAPER_GUTTER = "0";
        /// <summary>
        /// Gutter positions are kept as text. This "Left" value is also a case label when mapping
        /// to and from WdGutterStyle, so changing it changes the stored text as well.
        /// </summary>
        private const string DEFAULT_PAPER_GUTTER_POSITION = "Left";
        private const string DEFAULT_MULTIPLE_PAGES = "0";
        private const string DEFAULT_BOOK_FOLD_PAGES = "0";
        private const string DEFAULT_PLOT_SIZE_TYPE = "0";
        private const string DEFAULT_MEDIA_NAME = "MediaName";
        /// <summary>
        /// 612 x 792 points is 8.5 x 11 inches, the same letter size that GetNativePageSetup and
        /// ZoomPaper fall back to.
        /// </summary>
        private const string DEFAULT_PAPER_WIDTH = "612";
        private const string DEFAULT_PAPER_HEIGHT = "792";
        private const string DEFAULT_PAGE_ORIENTATION = "0";
        private const string DEFAULT_PAPER_SCALE_TYPE = "0";
        private const string DEFAULT_UNITS = "0";
        private const string DEFAULT_DRAWING_COLOR = "0";

        /// <summary>
        /// Names of the two native-data entries on the document. The first holds the mode code and
        /// the global setup name; the second holds the 16-slot custom setup array.
        /// </summary>
        private const string OUTLOOK_USE_PAGE_SETUP = "PltSel";
        private const string OUTLOOK_PAGE_SETUP = "Plots";

        /// <summary>
        /// Length of the custom setup array. Slot 0 is left empty and slots 1 to 15 hold one
        /// setting each, so GetCustomPageSetup rejects any stored array shorter than this.
        /// </summary>
        private const int MAX_PAGE_SETUP_SETTINGS = 16;
        /// <summary>
        /// SaveNativePageSetup resizes the Word page only when both sides are at most this many
        /// inches, which is 22 * 72 = 1584 points.
        /// </summary>
        private const double OUTLOOK_MAX_PAGE_SIZE = 22.0;  // Inches

        /// <summary>
        /// Media list from GetMediaList, set by Initialize. IsPageSizeInPrinter walks it, so
        /// calling that method before Initialize ends in its catch and returns 0.
        /// </summary>
        private List<Media> m_oMediaList;
        /// <summary>
        /// Registry key opened by LoadDefaultGlobalPageSetup, read by LoadSetting and written by
        /// SaveSetting; it is null until that first call.
        /// </summary>
        private RegistryKey m_oRegKey;

        /// <summary>
        /// Set only by the Initialize overload that takes a type. While true, Initialize keeps the
        /// preset mode instead of reading the document's stored mode, and nothing in this class
        /// sets it back to false.
        /// </summary>
        private bool m_bForceSettings;
        /// <summary>
        /// Snapshot of Word's orientation, paper size and page size. GetNativePageSetup or
        /// GetFromDocument take it, and ResetSettings or SetDocument write it back. The Length
        /// field holds Word's PageWidth and the Height field holds its PageHeight, in points.
        /// </summary>
        private int m_iOrientation;
        private int m_iPrinterPaperSize;
        private float m_fPrinterPaperLength;
        private float m_fPrinterPaperHeight;

        /// <summary>
        /// Margins in points, captured by GetFromDocument and restored only by SetDocument.
        /// </summary>
        private float m_fLeftMargin;
        private float m_fRightMargin;
        private float m_fTopMargin;
        private float m_fBottomMargin;
        /// <summary>
        /// Word section whose PageSetup the native reads and writes use. It is 1-based like Word's
        /// Sections collection and defaults to 1.
        /// </summary>
        private int m_iSection;

        /// <summary>
        /// Copy of the native document's CurrentPageType, taken during Initialize and returned by
        /// CurrentPageType.
        /// </summary>
        private string m_sCurrentPageType;

        public OutlookPageSetup() : base()
        {
            m_sCurrentPageType = string.Empty;
            m_bForceSettings = false;
            m_oRegKey = null;
            m_fPrinterPaperHeight = 0;
            m_fPrinterPaperLength = 0;
            m_fLeftMargin = 0;
            m_fRightMargin = 0;
            m_fTopMargin = 0;
            m_fBottomMargin = 0;
            m_iSection = 1;
            m_oMediaList = null;
        }

        /// <summary>
        /// Lets other classes in the assembly choose the section that Initialize and
        /// GetCustomPageSetup pass to GetNativePageSetup.
        /// </summary>
        internal int Section
        {
            get => m_iSection;
            set => m_iSection = value;
        }

        /// <summary>
        /// Loads global setups, decides the mode, fills the settings for that mode and publishes
        /// them through UpdateSettings, returning whether the chosen source was read. The mode is
        /// recorded in UsePageSetup as "0" for native, "1" for custom or "2" for global. Any
        /// exception is logged and yields false, except a COMException with HRESULT 0x80010001,
        /// which is rethrown so the caller sees it.
        /// </summary>
        public override bool Initialize(ANativeDoc pNativeDoc)
        {
            try
            {
                // Cleared first, so a failure before any mode branch runs leaves the instance
                // marked uninitialized.
                m_bIsInitialed = false;

                // Runs on every call, whatever mode is chosen afterwards.
                LoadGlobalPageSetups(pNativeDoc);

                // This cast throws for any other ANativeDoc type; that is not a COMException, so
                // it is logged and the method returns false.
                OutlookNativeDoc oOutlookNativeDoc = (OutlookNativeDoc)pNativeDoc;

                // If m_bForceSettings is true, we want to ignore
                // the pNativeDoc which was passed in as it may have 
                // it's own values, and use the globals/defaults instead
                if (m_bForceSettings == false)
                {
                    LoadUsePageSetup(oOutlookNativeDoc);
                }

                // The media list is stored in the settings under MEDIAS, and also kept in
                // m_oMediaList for IsPageSizeInPrinter.
                m_oMediaList = GetMediaList();

                m_sCurrentPageType = pNativeDoc.CurrentPageType;

                Set(MEDIAS, m_oMediaList);

                // Records Word's measurement unit as a UnitHandlingEnum integer. For any unit not
                // listed, or when there is no Word document, NATIVE_UNIT keeps whatever value it
                // had.
                if (oOutlookNativeDoc.WordDoc != null)
                    switch (oOutlookNativeDoc.WordDoc.Application.Options.MeasurementUnit)
                    {
                        case WdMeasurementUnits.wdInches:
                            Set(NATIVE_UNIT, (int)UnitHandlingEnum.Inches);
                            break;

                        case WdMeasurementUnits.wdPicas:
                            Set(NATIVE_UNIT, (int)UnitHandlingEnum.Picas);
                            break;

                        case WdMeasurementUnits.wdPoints:
                            Set(NATIVE_UNIT, (int)UnitHandlingEnum.Points);
                            break;

                        case WdMeasurementUnits.wdMillimeters:
                            Set(NATIVE_UNIT, (int)UnitHandlingEnum.MM);
                            break;

                        case WdMeasurementUnits.wdCentimeters:
                            Set(NATIVE_UNIT, (int)UnitHandlingEnum.CM);
                            break;
                    }

                // m_epbPageSetupType comes from LoadUsePageSetup, or from the caller when
                // m_bForceSettings is set.
                switch (m_epbPageSetupType)
                {
                    case pbPageSetupTypeEnu.pbNativePageSetup:
                        m_bIsInitialed = 
                            GetNativePageSetup((OutlookNativeDoc)pNativeDoc, m_iSection);

                        Set("UsePageSetup", DEFAULT_USE_PAGE_SETUP);
                        break;

                    case pbPageSetupTypeEnu.pbCustomPageSetup:
                        m_bIsInitialed = 
                            GetCustomPageSetup((OutlookNativeDoc)pNativeDoc);

                        Set("UsePageSetup", "1");
                        break;

                    case pbPageSetupTypeEnu.pbGlobalPageSetup:
                        // A missing, empty or unknown name falls back to "Global". For example, a
                        // stored name that ContainsGlobalPageSetup no longer finds resolves to
                        // "Global".
                        string sGlobalName = GetString("GlobalPageSetupSelected");

                        if (sGlobalName == null || 
                            sGlobalName == string.Empty || 
                            ContainsGlobalPageSetup(sGlobalName) == false
                           )
                        {
                            sGlobalName = "Global";
                        }

                        m_bIsInitialed = GetGlobalPageSetup(sGlobalName);

                        // Fallback to native if global invalid
                        if (m_bIsInitialed)
                        {
                            // Only a global setup that was read successfully is recorded as the
                            // selected one.
                            Set("GlobalPageSetupSelected", sGlobalName);
                            Set("UsePageSetup", "2");
                        }
                        else
                        {
                            // If even that global setup can't be read, the mode itself switches to
                            // native, so the typed Initialize overload then reports false.
                            m_epbPageSetupType = pbPageSetupTypeEnu.pbNativePageSetup;
                            m_bIsInitialed = 
                                GetNativePageSetup((OutlookNativeDoc)pNativeDoc, m_iSection);

                            Set("UsePageSetup", "0");
                        }
                        break;

                }

                // Runs for every mode, including the native fallback, before the result is
                // returned.
                UpdateSettings();
                return m_bIsInitialed;
            }
            catch (Exception oException)
            {
                COMException oComException = oException as COMException;

                if ( oComException != null && (oComException.HResult == unchecked((int)0x80010001)) )
                {
                    throw;
                }

                PushbuttonPub.log.Err(CLASS_NAME + "Initialize()", null, oException);

                return false;
            }
        }

        /// <summary>
        /// Loads global setups and switches to the named one. On success the mode becomes global,
        /// UsePageSetup and GlobalPageSetupSelected record it, and UpdateSettings runs. On failure
        /// the mode is left as it was, UpdateSettings is not called, and the method returns false.
        /// </summary>
        public override bool InitalizeGlobal(ANativeDoc pNativeDoc, string pName)
        {
            LoadGlobalPageSetups(pNativeDoc);

            if (GetGlobalPageSetup(pName))
            {
                m_epbPageSetupType = pbPageSetupTypeEnu.pbGlobalPageSetup;

                Set("UsePageSetup", "2");
                Set("GlobalPageSetupSelected", pName);

                UpdateSettings();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Forces a mode by presetting m_epbPageSetupType and setting m_bForceSettings, so
        /// Initialize skips the document's stored mode. It returns true only if Initialize succeeds
        /// and the mode did not change along the way. For example, asking for global when no global
        /// setup can be read makes Initialize fall back to native, so this returns false even
        /// though native settings were loaded.
        /// </summary>
        public override bool Initialize(ANativeDoc pNativeDoc, pbPageSetupTypeEnu pPageSetupTypeEnu)
        {
            m_epbPageSetupType = pPageSetupTypeEnu;
            m_bForceSettings = true;

            m_bIsInitialed = Initialize(pNativeDoc) && (m_epbPageSetupType == pPageSetupTypeEnu);

            return m_bIsInitialed;
        }

        public override string CurrentPageType => m_sCurrentPageType;

        public override string NativePageSetupName => @"Native (Outlook)";

        public override string GlobalXMLFileName => @"Outlook.plugin.xml";

        public override void Restore()
        {
        }

        public override void SetMedia(Media pMedia)
        {
        }

        public override string ToString()
        {
            return base.ToString();
        }

        /// <summary>
        /// Writes the settings back to the document for the current mode. SaveUsePageSetup runs
        /// first and resets m_epbPageSetupType from the UsePageSetup setting, so the switch acts on
        /// that setting rather than on the mode Initialize picked. Native mode stores nothing
        /// beyond the mode record. m_bIsInitialed becomes true whatever the result.
        /// </summary>
        protected override bool Update(ANativeDoc pNativeDoc)
        {
            bool bResult = false;
            OutlookNativeDoc pOutlookNativeDoc = (OutlookNativeDoc)pNativeDoc;

            SaveUsePageSetup(pOutlookNativeDoc);

            switch (m_epbPageSetupType)
            {
                case pbPageSetupTypeEnu.pbCustomPageSetup:
                    bResult = SaveCustomPageSetup(pOutlookNativeDoc);
                    break;

                case pbPageSetupTypeEnu.pbGlobalPageSetup:
                    // The current named setup is copied into the global store before all global
                    // setups are saved.
                    SetGlobalPageSetup(m_sCurrentPageSetup);
                    bResult = SaveGlobalPageSetups(pNativeDoc);
                    break;

                case pbPageSetupTypeEnu.pbNativePageSetup:
                    bResult = true;
                    break;
            }

            UpdateSettings();

            m_bIsInitialed = true;

            return bResult;
        }

        /// <summary>
        /// Chooses the mode from the document's OUTLOOK_USE_PAGE_SETUP entry. Slot 0 "0" means
        /// native; "2" means global, with the name in slot 1, or "Global" when there is no slot 1;
        /// any other text means custom. A document with no entry is treated as native, while a null
        /// document is treated as global. The raw code is also copied into UsePageSetup.
        /// </summary>
        private void LoadUsePageSetup(OutlookNativeDoc pOutlookNativeDoc)
        {
            if (pOutlookNativeDoc != null)
            {
                string[] rgsArgs = pOutlookNativeDoc.GetNativeData(OUTLOOK_USE_PAGE_SETUP);

                if (rgsArgs != null)
                {
                    string sUsePageSetup = rgsArgs[0];

                    Set("UsePageSetup", sUsePageSetup);

                    if (sUsePageSetup == "0")
                    {
                        m_epbPageSetupType = pbPageSetupTypeEnu.pbNativePageSetup;
                    }
                    else if (sUsePageSetup == "2")
                    {
                        m_epbPageSetupType = pbPageSetupTypeEnu.pbGlobalPageSetup;

                        string sGlobalName = "Global";

                        if (rgsArgs.Length > 1)
                        {
                            sGlobalName = rgsArgs[1];
                        }

                        Set("GlobalPageSetupSelected", sGlobalName);
                    }
                    else
                    {
                        m_epbPageSetupType = pbPageSetupTypeEnu.pbCustomPageSetup;
                    }
                }
                else
                {
                    m_epbPageSetupType = pbPageSetupTypeEnu.pbNativePageSetup;
                }
            }
            else
            {
                m_epbPageSetupType = pbPageSetupTypeEnu.pbGlobalPageSetup;
            }
        }

        /// <summary>
        /// Writes a two-slot entry: slot 0 holds the UsePageSetup code and slot 1 the
        /// GlobalPageSetupSelected value. It also sets m_epbPageSetupType from the code using the
        /// same mapping as LoadUsePageSetup, so reading the entry back gives the same mode. A null
        /// document changes nothing.
        /// </summary>
        private void SaveUsePageSetup(OutlookNativeDoc pOutlookNativeDoc)
        {
            if (pOutlookNativeDoc != null)
            {
                string[] rgsArgs = new string[2];

                string sUsePageSetup = GetString("UsePageSetup");
                string sGlobal = GetString("GlobalPageSetupSelected");

                if (sUsePageSetup == "0")
                {
                    m_epbPageSetupType = pbPageSetupTypeEnu.pbNativePageSetup;
                }
                else if (sUsePageSetup == "2")
                {
                    m_epbPageSetupType = pbPageSetupTypeEnu.pbGlobalPageSetup;
                }
                else
                {
                    m_epbPageSetupType = pbPageSetupTypeEnu.pbCustomPageSetup;
                }

                rgsArgs[0] = sUsePageSetup;
                rgsArgs[1] = sGlobal;

                pOutlookNativeDoc.SetNativeData(OUTLOOK_USE_PAGE_SETUP, rgsArgs);
            }
        }

        /// <summary>
        /// Stores the current settings as the document's custom setup and marks the mode as custom.
        /// The slot order must match GetCustomPageSetup, which reads the same indexes back; slot 0
        /// is written empty and never read.
        /// </summary>
        private bool SaveCustomPageSetup(OutlookNativeDoc pOutlookNativeDoc)
        {
            try
            {
                m_epbPageSetupType = pbPageSetupTypeEnu.pbCustomPageSetup;

                string[] rgsArgs = new string[MAX_PAGE_SETUP_SETTINGS];

                rgsArgs[0] = "";
                rgsArgs[1] = GetString(PAPER_MARGIN_TOP);
                rgsArgs[2] = GetString(PAPER_MARGIN_BOTTOM);
                rgsArgs[3] = GetString(PAPER_MARGIN_LEFT);
                rgsArgs[4] = GetString(PAPER_MARGIN_RIGHT);
                rgsArgs[5] = GetString(USE_STANDARD_MARGINS);
                rgsArgs[6] = GetString(PAPER_GUTTER);
                rgsArgs[7] = GetString(PAPER_GUTTER_POSITION);
                rgsArgs[8] = GetString(PAGE_ORIENTATION);
                rgsArgs[9] = GetString(PLOT_SIZE_TYPE);
                rgsArgs[10] = GetString(MEDIA_NAME);
                rgsArgs[11] = GetString(PAPER_WIDTH);
                rgsArgs[12] = GetString(PAPER_HEIGHT);
                rgsArgs[13] = GetString(UNITS);
                rgsArgs[14] = GetString(PAPER_SCALE_TYPE);
                rgsArgs[15] = GetString(DRAWING_COLOR);

                pOutlookNativeDoc.SetNativeData(OUTLOOK_PAGE_SETUP, rgsArgs);

                return true;
            }
            catch (Exception oException)
            {
                PushbuttonPub.log.Err(CLASS_NAME + @"SaveCustomPageSetup()", null, oException);

                return false;
            }
        }

        /// <summary>
        /// Reports whether the configured paper differs from Word's current page, but only when the
        /// paper scale type is 0; any other scale type returns false. Width and height are swapped
        /// for landscape before an exact comparison. Example: 612 x 792 in landscape becomes 792 x
        /// 612, and a Word page of 792 x 612 then gives false.
        /// </summary>
        internal bool ZoomPaper(OutlookNativeDoc pOutlookNativeDoc, int pSection)
        {
            _Document wordDoc = pOutlookNativeDoc.WordDoc;

            int nPaperScaleType = GetInt(PAPER_SCALE_TYPE);

            if (nPaperScaleType == 0)
            {
                double PaperSizeWidth = GetDouble(PAPER_WIDTH);
                double PaperSizeHeight = GetDouble(PAPER_HEIGHT);

                WdOrientation wdOrient = (WdOrientation)GetInt(PAGE_ORIENTATION);

                if (wdOrient == WdOrientation.wdOrientLandscape)
                {
                    double dTemp = PaperSizeWidth;

                    PaperSizeWidth = PaperSizeHeight;
                    PaperSizeHeight = dTemp;
                }

                // Letter size in points is used if Word's page size can't be read.
                double docWidth = 612.0, docHeight = 792.0;

                try
                {
                    docWidth = wordDoc.PageSetup.PageWidth;
                    docHeight = wordDoc.PageSetup.PageHeight;
                }
                catch (Exception) { }


                if ((PaperSizeWidth == docWidth) && (PaperSizeHeight == docHeight))
                {
                    return false;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// True when the page size should come from Word rather than from the settings: always in
        /// native mode, and otherwise only when PLOT_SIZE_TYPE equals NativePaperSize.
        /// </summary>
        internal bool UseNativePageSize()
        {
            if (m_epbPageSetupType == pbPageSetupTypeEnu.pbNativePageSetup)
            {
                return true;
            }
            int nPlotSizeType = GetInt(PLOT_SIZE_TYPE);

            if (nPlotSizeType == (int)pbOutlookPlotSizeTypeEnu.NativePaperSize)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the configured paper size turned to the stored orientation. Sizes are stored
        /// with the smaller side as width, and an orientation of "1" swaps them. Example: 612 x 792
        /// with orientation "1" returns width 792 and height 612. Any other value, including one
        /// not held as a string, leaves them unswapped.
        /// </summary>
        public 
            void GetPageSize(out double pPageWidth, out double pPageHeight)
        {
            pPageWidth = GetDouble(PAPER_WIDTH);
            pPageHeight = GetDouble(PAPER_HEIGHT);

            string sOrient = Get(PAGE_ORIENTATION) as string;

            if (sOrient == "1")
            {
                double dTemp = pPageWidth;

                pPageWidth = pPageHeight;
                pPageHeight = dTemp;
            }
       }

        /// <summary>
        /// Offsets taken from the settings: left is the left margin, and top is paper height minus
        /// the top margin. Example: height 792 with a top margin of 72 gives top 720, and a left
        /// margin of 90 gives left 90. Orientation is not applied here.
        /// </summary>
        public 
            void GetPageOffsets(OutlookNativeDoc pOutlookNativeDoc, out double pLeft, out double pTop)
        {
            double paperHeight = GetDouble(PAPER_HEIGHT);
            double paperMarginLeft = GetDouble(PAPER_MARGIN_LEFT);
            double paperMarginTop = GetDouble(PAPER_MARGIN_TOP);

            pLeft = paperMarginLeft;
            pTop = (paperHeight - paperMarginTop);
        }

        /// <summary>
        /// Checks whether Word's first-section page matches any media in m_oMediaList within 2
        /// points on each side, in either orientation; media sizes are taken as inches and
        /// multiplied by 72. It returns 1 on a match, -1 when nothing matches, and 0 when anything
        /// throws. Example: an 8.5 x 11 media is 612 x 792 points, so Word pages of 792 x 612 or
        /// 611 x 793 both match.
        /// </summary>
        public 
            int IsPageSizeInPrinter(OutlookNativeDoc pOutlookNativeDoc)
        {
            try
            {
                _Document wordDoc = pOutlookNativeDoc.WordDoc;

                PageSetup pageSetup = wordDoc.Sections.First.PageSetup;

                double height = pageSetup.PageHeight;
                double width = pageSetup.PageWidth;

                bool bFoundMatch = false;

                foreach (Media oMedia in m_oMediaList)
                {
                    // Convert inches to points for comparison purposes.
                    double dMediaW = (oMedia.Width) * 72;
                    double dMediaH = (oMedia.Height) * 72;

                    if ((Math.Abs(height - dMediaH) < 2.0 && Math.Abs(width - dMediaW) < 2.0) ||
                        (Math.Abs(height - dMediaW) < 2.0 && Math.Abs(width - dMediaH) < 2.0)
                       )
                    {
                        bFoundMatch = true;
                        break;
                    }
                }

                if (bFoundMatch)
                {
                    PushbuttonPub.log.Debug(null, @"Found Matching Media");

                    return 1;
                }

                PushbuttonPub.log.Debug(null, @"Matching Media NOT Found");

                return -1;
            }
            catch (Exception oException)
            {
                PushbuttonPub.log.Err(null, null, oException);

                return 0; // use default
            }
        }

        /// <summary>
        /// Pushes the settings into Word's PageSetup, the printer driver page size and pJobOptions
        /// before a job, taking one of three branches: manual scale, native page size or user size.
        /// Every path returns 0. Errors inside the settings block are logged by message and the
        /// method still returns. Errors before that block, such as a failed Plugin cast or section
        /// lookup, go to the outer catch. Begin is paired with End in the finally block.
        /// </summary>
        public int SaveNativePageSetup(
            OutlookNativeDoc pOutlookNativeDoc, int pSection, bool pSilent, double version, JobOpts pJobOptions)
        {
            try //CATCH ALL
            {
                PushbuttonPub.log.Begin(CLASS_NAME + @"SaveNativePageSetup()");

                double nWidth = 0;
                double nHeight = 0;
                double top = 0;
                double bottom = 0;
                double left = 0;
                double right = 0;
                int nDrawingColorIndex = 0;

                OutlookPlugin pOutlookPlugin = (OutlookPlugin)pOutlookNativeDoc.Plugin;
                _Document wordDoc = pOutlookNativeDoc.WordDoc;

                PageSetup pageSetup;

                // A specific section's PageSetup is used only when pSection is within 1..Count and
                // the document has more than one section; otherwise the document-level PageSetup
                // is used. Example: pSection 2 in a three-section document uses Sections[2], while
                // any pSection in a one-section document uses wordDoc.PageSetup.
                if(pSection >= 1 &&
                    pSection <= wordDoc.Sections.Count &&
                    wordDoc.Sections.Count != 1)
                {
                    pageSetup = wordDoc.Sections[pSection].PageSetup;
                }
                else
                {
                    pageSetup = wordDoc.PageSetup;
                }

                PushbuttonPub.log.Debug(null, "Aquired PageSetup Object");

                try //CATCH UNKNOWN
                {
                    nWidth = GetDouble(PAPER_WIDTH);
                    nHeight = GetDouble(PAPER_HEIGHT);

                    top = GetDouble(PAPER_MARGIN_TOP);
                    bottom = GetDouble(PAPER_MARGIN_BOTTOM);
                    left = GetDouble(PAPER_MARGIN_LEFT);
                    right = GetDouble(PAPER_MARGIN_RIGHT);

                    nDrawingColorIndex = GetInt(DRAWING_COLOR);

                    // Only a DRAWING_COLOR of 3 selects high print quality; every other value,
                    // including the default 0, selects normal.
                    if(nDrawingColorIndex == 3)
                    {
                        nDrawingColorIndex = (int)pbPrintQualityLevelEnu.High;
                    }
                    else
                    {
                        nDrawingColorIndex = (int) pbPrintQualityLevelEnu.Normal;
                    }

                    int nPaperScaleType = GetInt(PAPER_SCALE_TYPE);
                    WdOrientation wdOrient = (WdOrientation)GetInt(PAGE_ORIENTATION);
                    WdOrientation nativeOrient = pageSetup.Orientation;

                    // Job orientation code taken from Word's current orientation: 0 for portrait
                    // and 3 for anything else. The manual branch does not use it and sends 0
                    // instead.
                    int orient;

                    if(nativeOrient == WdOrientation.wdOrientPortrait)
                    {
                        orient = 0;
                    }
                    else //Landscape
                    {
                        orient = 3;
                    }

                    // Manual scale: the configured size, swapped for landscape, goes to the
                    // printer driver first. Word's page is then set to that size in portrait, so
                    // the sides are already turned. Example: 612 x 792 in landscape sends 792 x
                    // 612 to the driver and sets a portrait page 792 points wide.
                    if(nPaperScaleType == (int)pbOutlookPaperScaleTypeEnu.Manual)
                    {
                        if(wdOrient == WdOrientation.wdOrientLandscape)
                        {
                            double dTemp = nWidth;

                            nWidth = nHeight;
                            nHeight = dTemp;
                        }

                        PushbuttonPub.SetPrinterPageSizeEx(
                            nWidth, 
                            nHeight, 
                            0, 
                            1200,
                            nDrawingColorIndex);  //use User size from Print Driver

                        // Lets pending window messages run after the driver size change and before
                        // Word's page is touched.
                        System.Windows.Forms.Application.DoEvents();

                        pageSetup.PaperSize = WdPaperSize.wdPaperLetter;
                        pageSetup.PageWidth = (float)nWidth;
                        pageSetup.PageHeight = (float)nHeight;
                        pageSetup.Orientation = WdOrientation.wdOrientPortrait;

                        pJobOptions.Orient = 0;
                        pJobOptions.Width = nWidth;
                        pJobOptions.Height = nHeight;
                    }
                    else if(UseNativePageSize())
                    {
                        PushbuttonPub.log.Debug(null, "Using Native PageSize");

                        double  dPaperH = pageSetup.PageHeight;
                        double  dPaperW = pageSetup.PageWidth;

                        // Remember, in Word, Portrait is Height > Width, and vice versa
                        if (dPaperW > dPaperH)
                        {
                            nHeight = (double)dPaperW;
                            nWidth = (double)dPaperH;
                        }
                        else
                        {
                            nHeight = (double)dPaperH;
                            nWidth = (double)dPaperW;
                        }

                        if(nativeOrient == WdOrientation.wdOrientLandscape)
                        {
                            double dTemp = nWidth;

                            nWidth = nHeight;
                            nHeight = dTemp;
                        }

                        pJobOptions.Orient = orient;
                        pJobOptions.Width = nWidth;
                        pJobOptions.Height = nHeight;

                        PushbuttonPub.SetPrinterPageSizeEx(nWidth, nHeight,
                            0, 
                            1200,
                            nDrawingColorIndex);  //use User size from Print Driver

                        System.Windows.Forms.Application.DoEvents();
                    }
                    else // use user size value
                    {
                        // User size: the stored size is swapped when Word's orientation differs
                        // from the orientation setting and left as stored when they agree.
                        // Example: 612 x 792 with setting "1" and Word in portrait gives 792 x
                        // 612. Word's page is resized only if it differs and both sides fit the
                        // 22-inch limit, but the printer always gets the size. So 24 x 36 inches
                        // (1728 x 2592 points) leaves Word's page unchanged.
                        PushbuttonPub.log.Debug(null, "NOT Using Native PageSize");

                        if(nativeOrient != wdOrient)
                        {
                            double dTemp = nWidth;

                            nWidth = nHeight;
                            nHeight = dTemp;
                        }

                        pJobOptions.Orient = orient;
                        pJobOptions.Width = nWidth;
                        pJobOptions.Height = nHeight;

                        if (pageSetup.PageWidth != (float)nWidth ||
                            pageSetup.PageHeight != (float)nHeight)
                        {
                            // Keep Word from bailing if page size does not match print driver
                            if (nWidth <= OUTLOOK_MAX_PAGE_SIZE * 72 && nHeight <= OUTLOOK_MAX_PAGE_SIZE * 72)
                            {
                                pageSetup.PaperSize = WdPaperSize.wdPaperLetter;
                                pageSetup.PageWidth = (float)nWidth;
                                pageSetup.PageHeight = (float)nHeight;
                            }
                        }

                        PushbuttonPub.SetPrinterPageSizeEx(nWidth, nHeight,
                            0,
                            1200,
                            nDrawingColorIndex);  //use User size from Print Driver

                        System.Windows.Forms.Application.DoEvents();
                    }

                    // Margins are applied only when standard margins are off. The paired branches
                    // assign the same values and differ only in whether left or right, and top or
                    // bottom, is written first. The order is chosen by comparing the new page side
                    // with Word's current margin sum.
                    if(GetBool(USE_STANDARD_MARGINS) == false)
                    {
                        if(nWidth > pageSetup.LeftMargin + pageSetup.RightMargin)
                        {
                            pageSetup.LeftMargin = (float) left;
                            pageSetup.RightMargin = (float) right;
                        }
                        else
                        {
                            pageSetup.RightMargin = (float) right;
                            pageSetup.LeftMargin = (float) left;
                        }

                        if (nHeight > pageSetup.TopMargin + pageSetup.BottomMargin)
                        {
                            pageSetup.TopMargin = (float)top;
                            pageSetup.BottomMargin = (float)bottom;
                        }
                        else
                        {
                            pageSetup.BottomMargin = (float)bottom;
                            pageSetup.TopMargin = (float)top;
                        }

                        PushbuttonPub.log.Debug(null, "Margins Set");
                    }

                    // Gutter position text is mapped back to WdGutterStyle. Any other text, such
                    // as the "Error" that GetNativePageSetup can store, leaves Word's gutter
                    // position as it is.
                    pageSetup.Gutter = (float)GetDouble(PAPER_GUTTER);

                    switch(GetString(PAPER_GUTTER_POSITION))
                    {
                        case DEFAULT_PAPER_GUTTER_POSITION:
                        pageSetup.GutterPos = WdGutterStyle.wdGutterPosLeft;
                        break;

                        case "Right":
                        pageSetup.GutterPos = WdGutterStyle.wdGutterPosRight;
                        break;

                        case "Top":
                        pageSetup.GutterPos = WdGutterStyle.wdGutterPosTop;
                        break;
                    }

                    PushbuttonPub.log.Debug(null, "Gutter Set");
                }
                catch(Exception e) //CATCH UNKNOWN
                {
                    PushbuttonPub.log.Log(e.Message);
                }

                return 0;
            }
            catch(Exception oException) //CATCH ALL
            {
                PushbuttonPub.log.Err(null, null, oException);
                return 0;
            }
            finally
            {
                PushbuttonPub.log.End();
            }
        }

        /// <summary>
        /// Initialize stores these values under NATIVE_UNIT as integers, from Inches 0 to CM 4, so
        /// reordering the members changes what stored numbers mean.
        /// </summary>
        public enum UnitHandlingEnum
        {
            Inches,
            Picas,
            Points,
            MM,
            CM
        };

        /// <summary>
        /// Writes the snapshot from GetNativePageSetup or GetFromDocument back to the chosen
        /// section. Paper size and orientation are written only when they differ; the saved height
        /// and width are written only when the saved paper size is custom. Every exception is
        /// swallowed, so a failure stops the remaining writes without notice.
        /// </summary>
        internal void ResetSettings(OutlookNativeDoc pOutlookNativeDoc, int pSection)
        {
            try
            {
                _Document wordDoc = pOutlookNativeDoc.WordDoc;

                PageSetup pageSetup;

                // Same section choice as in SaveNativePageSetup.
                if(pSection >= 1 &&
                    pSection <= wordDoc.Sections.Count &&
                    wordDoc.Sections.Count != 1)
                {
                    pageSetup = wordDoc.Sections[pSection].PageSetup;
                }
                else
                {
                    pageSetup = wordDoc.PageSetup;
                }

                if((int)pageSetup.PaperSize != m_iPrinterPaperSize)
                {
                    pageSetup.PaperSize = (WdPaperSize)m_iPrinterPaperSize;
                }

                if((int)pageSetup.Orientation != m_iOrientation)
                {
                    pageSetup.Orientation = (WdOrientation)m_iOrientation;
                }

                if(m_iPrinterPaperSize == (int)WdPaperSize.wdPaperCustom)
                {
                    pageSetup.PageHeight = m_fPrinterPaperHeight;
                    pageSetup.PageWidth = m_fPrinterPaperLength;
                }
            }
            catch(Exception)
            {
            }
        }

        /// <summary>
        /// Reads one registry value under m_oRegKey, using pDefaultValue when the value is absent.
        /// If the read or the string cast throws, as it would for a non-string registry value, the
        /// default is used instead. A null result is not stored, so the setting keeps its earlier
        /// value.
        /// </summary>
        private void LoadSetting(string pKey, object pDefaultValue)
        {
            string settingValue = null;

            try
            {
                settingValue = (string) m_oRegKey.GetValue(pKey, pDefaultValue);
            }
            catch(Exception)
            {
                settingValue = (string) pDefaultValue;
            }

            if(settingValue != null)
            {
                Set(pKey, settingValue);
            }
        }

        /// <summary>
        /// Loads the document's custom setup array into the settings, mapping slot n to the key
        /// that SaveCustomPageSetup wrote into slot n. If the entry is missing or shorter than 16
        /// slots, it reads the native setup instead and returns that result. Exceptions are logged
        /// and give false.
        /// </summary>
        private bool GetCustomPageSetup(OutlookNativeDoc pOutlookNativeDoc)
        {
            try
            {
                string[] rgsArgs = pOutlookNativeDoc.GetNativeData(OUTLOOK_PAGE_SETUP);

                if((rgsArgs != null) && (rgsArgs.Length >= MAX_PAGE_SETUP_SETTINGS))
                {
                    Set(PAPER_MARGIN_TOP, rgsArgs[1]);
                    Set(PAPER_MARGIN_BOTTOM, rgsArgs[2]);
                    Set(PAPER_MARGIN_LEFT, rgsArgs[3]);
                    Set(PAPER_MARGIN_RIGHT, rgsArgs[4]);
                    Set(USE_STANDARD_MARGINS, rgsArgs[5]);
                    Set(PAPER_GUTTER, rgsArgs[6]);
                    Set(PAPER_GUTTER_POSITION, rgsArgs[7]);
                    Set(PAGE_ORIENTATION, rgsArgs[8]);
                    Set(PLOT_SIZE_TYPE, rgsArgs[9]);
                    Set(MEDIA_NAME, rgsArgs[10]);
                    Set(PAPER_WIDTH, rgsArgs[11]);
                    Set(PAPER_HEIGHT, rgsArgs[12]);
                    Set(UNITS, rgsArgs[13]);
                    Set(PAPER_SCALE_TYPE, rgsArgs[14]);
                    Set(DRAWING_COLOR, rgsArgs[15]);
                }
                else
                {
                    return GetNativePageSetup(pOutlookNativeDoc, m_iSection);
                }

                return true;
            }
            catch(Exception oException)
            {
                PushbuttonPub.log.Err(CLASS_NAME + @"GetCustomPageSetup()", null, oException);
                return false;
            }
        }

        /// <summary>
        /// Keys of the settings that persist: the same 15 keys, in the same order, as slots 1 to 15
        /// of the custom array and the registry values. MEDIAS and NATIVE_UNIT are left out. A new
        /// list is built on each get.
        /// </summary>
        protected override List<string> PersistantList
        {
            get
            {
                List<string> oPersist = new List<string>();

                oPersist.Add(PAPER_MARGIN_TOP);
                oPersist.Add(PAPER_MARGIN_BOTTOM);
                oPersist.Add(PAPER_MARGIN_LEFT);
                oPersist.Add(PAPER_MARGIN_RIGHT);
                oPersist.Add(USE_STANDARD_MARGINS);
                oPersist.Add(PAPER_GUTTER);
                oPersist.Add(PAPER_GUTTER_POSITION);
                oPersist.Add(PAGE_ORIENTATION);
                oPersist.Add(PLOT_SIZE_TYPE);
                oPersist.Add(MEDIA_NAME);
                oPersist.Add(PAPER_WIDTH);
                oPersist.Add(PAPER_HEIGHT);
                oPersist.Add(UNITS);
                oPersist.Add(PAPER_SCALE_TYPE);
                oPersist.Add(DRAWING_COLOR);

                return oPersist;
            }
        }

        /// <summary>
        /// Opens or creates the per-user registry key, loads each of the 15 settings from it using
        /// the class defaults for any missing value, then closes the key. It returns true even when
        /// the key comes back null and nothing is loaded; only a logged exception gives false.
        /// </summary>
        public override bool LoadDefaultGlobalPageSetup()
        {
            try
            {
                m_oRegKey = Registry.CurrentUser.CreateSubKey(PLUGINS_OUTLOOK_PAGE_SETTINGS_KEY);

                if (m_oRegKey != null)
                {
                    LoadSetting(PAPER_MARGIN_TOP, DEFAULT_PAPER_MARGIN_TOP);
                    LoadSetting(PAPER_MARGIN_BOTTOM, DEFAULT_PAPER_MARGIN_BOTTOM);
                    LoadSetting(PAPER_MARGIN_LEFT, DEFAULT_PAPER_MARGIN_LEFT);
                    LoadSetting(PAPER_MARGIN_RIGHT, DEFAULT_PAPER_MARGIN_RIGHT);
                    LoadSetting(USE_STANDARD_MARGINS, DEFAULT_USE_STANDARD_MARGINS);
                    LoadSetting(PAPER_GUTTER, DEFAULT_PAPER_GUTTER);
                    LoadSetting(PAPER_GUTTER_POSITION, DEFAULT_PAPER_GUTTER_POSITION);
                    LoadSetting(PAGE_ORIENTATION, DEFAULT_PAGE_ORIENTATION);
                    LoadSetting(PLOT_SIZE_TYPE, DEFAULT_PLOT_SIZE_TYPE);
                    LoadSetting(MEDIA_NAME, DEFAULT_MEDIA_NAME);
                    LoadSetting(PAPER_WIDTH, DEFAULT_PAPER_WIDTH);
                    LoadSetting(PAPER_HEIGHT, DEFAULT_PAPER_HEIGHT);
                    LoadSetting(UNITS, DEFAULT_UNITS);
                    LoadSetting(PAPER_SCALE_TYPE, DEFAULT_PAPER_SCALE_TYPE);
                    LoadSetting(DRAWING_COLOR, DEFAULT_DRAWING_COLOR);

                    m_oRegKey.Close();
                }

                return true;
            }
            catch(Exception oException)
            {
                PushbuttonPub.log.Err(CLASS_NAME + @"GetGlobalPageSetup()", null, oException);

                return false;
            }
        }

        public override bool GetGlobalPageSetup(string pName)
        {
            return base.GetGlobalPageSetup(pName);
        }

        /// <summary>
        /// Reads the chosen section's page into the settings and into the snapshot fields that
        /// ResetSettings uses. Size is stored with the smaller side as width, and orientation is
        /// kept separately as "0" or "1". Margins and gutter are stored as text formatted with
        /// PushbuttonPub.NFI, and units, scale type and plot size type are reset to 0. A failure
        /// reading PaperSize or the section ends in the catch and returns false.
        /// </summary>
        internal bool GetNativePageSetup(OutlookNativeDoc pOutlookNativeDoc, int pSection)
        {
            try
            {
                _Document wordDoc = pOutlookNativeDoc.WordDoc;

                PageSetup pageSetup;

                // Same section choice as in SaveNativePageSetup.
                if(pSection >= 1 &&
                    pSection <= wordDoc.Sections.Count &&
                    wordDoc.Sections.Count != 1)
                {
                    pageSetup = wordDoc.Sections[pSection].PageSetup;
                }
                else
                {
                    pageSetup = wordDoc.PageSetup;
                }

                // Page size and orientation
                m_iOrientation = (int)WdOrientation.wdOrientPortrait;
                m_fPrinterPaperHeight = 11 * 72f;
                m_fPrinterPaperLength = 8.5f * 72f;

                try
                {
                    m_iOrientation = (int)pageSetup.Orientation;
                    m_fPrinterPaperHeight = pageSetup.PageHeight;
                    m_fPrinterPaperLength = pageSetup.PageWidth;
                }
                catch
                {
                }

                m_iPrinterPaperSize = (int)pageSetup.PaperSize;

                // Example: a landscape page 792 wide and 612 high stores PAPER_WIDTH 612 and
                // PAPER_HEIGHT 792, while PAGE_ORIENTATION "1" records the turn.
                if(m_fPrinterPaperLength > m_fPrinterPaperHeight)
                {
                    Set(PAPER_HEIGHT, (double)m_fPrinterPaperLength);
                    Set(PAPER_WIDTH, (double)m_fPrinterPaperHeight);
                }
                else
                {
                    Set(PAPER_HEIGHT, (double)m_fPrinterPaperHeight);
                    Set(PAPER_WIDTH, (double)m_fPrinterPaperLength);
                }

                switch((WdOrientation)m_iOrientation)
                {
                    case WdOrientation.wdOrientPortrait:
                    Set(PAGE_ORIENTATION, @"0");
                    break;

                    case WdOrientation.wdOrientLandscape:
                    Set(PAGE_ORIENTATION, @"1");
                    break;

                    // Any other orientation value is stored as portrait and logged.
                    default:
                    Set(PAGE_ORIENTATION, @"0");
                    PushbuttonPub.log.Log("", "Error settings page orientation");
                    break;
                }

                // Standard margins are switched off, so SaveNativePageSetup applies the margins
                // read below.
                Set(USE_STANDARD_MARGINS, false);

                string sTopMargin = @"72";
                string sBottomMargin = @"72";
                string sLeftMargin = @"90";
                string sRightMargin = @"90";
                string sGutter = @"0";

                try
                {
                    sTopMargin = pageSetup.TopMargin.ToString(PushbuttonPub.NFI);
                    sBottomMargin = pageSetup.BottomMargin.ToString(PushbuttonPub.NFI);
                    sLeftMargin = pageSetup.LeftMargin.ToString(PushbuttonPub.NFI);
                    sRightMargin = pageSetup.RightMargin.ToString(PushbuttonPub.NFI);
                    // The gutter is formatted with PushbuttonPub.NFI, like the margins.
                    sGutter = pageSetup.Gutter.ToString(PushbuttonPub.NFI);
                }
                catch(Exception)
                {
                }

                Set(PAPER_MARGIN_TOP, sTopMargin);
                Set(PAPER_MARGIN_BOTTOM, sBottomMargin);
                Set(PAPER_MARGIN_LEFT, sLeftMargin);
                Set(PAPER_MARGIN_RIGHT, sRightMargin);
                Set(PAPER_GUTTER, sGutter);

                // Read from the document-level PageSetup; a failed read counts as left.
                WdGutterStyle enm = WdGutterStyle.wdGutterPosLeft;

                try
                {
                    enm = wordDoc.PageSetup.GutterPos;
                }
                catch(Exception)
                {
                }

                switch(enm)
                {
                    case WdGutterStyle.wdGutterPosLeft:
                    Set(PAPER_GUTTER_POSITION, DEFAULT_PAPER_GUTTER_POSITION);
                    break;

                    case WdGutterStyle.wdGutterPosRight:
                    Set(PAPER_GUTTER_POSITION, "Right");
                    break;

                    case WdGutterStyle.wdGutterPosTop:
                    Set(PAPER_GUTTER_POSITION, "Top");
                    break;

                    // An unknown position is stored as "Error", which SaveNativePageSetup then
                    // leaves unapplied.
                    default:
                    Set(PAPER_GUTTER_POSITION, "Error");
                    PushbuttonPub.log.Log("", "Bad Gutter Position");
                    break;
                }

                // Set (Units)
                Set(UNITS, @"0"); // Range: 0=inches,1=mm

                Set(PAPER_SCALE_TYPE, @"0"); // Range: 0=Entire Paper, 1=Manual
                Set(PLOT_SIZE_TYPE, @"0"); // 0=Native paper size based; 1=Use user setting

                return true;
            }
            catch(Exception oException)
            {
                PushbuttonPub.log.Err(CLASS_NAME + @"GetNativePageSetup()", null, oException);

                return false;
            }
        }

        /// <summary>
        /// Writes one setting's text to m_oRegKey. Null values are skipped and write errors are
        /// ignored, so nothing signals a failed save.
        /// </summary>
        private void SaveSetting(string pKey)
        {
            string settingValue = GetString(pKey);

            if(settingValue != null)
            {
                try
                {
                    m_oRegKey.SetValue(pKey, settingValue);
                }
                catch(Exception)
                {
                }
            }
        }

        /// <summary>
        /// Decides whether GetFromDocument and SetDocument may act. They may, unless fast save is
        /// off and the configured page, after orientation, is wider than it is high. Example: 612 x
        /// 792 with orientation "1" gives 792 x 612, so without fast save nothing is cached or
        /// restored.
        /// </summary>
        private bool CanCachePageSetup(bool pCanFastSave)
        {
            bool bCanCache = true;

            double nWidth, nHeight;

            GetPageSize(out nWidth, out nHeight);

            if(!pCanFastSave && nWidth > nHeight) // Don't alter page size of saved file
            {
                bCanCache = false;
            }

            return bCanCache;
        }

        /// <summary>
        /// Copies the whole document's paper size, page size, orientation and four margins into the
        /// fields that SetDocument writes back. It returns without touching the fields when
        /// CanCachePageSetup says no.
        /// </summary>
        public void GetFromDocument(Document pWordDoc, bool pCanFastSave)
        {
            if(!CanCachePageSetup(pCanFastSave))
            {
                return;
            }

            m_iPrinterPaperSize = (int)pWordDoc.PageSetup.PaperSize;
            m_fPrinterPaperLength = pWordDoc.PageSetup.PageWidth;
            m_fPrinterPaperHeight = pWordDoc.PageSetup.PageHeight;
            m_iOrientation = (int)pWordDoc.PageSetup.Orientation;
            m_fLeftMargin = pWordDoc.PageSetup.LeftMargin;
            m_fTopMargin = pWordDoc.PageSetup.TopMargin;
            m_fRightMargin = pWordDoc.PageSetup.RightMargin;
            m_fBottomMargin = pWordDoc.PageSetup.BottomMargin;
        }

        /// <summary>
        /// Writes the GetFromDocument snapshot back to the whole document. If the saved paper size
        /// is rejected, custom paper is used instead, and the saved width and height are written
        /// after it. Only the paper size write is guarded; other failures propagate to the caller.
        /// </summary>
        public void SetDocument(Document pWordDoc, bool pCanFastSave)
        {
            if(!CanCachePageSetup(pCanFastSave))
            {
                return;
            }

            try
            {
                pWordDoc.PageSetup.PaperSize = (WdPaperSize)m_iPrinterPaperSize;
            }
            catch
            {
                pWordDoc.PageSetup.PaperSize = WdPaperSize.wdPaperCustom;
            }

            pWordDoc.PageSetup.PageWidth = m_fPrinterPaperLength;
            pWordDoc.PageSetup.PageHeight = m_fPrinterPaperHeight;
            pWordDoc.PageSetup.Orientation = (WdOrientation)m_iOrientation;
            pWordDoc.PageSetup.LeftMargin = m_fLeftMargin;
            pWordDoc.PageSetup.TopMargin = m_fTopMargin;
            pWordDoc.PageSetup.RightMargin = m_fRightMargin;
            pWordDoc.PageSetup.BottomMargin = m_fBottomMargin;
        }
    }
}
