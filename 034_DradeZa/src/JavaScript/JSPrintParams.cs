/*
 * Exposes a set of print settings to scripts as a "PrintParams" object, with a nested "booklet"
 * object held in JSBooklet. The constructor fills every field with a default and takes the default
 * last page from the document's page count. BuildProperties registers a getter and setter callback
 * for each script property name; getters copy a private field into vp and setters overwrite that
 * field from vp, so host code reading the C# properties sees what scripts assigned. Intitialize
 * hangs a "constants" object on m_oPointer, holding named integer tables built from the enums so
 * scripts can assign by name. The booklet value is created lazily on first read, or replaced when
 * a script assigns one.
 */
using System;
using Mirilix.JavaScript;

namespace DradeZa.JavaScript
{
    /// <summary>
    /// Every setting lives in one private field. Host code reads it through a read-only C#
    /// property, and scripts read or overwrite it through the callbacks registered in
    /// BuildProperties, so the constructor's defaults stand until a script writes a value.
    /// </summary>
    public class JSPrintParams : JSObject
    {

        /// <summary>
        /// Published as constants.bookletBindings and stored in JSBooklet's binding field.
        /// Numbering starts at 0, and the 0 member (Left) is also the JSBooklet default.
        /// </summary>
        public enum BindingBookletBindingsEnum
        {
            Left = 0,
            Right = 1,
            LeftTall = 2,
            RightTall = 3
        }
        /// <summary>
        /// Published as constants.bookletDuplexMode. BothSides (0) is the default in both JSBooklet
        /// constructors.
        /// </summary>
        public enum BindingBookletDuplexModeEnum
        {
            BothSides = 0,
            FrontSideOnly = 1,
            BackSideOnly = 2
        }
        /// <summary>
        /// Mirrored into constants.colorOverrides; the constructor starts colorOverride at auto
        /// (0).
        /// </summary>
        public enum ColorOverridesEnum
        {
            auto = 0,
            gray = 1,
            mono = 2
        }
        /// <summary>
        /// Mirrored into constants.fontPolicies; the constructor picks pageRange (1), not the zero
        /// member.
        /// </summary>
        public enum FontPoliciesEnum
        {
            jobStart = 0,
            pageRange = 1,
            everyPage = 2
        }
        /// <summary>
        /// Numbered from 1 rather than 0 and mirrored into constants.handling; the constructor's
        /// default for pageHandling is fit (2).
        /// </summary>
        public enum HandlingEnum
        {
            none = 1,
            fit = 2,
            shrink = 3,
            tileLarge = 4,
            tileAll = 5,
            nUp = 6,
            booklet = 7
        }
        /// <summary>
        /// Numbered from 1 and mirrored into constants.interactionLevel; interactive starts at full
        /// (1).
        /// </summary>
        public enum InteractionLevelEnum
        {
            full = 1,
            automatic = 2,
            silent = 3
        }
        /// <summary>
        /// Numbered from 1 and mirrored into constants.nUpPageOrders; nUpPageOrder starts at
        /// Horizontal (1).
        /// </summary>
        public enum NUpPageOrdersEnum
        {
            Horizontal = 1,
            HorizontalReversed = 2,
            Vertical = 3
        }
        /// <summary>
        /// Numbered from 1 and mirrored into constants.printContents; printContent starts at doc
        /// (1).
        /// </summary>
        public enum PrintContentsEnum
        {
            doc = 1,
            docAndComments = 2,
            formFieldsOnly = 3
        }
        /// <summary>
        /// The members carry negative values and are published under constants.subsets with exactly
        /// these numbers. pageSubset starts at all.
        /// </summary>
        public enum SubsetsEnum
        {
            all = -3,
            even = -5,
            odd = -4
        }
        /// <summary>
        /// Mirrored into constants.tileMarks; tileMark starts at none (0).
        /// </summary>
        public enum TileMarksEnum
        {
            none = 0,
            west = 1,
            east = 2
        }
        /// <summary>
        /// Serves two properties, usePrinterCRD and useT1Conversion. Both start at auto (0), and a
        /// single constants.usages table serves both of them.
        /// </summary>
        public enum UsagesEnum
        {
            auto = 0,
            use = 1,
            noUse = 2
        }
        /// <summary>
        /// Each member is one bit, so a script combines them with bitwise OR. For example,
        /// textToOutline | allowComplexClip gives 0x5, and SetRasterFlags stores that sum as it is.
        /// The default is preserveOverprint alone (0x8).
        /// </summary>
        [Flags]
        public enum RasterFlagValuesEnum
        {
            textToOutline = 0x1,
            strokesToOutline = 0x2,
            allowComplexClip = 0x4,
            preserveOverprint = 0x8
        }
        /// <summary>
        /// Every member except NONE is a single bit, so a mask such as emitHalftones | suppressBG
        /// equals 0x11. GetFlags and SetFlags pass the mask through int unchanged, which lets a
        /// script OR together values read from constants.flagValues and assign the result.
        /// </summary>
        [Flags]
        public enum FlagsValuesEnum
        {
            /// <summary>
            /// As an int, 0 has no bit set, so none of the named bits below is on.
            /// </summary>
            NONE = 0, // Nonstandard, but it is helpful to have some starting value for something that will not get turned on
            emitHalftones = 0x1,
            suppressCropClip = 0x4,
            suppressTransfer = 0x8,
            suppressBG = 0x10,
            suppressUCR = 0x20,
            suppressCJKFontSubst = 0x40,
            suppressRotate = 0x80,
            suppressCenter = 0x100,
            setPageSize = 0x400,
            applyOverPrint = 0x20000,
            applyWorkingColorSpaces = 0x40000,
            emitPostScriptXObjects = 0x80000,
            applySoftProofSettings = 0x200000,
            emitFormsAsPSForms = 0x400000,
            maxJP2KRes = 0x800000,
            useTrapAnnots = 0x1000000,
            /// <summary>
            /// The highest bit, at 0x2000000, still fits in a positive int, so the (int) casts in
            /// GetFlags, SetFlags and Intitialize keep every mask non-negative.
            /// </summary>
            usePrintersMarks = 0x2000000
        }

        private bool m_bBinaryOK;
        private int m_iBitmapDPI;
        /// <summary>
        /// Null until a script touches booklet. GetBooklet builds a default one on first read, and
        /// SetBooklet either replaces it or sets it back to null.
        /// </summary>
        private JSBooklet m_oBooklet;
        private ColorOverridesEnum m_eColorOverride;
        /// <summary>
        /// Holds whatever string the script value converts to; nothing checks it against a list of
        /// profiles.
        /// </summary>
        private string m_sColorProfile;
        private bool m_bDownloadFarEastFonts;
        private string m_sFileName;
        /// <summary>
        /// Zero-based page index, paired with m_iLastPage; neither setter compares the two or
        /// checks them against the page count.
        /// </summary>
        private int m_iFirstPage;
        private FlagsValuesEnum m_eFlags;
        private FontPoliciesEnum m_eFontPolicy;
        private int m_iGradientDPI;
        private InteractionLevelEnum m_eInteractive;
        /// <summary>
        /// Zero-based, since the default is page count minus one. A 10-page document starts with 9,
        /// and a document with no pages starts with -1.
        /// </summary>
        private int m_iLastPage;
        private bool m_bNUpAutoRotate;
        /// <summary>
        /// m_iNUpNumPagesH and m_iNUpNumPagesV both start at 2; their setters accept any int,
        /// including zero or negative values.
        /// </summary>
        private int m_iNUpNumPagesH;
        private int m_iNUpNumPagesV;
        private bool m_bNUpPageBorder;
        private NUpPageOrdersEnum m_eNUpPageOrder;
        private HandlingEnum m_ePageHandling;
        private SubsetsEnum m_ePageSubset;
        private bool m_bPrintAsImage;
        private PrintContentsEnum m_ePrintContent;
        private string m_sPrinterName;
        private int m_iPsLevel;
        private RasterFlagValuesEnum m_eRasterFlags;
        private bool m_bReversePages;
        private bool m_bTileLabel;
        private TileMarksEnum m_eTileMark;
        private int m_iTileOverlap;
        /// <summary>
        /// Kept as float although script numbers are doubles; SetTileScale narrows each value and
        /// GetTileScale widens it back.
        /// </summary>
        private float m_fTileScale;
        private int m_iTransparencyLevel;
        private UsagesEnum m_eUsePrinterCRD;
        private UsagesEnum m_eUseT1Conversion;
        private JSDoc m_oJSDoc;

