using System;
using System.Collections.Generic;
using DradeZa;
using Mirilix.Windows.PDF;
using Mirilix.Utilities.Redline;
using DradeZa.CommentObjects;
using Mirilix.Windows.PDF.PDFPrinting;
using Mirilix.Windows.PDF.Util;
using Mirilix.Windows.PDF.Search;

namespace Mirilix.Windows.PDF
{
    /// <summary>
    /// Windows-specific preferences layered on APreferences. Most properties read and write the
    /// shared store on every access, but PCL vector correction, erase mode and the three camera
    /// resolutions are held in static fields that InitializeCache loads.
    /// </summary>
    public class WinPreferencesBase : APreferences
    {
        public enum CameraToolResolutionEnu
        {
            Low = 0,
            Medium = 1,
            High = 2,
            Original = 3
        }

        public enum EraserScaleWithZoomEnu
        {
            On = 0x00,
            Off = 0x01,
            Auto = 0x02
        }

        public enum InkCursorEnum
        {
            Default = 0x00,
            TabletPC = 0x01,
            None = 0x02
        }

        public enum PenEraseModeEnu
        {
            Small = 0x00,
            Medium = 0x01,
            Large = 0x02,
            Cusp = 0x03,
            Stroke = 0x04
        }

        public enum PhotoDragDropBehaviorEnu
        {
            AttachPhoto = 0x00,
            CreateLink = 0x01
        }

        public enum TabletTouchMode
        {
            Auto = 0x00,
            AllFunctionality = 0x01,
            PanZoom = 0x02
        }

        /// <summary>
        /// Upper bound applied whenever the raster level is read, so a larger stored value never
        /// reaches callers. Nothing enforces a lower bound.
        /// </summary>
        private const int MaxPrintRasterLevel = 5000;
        /// <summary>
        /// This and the fields below are static and shared by every instance. Their setters update
        /// the field and the store together, and InitializeCache reloads them from the store.
        /// </summary>
        private static bool pclVectorCorrection;
        private static PenEraseModeEnu tabletEraseMode;
        /// <summary>
        /// Uses an "as" cast, so this is null when the base instance is not a WinPreferencesBase.
        /// </summary>
        public static new WinPreferencesBase Keg
        {
            get
            {
                return APreferences.Keg as WinPreferencesBase;
            }
        }

        /// <summary>
        /// Computed once when the type initializes and stored as the enum's name text, which is the
        /// form PrintEngineType reads and writes.
        /// </summary>
        private static readonly string DefaultPrintEngineType = PrintEngineEnum.ImageVectorGridFlattener.ToString();
        /// <summary>
        /// Sampled once per process. Later changes to the device's tablet state do not change the
        /// defaults derived from it.
        /// </summary>
        private static readonly bool DefaultIsTabletPC = TabletUtil.IsTabletPC;
        /// <summary>
        /// On a tablet the ink cursor defaults to TabletPC, otherwise to Default.
        /// </summary>
        private static readonly InkCursorEnum DefaultInkCursor = DefaultIsTabletPC ? InkCursorEnum.TabletPC : InkCursorEnum.Default;
        private static readonly PenEraseModeEnu DefaultEraseMode = PenEraseModeEnu.Cusp;
        private static readonly PhotoDragDropBehaviorEnu DefaultPhotoDragDropBehavior = PhotoDragDropBehaviorEnu.AttachPhoto;
        private static readonly CameraToolResolutionEnu DefaultCameraToolResolution = CameraToolResolutionEnu.Medium;
        private static readonly CameraToolResolutionEnu DefaultVideoToolResolution = CameraToolResolutionEnu.Low;
        private static readonly CameraToolResolutionEnu DefaultCaptureImageResolution = CameraToolResolutionEnu.Original;
        private static readonly EraserScaleWithZoomEnu DefaultEraserScaleWithZoom = EraserScaleWithZoomEnu.Auto;
        private static CameraToolResolutionEnu cameraToolResolution;
        private static CameraToolResolutionEnu videoToolResolution;
        private static CameraToolResolutionEnu captureImageResolution;
        public string PrintToFileDir_Default
        {
            get
            { 
                return null; 
            }
        }

        /// <summary>
        /// "Automatically save as a local PDF file".  The destination folder for saved PDF files that are being printed to the virtual printer.
        /// </summary>
        /// <value> Local folder or network share specifying where to save PDF files </value>
        /// <remarks>	
        /// <badge text="WINDOWS" id="os-windows"/>
        /// </remarks>
        public string PrintToFileDir
        {
            get
            { 
                // A null default means no folder is stored until one is set.
                return base.Get("Print.PrintToFileDir", (string)null); 
            }
            set
            { 
                base.Set("Print.PrintToFileDir", value); 
            }
        }

        /// <summary>
        /// value for the default custom scaling used in printing
        /// </summary>
        /// <remarks>
        /// <badge text="WINDOWS" id="os-windows"/>
        /// </remarks>
        public float PrintCustomScale_Default
        {
            get
            { 
                return 1f; 
            }
        }

        /// <summary>
        /// The scaling percentage to use, when "Custom" is selected under Print Setup->Page Scaling
        /// </summary>
        /// <remarks>
        /// <badge text="WINDOWS" id="os-windows"/>
        /// </remarks>
        public float PrintCustomScale
        {
            get
            { 
                return base.Get("Print.PrintScaleCustom", 1f); 
            }
            set
            { 
                base.Set("Print.PrintScaleCustom", value); 
            }
        }

