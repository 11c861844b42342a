using System;
using System.Collections.Generic;
using SelviDex;
using Mirilix.Interop.sldworks;
using Microsoft.Win32;
using System.Reflection;
using Mirilix.Core.Utilities.Dependencies;

namespace Mirilix.AltaTia
{
    public partial class SwPageSetup : APageSetup
    {
        /// <summary>
        /// The registry path includes the brand's product year, so each product year keeps its own
        /// SolidWorks defaults.
        /// </summary>
        private static readonly String PLUGINS_SW_PAGE_SETTINGS_KEY = @"Software\Mirilix Software\" + UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Plugins\SolidWorks";
        #region constansts

        private const String CLASS_NAME = "AltaTia.SwPageSetup";

        /// <summary>
        /// DataHash key for paper margin top.
        /// </summary>
        public const String PAPER_MARGIN_TOP = "PaperMarginTop";

        public const String PAPER_MARGIN_BOTTOM = "PaperMarginBottom";
        public const String PAPER_MARGIN_LEFT = "PaperMarginLeft";
        public const String PAPER_MARGIN_RIGHT = "PaperMarginRight";
        public const String USE_STANDARD_MARGINS = "UseStandardMargins";
        public const String USE_SCALE_TO_FIT = "UseScaleToFit";
        public const String DRAWING_SCALE = "DrawingScale";
        public const String USE_PRINT_WINDOW = "UsePrintWindow";
        public const String PRINT_WINDOW_SCALE = "PrintWindowScale";
        public const String PAGE_ORIENTATION = "PageOrientation";
        public const String DRAWING_COLOR = "DrawingColor";
        public const String PLOT_SIZE_TYPE = "PlotSizeType";
        public const String MEDIA_NAME = "MediaName";
        public const String PAPER_WIDTH = "PaperWidth";
        public const String PAPER_HEIGHT = "PaperHeight";
        public const String THIN_WEIGHT = "ThinWeight";
        public const String NORMAL_WEIGHT = "NormalWeight";
        public const String THICK_WEIGHT = "ThickWeight";
        public const String THICK2_WEIGHT = "Thick2Weight";
        public const String THICK3_WEIGHT = "Thick3Weight";
        public const String THICK4_WEIGHT = "Thick4Weight";
        public const String THICK5_WEIGHT = "Thick5Weight";
        public const String THICK6_WEIGHT = "Thick6Weight";
        public const String MEDIAS = "Medias";

        /// <summary>
        /// Default value of the use page setting.  Uses the page settings
        /// built in to the PDF.  Default to standard page setup.
        /// </summary>
        private const String DEFAULT_USE_PAGE_SETUP = "0";

        /// <summary>
        /// Default value for the paper margin top.  
        /// </summary>
        private const String DEFAULT_PAPER_MARGIN_TOP = "0.0";

        private const String DEFAULT_PAPER_MARGIN_BOTTOM = "0.0";

        private const String DEFAULT_PAPER_MARGIN_LEFT = "0.0";

        private const String DEFAULT_PAPER_MARGIN_RIGHT = "0.0";

        private const String DEFAULT_USE_STANDARD_MARGINS = "0";

        private const String DEFAULT_USE_SCALE_TO_FIT = "1";

        private const String DEFAULT_DRAWING_SCALE = "100";

        private const String DEFAULT_USE_PRINT_WINDOW = "1";

        private const String DEFAULT_PRINT_WINDOW_SCALE = "100";

        /// <summary>
        /// The value 2 matches the landscape value GetNativePageSetup records when length exceeds
        /// width.
        /// </summary>
        private const String DEFAULT_PAGE_ORIENTATION = "2";

        private const String DEFAULT_DRAWING_COLOR = "0";

        private const String DEFAULT_PLOT_SIZE_TYPE = "0";

        /// <summary>
        /// The media name, width and height defaults are the key names themselves, not numbers.
        /// </summary>
        private const String DEFAULT_MEDIA_NAME = "MediaName";

        private const String DEFAULT_PAPER_WIDTH = "PaperWidth";

        private const String DEFAULT_PAPER_HEIGHT = "PaperHeight";

        private const String DEFAULT_THIN_WEIGHT = @"0.00018";

        private const String DEFAULT_NORMAL_WEIGHT = @"0.00025";

        private const String DEFAULT_THICK_WEIGHT = @"0.00035";

        private const String DEFAULT_THICK2_WEIGHT = @"0.0005";

        private const String DEFAULT_THICK3_WEIGHT = @"0.0007";

        private const String DEFAULT_THICK4_WEIGHT = @"0.001";

        private const String DEFAULT_THICK5_WEIGHT = @"0.0014";

        private const String DEFAULT_THICK6_WEIGHT = @"0.002";

        /// <summary>
        /// SolidWorks Use Page Setup option.
        /// </summary>
        private const String SW_USE_PAGE_SETUP = "PltSel";

        /// <summary>
        /// SolidWorks Page Setup option.
        /// </summary>
        private const String SW_PAGE_SETUP = "Plots";

        /// <summary>
        /// The max number of page setup settings kept.  This indicates
        /// how many index items are in the SW_PAGE_SETUP string.
        /// </summary>
        private const Int32 MAX_PAGE_SETUP_SETTINGS = 24;

        /// <summary>
        /// Factor converting the page size into the printer paper units.
        /// </summary>
        private const Double PAGE_SIZE_TO_PAPER_UNITS = 3.5277777777777777;
        #endregion constants

        #region members

        /// <summary>
        /// Contains the medias.
        /// </summary>
        private List<Media> m_oMediaList;

        /// <summary>
        /// Registry key.
        /// </summary>
        private RegistryKey m_oRegKey;

        /// <summary>
        /// Indicates whether the page setup type was forced by the caller.
        /// </summary>
        private bool m_bForceSettings;

