/*
 * Exposes Windows printing, pen/tablet and UI preferences as typed properties over the
 * string-keyed Get/Set store inherited from APreferences. Each property reads its key with a
 * matching default constant and writes back under the same key; enums are stored either as int or
 * as their member name, depending on the property. Several print settings also have per-printer
 * Get/Set methods that combine the key with a printer name through BuildKey and use the global
 * property's value as the default. PCL vector correction and erase mode are cached in static
 * fields by InitializeCache, which must run before their getters are used. The ink cursor and
 * touch-mode getters move an older boolean key over to a newer enum key the first time the newer
 * key is absent.
 */
using System;

using Mirilix.Core.Logger;
using DradeZa.PDFPrinting;
using DradeZa.Util;
using Mirilix.Types.Core.Enums;
using Mirilix.Core.Utilities.Redline;

namespace DradeZa
{
    /// <summary>
    /// Windows User preference information for Core application and core libraries
    /// </summary>
    public class WinPreferencesBase : APreferences
    {
        #region ---------- Preference Keys and Default Values ----------

        #region PRINTING Preferences

        /// <summary>
        /// Each KEY_ string is the name a value is persisted under, paired with a DEFAULT_ value of
        /// the property's type; changing a key string means values saved under the old name are no
        /// longer read.
        /// </summary>
        private const string KEY_PRINT_TO_FILE_DIR = "Print.PrintToFileDir";
        /// <summary>
        /// A null default, so PrintToFileDir yields null when no directory has been stored; callers
        /// must handle null rather than an empty path.
        /// </summary>
        private const string DEFAULT_PRINT_TO_FILE_DIR = null;

        private const string KEY_PRINT_CUSTOM_SCALE = "Print.PrintScaleCustom";
        private const float DEFAULT_PRINT_CUSTOM_SCALE = 1.0f;

        private const string KEY_PRINT_AUTO_ROTATE = "Print.PrintAutoRotate";
        private const int DEFAULT_PRINT_AUTO_ROTATE = 1;

        private const string KEY_PRINT_CENTER = "Print.PrintCenter";
        private const bool DEFAULT_PRINT_CENTER = true;

        private const string KEY_PRINT_AUTO_PAPER_SIZE = "Print.PrintAutoPaperSize";
        private const bool DEFAULT_PRINT_AUTO_PAPER_SIZE = false;

        private const string KEY_PRINT_ALLOW_ANNOT_DIM = "Print.PrintAllowAnnotDim";
        private const bool DEFAULT_PRINT_ALLOW_ANNOT_DIM = true;

        private const string KEY_PRINT_DIM_PAGE_CONTENT = "Print.PrintDimPageContent";
        private const bool DEFAULT_PRINT_DIM_PAGE_CONTENT = false;
        
        private const string KEY_PRINT_SPACES = "Print.PrintSpaces";
        private const bool DEFAULT_PRINT_SPACES = false;

        private const string KEY_PRINT_VISIBLE_HYPERLINKS = "Print.PrintVisibleHyperlinks";
        private const bool DEFAULT_PRINT_VISIBLE_HYPERLINKS = false;

        private const string KEY_PRINT_IN_GRAY_SCALE = "Print.PrintInGrayScale";
        private const bool DEFAULT_PRINT_IN_GRAY_SCALE = false;

        private const string KEY_PRINT_SCALING_TYPE = "Print.PrintScaleType";
        private const int DEFAULT_PRINT_SCALING_TYPE = 1;

        private const string KEY_PRINT_ROTATION = "Print.PrintRotation";
        private const int DEFAULT_PRINT_ROTATION = 0;

        private const string KEY_PRINT_OFFSETX = "Print.PrintOffsetX";
        private const float DEFAULT_PRINT_OFFSETX = 0f;

        private const string KEY_PRINT_OFFSETY = "Print.PrintOffsetY";
        private const float DEFAULT_PRINT_OFFSETY = 0f;

        private const string KEY_PRINT_ENGINE_TYPE = "Print.PrintEngineType";
        /// <summary>
        /// Built from the enum member's name when the type is initialised, so the stored engine
        /// type is that member name as text, not its numeric value.
        /// </summary>
        private static readonly string DEFAULT_PRINT_ENGINE_TYPE = PrintEngineEnum.ImageVectorGridFlattener.ToString();

        private const string KEY_PRINT_DATA_TYPE = "Print.PrintDataType";
        /// <summary>
        /// PrintDataType is persisted as an int, so this default is written and read as its integer
        /// value.
        /// </summary>
        private const PrintDataType DEFAULT_PRINT_DATA_TYPE = PrintDataType.raw;

        private const string KEY_PRINT_IMAGE_BAND_LIMIT = "Print.ImageBandLimit";
        private const int DEFAULT_PRINT_IMAGE_BAND_LIMIT = 12;

        private const string KEY_PRINT_IMAGE_BAND_SIZE = "Print.ImageBandSize";
        private const int DEFAULT_PRINT_IMAGE_BAND_SIZE = 4;

        private const string KEY_PRINT_RESETDC = "Print.ResetDC";
        private const bool DEFAULT_PRINT_RESETDC = true;

        private const string KEY_PRINT_GRID_SIZE = "Print.PrintGridSize";
        private const float DEFAULT_PRINT_GRID_SIZE = 1f;

        private const string KEY_PRINT_RASTER_LEVEL = "Print.PrintRasterLevel";
        /// <summary>
        /// The default equals the cap below, so an unset raster level reads as the maximum, 5000.
        /// </summary>
        private const int DEFAULT_PRINT_RASTER_LEVEL = 5000;
        /// <summary>
        /// Read through PrintRasterLevel_Max; both raster-level getters clamp to it, while the
        /// setters store whatever they are given.
        /// </summary>
        private const int MAX_PRINT_RASTER_LEVEL = 5000;