        /// <summary>
        /// Auto rotation mode: 0=No Auto Rotation, 1=Max Print Scale, 2=Paper Size Match.
        /// </summary>
        /// <value>
        /// 0=No Auto Rotation, 1=Max Print Scale, 2=Paper Size Match.
        /// </value>
        /// <remarks>
        /// <badge text="WINDOWS" id="os-windows"/>
        /// </remarks>
        public int PrintAutoRotate_Default
        {
            get
            {
                return 1;
            }
        }
        /// <summary>
        /// Auto rotation mode: 0=No Auto Rotation, 1=Max Print Scale, 2=Paper Size Match.
        /// </summary>
        /// <value>
        /// 0=No Auto Rotation, 1=Max Print Scale, 2=Paper Size Match.
        /// </value>
        /// <remarks>
        /// <badge text="WINDOWS" id="os-windows"/>
        /// </remarks>
        public int PrintAutoRotate
        {
            get
            {
                return base.Get("Print.PrintAutoRotate", 1);
            }
            set
            { 
                base.Set("Print.PrintAutoRotate", value); 
            }
        }

        /// <summary>
        /// True if we want to auto center the printed output
        /// </summary>
        /// <remarks>
        /// <badge text="WINDOWS" id="os-windows"/>
        /// </remarks>
        public bool PrintCenter_Default
        {
            get
            { 
                return true; 
            }
        }

        /// <summary>
        /// True if we want to auto center the printed output
        /// </summary>
        /// <remarks>
        /// <badge text="WINDOWS" id="os-windows"/>
        /// </remarks>
        public bool PrintCenter
        {
            get
            { 
                return base.Get("Print.PrintCenter", true); 
            }
            set
            { 
                base.Set("Print.PrintCenter", value); 
            }
        }

        /// <summary>
        /// Default value if the auto paper setting
        /// </summary>
        /// <remarks>
        /// <badge text="WINDOWS" id="os-windows"/>
        /// </remarks>
        public bool PrintAutoPaperSize_Default
        {
            get
            { 
                return false; 
            }
        }

        /// <summary>
        /// True if we want to auto mark paper size
        /// </summary>
        /// <remarks>
        /// <badge text="WINDOWS" id="os-windows"/>
        /// </remarks>
        public bool PrintAutoPaperSize
        {
            get
            { 
                return base.Get("Print.PrintAutoPaperSize", false); 
            }
            set
            { 
                base.Set("Print.PrintAutoPaperSize", value); 
            }
        }

        /// <summary>
        /// Default value for allow annot to be scaled during printing
        /// </summary>
        /// <remarks>
        /// <badge text="WINDOWS" id="os-windows"/>
        /// </remarks>
        public bool PrintAllowAnnotDim_Default
        {
            get
            { 
                return true; 
            }
        }

        /// <summary>
        /// True if annotations may be scaled during printing
        /// </summary>
        /// <remarks>
        /// <badge text="WINDOWS" id="os-windows"/>
        /// </remarks>
        public bool PrintAllowAnnotDim
        {
            get
            { 
                return base.Get("Print.PrintAllowAnnotDim", true); 
            }
            set
            { 
                base.Set("Print.PrintAllowAnnotDim", value); 
            }
        }

        /// <summary>
        /// Default for printing spaces or page annotations
        /// </summary>
        /// <remarks>
        /// <badge text="WINDOWS" id="os-windows"/>
        /// </remarks>
        public bool PrintSpaces_Default
        {
            get
            { 
                return false; 
            }
        }

        /// <summary>
        /// Default for printing pages or spaces or both
        /// </summary>
        /// <remarks>
        /// <badge text="WINDOWS" id="os-windows"/>
        /// </remarks>
        public bool PrintSpaces
        {
            get
            { 
                return base.Get("Print.PrintSpaces", false); 
            }
            set
            { 
                base.Set("Print.PrintSpaces", value); 
            }
        }

        /// <summary>
        /// Print scale type: 0=fit, 1=actual size, 2=same as doc, 3=custom. VALUES NEED TO MATCH UISPINNER LIST INDEXES.
        /// </summary>
        /// <remarks>
        /// <badge text="WINDOWS" id="os-windows"/>
        /// </remarks>
        public int PrintScalingType_Default
        {
            get
            { 
                return 1; 
            }
        }

        /// <summary>
        /// Print scale type: 0=fit, 1=actual size, 2=same as doc, 3=custom. VALUES NEED TO MATCH UISPINNER LIST INDEXES.
        /// </summary>
        /// <remarks>
        /// <badge text="WINDOWS" id="os-windows"/>
        /// </remarks>
        public int PrintScalingType
        {
            get
            {
                // The stored number is used as a list index, so its meaning depends on the order
                // of the scaling choices.
                return base.Get("Print.PrintScaleType", PrintScalingType_Default);
            }
            set
            { 
                base.Set("Print.PrintScaleType", value); 
            }
        }

        /// <summary>
        /// Print rotation: 0, 90, 180, 270 (not guaranteed-validated elsewhere)
        /// </summary>
        /// <remarks>
        /// <badge text="WINDOWS" id="os-windows"/>
        /// </remarks>
        public int PrintRotation_Default
        {
            get
            { 
                return 0; 
            }
        }

        /// <summary>
        /// Print rotation: 0, 90, 180, 270 (not guaranteed-validated elsewhere)
        /// </summary>
        /// <remarks>
        /// <badge text="WINDOWS" id="os-windows"/>
        /// </remarks>
        public int PrintRotation
        {
            get
            { 
                // Whatever integer is stored is returned as is; no check limits it to right
                // angles.
                return base.Get("Print.PrintRotation", 0); 
            }
            set
            { 
                base.Set("Print.PrintRotation", value); 
            }
        }

        /// <summary>
        /// Default percent x-offset from upper left.
        /// </summary>
        /// <remarks>
        /// <badge text="WINDOWS" id="os-windows"/>
        /// </remarks>
        public float PrintOffsetX_Default
        {
            get
            { 
                return 0; 
            }
        }

