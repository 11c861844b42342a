using System;

namespace DradeZa.JavaScript
{
	/// <summary>
	///		Represents information about how a document is to be printed.
	///		For more details, see the Adobe JavaScript Reference — http://partners.adobe.com/public/developer/main.html?content=jsapi
	/// </summary>
	public class JSPrintParams : JSObject
	{
		#region Enumerations

		/// <summary>
		/// Binding styles for booklet printing. The numbers must match the bookletBindings
		/// constants published in SetupContants, because scripts pass those numbers straight into
		/// the booklet's binding property.
		/// </summary>
		public enum BindingBookletBindingsEnum
		{
			Left,
			Right,
			LeftTall,
			RightTall
		}

		/// <summary>
		/// Duplex modes for booklet printing. These are 0 to 2 and must match the bookletDuplexMode
		/// constants that SetupContants publishes.
		/// </summary>
		public enum BindingBookletDuplexModeEnum
		{
			BothSides,
			FrontSideOnly,
			BackSideOnly
		}

		/// <summary>
		/// Colour override modes. These are 0 to 2 and must match the colorOverrides constants,
		/// because ColorOverride_Get and ColorOverride_Set exchange the raw integer with scripts.
		/// </summary>
		public enum ColorOverridesEnum
		{
			auto,
			gray,
			mono
		}

		/// <summary>
		/// Bit flags that scripts combine with bitwise OR. Each value must equal the matching entry
		/// in the flagValues constants. For example, applyOverPrint is 131072, which is 0x00020000.
		/// </summary>
		[Flags]
		public enum FlagsValuesEnum
		{
			/// <summary>
			/// NONE is 0, so no bit is set. It is the constructor default, which means a script
			/// reads flags as 0 until it assigns a value.
			/// </summary>
			NONE = 0,
			emitHalftones = 1,
			suppressCropClip = 4,
			suppressTransfer = 8,
			suppressBG = 16,
			suppressUCR = 32,
			suppressCJKFontSubst = 64,
			suppressRotate = 128,
			suppressCenter = 256,
			setPageSize = 1024,
			applyOverPrint = 131072,
			applyWorkingColorSpaces = 262144,
			emitPostScriptXObjects = 524288,
			applySoftProofSettings = 2097152,
			emitFormsAsPSForms = 4194304,
			maxJP2KRes = 8388608,
			useTrapAnnots = 16777216,
			usePrintersMarks = 33554432
		}

		/// <summary>
		/// Font download policies. These are 0 to 2 and must match the fontPolicies constants.
		/// </summary>
		public enum FontPoliciesEnum
		{
			jobStart,
			pageRange,
			everyPage
		}

		/// <summary>
		/// Page handling modes. They start at 1, not 0, to match the handling constants, so adding
		/// or reordering a member shifts every following value.
		/// </summary>
		public enum HandlingEnum
		{
			none = 1,
			fit,
			shrink,
			tileLarge,
			tileAll,
			nUp,
			booklet
		}

		/// <summary>
		/// Interaction levels, starting at 1 to match the interactionLevel constants.
		/// </summary>
		public enum InteractionLevelEnum
		{
			full = 1,
			automatic,
			silent
		}

		/// <summary>
		/// N-up page orders, starting at 1 to match the nUpPageOrders constants.
		/// </summary>
		public enum NUpPageOrdersEnum
		{
			Horizontal = 1,
			HorizontalReversed,
			Vertical
		}

		/// <summary>
		/// Print content choices, starting at 1 to match the printContents constants.
		/// </summary>
		public enum PrintContentsEnum
		{
			doc = 1,
			docAndComments,
			formFieldsOnly
		}

		/// <summary>
		/// Raster bit flags that scripts can combine. For example, textToOutline plus
		/// allowComplexClip gives 1 | 4 = 5.
		/// </summary>
		[Flags]
		public enum RasterFlagValuesEnum
		{
			textToOutline = 1,
			strokesToOutline = 2,
			allowComplexClip = 4,
			preserveOverprint = 8
		}

		/// <summary>
		/// Page subset codes are negative so they cannot be mistaken for page indexes. The numbers
		/// must stay equal to the subsets constants: all is -3, odd is -4 and even is -5.
		/// </summary>
		public enum SubsetsEnum
		{
			all = -3,
			even = -5,
			odd = -4
		}
		
		/// <summary>
		/// Tile mark positions, 0 to 2, matching the tileMarks constants.
		/// </summary>
		public enum TileMarksEnum
		{
			none = 0,
			west,
			east
		}

		/// <summary>
		/// Usage choices, 0 to 2, shared by UsePrinterCRD and UseT1Conversion and matching the
		/// usages constants.
		/// </summary>
		public enum UsagesEnum
		{
			auto,
			use,
			noUse
		}

		#endregion Enumerations

		#region Fields (41)

		/// <summary>
		/// The class name this object reports to the script engine through ClassName.
		/// </summary>
		private const string kClassName = "PrintParams";

