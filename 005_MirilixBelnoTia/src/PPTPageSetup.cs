/*
 * Bridges a PowerPoint presentation's print options and a string-keyed settings store inherited
 * from APageSetup, under one of three modes: native (read from PowerPoint), custom (saved inside
 * the document) or global (a named shared setup). Initialize reads the stored mode and the media
 * list, loads values for that mode, and falls back to native values when custom or global data
 * can't be loaded. Update writes the mode and any custom values back into the document.
 * SaveNativePageSetup later pushes the stored values into PrintOptions and sizes the output
 * printer's page from GetPageSize. Each mode stores its settings as numeric strings: "0" native,
 * "1" custom, "2" global.
 */
using System;
using System.Collections.Generic;
using SelviDex;
using Microsoft.Office.Interop.PowerPoint;
using Mirilix.Core.Utilities.Dependencies;

namespace Mirilix.BelnoTia
{
    public class PPTPageSetup : APageSetup
    {
        private const String CLASS_NAME = "BelnoTia.PPTPageSetup";

        /// <summary>
        /// Built once when the type is first used, so the brand's ProductYear is read at that point
        /// and becomes part of the HKCU path that LoadDefaultGlobalPageSetup opens.
        /// </summary>
        private static readonly String PLUGINS_PPT_PAGE_SETTINGS_KEY = "Software\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear + "\\Plugins\\Office\\PowerPoint";

        /// <summary>
        /// Public setting keys passed to Set/GetString. Every key except MEDIAS also names a
        /// registry value and matches a position in the custom "Plots" array.
        /// </summary>
        public const String MEDIAS = "Medias";
        public const String DRAWING_COLOR = "DrawingColor";
        public const String FIT_TO_PAGE = "FitToPage";
        public const String FRAME_SLIDES = "FrameSlides";
        public const String INCLUDE_COMMENTS = "IncludeComments";
        public const String OUTPUT_TYPE = "OutputType";
        public const String HANDOUT_ORDER = "HandoutOrder";
        public const String PAGE_ORIENTATION = "PageOrientation";
        public const String PLOT_SIZE_TYPE = "PlotSizeType";
        public const String MEDIA_NAME = "MediaName";
        public const String PAPER_WIDTH = "PaperWidth";
        public const String PAPER_HEIGHT = "PaperHeight";

        /// <summary>
        /// Defaults used when the registry has no value. The media name and paper size defaults are
        /// the key names themselves, not real sizes.
        /// </summary>
        private const String DEFAULT_USE_PAGE_SETUP = "0";
        private const String DEFAULT_DRAWING_COLOR = "0";
        private const String DEFAULT_FIT_TO_PAGE = "1";
        private const String DEFAULT_FRAME_SLIDES = "0";
        private const String DEFAULT_INCLUDE_COMMENTS = "0";
        private const String DEFAULT_OUTPUT_TYPE = "0";
        private const String DEFAULT_HANDOUT_ORDER = "0";
        private const String DEFAULT_PAGE_ORIENTATION = "2";
        private const String DEFAULT_PLOT_SIZE_TYPE = "0";
        private const String DEFAULT_MEDIA_NAME = MEDIA_NAME;
        private const String DEFAULT_PAPER_WIDTH = PAPER_WIDTH;
        private const String DEFAULT_PAPER_HEIGHT = PAPER_HEIGHT;

        /// <summary>
        /// Names of the two entries kept in the document through Get/SetNativeData: the mode plus
        /// the selected global name, and the twelve-slot custom settings array.
        /// </summary>
        private const String PPT_USE_PAGE_SETUP = "PltSel";
        private const String PPT_PAGE_SETUP = "Plots";
        /// <summary>
        /// Size of the custom "Plots" array. GetCustomPageSetup treats a shorter array as absent.
        /// </summary>
        private const int MAX_PAGE_SETUP_SETTINGS = 12;

        /// <summary>
        /// Set by the two-argument Initialize so that the stored mode in the document does not
        /// override the caller's chosen mode. Nothing in this class resets it.
        /// </summary>
        private bool m_bForceSettings;

        private List<Media> m_oMediaList;

        /// <summary>
        /// Open only while LoadDefaultGlobalPageSetup runs. LoadSetting reads through it, and it is
        /// closed at the end of that method.
        /// </summary>
        private Microsoft.Win32.RegistryKey m_oRegKey;
        private String m_sCurrentPageType;
        /// <summary>
        /// Active printer captured by GetNativePageSetup and restored by ResetSettings. It stays ""
        /// until GetNativePageSetup succeeds.
        /// </summary>
        private String m_sPrinter;