        /// <summary>
        /// Percent x-offset from upper left.
        /// </summary>
        /// <remarks>
        /// <badge text="WINDOWS" id="os-windows"/>
        /// </remarks>
        public float PrintOffsetX
        {
            get
            { 
                return base.Get("Print.PrintOffsetX", 0f); 
            }
            set
            { 
                base.Set("Print.PrintOffsetX", value); 
            }
        }

        /// <summary>
        /// Default percent y-offset from upper left.
        /// </summary>
        /// <remarks>
        /// <badge text="WINDOWS" id="os-windows"/>
        /// </remarks>
        public float PrintOffsetY_Default
        {
            get
            { 
                return 0; 
            }
        }

        /// <summary>
        /// Percent y-offset from upper left.
        /// </summary>
        /// <remarks>
        /// <badge text="WINDOWS" id="os-windows"/>
        /// </remarks>
        public float PrintOffsetY
        {
            get
            { 
                return base.Get("Print.PrintOffsetY", 0f); 
            }
            set
            { 
                base.Set("Print.PrintOffsetY", value); 
            }
        }

        public string PrintEngineType_Default
        {
            get
            { 
                return DefaultPrintEngineType; 
            }
        }

        /// <summary>
        /// The print rasterizer engine type.
        /// </summary>
        /// <value> PrintEngineEnum value </value>
        /// <remarks>	
        /// <badge text="WINDOWS" id="os-windows"/>
        /// </remarks>
        public string PrintEngineType
        {
            get 
            { 
                // Holds the enum's name as text rather than its number.
                return base.Get("Print.PrintEngineType", DefaultPrintEngineType); 
            }
            set 
            { 
                base.Set("Print.PrintEngineType", value); 
            }
        }

        /// <summary>
        /// Per-printer lookup falls back to the global PrintEngineType, which in turn falls back to
        /// the default. For example, with no printer key and no global key, the result is the
        /// default engine name.
        /// </summary>
        public string PrintEngineTypeGet(string pPrinterNameKey)
        {
            // BuildKey combines the base key with the printer key, so each printer gets its own
            // entry alongside the global one.
            string text = BuildKey("Print.PrintEngineType", pPrinterNameKey);
            return base.Get(text, PrintEngineType);
        }
        public void PrintEngineTypeSet(string pPrinterNameKey, string pValue)
        {
            string text = BuildKey("Print.PrintEngineType", pPrinterNameKey);
            base.Set(text, pValue);
        }

        public PrintDataType PrintDataType_Default
        {
            get
            { 
                return PrintDataType.raw; 
            }
        }

        /// <summary>
        /// the data type to print. Value is 0 for Text, 1 for Image, 2 for RGB Image
        /// </summary>
        /// <remarks>	
        /// <badge text="WINDOWS" id="os-windows"/>
        /// </remarks>
        public PrintDataType PrintDataType
        {
            get
            { 
                // Stored as an integer and cast back, so any stored number becomes a PrintDataType
                // even if no member has that value.
                return (PrintDataType)base.Get("Print.PrintDataType", 1); 
            }
            set
            { 
                base.Set("Print.PrintDataType", (int) value); 
            }
        }
        public PrintDataType PrintDataTypeGet(string pPrinterNameKey)
        {
            string text = BuildKey("Print.PrintDataType", pPrinterNameKey);
            // The fallback is the global PrintDataType, so a printer with no override follows the
            // global setting.
            return (PrintDataType)base.Get(text, (int) PrintDataType);
        }
        public void PrintDataTypeSet(string pPrinterNameKey, PrintDataType pValue)
        {
            string text = BuildKey("Print.PrintDataType", pPrinterNameKey);
            base.Set(text, (int) pValue);
        }

        public int PrintImageBandLimit_Default
        {
            get
            { 
                return 12; 
            }
        }

        /// <summary>
        /// This is the limit on the number of bands to print. Allows for a limit to control memory consumption.
        /// </summary>
        /// <remarks>
        /// <badge text="WINDOWS" id="os-windows"/>
        /// </remarks>
        public int PrintImageBandLimit
        {
            get
            { 
                return base.Get("Print.ImageBandLimit", PrintImageBandLimit_Default); 
            }
            set
            { 
                base.Set("Print.ImageBandLimit", value); 
            }
        }
        public int PrintImageBandLimitGet(string pPrinterNameKey)
        {
            string text = BuildKey("Print.ImageBandLimit", pPrinterNameKey);
            // Falls back to the global band limit, then to 12.
            return base.Get(text, PrintImageBandLimit);
        }
        public void PrintImageBandLimitSet(string pPrinterNameKey, int pValue)
        {
            string text = BuildKey("Print.ImageBandLimit", pPrinterNameKey);
            base.Set(text, pValue);
        }

        public bool PrintResetDC_Default
        {
            get
            { 
                return true; 
            }
        }

        /// <summary>
        /// Controls whether to reset the device context to default after image-band print jobs are sent to Windows Print Spooler.
        /// </summary>
        /// <remarks>
        /// <badge text="WINDOWS" id="os-windows"/>
        /// </remarks>
        public bool PrintResetDC
        {
            get
            { 
                return base.Get("Print.ResetDC", true); 
            }
            set
            { 
                base.Set("Print.ResetDC", value); 
            }
        }

        public int PrintImageBandSize_Default
        {
            get
            { 
                return 4; 
            }
        }

        public int PrintImageBandSize
        {
            get
            { 
                return base.Get("Print.ImageBandSize", PrintImageBandSize_Default); 
            }
            set
            { 
                base.Set("Print.ImageBandSize", value); 
            }
        }
        public int PrintImageBandSizeGet(string pPrinterNameKey)
        {
            string text = BuildKey("Print.ImageBandSize", pPrinterNameKey);
            // Falls back to the global band size, then to 4.
            return base.Get(text, PrintImageBandSize);
        }
        public void PrintImageBandSizeSet(string pPrinterNameKey, int pValue)
        {
            string text = BuildKey("Print.ImageBandSize", pPrinterNameKey);
            base.Set(text, pValue);
        }