        private const string KEY_PRINT_PAGES_PER_SHEET = "Print.PagesPerSheet";
        /// <summary>
        /// Declared as the default, but PrintPagesPerSheet's getter passes 0 instead; only
        /// PrintPagesPerSheet_Default returns this value.
        /// </summary>
        private const PagesPerSheetEnum DEFAULT_PRINT_PAGES_PER_SHEET = PagesPerSheetEnum.num2;

        private const string KEY_PRINT_PAGES_PER_SHEET_WIDTH = "Print.PagesPerSheetWidth";
        private const int DEFAULT_PRINT_PAGES_PER_SHEET_WIDTH = 2;

        private const string KEY_PRINT_PAGES_PER_SHEET_HEIGHT = "Print.PagesPerSheetHeight";
        private const int DEFAULT_PRINT_PAGES_PER_SHEET_HEIGHT = 1;

        private const string KEY_PRINT_PAGES_PER_SHEET_LAYOUT = "Print.PagesPerSheetLayout";
        private const PagesPerSheetLayoutEnum DEFAULT_PRINT_PAGES_PER_SHEET_LAYOUT = PagesPerSheetLayoutEnum.Horizontal;

        private const string KEY_PRINT_PAGES_PER_SHEET_PRINT_BORDER = "Print.PagesPerSheetPrintBorder";
        private const bool DEFAULT_PRINT_PAGES_PER_SHEET_PRINT_BORDER = false;

        private const string KEY_PRINT_PCL_VECTOR_CORRECTION = "Print.PCLVectorCorrection";
        private const bool DEFAULT_PRINT_PCL_VECTOR_CORRECTION = true;

        private const string KEY_PRINT_PAGE_RANGE = "Print.PageRange";
        private const PageRangeFlags DEFAULT_PRINT_PAGE_RANGE = PageRangeFlags.All;

        private const string KEY_PRINT_PAGE_SIZE = "Print.PageSize";
        private const string DEFAULT_PRINT_PAGE_SIZE = "Letter";

        private const string KEY_PRINT_LANDSCAPE = "Print.Landscape";
        private const bool DEFAULT_PRINT_LANDSCAPE = false;

        private const string KEY_PRINT_COLLATE = "Print.Collate";
        private const bool DEFAULT_PRINT_COLLATE = true;

        private const string KEY_PRINT_REVERSE_PAGE_ORDER = "Print.ReversePageOrder";
        private const bool DEFAULT_PRINT_REVERSE_PAGE_ORDER = false;

        private const string KEY_PRINT_NUMBER_OF_COPIES = "Print.NumberOfCopies";
        /// <summary>
        /// Declared as short so PrintNumberOfCopies can return a short directly from Get.
        /// </summary>
        private const short DEFAULT_PRINT_NUMBER_OF_COPIES = 1;

        private const string KEY_PRINT_CONTENT = "Print.PrintContent";
        private const PrintContentEnum DEFAULT_PRINT_CONTENT = PrintContentEnum.DocumentAndMarkups;

        #endregion Printing Preferences

        #region Tablet Prefreneces

        private const string KEY_TABLET_ENABLE_ZOOM_FEATURE = "Navigation.EnableTabletZoom";
        private const bool DEFAULT_TABLET_ENABLE_ZOOM_FEATURE = true;

        /// <summary>
        /// Evaluated once, when the type is first initialised, so it reflects TabletUtil.IsTabletPC
        /// at that moment and does not change later in the process.
        /// </summary>
        private static readonly bool DEFAULT_USE_TABLET_PC_CURSORS_DEPRECATED = TabletUtil.IsTabletPC;
        private const string KEY_USE_TABLET_PC_CURSORS_DEPRECATED = "Markup.UseTabletPCCursors";

        public enum InkCursorEnum
        {
            Default,
            TabletPC,
            None
        }
        private const string KEY_INK_CURSOR = "Markup.InkCursor";
        /// <summary>
        /// Depends on the field above; static readonly initialisers run in textual order, so
        /// placing this line before that field would make it read false and always choose Default.
        /// </summary>
        private static readonly InkCursorEnum DEFAULT_INK_CURSOR = DEFAULT_USE_TABLET_PC_CURSORS_DEPRECATED ?
            InkCursorEnum.TabletPC : InkCursorEnum.Default;

        private const string KEY_ENABLE_TEXT_HIGHLIGHTING = "Markup.EnableTextHighlighting";
        private const bool DEFAULT_ENABLE_TEXT_HIGHLIGHTING = true;

        private const string KEY_PEN_COMMIT_INTERNVAL = "Markup.PenCommitInterval";
        /// <summary>
        /// Paired with KEY_PEN_COMMIT_INTERNVAL; the key constant's name is spelt differently from
        /// this default's name, and both accessors use that spelling.
        /// </summary>
        private const int DEFAULT_PEN_COMMIT_INTERVAL = 600;

        private const string KEY_COPY_INK_FOR_COMPATIBILITY = "Markup.CopyInkForCompatibility";
        private const bool DEFAULT_COPY_INK_FOR_COMPATIBILITY = true;

        private const string KEY_ENABLE_RIGHT_CLICK_LASSO = "Markup.EnableRightClickLasso";
        private const bool DEFAULT_ENABLE_RIGHT_CLICK_LASSO = true;

        private const string KEY_AUTO_RECOGNIZE_TEXT = "Markup.PenAutoRecognizeText";
        private const bool DEFAULT_AUTO_RECOGNIZE_TEXT = true;

        public enum SensitivityEnu
        {
            High,
            Medium,
            Low
        }
        private const string KEY_AUTO_RECOGNIZE_SENSITIVITY = "Markup.PenAutoRecognizeTextSensitivity";
        /// <summary>
        /// SensitivityEnu is stored as an int, and Low is the third member, so an unset sensitivity
        /// reads as 2 and casts back to Low.
        /// </summary>
        private const SensitivityEnu DEFAULT_AUTO_RECOGNIZE_SENSITIVITY = SensitivityEnu.Low;

        private const string KEY_USE_INTEGRATED_TIP = "Markup.UseIntegratedTIP";
        private const bool DEFAULT_USE_INTEGRATED_TIP = false;