		/// <summary>
		///		Whether to send print data to the printer in binary format or as ASCII. 
		///		True indicates binary, false indicates ASCII. For most printers, binary is preferred.
		/// </summary>
		private bool m_bBinaryOK;
		/// <summary>
		///		The resolution to use when a page must be converted to a bitmap.
		///		If specified, must be greater than or equal to 72. Defaults to 300.
		/// </summary>
		private int m_iBitmapDPI;
		/// <summary>
		///		Read/write. From ExSched 7.0:
		///			Controls the printing of booklets.
		/// </summary>
		private JSBooklet m_oBooklet;
		/// <summary>
		///		Read/write. From ExSched 7.0:
		///			Force the output to be colored, grayscale, or monochrome.
		/// </summary>
		private ColorOverridesEnum m_ColorOverrides;
		/// <summary>
		///		Read/write. From ExSched 7.0:
		///			Specifies a color profile to be used when downloading CRDs to PostScript printers.
		/// </summary>
		private string m_sColorProfile;
		/// <summary>
		///		Indicates whether Far East fonts should be downloaded. Defaults to true.
		/// </summary>
		private bool m_bDownloadFarEastFonts;
		/// <summary>
		///		Used to specify fileName when saving to file instead of printing.
		/// </summary>
		private string m_sFileName;
		/// <summary>
		///		The index of the first page, starting from 0.
		/// </summary>
		private int m_iFirstPage;
		/// <summary>
		///		Read/Write: From ExSched 7.0:
		///			Specifies print flag values.
		/// </summary>
		private FlagsValuesEnum m_Flags;
		/// <summary>
		///		Read/Write: From ExSched 7.0:
		///			How to apply initial values to Acrobat’s Font Properties dialog.
		/// </summary>
		private FontPoliciesEnum m_FontPolicy;
		/// <summary>
		///		Read/Write: From ExSched 7.0:
		///			Specifies the gradient resolution, in dpi, to be used for PostScript printing.
		/// </summary>
		private int m_iGrandientDPI;
		/// <summary>
		///		Readonly: From ExSched 7.0:
		///			Specifies the integer from the JSInt interactionLevels object.
		/// </summary>
		private InteractionLevelEnum m_InteractionLevel;
		/// <summary>
		///		See Also: firstPage parameter. Defaults to the final page of the document.
		/// </summary>
		private int m_iLastPage;
		/// <summary>
		///		Read/write: From ExSched 6.0:
		///			A flag for autorotating (true) pages.
		/// </summary>
		private bool m_bNUpAutoRotate;
		/// <summary>
		///		Read/write: From ExSched 6.0:
		///			The number of pages to place horizontally on a sheet when using N-up printing.
		///			Specify 0 to select the number of horizontal pages dynamically.
		/// </summary>
		private int m_iNUpNumPagesH;
		/// <summary>
		///		Read/write: From ExSched 6.0:
		///			The number of pages to place vertically on a sheet when using N-up printing. See nUpNumPagesH.
		/// </summary>
		private int m_iNUpNumPagesV;
		/// <summary>
		///		Read/write: From ExSched 6.0:
		///			A flag for printing a border around the individual pages.
		/// </summary>
		private bool m_bNUpPageBorder;
		/// <summary>
		///		Read/write: From ExSched 6.0:
		///			The page sequence to use when laying out pages on the sheet.
		/// </summary>
		private NUpPageOrdersEnum m_NUpPageOrder;
		/// <summary>
		///		Read/write: From ExSched 6.0:
		///			How to handle page size differences when printing.
		/// </summary>
		private HandlingEnum m_PageHandling;
		/// <summary>
		///		Read/write: From ExSched 6.0:
		///			Which pages to include in the printing.
		/// </summary>
		private SubsetsEnum m_PageSubset;
		/// <summary>
		///		Read/write: From ExSched 6.0:
		///			Enables/disables flag to print pages as images.
		/// </summary>
		private bool m_bPrintAsImage;
		/// <summary>
		///		Read/write: From ExSched 6.0:
		///			Specifies print contents.
		/// </summary>
		private PrintContentsEnum m_PrintContent;
		/// <summary>
		///		Specify the printer destination, in which case the dialog box is suppressed.
		/// </summary>
		private string m_sPrinterName;
		/// <summary>
		///		Specifies the PostScript language level to use. Defaults to 3.
		/// </summary>
		private int m_iPsLevel;
		/// <summary>
		///		Read/Write: From ExSched 7.0:
		///			Sample values for the JSInt rasterFlagValues object.
		/// </summary>
		private RasterFlagValuesEnum m_RasterFlags;
		/// <summary>
		///		Read/write: From ExSched 6.0:
		///			Pages should be printed in reverse order.
		/// </summary>
		private bool m_bReversePages;
		/// <summary>
		///		Read/write: From ExSched 6.0:
		///			Label a page with a page identifier.
		/// </summary>
		private bool m_bTitleLabel;
		/// <summary>
		///		Read/write: From ExSched 6.0:
		///			How page tiling marks should be applied.
		/// </summary>
		private TileMarksEnum m_TileMark;
		/// <summary>
		///		Read/write: From ExSched 6.0:
		///			Number of points to overlap tiled pages.
		/// </summary>
		private int m_iTileOverlap;
		/// <summary>
		///		Read/write: From ExSched 6.0:
		///			The percent scale factor, between 0.1 and 1.0, to apply to each tile.
		/// </summary>
		private float m_fTileScale;
		/// <summary>
		///		When printing doc contents, what transparency level to render when flattening the pdf.
		/// </summary>
		private int m_iTransparencyLevel;
		/// <summary>
		///		Read/write: From ExSched 7.0:
		///			Specifies when to use a printer’s CRDs.
		/// </summary>
		private UsagesEnum m_UsePrinterCRD;
		/// <summary>
		///		Read/write: From ExSched 7.0:
		///			Sets if downloaded Type 1 fonts should be converted to Type 3 fonts.
		/// </summary>
		private UsagesEnum m_UseT1Conversion;

		/// <summary>
		/// The document these settings belong to. It is set once in the constructor.
		/// </summary>
		private JSDoc m_oDoc;

		#endregion Fields

		#region Constructors (1) 

		/// <summary>
		///		Creates and initializes a new instance of this class.
		/// </summary>
		/// <param name="pJSDoc">The doc related to these settings.</param>
		public JSPrintParams(JSDoc pJSDoc)
			: base()
		{
			// pJSDoc must not be null, because its page collection is read further down to set the
			// last page.
			m_oDoc = pJSDoc;
			m_bBinaryOK = true;
			m_iBitmapDPI = 300;
			// The booklet starts as null. Booklet_Get creates it the first time a script reads it.
			m_oBooklet = null;
			m_ColorOverrides = ColorOverridesEnum.auto;

			m_sColorProfile = "Printer/PostScript Color Management";

			m_bDownloadFarEastFonts = true;
			m_sFileName = "";
			m_iFirstPage = 0;
			// Scripts see this default as the integer 0.
			m_Flags = FlagsValuesEnum.NONE;
			m_FontPolicy = FontPoliciesEnum.pageRange;
			m_iGrandientDPI = 150;
			m_InteractionLevel = InteractionLevelEnum.full;
			// The last page is a zero-based index. A 10-page document gives 9, and a document with
			// no pages gives -1, which is below the first page of 0.
			m_iLastPage = pJSDoc.Doc.DocCatalog.Pages.Count - 1;
			m_bNUpAutoRotate = false;
			m_iNUpNumPagesH = 2;
			m_iNUpNumPagesV = 2;
			m_bNUpPageBorder = false;
			m_NUpPageOrder = NUpPageOrdersEnum.Horizontal;
			m_PageHandling = HandlingEnum.fit;
			m_PageSubset = SubsetsEnum.all;
			m_bPrintAsImage = false;
			m_PrintContent = PrintContentsEnum.doc;
			m_sPrinterName = "";
			m_iPsLevel = 3;
			// Only preserveOverprint is set at first, so scripts read rasterFlags as 8.
			m_RasterFlags = RasterFlagValuesEnum.preserveOverprint;
			m_bReversePages = false;
			m_bTitleLabel = false;
			m_TileMark = TileMarksEnum.none;
			m_iTileOverlap = 0;
			m_fTileScale = 1.0f;
			m_iTransparencyLevel = 75;
			m_UsePrinterCRD = UsagesEnum.auto;
			m_UseT1Conversion = UsagesEnum.auto;
		}

		#endregion Constructors

		#region Properties (33)

		/// <summary>
		///		Whether to send print data to the printer in binary format or as ASCII. 
		///		True indicates binary, false indicates ASCII. For most printers, binary is preferred.
		/// </summary>
		public bool BinaryOK
		{
			get { return m_bBinaryOK; }
		}

		/// <summary>
		///		The resolution to use when a page must be converted to a bitmap.
		///		If specified, must be greater than or equal to 72. Defaults to 300.
		/// </summary>
		public int BitmapDPI
		{
			get { return m_iBitmapDPI; }
		}

		/// <summary>
		///		Read/write. From ExSched 7.0:
		///			Controls the printing of booklets.
		/// </summary>
		public JSBooklet Booklet
		{
			get { return m_oBooklet; }
		}

		/// <summary>
		///		Read/write. From ExSched 7.0:
		///			Force the output to be colored, grayscale, or monochrome.
		/// </summary>
		public ColorOverridesEnum ColorOverride
		{
			get { return m_ColorOverrides; }
		}

		/// <summary>
		///		Read/write. From ExSched 7.0:
		///			Specifies a color profile to be used when downloading CRDs to PostScript printers.
		/// </summary>
		public string ColorProfile
		{
			get { return m_sColorProfile; }
		}

		/// <summary>
		///		Indicates whether Far East fonts should be downloaded. Defaults to true.
		/// </summary>
		public bool DownloadFarEastFonts
		{
			get { return m_bDownloadFarEastFonts; }
		}

		/// <summary>
		///		Used to specify fileName when saving to file instead of printing.
		/// </summary>
		public string FileName
		{
			get { return m_sFileName; }
		}

		/// <summary>
		///		The index of the first page, starting from 0.
		/// </summary>
		public int FirstPage
		{
			get { return m_iFirstPage; }
		}

		/// <summary>
		///		Read/Write: From ExSched 7.0:
		///			Specifies print flag values.
		/// </summary>
		public FlagsValuesEnum Flags
		{
			get { return m_Flags; }
		}