        /// <summary>
        /// Snapshot of the presentation's page setup taken by GetNativePageSetup. The constructor
        /// seeds a landscape 792 by 612 on-screen size.
        /// </summary>
        private Microsoft.Office.Core.MsoOrientation m_oSlideOrientation;
        private Microsoft.Office.Core.MsoOrientation m_oNotesOrientation;
        private float m_fSlideWidth;
        private float m_fSlideHeight;
        private PpSlideSizeType m_oSlideSize;

        public bool UseDistillery { get; set; }
        /// <summary>
        /// Only records the media source choice. No PowerPoint or registry access happens until
        /// Initialize.
        /// </summary>
        public PPTPageSetup(bool useDistillery)
        {
            m_bForceSettings = false;
            m_oMediaList = null;
            m_oRegKey = null;
            m_sPrinter = "";
            m_oSlideOrientation = Microsoft.Office.Core.MsoOrientation.msoOrientationHorizontal;
            m_oNotesOrientation = Microsoft.Office.Core.MsoOrientation.msoOrientationHorizontal;
            m_fSlideWidth = 792.0f;
            m_fSlideHeight = 612.0f;
            m_oSlideSize = PpSlideSizeType.ppSlideSizeOnScreen;
            UseDistillery = useDistillery;
        }
        /// <summary>
        /// Steps run in a fixed order: load the global setups, read the stored mode unless it is
        /// forced, fill MEDIAS, then load values for the mode. Any exception is logged and returns
        /// false.
        /// </summary>
        public override Boolean Initialize(ANativeDoc pNativeDoc)
        {
            try
            {
                m_bIsInitialed = false;
                // Global setups are loaded before the mode switch because the global branch checks
                // ContainsGlobalPageSetup against them.
                LoadGlobalPageSetups(pNativeDoc);
                if (!m_bForceSettings)
                {
                    LoadUsePageSetup((PPTNativeDoc)pNativeDoc);
                }
                m_sCurrentPageType = pNativeDoc.CurrentPageType;
                // The media list is stored under MEDIAS and kept in m_oMediaList, which
                // GetPageSize searches when PLOT_SIZE_TYPE is 1.
                if (UseDistillery)
                {
                    m_oMediaList = global::Mirilix.Distillery.OfficePageSettings.PowerPointPaperSizes;
                }
                else
                {
                    m_oMediaList = PushbuttonPub.GetPrinterForms();
                }

                Set(MEDIAS, m_oMediaList);
                switch (m_epbPageSetupType)
                {
                    case pbPageSetupTypeEnu.pbNativePageSetup:
                        m_bIsInitialed = GetNativePageSetup((PPTNativeDoc)pNativeDoc);
                        Set("UsePageSetup", DEFAULT_USE_PAGE_SETUP);
                        break;
                    case pbPageSetupTypeEnu.pbCustomPageSetup:
                        m_bIsInitialed = GetCustomPageSetup((PPTNativeDoc)pNativeDoc);
                        Set("UsePageSetup", "1");
                        break;
                    // An empty or unknown selected name falls back to "Global". For example, a
                    // stored name "Draft" that is not among the loaded setups becomes "Global".
                    case pbPageSetupTypeEnu.pbGlobalPageSetup:
                        String sPageSetupName = GetString("GlobalPageSetupSelected");
                        if ((sPageSetupName == null) ||
                            (sPageSetupName == "") ||
                            (!ContainsGlobalPageSetup(sPageSetupName)))
                        {
                            sPageSetupName = "Global";
                        }
                        m_bIsInitialed = GetGlobalPageSetup(sPageSetupName);
                        if (m_bIsInitialed)
                        {
                            Set("GlobalPageSetupSelected", sPageSetupName);
                            Set("UsePageSetup", "2");
                        }
                        else
                        {
                            // If even the global setup can't be loaded, the mode drops to native.
                            // The two-argument Initialize then returns false because the mode no
                            // longer matches the one requested.
                            m_epbPageSetupType = pbPageSetupTypeEnu.pbNativePageSetup;
                            m_bIsInitialed = GetNativePageSetup((PPTNativeDoc)pNativeDoc);
                            Set("UsePageSetup", DEFAULT_USE_PAGE_SETUP);
                        }
                        break;
                }
                UpdateSettings();
                return m_bIsInitialed;
            }
            catch (Exception ep)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "Initialize()", null, ep);
                return false;
            }
        }

        /// <summary>
        /// Loads one named global setup and switches to global mode only when it succeeds. On
        /// failure the mode and settings are left as they were, and false is returned.
        /// </summary>
        public override Boolean InitalizeGlobal(ANativeDoc pNativeDoc, string pName)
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
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Forces a mode: the document's stored mode is skipped, and success also requires that
        /// Initialize did not fall back to another mode. For example, asking for global when no
        /// global setup loads gives native and a false result.
        /// </summary>
        public override Boolean Initialize(ANativeDoc pNativeDoc, pbPageSetupTypeEnu pPageSetupType)
        {
            m_epbPageSetupType = pPageSetupType;
            m_bForceSettings = true;
            m_bIsInitialed = Initialize(pNativeDoc) && (m_epbPageSetupType == pPageSetupType);
            return m_bIsInitialed;
        }
        public override String CurrentPageType
        {
            get
            {
                return m_sCurrentPageType;
            }
        }
        public override String NativePageSetupName
        {
            get
            {
                return "Native (PowerPoint)";
            }
        }
        public override String GlobalXMLFileName
        {
            get
            {
                return "PowerPoint.plugin.xml";
            }
        }
        public override void Restore()
        {
            RestoreSettings();
        }
        public override void SetMedia(Media pMedia)
        {
        }
        /// <summary>
        /// SaveUsePageSetup runs first because it rederives m_epbPageSetupType from the current
        /// "UsePageSetup" value, which the switch then uses. Native mode writes nothing more and
        /// returns true.
        /// </summary>
        protected override Boolean Update(ANativeDoc pNativeDoc)
        {
            bool rtnVal = false;
            SaveUsePageSetup((PPTNativeDoc)pNativeDoc);

            switch (m_epbPageSetupType)
            {
                case pbPageSetupTypeEnu.pbNativePageSetup:
                    rtnVal = true;
                    break;
                case pbPageSetupTypeEnu.pbCustomPageSetup:
                    rtnVal = SaveCustomPageSetup((PPTNativeDoc)pNativeDoc);
                    break;
                case pbPageSetupTypeEnu.pbGlobalPageSetup:
                    // m_sCurrentPageSetup is the base class's current setup name. It is written
                    // into the global set before the whole set is saved.
                    SetGlobalPageSetup(m_sCurrentPageSetup);
                    rtnVal = SaveGlobalPageSetups(pNativeDoc);
                    break;
            }

            UpdateSettings();
            return rtnVal;
        }
        /// <summary>
        /// Reads the mode from the document's "PltSel" entry. Element 0 is the mode, and element 1
        /// is the global setup name, used only in mode "2". Any value other than "0" or "2" counts
        /// as custom.
        /// </summary>
        private void LoadUsePageSetup(PPTNativeDoc pPPTNativeDoc)
        {
            if (pPPTNativeDoc != null)
            {
                String[] sUsePageSetup = pPPTNativeDoc.GetNativeData(PPT_USE_PAGE_SETUP);
                if (sUsePageSetup != null)
                {
                    String str = sUsePageSetup[0];
                    Set("UsePageSetup", str);
                    if (str == "0")
                    {
                        m_epbPageSetupType = pbPageSetupTypeEnu.pbNativePageSetup;
                    }
                    else if (str == "2")
                    {
                        m_epbPageSetupType = pbPageSetupTypeEnu.pbGlobalPageSetup;
                        String sGlobalPageSetupSelected = "Global";
                        if (sUsePageSetup.Length > 1)
                        {
                            sGlobalPageSetupSelected = sUsePageSetup[1];
                        }
                        Set("GlobalPageSetupSelected", sGlobalPageSetupSelected);
                    }
                    else
                    {
                        m_epbPageSetupType = pbPageSetupTypeEnu.pbCustomPageSetup;
                    }
                }
                else
                {
                    // A document with no stored mode gets the base class defaults.
                    InitWithDefault();
                }
            }
            else
            {
                // With no document, the mode is global.
                m_epbPageSetupType = pbPageSetupTypeEnu.pbGlobalPageSetup;
            }
        }
        /// <summary>
        /// Mirror of LoadUsePageSetup. It writes a two-element array of the mode and the selected
        /// global name, so both can be read back later. The name is written even when the mode is
        /// not global.
        /// </summary>
        private void SaveUsePageSetup(PPTNativeDoc pPPTNativeDoc)
        {
            if (pPPTNativeDoc != null)
            {
                String[] sUsePageSetup = new string[2];
                String sUsePageSetupType = GetString("UsePageSetup");
                String sGlobalPageSetupSelected = GetString("GlobalPageSetupSelected");
                if (sUsePageSetupType == "0")
                {
                    m_epbPageSetupType = pbPageSetupTypeEnu.pbNativePageSetup;
                }
                else if (sUsePageSetupType == "2")
                {
                    m_epbPageSetupType = pbPageSetupTypeEnu.pbGlobalPageSetup;
                }
                else
                {
                    m_epbPageSetupType = pbPageSetupTypeEnu.pbCustomPageSetup;
                }
                sUsePageSetup[0] = sUsePageSetupType;
                sUsePageSetup[1] = sGlobalPageSetupSelected;
                pPPTNativeDoc.SetNativeData(PPT_USE_PAGE_SETUP, sUsePageSetup);
            }
        }
        /// <summary>
        /// Reads the custom array at positions 1 to 11 in the order SaveCustomPageSetup writes
        /// them. Position 0 is not read. A missing or short array falls back to reading
        /// PowerPoint's own values.
        /// </summary>
        private Boolean GetCustomPageSetup(PPTNativeDoc pPPTNativeDoc)
        {
            try
            {
                String[] sPageSetup = pPPTNativeDoc.GetNativeData(PPT_PAGE_SETUP);
                if (sPageSetup != null && sPageSetup.Length >= MAX_PAGE_SETUP_SETTINGS)
                {
                    Set(DRAWING_COLOR, sPageSetup[1]);
                    Set(FIT_TO_PAGE, sPageSetup[2]);
                    Set(FRAME_SLIDES, sPageSetup[3]);
                    Set(INCLUDE_COMMENTS, sPageSetup[4]);
                    Set(OUTPUT_TYPE, sPageSetup[5]);
                    Set(HANDOUT_ORDER, sPageSetup[6]);
                    Set(PAGE_ORIENTATION, sPageSetup[7]);
                    Set(PLOT_SIZE_TYPE, sPageSetup[8]);
                    Set(MEDIA_NAME, sPageSetup[9]);
                    Set(PAPER_WIDTH, sPageSetup[10]);
                    Set(PAPER_HEIGHT, sPageSetup[11]);
                }
                else
                {
                    return GetNativePageSetup(pPPTNativeDoc);
                }

                return true;
            }
            catch (Exception ep)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "GetCustomPageSetup()", null, ep);
                return false;
            }
        }
        /// <summary>
        /// Position 0 is written as "" so the remaining settings keep the fixed positions 1 to 11
        /// that GetCustomPageSetup reads back.
        /// </summary>
        private Boolean SaveCustomPageSetup(PPTNativeDoc pPPTNativeDoc)
        {
            try
            {
                m_epbPageSetupType = pbPageSetupTypeEnu.pbCustomPageSetup;
                String[] sPageSetup = new String[MAX_PAGE_SETUP_SETTINGS];
                sPageSetup[0] = "";
                sPageSetup[1] = GetString(DRAWING_COLOR);
                sPageSetup[2] = GetString(FIT_TO_PAGE);
                sPageSetup[3] = GetString(FRAME_SLIDES);
                sPageSetup[4] = GetString(INCLUDE_COMMENTS);
                sPageSetup[5] = GetString(OUTPUT_TYPE);
                sPageSetup[6] = GetString(HANDOUT_ORDER);
                sPageSetup[7] = GetString(PAGE_ORIENTATION);
                sPageSetup[8] = GetString(PLOT_SIZE_TYPE);
                sPageSetup[9] = GetString(MEDIA_NAME);
                sPageSetup[10] = GetString(PAPER_WIDTH);
                sPageSetup[11] = GetString(PAPER_HEIGHT);
                pPPTNativeDoc.SetNativeData(PPT_PAGE_SETUP, sPageSetup);

                return true;
            }
            catch (Exception ep)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "SaveCustomPageSetup()", null, ep);
                return false;
            }
        }
        /// <summary>
        /// The eleven settings the base class persists. UsePageSetup and MEDIAS are not included,
        /// and the order matches the custom array from position 1.
        /// </summary>
        protected override List<String> PersistantList
        {
            get
            {
                List<String> l = new List<String>();
                l.Add(DRAWING_COLOR);
                l.Add(FIT_TO_PAGE);
                l.Add(FRAME_SLIDES);
                l.Add(INCLUDE_COMMENTS);
                l.Add(OUTPUT_TYPE);
                l.Add(HANDOUT_ORDER);
                l.Add(PAGE_ORIENTATION);
                l.Add(PLOT_SIZE_TYPE);
                l.Add(MEDIA_NAME);
                l.Add(PAPER_WIDTH);
                l.Add(PAPER_HEIGHT);
                return l;
            }
        }
        /// <summary>
        /// Loads each setting from HKCU, creating the key if it doesn't exist. It returns true even
        /// when the key can't be opened, in which case no setting is changed.
        /// </summary>
        public override Boolean LoadDefaultGlobalPageSetup()
        {
            try
            {
                m_oRegKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(PLUGINS_PPT_PAGE_SETTINGS_KEY);
                if (m_oRegKey != null)
                {
                    LoadSetting(DRAWING_COLOR, DEFAULT_DRAWING_COLOR);
                    LoadSetting(FIT_TO_PAGE, DEFAULT_FIT_TO_PAGE);
                    LoadSetting(FRAME_SLIDES, DEFAULT_FRAME_SLIDES);
                    LoadSetting(INCLUDE_COMMENTS, DEFAULT_INCLUDE_COMMENTS);
                    LoadSetting(OUTPUT_TYPE, DEFAULT_OUTPUT_TYPE);
                    LoadSetting(HANDOUT_ORDER, DEFAULT_HANDOUT_ORDER);
                    LoadSetting(PAGE_ORIENTATION, DEFAULT_PAGE_ORIENTATION);
                    LoadSetting(PLOT_SIZE_TYPE, DEFAULT_PLOT_SIZE_TYPE);
                    LoadSetting(MEDIA_NAME, DEFAULT_MEDIA_NAME);
                    LoadSetting(PAPER_WIDTH, DEFAULT_PAPER_WIDTH);
                    LoadSetting(PAPER_HEIGHT, DEFAULT_PAPER_HEIGHT);
                    m_oRegKey.Close();
                }
                return true;
            }
            catch (Exception ep)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "GetGlobalPageSetup()", null, ep);
                return false;
            }
        }
        public override Boolean GetGlobalPageSetup(String pName)
        {
            return base.GetGlobalPageSetup(pName);
        }
        /// <summary>
        /// Snapshots the active printer and page setup into fields, then turns PrintOptions values
        /// into the numeric strings used by SaveNativePageSetup. Tri-state values that are neither
        /// true nor false become the defaults shown. An unmatched color type or handout order
        /// leaves the earlier value in place.
        /// </summary>
        private Boolean GetNativePageSetup(PPTNativeDoc pPPTNativeDoc)
        {
            try
            {
                Presentation pPresentation = pPPTNativeDoc.Presentation;
                m_sPrinter = pPresentation.PrintOptions.ActivePrinter;
                m_oSlideOrientation = pPresentation.PageSetup.SlideOrientation;
                m_oNotesOrientation = pPresentation.PageSetup.NotesOrientation;
                m_fSlideWidth = pPresentation.PageSetup.SlideWidth;
                m_fSlideHeight = pPresentation.PageSetup.SlideHeight;
                m_oSlideSize = pPresentation.PageSetup.SlideSize;

                switch (pPresentation.PrintOptions.PrintColorType)
                {
                    case PpPrintColorType.ppPrintColor:
                        Set(DRAWING_COLOR, "0");
                        break;
                    case PpPrintColorType.ppPrintBlackAndWhite:
                        Set(DRAWING_COLOR, "1");
                        break;
                    case PpPrintColorType.ppPrintGrayscale:
                        Set(DRAWING_COLOR, "2");
                        break;
                }
                switch (pPresentation.PrintOptions.FitToPage)
                {
                    case Microsoft.Office.Core.MsoTriState.msoTrue:
                        Set(FIT_TO_PAGE, "1");
                        break;
                    case Microsoft.Office.Core.MsoTriState.msoFalse:
                        Set(FIT_TO_PAGE, "0");
                        break;
                    default:
                        Set(FIT_TO_PAGE, "1");
                        break;
                }
                switch (pPresentation.PrintOptions.FrameSlides)
                {
                    case Microsoft.Office.Core.MsoTriState.msoTrue:
                        Set(FRAME_SLIDES, "1");
                        break;
                    case Microsoft.Office.Core.MsoTriState.msoFalse:
                        Set(FRAME_SLIDES, "0");
                        break;
                    default:
                        Set(FRAME_SLIDES, "0");
                        break;
                }
                // PrintComments is read only when Is2k reports false. Otherwise INCLUDE_COMMENTS
                // keeps its earlier value.
                if (!pPPTNativeDoc.Is2k())
                {
                    switch (pPresentation.PrintOptions.PrintComments)
                    {
                        case Microsoft.Office.Core.MsoTriState.msoTrue:
                            Set(INCLUDE_COMMENTS, "1");
                            break;
                        case Microsoft.Office.Core.MsoTriState.msoFalse:
                            Set(INCLUDE_COMMENTS, "0");
                            break;
                        default:
                            Set(INCLUDE_COMMENTS, "0");
                            break;
                    }
                }
                switch (pPresentation.PrintOptions.OutputType)
                {
                    case Microsoft.Office.Interop.PowerPoint.PpPrintOutputType.ppPrintOutputSlides:
                        Set(OUTPUT_TYPE, "0");
                        break;
                    case Microsoft.Office.Interop.PowerPoint.PpPrintOutputType.ppPrintOutputOneSlideHandouts:
                        Set(OUTPUT_TYPE, "1");
                        break;
                    case Microsoft.Office.Interop.PowerPoint.PpPrintOutputType.ppPrintOutputTwoSlideHandouts:
                        Set(OUTPUT_TYPE, "2");
                        break;
                    case Microsoft.Office.Interop.PowerPoint.PpPrintOutputType.ppPrintOutputThreeSlideHandouts:
                        Set(OUTPUT_TYPE, "3");
                        break;
                    case Microsoft.Office.Interop.PowerPoint.PpPrintOutputType.ppPrintOutputFourSlideHandouts:
                        Set(OUTPUT_TYPE, "4");
                        break;
                    case Microsoft.Office.Interop.PowerPoint.PpPrintOutputType.ppPrintOutputSixSlideHandouts:
                        Set(OUTPUT_TYPE, "5");
                        break;
                    case Microsoft.Office.Interop.PowerPoint.PpPrintOutputType.ppPrintOutputNineSlideHandouts:
                        Set(OUTPUT_TYPE, "6");
                        break;
                    case Microsoft.Office.Interop.PowerPoint.PpPrintOutputType.ppPrintOutputOutline:
                        Set(OUTPUT_TYPE, "7");
                        break;
                    case Microsoft.Office.Interop.PowerPoint.PpPrintOutputType.ppPrintOutputNotesPages:
                        Set(OUTPUT_TYPE, "8");
                        break;
                    case Microsoft.Office.Interop.PowerPoint.PpPrintOutputType.ppPrintOutputBuildSlides:
                        Set(OUTPUT_TYPE, "9");
                        break;
                }
                switch (pPresentation.PrintOptions.HandoutOrder)
                {
                    case PpPrintHandoutOrder.ppPrintHandoutVerticalFirst:
                        Set(HANDOUT_ORDER, "1");
                        break;
                    case PpPrintHandoutOrder.ppPrintHandoutHorizontalFirst:
                        Set(HANDOUT_ORDER, "0");
                        break;
                }
                // Native values always use plot size type 0, so GetPageSize keeps the slide size.
                // Page orientation, media name and paper size are not read here.
                Set(PLOT_SIZE_TYPE, "0");
                return true;
            }
            catch (Exception ep)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "GetNativePageSetup()", null, ep);
                return false;
            }
        }
        /// <summary>
        /// Pushes the stored settings into the presentation's PrintOptions. Unless pReset is true,
        /// it first sizes the output printer's page and makes that printer active. It returns 0
        /// whether or not an exception was logged.
        /// </summary>
        public Int32 SaveNativePageSetup(PPTNativeDoc pPPTNativeDoc, JobOpts pJobOpts, Boolean pReset)
        {
            try
            {
                Presentation pPresentation = pPPTNativeDoc.Presentation;

                Double dPageWidth = 0.0;
                Double dPageHeight = 0.0;
                Int32 iOrientation = 0;

                if (!pReset)
                {
                    // Set the page size
                    GetPageSize(pPPTNativeDoc, out dPageWidth, out dPageHeight, out iOrientation);

                    // GetPageSize gives orientation 0 for portrait and 2 otherwise. Any nonzero
                    // value becomes 3 in JobOpts.
                    Int32 iJobOpts_Orient = 0;
                    if (iOrientation == 0)
                    {
                        iJobOpts_Orient = 0;
                    }
                    else
                    {
                        iJobOpts_Orient = 3;
                    }
                    pJobOpts.Orient = iJobOpts_Orient;
                    pJobOpts.Width = dPageWidth;
                    pJobOpts.Height = dPageHeight;

                    String sNPPrinter = PushbuttonPub.GetPrinterName();

                    // This step applies only when PowerPoint is already on the output printer.
                    // Each other installed printer is made active in turn so that the final switch
                    // back is a real change.
                    if (pPresentation.PrintOptions.ActivePrinter == sNPPrinter)
                    {
                        System.Drawing.Printing.PrintDocument pd = null;
                        try
                        {
                            // do a dummy printer config / structure change so that the current printer driver retreives
                            // the most recently selected settings from the registry
                            pd = new System.Drawing.Printing.PrintDocument();

                            foreach (String printer in System.Drawing.Printing.PrinterSettings.InstalledPrinters)
                            {
                                if (printer != sNPPrinter)
                                {
                                    pPresentation.PrintOptions.ActivePrinter = printer;
                                    System.Windows.Forms.Application.DoEvents();
                                }
                            }
                        }
                        catch (Exception)
                        {
                            // ignored, can't do anything about this erroring here anyway
                        }
                        finally
                        {
                            if (pd != null)
                            {
                                pd.Dispose();
                            }
                        }
                    }

                    // The printer size is passed width-first for portrait and swapped otherwise.
                    // For a landscape slide of 720 by 540 with orientation 2, the call gets (540,
                    // 720). A portrait slide already swapped to 540 by 720 also gets (540, 720).
                    if (iOrientation == 0)
                    {
                        PushbuttonPub.SetPrinterPageSize(dPageWidth, dPageHeight, 0, 1200);
                    }
                    else
                    {
                        PushbuttonPub.SetPrinterPageSize(dPageHeight, dPageWidth, 0, 1200);
                    }
                    System.Windows.Forms.Application.DoEvents();

                    // The output printer is made active after its page size is set, with DoEvents
                    // giving PowerPoint time to process each switch.
                    pPresentation.PrintOptions.ActivePrinter = PushbuttonPub.GetPrinterName();
                    System.Windows.Forms.Application.DoEvents();
                }

                // Set the Drawing Color
                switch (GetInt(DRAWING_COLOR))
                {
                    case 0:
                        pPresentation.PrintOptions.PrintColorType = PpPrintColorType.ppPrintColor;
                        break;
                    case 1:
                        pPresentation.PrintOptions.PrintColorType = PpPrintColorType.ppPrintBlackAndWhite;
                        break;
                    case 2:
                        pPresentation.PrintOptions.PrintColorType = PpPrintColorType.ppPrintGrayscale;
                        break;
                }

                // Set Fit To Page
                switch (GetInt(FIT_TO_PAGE))
                {
                    case 0:
                        pPresentation.PrintOptions.FitToPage = Microsoft.Office.Core.MsoTriState.msoFalse;
                        break;
                    case 1:
                        pPresentation.PrintOptions.FitToPage = Microsoft.Office.Core.MsoTriState.msoTrue;
                        break;
                }

                // Set Frame Slides
                switch (GetInt(FRAME_SLIDES))
                {
                    case 0:
                        pPresentation.PrintOptions.FrameSlides = Microsoft.Office.Core.MsoTriState.msoFalse;
                        break;
                    case 1:
                        pPresentation.PrintOptions.FrameSlides = Microsoft.Office.Core.MsoTriState.msoTrue;
                        break;
                }

                // Set Include Comments
                switch (GetInt(INCLUDE_COMMENTS))
                {
                    case 0:
                        pPresentation.PrintOptions.PrintComments = Microsoft.Office.Core.MsoTriState.msoFalse;
                        break;
                    case 1:
                        pPresentation.PrintOptions.PrintComments = Microsoft.Office.Core.MsoTriState.msoTrue;
                        break;
                }

                // Set Output Type
                switch (GetInt(OUTPUT_TYPE))
                {
                    case 0:
                        pPresentation.PrintOptions.OutputType = Microsoft.Office.Interop.PowerPoint.PpPrintOutputType.ppPrintOutputSlides;
                        break;
                    case 1:
                        pPresentation.PrintOptions.OutputType = Microsoft.Office.Interop.PowerPoint.PpPrintOutputType.ppPrintOutputOneSlideHandouts;
                        break;
                    case 2:
                        pPresentation.PrintOptions.OutputType = Microsoft.Office.Interop.PowerPoint.PpPrintOutputType.ppPrintOutputTwoSlideHandouts;
                        break;
                    case 3:
                        pPresentation.PrintOptions.OutputType = Microsoft.Office.Interop.PowerPoint.PpPrintOutputType.ppPrintOutputThreeSlideHandouts;
                        break;
                    case 4:
                        pPresentation.PrintOptions.OutputType = Microsoft.Office.Interop.PowerPoint.PpPrintOutputType.ppPrintOutputFourSlideHandouts;
                        break;
                    case 5:
                        pPresentation.PrintOptions.OutputType = Microsoft.Office.Interop.PowerPoint.PpPrintOutputType.ppPrintOutputSixSlideHandouts;
                        break;
                    case 6:
                        pPresentation.PrintOptions.OutputType = Microsoft.Office.Interop.PowerPoint.PpPrintOutputType.ppPrintOutputNineSlideHandouts;
                        break;
                    case 7:
                        pPresentation.PrintOptions.OutputType = Microsoft.Office.Interop.PowerPoint.PpPrintOutputType.ppPrintOutputOutline;
                        break;
                    case 8:
                        pPresentation.PrintOptions.OutputType = Microsoft.Office.Interop.PowerPoint.PpPrintOutputType.ppPrintOutputNotesPages;
                        break;
                    case 9:
                        pPresentation.PrintOptions.OutputType = Microsoft.Office.Interop.PowerPoint.PpPrintOutputType.ppPrintOutputBuildSlides;
                        break;
                }

                // Set Handout Order
                switch (GetInt(HANDOUT_ORDER))
                {
                    case 0:
                        pPresentation.PrintOptions.HandoutOrder = PpPrintHandoutOrder.ppPrintHandoutHorizontalFirst;
                        break;
                    case 1:
                        pPresentation.PrintOptions.HandoutOrder = PpPrintHandoutOrder.ppPrintHandoutVerticalFirst;
                        break;
                }
            }
            catch (Exception ep)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "SaveNativePageSetup()", null, ep);
            }

            return 0;
        }
        /// <summary>
        /// Starts from the slide size in PowerPoint's point units and sets an orientation code of 0
        /// for portrait or 2 otherwise. Outside native mode, the plot size type can replace the
        /// size. On any exception the results become 792 by 612 with orientation 2, and the method
        /// returns false.
        /// </summary>
        public Boolean GetPageSize(PPTNativeDoc pPPTNativeDoc, out Double pWidth, out Double pHeight, out Int32 pOrientation)
        {
            try
            {
                Presentation pPresentation = pPPTNativeDoc.Presentation;
                pWidth = pPresentation.PageSetup.SlideWidth;
                pHeight = pPresentation.PageSetup.SlideHeight;
                pOrientation = 0;
                
                Microsoft.Office.Core.MsoOrientation or;
                // Output type 0 (slides) uses the slide orientation. Every other output type uses
                // the notes orientation.
                if (GetInt(OUTPUT_TYPE) == 0)
                {
                    or = pPresentation.PageSetup.SlideOrientation;
                }
                else
                {
                    or = pPresentation.PageSetup.NotesOrientation;
                }
                switch (or)
                {
                    // Mixed counts as landscape (2). An unlisted value keeps the 0 assigned above.
                    case Microsoft.Office.Core.MsoOrientation.msoOrientationMixed:
                        pOrientation = 2;
                        break;
                    case Microsoft.Office.Core.MsoOrientation.msoOrientationHorizontal:
                        pOrientation = 2;
                        break;
                    case Microsoft.Office.Core.MsoOrientation.msoOrientationVertical:
                        pOrientation = 0;
                        break;
                    default:
                        // use default
                        break;
                }

                // Portrait must have width no greater than height. For example, 720 by 540 with
                // orientation 0 becomes 540 by 720.
                if ((pWidth > pHeight) && (pOrientation == 0))
                {
                    // swap them
                    Double dsw2 = pHeight;
                    pHeight = pWidth;
                    pWidth = dsw2;
                }

                // Plot size type 0 keeps the slide size. Type 1 uses the named media, scaled by 72
                // into points, and swaps it when PAGE_ORIENTATION is 2. For example, media of 4 by
                // 6 gives 288 by 432, swapped to 432 by 288. Type 2 uses PAPER_WIDTH and
                // PAPER_HEIGHT unscaled. None of these cases changes pOrientation.
                if (m_epbPageSetupType != pbPageSetupTypeEnu.pbNativePageSetup)
                {
                    switch (GetInt(PLOT_SIZE_TYPE))
                    {
                        case 0:
                            break;
                        case 1:
                            foreach (Media media in m_oMediaList)
                            {
                                // The first media whose name matches wins. If none matches, the
                                // slide size from above stays.
                                if (media.MediaName == GetString(MEDIA_NAME))
                                {
                                    pWidth = media.Width * 72.0;
                                    pHeight = media.Height * 72.0;
                                    if (GetInt(PAGE_ORIENTATION) == 2)
                                    {
                                        // swap them
                                        Double dsw = pHeight;
                                        pHeight = pWidth;
                                        pWidth = dsw;
                                    }
                                    break;
                                }
                            }
                            break;
                        case 2:
                            pWidth = GetDouble(PAPER_WIDTH);
                            pHeight = GetDouble(PAPER_HEIGHT);
                            break;
                    }
                }

                return true;
            }
            catch (Exception ep)
            {
                pWidth = 792.0;
                pHeight = 612.0;
                pOrientation = 2;
                PushbuttonPub.log.Err(CLASS_NAME + "GetPageSize()", null, ep);
                return false;
            }
        }
        /// <summary>
        /// Restores the active printer captured by GetNativePageSetup, which is "" if no capture
        /// happened.
        /// </summary>
        public Boolean ResetSettings(PPTNativeDoc pPPTNativeDoc)
        {
            Presentation pPresentation = pPPTNativeDoc.Presentation;
            pPresentation.PrintOptions.ActivePrinter = m_sPrinter;
            return true;
        }

        /// <summary>
        /// A value that is not a string fails the cast and falls back to the default. A null result
        /// is skipped, so the setting keeps its earlier value.
        /// </summary>
        private void LoadSetting(String pKey, Object pDefaultValue)
        {
            String sValue = null;
            try
            {
                sValue = (String)m_oRegKey.GetValue(pKey, pDefaultValue);
            }
            catch (Exception)
            {
                sValue = (String)pDefaultValue;
            }
            if (sValue != null)
            {
                Set(pKey, sValue);
            }
        }

        /// <summary>
        /// A null setting is not written, and write errors are swallowed.
        /// </summary>
        private void SaveSetting(String pKey)
        {
            String sValue = GetString(pKey);
            if (sValue != null)
            {
                try
                {
                    m_oRegKey.SetValue(pKey, sValue);
                }
                catch (Exception)
                {
                    // ignored
                }
            }
        }
    }
}