        public float PrintGridSize_Default
        {
            get
            { 
                return 1f; 
            }
        }

        public float PrintGridSize
        {
            get
            { 
                return base.Get("Print.PrintGridSize", 1f); 
            }
            set
            { 
                base.Set("Print.PrintGridSize", value); 
            }
        }
        public float PrintGridSizeGet(string pPrinterNameKey)
        {
            string text = BuildKey("Print.PrintGridSize", pPrinterNameKey);
            // Falls back to the global grid size, then to 1.
            return base.Get(text, PrintGridSize);
        }
        public void PrintGridSizeSet(string pPrinterNameKey, float pValue)
        {
            string text = BuildKey("Print.PrintGridSize", pPrinterNameKey);
            base.Set(text, pValue);
        }

        public int PrintRasterLevel_Max
        {
            get
            {
                return MaxPrintRasterLevel;
            }
        }

        public int PrintRasterLevel_Default
        {
            get
            { 
                return MaxPrintRasterLevel; 
            }
        }

        /// <summary>
        /// Max raster print resolution allowed in DPI.
        /// </summary>
        /// <remarks>
        /// <badge text="WINDOWS" id="os-windows"/>
        /// </remarks>
        public int PrintRasterLevel
        {
            get
            {
                // Caps the stored value at the maximum. For example, a stored 7200 is returned as
                // 5000, while a stored 300 is returned unchanged.
                return Math.Min(base.Get("Print.PrintRasterLevel", PrintRasterLevel_Default), MaxPrintRasterLevel);
            }
            set
            { 
                // The value is stored uncapped; the cap applies only on read.
                base.Set("Print.PrintRasterLevel", value); 
            }
        }

        /// <summary>Per printer print raster level get.</summary>
        /// <param name="pPrinterNameKey">[in] Name of the p printer name key.</param>
        /// <returns>An int.</returns>
        public int PrintRasterLevelGet(string pPrinterNameKey)
        {
            string text = BuildKey("Print.PrintRasterLevel", pPrinterNameKey);
            // The fallback is the already-capped global level, and the per-printer value is capped
            // again. For example, a printer override of 9000 is read as 5000.
            return Math.Min(base.Get(text, PrintRasterLevel), MaxPrintRasterLevel);
        }

        /// <summary>Per printer print raster level set.</summary>
        /// <param name="pPrinterNameKey">[in] Name of the p printer name key.</param>
        /// <param name="pValue">[in] The value.</param>
        public void PrintRasterLevelSet(string pPrinterNameKey, int pValue)
        {
            string text = BuildKey("Print.PrintRasterLevel", pPrinterNameKey);
            base.Set(text, pValue);
        }

        public PDFPrintSetup.PagesPerSheetEnum PrintPagesPerSheet_Default
        {
            get
            { 
                return PDFPrintSetup.PagesPerSheetEnum.num2; 
            }
        }

        /// <summary>
        /// How many pages should be printed per sheet
        /// </summary>
        public PDFPrintSetup.PagesPerSheetEnum PrintPagesPerSheet
        {
            get
            {
                // The stored integer is cast straight to the enum, so its numbering must stay
                // stable for saved settings to keep their meaning.
                return (PDFPrintSetup.PagesPerSheetEnum)base.Get("Print.PagesPerSheet", 0);
            }
            set
            {
                base.Set("Print.PagesPerSheet", (int)value);
            }
        }

        public int PrintPagesPerSheetWidth_Default
        {
            get
            { 
                return 2; 
            }
        }

        /// <summary>
        /// How many pages should be printed horizontally in a grid of pages per sheet
        /// </summary>
        public int PrintPagesPerSheetWidth
        {
            get
            {
                return base.Get("Print.PagesPerSheetWidth", PrintPagesPerSheetWidth_Default);
            }
            set
            {
                base.Set("Print.PagesPerSheetWidth", value);
            }
        }

        public int PrintPagesPerSheetHeight_Default
        {
            get
            { 
                return 1; 
            }
        }

        /// <summary>
        /// How many pages should be printed vertically in a grid of pages per sheet
        /// </summary>
        public int PrintPagesPerSheetHeight
        {
            get
            {
                return base.Get("Print.PagesPerSheetHeight", PrintPagesPerSheetHeight_Default);
            }
            set
            {
                base.Set("Print.PagesPerSheetHeight", value);
            }
        }

        public PDFPrintSetup.PagesPerSheetLayoutEnum PrintPagesPerSheetLayout_Default
        {
            get
            { 
                return PDFPrintSetup.PagesPerSheetLayoutEnum.Horizontal; 
            }
        }

        /// <summary>
        /// The order of pages when printing multiple pages per sheet
        /// </summary>
        public PDFPrintSetup.PagesPerSheetLayoutEnum PrintPagesPerSheetLayout
        {
            get
            {
                // The stored integer is cast to the layout enum, so reordering its members would
                // change what saved values mean.
                return (PDFPrintSetup.PagesPerSheetLayoutEnum)base.Get("Print.PagesPerSheetLayout", 0);
            }
            set
            {
                base.Set("Print.PagesPerSheetLayout", (int)value);
            }
        }

        public bool PrintPagesPerSheetPrintBorder_Default
        {
            get
            { 
                return false; 
            }
        }

        /// <summary>
        /// Print a border around each page in a multiple pages per sheet layout
        /// </summary>
        public bool PrintPagesPerSheetPrintBorder
        {
            get
            {
                return base.Get("Print.PagesPerSheetPrintBorder", PrintPagesPerSheetPrintBorder_Default);
            }
            set
            {
                base.Set("Print.PagesPerSheetPrintBorder", value);
            }
        }