		/// <summary>
		///		Read/Write: From ExSched 7.0:
		///			How to apply initial values to Acrobat’s Font Properties dialog.
		/// </summary>
		public FontPoliciesEnum FontPolicy
		{
			get { return m_FontPolicy; }
		}

		/// <summary>
		///		Read/Write: From ExSched 7.0:
		///			Specifies the gradient resolution, in dpi, to be used for PostScript printing.
		/// </summary>
		public int GrandientDPI
		{
			get { return m_iGrandientDPI; }
		}

		/// <summary>
		///		Readonly: From ExSched 7.0:
		///			Specifies the integer from the JSInt interactionLevels object.
		/// </summary>
		public InteractionLevelEnum Interactive
		{
			get { return m_InteractionLevel; }
		}

		/// <summary>
		///		See Also: firstPage parameter. Defaults to the final page of the document.
		/// </summary>
		public int LastPage
		{
			get { return m_iLastPage; }
		}

		/// <summary>
		///		Read/write: From ExSched 6.0:
		///			A flag for autorotating (true) pages.
		/// </summary>
		public bool NUpAutoRotate
		{
			get { return m_bNUpAutoRotate; }
		}

		/// <summary>
		///		Read/write: From ExSched 6.0:
		///			The number of pages to place horizontally on a sheet when using N-up printing.  
		///			Specify 0 to select the number of horizontal pages dynamically.
		/// </summary>
		public int NUpNumPagesH
		{
			get { return m_iNUpNumPagesH; }
		}

		/// <summary>
		///		Read/write: From ExSched 6.0:
		///			The number of pages to place vertically on a sheet when using N-up printing.  See nUpNumPagesH.
		/// </summary>
		public int NUpNumPagesV
		{
			get { return m_iNUpNumPagesV; }
		}

		/// <summary>
		///		Read/write: From ExSched 6.0:
		///			A flag for printing a border around the individual pages.
		/// </summary>
		public bool NUpPageBorder
		{
			get { return m_bNUpPageBorder; }
		}

		/// <summary>
		///		Read/write: From ExSched 6.0:
		///			The page sequence to use when laying out pages on the sheet.
		/// </summary>
		public NUpPageOrdersEnum NUpPageOrder
		{
			get { return m_NUpPageOrder; }
		}

		/// <summary>
		///		Read/write: From ExSched 6.0:
		///			How to handle page size differences when printing.
		/// </summary>
		public HandlingEnum PageHandling
		{
			get { return m_PageHandling; }
		}

		/// <summary>
		///		Read/write: From ExSched 6.0:
		///			Which pages to include in the printing.
		/// </summary>
		public SubsetsEnum PageSubset
		{
			get { return m_PageSubset; }
		}

		/// <summary>
		///		Read/write: From ExSched 6.0:
		///			Enables/disables flag to print pages as images.
		/// </summary>
		public bool PrintAsImage
		{
			get { return m_bPrintAsImage; }
		}

		/// <summary>
		///		Read/write: From ExSched 6.0:
		///			Specifies print contents.
		/// </summary>
		public PrintContentsEnum PrintContent
		{
			get { return m_PrintContent; }
		}

		/// <summary>
		///		Specify the printer destination, in which case the dialog box is suppressed.
		/// </summary>
		public string PrinterName
		{
			get { return m_sPrinterName; }
		}

		/// <summary>
		///		Specifies the PostScript language level to use. Defaults to 3.
		/// </summary>
		public int PsLevel
		{
			get { return m_iPsLevel; }
		}

		/// <summary>
		///		Read/Write: From ExSched 7.0:
		///			Sample values for the JSInt rasterFlagValues object.
		/// </summary>
		public RasterFlagValuesEnum RasterFlags
		{
			get { return m_RasterFlags; }
		}

		/// <summary>
		///		Read/write: From ExSched 6.0:
		///			Pages should be printed in reverse order.
		/// </summary>
		public bool ReversePages
		{
			get { return m_bReversePages; }
		}

		/// <summary>
		///		Read/write: From ExSched 6.0:
		///			Label a page with a page identifier.
		/// </summary>
		public bool TitleLabel
		{
			get { return m_bTitleLabel; }
		}

		/// <summary>
		///		Read/write: From ExSched 6.0:
		///			How page tiling marks should be applied.
		/// </summary>
		public TileMarksEnum TileMark
		{
			get { return m_TileMark; }
		}

		/// <summary>
		///		Read/write: From ExSched 6.0:
		///			Number of points to overlap tiled pages.
		/// </summary>
		public int TileOverlap
		{
			get { return m_iTileOverlap; }
		}

		/// <summary>
		///		Read/write: From ExSched 6.0:
		///			The percent scale factor, between 0.1 and 1.0, to apply to each tile.
		/// </summary>
		public float TileScale
		{
			get { return m_fTileScale; }
		}

		/// <summary>
		///		When printing doc contents, what transparency level to render when flattening the pdf.
		/// </summary>
		public int TransparencyLevel
		{
			get { return m_iTransparencyLevel; }
		}

		/// <summary>
		///		Read/write: From ExSched 7.0:
		///			Specifies when to use a printer’s CRDs.
		/// </summary>
		public UsagesEnum UsePrinterCRD
		{
			get { return m_UsePrinterCRD; }
		}

		/// <summary>
		///		Read/write: From ExSched 7.0:
		///			Sets if downloaded Type 1 fonts should be converted to Type 3 fonts.
		/// </summary>
		public UsagesEnum UseT1Conversion
		{
			get { return m_UseT1Conversion; }
		}

		/// <summary>
		/// Name used when this object is registered with the script engine.
		/// </summary>
		protected override string ClassName
		{
			get
			{
				return kClassName;
			}
		}

		#endregion Properties

		#region Methods (56) 

		/// <summary>
		/// Maps each script property name to its getter and setter. The script names are the ones
		/// scripts actually use and can differ from the C# member names. For example, GrandientDPI
		/// is exposed as "gradientDPI" and TitleLabel is exposed as "tileLabel".
		/// BuildPropertiesFinalizer must run after every BuildProperty call.
		/// </summary>
		protected override bool BuildProperties()
		{
			BuildProperty(BinaryOK_Get, BinaryOK_Set, "binaryOK");
			BuildProperty(BitmapDPI_Get, BitmapDPI_Set, "bitmapDPI");
			BuildProperty(Booklet_Get, Booklet_Set, "booklet");
			BuildProperty(ColorOverride_Get, ColorOverride_Set, "colorOverride");
			BuildProperty(ColorProfile_Get, ColorProfile_Set, "colorProfile");
			BuildProperty(DownloadFarEastFonts_Get, DownloadFarEastFonts_Set, "downloadFarEastFonts");
			BuildProperty(FileName_Get, FileName_Set, "fileName");
			BuildProperty(FirstPage_Get, FirstPage_Set, "firstPage");
			BuildProperty(Flags_Get, Flags_Set, "flags");
			BuildProperty(FontPolicy_Get, FontPolicy_Set, "fontPolicy");
			BuildProperty(GrandientDPI_Get, GrandientDPI_Set, "gradientDPI");
			BuildProperty(Interactive_Get, Interactive_Set, "interactive");
			BuildProperty(LastPage_Get, LastPage_Set, "lastPage");
			BuildProperty(NUpAutoRotate_Get, NUpAutoRotate_Set, "nUpAutoRotate");
			BuildProperty(NUpNumPagesH_Get, NUpNumPagesH_Set, "nUpNumPagesH");
			BuildProperty(NUpNumPagesV_Get, NUpNumPagesV_Set, "nUpNumPagesV");
			BuildProperty(NUpPageBorder_Get, NUpPageBorder_Set, "nUpPageBorder");
			BuildProperty(NUpPageOrder_Get, NUpPageOrder_Set, "nUpPageOrder");
			BuildProperty(PageHandling_Get, PageHandling_Set, "pageHandling");
			BuildProperty(PageSubset_Get, PageSubset_Set, "pageSubset");
			BuildProperty(PrintAsImage_Get, PrintAsImage_Set, "printAsImage");
			BuildProperty(PrintContent_Get, PrintContent_Set, "printContent");
			BuildProperty(PrinterName_Get, PrinterName_Set, "printerName");
			BuildProperty(PsLevel_Get, PsLevel_Set, "psLevel");
			BuildProperty(RasterFlags_Get, RasterFlags_Set, "rasterFlags");
			BuildProperty(ReversePages_Get, ReversePages_Set, "reversePages");
			BuildProperty(TitleLabel_Get, TitleLabel_Set, "tileLabel");
			BuildProperty(TileMark_Get, TileMark_Set, "tileMark");
			BuildProperty(TileOverlap_Get, TileOverlap_Set, "tileOverlap");
			BuildProperty(TileScale_Get, TileScale_Set, "tileScale");
			BuildProperty(TransparencyLevel_Get, TransparencyLevel_Set, "transparencyLevel");
			BuildProperty(UsePrinterCRD_Get, UsePrinterCRD_Set, "usePrinterCRD");
			BuildProperty(UseT1Conversion_Get, UseT1Conversion_Set, "useT1Conversion");
			BuildPropertiesFinalizer();
			return true;
		}