        /// <summary>
        /// Reads pJSDoc.Document.DocCatalog.Pages.Count while it runs, so pJSDoc and its page list
        /// must be non-null here. The default lastPage is fixed at that moment and does not follow
        /// later changes in the page count.
        /// </summary>
        public JSPrintParams(JSDoc pJSDoc)
        {
            m_oJSDoc = pJSDoc;
            m_bBinaryOK = true;
            m_iBitmapDPI = 300;
            // Left null so that nothing is allocated for a booklet until a script first reads the
            // property.
            m_oBooklet = null;
            m_eColorOverride = ColorOverridesEnum.auto;
            m_sColorProfile = "Printer/PostScript Color Management";
            m_bDownloadFarEastFonts = true;
            m_sFileName = "";
            m_iFirstPage = 0;
            // Scripts that read flags before setting them get 0. NONE is left out of the
            // constants.flagValues table built in Intitialize.
            m_eFlags = FlagsValuesEnum.NONE;
            m_eFontPolicy = FontPoliciesEnum.pageRange;
            m_iGradientDPI = 150;
            m_eInteractive = InteractionLevelEnum.full;
            // For a 5-page document this gives 4, so with firstPage at 0 the default range covers
            // page indexes 0 through 4.
            m_iLastPage = pJSDoc.Document.DocCatalog.Pages.Count - 1; // Last page in doc is default
            m_bNUpAutoRotate = false;
            m_iNUpNumPagesH = 2;
            m_iNUpNumPagesV = 2;
            m_bNUpPageBorder = false;
            m_eNUpPageOrder = NUpPageOrdersEnum.Horizontal;
            m_ePageHandling = HandlingEnum.fit;
            m_ePageSubset = SubsetsEnum.all;
            m_bPrintAsImage = false;
            m_ePrintContent = PrintContentsEnum.doc;
            m_sPrinterName = "";
            m_iPsLevel = 3;
            // Starts with one bit set (0x8), so a script that wants to add a bit and keep this one
            // should OR into the current rasterFlags value rather than assign a single constant.
            m_eRasterFlags = RasterFlagValuesEnum.preserveOverprint;
            m_bReversePages = false;
            m_bTileLabel = false;
            m_eTileMark = TileMarksEnum.none;
            m_iTileOverlap = 0;
            // A scale of 1.0, which the getter reports to scripts as the number 1.
            m_fTileScale = 1.0F;
            m_iTransparencyLevel = 75;
            m_eUsePrinterCRD = UsagesEnum.auto;
            m_eUseT1Conversion = UsagesEnum.auto;
        }

        /// <summary>
        /// None of these C# properties has a setter, so outside the constructor only the script
        /// callbacks below change the fields they return.
        /// </summary>
        public bool BinaryOK
        {
            get { return m_bBinaryOK; }
        }

        public int BitmapDPI
        {
            get { return m_iBitmapDPI; }
        }

        public JSBooklet Booklet
        {
            get { return m_oBooklet; }
        }

        public ColorOverridesEnum ColorOverride
        {
            get { return m_eColorOverride; }
        }

        public string ColorProfile
        {
            get { return m_sColorProfile; }
        }

        public bool DownloadFarEastFonts
        {
            get { return m_bDownloadFarEastFonts; }
        }
        public string FileName
        {
            get { return m_sFileName; }
        }

        public int FirstPage
        {
            get { return m_iFirstPage; }
        }

        public FlagsValuesEnum Flags
        {
            get { return m_eFlags; }
        }

        public FontPoliciesEnum FontPolicy
        {
            get { return m_eFontPolicy; }
        }

        /// <summary>
        /// Returns the same field that the script property gradientDPI reads and writes.
        /// </summary>
        public int GrandientDPI
        {
            get { return m_iGradientDPI; }
        }

        public InteractionLevelEnum Interactive
        {
            get { return m_eInteractive; }
        }

        public int LastPage
        {
            get { return m_iLastPage; }
        }

        public bool NUpAutoRotate
        {
            get { return m_bNUpAutoRotate; }
        }

        public int NUpNumPagesH
        {
            get { return m_iNUpNumPagesH; }
        }

        public int NUpNumPagesV
        {
            get { return m_iNUpNumPagesV; }
        }

        public bool NUpPageBorder
        {
            get { return m_bNUpPageBorder; }
        }

        public NUpPageOrdersEnum NUpPageOrder
        {
            get { return m_eNUpPageOrder; }
        }

        public HandlingEnum PageHandling
        {
            get { return m_ePageHandling; }
        }

        public SubsetsEnum PageSubset
        {
            get { return m_ePageSubset; }
        }

        public bool PrintAsImage
        {
            get { return m_bPrintAsImage; }
        }

        public PrintContentsEnum PrintContent
        {
            get { return m_ePrintContent; }
        }

        public string PrinterName
        {
            get { return m_sPrinterName; }
        }

        public int PsLevel
        {
            get { return m_iPsLevel; }
        }

        public RasterFlagValuesEnum RasterFlags
        {
            get { return m_eRasterFlags; }
        }

        public bool ReversePages
        {
            get { return m_bReversePages; }
        }

        /// <summary>
        /// Returns m_bTileLabel, the field behind the script property tileLabel.
        /// </summary>
        public bool TitleLabel
        {
            get { return m_bTileLabel; }
        }

        public TileMarksEnum TileMark
        {
            get { return m_eTileMark; }
        }

        public int TileOverlap
        {
            get { return m_iTileOverlap; }            
        }

        public float TileScale
        {
            get { return m_fTileScale; }
        }

        public int TransparencyLevel
        {
            get { return m_iTransparencyLevel; }
        }

        public UsagesEnum UsePrinterCRD
        {
            get { return m_eUsePrinterCRD; }
        }

        public UsagesEnum UseT1Conversion
        {
            get { return m_eUseT1Conversion; }
        }

        /// <summary>
        /// The class name handed to the base JSObject for this script object; the nested JSBooklet
        /// reports "booklet" instead.
        /// </summary>
        protected override string ClassName
        {
            get { return "PrintParams"; }
        }