        public bool PrintUseLegacyPrintSettings_Default
        {
            get
            { 
                return false; 
            }
        }

        /// <summary>
        /// Use the printer driver's dialog for page setup when in print setup, as opposed to our custom print setup which includes the selecting more print settings (e.g. orientation, offsets, etc.)
        /// </summary>
        public bool PrintUseLegacyPrintSettings
        {
            get
            {
                return base.Get("Print.UseLegacyPrintSettings", PrintUseLegacyPrintSettings_Default);
            }
            set
            {
                base.Set("Print.UseLegacyPrintSettings", value);
            }
        }

        public bool PCLVectorCorrection_Default
        {
            get
            { 
                return true; 
            }
        }

        /// <summary>
        /// Enable PCL vector correction. In rare occasions that a pdf cannot properly be converted to vector PCL, this flag can be set to disable vector print flattening (vector correction) that occurs to correct the pdf image
        /// </summary>
        public bool PCLVectorCorrection
        {
            // Returns the cached field. A change made in the store outside this setter is not seen
            // until InitializeCache runs again.
            get
            {
                return pclVectorCorrection;
            }
            set
            {
                pclVectorCorrection = value;
                base.Set("Print.PCLVectorCorrection", value);
            }
        }

        public bool PrintCurrentPage_Default
        {
            get
            { 
                return false; 
            }
        }

        public bool PrintCurrentPage
        {
            get
            { 
                // Saved values live under this exact key text, so changing its spelling would lose
                // them.
                return base.Get("Print.CurentPage", false); 
            }
            set
            { 
                base.Set("Print.CurentPage", value); 
            }
        }

        /// <summary>
        /// Allows the tablet user to zoom in on the page using gestures
        /// </summary>
        /// <remarks>
        /// <badge text="WINDOWS" id="os-windows"/>
        /// </remarks>
        public bool TabletEnableZoomFeature_Default
        {
            get
            { 
                return true; 
            }
        }

        /// <summary>
        /// Allows the tablet user to zoom in on the page using gestures
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [enable tablet zoom feature]; otherwise, <c>false</c>.
        /// </value>
        /// <remarks>
        /// <badge text="WINDOWS" id="os-windows"/>
        /// </remarks>
        public bool TabletEnableZoomFeature
        {
            get
            { 
                return base.Get("Navigation.EnableTabletZoom", TabletEnableZoomFeature_Default); 
            }
            set
            { 
                base.Set("Navigation.EnableTabletZoom", value); 
            }
        }

        /// <summary>
        /// Is using the tablet pc cursors true. True if IsTabletPC should return true
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [use tablet PC cursors]; otherwise, <c>false</c>.
        /// </value>
        /// <remarks>
        /// <badge text="WINDOWS" id="os-windows"/>
        /// </remarks>
        public bool UseTabletPCCursors_Default_DEPRECATED
        {
            get
            { 
                return DefaultIsTabletPC; 
            }
        }

        /// <summary>
        /// Use tablet pc cursors when True. DEPRECATED.  Use TabletInkCursor.
        /// </summary>
        /// <remarks>
        /// <badge text="WINDOWS" id="os-windows"/>
        /// </remarks>
        public bool UseTabletPCCursors_DEPRECATED
        {
            get
            {
                return base.Get("Markup.UseTabletPCCursors", UseTabletPCCursors_Default_DEPRECATED);
            }
            set
            { 
                base.Set("Markup.UseTabletPCCursors", value); 
            }
        }

        public InkCursorEnum TabletInkCursor_Default
        {
            get
            { 
                return DefaultInkCursor; 
            }
        }

        public InkCursorEnum TabletInkCursor
        {
            get
            {
                // One-time migration from the old boolean key, run when the new key is absent.
                if (!Contains("Markup.InkCursor"))
                {
#pragma warning disable 612, 618
                    // The old key is read before it is removed. If the order were reversed, this
                    // would read the default instead of the user's saved choice.
                    var vInkCursor = (UseTabletPCCursors_DEPRECATED == true ? InkCursorEnum.TabletPC : InkCursorEnum.Default);
#pragma warning restore 612, 618
                    this.Remove("Markup.UseTabletPCCursors");
                    // Writing the new key here means later reads take the parse path below and
                    // skip the migration.
                    this.TabletInkCursor = vInkCursor;
                    return vInkCursor;
                }
                // Enum.Parse throws if the stored text is not a member name or number.
                return (InkCursorEnum)System.Enum.Parse(typeof(InkCursorEnum), base.Get("Markup.InkCursor", DefaultInkCursor.ToString()));
            }

            set
            {
                base.Set("Markup.InkCursor", value.ToString());
            }
        }

        public bool EnableTextHighlighting_Default
        {
            get
            { 
                return true; 
            }
        }

        /// <summary>
        /// Enable Text Highlighting when using ink over text.
        /// </summary>
        public bool EnableTextHighlighting
        {
            get
            {
                return base.Get("Markup.EnableTextHighlighting", EnableTextHighlighting_Default);
            }
            set
            { 
                base.Set("Markup.EnableTextHighlighting", value); 
            }
        }

        public int PenCommitInterval_Default
        {
            get
            { 
                return 600; 
            }
        }

        /// <summary>
        /// Pen commit interval in ms.  Interval at which the pen strokes should be committed.
        /// </summary>
        public int PenCommitInterval
        {
            get
            { 
                // Milliseconds.
                return base.Get("Markup.PenCommitInterval", PenCommitInterval_Default); 
            }
            set
            { 
                base.Set("Markup.PenCommitInterval", value); 
            }
        }