		private bool BinaryOK_Get(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			vRetVal = JavaScriptEngine.BOOLEAN_TO_JSVAL(m_bBinaryOK);
			return true;
		}

		private bool BinaryOK_Set(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			m_bBinaryOK = JavaScriptEngine.JSVAL_TO_BOOLEAN(vRetVal);
			return true;
		}

		private bool BitmapDPI_Get(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			vRetVal = JavaScriptEngine.INT_TO_JSVAL(m_iBitmapDPI);
			return true;
		}

		private bool BitmapDPI_Set(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			m_iBitmapDPI = JavaScriptEngine.JSVAL_TO_INT(vRetVal);
			return true;
		}

		/// <summary>
		/// Creates the booklet on first read. Later reads return the same object's pointer, so
		/// changes a script makes through it stay on that object.
		/// </summary>
		private bool Booklet_Get(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			if (m_oBooklet == null)
			{
				// The booklet is stored before the script object is created. If creation fails,
				// m_oBooklet stays non-null and later reads return its Pointer.
				m_oBooklet = new JSBooklet();
				IntPtr iPtr = m_oBooklet.JSNewObject(pCX, IntPtr.Zero, IntPtr.Zero);

				if (iPtr == IntPtr.Zero)
				{
					// If the script object could not be created, the script gets the raw value 0
					// and the getter still reports success.
					vRetVal = 0;
					return true;
				}
				vRetVal = JavaScriptEngine.OBJECT_TO_JSVAL(iPtr);
			}
			else
				vRetVal = JavaScriptEngine.OBJECT_TO_JSVAL(m_oBooklet.Pointer);
			return true;
		}

		/// <summary>
		/// Copies binding, duplex mode and page subset from the script object into a new JSBooklet.
		/// Changes the script makes to the assigned object afterwards are not seen here.
		/// </summary>
		private bool Booklet_Set(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			IntPtr iPtr = JavaScriptEngine.JSVAL_TO_OBJECT(vRetVal);
			if (iPtr == IntPtr.Zero)
			{
				m_oBooklet = null;
				return true;
			}
			m_oBooklet = new JSBooklet(pCX, iPtr);
			return true;
		}

		private bool ColorOverride_Get(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			vRetVal = JavaScriptEngine.INT_TO_JSVAL((int)m_ColorOverrides);
			return true;
		}

		/// <summary>
		/// The integer is cast to the enum with no range check, so any number a script assigns is
		/// stored as it is.
		/// </summary>
		private bool ColorOverride_Set(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			m_ColorOverrides = (ColorOverridesEnum)JavaScriptEngine.JSVAL_TO_INT(vRetVal);
			return true;
		}

		private bool ColorProfile_Get(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			// The string is copied into the engine with its length given explicitly. An empty
			// profile gives a script string of length 0.
			IntPtr iPtr = JavaScriptEngine.JS_NewStringCopyN(pCX, m_sColorProfile, Convert.ToUInt32(m_sColorProfile.Length));
			vRetVal = JavaScriptEngine.STRING_TO_JSVAL(iPtr);
			return true;
		}

		private bool ColorProfile_Set(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			// Any script value is converted to its string form before it is stored. For example,
			// the number 5 becomes "5".
			IntPtr iPtr = JavaScriptEngine.JS_ValueToString(pCX, vRetVal);
			m_sColorProfile = JavaScriptEngine.JS_GetStringBytes(iPtr);
			return true;
		}

		private bool DownloadFarEastFonts_Get(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			vRetVal = JavaScriptEngine.BOOLEAN_TO_JSVAL(m_bDownloadFarEastFonts);
			return true;
		}

		private bool DownloadFarEastFonts_Set(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			m_bDownloadFarEastFonts = JavaScriptEngine.JSVAL_TO_BOOLEAN(vRetVal);
			return true;
		}

		private bool FileName_Get(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			IntPtr iPtr = JavaScriptEngine.JS_NewStringCopyN(pCX, m_sFileName, Convert.ToUInt32(m_sFileName.Length));
			vRetVal = JavaScriptEngine.STRING_TO_JSVAL(iPtr);
			return true;
		}

		private bool FileName_Set(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			IntPtr iPtr = JavaScriptEngine.JS_ValueToString(pCX, vRetVal);
			m_sFileName = JavaScriptEngine.JS_GetStringBytes(iPtr);
			return true;

		}

		private bool FirstPage_Get(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			vRetVal = JavaScriptEngine.INT_TO_JSVAL(m_iFirstPage);
			return true;
		}

		/// <summary>
		/// The value is stored without checking it against the page count or against lastPage.
		/// </summary>
		private bool FirstPage_Set(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			m_iFirstPage = JavaScriptEngine.JSVAL_TO_INT(vRetVal);
			return true;
		}

		private bool Flags_Get(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			vRetVal = JavaScriptEngine.INT_TO_JSVAL((int)m_Flags);
			return true;
		}

		/// <summary>
		/// Stores whatever bit combination the script assigns, including bits that have no named
		/// flag.
		/// </summary>
		private bool Flags_Set(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			m_Flags = (FlagsValuesEnum)JavaScriptEngine.JSVAL_TO_INT(vRetVal);
			return true;
		}

		private bool FontPolicy_Get(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			vRetVal = JavaScriptEngine.INT_TO_JSVAL((int)m_FontPolicy);
			return true;
		}

		private bool FontPolicy_Set(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			m_FontPolicy = (FontPoliciesEnum)JavaScriptEngine.JSVAL_TO_INT(vRetVal);
			return true;
		}

		private bool GrandientDPI_Get(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			vRetVal = JavaScriptEngine.INT_TO_JSVAL(m_iGrandientDPI);
			return true;
		}

		private bool GrandientDPI_Set(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			m_iGrandientDPI = JavaScriptEngine.JSVAL_TO_INT(vRetVal);
			return true;
		}

		private bool Interactive_Get(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			vRetVal = JavaScriptEngine.INT_TO_JSVAL((int)m_InteractionLevel);
			return true;
		}

		/// <summary>
		/// The field comment calls this read-only, but this setter still lets scripts assign it.
		/// </summary>
		private bool Interactive_Set(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			m_InteractionLevel= (InteractionLevelEnum)JavaScriptEngine.JSVAL_TO_INT(vRetVal);
			return true;
		}

		private bool LastPage_Get(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			vRetVal = JavaScriptEngine.INT_TO_JSVAL(m_iLastPage);
			return true;
		}