        private const string KEY_PRESSURE_SENSITIVE = "Markup.PressureSensitive";
        private const bool DEFAULT_PRESSURE_SENSITIVE = true;

        public enum PenEraseModeEnu
        {
            Small,
            Medium,
            Large,
            Cusp,
            Stroke
        }
        private const string KEY_ERASE_MODE = "Markup.EraseMode";
        /// <summary>
        /// Cusp is the intended default, but the cached m_eEraseMode holds Small (enum value 0)
        /// until InitializeCache assigns it.
        /// </summary>
        private static readonly PenEraseModeEnu DEFAULT_ERASE_MODE = PenEraseModeEnu.Cusp;

        public enum TabletTouchMode
        {
            Auto,
            AllFunctionality,
            PanZoom

        }
        private const string KEY_TABLET_TOUCH_PANZOOM = "Navigation.TabletTouchMode";
        /// <summary>
        /// Stored as the member name; when this key is absent, TabletTouchPanZoom derives the mode
        /// from the older boolean key below.
        /// </summary>
        private const TabletTouchMode DEFAULT_TABLET_TOUCH_PANZOOM = TabletTouchMode.Auto;

        private const string KEY_TABLET_TOUCH_PANZOOM_DEPRECATED = "Navigation.EnableTabletTouchPanZoom";
        /// <summary>
        /// Only read while migrating to KEY_TABLET_TOUCH_PANZOOM; the migration removes this key
        /// afterwards.
        /// </summary>
        private const bool DEFAULT_TABLET_TOUCH_PANZOOM_DEPRECATED = false;

        private const string KEY_TABLET_ERASER_SCALE_WITH_ZOOM = "Markup.EraserScaleWithZoom";
        public enum EraserScaleWithZoomEnu
        {
            On,
            Off,
            Auto
        }

        /// <summary>
        /// Stored as the member name and parsed with TryParse, so an unrecognised stored string is
        /// treated as Auto rather than throwing.
        /// </summary>
        private static readonly EraserScaleWithZoomEnu DEFAULT_TABLET_ERASER_SCALE_WITH_ZOOM = EraserScaleWithZoomEnu.Auto;
        #endregion Tablet Preferences


        #endregion Preference Keys and Default Values

        #region ---------- Constructor and Initialization ------------

        /// <summary>
        /// Default constructor
        /// </summary>
        public WinPreferencesBase()
        {
        }

        /// <summary>
        /// Initializes any preference values that we want to quickly reference
        /// statically for faster performance elsewhere.
        /// </summary>
        protected override void InitializeCache()
        {
            // The base cache is set up first, then the fields this class caches are filled from
            // the store.
            base.InitializeCache();

            // initialize static variables for perf sake !
            s_bPCLVectorCorrection = Get(KEY_PRINT_PCL_VECTOR_CORRECTION,
                DEFAULT_PRINT_PCL_VECTOR_CORRECTION);

            // Enum.Parse throws if the stored text is neither a member name nor a number, so a
            // corrupted erase-mode entry makes initialisation fail here.
            m_eEraseMode = (PenEraseModeEnu)Enum.Parse(typeof(PenEraseModeEnu),
                Get(KEY_ERASE_MODE, DEFAULT_ERASE_MODE.ToString()));
        }

        #endregion Constructor and Initialization
        
        
        #region ------------ Core Instance Methods -----------

        /// <summary>
        /// Strongly typed reference to singleton instance
        /// </summary>
        public static new WinPreferencesBase Keg => APreferences.Keg as WinPreferencesBase;

        #endregion Core Instance Methods


        #region ---------- Property Accessors -------------


        #region ----- Print Preferences -----

        public string PrintToFileDir_Default => DEFAULT_PRINT_TO_FILE_DIR;
        public string PrintToFileDir
        {
            // Reads with the null default declared above and writes whatever string it is given,
            // including null.
            get => Get(KEY_PRINT_TO_FILE_DIR, DEFAULT_PRINT_TO_FILE_DIR);
            set => Set(KEY_PRINT_TO_FILE_DIR, value);
        }

        public float PrintCustomScale_Default => DEFAULT_PRINT_CUSTOM_SCALE;
        public float PrintCustomScale
        {
            get => Get(KEY_PRINT_CUSTOM_SCALE, DEFAULT_PRINT_CUSTOM_SCALE);
            set => Set(KEY_PRINT_CUSTOM_SCALE, value);
        }

        public int PrintAutoRotate_Default => DEFAULT_PRINT_AUTO_ROTATE;
        public int PrintAutoRotate
        {
            // The auto-rotate setting is an int rather than a bool; it defaults to 1.
            get => Get(KEY_PRINT_AUTO_ROTATE, DEFAULT_PRINT_AUTO_ROTATE);
            set => Set(KEY_PRINT_AUTO_ROTATE,  value);
        }

        public bool PrintCenter_Default => DEFAULT_PRINT_CENTER;
        public bool PrintCenter
        {
            get => Get(KEY_PRINT_CENTER, DEFAULT_PRINT_CENTER);
            set => Set(KEY_PRINT_CENTER, value);
        }

        public bool PrintAutoPaperSize_Default => DEFAULT_PRINT_AUTO_PAPER_SIZE;
        public bool PrintAutoPaperSize
        {
            get => Get(KEY_PRINT_AUTO_PAPER_SIZE, DEFAULT_PRINT_AUTO_PAPER_SIZE);
            set => Set(KEY_PRINT_AUTO_PAPER_SIZE, value);
        }

        public bool PrintAllowAnnotDim_Default => DEFAULT_PRINT_ALLOW_ANNOT_DIM;
        public bool PrintAllowAnnotDim
        {
            get => Get(KEY_PRINT_ALLOW_ANNOT_DIM, DEFAULT_PRINT_ALLOW_ANNOT_DIM);
            set => Set(KEY_PRINT_ALLOW_ANNOT_DIM, value);
        }