        public bool CopyInkForCompatibility_Default
        {
            get
            { 
                return true; 
            }
        }

        /// <summary>
        /// Copy Ink for compatibility with version 2014 and earlier
        /// </summary>
        public bool CopyInkForCompatibility
        {
            get
            {
                return base.Get("Markup.CopyInkForCompatibility", CopyInkForCompatibility_Default);
            }
            set
            {
                base.Set("Markup.CopyInkForCompatibility", value);
            }
        }

        public bool EnableRightClickLasso_Default
        {
            get
            { 
                return true; 
            }
        }

        /// <summary>
        /// Allow right-click lasso in tablet mode
        /// </summary>
        public bool EnableRightClickLasso
        {
            get
            {
                return base.Get("Markup.EnableRightClickLasso", EnableRightClickLasso_Default);
            }
            set
            {
                base.Set("Markup.EnableRightClickLasso", value);
            }
        }

        public bool PenAutoRecongnizeText_Default
        {
            get
            {
                return true;
            }
        }
        
        /// <summary>
        /// Filter the ink stroke when it is identified as recognizable text.
        /// </summary>
        public bool PenAutoRecongnizeText
        {
            get
            {
                return base.Get("Markup.PenAutoRecognizeText", PenAutoRecongnizeText_Default);
            }
            set
            {
                base.Set("Markup.PenAutoRecognizeText", value);
            }
        }

        public int PenAutoRecognizeSensitivity_Default
        {
            get
            { 
                return 2; 
            }
        }

        public int PenAutoRecognizeSensitivity
        {
            get
            { 
                return base.Get("Markup.PenAutoRecognizeTextSensitivity", 2); 
            }
            set
            { 
                base.Set("Markup.PenAutoRecognizeTextSensitivity", value); 
            }
        }
        
        /// <summary>
        /// If true, this will enable the integrated TIP. This may be enabled if users experience issues with our integrated touch/pen/ink.
        /// </summary>
        public bool UseIntegratedTIP_Default
        {
            get
            { 
                return false; 
            }
        }

        /// <summary>
        /// If true, this will enable the integrated TIP. This may be enabled if users experience issues with our integrated touch/pen/ink.
        /// </summary>
        public bool UseIntegratedTIP
        {
            get
            { 
                return base.Get("Markup.UseIntegratedTIP", UseIntegratedTIP_Default); 
            }
            set
            { 
                base.Set("Markup.UseIntegratedTIP", value); 
            }
        }

        public bool PressureSensitive_Default
        {
            get
            { 
                return true; 
            }
        }

        public bool PressureSensitive
        {
            get
            { 
                return base.Get("Markup.PressureSensitive", PressureSensitive_Default); 
            }
            set
            { 
                base.Set("Markup.PressureSensitive", value); 
            }
        }

        public PenEraseModeEnu TabletEraseMode_Default
        {
            get
            { 
                return DefaultEraseMode; 
            }
        }

        /// <summary>
        /// The size of the tablet eraser
        /// </summary>
        /// <value>
        /// The size of the tablet eraser.
        /// </value>
        /// <remarks>
        /// <badge text="WINDOWS" id="os-windows"/>
        /// </remarks>
        public PenEraseModeEnu TabletEraseMode
        {
            get
            { 
                // Returns the cached value loaded by InitializeCache.
                return tabletEraseMode; 
            }
            set
            {
                tabletEraseMode = value;
                // Stored as the enum name, which InitializeCache parses back.
                base.Set("Markup.EraseMode", value.ToString());
            }
        }

        /// <summary>
        /// This event occurs when the Touch Pan/Zoom value is changed by the program or user.
        /// </summary>
        public event Handler OnTabletTouchPanZoomChanged;

        public TabletTouchMode TabletTouchPanZoom_Default
        {
            get
            {
                return TabletTouchMode.Auto;
            }
        }

        public TabletTouchMode TabletTouchPanZoom
        {
            get
            {
                // The same migration pattern as TabletInkCursor. The old flag maps true to PanZoom
                // and false to Auto.
                if (!this.Contains("Navigation.TabletTouchMode"))
                {
#pragma warning disable 612, 618
                    var tabletTouchPanZoom = (TabletTouchPanZoom_DEPRECATED == true ? TabletTouchMode.PanZoom : TabletTouchMode.Auto);
#pragma warning restore 612, 618
                    this.Remove("Navigation.EnableTabletTouchPanZoom");
                    // Writes through Set directly rather than through the property setter, so
                    // OnTabletTouchPanZoomChanged is not raised during migration.
                    this.Set("Navigation.TabletTouchMode", tabletTouchPanZoom.ToString());
                    return tabletTouchPanZoom;
                }
                // Enum.Parse throws if the stored text is unrecognised.
                return (TabletTouchMode)System.Enum.Parse(typeof(TabletTouchMode), base.Get("Navigation.TabletTouchMode", TabletTouchMode.Auto.ToString()));
            }

            set
            {
                // The store is written before handlers run, so a handler that reads the property
                // sees the new value.
                base.Set("Navigation.TabletTouchMode", value.ToString());
                // Handlers run synchronously on the setter's thread. Having no subscribers is
                // allowed.
                if (OnTabletTouchPanZoomChanged != null)
                {
                    OnTabletTouchPanZoomChanged();
                }
            }
        }

        /// <summary>Tablet touch pan/zoom.  (DEPRECATED - REPLACED WITH TabletTouchPanZoom)</summary>
        public bool TabletTouchPanZoom_DEPRECATED
        {
            get
            { 
                return base.Get("Navigation.EnableTabletTouchPanZoom", false); 
            }
            set
            { 
                base.Set("Navigation.EnableTabletTouchPanZoom", value); 
            }
        }