		/// <summary>
		/// The value is stored without checking it against the page count or against firstPage.
		/// </summary>
		private bool LastPage_Set(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			m_iLastPage = JavaScriptEngine.JSVAL_TO_INT(vRetVal);
			return true;
		}

		private bool NUpAutoRotate_Get(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			vRetVal = JavaScriptEngine.BOOLEAN_TO_JSVAL(m_bNUpAutoRotate);
			return true;
		}

		private bool NUpAutoRotate_Set(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			m_bNUpAutoRotate = JavaScriptEngine.JSVAL_TO_BOOLEAN(vRetVal);
			return true;
		}

		private bool NUpPageBorder_Get(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			vRetVal = JavaScriptEngine.BOOLEAN_TO_JSVAL(m_bNUpPageBorder);
			return true;
		}

		private bool NUpPageBorder_Set(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			m_bNUpPageBorder = JavaScriptEngine.JSVAL_TO_BOOLEAN(vRetVal);
			return true;
		}

		private bool NUpNumPagesH_Get(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			vRetVal = JavaScriptEngine.INT_TO_JSVAL(m_iNUpNumPagesH);
			return true;
		}

		/// <summary>
		/// 0 is allowed here and means the horizontal page count is chosen dynamically. No range is
		/// enforced.
		/// </summary>
		private bool NUpNumPagesH_Set(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			m_iNUpNumPagesH = JavaScriptEngine.JSVAL_TO_INT(vRetVal);
			return true;
		}

		private bool NUpNumPagesV_Get(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			vRetVal = JavaScriptEngine.INT_TO_JSVAL(m_iNUpNumPagesV);
			return true;
		}

		private bool NUpNumPagesV_Set(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			m_iNUpNumPagesV = JavaScriptEngine.JSVAL_TO_INT(vRetVal);
			return true;
		}

		private bool NUpPageOrder_Get(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			vRetVal = JavaScriptEngine.INT_TO_JSVAL((int)m_NUpPageOrder);
			return true;
		}

		private bool NUpPageOrder_Set(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			m_NUpPageOrder= (NUpPageOrdersEnum)JavaScriptEngine.JSVAL_TO_INT(vRetVal);
			return true;
		}

		private bool PageHandling_Get(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			vRetVal = JavaScriptEngine.INT_TO_JSVAL((int)m_PageHandling);
			return true;
		}

		private bool PageHandling_Set(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			m_PageHandling = (HandlingEnum)JavaScriptEngine.JSVAL_TO_INT(vRetVal);
			return true;
		}

		private bool PageSubset_Get(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			vRetVal = JavaScriptEngine.INT_TO_JSVAL((int)m_PageSubset);
			return true;
		}

		/// <summary>
		/// The subset codes are negative, for example all is -3. The value is stored as assigned.
		/// </summary>
		private bool PageSubset_Set(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			m_PageSubset = (SubsetsEnum)JavaScriptEngine.JSVAL_TO_INT(vRetVal);
			return true;
		}

		private bool PrintAsImage_Get(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			vRetVal = JavaScriptEngine.BOOLEAN_TO_JSVAL(m_bPrintAsImage);
			return true;
		}

		private bool PrintAsImage_Set(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			m_bPrintAsImage = JavaScriptEngine.JSVAL_TO_BOOLEAN(vRetVal);
			return true;
		}

		private bool PrintContent_Get(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			vRetVal = JavaScriptEngine.INT_TO_JSVAL((int)m_PrintContent);
			return true;
		}

		private bool PrintContent_Set(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			m_PrintContent = (PrintContentsEnum)JavaScriptEngine.JSVAL_TO_INT(vRetVal);
			return true;
		}

		private bool PrinterName_Get(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			IntPtr iPtr = JavaScriptEngine.JS_NewStringCopyN(pCX, m_sPrinterName, Convert.ToUInt32(m_sPrinterName.Length));
			vRetVal = JavaScriptEngine.STRING_TO_JSVAL(iPtr);
			return true;
		}

		private bool PrinterName_Set(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			IntPtr iPtr = JavaScriptEngine.JS_ValueToString(pCX, vRetVal);
			m_sPrinterName = JavaScriptEngine.JS_GetStringBytes(iPtr);
			return true;

		}

		private bool PsLevel_Get(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			vRetVal = JavaScriptEngine.INT_TO_JSVAL(m_iPsLevel);
			return true;
		}

		private bool PsLevel_Set(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			m_iPsLevel = JavaScriptEngine.JSVAL_TO_INT(vRetVal);
			return true;
		}

		private bool RasterFlags_Get(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			vRetVal = JavaScriptEngine.INT_TO_JSVAL((int)m_RasterFlags);
			return true;
		}

		private bool RasterFlags_Set(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			m_RasterFlags= (RasterFlagValuesEnum)JavaScriptEngine.JSVAL_TO_INT(vRetVal);
			return true;
		}

		private bool ReversePages_Get(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			vRetVal = JavaScriptEngine.BOOLEAN_TO_JSVAL(m_bReversePages);
			return true;
		}

		private bool ReversePages_Set(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			m_bReversePages = JavaScriptEngine.JSVAL_TO_BOOLEAN(vRetVal);
			return true;
		}

		private bool TitleLabel_Get(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			vRetVal = JavaScriptEngine.BOOLEAN_TO_JSVAL(m_bTitleLabel);
			return true;
		}

		private bool TitleLabel_Set(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			m_bTitleLabel = JavaScriptEngine.JSVAL_TO_BOOLEAN(vRetVal);
			return true;
		}

		private bool TileMark_Get(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			vRetVal = JavaScriptEngine.INT_TO_JSVAL((int)m_TileMark);
			return true;
		}

		private bool TileMark_Set(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			m_TileMark = (TileMarksEnum)JavaScriptEngine.JSVAL_TO_INT(vRetVal);
			return true;
		}

		private bool TileOverlap_Get(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			vRetVal = JavaScriptEngine.INT_TO_JSVAL(m_iTileOverlap);
			return true;
		}

		private bool TileOverlap_Set(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			m_iTileOverlap = JavaScriptEngine.JSVAL_TO_INT(vRetVal);
			return true;
		}

		/// <summary>
		/// tileScale is fractional, so it is returned as a script number rather than an integer
		/// value. The engine call's result becomes the getter's result.
		/// </summary>
		private bool TileScale_Get(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			return JavaScriptEngine.JS_NewNumberValue(pCX, (double)m_fTileScale, ref vRetVal);
		}

		/// <summary>
		/// The script value is converted to a double and narrowed to float, so 0.25 is stored as
		/// 0.25f. The result of the conversion is ignored, and d starts at 0.
		/// </summary>
		private bool TileScale_Set(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
            // 0 is the starting value that d holds before the conversion call.
            double d = 0;
            JavaScriptEngine.JS_ValueToNumber(pCX, vRetVal, ref d);
            m_fTileScale = (float)d;
			return true;
		}

		private bool TransparencyLevel_Get(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			vRetVal = JavaScriptEngine.INT_TO_JSVAL(m_iTransparencyLevel);
			return true;
		}

		private bool TransparencyLevel_Set(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			m_iTransparencyLevel = JavaScriptEngine.JSVAL_TO_INT(vRetVal);
			return true;
		}

		private bool UsePrinterCRD_Get(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			vRetVal = JavaScriptEngine.INT_TO_JSVAL((int)m_UsePrinterCRD);
			return true;
		}

		private bool UsePrinterCRD_Set(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			m_UsePrinterCRD = (UsagesEnum)JavaScriptEngine.JSVAL_TO_INT(vRetVal);
			return true;
		}

		private bool UseT1Conversion_Get(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			vRetVal = JavaScriptEngine.INT_TO_JSVAL((int)m_UseT1Conversion);
			return true;
		}