        public bool PrintDimPageContent_Default => DEFAULT_PRINT_DIM_PAGE_CONTENT;
        public bool PrintDimPageContent
        {
            get => Get(KEY_PRINT_DIM_PAGE_CONTENT, DEFAULT_PRINT_DIM_PAGE_CONTENT);
            set => Set(KEY_PRINT_DIM_PAGE_CONTENT, value);
        }

        public bool PrintSpaces_Default => DEFAULT_PRINT_SPACES;
        public bool PrintSpaces
        {
            get => Get(KEY_PRINT_SPACES, DEFAULT_PRINT_SPACES);
            set => Set(KEY_PRINT_SPACES, value);
        }

        public bool PrintVisibleHyperlinks_Default => DEFAULT_PRINT_VISIBLE_HYPERLINKS;
        public bool PrintVisibleHyperlinks
        {
            get => Get(KEY_PRINT_VISIBLE_HYPERLINKS, DEFAULT_PRINT_VISIBLE_HYPERLINKS);
            set => Set(KEY_PRINT_VISIBLE_HYPERLINKS, value);
        }

        public bool PrintInGrayScale_Default => DEFAULT_PRINT_IN_GRAY_SCALE;
        public bool PrintInGrayScale
        {
            get => Get(KEY_PRINT_IN_GRAY_SCALE, DEFAULT_PRINT_IN_GRAY_SCALE);
            set => Set(KEY_PRINT_IN_GRAY_SCALE, value);
        }

        public int PrintScalingType_Default => DEFAULT_PRINT_SCALING_TYPE;
        public int PrintScalingType
        {
            // An int whose values are not mapped to named constants in this class; it defaults to
            // 1.
            get => Get(KEY_PRINT_SCALING_TYPE, DEFAULT_PRINT_SCALING_TYPE);
            set => Set(KEY_PRINT_SCALING_TYPE, value);
        }

        public int PrintRotation_Default => DEFAULT_PRINT_ROTATION;
        public int PrintRotation
        {
            get => Get(KEY_PRINT_ROTATION, DEFAULT_PRINT_ROTATION);
            set => Set(KEY_PRINT_ROTATION, value);
        }

        public float PrintOffsetX_Default => DEFAULT_PRINT_OFFSETX;
        public float PrintOffsetX
        {
            get => Get(KEY_PRINT_OFFSETX, DEFAULT_PRINT_OFFSETX);
            set => Set(KEY_PRINT_OFFSETX, value);
        }

        public float PrintOffsetY_Default => DEFAULT_PRINT_OFFSETY;
        public float PrintOffsetY
        {
            get => Get(KEY_PRINT_OFFSETY, DEFAULT_PRINT_OFFSETY);
            set => Set(KEY_PRINT_OFFSETY, value);
        }

        /// <summary>
        /// Page setup through the printer driver's dialog instead of the application's own print setup.
        /// </summary>
        public bool PrintUseLegacyPrintSettings
        {
            get => Get("Print.UseLegacyPrintSettings", false);
            set => Set("Print.UseLegacyPrintSettings", value);
        }

        /// <summary>
        /// Print the current page only (stored under its original key, "Print.CurentPage").
        /// </summary>
        public bool PrintCurrentPage
        {
            get => Get("Print.CurentPage", false);
            set => Set("Print.CurentPage", value);
        }

        public string PrintEngineType_Default => DEFAULT_PRINT_ENGINE_TYPE;
        public string PrintEngineType
        {
            get => Get(KEY_PRINT_ENGINE_TYPE, DEFAULT_PRINT_ENGINE_TYPE);
            set => Set(KEY_PRINT_ENGINE_TYPE, value);
        }
        /// <summary>
        /// The per-printer read passes the global PrintEngineType as its default, so a printer with
        /// no entry of its own follows the global choice, which in turn defaults to
        /// ImageVectorGridFlattener.
        /// </summary>
        public string PrintEngineTypeGet(string pPrinterNameKey)
        {
            string sKey = BuildKey(KEY_PRINT_ENGINE_TYPE, pPrinterNameKey);
            return Get(sKey, PrintEngineType);
        }
        public void PrintEngineTypeSet(string pPrinterNameKey, string pValue)
        {
            string sKey = BuildKey(KEY_PRINT_ENGINE_TYPE, pPrinterNameKey);
            Set(sKey, pValue);
        }

        public PrintDataType PrintDataType_Default => DEFAULT_PRINT_DATA_TYPE;
        public PrintDataType PrintDataType
        {
            // Stored as an int; the cast back does not check that the number is a defined
            // PrintDataType member, so any stored integer is returned as-is.
            get => (PrintDataType)Get(KEY_PRINT_DATA_TYPE, (int)DEFAULT_PRINT_DATA_TYPE);
            set => Set(KEY_PRINT_DATA_TYPE, (int)value);
        }
        public PrintDataType PrintDataTypeGet(string pPrinterNameKey)
        {
            var sKey = BuildKey(KEY_PRINT_DATA_TYPE, pPrinterNameKey);
            // Falls back to the global PrintDataType, which itself falls back to raw, so one
            // printer can override the data type while the others share the global one.
            return (PrintDataType)Get(sKey, (int)PrintDataType);
        }
        public void PrintDataTypeSet(string pPrinterNameKey, PrintDataType pValue)
        {
            var sKey = BuildKey(KEY_PRINT_DATA_TYPE, pPrinterNameKey);
            Set(sKey, (int)pValue);
        }

        public int PrintImageBandLimit_Default => DEFAULT_PRINT_IMAGE_BAND_LIMIT;
        public int PrintImageBandLimit
        {
            get => Get(KEY_PRINT_IMAGE_BAND_LIMIT, DEFAULT_PRINT_IMAGE_BAND_LIMIT);
            set => Set(KEY_PRINT_IMAGE_BAND_LIMIT, value);
        }
        public int PrintImageBandLimitGet(string pPrinterNameKey)
        {
            var sKey = BuildKey(KEY_PRINT_IMAGE_BAND_LIMIT, pPrinterNameKey);
            // A printer without its own band limit uses the global value; with neither stored, the
            // default argument chain ends at 12.
            return Get(sKey, PrintImageBandLimit);
        }
        public void PrintImageBandLimitSet(string pPrinterNameKey, int pValue)
        {
            var sKey = BuildKey(KEY_PRINT_IMAGE_BAND_LIMIT, pPrinterNameKey);
            Set(sKey, pValue);
        }