        /// <summary>
        /// Registers the 33 script properties, each pairing a getter and a setter with the name
        /// scripts use, then calls BuildPropertiesFinalizer and always returns true. A new setting
        /// needs a field, a Get/Set pair and a BuildProperty line placed above the finalizer.
        /// </summary>
        protected override bool BuildProperties()
        {
            BuildProperty(GetBinaryOK, SetBinaryOK, "binaryOK", 1);
            BuildProperty(GetBitmapDPI, SetBitmapDPI, "bitmapDPI", 1);
            BuildProperty(GetBooklet, SetBooklet, "booklet", 1);
            BuildProperty(GetColorOverride, SetColorOverride, "colorOverride", 1);
            BuildProperty(GetColorProfile, SetColorProfile, "colorProfile", 1);
            BuildProperty(GetDownloadFarEastFonts, SetDownloadFarEastFonts, "downloadFarEastFonts", 1);
            BuildProperty(GetFileName, SetFileName, "fileName", 1);
            BuildProperty(GetFirstPage, SetFirstPage, "firstPage", 1);
            BuildProperty(GetFlags, SetFlags, "flags", 1);
            BuildProperty(GetFontPolicy, SetFontPolicy, "fontPolicy", 1);
            BuildProperty(GetGradientDPI, SetGradientDPI, "gradientDPI", 1);
            BuildProperty(GetInteractive, SetInteractive, "interactive", 1);
            BuildProperty(GetLastPage, SetLastPage, "lastPage", 1);
            BuildProperty(GetnUpAutoRotate, SetnUpAutoRotate, "nUpAutoRotate", 1);
            BuildProperty(GetnUpNumPagesH, SetnUpNumPagesH, "nUpNumPagesH", 1);
            BuildProperty(GetnUpNumPagesV, SetnUpNumPagesV, "nUpNumPagesV", 1);
            BuildProperty(GetnUpPageBorder, SetnUpPageBorder, "nUpPageBorder", 1);
            BuildProperty(GetnUpPageOrder, SetnUpPageOrder, "nUpPageOrder", 1);
            BuildProperty(GetPageHandling, SetPageHandling, "pageHandling", 1);
            BuildProperty(GetPageSubset, SetPageSubset, "pageSubset", 1);
            BuildProperty(GetPrintAsImage, SetPrintAsImage, "printAsImage", 1);
            BuildProperty(GetPrintContent, SetPrintContent, "printContent", 1);
            BuildProperty(GetPrinterName, SetPrinterName, "printerName", 1);
            BuildProperty(GetPsLevel, SetPsLevel, "psLevel", 1);
            BuildProperty(GetRasterFlags, SetRasterFlags, "rasterFlags", 1);
            BuildProperty(GetReversePages, SetReversePages, "reversePages", 1);
            BuildProperty(GetTileLabel, SetTileLabel, "tileLabel", 1);
            BuildProperty(GetTileMark, SetTileMark, "tileMark", 1);
            BuildProperty(GetTileOverlap, SetTileOverlap, "tileOverlap", 1);
            BuildProperty(GetTileScale, SetTileScale, "tileScale", 1);
            BuildProperty(GetTransparencyLevel, SetTransparencyLevel, "transparencyLevel", 1);
            BuildProperty(GetUsePrinterCRD, SetUsePrinterCRD, "usePrinterCRD", 1);
            BuildProperty(GetUseT1Conversion, SetUseT1Conversion, "useT1Conversion", 1);
            // Stays after the last BuildProperty call, so it runs once every property has been
            // registered.
            BuildPropertiesFinalizer();
            return true;
        }