		private bool UseT1Conversion_Set(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
		{
			m_UseT1Conversion = (UsagesEnum)JavaScriptEngine.JSVAL_TO_INT(vRetVal);
			return true;
		}

		/// <summary>
		/// Publishes a constants object on this script object, holding one sub-object per
		/// enumeration. It writes to m_oPointer, so this object's script object must already exist
		/// when this is called. Every number here must equal its enum member, because the property
		/// getters return raw enum integers.
		/// </summary>
		internal void SetupContants(IntPtr pCX)
		{
			int vRetVal;

			// This is the container that scripts reach as constants. Each group below is created,
			// attached to it, and then filled.
			IntPtr iConstants = JavaScriptEngine.JS_NewObject(pCX, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
			vRetVal = JavaScriptEngine.OBJECT_TO_JSVAL(iConstants);
			JavaScriptEngine.JS_SetProperty(pCX, m_oPointer, "constants", ref vRetVal);

			IntPtr iObject = JavaScriptEngine.JS_NewObject(pCX, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
			vRetVal = JavaScriptEngine.OBJECT_TO_JSVAL(iObject);
			JavaScriptEngine.JS_SetProperty(pCX, iConstants, "bookletBindings", ref vRetVal);

			vRetVal = JavaScriptEngine.INT_TO_JSVAL(0);
			JavaScriptEngine.JS_SetProperty(pCX, iObject, "Left", ref vRetVal);
			vRetVal = JavaScriptEngine.INT_TO_JSVAL(1);
			JavaScriptEngine.JS_SetProperty(pCX, iObject, "Right", ref vRetVal);
			vRetVal = JavaScriptEngine.INT_TO_JSVAL(2);
			JavaScriptEngine.JS_SetProperty(pCX, iObject, "LeftTall", ref vRetVal);
			vRetVal = JavaScriptEngine.INT_TO_JSVAL(3);
			JavaScriptEngine.JS_SetProperty(pCX, iObject, "RightTall", ref vRetVal);

			IntPtr iObject2 = JavaScriptEngine.JS_NewObject(pCX, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
			vRetVal = JavaScriptEngine.OBJECT_TO_JSVAL(iObject2);
			JavaScriptEngine.JS_SetProperty(pCX, iConstants, "bookletDuplexMode", ref vRetVal);

			vRetVal = JavaScriptEngine.INT_TO_JSVAL(0);
			JavaScriptEngine.JS_SetProperty(pCX, iObject2, "BothSides", ref vRetVal);
			vRetVal = JavaScriptEngine.INT_TO_JSVAL(1);
			JavaScriptEngine.JS_SetProperty(pCX, iObject2, "FrontSideOnly", ref vRetVal);
			vRetVal = JavaScriptEngine.INT_TO_JSVAL(2);
			JavaScriptEngine.JS_SetProperty(pCX, iObject2, "BackSideOnly", ref vRetVal);

			IntPtr iColorOverrides = JavaScriptEngine.JS_NewObject(pCX, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
			vRetVal = JavaScriptEngine.OBJECT_TO_JSVAL(iColorOverrides);
			JavaScriptEngine.JS_SetProperty(pCX, iConstants, "colorOverrides", ref vRetVal);

			vRetVal = JavaScriptEngine.INT_TO_JSVAL(0);
			JavaScriptEngine.JS_SetProperty(pCX, iColorOverrides, "auto", ref vRetVal);
			vRetVal = JavaScriptEngine.INT_TO_JSVAL(1);
			JavaScriptEngine.JS_SetProperty(pCX, iColorOverrides, "gray", ref vRetVal);
			vRetVal = JavaScriptEngine.INT_TO_JSVAL(2);
			JavaScriptEngine.JS_SetProperty(pCX, iColorOverrides, "mono", ref vRetVal);

			IntPtr iFontPolicies = JavaScriptEngine.JS_NewObject(pCX, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
			vRetVal = JavaScriptEngine.OBJECT_TO_JSVAL(iFontPolicies);
			JavaScriptEngine.JS_SetProperty(pCX, iConstants, "fontPolicies", ref vRetVal);

			vRetVal = JavaScriptEngine.INT_TO_JSVAL(0);
			JavaScriptEngine.JS_SetProperty(pCX, iFontPolicies, "jobStart", ref vRetVal);
			vRetVal = JavaScriptEngine.INT_TO_JSVAL(1);
			JavaScriptEngine.JS_SetProperty(pCX, iFontPolicies, "pageRange", ref vRetVal);
			vRetVal = JavaScriptEngine.INT_TO_JSVAL(2);
			JavaScriptEngine.JS_SetProperty(pCX, iFontPolicies, "everyPage", ref vRetVal);

			IntPtr iHandling = JavaScriptEngine.JS_NewObject(pCX, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
			vRetVal = JavaScriptEngine.OBJECT_TO_JSVAL(iHandling);
			JavaScriptEngine.JS_SetProperty(pCX, iConstants, "handling", ref vRetVal);

			// Handling constants start at 1, matching HandlingEnum.
			vRetVal = JavaScriptEngine.INT_TO_JSVAL(1);
			JavaScriptEngine.JS_SetProperty(pCX, iHandling, "none", ref vRetVal);
			vRetVal = JavaScriptEngine.INT_TO_JSVAL(2);
			JavaScriptEngine.JS_SetProperty(pCX, iHandling, "fit", ref vRetVal);
			vRetVal = JavaScriptEngine.INT_TO_JSVAL(3);
			JavaScriptEngine.JS_SetProperty(pCX, iHandling, "shrink", ref vRetVal);
			vRetVal = JavaScriptEngine.INT_TO_JSVAL(4);
			JavaScriptEngine.JS_SetProperty(pCX, iHandling, "tileLarge", ref vRetVal);
			vRetVal = JavaScriptEngine.INT_TO_JSVAL(5);
			JavaScriptEngine.JS_SetProperty(pCX, iHandling, "tileAll", ref vRetVal);
			vRetVal = JavaScriptEngine.INT_TO_JSVAL(6);
			JavaScriptEngine.JS_SetProperty(pCX, iHandling, "nUp", ref vRetVal);
			vRetVal = JavaScriptEngine.INT_TO_JSVAL(7);
			JavaScriptEngine.JS_SetProperty(pCX, iHandling, "booklet", ref vRetVal);

			IntPtr iInteractionLevel = JavaScriptEngine.JS_NewObject(pCX, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
			vRetVal = JavaScriptEngine.OBJECT_TO_JSVAL(iInteractionLevel);
			JavaScriptEngine.JS_SetProperty(pCX, iConstants, "interactionLevel", ref vRetVal);

			vRetVal = JavaScriptEngine.INT_TO_JSVAL(1);
			JavaScriptEngine.JS_SetProperty(pCX, iInteractionLevel, "full", ref vRetVal);
			vRetVal = JavaScriptEngine.INT_TO_JSVAL(2);
			JavaScriptEngine.JS_SetProperty(pCX, iInteractionLevel, "automatic", ref vRetVal);
			vRetVal = JavaScriptEngine.INT_TO_JSVAL(3);
			JavaScriptEngine.JS_SetProperty(pCX, iInteractionLevel, "silent", ref vRetVal);

			IntPtr iNUpPageOrders = JavaScriptEngine.JS_NewObject(pCX, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
			vRetVal = JavaScriptEngine.OBJECT_TO_JSVAL(iNUpPageOrders);
			JavaScriptEngine.JS_SetProperty(pCX, iConstants, "nUpPageOrders", ref vRetVal);

			vRetVal = JavaScriptEngine.INT_TO_JSVAL(1);
			JavaScriptEngine.JS_SetProperty(pCX, iNUpPageOrders, "Horizontal", ref vRetVal);
			vRetVal = JavaScriptEngine.INT_TO_JSVAL(2);
			JavaScriptEngine.JS_SetProperty(pCX, iNUpPageOrders, "HorizontalReversed", ref vRetVal);
			vRetVal = JavaScriptEngine.INT_TO_JSVAL(3);
			JavaScriptEngine.JS_SetProperty(pCX, iNUpPageOrders, "Vertical", ref vRetVal);

			IntPtr iPrintContents = JavaScriptEngine.JS_NewObject(pCX, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
			vRetVal = JavaScriptEngine.OBJECT_TO_JSVAL(iPrintContents);
			JavaScriptEngine.JS_SetProperty(pCX, iConstants, "printContents", ref vRetVal);

			vRetVal = JavaScriptEngine.INT_TO_JSVAL(1);
			JavaScriptEngine.JS_SetProperty(pCX, iPrintContents, "doc", ref vRetVal);
			vRetVal = JavaScriptEngine.INT_TO_JSVAL(2);
			JavaScriptEngine.JS_SetProperty(pCX, iPrintContents, "docAndComments", ref vRetVal);
			vRetVal = JavaScriptEngine.INT_TO_JSVAL(3);
			JavaScriptEngine.JS_SetProperty(pCX, iPrintContents, "formFieldsOnly", ref vRetVal);

			IntPtr iFlags = JavaScriptEngine.JS_NewObject(pCX, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
			vRetVal = JavaScriptEngine.OBJECT_TO_JSVAL(iFlags);
			JavaScriptEngine.JS_SetProperty(pCX, iConstants, "flagValues", ref vRetVal);

			// The flag values are written in hex but are the same numbers as in FlagsValuesEnum.
			// For example, 0x00020000 is 131072.
			vRetVal = JavaScriptEngine.INT_TO_JSVAL(0x00020000);
			JavaScriptEngine.JS_SetProperty(pCX, iFlags, "applyOverPrint", ref vRetVal);
			vRetVal = JavaScriptEngine.INT_TO_JSVAL(0x00200000);
			JavaScriptEngine.JS_SetProperty(pCX, iFlags, "applySoftProofSettings", ref vRetVal);
			vRetVal = JavaScriptEngine.INT_TO_JSVAL(0x00040000);
			JavaScriptEngine.JS_SetProperty(pCX, iFlags, "applyWorkingColorSpaces", ref vRetVal);
			vRetVal = JavaScriptEngine.INT_TO_JSVAL(1);
			JavaScriptEngine.JS_SetProperty(pCX, iFlags, "emitHalftones", ref vRetVal);
			vRetVal = JavaScriptEngine.INT_TO_JSVAL(0x00080000);
			JavaScriptEngine.JS_SetProperty(pCX, iFlags, "emitPostScriptXObjects", ref vRetVal);
			vRetVal = JavaScriptEngine.INT_TO_JSVAL(0x00400000);
			JavaScriptEngine.JS_SetProperty(pCX, iFlags, "emitFormsAsPSForms", ref vRetVal);
			vRetVal = JavaScriptEngine.INT_TO_JSVAL(0x00800000);
			JavaScriptEngine.JS_SetProperty(pCX, iFlags, "maxJP2KRes", ref vRetVal);
			vRetVal = JavaScriptEngine.INT_TO_JSVAL(0x00000400);
			JavaScriptEngine.JS_SetProperty(pCX, iFlags, "setPageSize", ref vRetVal);
			vRetVal = JavaScriptEngine.INT_TO_JSVAL(0x00000010);
			JavaScriptEngine.JS_SetProperty(pCX, iFlags, "suppressBG", ref vRetVal);
			vRetVal = JavaScriptEngine.INT_TO_JSVAL(0x00000100);
			JavaScriptEngine.JS_SetProperty(pCX, iFlags, "suppressCenter", ref vRetVal);
			vRetVal = JavaScriptEngine.INT_TO_JSVAL(0x00000040);
			JavaScriptEngine.JS_SetProperty(pCX, iFlags, "suppressCJKFontSubst", ref vRetVal);
			vRetVal = JavaScriptEngine.INT_TO_JSVAL(0x00000004);
			JavaScriptEngine.JS_SetProperty(pCX, iFlags, "suppressCropClip", ref vRetVal);
			vRetVal = JavaScriptEngine.INT_TO_JSVAL(0x00000080);
			JavaScriptEngine.JS_SetProperty(pCX, iFlags, "suppressRotate", ref vRetVal);
			vRetVal = JavaScriptEngine.INT_TO_JSVAL(0x00000008);
			JavaScriptEngine.JS_SetProperty(pCX, iFlags, "suppressTransfer", ref vRetVal);
			vRetVal = JavaScriptEngine.INT_TO_JSVAL(0x00000020);
			JavaScriptEngine.JS_SetProperty(pCX, iFlags, "suppressUCR", ref vRetVal);
			vRetVal = JavaScriptEngine.INT_TO_JSVAL(0x01000000);
			JavaScriptEngine.JS_SetProperty(pCX, iFlags, "useTrapAnnots", ref vRetVal);			
			vRetVal = JavaScriptEngine.INT_TO_JSVAL(0x02000000);
			JavaScriptEngine.JS_SetProperty(pCX, iFlags, "usePrintersMarks", ref vRetVal);

			IntPtr iRasterFlagValues = JavaScriptEngine.JS_NewObject(pCX, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
			vRetVal = JavaScriptEngine.OBJECT_TO_JSVAL(iRasterFlagValues);
			JavaScriptEngine.JS_SetProperty(pCX, iConstants, "rasterFlagValues", ref vRetVal);

			vRetVal = JavaScriptEngine.INT_TO_JSVAL(1);
			JavaScriptEngine.JS_SetProperty(pCX, iRasterFlagValues, "textToOutline", ref vRetVal);
			vRetVal = JavaScriptEngine.INT_TO_JSVAL(2);
			JavaScriptEngine.JS_SetProperty(pCX, iRasterFlagValues, "strokesToOutline", ref vRetVal);
			vRetVal = JavaScriptEngine.INT_TO_JSVAL(4);
			JavaScriptEngine.JS_SetProperty(pCX, iRasterFlagValues, "allowComplexClip", ref vRetVal);
			vRetVal = JavaScriptEngine.INT_TO_JSVAL(8);
			JavaScriptEngine.JS_SetProperty(pCX, iRasterFlagValues, "preserveOverprint", ref vRetVal);

			IntPtr iSubsets = JavaScriptEngine.JS_NewObject(pCX, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
			vRetVal = JavaScriptEngine.OBJECT_TO_JSVAL(iSubsets);
			JavaScriptEngine.JS_SetProperty(pCX, iConstants, "subsets", ref vRetVal);

			// Subsets use negative codes, matching SubsetsEnum.
			vRetVal = JavaScriptEngine.INT_TO_JSVAL(-3);
			JavaScriptEngine.JS_SetProperty(pCX, iSubsets, "all", ref vRetVal);
			vRetVal = JavaScriptEngine.INT_TO_JSVAL(-5);
			JavaScriptEngine.JS_SetProperty(pCX, iSubsets, "even", ref vRetVal);
			vRetVal = JavaScriptEngine.INT_TO_JSVAL(-4);
			JavaScriptEngine.JS_SetProperty(pCX, iSubsets, "odd", ref vRetVal);

			IntPtr iTileMarks = JavaScriptEngine.JS_NewObject(pCX, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
			vRetVal = JavaScriptEngine.OBJECT_TO_JSVAL(iTileMarks);
			JavaScriptEngine.JS_SetProperty(pCX, iConstants, "tileMarks", ref vRetVal);

			vRetVal = JavaScriptEngine.INT_TO_JSVAL(0);
			JavaScriptEngine.JS_SetProperty(pCX, iTileMarks, "none", ref vRetVal);
			vRetVal = JavaScriptEngine.INT_TO_JSVAL(1);
			JavaScriptEngine.JS_SetProperty(pCX, iTileMarks, "west", ref vRetVal);
			vRetVal = JavaScriptEngine.INT_TO_JSVAL(2);
			JavaScriptEngine.JS_SetProperty(pCX, iTileMarks, "east", ref vRetVal);

			IntPtr iUsages = JavaScriptEngine.JS_NewObject(pCX, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
			vRetVal = JavaScriptEngine.OBJECT_TO_JSVAL(iUsages);
			JavaScriptEngine.JS_SetProperty(pCX, iConstants, "usages", ref vRetVal);

			vRetVal = JavaScriptEngine.INT_TO_JSVAL(0);
			JavaScriptEngine.JS_SetProperty(pCX, iUsages, "auto", ref vRetVal);
			vRetVal = JavaScriptEngine.INT_TO_JSVAL(1);
			JavaScriptEngine.JS_SetProperty(pCX, iUsages, "use", ref vRetVal);
			vRetVal = JavaScriptEngine.INT_TO_JSVAL(2);
			JavaScriptEngine.JS_SetProperty(pCX, iUsages, "noUse", ref vRetVal);
		}

		#endregion Methods

		#region ExPt Method Implementation (1) 

		#region JSBooklet class

		/// <summary>
		/// The script-visible booklet settings, used for the booklet property of the print
		/// settings.
		/// </summary>
		public class JSBooklet : JSObject
		{
			#region Fields (4) 

			private const string kClassName = "booklet";

			private BindingBookletBindingsEnum m_Binding;
			private BindingBookletDuplexModeEnum m_DuplexMode;
			private int m_SubsetFrom;
			private int m_SubsetTo;

			#endregion Fields 

			#region Constructors (2) 

			/// <summary>
			///		Creates and initalizes a new instance of this class.
			/// </summary>
			public JSBooklet() : base()
			{
				m_Binding = BindingBookletBindingsEnum.Left;
				m_DuplexMode = BindingBookletDuplexModeEnum.BothSides;
				m_SubsetFrom = 0;
				// A SubsetTo of -1 is the default end of the booklet page subset, set alongside a
				// SubsetFrom of 0.
				m_SubsetTo = -1;
			}

			/// <summary>
			/// Sets the values of this class by using the specified script engine context depending on the class pointer.
			/// </summary>
			/// <param name="pCX">Script engine context.</param>
			/// <param name="pClassPtr">Class pointer.</param>
			public JSBooklet(IntPtr pCX, IntPtr pClassPtr)
			{
				m_Binding = BindingBookletBindingsEnum.Left;
				m_DuplexMode = BindingBookletDuplexModeEnum.BothSides;
				m_SubsetFrom = 0;
				m_SubsetTo = -1;

				// Creates this object's own script object. Its result is not checked.
				this.JSNewObject(pCX, IntPtr.Zero, IntPtr.Zero);

				// vRetVal is reused for each lookup. Every read goes through JSVAL_TO_INT and is
				// cast without a range check. A property the object lacks, or a lookup that fails,
				// keeps the default above.
				int vRetVal = 0;
				if (JavaScriptEngine.JS_LookupProperty(pCX, pClassPtr, "binding", ref vRetVal) && !JavaScriptEngine.JSVAL_IS_VOID(vRetVal))
					m_Binding = (BindingBookletBindingsEnum)JavaScriptEngine.JSVAL_TO_INT(vRetVal);
				if (JavaScriptEngine.JS_LookupProperty(pCX, pClassPtr, "duplexMode", ref vRetVal) && !JavaScriptEngine.JSVAL_IS_VOID(vRetVal))
					m_DuplexMode = (BindingBookletDuplexModeEnum)JavaScriptEngine.JSVAL_TO_INT(vRetVal);
				if (JavaScriptEngine.JS_LookupProperty(pCX, pClassPtr, "subsetFrom", ref vRetVal) && !JavaScriptEngine.JSVAL_IS_VOID(vRetVal))
					m_SubsetFrom = JavaScriptEngine.JSVAL_TO_INT(vRetVal);
				if (JavaScriptEngine.JS_LookupProperty(pCX, pClassPtr, "subsetTo", ref vRetVal) && !JavaScriptEngine.JSVAL_IS_VOID(vRetVal))
					m_SubsetTo = JavaScriptEngine.JSVAL_TO_INT(vRetVal);
			}

            #endregion Constructors 

			#region Properties (5) 

            protected override string ClassName
            {
                get
                {
                    return kClassName;
                }
            }

			/// <summary>
			///		Read/Write: 
			///			This class controls printing of booklets.
			/// </summary>
			public BindingBookletBindingsEnum Binding
			{
				get { return m_Binding; }
				set { m_Binding = value; }
			}

			/// <summary>
			///		Read/Write:
			///			This class controls if the booklet is printed 1-sided or 2-sided.
			/// </summary>
			public BindingBookletDuplexModeEnum DuplexMode
			{
				get { return m_DuplexMode; }
				set { m_DuplexMode = value; }
			}

			/// <summary>
			///		Read/Write:
			///			Subset of booklet pages to FROM.
			/// </summary>
			public int SubsetFrom
			{
				get { return m_SubsetFrom; }
				set { m_SubsetFrom = value; }
			}

			/// <summary>
			///		Read/Write:
			///			Subset of booklet pages to TO.
			/// </summary>
			public int SubsetTo
			{
				get { return m_SubsetTo; }
				set { m_SubsetTo = value; }
			}

			#endregion Properties 

			#region Methods (9) 

            /// <summary>
            /// Exposes the four booklet settings to scripts under their script names.
            /// </summary>
            protected override bool BuildProperties()
            {
                BuildProperty(Binding_Get, Binding_Set, "binding");
                BuildProperty(DuplexMode_Get, DuplexMode_Set, "duplexMode");
                BuildProperty(SubsetFrom_Get, SubsetFrom_Set, "subsetFrom");
                BuildProperty(SubsetTo_Get, SubsetTo_Set, "subsetTo");
                BuildPropertiesFinalizer();
                return true;
            }

            private bool Binding_Get(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
            {
                vRetVal = JavaScriptEngine.INT_TO_JSVAL((int)m_Binding);
                return true;
            }

            private bool Binding_Set(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
            {
                m_Binding = (BindingBookletBindingsEnum)JavaScriptEngine.JSVAL_TO_INT(vRetVal);
                return true;
            }

            private bool DuplexMode_Get(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
            {
                vRetVal = JavaScriptEngine.INT_TO_JSVAL((int)m_DuplexMode);
                return true;
            }

            private bool DuplexMode_Set(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
            {
                m_DuplexMode = (BindingBookletDuplexModeEnum)JavaScriptEngine.JSVAL_TO_INT(vRetVal);
                return true;
            }

            private bool SubsetFrom_Get(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
            {
                vRetVal = JavaScriptEngine.INT_TO_JSVAL(m_SubsetFrom);
                return true;
            }

            private bool SubsetFrom_Set(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
            {
                m_SubsetFrom = JavaScriptEngine.JSVAL_TO_INT(vRetVal);
                return true;
            }

            private bool SubsetTo_Get(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
            {
                vRetVal = JavaScriptEngine.INT_TO_JSVAL(m_SubsetTo);
                return true;
            }

            private bool SubsetTo_Set(IntPtr pCX, IntPtr pThis, int iID, ref int vRetVal)
            {
                m_SubsetTo = JavaScriptEngine.JSVAL_TO_INT(vRetVal);
                return true;
            }

            #endregion Methods 
		}
		#endregion "JSBooklet class"

		#endregion ExPt Method Implementation
	}
}