        public bool PrintResetDC_Default => DEFAULT_PRINT_RESETDC;
        public bool PrintResetDC
        {
            get => Get(KEY_PRINT_RESETDC, DEFAULT_PRINT_RESETDC);
            set => Set(KEY_PRINT_RESETDC, value);
        }

        public int PrintImageBandSize_Default => DEFAULT_PRINT_IMAGE_BAND_SIZE;
        public int PrintImageBandSize
        {
            get => Get(KEY_PRINT_IMAGE_BAND_SIZE, DEFAULT_PRINT_IMAGE_BAND_SIZE);
            set => Set(KEY_PRINT_IMAGE_BAND_SIZE, value);
        }
        public int PrintImageBandSizeGet(string pPrinterNameKey)
        {
            var sKey = BuildKey(KEY_PRINT_IMAGE_BAND_SIZE, pPrinterNameKey);
            // Same fallback chain as the band limit: printer key, then the global
            // PrintImageBandSize, then the default of 4.
            return Get(sKey, PrintImageBandSize);
        }
        public void PrintImageBandSizeSet(string pPrinterNameKey, int pValue)
        {
            var sKey = BuildKey(KEY_PRINT_IMAGE_BAND_SIZE, pPrinterNameKey);
            Set(sKey, pValue);
        }

        public float PrintGridSize_Default => DEFAULT_PRINT_GRID_SIZE;
        public float PrintGridSize
        {
            get => Get(KEY_PRINT_GRID_SIZE, DEFAULT_PRINT_GRID_SIZE);
            set => Set(KEY_PRINT_GRID_SIZE, value);
        }
        public float PrintGridSizeGet(string pPrinterNameKey)
        {
            var sKey = BuildKey(KEY_PRINT_GRID_SIZE, pPrinterNameKey);
            // A float whose per-printer read uses the global PrintGridSize as its default, and
            // that in turn defaults to 1.
            return Get(sKey, PrintGridSize);
        }
        public void PrintGridSizeSet(string pPrinterNameKey, float pValue)
        {
            var sKey = BuildKey(KEY_PRINT_GRID_SIZE, pPrinterNameKey);
            Set(sKey, pValue);
        }

        public int PrintRasterLevel_Max => MAX_PRINT_RASTER_LEVEL;
        public int PrintRasterLevel_Default => DEFAULT_PRINT_RASTER_LEVEL;
        public int PrintRasterLevel
        {
            // Clamps only from above: a stored 8000 reads back as 5000, while a stored 300 or a
            // negative number passes through unchanged.
            get => Math.Min(Get(KEY_PRINT_RASTER_LEVEL, DEFAULT_PRINT_RASTER_LEVEL), PrintRasterLevel_Max);
            set => Set(KEY_PRINT_RASTER_LEVEL, value);
        }
        public int PrintRasterLevelGet(string pPrinterNameKey)
        {
            var sKey = BuildKey(KEY_PRINT_RASTER_LEVEL, pPrinterNameKey);
            // The default argument is the already clamped global level, and the result is clamped
            // again, so a printer-specific 9000 reads as 5000.
            return Math.Min(Get(sKey, PrintRasterLevel), PrintRasterLevel_Max);
        }
        public void PrintRasterLevelSet(string pPrinterNameKey, int pValue)
        {
            var sKey = BuildKey(KEY_PRINT_RASTER_LEVEL, pPrinterNameKey);
            // Stores the value unclamped; the cap is applied on every read instead.
            Set(sKey, pValue);
        }

        public PagesPerSheetEnum PrintPagesPerSheet_Default => DEFAULT_PRINT_PAGES_PER_SHEET;
        public PagesPerSheetEnum PrintPagesPerSheet
        {
            get => (PagesPerSheetEnum)Get(KEY_PRINT_PAGES_PER_SHEET, 0);
            // Stored as an int and cast back on read.
            set => Set(KEY_PRINT_PAGES_PER_SHEET, (int)value);
        }

        public int PrintPagesPerSheetWidth_Default => DEFAULT_PRINT_PAGES_PER_SHEET_WIDTH;
        public int PrintPagesPerSheetWidth
        {
            get => Get(KEY_PRINT_PAGES_PER_SHEET_WIDTH, DEFAULT_PRINT_PAGES_PER_SHEET_WIDTH);
            set => Set(KEY_PRINT_PAGES_PER_SHEET_WIDTH, value);
        }

        public int PrintPagesPerSheetHeight_Default => DEFAULT_PRINT_PAGES_PER_SHEET_HEIGHT;
        public int PrintPagesPerSheetHeight
        {
            get => Get(KEY_PRINT_PAGES_PER_SHEET_HEIGHT, DEFAULT_PRINT_PAGES_PER_SHEET_HEIGHT);
            set => Set(KEY_PRINT_PAGES_PER_SHEET_HEIGHT, value);
        }

        public PagesPerSheetLayoutEnum PrintPagesPerSheetLayout_Default => DEFAULT_PRINT_PAGES_PER_SHEET_LAYOUT;
        public PagesPerSheetLayoutEnum PrintPagesPerSheetLayout
        {
            get => (PagesPerSheetLayoutEnum)Get(KEY_PRINT_PAGES_PER_SHEET_LAYOUT, 0);
            set => Set(KEY_PRINT_PAGES_PER_SHEET_LAYOUT, (int)value);
        }

        public bool PrintPagesPerSheetPrintBorder_Default => DEFAULT_PRINT_PAGES_PER_SHEET_PRINT_BORDER;
        public bool PrintPagesPerSheetPrintBorder
        {
            get => Get(KEY_PRINT_PAGES_PER_SHEET_PRINT_BORDER, DEFAULT_PRINT_PAGES_PER_SHEET_PRINT_BORDER);
            set => Set(KEY_PRINT_PAGES_PER_SHEET_PRINT_BORDER, value);
        }