        // The solidworks values used for initial page setup
        // So that the proper values can be restored
        private bool m_bUsePageSetupOnSheets;
        private String m_sPrinter;
        private int m_iOrientation;
        private int m_iPrinterPaperSize;
        private int m_iPrinterPaperLength;
        private int m_iPrinterPaperHeight;
        private int m_iPageSetupInUse;

        private string m_sCurrentPageType;
        #endregion members

            /// <summary>
            /// Constructor
            /// </summary>
        public SwPageSetup()
        {
            //initialize variables
            m_bForceSettings = false;
            m_oRegKey = null;

            // default SolidWorks values
            m_iPageSetupInUse = 0;
            m_bUsePageSetupOnSheets = false;
            // These defaults are restored if ResetSolidWorksSettings runs without
            // GetNativePageSetup having captured the real values.
            m_iOrientation = 2; // PAGE_LANDSCAPE
            m_iPrinterPaperSize = 256; // swDevmodPaperUser
            m_iPrinterPaperHeight = 0;
            m_iPrinterPaperLength = 0;
            m_sPrinter = "";

            m_oMediaList = null;
        }

        /// <summary>
        /// Initialize the page setting.  First it will search for if it
        /// has set Mirilix as default for the PDF document and load it.
        /// If it has not, it will return the default system page setup.
        /// </summary>
        /// <param name="pNativeDoc">Native document with information.</param>
        /// <returns>False if no default page settings are set for the current PDF.
        /// True if the default page settings exist and were loaded.</returns>
        public override bool Initialize(ANativeDoc pNativeDoc)
        {
            try
            {
                m_bIsInitialed = false;

                // Global setups are loaded before the document's choice is read, so the Global
                // branch below can check the selected name against them.
                LoadGlobalPageSetups(pNativeDoc);

                if (!m_bForceSettings)
                {
                    LoadUsePageSetup((SwNativeDoc)pNativeDoc);
                }

                // Add the medias, don't bother to save it.
                m_oMediaList = PushbuttonPub.GetPrinterForms();
                // The media list is held in memory only; it is not part of PersistantList.
                Set(MEDIAS, m_oMediaList);
                m_sCurrentPageType = pNativeDoc.CurrentPageType;
                // If the setup type matches none of these cases, m_bIsInitialed stays false.
                switch (m_epbPageSetupType)
                {
                    case pbPageSetupTypeEnu.pbCustomPageSetup:
                        m_bIsInitialed = GetCustomPageSetup((SwNativeDoc)pNativeDoc);
                        Set(USE_PAGE_SETUP, APageSetup.PAGE_SETUP_CUSTOM);
                        break;
                    case pbPageSetupTypeEnu.pbGlobalPageSetup:
                        {
                            string selectedGlobalName = GetString(GLOBAL_PAGE_SETUP_SELECTED);
                            // An empty, missing or unknown selected name falls back to the setup
                            // named GLOBAL.
                            if (selectedGlobalName == null || selectedGlobalName == "" ||
                                !ContainsGlobalPageSetup(selectedGlobalName))
                            {
                                selectedGlobalName = GLOBAL;
                            }
                            m_bIsInitialed = GetGlobalPageSetup(selectedGlobalName);
                            if (m_bIsInitialed)
                            {
                                Set(GLOBAL_PAGE_SETUP_SELECTED, selectedGlobalName);
                                Set(USE_PAGE_SETUP, APageSetup.PAGE_SETUP_GLOBAL);
                            }
                            else
                            {
                                // If the global setup cannot be loaded, the native setup is used
                                // and recorded as the choice.
                                m_bIsInitialed = GetNativePageSetup((SwNativeDoc)pNativeDoc);
                                Set(USE_PAGE_SETUP, APageSetup.PAGE_SETUP_NATIVE);
                            }
                        }
                        break;
                    case pbPageSetupTypeEnu.pbNativePageSetup:
                        {
                            m_bIsInitialed = GetNativePageSetup((SwNativeDoc)pNativeDoc);
                            Set(USE_PAGE_SETUP, APageSetup.PAGE_SETUP_NATIVE);
                        }
                        break;
                }
                // UpdateSettings runs on every path, including when loading failed.
                UpdateSettings();
                return m_bIsInitialed;
            }
            catch (Exception lvException)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "Initialize()", null, lvException);
                return false;
            }
        }

        /// <summary>
        /// Initialize the page setting to the page type. First it will search for if it
        /// has set Mirilix as default for the PDF document and load it.
        /// If it has not, it will return the default system page setup.
        /// </summary>
        /// <param name="pNativeDoc">Native document with information.</param>
        /// <returns>False if no default page settings are set for the current PDF.
        /// True if the default page settings exist and were loaded.</returns>
        public override bool Initialize(ANativeDoc pNativeDoc, pbPageSetupTypeEnu pPageSetupTypeEnu)
        {
            m_epbPageSetupType = pPageSetupTypeEnu;
            // Setting this flag stops Initialize from overwriting the forced type with the type
            // stored in the document.
            m_bForceSettings = true;

            // Initialize can change the setup type, for example Global falling back to native. It
            // then counts as failed even if loading succeeded, because the forced type was not
            // kept.
            m_bIsInitialed = Initialize(pNativeDoc) && m_epbPageSetupType == pPageSetupTypeEnu;

            return (m_bIsInitialed);
        }

        /// <summary>
        /// Initialize the page setting to from Global XML.  Has to be called
        /// after Initialized, as it reads from the current values,
        /// not the registry.
        /// </summary>
        /// <param name="pNativeDoc">Native document with information.</param>
        /// <param name="pName">Name of global setup to use.</param>
        /// <returns>False if no default page settings are set for the current PDF.
        /// True if the default page settings exist and were loaded.</returns>
        public override bool InitalizeGlobal(ANativeDoc pNativeDoc, String pName)
        {
            LoadGlobalPageSetups(pNativeDoc);

            if (GetGlobalPageSetup(pName))
            {
                m_epbPageSetupType = pbPageSetupTypeEnu.pbGlobalPageSetup;
                Set(USE_PAGE_SETUP, APageSetup.PAGE_SETUP_GLOBAL);
                Set(GLOBAL_PAGE_SETUP_SELECTED, pName);
                UpdateSettings();
                return true;
            }
            return false;
        }

        /// <summary>
        /// The name of the current page type of the page in the current native doc.
        /// </summary>
        public override string CurrentPageType
        {
            get
            {
                return m_sCurrentPageType;
            }
        }

        /// <summary>
        /// The name to be displayed to the user for the native page setting.
        /// XML will not translate this.
        /// </summary>
        public override String NativePageSetupName
        {
            get
            {
                return "Native (SolidWorks)";
            }
        }

        /// <summary>
        /// XML file this plugin will read from for global settings.
        /// </summary>
        public override String GlobalXMLFileName
        {
            get
            {
                return "SolidWorks.plugin.xml";
            }
        }


        /// <summary>
        /// Restore the settings back to original.
        /// </summary>
        public override void Restore()
        {
            RestoreSettings();
        }

        /// <summary>
        /// Sets the current media to the pMedia.
        /// </summary>
        /// <param name="pMedia">Media to set the current page setting to.</param>
        public override void SetMedia(Media pMedia)
        {
        }

        /// <summary>
        /// Update the pdf and native to make sure the settings are synced.
        /// This is only called by the page setup
        /// </summary>
        /// <param name="pNativeDoc"></param>
        /// <returns></returns>
        protected override bool Update(ANativeDoc pNativeDoc)
        {
            bool lvSuccess = false;

            // The stored choice is written first, and this also resets m_epbPageSetupType from
            // USE_PAGE_SETUP. The switch below therefore follows the user's current selection.
            SaveUsePageSetup((SwNativeDoc)pNativeDoc);

            switch (m_epbPageSetupType)
            {
                case pbPageSetupTypeEnu.pbCustomPageSetup:
                    lvSuccess = SaveCustomPageSetup((SwNativeDoc) pNativeDoc);
                    break;

                case pbPageSetupTypeEnu.pbGlobalPageSetup:
                    SetGlobalPageSetup(m_sCurrentPageSetup);
                    lvSuccess = SaveGlobalPageSetups(pNativeDoc);
                    break;

                case pbPageSetupTypeEnu.pbNativePageSetup:
                    // Don't do anything for the page setup.
                    // No need to save the native page setup as the only information 
                    // the native page setup is used is about what type of page setup to use.
                    lvSuccess = true; 
                    break;
            }
            
            UpdateSettings();
            return lvSuccess;
        }

        /// <summary>
        /// Loads a native page setup from the native document.  If none exist
        /// it will return Native type.
        /// </summary>
        /// <param name="pSwNativeDoc"></param>
        private void LoadUsePageSetup(SwNativeDoc pSwNativeDoc)
        {
            if (pSwNativeDoc != null)
            {
                // The possibilities right now:
                // 0 - Native Page Setup
                // 1 - Custom Page Setup
                // 2 - Global Page Setup
                string[] lvSetting = pSwNativeDoc.GetNativeData(SW_USE_PAGE_SETUP);
                if (lvSetting != null)
                {
                    // Stored layout: [0] is the setup type and [1] is the global setup name, which
                    // is optional. Any unrecognised type is treated as custom.
                    string setupType = lvSetting[0];
                    Set(USE_PAGE_SETUP, setupType);
                    if (setupType == APageSetup.PAGE_SETUP_NATIVE)
                    {
                        m_epbPageSetupType = pbPageSetupTypeEnu.pbNativePageSetup;
                    }
                    else if (setupType == APageSetup.PAGE_SETUP_GLOBAL)
                    {
                        m_epbPageSetupType = pbPageSetupTypeEnu.pbGlobalPageSetup;
                        String globalPageSetupName = GLOBAL;
                        if (lvSetting.Length > 1)
                        {
                            globalPageSetupName = lvSetting[1];
                        }
                        Set(GLOBAL_PAGE_SETUP_SELECTED, globalPageSetupName);
                    }
                    else  // (setupType == APageSetup.PAGE_SETUP_CUSTOM) or failsafe
                    {
                        m_epbPageSetupType = pbPageSetupTypeEnu.pbCustomPageSetup;
                    }
                }
                else
                {
                    // Page setup doesn't exist, set the page to default.
                    InitWithDefault();
                }
            }
            else   // Init if the PDF is not opened"
            {
                // With no document, the global setup is used.
                m_epbPageSetupType = pbPageSetupTypeEnu.pbGlobalPageSetup;
            }
        }

        /// <summary>
        /// Save whether to use custom page setup, global, or native in the native document.
        /// </summary>
        /// <param name="pSwNativeDoc">Document to save to.</param>
        private void SaveUsePageSetup(SwNativeDoc pSwNativeDoc)
        {
            if (pSwNativeDoc != null)
            {
                // This two-entry layout must match what LoadUsePageSetup reads. A null global name
                // is stored as it is.
                string[] lvSettings = new string[2];

                string lvPageSetup = GetString(USE_PAGE_SETUP);
                string lvGlobalSetup = GetString(GLOBAL_PAGE_SETUP_SELECTED);

                if (lvPageSetup == APageSetup.PAGE_SETUP_NATIVE)
                {
                    m_epbPageSetupType = pbPageSetupTypeEnu.pbNativePageSetup;
                }
                else if (lvPageSetup == APageSetup.PAGE_SETUP_GLOBAL)
                {
                    m_epbPageSetupType = pbPageSetupTypeEnu.pbGlobalPageSetup;
                }
                else
                {
                    m_epbPageSetupType = pbPageSetupTypeEnu.pbCustomPageSetup;
                }

                lvSettings[0] = lvPageSetup;     // Use Page Setup setting.
                lvSettings[1] = lvGlobalSetup;   // Name of global page setup.
                pSwNativeDoc.SetNativeData(SW_USE_PAGE_SETUP, lvSettings);
            }
        }

        /// <summary>
        /// Gets the custom page setup from the native document.  If the native
        /// document does not contain a custom page setup, it will use the native
        /// page setup from SolidWorks.
        /// </summary>
        /// <param name="pSwNativeDoc">The document containing
        ///                            the custom page setup</param>
        /// <returns></returns>
        private bool GetCustomPageSetup(SwNativeDoc pSwNativeDoc)
        {
            try
            {
                String[] lvSettings = pSwNativeDoc.GetNativeData(SW_PAGE_SETUP);

                // Fewer than 24 entries is treated as having no custom setup and falls back to
                // native. Entry 0 is not read.
                if (lvSettings != null &&
                    lvSettings.Length >= MAX_PAGE_SETUP_SETTINGS)
                {
                    Set(PAPER_MARGIN_TOP, lvSettings[1]);
                    Set(PAPER_MARGIN_BOTTOM, lvSettings[2]);
                    Set(PAPER_MARGIN_LEFT, lvSettings[3]);
                    Set(PAPER_MARGIN_RIGHT, lvSettings[4]);
                    Set(USE_STANDARD_MARGINS, lvSettings[5]);
                    Set(USE_SCALE_TO_FIT, lvSettings[6]);
                    Set(DRAWING_SCALE, lvSettings[7]);
                    Set(USE_PRINT_WINDOW, lvSettings[8]);
                    Set(PRINT_WINDOW_SCALE, lvSettings[9]);
                    Set(PAGE_ORIENTATION, lvSettings[10]);
                    Set(DRAWING_COLOR, lvSettings[11]);
                    Set(PLOT_SIZE_TYPE, lvSettings[12]);
                    Set(MEDIA_NAME, lvSettings[13]);
                    Set(PAPER_WIDTH, lvSettings[14]);
                    Set(PAPER_HEIGHT, lvSettings[15]);
                    Set(THIN_WEIGHT, lvSettings[16]);
                    Set(NORMAL_WEIGHT, lvSettings[17]);
                    Set(THICK_WEIGHT, lvSettings[18]);
                    Set(THICK2_WEIGHT, lvSettings[19]);
                    Set(THICK3_WEIGHT, lvSettings[20]);
                    Set(THICK4_WEIGHT, lvSettings[21]);
                    Set(THICK5_WEIGHT, lvSettings[22]);
                    Set(THICK6_WEIGHT, lvSettings[23]);
                }
                else
                {
                    // There doesn't exist custom page settings in native.
                    // Get native page setup instead.
                    return GetNativePageSetup(pSwNativeDoc);
                }

                return true;
            }
            catch (Exception lvException)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "GetCustomPageSetup()", null, lvException);
                return false; ;
            }
        }

        /// <summary>
        /// Save the page setting to the custom page setting and set it to
        /// use the custom page setup in native document.
        /// </summary>
        /// <param name="pSwNativeDoc">The document to save the
        ///                            custom page setup</param>
        /// <returns></returns>
        private bool SaveCustomPageSetup(SwNativeDoc pSwNativeDoc)
        {
            try
            {
                m_epbPageSetupType = pbPageSetupTypeEnu.pbCustomPageSetup;

                String[] lvSettings = new String[MAX_PAGE_SETUP_SETTINGS];

                // Add the name here, and then every other page setting with
                // the name added.
                lvSettings[0] = "";
                lvSettings[1] = GetString(PAPER_MARGIN_TOP);
                lvSettings[2] = GetString(PAPER_MARGIN_BOTTOM);
                lvSettings[3] = GetString(PAPER_MARGIN_LEFT);
                lvSettings[4] = GetString(PAPER_MARGIN_RIGHT);
                lvSettings[5] = GetString(USE_STANDARD_MARGINS);
                lvSettings[6] = GetString(USE_SCALE_TO_FIT);
                lvSettings[7] = GetString(DRAWING_SCALE);
                lvSettings[8] = GetString(USE_PRINT_WINDOW);
                lvSettings[9] = GetString(PRINT_WINDOW_SCALE);
                lvSettings[10] = GetString(PAGE_ORIENTATION);
                lvSettings[11] = GetString(DRAWING_COLOR);
                lvSettings[12] = GetString(PLOT_SIZE_TYPE);
                lvSettings[13] = GetString(MEDIA_NAME);
                lvSettings[14] = GetString(PAPER_WIDTH);
                lvSettings[15] = GetString(PAPER_HEIGHT);
                lvSettings[16] = GetString(THIN_WEIGHT);
                lvSettings[17] = GetString(NORMAL_WEIGHT);
                lvSettings[18] = GetString(THICK_WEIGHT);
                lvSettings[19] = GetString(THICK2_WEIGHT);
                lvSettings[20] = GetString(THICK3_WEIGHT);
                lvSettings[21] = GetString(THICK4_WEIGHT);
                lvSettings[22] = GetString(THICK5_WEIGHT);
                lvSettings[23] = GetString(THICK6_WEIGHT);

                pSwNativeDoc.SetNativeData(SW_PAGE_SETUP, lvSettings);

                return true;
            }
            catch (Exception lvException)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "SaveCustomPageSetup()", null, lvException);
                return false;
            }
        }

        /// <summary>
        /// Attempts to get a global page setup for the current page type.
        /// Otherwise, it will get the default.
        /// </summary>
        /// <param name="pName">The name of the global page setup.</param>
        /// <returns></returns>
        public override Boolean GetGlobalPageSetup(String pName) {
            return base.GetGlobalPageSetup(pName);
        }

        protected override List<String> PersistantList {
            get
            {
                // The order matches the custom-setup array indexes 1–23 and the registry defaults.
                return new List<string>
                {
                    PAPER_MARGIN_TOP, PAPER_MARGIN_BOTTOM,
                    PAPER_MARGIN_LEFT, PAPER_MARGIN_RIGHT,
                    USE_STANDARD_MARGINS, USE_SCALE_TO_FIT,
                    DRAWING_SCALE, USE_PRINT_WINDOW,
                    PRINT_WINDOW_SCALE, PAGE_ORIENTATION,
                    DRAWING_COLOR, PLOT_SIZE_TYPE,
                    MEDIA_NAME, PAPER_WIDTH,
                    PAPER_HEIGHT, THIN_WEIGHT,
                    NORMAL_WEIGHT, THICK_WEIGHT,
                    THICK2_WEIGHT, THICK3_WEIGHT,
                    THICK4_WEIGHT, THICK5_WEIGHT,
                    THICK6_WEIGHT
                };
            }
        }

        /// <summary>
        /// Gets the default global page setup from the registry, falling back
        /// to the built-in defaults for values that don't exist.
        /// </summary>
        /// <returns></returns>
        public override Boolean LoadDefaultGlobalPageSetup()
        {
            try
            {
                // CreateSubKey opens the key, or creates it if missing. Missing values fall back
                // to the defaults passed to LoadSetting.
                m_oRegKey = Registry.CurrentUser.CreateSubKey(PLUGINS_SW_PAGE_SETTINGS_KEY);

                if (m_oRegKey != null)
                {
                    LoadSetting(PAPER_MARGIN_TOP, DEFAULT_PAPER_MARGIN_TOP);
                    LoadSetting(PAPER_MARGIN_BOTTOM, DEFAULT_PAPER_MARGIN_BOTTOM);
                    LoadSetting(PAPER_MARGIN_LEFT, DEFAULT_PAPER_MARGIN_LEFT);
                    LoadSetting(PAPER_MARGIN_RIGHT, DEFAULT_PAPER_MARGIN_RIGHT);
                    LoadSetting(USE_STANDARD_MARGINS, DEFAULT_USE_STANDARD_MARGINS);
                    LoadSetting(USE_SCALE_TO_FIT, DEFAULT_USE_SCALE_TO_FIT);
                    LoadSetting(DRAWING_SCALE, DEFAULT_DRAWING_SCALE);
                    LoadSetting(USE_PRINT_WINDOW, DEFAULT_USE_PRINT_WINDOW);
                    LoadSetting(PRINT_WINDOW_SCALE, DEFAULT_PRINT_WINDOW_SCALE);
                    LoadSetting(PAGE_ORIENTATION, DEFAULT_PAGE_ORIENTATION);
                    LoadSetting(DRAWING_COLOR, DEFAULT_DRAWING_COLOR);
                    LoadSetting(PLOT_SIZE_TYPE, DEFAULT_PLOT_SIZE_TYPE);
                    LoadSetting(MEDIA_NAME, DEFAULT_MEDIA_NAME);
                    LoadSetting(PAPER_WIDTH, DEFAULT_PAPER_WIDTH);
                    LoadSetting(PAPER_HEIGHT, DEFAULT_PAPER_HEIGHT);
                    LoadSetting(THIN_WEIGHT, DEFAULT_THIN_WEIGHT);
                    LoadSetting(NORMAL_WEIGHT, DEFAULT_NORMAL_WEIGHT);
                    LoadSetting(THICK_WEIGHT, DEFAULT_THICK_WEIGHT);
                    LoadSetting(THICK2_WEIGHT, DEFAULT_THICK2_WEIGHT);
                    LoadSetting(THICK3_WEIGHT, DEFAULT_THICK3_WEIGHT);
                    LoadSetting(THICK4_WEIGHT, DEFAULT_THICK4_WEIGHT);
                    LoadSetting(THICK5_WEIGHT, DEFAULT_THICK5_WEIGHT);
                    LoadSetting(THICK6_WEIGHT, DEFAULT_THICK6_WEIGHT);

                    // The key is closed here, so a later SaveSetting on m_oRegKey would go to a
                    // closed key unless it is reopened first.
                    m_oRegKey.Close();
                }

                return true;
            }
            catch (Exception lvException)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "GetGlobalPageSetup()", null, lvException);
                return false;
            }
        }

        /// <summary>
        /// Gets the most recent page setup from solid works and save the
        /// variables.
        /// </summary>
        /// <param name="pSwNativeDoc"></param>
        private bool GetNativePageSetup(SwNativeDoc pSwNativeDoc)
        {
            try
            {
                Boolean lvStandardMargins;

                ISldWorks lvSolidWorks = (ISldWorks)pSwNativeDoc.Plugin.NativeApp;
                ModelDoc2 lvDoc = pSwNativeDoc.SwDoc;

                // Save out the current solidworks settings so the initial state
                // can be restored on exit.
                m_iPageSetupInUse = lvDoc.Extension.UsePageSetup;
                PageSetup lvPageSetup;
                // The same app-versus-document choice is made here, in ResetSolidWorksSettings and
                // in SaveNativePageSetup, so each reads and writes the same PageSetup object.
                if (m_iPageSetupInUse == (int)swUsePageSetup_e.swUseAppPageSetup)
                {
                    lvPageSetup = lvDoc.Extension.AppPageSetup;
                }
                else
                {
                    lvPageSetup = lvDoc.PageSetup;
                }
                m_bUsePageSetupOnSheets = lvPageSetup.UsePageSetupOnSheets;
                m_sPrinter = lvDoc.Printer;
                m_iOrientation = lvPageSetup.Orientation;
                m_iPrinterPaperSize = lvPageSetup.PrinterPaperSize;
                m_iPrinterPaperLength = lvPageSetup.PrinterPaperLength;
                // PrinterPaperWidth is stored in the field named for height.
                // ResetSolidWorksSettings writes it back to PrinterPaperWidth, so the pairing
                // round-trips as long as both places change together.
                m_iPrinterPaperHeight = lvPageSetup.PrinterPaperWidth;

                // Orientation is derived from the paper dimensions rather than from
                // lvPageSetup.Orientation. Equal length and width fall to the 0 branch.
                if (m_iPrinterPaperLength > m_iPrinterPaperHeight)
                {
                        Set(PAGE_ORIENTATION, 2);  // This constant seems incorrect, but it is what SW use.
                }
                else
                {
                    Set(PAGE_ORIENTATION, 0);  // This constant seems incorrect, but it is what SW use.
                }

                Set(USE_SCALE_TO_FIT, lvPageSetup.ScaleToFit);
                Set(DRAWING_SCALE, lvPageSetup.Scale2);

                // swUserPreferenceToggle_e.swUseStandardPageMargins
                lvStandardMargins = lvSolidWorks.GetUserPreferenceToggle(128);
                // When standard margins are on, all four margins are recorded as zero instead of
                // being read from SolidWorks.
                Set(USE_STANDARD_MARGINS, lvStandardMargins);

                // Set the margin.
                if (lvStandardMargins)
                {
                    Set(PAPER_MARGIN_TOP, "0.0");
                    Set(PAPER_MARGIN_BOTTOM, "0.0");
                    Set(PAPER_MARGIN_LEFT, "0.0");
                    Set(PAPER_MARGIN_RIGHT, "0.0");
                }
                else
                {
                    //swUserPreferenceDoubleValue_e.swPageMarginTop
                    Set(PAPER_MARGIN_TOP, lvSolidWorks.GetUserPreferenceDoubleValue(30 + 14));
                    //swUserPreferenceDoubleValue_e.swPageMarginBottom
                    Set(PAPER_MARGIN_BOTTOM, lvSolidWorks.GetUserPreferenceDoubleValue(31 + 14));
                    //swUserPreferenceDoubleValue_e.swPageMarginLeft
                    Set(PAPER_MARGIN_LEFT, lvSolidWorks.GetUserPreferenceDoubleValue(32 + 14));
                    //swUserPreferenceDoubleValue_e.swPageMarginRight
                    Set(PAPER_MARGIN_RIGHT, lvSolidWorks.GetUserPreferenceDoubleValue(33 + 14));
                }

                //swUserPreferenceToggle_e.swScaleToPrintWindow
                Set(USE_PRINT_WINDOW, lvSolidWorks.GetUserPreferenceToggle(130));
                //swUserPreferenceDoubleValue_e.swPrintWindowScale
                Set(PRINT_WINDOW_SCALE, lvSolidWorks.GetUserPreferenceDoubleValue(57));

                int lvDrawingColor;
                // On newer builds the colour setting is read by reflection, using the property
                // name "DrawingColor", from the page setup object. Older builds read it from the
                // user preference 139.
                if (Is2008sp4OrHigher(lvSolidWorks))
                {
                    lvDrawingColor =
                        (Int32)lvPageSetup.GetType().InvokeMember(DRAWING_COLOR,
                                                                    BindingFlags.GetProperty,
                                                                    null,
                                                                    lvPageSetup,
                                                                    null);
                }
                else
                {
                    //swUserPreferenceIntegerValue_e.swPrintDrawingsInColor
                    lvDrawingColor = lvSolidWorks.GetUserPreferenceIntegerValue(139);
                }
                Set(DRAWING_COLOR, lvDrawingColor);

                //swUserPreferenceDoubleValue_e.swPageSettingsThinLineWeight
                Set(THIN_WEIGHT, lvSolidWorks.GetUserPreferenceDoubleValue(48));
                //swUserPreferenceDoubleValue_e.swPageSettingsNormalLineWeight
                Set(NORMAL_WEIGHT, lvSolidWorks.GetUserPreferenceDoubleValue(49));
                //swUserPreferenceDoubleValue_e.swPageSettingsThickLineWeight
                Set(THICK_WEIGHT, lvSolidWorks.GetUserPreferenceDoubleValue(50));
                //swUserPreferenceDoubleValue_e.swPageSettingsThick2LineWeight
                Set(THICK2_WEIGHT, lvSolidWorks.GetUserPreferenceDoubleValue(51));
                //swUserPreferenceDoubleValue_e.swPageSettingsThick3LineWeight
                Set(THICK3_WEIGHT, lvSolidWorks.GetUserPreferenceDoubleValue(52));
                //swUserPreferenceDoubleValue_e.swPageSettingsThick4LineWeight
                Set(THICK4_WEIGHT, lvSolidWorks.GetUserPreferenceDoubleValue(53));
                //swUserPreferenceDoubleValue_e.swPageSettingsThick5LineWeight
                Set(THICK5_WEIGHT, lvSolidWorks.GetUserPreferenceDoubleValue(54));
                //swUserPreferenceDoubleValue_e.swPageSettingsThick6LineWeight
                Set(THICK6_WEIGHT, lvSolidWorks.GetUserPreferenceDoubleValue(55));

                // The plot size type is always reset to "0" for the native setup.
                Set(PLOT_SIZE_TYPE, "0"); // SWPS_PLOTSIZETYPE_SPECEFIED

                return true;
            }
            catch (Exception lvException)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "GetNativePageSetup()", null, lvException);
                return false;
            }
        }

        /// <summary>
        /// Restores the SolidWorks plugin to the state it was in
        /// prior to AltaTia doing a save.
        /// </summary>
        /// <returns> TRUE if sucessful FALSE if error </returns>
        public Boolean ResetSolidWorksSettings(SwNativeDoc pSwNativeDoc)
        {
            try
            {
                // Set what was there prior to save.
                ModelDoc2 lvDoc = pSwNativeDoc.SwDoc;
                // The printer is restored first, before the page setup values are written back.
                lvDoc.Printer = m_sPrinter;
                // The setup in use is read again from the document rather than reused from the
                // captured value. Restoring therefore goes to whichever PageSetup the document
                // currently uses.
                m_iPageSetupInUse = lvDoc.Extension.UsePageSetup;
                PageSetup lvPageSetup;
                if (m_iPageSetupInUse == (int)swUsePageSetup_e.swUseAppPageSetup)
                {
                    lvPageSetup = lvDoc.Extension.AppPageSetup;
                }
                else
                {
                    lvPageSetup = lvDoc.PageSetup;
                }
                lvPageSetup.UsePageSetupOnSheets = m_bUsePageSetupOnSheets;
                lvPageSetup.Orientation = m_iOrientation;
                lvPageSetup.PrinterPaperSize = m_iPrinterPaperSize;
                lvPageSetup.PrinterPaperLength = m_iPrinterPaperLength;
                lvPageSetup.PrinterPaperWidth = m_iPrinterPaperHeight;
                return (true);
            }
            catch (Exception lvException)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "ResetSolidWorksSettings()", null, lvException);
                return (false);
            }
        }

        /// <summary>
        /// Saves the page for the current print.
        /// </summary>
        /// <param name="pSwNativeDoc">Native application where the solid works instance resides.</param>
        /// <param name="pSheetName">Can sheet name.</param>
        /// <param name="pSilent">Silent print.</param>
        /// <param name="version">Version</param>
        /// <param name="pJobOptions">Job options to set the orientation.</param>
        /// <returns></returns>
        public Int32 SaveNativePageSetup(SwNativeDoc pSwNativeDoc, String pSheetName, Boolean pSilent, double version, JobOpts pJobOptions)
        {
            try
            {
                double lvPageWidth = 0;
                double lvPageHeight = 0;
                int lvOrient = 0;

                // Save out the current solidworks settings so the initial state
                // can be restored on exit.
                ISldWorks lvSolidWorks = (ISldWorks)pSwNativeDoc.Plugin.NativeApp;
                ModelDoc2 lvDoc = pSwNativeDoc.SwDoc;
                m_iPageSetupInUse = lvDoc.Extension.UsePageSetup;
                PageSetup lvPageSetup;
                if (m_iPageSetupInUse == (int)swUsePageSetup_e.swUseAppPageSetup)
                {
                    lvPageSetup = lvDoc.Extension.AppPageSetup;
                }
                else
                {
                    lvPageSetup = lvDoc.PageSetup;
                }

                // The preference writes are wrapped separately so that one failure does not stop
                // the page size, printer and page setup updates that follow. The failure is only
                // logged.
                try
                {
                    // Set the global application settings in SolidWorks

                    // swUserPreferenceToggle_e.swUseStandardPageMargins
                    lvSolidWorks.SetUserPreferenceToggle(128, GetBool(USE_STANDARD_MARGINS));
                    // swUserPreferenceDoubleValue_e.swPageMarginTop
                    Double lvPageMarginTop;
                    lvSolidWorks.SetUserPreferenceDoubleValue(30 + 14, lvPageMarginTop = GetDouble(PAPER_MARGIN_TOP));
                    // swUserPreferenceDoubleValue_e.swPageMarginBottom
                    Double lvPageMarginBottom;
                    lvSolidWorks.SetUserPreferenceDoubleValue(31 + 14, lvPageMarginBottom = GetDouble(PAPER_MARGIN_BOTTOM));
                    // swUserPreferenceDoubleValue_e.swPageMarginLeft
                    Double lvPageMarginLeft;
                    lvSolidWorks.SetUserPreferenceDoubleValue(32 + 14, lvPageMarginLeft = GetDouble(PAPER_MARGIN_LEFT));
                    // swUserPreferenceDoubleValue_e.swPageMarginRight
                    Double lvPageMarginRight;
                    lvSolidWorks.SetUserPreferenceDoubleValue(33 + 14, lvPageMarginRight = GetDouble(PAPER_MARGIN_RIGHT));
                    //swUserPreferenceToggle_e.swScaleToPrintWindow
                    lvSolidWorks.SetUserPreferenceToggle(130, GetBool(USE_PRINT_WINDOW));
                    // swUserPreferenceDoubleValue_e.swPrintWindowScale
                    lvSolidWorks.SetUserPreferenceDoubleValue(57, GetDouble(PRINT_WINDOW_SCALE));
                    // swUserPreferenceIntegerValue_e.swPrintDrawingsInColor
                    int lvDrawingColor = GetInt(DRAWING_COLOR);
                    if (Is2008sp4OrHigher(lvSolidWorks))
                    {
                        // This must match the read in GetNativePageSetup: reflection on newer
                        // builds, user preference 139 otherwise. Mixing the two would write colour
                        // somewhere it is not read back from.
                        lvPageSetup.GetType().InvokeMember(DRAWING_COLOR, BindingFlags.SetProperty, null, lvPageSetup, new object[] { lvDrawingColor });
                    }
                    else
                    {
                        lvSolidWorks.SetUserPreferenceIntegerValue(139, lvDrawingColor);
                    }
                    // swUserPreferenceDoubleValue_e.swPageSettingsThinLineWeight
                    lvSolidWorks.SetUserPreferenceDoubleValue(48, GetDouble(THIN_WEIGHT));
                    // swUserPreferenceDoubleValue_e.swPageSettingsNormalLineWeight
                    lvSolidWorks.SetUserPreferenceDoubleValue(49, GetDouble(NORMAL_WEIGHT));
                    // swUserPreferenceDoubleValue_e.swPageSettingsThickLineWeight
                    lvSolidWorks.SetUserPreferenceDoubleValue(50, GetDouble(THICK_WEIGHT));
                    // swUserPreferenceDoubleValue_e.swPageSettingsThick2LineWeight
                    lvSolidWorks.SetUserPreferenceDoubleValue(51, GetDouble(THICK2_WEIGHT));
                    // swUserPreferenceDoubleValue_e.swPageSettingsThick3LineWeight
                    lvSolidWorks.SetUserPreferenceDoubleValue(52, GetDouble(THICK3_WEIGHT));
                    // swUserPreferenceDoubleValue_e.swPageSettingsThick4LineWeight
                    lvSolidWorks.SetUserPreferenceDoubleValue(53, GetDouble(THICK4_WEIGHT));
                    // swUserPreferenceDoubleValue_e.swPageSettingsThick5LineWeight
                    lvSolidWorks.SetUserPreferenceDoubleValue(54, GetDouble(THICK5_WEIGHT));
                    // swUserPreferenceDoubleValue_e.swPageSettingsThick6LineWeight
                    lvSolidWorks.SetUserPreferenceDoubleValue(55, GetDouble(THICK6_WEIGHT));
                }
                catch (Exception e)
                {
                    PushbuttonPub.log.Err("", "", e);
                }

                // lvOrient from GetPageSize drives both the job orientation and
                // lvPageSetup.Orientation, which keeps the PDF job and SolidWorks consistent.
                GetPageSize(pSwNativeDoc, pSheetName, out lvPageWidth, out lvPageHeight, out lvOrient);

                /*
                 * This is for fixing issutes where the driver did not properly report paper size
                 * Jira #PUB-2551
                 * Edit: return this to what it was, I overlooked something that caused issue in PUB-3411
                 */
                if (lvOrient == (int)swPageOrientation_e.swVertical)
                {
                    pJobOptions.Orient = (int)SelviDex.DeviceOrientation.Portrait;
                }
                else
                {
                    pJobOptions.Orient = (int)SelviDex.DeviceOrientation.Landscape;
                }

				// The printer page size is set before the printer is assigned to the document, so
				// the printer already carries this size when it is selected.
				PushbuttonPub.SetPrinterPageSize(lvPageWidth, 
                                                 lvPageHeight,
                                                 0, 
                                                 (int)SelviDex.PrinterResolution.Res1200);

                // Read the current print configuration and select the printer we are using
                String lvCurPrintName = lvDoc.Printer;
                String lvNewPrintName = PushbuttonPub.GetPrinterName();
                // The document's printer is replaced here. The earlier printer was kept in
                // m_sPrinter only if GetNativePageSetup ran.
                lvDoc.Printer = lvNewPrintName;

                // Set the printer settings that are driving solidworks printing
                lvPageSetup.UsePageSetupOnSheets = false;
                // A document type of 3 takes its scale from the scale-to-fit and drawing-scale
                // settings. Every other type takes them from the print-window settings instead.
                if (lvDoc.GetType() == 3)
                {
                    lvPageSetup.ScaleToFit = GetBool(USE_SCALE_TO_FIT);
                    lvPageSetup.Scale2 = GetDouble(DRAWING_SCALE);
                }
                else
                {
                    // Swap print by window checkbox with scale to fit checkbox (PUB-3285)
                    lvPageSetup.ScaleToFit = GetBool(USE_PRINT_WINDOW);
                    lvPageSetup.Scale2 = GetDouble(PRINT_WINDOW_SCALE);
                }
                lvPageSetup.Orientation = lvOrient;
                // A user-defined paper size is selected so that the explicit length and width
                // below take effect.
                lvPageSetup.PrinterPaperSize = (int)swDevmodPaperSize_e.swDevmodPaperUser;
                // Paper length is the page height scaled into printer paper units. Example: a 297
                // page height gives (int)(297 × 3.52777…) = 1047; the cast truncates toward zero.
                lvPageSetup.PrinterPaperLength = (int)(lvPageHeight * PAGE_SIZE_TO_PAPER_UNITS);
                lvPageSetup.PrinterPaperWidth = (int)(lvPageWidth * PAGE_SIZE_TO_PAPER_UNITS);

                return 0;
            }
            catch (Exception lvException)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "SaveNativePageSetup()", null, lvException);
                // Failures also return 0, so callers cannot tell success from an error through the
                // return value.
                return 0;
            }
        }

        /// <summary>
        /// Load Single Setting to get rid of a bunch of replication
        /// </summary>
        /// <param name="pKey">Key to the persistent settings</param>
        /// <param name="pDefaultValue">Value if the key is not found</param>
        void LoadSetting(String pKey, Object pDefaultValue)
        {
            String lvValue = null;
            try
            {
                // A non-string registry value makes the cast throw, and the default is used
                // instead.
                lvValue = (String)m_oRegKey.GetValue(pKey, pDefaultValue);
            }
            catch (System.Exception)
            {
                lvValue = (String)pDefaultValue;
            }

            // A null value leaves the existing setting untouched.
            if (lvValue != null)
            {
                Set(pKey, lvValue);
            }
        }

        /// <summary>
        /// Save a particular item to the registry
        /// </summary>
        /// <param name="pKey">The key to the persistent settings</param>
        void SaveSetting(String pKey)
        {
            String lvValue = GetString(pKey);

            // Null values are skipped, so a setting is never cleared through this path.
            if (lvValue != null)
            {
                try
                {
                    m_oRegKey.SetValue(pKey, lvValue);
                }
                catch (Exception e)
                {
                    PushbuttonPub.log.Err("", "", e);
                }
            }
        }

        /// <summary>
        /// Determines if version is 2008 SP4 or higher.
        /// This has to do with swPage6 object vs swPageSetup object.
        /// </summary>
        /// <param name="pSolidWorks"></param>
        /// <returns></returns>
        private Boolean Is2008sp4OrHigher(ISldWorks pSolidWorks)
        {
            // The major revision is taken as the leading dot-separated part of the SolidWorks
            // revision number.
            String lvBuildNum = pSolidWorks.RevisionNumber();
            String[] revisionInfo = lvBuildNum.Split('.');
            int majorRevisionNumber = Int32.Parse(revisionInfo[0]);
            // Any major revision above 16 counts as newer, so no minor part is read. At or below
            // 15 the result is always false.
            if (majorRevisionNumber > 16)
            {
                return true;
            }
            else if (majorRevisionNumber == 16)
            {
                // Reached only when the major revision is exactly 16. A minor part below 4 means
                // an earlier service pack. The revision string is assumed to hold at least two
                // dot-separated numeric parts; otherwise Parse or the index throws.
                int minorVersion = Int32.Parse(revisionInfo[1]);
                if (minorVersion < 4)
                {
                    return false;
                }
                return true;
            }
            return false;
        }
    }
}