        /// <summary>
        /// All callbacks share this shape: the context cx, the object, the property id and vp by
        /// reference. Getters write the field into vp, and setters read vp into the field. Every
        /// callback here except GetTileScale returns true whatever the conversion yields.
        /// </summary>
        private bool GetBinaryOK(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            JavaScriptEngine.SetBoolRVal(cx, m_bBinaryOK, ref vp);
            return true;
        }
        /// <summary>
        /// Boolean setters read vp straight through JSVAL_TO_BOOLEAN; no conversion call comes
        /// first, as it does in the string setters.
        /// </summary>
        private bool SetBinaryOK(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            m_bBinaryOK = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
            return true;
        }
        private bool GetBitmapDPI(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            JavaScriptEngine.SetIntRVal(cx, m_iBitmapDPI, ref vp);
            return true;
        }
        /// <summary>
        /// Int setters read vp with JSVAL_TO_INT directly. Only tileScale goes through
        /// JS_ValueToNumber, so only that setter accepts a general number.
        /// </summary>
        private bool SetBitmapDPI(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            m_iBitmapDPI = JavaScriptEngine.JSVAL_TO_INT(vp);
            return true;
        }
        /// <summary>
        /// Creates the booklet lazily. On the first read it builds a JSBooklet with default fields,
        /// asks it for a new script object and returns that object, or null if creation gave
        /// IntPtr.Zero. Later reads return m_oBooklet.Pointer, so repeated reads of booklet reach
        /// the same wrapper and script edits to binding or subsetTo land in its fields.
        /// </summary>
        private bool GetBooklet(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            if (m_oBooklet == null) // Create a new one if one is not already present
            {
                m_oBooklet = new JSBooklet();
                IntPtr book = m_oBooklet.JSNewObject(cx, IntPtr.Zero, IntPtr.Zero);

                // A zero pointer means no script object was made, so this read reports null to the
                // script.
                if (book == IntPtr.Zero)
                {
                    JavaScriptEngine.SetNullRVal(cx, ref vp);
                    return true;
                } 
                else
                {
                    JavaScriptEngine.SetObjectRVal(cx, book, ref vp);
                }

            }
            else
            {
                JavaScriptEngine.SetObjectRVal(cx, m_oBooklet.Pointer, ref vp);
            }
            return true;
        }
        /// <summary>
        /// Turns the assigned value into an object pointer. A zero pointer clears the field, so the
        /// next read builds a fresh default booklet. Any other object has its four properties
        /// copied into a new JSBooklet, and that wrapper does not keep the passed object. Later
        /// changes a script makes to the object it assigned are therefore not seen here, and
        /// reading booklet returns the new wrapper's object instead.
        /// </summary>
        private bool SetBooklet(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            IntPtr bookletPtr = JavaScriptEngine.JSVAL_TO_OBJECT(vp);
            if (bookletPtr == IntPtr.Zero)
            {
                m_oBooklet = null;
                return true;
            }
            m_oBooklet = new JSBooklet(cx, bookletPtr);
            return true;
        }
        /// <summary>
        /// Enum getters cast to int, so scripts see plain numbers that match the constants tables;
        /// with gray set, the getter returns 1.
        /// </summary>
        private bool GetColorOverride(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            JavaScriptEngine.SetIntRVal(cx, (int)m_eColorOverride, ref vp);
            return true;
        }
        /// <summary>
        /// The int from vp is cast to the enum with no range check, so whatever number is written
        /// is stored and later read back unchanged.
        /// </summary>
        private bool SetColorOverride(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            m_eColorOverride = (JSPrintParams.ColorOverridesEnum)JavaScriptEngine.JSVAL_TO_INT(vp);
            return true;
        }
        /// <summary>
        /// String getters hand the C# string to SetStringRVal as it is; the default profile text
        /// comes back until a script assigns another.
        /// </summary>
        private bool GetColorProfile(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            JavaScriptEngine.SetStringRVal(cx, m_sColorProfile, ref vp);
            return true;
        }
        /// <summary>
        /// JS_ValueToString first converts any script value to a script string, and
        /// JS_GetStringBytes then gives the C# string. Assigning the number 5 therefore stores "5".
        /// </summary>
        private bool SetColorProfile(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            IntPtr str = JavaScriptEngine.JS_ValueToString(cx, vp);
            m_sColorProfile = JavaScriptEngine.JS_GetStringBytes(cx, str);
            return true;
        }
        private bool GetDownloadFarEastFonts(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            JavaScriptEngine.SetBoolRVal(cx, m_bDownloadFarEastFonts, ref vp);
            return true;
        }
        private bool SetDownloadFarEastFonts(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            m_bDownloadFarEastFonts = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
            return true;
        }
        /// <summary>
        /// fileName starts as an empty string and is returned as that string until a script writes
        /// one.
        /// </summary>
        private bool GetFileName(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            JavaScriptEngine.SetStringRVal(cx, m_sFileName, ref vp);
            return true;
        }
        /// <summary>
        /// Converts the value the same way as SetColorProfile, so a non-string assignment is stored
        /// in its string form.
        /// </summary>
        private bool SetFileName(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            IntPtr str = JavaScriptEngine.JS_ValueToString(cx, vp);
            m_sFileName = JavaScriptEngine.JS_GetStringBytes(cx, str);
            return true;
        }
        private bool GetFirstPage(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            JavaScriptEngine.SetIntRVal(cx, m_iFirstPage, ref vp);
            return true;
        }
        /// <summary>
        /// Stores the index as given; it is not clamped to m_iLastPage or to the document's page
        /// count.
        /// </summary>
        private bool SetFirstPage(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            m_iFirstPage = JavaScriptEngine.JSVAL_TO_INT(vp);
            return true;
        }
        /// <summary>
        /// Returns the whole bit mask as one int; the default NONE gives 0.
        /// </summary>
        private bool GetFlags(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            JavaScriptEngine.SetIntRVal(cx, (int)m_eFlags, ref vp);
            return true;
        }
        /// <summary>
        /// The mask is replaced as a whole. Writing suppressBG (0x10) after emitHalftones (0x1)
        /// leaves 0x10, not 0x11, unless the script ORs the two first.
        /// </summary>
        private bool SetFlags(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            m_eFlags = (JSPrintParams.FlagsValuesEnum)JavaScriptEngine.JSVAL_TO_INT(vp);
            return true;
        }
        private bool GetFontPolicy(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            JavaScriptEngine.SetIntRVal(cx, (int)m_eFontPolicy, ref vp);
            return true;
        }
        private bool SetFontPolicy(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            m_eFontPolicy = (JSPrintParams.FontPoliciesEnum)JavaScriptEngine.JSVAL_TO_INT(vp);
            return true;
        }
        private bool GetGradientDPI(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            JavaScriptEngine.SetIntRVal(cx, m_iGradientDPI, ref vp);
            return true;
        }
        private bool SetGradientDPI(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            m_iGradientDPI = JavaScriptEngine.JSVAL_TO_INT(vp);
            return true;
        }
        private bool GetInteractive(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            JavaScriptEngine.SetIntRVal(cx, (int)m_eInteractive, ref vp);
            return true;
        }
        private bool SetInteractive(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            m_eInteractive = (JSPrintParams.InteractionLevelEnum)JavaScriptEngine.JSVAL_TO_INT(vp);
            return true;
        }
        /// <summary>
        /// Returns the page-count-based default from the constructor until a script writes
        /// lastPage.
        /// </summary>
        private bool GetLastPage(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            JavaScriptEngine.SetIntRVal(cx, m_iLastPage, ref vp);
            return true;
        }
        /// <summary>
        /// Accepts any int, including values past the last page or below firstPage.
        /// </summary>
        private bool SetLastPage(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            m_iLastPage = JavaScriptEngine.JSVAL_TO_INT(vp);
            return true;
        }
        private bool GetnUpAutoRotate(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            JavaScriptEngine.SetBoolRVal(cx, m_bNUpAutoRotate, ref vp);
            return true;
        }
        /// <summary>
        /// nUpAutoRotate starts false; like the other boolean setters, this one reads vp directly.
        /// </summary>
        private bool SetnUpAutoRotate(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            m_bNUpAutoRotate = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
            return true;
        }
        private bool GetnUpPageBorder(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            JavaScriptEngine.SetBoolRVal(cx, m_bNUpPageBorder, ref vp);
            return true;
        }
        private bool SetnUpPageBorder(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            m_bNUpPageBorder = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
            return true;
        }
        /// <summary>
        /// nUpNumPagesH and nUpNumPagesV are separate counts, each 2 by default, and neither
        /// depends on the other.
        /// </summary>
        private bool GetnUpNumPagesH(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            JavaScriptEngine.SetIntRVal(cx, m_iNUpNumPagesH, ref vp);
            return true;
        }
        private bool SetnUpNumPagesH(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            m_iNUpNumPagesH = JavaScriptEngine.JSVAL_TO_INT(vp);
            return true;
        }
        private bool GetnUpNumPagesV(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            JavaScriptEngine.SetIntRVal(cx, m_iNUpNumPagesV, ref vp);
            return true;
        }
        private bool SetnUpNumPagesV(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            m_iNUpNumPagesV = JavaScriptEngine.JSVAL_TO_INT(vp);
            return true;
        }
        private bool GetnUpPageOrder(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            JavaScriptEngine.SetIntRVal(cx, (int)m_eNUpPageOrder, ref vp);
            return true;
        }
        /// <summary>
        /// Cast without a range check; a script can assign constants.nUpPageOrders.Vertical, which
        /// stores 3.
        /// </summary>
        private bool SetnUpPageOrder(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            m_eNUpPageOrder = (NUpPageOrdersEnum)JavaScriptEngine.JSVAL_TO_INT(vp);
            return true;
        }
        private bool GetPageHandling(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            JavaScriptEngine.SetIntRVal(cx, (int)m_ePageHandling, ref vp);
            return true;
        }
        /// <summary>
        /// Stores the handling code, e.g. constants.handling.booklet gives 7. The booklet property
        /// keeps its own settings whatever handling is chosen.
        /// </summary>
        private bool SetPageHandling(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            m_ePageHandling = (HandlingEnum)JavaScriptEngine.JSVAL_TO_INT(vp);
            return true;
        }
        /// <summary>
        /// The negative subset values round-trip through int unchanged: writing -5 stores even, and
        /// reading returns -5.
        /// </summary>
        private bool GetPageSubset(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            JavaScriptEngine.SetIntRVal(cx, (int)m_ePageSubset, ref vp);
            return true;
        }
        private bool SetPageSubset(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            m_ePageSubset = (SubsetsEnum)JavaScriptEngine.JSVAL_TO_INT(vp);
            return true;
        }
        private bool GetPrintAsImage(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            JavaScriptEngine.SetBoolRVal(cx, m_bPrintAsImage, ref vp);
            return true;
        }
        private bool SetPrintAsImage(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            m_bPrintAsImage = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
            return true;
        }
        private bool GetPrintContent(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            JavaScriptEngine.SetIntRVal(cx, (int)m_ePrintContent, ref vp);
            return true;
        }
        private bool SetPrintContent(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            m_ePrintContent = (PrintContentsEnum)JavaScriptEngine.JSVAL_TO_INT(vp);
            return true;
        }
        private bool GetPrinterName(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            JavaScriptEngine.SetStringRVal(cx, m_sPrinterName, ref vp);
            return true;
        }
        /// <summary>
        /// printerName starts empty, and any assigned value is stored in its string form through
        /// the same conversion used for fileName.
        /// </summary>
        private bool SetPrinterName(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            IntPtr str = JavaScriptEngine.JS_ValueToString(cx, vp);
            m_sPrinterName = JavaScriptEngine.JS_GetStringBytes(cx, str);
            return true;
        }
        /// <summary>
        /// psLevel starts at 3 and is returned as a plain int.
        /// </summary>
        private bool GetPsLevel(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            JavaScriptEngine.SetIntRVal(cx, m_iPsLevel, ref vp);
            return true;
        }
        private bool SetPsLevel(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            m_iPsLevel = JavaScriptEngine.JSVAL_TO_INT(vp);
            return true;
        }
        private bool GetRasterFlags(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            JavaScriptEngine.SetIntRVal(cx, (int)m_eRasterFlags, ref vp);
            return true;
        }
        /// <summary>
        /// Stores the raster mask whole, so assigning only textToOutline (0x1) drops the default
        /// preserveOverprint bit (0x8).
        /// </summary>
        private bool SetRasterFlags(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            m_eRasterFlags = (JSPrintParams.RasterFlagValuesEnum)JavaScriptEngine.JSVAL_TO_INT(vp);
            return true;
        }
        private bool GetReversePages(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            JavaScriptEngine.SetBoolRVal(cx, m_bReversePages, ref vp);
            return true;
        }
        /// <summary>
        /// reversePages starts false and is set straight from vp.
        /// </summary>
        private bool SetReversePages(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            m_bReversePages = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
            return true;
        }
        private bool GetTileLabel(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            JavaScriptEngine.SetBoolRVal(cx, m_bTileLabel, ref vp);
            return true;
        }
        private bool SetTileLabel(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            m_bTileLabel = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
            return true;
        }
        /// <summary>
        /// Returns the tile mark code, e.g. 2 for east.
        /// </summary>
        private bool GetTileMark(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            JavaScriptEngine.SetIntRVal(cx, (int)m_eTileMark, ref vp);
            return true;
        }
        private bool SetTileMark(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            m_eTileMark = (TileMarksEnum)JavaScriptEngine.JSVAL_TO_INT(vp);
            return true;
        }
        private bool GetTileOverlap(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            JavaScriptEngine.SetIntRVal(cx, m_iTileOverlap, ref vp);
            return true;
        }
        /// <summary>
        /// tileOverlap starts at 0 and is stored as any int the script writes.
        /// </summary>
        private bool SetTileOverlap(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            m_iTileOverlap = JavaScriptEngine.JSVAL_TO_INT(vp);
            return true;
        }
        /// <summary>
        /// The only getter that returns the engine call's own result, so a failure from
        /// JS_NewNumberValue reaches the engine. The float widens to double, so 1.0F reads as 1,
        /// while 0.1F reads as about 0.100000001.
        /// </summary>
        private bool GetTileScale(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            return JavaScriptEngine.JS_NewNumberValue(cx, m_fTileScale, ref vp);
        }
        /// <summary>
        /// JS_ValueToNumber converts the script value to a double, which is then narrowed to float.
        /// For example, 0.5 stays exact, while 1.23456789 becomes about 1.2345679.
        /// </summary>
        private bool SetTileScale(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            double d = 0;
            JavaScriptEngine.JS_ValueToNumber(cx, vp, ref d);
            m_fTileScale = (float)d;
            return true;
        }
        private bool GetTransparencyLevel(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            JavaScriptEngine.SetIntRVal(cx, m_iTransparencyLevel, ref vp);
            return true;
        }
        /// <summary>
        /// transparencyLevel starts at 75 and accepts any int the script writes.
        /// </summary>
        private bool SetTransparencyLevel(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            m_iTransparencyLevel = JavaScriptEngine.JSVAL_TO_INT(vp);
            return true;
        }
        private bool GetUsePrinterCRD(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            JavaScriptEngine.SetIntRVal(cx, (int)m_eUsePrinterCRD, ref vp);
            return true;
        }
        /// <summary>
        /// usePrinterCRD and useT1Conversion take the same codes, from constants.usages.
        /// </summary>
        private bool SetUsePrinterCRD(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            m_eUsePrinterCRD = (UsagesEnum)JavaScriptEngine.JSVAL_TO_INT(vp);
            return true;
        }
        private bool GetUseT1Conversion(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            JavaScriptEngine.SetIntRVal(cx, (int)m_eUseT1Conversion, ref vp);
            return true;
        }
        private bool SetUseT1Conversion(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            m_eUseT1Conversion = (UsagesEnum)JavaScriptEngine.JSVAL_TO_INT(vp);
            return true;
        }