        public bool PCLVectorCorrection_Default => DEFAULT_PRINT_PCL_VECTOR_CORRECTION;
        public bool PCLVectorCorrection
        {
            // Returns the static field filled by InitializeCache, not the store; before that call
            // it is false, even though the declared default is true.
            get => s_bPCLVectorCorrection;
            set
            {
                // The cache is updated before the store so the getter reflects the new value even
                // if the store write fails.
                s_bPCLVectorCorrection = value;
                Set(KEY_PRINT_PCL_VECTOR_CORRECTION, value);
            }
        }

        public PageRangeFlags PrintPageRange_Default => DEFAULT_PRINT_PAGE_RANGE;
        public PageRangeFlags PrintPageRange
        {
            // PageRangeFlags is stored through its integer value, so combined flag bits round-trip
            // as a single number.
            get => (PageRangeFlags)Get(KEY_PRINT_PAGE_RANGE, (int)DEFAULT_PRINT_PAGE_RANGE);
            set => Set(KEY_PRINT_PAGE_RANGE, (int)value);
        }

        public string PrintPageSize_Default => DEFAULT_PRINT_PAGE_SIZE;
        public string PrintPageSize
        {
            get => Get(KEY_PRINT_PAGE_SIZE, DEFAULT_PRINT_PAGE_SIZE);
            set => Set(KEY_PRINT_PAGE_SIZE, value);
        }

        public bool PrintLandscape_Default => DEFAULT_PRINT_LANDSCAPE;
        public bool PrintLandscape
        {
            get => Get(KEY_PRINT_LANDSCAPE, DEFAULT_PRINT_LANDSCAPE);
            set => Set(KEY_PRINT_LANDSCAPE, value);
        }

        public bool PrintCollate_Default => DEFAULT_PRINT_COLLATE;
        public bool PrintCollate
        {
            get => Get(KEY_PRINT_COLLATE, DEFAULT_PRINT_COLLATE);
            set => Set(KEY_PRINT_COLLATE, value);
        }

        public bool PrintReversePageOrder_Default => DEFAULT_PRINT_REVERSE_PAGE_ORDER;
        public bool PrintReversePageOrder
        {
            get => Get(KEY_PRINT_REVERSE_PAGE_ORDER, false);
            set => Set(KEY_PRINT_REVERSE_PAGE_ORDER, value);
        }

        public short PrintNumberOfCopies_Default => DEFAULT_PRINT_NUMBER_OF_COPIES;
        public short PrintNumberOfCopies
        {
            // The getter passes a short default while the setter widens the value to int before
            // storing.
            get => Get(KEY_PRINT_NUMBER_OF_COPIES, DEFAULT_PRINT_NUMBER_OF_COPIES);
            set => Set(KEY_PRINT_NUMBER_OF_COPIES, (int)value);
        }

        public PrintContentEnum PrintContent_Default => DEFAULT_PRINT_CONTENT;
        public PrintContentEnum PrintContent
        {
            get => (PrintContentEnum)Get(KEY_PRINT_CONTENT, 0);
            set => Set(KEY_PRINT_CONTENT, (int)value);
        }

        #endregion Print Preferences

        #region ----- Tablet Preferences -----

        public bool TabletEnableZoomFeature_Default => DEFAULT_TABLET_ENABLE_ZOOM_FEATURE;
        public bool TabletEnableZoomFeature
        {
            get => Get(KEY_TABLET_ENABLE_ZOOM_FEATURE, DEFAULT_TABLET_ENABLE_ZOOM_FEATURE);
            set => Set(KEY_TABLET_ENABLE_ZOOM_FEATURE, value);
        }

        public bool UseTabletPCCursors_Default_DEPRECATED => DEFAULT_USE_TABLET_PC_CURSORS_DEPRECATED;
        public bool UseTabletPCCursors_DEPRECATED
        {
            get => Get(KEY_USE_TABLET_PC_CURSORS_DEPRECATED, DEFAULT_USE_TABLET_PC_CURSORS_DEPRECATED);
            set => Set(KEY_USE_TABLET_PC_CURSORS_DEPRECATED, value);
        }

        public InkCursorEnum TabletInkCursor_Default => DEFAULT_INK_CURSOR;
        public InkCursorEnum TabletInkCursor
        {
            get
            {
                // Runs only while the newer ink cursor key is absent; once it has been written,
                // later reads take the parsing branch.
                if (!Contains(KEY_INK_CURSOR))
                {
                    // Reads the older boolean before removing it; reversing these two lines would
                    // lose a stored TabletPC choice and yield the IsTabletPC-based default
                    // instead.
                    InkCursorEnum eInkCursor = UseTabletPCCursors_DEPRECATED ? InkCursorEnum.TabletPC : InkCursorEnum.Default;
                    Remove(KEY_USE_TABLET_PC_CURSORS_DEPRECATED);
                    // Goes through the property setter so the result is stored as the member name
                    // under the newer key.
                    TabletInkCursor = eInkCursor;
                    return eInkCursor;
                }
                else
                {
                    // Enum.Parse throws on unrecognised text; the default passed here is the
                    // member name of DEFAULT_INK_CURSOR.
                    return (InkCursorEnum)Enum.Parse(typeof(InkCursorEnum), Get(KEY_INK_CURSOR, DEFAULT_INK_CURSOR.ToString()));
                }
            }
            // Stored as the member name, such as TabletPC, not as an integer.
            set => Set(KEY_INK_CURSOR, value.ToString());
        }

        public bool EnableTextHighlighting_Default => DEFAULT_ENABLE_TEXT_HIGHLIGHTING;
        public bool EnableTextHighlighting
        {
            get => Get(KEY_ENABLE_TEXT_HIGHLIGHTING, DEFAULT_ENABLE_TEXT_HIGHLIGHTING);
            set => Set(KEY_ENABLE_TEXT_HIGHLIGHTING, value);
        }