        public PhotoDragDropBehaviorEnu PhotoDragDropBehavior_Default
        {
            get
            { 
                return DefaultPhotoDragDropBehavior; 
            }
        }

        public PhotoDragDropBehaviorEnu PhotoDragDropBehavior
        {
            get
            {
                PhotoDragDropBehaviorEnu photoDragDropBehaviorEnu;
                // TryParse falls back to the default on unreadable text instead of throwing,
                // unlike the parse used for the cached enums. It also accepts numeric text,
                // including numbers that match no member.
                if (Enum.TryParse<PhotoDragDropBehaviorEnu>(base.Get("Markup.PhotoDragDropBehavior", DefaultPhotoDragDropBehavior.ToString()),out photoDragDropBehaviorEnu) == true) 
                {
                    return photoDragDropBehaviorEnu;
                }
                return DefaultPhotoDragDropBehavior;  // Default
            }
            set
            {
                base.Set("Markup.PhotoDragDropBehavior", value.ToString());
            }
        }

        public CameraToolResolutionEnu CameraToolResolution_Default
        {
            get
            {
                return DefaultCameraToolResolution; 
            }
        }

        public CameraToolResolutionEnu CameraToolResolution
        {
            get
            {
                // Cached value, as with the other resolution properties below.
                return cameraToolResolution;
            }
            set
            {
                cameraToolResolution = value;
                base.Set("Markup.CameraToolResolution", value.ToString());
            }
        }

        public CameraToolResolutionEnu VideoToolResolution_Default
        {
            get
            { 
                return DefaultVideoToolResolution; 
            }
        }

        public CameraToolResolutionEnu VideoToolResolution
        {
            get
            {
                return videoToolResolution;
            }
            set
            {
                videoToolResolution = value;
                base.Set("Markup.VideoToolResolution", value.ToString());
            }
        }

        public CameraToolResolutionEnu CaptureImageResolution_Default
        {
            get
            { 
                return DefaultCaptureImageResolution; 
            }
        }

        public CameraToolResolutionEnu CaptureImageResolution
        {
            get
            {
                return captureImageResolution;
            }
            set
            {
                captureImageResolution = value;
                base.Set("Markup.CaptureImageResolution", value.ToString());
            }
        }

        public bool CameraToolReverseOnPortrait_Default
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// True to reverse camera orientation when device is in portrait and camera on back
        /// </summary>
        public bool CameraToolReverseOnPortrait
        {
            get
            {
                return base.Get("Markup.CameraToolReverseOnPortrait", false);
            }
            set
            {
                base.Set("Markup.CameraToolReverseOnPortrait", value);
            }
        }


        /// <summary>
        /// Stored as a three-way enum but exposed as a bool. On and Off are fixed; Auto depends on
        /// whether the device supports a stylus.
        /// </summary>
        public bool EraserScaleWithZoom
        {
            get
            {
                EraserScaleWithZoomEnu eraserZoomEnum;
                if (Enum.TryParse<EraserScaleWithZoomEnu>(base.Get("Markup.EraserScaleWithZoom", DefaultEraserScaleWithZoom.ToString()), out eraserZoomEnum) == false)
                {
                    // Text that cannot be parsed is treated as Auto.
                    eraserZoomEnum = EraserScaleWithZoomEnu.Auto;
                }
                switch (eraserZoomEnum)
                {
                    case EraserScaleWithZoomEnu.On:
                        return true;
                    case EraserScaleWithZoomEnu.Off:
                        return false;
                    // For example, under Auto a device with stylus support gets false and one
                    // without gets true.
                    case EraserScaleWithZoomEnu.Auto:
                        {
                            //Toggle only when the condition is met
                            if (TabletUtil.SupportsStylus)
                            {
                                return false;
                            }
                            return true;
                        }
                    default:
                        // Reached by numeric text that matches no member.
                        return false;
                }
            }
            set
            {
                EraserScaleWithZoomEnu eraserZoomEnum;
                // Under Auto, the stored value is replaced only when the requested value differs
                // from what Auto already yields. Setting the same value keeps Auto, so it keeps
                // following the device.
                if (Enum.TryParse<EraserScaleWithZoomEnu>(base.Get("Markup.EraserScaleWithZoom", DefaultEraserScaleWithZoom.ToString()), out eraserZoomEnum) == true &&
                    eraserZoomEnum == EraserScaleWithZoomEnu.Auto)
                {
                    //Toggle only when the condition is met/ setting's false
                    if (value && TabletUtil.SupportsStylus)
                    {
                        // Stylus device: Auto yields false, so true needs an explicit override. On
                        // is the only state that gives true on such a device, so writing Off here
                        // yields false when read back.
                        base.Set("Markup.EraserScaleWithZoom", EraserScaleWithZoomEnu.Off.ToString());
                    }
                    else if (!value && !TabletUtil.SupportsStylus)
                    {
                        // Non-stylus device: Auto yields true, so false needs an explicit
                        // override. Off is the only state that gives false on such a device, so
                        // writing On here yields true when read back.
                        base.Set("Markup.EraserScaleWithZoom", EraserScaleWithZoomEnu.On.ToString());
                    }
                }
                else
                {
                    // Outside Auto, or when the stored text is unreadable, the bool maps directly
                    // to On or Off.
                    if (value == true)
                    {
                        base.Set("Markup.EraserScaleWithZoom", EraserScaleWithZoomEnu.On.ToString());
                    }
                    else
                    {
                        base.Set("Markup.EraserScaleWithZoom", EraserScaleWithZoomEnu.Off.ToString());
                    }
                }
            }
        }

        public float UIBrightness_Default
        {
            get
            { 
                return 0f; 
            }
        }