        /// <summary>
        /// Builds the constants tree: one "constants" object on m_oPointer holding 13 tables, each
        /// a plain object with one integer property per enum member. Values come from casting the
        /// enums, so changing an enum number changes the script constant as well. A script can then
        /// write pageHandling = constants.handling.nUp, which stores 6. The tree goes onto whatever
        /// object m_oPointer holds when this runs.
        /// </summary>
        internal void Intitialize(IntPtr cx)
        {
            IntPtr p, td;

            // Create the constants object.
            IntPtr myNewTestDocObject = JavaScriptEngine.JS_NewObject(cx, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            // Wraps the new object as a value and stores it under "constants" on this wrapper's
            // script object; each table below is attached to it in turn.
            td = JavaScriptEngine.OBJECT_TO_JSVAL(myNewTestDocObject);
            JavaScriptEngine.JS_SetUCProperty(cx, m_oPointer, "constants", td);

            // Create the bookletBindings object.
            IntPtr bindingsObj = JavaScriptEngine.JS_NewObject(cx, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            td = JavaScriptEngine.OBJECT_TO_JSVAL(bindingsObj);
            JavaScriptEngine.JS_SetUCProperty(cx, myNewTestDocObject, "bookletBindings", td);
                
            // Add the bindings eg, left, right, etc
            p = JavaScriptEngine.INT_TO_JSVAL((int)BindingBookletBindingsEnum.Left);
            JavaScriptEngine.JS_SetUCProperty(cx, bindingsObj, "Left", p);

            p = JavaScriptEngine.INT_TO_JSVAL((int)BindingBookletBindingsEnum.Right);
            JavaScriptEngine.JS_SetUCProperty(cx, bindingsObj, "Right", p);

            p = JavaScriptEngine.INT_TO_JSVAL((int)BindingBookletBindingsEnum.LeftTall);
            JavaScriptEngine.JS_SetUCProperty(cx, bindingsObj, "LeftTall", p);

            p = JavaScriptEngine.INT_TO_JSVAL((int)BindingBookletBindingsEnum.RightTall);
            JavaScriptEngine.JS_SetUCProperty(cx, bindingsObj, "RightTall", p);

            // Create the bookletDuplexMode object.
            IntPtr bookletDuplexModesObj = JavaScriptEngine.JS_NewObject(cx, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            td = JavaScriptEngine.OBJECT_TO_JSVAL(bookletDuplexModesObj);
            JavaScriptEngine.JS_SetUCProperty(cx, myNewTestDocObject, "bookletDuplexMode", td);

            // Add the duplex modes eg, both sides, etc
            p = JavaScriptEngine.INT_TO_JSVAL((int)BindingBookletDuplexModeEnum.BothSides);
            JavaScriptEngine.JS_SetUCProperty(cx, bookletDuplexModesObj, "BothSides", p);

            p = JavaScriptEngine.INT_TO_JSVAL((int)BindingBookletDuplexModeEnum.FrontSideOnly);
            JavaScriptEngine.JS_SetUCProperty(cx, bookletDuplexModesObj, "FrontSideOnly", p);

            p = JavaScriptEngine.INT_TO_JSVAL((int)BindingBookletDuplexModeEnum.BackSideOnly);
            JavaScriptEngine.JS_SetUCProperty(cx, bookletDuplexModesObj, "BackSideOnly", p);

            // Create the colorOverrides object
            IntPtr colorOverridesObj = JavaScriptEngine.JS_NewObject(cx, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            td = JavaScriptEngine.OBJECT_TO_JSVAL(colorOverridesObj);
            JavaScriptEngine.JS_SetUCProperty(cx, myNewTestDocObject, "colorOverrides", td);

            // Add the color overrides eg, auto, gray, mono
            p = JavaScriptEngine.INT_TO_JSVAL((int)ColorOverridesEnum.auto);
            JavaScriptEngine.JS_SetUCProperty(cx, colorOverridesObj, "auto", p);

            p = JavaScriptEngine.INT_TO_JSVAL((int)ColorOverridesEnum.gray);
            JavaScriptEngine.JS_SetUCProperty(cx, colorOverridesObj, "gray", p);

            p = JavaScriptEngine.INT_TO_JSVAL((int)ColorOverridesEnum.mono);
            JavaScriptEngine.JS_SetUCProperty(cx, colorOverridesObj, "mono", p);

            // Create the fontPolicies object
            IntPtr fontPoliciesObj = JavaScriptEngine.JS_NewObject(cx, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            td = JavaScriptEngine.OBJECT_TO_JSVAL(fontPoliciesObj);
            JavaScriptEngine.JS_SetUCProperty(cx, myNewTestDocObject, "fontPolicies", td);

            p = JavaScriptEngine.INT_TO_JSVAL((int)FontPoliciesEnum.jobStart);
            JavaScriptEngine.JS_SetUCProperty(cx, fontPoliciesObj, "jobStart", p);

            p = JavaScriptEngine.INT_TO_JSVAL((int)FontPoliciesEnum.pageRange);
            JavaScriptEngine.JS_SetUCProperty(cx, fontPoliciesObj, "pageRange", p);

            p = JavaScriptEngine.INT_TO_JSVAL((int)FontPoliciesEnum.everyPage);
            JavaScriptEngine.JS_SetUCProperty(cx, fontPoliciesObj, "everyPage", p);

            // Create the handlingObj
            IntPtr handlingObj = JavaScriptEngine.JS_NewObject(cx, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            td = JavaScriptEngine.OBJECT_TO_JSVAL(handlingObj);
            JavaScriptEngine.JS_SetUCProperty(cx, myNewTestDocObject, "handling", td);

            p = JavaScriptEngine.INT_TO_JSVAL((int)HandlingEnum.none);
            JavaScriptEngine.JS_SetUCProperty(cx, handlingObj, "none", p);

            p = JavaScriptEngine.INT_TO_JSVAL((int)HandlingEnum.fit);
            JavaScriptEngine.JS_SetUCProperty(cx, handlingObj, "fit", p);

            p = JavaScriptEngine.INT_TO_JSVAL((int)HandlingEnum.shrink);
            JavaScriptEngine.JS_SetUCProperty(cx, handlingObj, "shrink", p);

            p = JavaScriptEngine.INT_TO_JSVAL((int)HandlingEnum.tileLarge);
            JavaScriptEngine.JS_SetUCProperty(cx, handlingObj, "tileLarge", p);

            p = JavaScriptEngine.INT_TO_JSVAL((int)HandlingEnum.tileAll);
            JavaScriptEngine.JS_SetUCProperty(cx, handlingObj, "tileAll", p);

            p = JavaScriptEngine.INT_TO_JSVAL((int)HandlingEnum.nUp);
            JavaScriptEngine.JS_SetUCProperty(cx, handlingObj, "nUp", p);

            p = JavaScriptEngine.INT_TO_JSVAL((int)HandlingEnum.booklet);
            JavaScriptEngine.JS_SetUCProperty(cx, handlingObj, "booklet", p);

            // Create the interaction level object
            IntPtr interactionLevelObj = JavaScriptEngine.JS_NewObject(cx, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            td = JavaScriptEngine.OBJECT_TO_JSVAL(interactionLevelObj);
            JavaScriptEngine.JS_SetUCProperty(cx, myNewTestDocObject, "interactionLevel", td);

            p = JavaScriptEngine.INT_TO_JSVAL((int)InteractionLevelEnum.full);
            JavaScriptEngine.JS_SetUCProperty(cx, interactionLevelObj, "full", p);

            p = JavaScriptEngine.INT_TO_JSVAL((int)InteractionLevelEnum.automatic);
            JavaScriptEngine.JS_SetUCProperty(cx, interactionLevelObj, "automatic", p);

            p = JavaScriptEngine.INT_TO_JSVAL((int)InteractionLevelEnum.silent);
            JavaScriptEngine.JS_SetUCProperty(cx, interactionLevelObj, "silent", p);

            // Create the nUpPageOrders object
            IntPtr nUpPageOrdersObj = JavaScriptEngine.JS_NewObject(cx, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            td = JavaScriptEngine.OBJECT_TO_JSVAL(nUpPageOrdersObj);
            JavaScriptEngine.JS_SetUCProperty(cx, myNewTestDocObject, "nUpPageOrders", td);

            p = JavaScriptEngine.INT_TO_JSVAL((int)NUpPageOrdersEnum.Horizontal);
            JavaScriptEngine.JS_SetUCProperty(cx, nUpPageOrdersObj, "Horizontal", p);

            p = JavaScriptEngine.INT_TO_JSVAL((int)NUpPageOrdersEnum.HorizontalReversed);
            JavaScriptEngine.JS_SetUCProperty(cx, nUpPageOrdersObj, "HorizontalReversed", p);

            p = JavaScriptEngine.INT_TO_JSVAL((int)NUpPageOrdersEnum.Vertical);
            JavaScriptEngine.JS_SetUCProperty(cx, nUpPageOrdersObj, "Vertical", p);

            // Create the printContents object
            IntPtr printContentsObj = JavaScriptEngine.JS_NewObject(cx, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            td = JavaScriptEngine.OBJECT_TO_JSVAL(printContentsObj);
            JavaScriptEngine.JS_SetUCProperty(cx, myNewTestDocObject, "printContents", td);

            p = JavaScriptEngine.INT_TO_JSVAL((int)PrintContentsEnum.doc);
            JavaScriptEngine.JS_SetUCProperty(cx, printContentsObj, "doc", p);

            p = JavaScriptEngine.INT_TO_JSVAL((int)PrintContentsEnum.docAndComments);
            JavaScriptEngine.JS_SetUCProperty(cx, printContentsObj, "docAndComments", p);

            p = JavaScriptEngine.INT_TO_JSVAL((int)PrintContentsEnum.formFieldsOnly);
            JavaScriptEngine.JS_SetUCProperty(cx, printContentsObj, "formFieldsOnly", p);

            // Create the flagValues object
            IntPtr flagValuesObj = JavaScriptEngine.JS_NewObject(cx, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            td = JavaScriptEngine.OBJECT_TO_JSVAL(flagValuesObj);
            JavaScriptEngine.JS_SetUCProperty(cx, myNewTestDocObject, "flagValues", td);

            p = JavaScriptEngine.INT_TO_JSVAL((int)FlagsValuesEnum.applyOverPrint);
            JavaScriptEngine.JS_SetUCProperty(cx, flagValuesObj, "applyOverPrint", p);

            p = JavaScriptEngine.INT_TO_JSVAL((int)FlagsValuesEnum.applySoftProofSettings);
            JavaScriptEngine.JS_SetUCProperty(cx, flagValuesObj, "applySoftProofSettings", p);

            p = JavaScriptEngine.INT_TO_JSVAL((int)FlagsValuesEnum.applyWorkingColorSpaces);
            JavaScriptEngine.JS_SetUCProperty(cx, flagValuesObj, "applyWorkingColorSpaces", p);

            p = JavaScriptEngine.INT_TO_JSVAL((int)FlagsValuesEnum.emitHalftones);
            JavaScriptEngine.JS_SetUCProperty(cx, flagValuesObj, "emitHalftones", p);

            p = JavaScriptEngine.INT_TO_JSVAL((int)FlagsValuesEnum.emitPostScriptXObjects);
            JavaScriptEngine.JS_SetUCProperty(cx, flagValuesObj, "emitPostScriptXObjects", p);

            p = JavaScriptEngine.INT_TO_JSVAL((int)FlagsValuesEnum.emitFormsAsPSForms);
            JavaScriptEngine.JS_SetUCProperty(cx, flagValuesObj, "emitFormsAsPSForms", p);

            p = JavaScriptEngine.INT_TO_JSVAL((int)FlagsValuesEnum.maxJP2KRes);
            JavaScriptEngine.JS_SetUCProperty(cx, flagValuesObj, "maxJP2KRes", p);

            p = JavaScriptEngine.INT_TO_JSVAL((int)FlagsValuesEnum.setPageSize);
            JavaScriptEngine.JS_SetUCProperty(cx, flagValuesObj, "setPageSize", p);

            p = JavaScriptEngine.INT_TO_JSVAL((int)FlagsValuesEnum.suppressBG);
            JavaScriptEngine.JS_SetUCProperty(cx, flagValuesObj, "suppressBG", p);

            p = JavaScriptEngine.INT_TO_JSVAL((int)FlagsValuesEnum.suppressCenter);
            JavaScriptEngine.JS_SetUCProperty(cx, flagValuesObj, "suppressCenter", p);

            p = JavaScriptEngine.INT_TO_JSVAL((int)FlagsValuesEnum.suppressCJKFontSubst);
            JavaScriptEngine.JS_SetUCProperty(cx, flagValuesObj, "suppressCJKFontSubst", p);

            p = JavaScriptEngine.INT_TO_JSVAL((int)FlagsValuesEnum.suppressCropClip);
            JavaScriptEngine.JS_SetUCProperty(cx, flagValuesObj, "suppressCropClip", p);

            p = JavaScriptEngine.INT_TO_JSVAL((int)FlagsValuesEnum.suppressRotate);
            JavaScriptEngine.JS_SetUCProperty(cx, flagValuesObj, "suppressRotate", p);

            p = JavaScriptEngine.INT_TO_JSVAL((int)FlagsValuesEnum.suppressTransfer);
            JavaScriptEngine.JS_SetUCProperty(cx, flagValuesObj, "suppressTransfer", p);

            p = JavaScriptEngine.INT_TO_JSVAL((int)FlagsValuesEnum.suppressUCR);
            JavaScriptEngine.JS_SetUCProperty(cx, flagValuesObj, "suppressUCR", p);

            p = JavaScriptEngine.INT_TO_JSVAL((int)FlagsValuesEnum.useTrapAnnots);
            JavaScriptEngine.JS_SetUCProperty(cx, flagValuesObj, "useTrapAnnots", p);

            p = JavaScriptEngine.INT_TO_JSVAL((int)FlagsValuesEnum.usePrintersMarks);
            JavaScriptEngine.JS_SetUCProperty(cx, flagValuesObj, "usePrintersMarks", p);

            // Create the rasterFlagValues object
            IntPtr rasterFlagValuesObj = JavaScriptEngine.JS_NewObject(cx, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            td = JavaScriptEngine.OBJECT_TO_JSVAL(rasterFlagValuesObj);
            JavaScriptEngine.JS_SetUCProperty(cx, myNewTestDocObject, "rasterFlagValues", td);

            p = JavaScriptEngine.INT_TO_JSVAL((int)RasterFlagValuesEnum.textToOutline);
            JavaScriptEngine.JS_SetUCProperty(cx, rasterFlagValuesObj, "textToOutline", p);

            p = JavaScriptEngine.INT_TO_JSVAL((int)RasterFlagValuesEnum.strokesToOutline);
            JavaScriptEngine.JS_SetUCProperty(cx, rasterFlagValuesObj, "strokesToOutline", p);

            p = JavaScriptEngine.INT_TO_JSVAL((int)RasterFlagValuesEnum.allowComplexClip);
            JavaScriptEngine.JS_SetUCProperty(cx, rasterFlagValuesObj, "allowComplexClip", p);

            p = JavaScriptEngine.INT_TO_JSVAL((int)RasterFlagValuesEnum.preserveOverprint);
            JavaScriptEngine.JS_SetUCProperty(cx, rasterFlagValuesObj, "preserveOverprint", p);



            // Create the subsets object
            IntPtr subsetsObj = JavaScriptEngine.JS_NewObject(cx, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            td = JavaScriptEngine.OBJECT_TO_JSVAL(subsetsObj);
            JavaScriptEngine.JS_SetUCProperty(cx, myNewTestDocObject, "subsets", td);

            p = JavaScriptEngine.INT_TO_JSVAL((int)SubsetsEnum.all);
            JavaScriptEngine.JS_SetUCProperty(cx, subsetsObj, "all", p);

            p = JavaScriptEngine.INT_TO_JSVAL((int)SubsetsEnum.even);
            JavaScriptEngine.JS_SetUCProperty(cx, subsetsObj, "even", p);

            p = JavaScriptEngine.INT_TO_JSVAL((int)SubsetsEnum.odd);
            JavaScriptEngine.JS_SetUCProperty(cx, subsetsObj, "odd", p);

            // Create the tileMarks object
            IntPtr tileMarksObj = JavaScriptEngine.JS_NewObject(cx, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            td = JavaScriptEngine.OBJECT_TO_JSVAL(tileMarksObj);
            JavaScriptEngine.JS_SetUCProperty(cx, myNewTestDocObject, "tileMarks", td);

            p = JavaScriptEngine.INT_TO_JSVAL((int)TileMarksEnum.none);
            JavaScriptEngine.JS_SetUCProperty(cx, tileMarksObj, "none", p);

            p = JavaScriptEngine.INT_TO_JSVAL((int)TileMarksEnum.west);
            JavaScriptEngine.JS_SetUCProperty(cx, tileMarksObj, "west", p);

            p = JavaScriptEngine.INT_TO_JSVAL((int)TileMarksEnum.east);
            JavaScriptEngine.JS_SetUCProperty(cx, tileMarksObj, "east", p);

            //Create the usages object
            IntPtr usagesObj = JavaScriptEngine.JS_NewObject(cx, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            td = JavaScriptEngine.OBJECT_TO_JSVAL(usagesObj);
            JavaScriptEngine.JS_SetUCProperty(cx, myNewTestDocObject, "usages", td);

            p = JavaScriptEngine.INT_TO_JSVAL((int)UsagesEnum.auto);
            JavaScriptEngine.JS_SetUCProperty(cx, usagesObj, "auto", p);

            p = JavaScriptEngine.INT_TO_JSVAL((int)UsagesEnum.use);
            JavaScriptEngine.JS_SetUCProperty(cx, usagesObj, "use", p);

            p = JavaScriptEngine.INT_TO_JSVAL((int)UsagesEnum.noUse);
            JavaScriptEngine.JS_SetUCProperty(cx, usagesObj, "noUse", p);

        }

        /// <summary>
        /// Wrapper for the booklet script object, with four fields. Each has a read/write C#
        /// property and a script property backed by that same field, so changes from either side
        /// show up on the other.
        /// </summary>
        public class JSBooklet : JSObject
        {

            private BindingBookletBindingsEnum m_eBinding;
            private BindingBookletDuplexModeEnum m_eDuplexMode;
            private int m_iSubsetFrom;
            private int m_iSubsetTo;

            /// <summary>
            /// Defaults: binding Left, duplexMode BothSides, subsetFrom 0 and subsetTo -1.
            /// GetBooklet relies on this constructor when it builds a booklet on first read.
            /// </summary>
            public JSBooklet() : base()
            {
                m_eBinding = BindingBookletBindingsEnum.Left;
                m_eDuplexMode = BindingBookletDuplexModeEnum.BothSides;
                m_iSubsetFrom = 0;
                m_iSubsetTo = -1;
            }

            /// <summary>
            /// Copies binding, duplexMode, subsetFrom and subsetTo from an existing script object
            /// into a new wrapper with its own script object. Each lookup that finds a value
            /// overwrites its default above.
            /// </summary>
            public JSBooklet(IntPtr pCX, IntPtr pClassPtr) : base()
            {
                m_eBinding = BindingBookletBindingsEnum.Left;
                m_eDuplexMode = BindingBookletDuplexModeEnum.BothSides;
                m_iSubsetFrom = 0;
                m_iSubsetTo = -1;

                // Makes this wrapper's own script object; pClassPtr is only read by the lookups
                // below and is never stored.
                JSNewObject(pCX, IntPtr.Zero, IntPtr.Zero);
                // A property the object lacks, or a lookup that fails, keeps the default above.
                IntPtr iOutValue = IntPtr.Zero;
                // iOutValue is reused by all four lookups. A found, non-void value goes through
                // JSVAL_TO_INT and a cast, so binding = 3 gives RightTall.
                if (JavaScriptEngine.JS_LookupUCProperty(pCX, pClassPtr, "binding", ref iOutValue) && !JavaScriptEngine.JSVAL_IS_VOID(iOutValue))
                    m_eBinding = (BindingBookletBindingsEnum)JavaScriptEngine.JSVAL_TO_INT(iOutValue);
                if (JavaScriptEngine.JS_LookupUCProperty(pCX, pClassPtr, "duplexMode", ref iOutValue) && !JavaScriptEngine.JSVAL_IS_VOID(iOutValue))
                    m_eDuplexMode = (BindingBookletDuplexModeEnum)JavaScriptEngine.JSVAL_TO_INT(iOutValue);
                // subsetFrom and subsetTo are copied as plain ints, with no check that one lies
                // below the other.
                if (JavaScriptEngine.JS_LookupUCProperty(pCX, pClassPtr, "subsetFrom", ref iOutValue) && !JavaScriptEngine.JSVAL_IS_VOID(iOutValue))
                    m_iSubsetFrom = JavaScriptEngine.JSVAL_TO_INT(iOutValue);
                if (JavaScriptEngine.JS_LookupUCProperty(pCX, pClassPtr, "subsetTo", ref iOutValue) && !JavaScriptEngine.JSVAL_IS_VOID(iOutValue))
                    m_iSubsetTo = JavaScriptEngine.JSVAL_TO_INT(iOutValue);
            }

            /// <summary>
            /// The class name handed to the base JSObject for the booklet script object.
            /// </summary>
            protected override string ClassName
            {
                get { return "booklet"; }
            }

            /// <summary>
            /// Registers the four booklet properties and then finalizes, in the same order as the
            /// outer class; it always returns true.
            /// </summary>
            protected override bool BuildProperties()
            {
                BuildProperty(GetBinding, SetBinding, "binding", 1);
                BuildProperty(GetDuplexMode, SetDuplexMode, "duplexMode", 1);
                BuildProperty(GetSubsetFrom, SetSubsetFrom, "subsetFrom", 1);
                BuildProperty(GetSubsetTo, SetSubsetTo, "subsetTo", 1);
                BuildPropertiesFinalizer();
                return true;
            }

            /// <summary>
            /// Unlike the outer class, these C# properties have setters, so host code can change
            /// booklet fields, and later script reads see the change because the getters read the
            /// same fields.
            /// </summary>
            public BindingBookletBindingsEnum Binding
            {
                get { return m_eBinding; }
                set { m_eBinding = value; }
            }

            public BindingBookletDuplexModeEnum DuplexMode
            {
                get { return m_eDuplexMode; }
                set { m_eDuplexMode = value; }
            }

            public int SubsetFrom
            {
                get { return m_iSubsetFrom; }
                set { m_iSubsetFrom = value; }
            }

            public int SubsetTo
            {
                get { return m_iSubsetTo; }
                set { m_iSubsetTo = value; }
            }

            /// <summary>
            /// Returns the binding code as an int, e.g. LeftTall gives 2.
            /// </summary>
            private bool GetBinding(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
            {
                JavaScriptEngine.SetIntRVal(cx, (int)m_eBinding, ref vp);
                return true;
            }
            /// <summary>
            /// Cast without a range check, so any int written is stored and read back unchanged.
            /// </summary>
            private bool SetBinding(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
            {
                m_eBinding = (BindingBookletBindingsEnum)JavaScriptEngine.JSVAL_TO_INT(vp);
                return true;
            }
            private bool GetDuplexMode(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
            {
                JavaScriptEngine.SetIntRVal(cx, (int)m_eDuplexMode, ref vp);
                return true;
            }
            /// <summary>
            /// Stores the duplex code from vp; constants.bookletDuplexMode.BackSideOnly gives 2.
            /// </summary>
            private bool SetDuplexMode(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
            {
                m_eDuplexMode = (BindingBookletDuplexModeEnum)JavaScriptEngine.JSVAL_TO_INT(vp);
                return true;
            }
            private bool GetSubsetFrom(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
            {
                JavaScriptEngine.SetIntRVal(cx, m_iSubsetFrom, ref vp);
                return true;
            }
            /// <summary>
            /// Stores the start value as given, whatever subsetTo currently holds.
            /// </summary>
            private bool SetSubsetFrom(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
            {
                m_iSubsetFrom = JavaScriptEngine.JSVAL_TO_INT(vp);
                return true;
            }
            private bool GetSubsetTo(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
            {
                JavaScriptEngine.SetIntRVal(cx, m_iSubsetTo, ref vp);
                return true;
            }
            /// <summary>
            /// Stores the end value as given; the default of -1 stays until a script or host code
            /// writes another.
            /// </summary>
            private bool SetSubsetTo(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
            {
                m_iSubsetTo = JavaScriptEngine.JSVAL_TO_INT(vp);
                return true;
            }
        }
    }
}