        public int PenCommitInterval_Default => DEFAULT_PEN_COMMIT_INTERVAL;
        public int PenCommitInterval
        {
            get => Get(KEY_PEN_COMMIT_INTERNVAL, DEFAULT_PEN_COMMIT_INTERVAL);
            set => Set(KEY_PEN_COMMIT_INTERNVAL, value);
        }

        public bool CopyInkForCompatibility_Default => DEFAULT_COPY_INK_FOR_COMPATIBILITY;
        public bool CopyInkForCompatibility
        {
            get => Get(KEY_COPY_INK_FOR_COMPATIBILITY, DEFAULT_COPY_INK_FOR_COMPATIBILITY);
            set => Set(KEY_COPY_INK_FOR_COMPATIBILITY, value);
        }

        public bool EnableRightClickLasso_Default => DEFAULT_ENABLE_RIGHT_CLICK_LASSO;
        public bool EnableRightClickLasso
        {
            get => Get(KEY_ENABLE_RIGHT_CLICK_LASSO, DEFAULT_ENABLE_RIGHT_CLICK_LASSO);
            set => Set(KEY_ENABLE_RIGHT_CLICK_LASSO, value);
        }

        public bool PenAutoRecongnizeText_Default => DEFAULT_AUTO_RECOGNIZE_TEXT;
        public bool PenAutoRecongnizeText
        {
            get => Get(KEY_AUTO_RECOGNIZE_TEXT, DEFAULT_AUTO_RECOGNIZE_TEXT);
            set => Set(KEY_AUTO_RECOGNIZE_TEXT, value);
        }

        public SensitivityEnu PenAutoRecognizeSensitivity_Default => DEFAULT_AUTO_RECOGNIZE_SENSITIVITY;
        public SensitivityEnu PenAutoRecognizeSensitivity
        {
            // Stored as the enum's integer value, so reordering SensitivityEnu members would
            // change what existing stored numbers mean.
            get => (SensitivityEnu)Get(KEY_AUTO_RECOGNIZE_SENSITIVITY, (int)DEFAULT_AUTO_RECOGNIZE_SENSITIVITY);
            set => Set(KEY_AUTO_RECOGNIZE_SENSITIVITY, (int)value);
        }

        public bool UseIntegratedTIP_Default => DEFAULT_USE_INTEGRATED_TIP;

        /// <summary>
        /// Gets or sets whether to use the Integrated Tablet Input Panel (TIP).
        /// </summary>
        public bool UseIntegratedTIP
        {
            get => Get(KEY_USE_INTEGRATED_TIP, DEFAULT_USE_INTEGRATED_TIP);
            set => Set(KEY_USE_INTEGRATED_TIP, value);
        }

        public bool PressureSensitive_Default => DEFAULT_PRESSURE_SENSITIVE;
        public bool PressureSensitive
        {
            get => Get(KEY_PRESSURE_SENSITIVE, DEFAULT_PRESSURE_SENSITIVE);
            set => Set(KEY_PRESSURE_SENSITIVE, value);
        }

        public PenEraseModeEnu TabletEraseMode_Default => DEFAULT_ERASE_MODE;
        public PenEraseModeEnu TabletEraseMode
        {
            // Returns the static cache loaded in InitializeCache rather than reading the store.
            get => m_eEraseMode;
            set
            {
                // The field is assigned before the store write and the change notification, so
                // listeners that read TabletEraseMode see the new mode.
                m_eEraseMode = value;
                Set(KEY_ERASE_MODE, value.ToString());
                // Only this setter and TabletTouchPanZoom's setter notify anyone; the other
                // setters in this class store silently.
                RaisePropertyChanged("TabletEraseMode");
            }
        }

        /// <summary>
        /// Raised by the TabletTouchPanZoom setter after the new mode is stored; it is not raised
        /// when the getter migrates the older key.
        /// </summary>
        public event Handler OnTabletTouchPanZoomChanged;
        public TabletTouchMode TabletTouchPanZoom_Default => DEFAULT_TABLET_TOUCH_PANZOOM;
        public TabletTouchMode TabletTouchPanZoom
        {
            get
            {
                // Migration branch, taken only while the newer key is missing: true under the
                // older boolean key maps to PanZoom, and anything else maps to Auto.
                if (!Contains(KEY_TABLET_TOUCH_PANZOOM))
                {
                    var eValue = TabletTouchPanZoom_DEPRECATED ? TabletTouchMode.PanZoom : TabletTouchMode.Auto;
                    // The old key is read on the line above before it is removed here; the result
                    // is then written straight through Set, which bypasses the setter and so does
                    // not raise the event.
                    Remove(KEY_TABLET_TOUCH_PANZOOM_DEPRECATED);
                    Set(KEY_TABLET_TOUCH_PANZOOM, eValue.ToString());
                    return eValue;
                }

                // Enum.Parse throws if the stored text does not name a TabletTouchMode member.
                return (TabletTouchMode)Enum.Parse(typeof(TabletTouchMode), Get(KEY_TABLET_TOUCH_PANZOOM, DEFAULT_TABLET_TOUCH_PANZOOM.ToString()));
            }
            set
            {
                Set(KEY_TABLET_TOUCH_PANZOOM, value.ToString());
                // Invoked after Set, so handlers that read TabletTouchPanZoom see the mode that
                // was just stored; the null-conditional call skips the invoke when nobody has
                // subscribed.
                OnTabletTouchPanZoomChanged?.Invoke();
            }
        }

        public bool TabletTouchPanZoom_DEPRECATED
        {
            // Kept readable for the migration in TabletTouchPanZoom's getter, which removes this
            // key once it has been used.
            get => Get(KEY_TABLET_TOUCH_PANZOOM_DEPRECATED, DEFAULT_TABLET_TOUCH_PANZOOM_DEPRECATED);
            set => Set(KEY_TABLET_TOUCH_PANZOOM_DEPRECATED, value);
        }