        /// <summary>
        /// The default UI brightness
        /// </summary>
        /// <remarks>
        /// <badge text="WINDOWS" id="os-windows"/>
        /// </remarks>
        public float UIBrightness
        {
            get
            {
                float result = base.Get("General.UIBrightness", 0f);
                return result;
            }
            set
            {
                base.Set("General.UIBrightness", value);
                // Mirrors the value into PreferenceCan so readers of that type see the change
                // without going through the store. The other UI setters do the same.
                PreferenceCan.UIBrightness = value;
            }
        }

        public bool UIClassicMode_Default
        {
            get
            { 
                return false; 
            }
        }

        /// <summary>
        /// Display in classic mode
        /// </summary>
        /// <remarks>
        /// <badge text="WINDOWS" id="os-windows"/>
        /// </remarks>
        public bool UIClassicMode
        {
            get
            {
                var s = base.Get("General.UIClassicMode", false);
                return s;
            }
            set
            {
                base.Set("General.UIClassicMode", value);
                PreferenceCan.UIClassicMode = value;
            }
        }

        public bool UIClassicMenu_Default
        {
            get
            { 
                return false; 
            }
        }

        /// <summary>
        /// Display in classic menu with traditional menu
        /// </summary>
        /// <remarks>
        /// <badge text="WINDOWS" id="os-windows"/>
        /// </remarks>
        public bool UIClassicMenu
        {
            get
            {
                var s = base.Get("General.UIClassicMenu", false);
                return s;
            }
            set
            {
                base.Set("General.UIClassicMenu", value);
                PreferenceCan.UIClassicMenu = value;
            }
        }

        public bool UIUseLargeIcons_Default
        {
            get
            { 
                return PreferenceCan.DEFAULT_UI_USE_LARGE_ICONS; 
            }
        }

        /// <summary>
        /// Display in large icons
        /// </summary>
        /// <remarks>
        /// <badge text="WINDOWS" id="os-windows"/>
        /// </remarks>
        public bool UIUseLargeIcons
        {
            get
            {
                // The tablet override wins over the stored choice, so setting this to false has no
                // visible effect while the override is on.
                if (UIForceLargeIconsTablet)
                {
                    return true;
                }
                // Saved values live under this exact key text, including its casing.
                return base.Get("General.UIUseLargeICons", PreferenceCan.DEFAULT_UI_USE_LARGE_ICONS);
            }
            set
            {
                base.Set("General.UIUseLargeICons", value);
                PreferenceCan.UIUseLargeIcons = value;
            }
        }

        public bool UIForceLargeIconsTablet_Default
        {
            get
            { 
                return PreferenceCan.DEFAULT_UI_FORCE_LARGE_ICONS_TABLET; 
            }
        }

        /// <summary>
        /// Display large icons when we are in tablet mode
        /// </summary>
        /// <remarks>
        /// <badge text="WINDOWS" id="os-windows"/>
        /// </remarks>
        public bool UIForceLargeIconsTablet
        {
            get
            {
                bool useLargeIcons = base.Get("General.UIForceLargeIconsTablet", PreferenceCan.DEFAULT_UI_FORCE_LARGE_ICONS_TABLET);
                return useLargeIcons;
            }
            set
            {
                // Unlike the other UI setters, this one does not mirror the value into
                // PreferenceCan.
                base.Set("General.UIForceLargeIconsTablet", value);
            }
        }

        public bool UIForceFullScreenTablet_Default
        {
            get
            { 
                return PreferenceCan.DEFAULT_UI_FORCE_FULLSCREEN_TABLET; 
            }
        }

        /// <summary>
        /// Display full screen in tablet mode
        /// </summary>
        /// <remarks>
        /// <badge text="WINDOWS" id="os-windows"/>
        /// </remarks>
        public bool UIForceFullScreenTablet
        {
            get
            {
                var s = base.Get("General.UIForceFullScreenTablet", PreferenceCan.DEFAULT_UI_FORCE_FULLSCREEN_TABLET);
                return s;
            }
            set
            {
                base.Set("General.UIForceFullScreenTablet", value);
            }
        }

        public bool ShowSplashScreen_Default
        {
            get
            { 
                return true; 
            }
        }

        /// <summary>
        /// Display the splash screen when the application starts
        /// </summary>
        /// <remarks>
        /// <badge text="WINDOWS" id="os-windows"/>
        /// </remarks>
        public bool ShowSplashScreen
        {
            get
            {
                var s = base.Get("General.ShowSplashScreen", true);
                return s;
            }
            set
            {
                base.Set("General.ShowSplashScreen", value);
                PreferenceCan.ShowSplashScreen = value;
            }
        }

        /// <summary>
        /// Loads the static caches from the store.
        /// </summary>
        protected override void InitializeCache()
        {
            // The base cache is initialised first, so the reads below see the loaded store.
            base.InitializeCache();
            pclVectorCorrection = base.Get("Print.PCLVectorCorrection", true);
            // Enum.Parse throws on stored text that is not a member name or number, which stops
            // the remaining fields from loading.
            tabletEraseMode = (PenEraseModeEnu)System.Enum.Parse(typeof(PenEraseModeEnu), base.Get("Markup.EraseMode", DefaultEraseMode.ToString()));
            cameraToolResolution = (CameraToolResolutionEnu)System.Enum.Parse(typeof(CameraToolResolutionEnu), base.Get("Markup.CameraToolResolution", DefaultCameraToolResolution.ToString()));
            videoToolResolution = (CameraToolResolutionEnu)System.Enum.Parse(typeof(CameraToolResolutionEnu), base.Get("Markup.VideoToolResolution", DefaultVideoToolResolution.ToString()));
            captureImageResolution = (CameraToolResolutionEnu)System.Enum.Parse(typeof(CameraToolResolutionEnu), base.Get("Markup.CaptureImageResolution", DefaultCaptureImageResolution.ToString()));
        }

    }
}