        /// <summary>
        /// Exposes a three-state stored setting (On, Off, Auto) as a bool; Auto defers to stylus
        /// support, so for example Auto on a device without a stylus reads as true.
        /// </summary>
        public bool EraserScaleWithZoom
        {
            get
            {
                // TryParse accepts member names and numeric strings; text it rejects is treated as
                // Auto.
                if(!Enum.TryParse(Get(KEY_TABLET_ERASER_SCALE_WITH_ZOOM, DEFAULT_TABLET_ERASER_SCALE_WITH_ZOOM.ToString()), out EraserScaleWithZoomEnu eResult))
                {
                    eResult = EraserScaleWithZoomEnu.Auto;
                }
                switch (eResult)
                {
                    case EraserScaleWithZoomEnu.On:
                        return true;
                    case EraserScaleWithZoomEnu.Off:
                        return false;
                    case EraserScaleWithZoomEnu.Auto:
                        // Auto means scale with zoom only when TabletUtil reports no stylus
                        // support.
                        return !TabletUtil.SupportsStylus;
                }

                // Reached only when TryParse succeeded on a number outside the three members, such
                // as "7", which then reads as false.
                return false;
            }
            set
            {
                // When the stored mode is Auto and the requested value equals what Auto already
                // yields, neither inner branch writes, so the setting stays Auto.
                if(Enum.TryParse(Get(KEY_TABLET_ERASER_SCALE_WITH_ZOOM, DEFAULT_TABLET_ERASER_SCALE_WITH_ZOOM.ToString()), out EraserScaleWithZoomEnu eResult) && eResult == EraserScaleWithZoomEnu.Auto)
                {
                    if (value && TabletUtil.SupportsStylus)
                    {
                        Set(KEY_TABLET_ERASER_SCALE_WITH_ZOOM, EraserScaleWithZoomEnu.Off.ToString());
                    }
                    else if (!value && !TabletUtil.SupportsStylus)
                    {
                        Set(KEY_TABLET_ERASER_SCALE_WITH_ZOOM, EraserScaleWithZoomEnu.On.ToString());
                    }
                }
                else
                {
                    // An explicit On or Off stored mode, or one that fails to parse, is replaced
                    // by On or Off according to the requested value, and Auto is not restored.
                    if (value)
                    {
                        Set(KEY_TABLET_ERASER_SCALE_WITH_ZOOM, EraserScaleWithZoomEnu.On.ToString());
                    }
                    else
                    {
                        Set(KEY_TABLET_ERASER_SCALE_WITH_ZOOM, EraserScaleWithZoomEnu.Off.ToString());
                    }
                }
            }
        }

        #endregion Tablet Preferences

        #region ----- UI Preferences -----

        /// <summary>
        /// The key literal appears in both accessors, so a change to it must be made in both.
        /// </summary>
        public float UIBrightness_Default => 0f;
        public float UIBrightness
        {
            get => Get("General.UIBrightness", 0f);
            set
            {
                Set("General.UIBrightness", value);
                // The store write is followed by a copy into PreferenceCan.UIBrightness; the
                // getter reads only the store, not PreferenceCan.
                PreferenceCan.UIBrightness = value;
            }
        }

        public UIUseLargeCursorsEnum UIUseLargeCursors_Default => (UIUseLargeCursorsEnum)(PreferenceCan.DEFAULT_UI_USE_LARGE_CURSORS);
        public UIUseLargeCursorsEnum UIUseLargeCursors
        {
            // Reads the value as an int, with PreferenceCan's constant as the default, and casts
            // it to UIUseLargeCursorsEnum without a range check.
            get => (UIUseLargeCursorsEnum)Get("General.UIUseLargeCursors",
                PreferenceCan.DEFAULT_UI_USE_LARGE_CURSORS);
            set
            {
                Set("General.UIUseLargeCursors", ((int)value).ToString());
                // The integer value is also copied into PreferenceCan.UIUseLargeCursors.
                PreferenceCan.UIUseLargeCursors = (int)value;
            }
        }

        /// <summary>
        /// Classic (darker) display of the application.
        /// </summary>
        public bool UIClassicMode
        {
            // Like the other UI flags below, this uses an inline key literal that appears in both
            // the getter and the setter.
            get => Get("General.UIClassicMode", false);
            set => Set("General.UIClassicMode", value);
        }

        /// <summary>
        /// The traditional menu instead of the ribbon.
        /// </summary>
        public bool UIClassicMenu
        {
            get => Get("General.UIClassicMenu", false);
            set => Set("General.UIClassicMenu", value);
        }

        /// <summary>
        /// Large icons; always true while UIForceLargeIconsTablet is on. The setter mirrors the
        /// value into PreferenceCan.UIUseLargeIcons.
        /// </summary>
        public bool UIUseLargeIcons
        {
            get => UIForceLargeIconsTablet || Get("General.UIUseLargeICons", PreferenceCan.DEFAULT_UI_USE_LARGE_ICONS);
            set
            {
                Set("General.UIUseLargeICons", value);
                PreferenceCan.UIUseLargeIcons = value;
            }
        }

        /// <summary>
        /// Large icons whenever the device is in tablet mode.
        /// </summary>
        public bool UIForceLargeIconsTablet
        {
            get => Get("General.UIForceLargeIconsTablet", false);
            set => Set("General.UIForceLargeIconsTablet", value);
        }

        /// <summary>
        /// Whether the splash screen shows when the application starts.
        /// </summary>
        public bool ShowSplashScreen
        {
            // Defaults to true, so the splash screen shows unless false has been stored.
            get => Get("General.ShowSplashScreen", true);
            set => Set("General.ShowSplashScreen", value);
        }

        #endregion UI Preferences

        #endregion Property Accessors

        #region ------------- Private Members -------------

        /// <summary>
        /// Print preferences
        /// </summary>
        private static bool s_bPCLVectorCorrection;
        /// <summary>
        /// Both fields are static, so every instance shares one cached erase mode and one PCL flag;
        /// InitializeCache and the two setters are the only writers.
        /// </summary>
        private static PenEraseModeEnu m_eEraseMode;

        #endregion Private Members
    }
}
