using System;

namespace Mirilix.JavaScript
{
	/// <summary>
	/// JSPrintParams is the representation for the print parameters for the JavaScript method doc.printWithParams. If you would like
	/// more information on the these properties, please consult the JavaScript API Reference or API Reference. Some of the properties need
	/// to have specific values set for them to indicate true, false or unset. The majority of this is done through specific integer values,
	/// so JSPrintParams has additional public members for setting and checking that.
	/// 
	/// In addition, JSPrintParams also contains public enums to help make it easier to set properties. If you would like to better understand
	/// what particular value means that you are passing in, please consult the corresponding enum here.
	/// </summary>
	public class JSPrintParams : JSObject
	{
		/// <summary>
		/// Indicates the different new page orders when printing in a N Up fashion.
		/// </summary>
		public enum NUpPageOrdersEnum
		{
			/// <summary>
			/// The pages are order from left to right
			/// </summary>
			Horizontal = 1,
			/// <summary>
			/// The pages are order from right to left
			/// </summary>
			HorizontalReversed = 2,
			/// <summary>
			/// The pages a ordered from top to bottom
			/// </summary>
			Vertical = 3,
		};

		/// <summary>
		/// Indicates the different things to print. This affects how markups are include
		/// when printing.
		/// </summary>
		public enum PrintContentsEnum
		{
			/// <summary>
			/// Only the document is printed, no comments or markups are included
			/// </summary>
			doc = 1,
			/// <summary>
			/// The document and comments/markups
			/// </summary>
			docAndComments = 2,
			/// <summary>
			/// Form fields only.
			/// </summary>
			formFieldsOnly = 3,
		};

		/// <summary>
		/// Flags for different behaviors when rastering the pages.
		/// </summary>
		[System.Flags]
		public enum FlagsValuesEnum
		{
			/// <summary>
			/// At 0 this value has no bits set, so every bitwise test against it fails.
			/// </summary>
			NONE									= 0,					// No flags set
			/// <summary>
			/// Emit halftones
			/// </summary>
			emitHalftones							= 1 << 0,
			/// <summary>
			/// Suppress cropping and stretching the page to fit the paper
			/// </summary>
			suppressCropClip						= 1 << 2,
			/// <summary>
			/// Suppress sending your transfer functions to the printer
			/// </summary>
			suppressTransfer						= 1 << 3,
			/// <summary>
			/// Suppress sending your background information to the printer
			/// </summary>
			suppressBG								= 1 << 4,
			/// <summary>
			/// Suppress sending UCR information to the printer
			/// </summary>
			suppressUCR								= 1 << 5,
			/// <summary>
			/// Suppress substituting CJK fonts if needed
			/// </summary>
			suppressCJKFontSubst					= 1 << 6,
			/// <summary>
			/// Suppress rotating the page to fit
			/// </summary>
			suppressRotate							= 1 << 7,
			/// <summary>
			/// Suppress centering page to fit
			/// </summary>
			suppressCenter							= 1 << 8,
			/// <summary>
			/// Apply paper size desired
			/// </summary>
			setPageSize								= 1 << 10,
			/// <summary>
			/// Apply Overprinting
			/// </summary>
			applyOverPrint							= 1 << 17,
			/// <summary>
			/// Apply Working Color Spaces
			/// </summary>
			applyWorkingColorSpaces					= 1 << 18,
			/// <summary>
			/// Emit Post Script XObjects, if Postscript printer does not support the JBIG2 filter but
			/// advertises a level 3 spool file output or the job is set to Optimize for Portability, then
			/// XObjects will be emitted.
			/// </summary>
			emitPostScriptXObjects					= 1 << 19,
			/// <summary>
			/// Apply Soft Proof Settings
			/// </summary>
			applySoftProofSettings					= 1 << 21,
			/// <summary>
			/// Emit Forms as PSForms
			/// </summary>
			emitFormsAsPSForms						= 1 << 22,
			/// <summary>
			/// Apply JPEG2000 Res Limit
			/// </summary>
			maxJP2KRes								= 1 << 23,
			/// <summary>
			/// Use Printer's Trap Annots
			/// </summary>
			useTrapAnnots							= 1 << 24,
			/// <summary>
			///  Use Printer's marks
			/// </summary>
			usePrintersMarks						= 1 << 25
		};

		/// <summary>
		/// Indicates when to ship font information to the printer
		/// </summary>
		public enum FontPoliciesEnum
		{
			/// <summary>
			/// Download the fonts as they are encountered from the first page to the last.
			/// </summary>
			jobStart = 0,
			/// <summary>
			/// Download fonts that are needed on each page as they are rasterized. This will
			/// especially slow the printer down. JobStart seems to be a safer policy than
			/// the default of Page Range for most PostScript printer drivers.
			/// </summary>
			pageRange = 1,
			/// <summary>
			/// As part of the page's content stream, download only the fonts that are
			/// needed for that page. The same font may be downloaded more than once if it is
			/// used on more than one page.
			/// </summary>
			everyPage = 2,
		};

		/// <summary>
		/// Indicates how pages should be handled. This is part of the definition of the print dialog
		/// box's different handling options in the Page Scaling pop up menu.
		/// </summary>
		public enum HandlingEnum
		{
			/// <summary>
			/// No scaling, rotation, or placement is performed.
			/// </summary>
			none = 1,
			/// <summary>
			/// The page size that the printer reports is used. Pages are clipped if either
			/// dimension is too big to fit.
			/// </summary>
			fit = 2,
			/// <summary>
			/// Pages are scaled down in uniform proportion (according to the size reported by
			/// the printer) if either dimension is too big to fit; no enlargment occurs, nor is
			/// any clipping performed.
			/// </summary>
			shrink = 3,
			/// <summary>
			/// Pages are divided into multiple tiles and clipped if either dimension is too
			/// big to fit.
			/// </summary>
			tileLarge = 4,
			/// <summary>
			/// Pages are divided into multiple tiles in all cases, instead of only being divided
			/// if clipping would occur. If a large page has to be divided into many small tiles, set
			/// tileScale to a value greater than
			/// 1.0 to scale the pages down and reduce the total number of tiles.
			/// </summary>
			tileAll = 5,
			/// <summary>
			/// Page multiples are printed, distributed uniformily across the print a specifed option page.
			/// Does not support booklets
			/// </summary>
			nUp = 6,
			/// <summary>
			/// Prints the document in booklet format. See JSBooklet class for details on how to
			/// setup the booklet properties.
			/// </summary>
			booklet = 7,
		};

		/// <summary>
		/// Indicates how the print dialog should behavior when printing.
		/// </summary>
		public enum InteractionLevelEnum
		{
			/// <summary>
			/// The print dialog is presented and a user may interact with it. This option is considered
			/// modal which means that their is a halt in further execution until the print dialog is
			/// dismissed.
			/// </summary>
			full = 1,
			/// <summary>
			/// The silent flag should be used by implementations that conform to 1.2F and previous
			/// releases. Implementations in 1.2F and previous releases recognized the old form of automatic
			/// printing, which allows text-only print commands without rotation. interactive =
			/// automatic means “use the old form of automatic printing.” (Note that silent and
			/// pageRange are incompatible.)
			/// </summary>
			automatic = 2,
			/// <summary>
			/// Automatic uses the old form of automatic printing.
			/// </summary>
			silent = 3,
		};

		/// <summary>
		/// Indicates which initial color filter to apply
		/// </summary>
		public enum ColorOverridesEnum
		{
			/// <summary>
			/// Do not filter the color in any way
			/// </summary>
			auto = 0,
			/// <summary>
			/// Filter the color to gray
			/// </summary>
			gray = 1,
			/// <summary>
			/// Filter the color to mono. This may require rastration of pages before printing
			/// </summary>
			mono = 2
		};

		/// <summary>
		/// Indicate which subsets of pages to print. Default to all pages.
		/// </summary>
		public enum SubsetsEnum
		{
			/// <summary>
			/// Print all pages
			/// </summary>
			all = -3,
			/// <summary>
			/// Print even numbered pages
			/// </summary>
			even = -5,
			/// <summary>
			/// Pring odd numbers pages
			/// </summary>
			odd = -4,
		};

		/// <summary>
		/// Indicates if tile marks should be printed on a given tile. This only applies
		/// when the booklet if not nil and the handling value is either
		/// HandlingEnum.booklet or HandlingEnum.nup.
		/// </summary>
		public enum TileMarksEnum
		{
			/// <summary>
			/// Print no marks
			/// </summary>
			none = 0,
			/// <summary>
			/// Print marks on the West side of the tile
			/// </summary>
			west = 1,
			/// <summary>
			/// Print marks on the East side of the tile
			/// </summary>
			east = 2,
		};

		/// <summary>
		/// Indicates booklet binding for placing a page. This indicates the the
		/// duplex will either be short edge (for left and right) or long edge (for leftTall and
		/// rightTall).
		/// </summary>
		public enum BindingBookletBindingsEnum
		{
			/// <summary>
			/// For a left bound booklet where the duplexing is on the short edge of the paper
			/// </summary>
			Left = 0,
			/// <summary>
			/// For a right bound booklet where the duplexing is on the short edge of the paper
			/// </summary>
			Right = 1,
			/// <summary>
			/// For a left bound booklet where the duplexing is on the long edge of the paper.
			/// </summary>
			LeftTall = 2,
			/// <summary>
			/// For a right bound booklet where the duplexing is on the long edge of the paper.
			/// </summary>
			RightTall = 3,
		};

		/// <summary>
		/// Indicates booklet duplex modes for how pages will composed on sequential pages.
		/// </summary>
		public enum BindingBookletDuplexModeEnum
		{
			/// <summary>
			/// Include both the front and back sides of the duplex pages. This is the normal
			/// setting.
			/// </summary>
			BothSides = 0,
			/// <summary>
			/// Include only the front side. Booklet pages correspond to every other set of pages
			/// that the pages property would specify. Odd pages are printed if odd pages are specified by the
			/// pages property. Otherwise even pages are printed.
			/// </summary>
			FrontSideOnly = 1,
			/// <summary>
			/// Include only the back side. Booklet pages correspond to every other set of pages
			/// that the pages property would specify. Even pages are printed if even pages are
			/// specified by the pages parameters; otherwise odd pages are printed.
			/// </summary>
			BackSideOnly = 2,
		};

		/// <summary>
		/// Inidicates different raster behaviors when converting a PDF into the native format of the printer
		/// </summary>
		[System.Flags]
		public enum RasterFlagValuesEnum
		{
			/// <summary>
			/// Text appearance is forced to a filled outline. Text appearance is prebuilt into the
			/// raster image. This is a print when you view flag because it increases the quality of the
			/// printed text when the printer does not have a sufficient rip.
			/// </summary>
			textToOutline							= 1 << 0,
			/// <summary>
			/// Text appearance, with any graphic state parameters that affect the text appearance, is forced
			/// to a filled outline. Text appearance is prebuilt into the raster image. This
			/// is a print when you view flag because it increases the quality of the
			/// printed text when the printer does not have a sufficient rip.
			/// </summary>
			strokesToOutline						= 1 << 1,
			/// <summary>
			/// You must supply the following flags if you want complex clipping to work on this driver.
			/// </summary>
			allowComplexClip						= 1 << 2,
			/// <summary>
			/// Copy the printer overprint simulation setting (GS parameter) from Acrobat to definition
			/// </summary>
			preserveOverprint						= 1 << 3,
		};

		/// <summary>
		/// Indicates which settings to use.
		/// </summary>
		public enum UsagesEnum
		{
			/// <summary>
			/// Use the preference settings from the printer.
			/// </summary>
			auto = 0,
			/// <summary>
			/// Use the CRD
			/// </summary>
			use = 1,
			/// <summary>
			/// Don't use the CRD
			/// </summary>
			noUse = 2
		};

		private bool						mbBinaryOK;
		private int							miBitmapDPI;
		private JSBooklet					moBooklet;
		private ColorOverridesEnum			musSetting;
		private string						msColorProfile;
		private bool						mbDownloadFarEastFonts;
		private string						msFileName;
		private int							miFirstPage;
		private FlagsValuesEnum				mjFlags;
		private FontPoliciesEnum			musFonts;
		private int							miGradientDPI;
		private InteractionLevelEnum		musInteract;
		private int							miLastPage;
		private bool						mbNUpAutoRotate;
		private int							miNUpNumPagesH;
		private int							miNUpNumPagesV;
		private bool						mbNUpPageBorder;
		private NUpPageOrdersEnum			musNUpPageOrder;
		private HandlingEnum				musHandle;
		private SubsetsEnum					musPageSubset;
		private bool						mbPrintAsImage;
		private PrintContentsEnum			musPrintContent;
		private string						msPrinterName;
		private int							miPSLevel;
		private RasterFlagValuesEnum		mjRasterFlags;
		private bool						mbReversePages;
		private bool						mbTitleLabel;
		private TileMarksEnum				musTileMark;
		private int							miTileOverlap;
		private float						mfTileScale;
		private int							miTransparencyLevel;
		private UsagesEnum					musPrinterCRD;
		private UsagesEnum					musUseT1Conversion;
		private JSDoc						mDoc;

		/// <summary>
		/// Constructs a new JSPrintParams
		/// </summary>
		/// <param name="pJSDoc">
		/// The document of which this will print params will belong.
		/// </param>
		public JSPrintParams( JSDoc pJSDoc )
		{
			// The owning document is kept so this object stays tied to the document it was made
			// for.
			mDoc				= pJSDoc;

			mbBinaryOK			= true;
			// Bitmaps default to 300 DPI and gradients to 150 DPI, so gradients are rasterised at
			// half the bitmap resolution.
			miBitmapDPI			= 300;
			// The booklet stays null until a script reads or assigns it.
			moBooklet			= null;
			musSetting			= ColorOverridesEnum.auto;
			// This is the profile name reported to scripts until they assign one.
			msColorProfile		= "Printer/PostScript Color Management";
			mbDownloadFarEastFonts = true;
			msFileName			= "";
			// FirstPage is zero-based, matching LastPage, so the default range covers every page.
			miFirstPage			= 0;
			// NONE is 0, which has no bits set. Flag tests with a bit mask therefore see every
			// flag as off until a script assigns flags.
			mjFlags				= FlagsValuesEnum.NONE;
			musFonts			= FontPoliciesEnum.pageRange;
			miGradientDPI		= 150;
			musInteract			= InteractionLevelEnum.full;
			// Pages are counted from zero, so LastPage is the highest page index. A three-page
			// document gives 0 to 2. An empty document gives -1, which sits below FirstPage.
			miLastPage			= pJSDoc.Document.DocCatalog.Pages.Count - 1;
			mbNUpAutoRotate		= false;
			// A 2 by 2 grid puts four pages on each sheet when handling is nUp.
			miNUpNumPagesH		= 2;
			miNUpNumPagesV		= 2;
			mbNUpPageBorder		= false;
			musNUpPageOrder		= NUpPageOrdersEnum.Horizontal;
			// fit is the default, so N-up and booklet layouts apply only after a script changes
			// pageHandling.
			musHandle			= HandlingEnum.fit;
			musPageSubset		= SubsetsEnum.all;
			mbPrintAsImage		= false;	
			musPrintContent		= PrintContentsEnum.doc;
			msPrinterName		= "";
			// The default is PostScript level 3. This field only records the level, while the
			// output format is chosen elsewhere.
			miPSLevel			= 3;
			// preserveOverprint alone is on by default, which is raster flag value 8.
			mjRasterFlags		= RasterFlagValuesEnum.preserveOverprint;
			mbReversePages		= false;
			mbTitleLabel		= false;
			musTileMark			= TileMarksEnum.none;
			miTileOverlap		= 0;
			// A tile scale of 1.0 leaves tiles at page size. Values above 1.0 shrink pages so that
			// fewer tiles are needed.
			mfTileScale			= 1.0f;
			// 75 is a whole-number percentage, not a fraction, so it means 75 percent.
			miTransparencyLevel = 75;
			musPrinterCRD		= UsagesEnum.auto;
			musUseT1Conversion	= UsagesEnum.auto;
		}


		/// <summary>
		/// Gets whether or not to send data to the printer in binary format. If true,
		/// send binary data. Binary data is more compact than ASCII. Set to false
		/// to use ASCII encoding.
		/// </summary>
		public bool BinaryOK
		{
			// The public properties are read-only. Only scripts, through the setters, change the
			// values the host prints with.
			get{ return mbBinaryOK; }
		}

		/// <summary>
		/// Gets the desired resolution of the image printed.
		/// </summary>
		public int BitmapDPI
		{
			get{ return miBitmapDPI; }
		}

		/// <summary>
		/// Gets the booklet parameters to use whenever printing in a booklet format.
		/// </summary>
		public JSBooklet Booklet
		{
			get{ return moBooklet; }
		}

		/// <summary>
		/// Indicates the filtering to use before sending PDF to the printer.
		/// </summary>
		public ColorOverridesEnum	ColorOverride
		{
			get { return musSetting; }
		}

		/// <summary>
		/// Gets the color profile to use when converting the colors.
		/// </summary>
		public string	ColorProfile
		{
			get { return msColorProfile; }
		}

		/// <summary>
		/// Gets whether to download far east fonts when rendering
		/// </summary>
		public bool DownloadFarEastFonts
		{
			get { return mbDownloadFarEastFonts; }
		}

		/// <summary>
		/// Gets the file with which to print to. If empty the default printer is used.
		/// </summary>
		public string FileName
		{
			get { return msFileName; }
		}

		/// <summary>
		/// gets the first page to print. Inclusive.
		/// </summary>
		public int FirstPage
		{
			get { return miFirstPage; }
		}

		/// <summary>
		/// Gets the printing flags to be used
		/// </summary>
		public FlagsValuesEnum Flags
		{
			get { return mjFlags; }
		}

		/// <summary>
		/// Gets the policy of when to embed font information.
		/// </summary>
		public FontPoliciesEnum FontPolicy
		{
			get { return musFonts; }
		}

		/// <summary>
		/// Gets the desired resolution of the gradients printed.
		/// </summary>
		public int GrandientDPI
		{
			// The property name is spelled GrandientDPI, but it returns the gradient resolution
			// set by the gradientDPI script property.
			get { return miGradientDPI; }
		}

		/// <summary>
		/// Gets the interaction level showing the the print dialog.
		/// </summary>
		public InteractionLevelEnum	Interactive
		{
			get { return musInteract; }
		}

		/// <summary>
		/// Gets the last page to print inclusive.
		/// </summary>
		public int LastPage
		{
			get { return miLastPage; }
		}

		/// <summary>
		/// Gets whether to automatically rotate each of the pages including when
		/// generating N Up pages. For non-N Up document, this could be somewhat experiemental.
		/// It is recommended to have this false and use the rotateit script.
		/// </summary>
		public bool NUpAutoRotate
		{
			get { return mbNUpAutoRotate; }
		}

		/// <summary>
		/// Gets the N Up horizontal page dimension.
		/// </summary>
		public int NUpNumPagesH
		{
			get { return miNUpNumPagesH; }
		}

		/// <summary>
		/// Gets the N Up vertical page dimension
		/// </summary>
		public int NUpNumPagesV
		{
			get { return miNUpNumPagesV; }
		}

		/// <summary>
		/// Gets whether to add borders to each of the N up pages.
		/// </summary>
		public bool NUpPageBorder
		{
			get { return mbNUpPageBorder; }
		}

		/// <summary>
		/// Gets the order in which the N Up pages are placed.
		/// </summary>
		public NUpPageOrdersEnum NUpPageOrder
		{
			get { return musNUpPageOrder; }
		}

		/// <summary>
		/// Gets how the page handling when printing.
		/// </summary>
		public HandlingEnum PageHandling
		{
			get { return musHandle; }
		}

		/// <summary>
		/// Gets which page subset to print.
		/// </summary>
		public SubsetsEnum PageSubset
		{
			get { return musPageSubset; }
		}

		/// <summary>
		/// Gets whether or not print the page as an image. This raster the pages
		/// and print them as images.
		/// </summary>
		public bool PrintAsImage
		{
			get { return mbPrintAsImage; }
		}

		/// <summary>
		/// Get what to print out. This affects the inclusion of markups when printing.
		/// </summary>
		public PrintContentsEnum PrintContent
		{
			get { return musPrintContent; }
		}

		/// <summary>
		/// gets the printer's name. Empty indicates use the system default printer.
		/// </summary>
		public string PrinterName
		{
			get { return msPrinterName; }
		}

		/// <summary>
		/// Gets the PostScript Language level of the printer. This does not determine if
		/// the printer will be using PostScript, setting the output flags to Acrobat_Image
		/// will do that part.
		/// </summary>
		public int PsLevel
		{
			get { return miPSLevel; }
		}

		/// <summary>
		/// Get the raster flags settings.
		/// </summary>
		public RasterFlagValuesEnum RasterFlags
		{
			get { return mjRasterFlags; }
		}

		/// <summary>
		/// Gets whether to reverse the pages when printing. If document has three pages 1,2,3
		/// the reverse order will be 3,2,1
		/// </summary>
		public bool ReversePages
		{
			get { return mbReversePages; }
		}

		/// <summary>
		/// Gets whether or not print a tile label. 
		/// </summary>
		/// <remarks>
		/// This will add page break information to the tile on which it was tiled.
		/// </remarks>
		public bool TitleLabel
		{
			// This returns the value scripts set through tileLabel.
			get { return mbTitleLabel; }
		}

		/// <summary>
		/// Gets what tile marks to use on any printed pages. 
		/// </summary>
		public TileMarksEnum TileMark
		{
			get { return musTileMark; }
		}

		/// <summary>
		/// Gets the amount of overlap to use when scaling.
		/// </summary>
		public int TileOverlap
		{
			get { return miTileOverlap; }
		}

		/// <summary>
		/// Gets the tile scale size.
		/// </summary>
		public float TileScale
		{
			get { return mfTileScale; }
		}

		/// <summary>
		/// Gets the opacity of the watermark. This takes in a percentage as an integer.
		/// 3 percentage becomes 3.
		/// </summary>
		public int TransparencyLevel
		{
			get { return miTransparencyLevel; }
		}

		/// <summary>
		/// Gets whether or not the files should be sent to the printer. Defaults to auto.
		/// </summary>
		public UsagesEnum UsePrinterCRD
		{
			get{ return musPrinterCRD; }
		}

		/// <summary>
		/// Gets whether or not t1 convert should be performed. Defaults to auto.
		/// </summary>
		public UsagesEnum UseT1Conversion
		{
			get { return musUseT1Conversion; }
		}
	
		/// <summary>
		/// This name is the script class name for the object, and it differs from the .NET class
		/// name.
		/// </summary>
		protected override string ClassName
		{
			get{ return "PrintParams"; }
		}

		/// <summary>
		/// Every script property is registered with a getter and a setter, so all of them are both
		/// readable and writable from scripts.
		/// </summary>
		protected override bool BuildProperties()
		{
			// The script name is case-sensitive and differs from the .NET property names. For
			// example, tileLabel maps to the TitleLabel field.
			base.BuildProperty( new JavaScriptEngine.JS_PropertyDelegate( X2F_binaryOK_Getter ),
				new JavaScriptEngine.JS_PropertyDelegate( X2F_binaryOK_Setter ),
				"binaryOK", JSPROP_ENUMERATE );

			base.BuildProperty( new JavaScriptEngine.JS_PropertyDelegate( X2F_bitmapDPI_Getter ),
				new JavaScriptEngine.JS_PropertyDelegate( X2F_bitmapDPI_Setter ),
				"bitmapDPI", JSPROP_ENUMERATE );

			base.BuildProperty( new JavaScriptEngine.JS_PropertyDelegate( X2F_booklet_Getter ),
				new JavaScriptEngine.JS_PropertyDelegate( X2F_booklet_Setter ),
				"booklet", JSPROP_ENUMERATE );

			base.BuildProperty( new JavaScriptEngine.JS_PropertyDelegate( X2F_colorOverride_Getter ),
				new JavaScriptEngine.JS_PropertyDelegate( X2F_colorOverride_Setter ),
				"colorOverride", JSPROP_ENUMERATE );

			base.BuildProperty( new JavaScriptEngine.JS_PropertyDelegate( X2F_colorProfile_Getter ),
				new JavaScriptEngine.JS_PropertyDelegate( X2F_colorProfile_Setter ),
				"colorProfile", JSPROP_ENUMERATE );

			base.BuildProperty( new JavaScriptEngine.JS_PropertyDelegate( X2F_downloadFarEastFonts_Getter ),
				new JavaScriptEngine.JS_PropertyDelegate( X2F_downloadFarEastFonts_Setter ),
				"downloadFarEastFonts", JSPROP_ENUMERATE );

			base.BuildProperty( new JavaScriptEngine.JS_PropertyDelegate( X2F_fileName_Getter ),
				new JavaScriptEngine.JS_PropertyDelegate( X2F_fileName_Setter ),
				"fileName", JSPROP_ENUMERATE );

			base.BuildProperty( new JavaScriptEngine.JS_PropertyDelegate( X2F_firstPage_Getter ),
				new JavaScriptEngine.JS_PropertyDelegate( X2F_firstPage_Setter ),
				"firstPage", JSPROP_ENUMERATE );

			base.BuildProperty( new JavaScriptEngine.JS_PropertyDelegate( X2F_flags_Getter ),
				new JavaScriptEngine.JS_PropertyDelegate( X2F_flags_Setter ),
				"flags", JSPROP_ENUMERATE );

			base.BuildProperty( new JavaScriptEngine.JS_PropertyDelegate( X2F_fontPolicy_Getter ),
				new JavaScriptEngine.JS_PropertyDelegate( X2F_fontPolicy_Setter ),
				"fontPolicy", JSPROP_ENUMERATE );

			base.BuildProperty( new JavaScriptEngine.JS_PropertyDelegate( X2F_gradientDPI_Getter ),
				new JavaScriptEngine.JS_PropertyDelegate( X2F_gradientDPI_Setter ),
				"gradientDPI", JSPROP_ENUMERATE );

			base.BuildProperty( new JavaScriptEngine.JS_PropertyDelegate( X2F_interactive_Getter ),
				new JavaScriptEngine.JS_PropertyDelegate( X2F_interactive_Setter ),
				"interactive", JSPROP_ENUMERATE );

			base.BuildProperty( new JavaScriptEngine.JS_PropertyDelegate( X2F_lastPage_Getter ),
				new JavaScriptEngine.JS_PropertyDelegate( X2F_lastPage_Setter ),
				"lastPage", JSPROP_ENUMERATE );

			base.BuildProperty( new JavaScriptEngine.JS_PropertyDelegate( X2F_nUpAutoRotate_Getter ),
				new JavaScriptEngine.JS_PropertyDelegate( X2F_nUpAutoRotate_Setter ),
				"nUpAutoRotate", JSPROP_ENUMERATE );

			base.BuildProperty( new JavaScriptEngine.JS_PropertyDelegate( X2F_nUpNumPagesH_Getter ),
				new JavaScriptEngine.JS_PropertyDelegate( X2F_nUpNumPagesH_Setter ),
				"nUpNumPagesH", JSPROP_ENUMERATE );

			base.BuildProperty( new JavaScriptEngine.JS_PropertyDelegate( X2F_nUpNumPagesV_Getter ),
				new JavaScriptEngine.JS_PropertyDelegate( X2F_nUpNumPagesV_Setter ),
				"nUpNumPagesV", JSPROP_ENUMERATE );

			base.BuildProperty( new JavaScriptEngine.JS_PropertyDelegate( X2F_nUpPageBorder_Getter ),
				new JavaScriptEngine.JS_PropertyDelegate( X2F_nUpPageBorder_Setter ),
				"nUpPageBorder", JSPROP_ENUMERATE );

			base.BuildProperty( new JavaScriptEngine.JS_PropertyDelegate( X2F_nUpPageOrder_Getter ),
				new JavaScriptEngine.JS_PropertyDelegate( X2F_nUpPageOrder_Setter ),
				"nUpPageOrder", JSPROP_ENUMERATE );

			base.BuildProperty( new JavaScriptEngine.JS_PropertyDelegate( X2F_pageHandling_Getter ),
				new JavaScriptEngine.JS_PropertyDelegate( X2F_pageHandling_Setter ),
				"pageHandling", JSPROP_ENUMERATE );

			base.BuildProperty( new JavaScriptEngine.JS_PropertyDelegate( X2F_pageSubset_Getter ),
				new JavaScriptEngine.JS_PropertyDelegate( X2F_pageSubset_Setter ),
				"pageSubset", JSPROP_ENUMERATE );

			base.BuildProperty( new JavaScriptEngine.JS_PropertyDelegate( X2F_printAsImage_Getter ),
				new JavaScriptEngine.JS_PropertyDelegate( X2F_printAsImage_Setter ),
				"printAsImage", JSPROP_ENUMERATE );

			base.BuildProperty( new JavaScriptEngine.JS_PropertyDelegate( X2F_printContent_Getter ),
				new JavaScriptEngine.JS_PropertyDelegate( X2F_printContent_Setter ),
				"printContent", JSPROP_ENUMERATE );

			base.BuildProperty( new JavaScriptEngine.JS_PropertyDelegate( X2F_printerName_Getter ),
				new JavaScriptEngine.JS_PropertyDelegate( X2F_printerName_Setter ),
				"printerName", JSPROP_ENUMERATE );

			base.BuildProperty( new JavaScriptEngine.JS_PropertyDelegate( X2F_psLevel_Getter ),
				new JavaScriptEngine.JS_PropertyDelegate( X2F_psLevel_Setter ),
				"psLevel", JSPROP_ENUMERATE );

			base.BuildProperty( new JavaScriptEngine.JS_PropertyDelegate( X2F_rasterFlags_Getter ),
				new JavaScriptEngine.JS_PropertyDelegate( X2F_rasterFlags_Setter ),
				"rasterFlags", JSPROP_ENUMERATE );

			base.BuildProperty( new JavaScriptEngine.JS_PropertyDelegate( X2F_reversePages_Getter ),
				new JavaScriptEngine.JS_PropertyDelegate( X2F_reversePages_Setter ),
				"reversePages", JSPROP_ENUMERATE );

			// The script name is tileLabel, while the backing field and the .NET property are
			// spelled TitleLabel.
			base.BuildProperty( new JavaScriptEngine.JS_PropertyDelegate( X2F_tileLabel_Getter ),
				new JavaScriptEngine.JS_PropertyDelegate( X2F_tileLabel_Setter ),
				"tileLabel", JSPROP_ENUMERATE );

			base.BuildProperty( new JavaScriptEngine.JS_PropertyDelegate( X2F_tileMark_Getter ),
				new JavaScriptEngine.JS_PropertyDelegate( X2F_tileMark_Setter ),
				"tileMark", JSPROP_ENUMERATE );

			base.BuildProperty( new JavaScriptEngine.JS_PropertyDelegate( X2F_tileOverlap_Getter ),
				new JavaScriptEngine.JS_PropertyDelegate( X2F_tileOverlap_Setter ),
				"tileOverlap", JSPROP_ENUMERATE );

			base.BuildProperty( new JavaScriptEngine.JS_PropertyDelegate( X2F_tileScale_Getter ),
				new JavaScriptEngine.JS_PropertyDelegate( X2F_tileScale_Setter ),
				"tileScale", JSPROP_ENUMERATE );

			base.BuildProperty( new JavaScriptEngine.JS_PropertyDelegate( X2F_transparencyLevel_Getter ),
				new JavaScriptEngine.JS_PropertyDelegate( X2F_transparencyLevel_Setter ),
				"transparencyLevel", JSPROP_ENUMERATE );

			base.BuildProperty( new JavaScriptEngine.JS_PropertyDelegate( X2F_usePrinterCRD_Getter ),
				new JavaScriptEngine.JS_PropertyDelegate( X2F_usePrinterCRD_Setter ),
				"usePrinterCRD", JSPROP_ENUMERATE );

			base.BuildProperty( new JavaScriptEngine.JS_PropertyDelegate( X2F_useT1Conversion_Getter ),
				new JavaScriptEngine.JS_PropertyDelegate( X2F_useT1Conversion_Setter ),
				"useT1Conversion", JSPROP_ENUMERATE );

			// The finalizer runs once, after every property has been added, so that the whole set
			// is registered together.
			base.BuildPropertiesFinalizer();

			// Returning true reports that the property table was built.
			return true;
		}



		private bool X2F_binaryOK_Getter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			// The getters never fail, and each one returns the current field as a jsval.
			vpResult = JavaScriptEngine.BOOLEAN_TO_JSVAL( mbBinaryOK );
			return true;
		}

		private bool X2F_binaryOK_Setter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			{
				// The script value is converted to a bool with no type check, and the call always
				// reports success to the engine.
				mbBinaryOK = JavaScriptEngine.JSVAL_TO_BOOLEAN( vpResult );
				return true;
			}
		}

		private bool X2F_bitmapDPI_Getter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			vpResult = JavaScriptEngine.INT_TO_JSVAL( miBitmapDPI );
			return true;
		}

		private bool X2F_bitmapDPI_Setter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			{
				// Numbers are read as int jsvals, so a fractional DPI from a script does not keep
				// its fraction.
				miBitmapDPI = JavaScriptEngine.JSVAL_TO_INT( vpResult );
				return true;
			}
		}

		private bool X2F_booklet_Getter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			// The booklet is created on first read, so a script that never reads or assigns it
			// leaves Booklet null for the host.
			if( moBooklet == null )
			{
				moBooklet = new JSBooklet();
				
				// The new native object is made in this script context, so the booklet handed back
				// belongs to the caller's context.
				IntPtr vpBooklet = moBooklet.JSNewObject( vpCX, System.IntPtr.Zero, System.IntPtr.Zero );

				// When the engine yields no object, the script gets null instead of a pointer to
				// nothing.
				if( vpBooklet == System.IntPtr.Zero )
				{
					vpResult = JavaScriptEngine.JSVAL_NULL;
					return true;
				}	

				vpResult = JavaScriptEngine.OBJECT_TO_JSVAL( vpBooklet );
			}
			else
				vpResult = JavaScriptEngine.OBJECT_TO_JSVAL( this.moBooklet.Pointer );

			return true;
		}

		private bool X2F_booklet_Setter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			{
				// The assigned value is read as an object, and its four fields are copied into a
				// fresh JSBooklet. Later edits to the script's own object are not seen here.
				IntPtr vpBooklet = JavaScriptEngine.JSVAL_TO_OBJECT( vpResult );
				if( vpBooklet == System.IntPtr.Zero )
				{
					moBooklet = null;
					return true;
				}
				// The old booklet is replaced, not updated, so earlier references held by scripts
				// no longer reach the settings used for printing.
				moBooklet = new JSBooklet( vpCX, vpBooklet );
				return true;
			}
		}

		private bool X2F_colorOverride_Getter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			vpResult = JavaScriptEngine.INT_TO_JSVAL( (int)musSetting );
			return true;
		}

		private bool X2F_colorOverride_Setter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			{
				// The cast does not check the range, so values outside colorOverrides are stored
				// and handed back as given.
				musSetting = (ColorOverridesEnum)JavaScriptEngine.JSVAL_TO_INT( vpResult );
				return true;
			}
		}

		private bool X2F_colorProfile_Getter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			// The string length is passed in UTF-16 code units from the .NET string, so the copy
			// holds exactly the characters of msColorProfile. This is non-null because the
			// constructor sets it and the setter assigns the converted result.
			IntPtr vpString = JavaScriptEngine.JS_NewUCStringCopyN( vpCX, msColorProfile, Convert.ToUInt32( msColorProfile.Length ) );
			vpResult = JavaScriptEngine.STRING_TO_JSVAL( vpString );
			return true;
		}

		private bool X2F_colorProfile_Setter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			{
				// Any script value is first converted to a string, so assigning a number stores
				// its text form.
				IntPtr vpString = JavaScriptEngine.JS_ValueToString( vpCX, vpResult );
				msColorProfile = JavaScriptEngine.JS_GetStringBytes( vpString );
				return true;
			}
		}

		private bool X2F_downloadFarEastFonts_Getter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			vpResult = JavaScriptEngine.BOOLEAN_TO_JSVAL( mbDownloadFarEastFonts );
			return true;
		}

		private bool X2F_downloadFarEastFonts_Setter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			{
				mbDownloadFarEastFonts = JavaScriptEngine.JSVAL_TO_BOOLEAN( vpResult );
				return true;
			}
		}

		private bool X2F_fileName_Getter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			// An empty file name gives an empty script string, which the summary takes to mean the
			// default printer.
			IntPtr vpString = JavaScriptEngine.JS_NewUCStringCopyN( vpCX, msFileName, Convert.ToUInt32( msFileName.Length ) );
			vpResult = JavaScriptEngine.STRING_TO_JSVAL( vpString );
			return true;
		}

		private bool X2F_fileName_Setter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			{
				IntPtr vpString = JavaScriptEngine.JS_ValueToString( vpCX, vpResult );
				msFileName = JavaScriptEngine.JS_GetStringBytes( vpString );
				return true;
			}
		}

		private bool X2F_firstPage_Getter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			vpResult = JavaScriptEngine.INT_TO_JSVAL( miFirstPage );
			return true;
		}

		private bool X2F_firstPage_Setter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			{
				// FirstPage is not checked against LastPage or the page count, so any integer is
				// accepted.
				miFirstPage = JavaScriptEngine.JSVAL_TO_INT( vpResult );
				return true;
			}
		}

		private bool X2F_flags_Getter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			// Flags go out as the raw int, so the default reads as 0 in scripts.
			vpResult = JavaScriptEngine.INT_TO_JSVAL( (int)mjFlags );
			return true;
		}

		private bool X2F_flags_Setter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			{
				// Whatever integer a script gives is cast straight to the flag enum. Combined
				// bits, for example suppressBG | suppressCenter = 16 + 256 = 272, are kept as one
				// value.
				mjFlags = (FlagsValuesEnum)JavaScriptEngine.JSVAL_TO_INT( vpResult );
				return true;
			}
		}

		private bool X2F_fontPolicy_Getter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			vpResult = JavaScriptEngine.INT_TO_JSVAL( (int)musFonts );
			return true;
		}

		private bool X2F_fontPolicy_Setter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			{
				musFonts = (FontPoliciesEnum)JavaScriptEngine.JSVAL_TO_INT( vpResult );
				return true;
			}
		}

		private bool X2F_gradientDPI_Getter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			vpResult = JavaScriptEngine.INT_TO_JSVAL( miGradientDPI );
			return true;
		}

		private bool X2F_gradientDPI_Setter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			{
				miGradientDPI = JavaScriptEngine.JSVAL_TO_INT( vpResult );
				return true;
			}
		}

		private bool X2F_interactive_Getter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			vpResult = JavaScriptEngine.INT_TO_JSVAL( (int)musInteract );
			return true;
		}

		private bool X2F_interactive_Setter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			{
				musInteract = (InteractionLevelEnum)JavaScriptEngine.JSVAL_TO_INT( vpResult );
				return true;
			}
		}

		private bool X2F_lastPage_Getter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			vpResult = JavaScriptEngine.INT_TO_JSVAL( miLastPage );
			return true;
		}

		private bool X2F_lastPage_Setter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			{
				// LastPage is not clamped to the document's page count.
				miLastPage = JavaScriptEngine.JSVAL_TO_INT( vpResult );
				return true;
			}
		}

		private bool X2F_nUpAutoRotate_Getter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			vpResult = JavaScriptEngine.BOOLEAN_TO_JSVAL( mbNUpAutoRotate );
			return true;
		}

		private bool X2F_nUpAutoRotate_Setter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			{
				mbNUpAutoRotate = JavaScriptEngine.JSVAL_TO_BOOLEAN( vpResult );
				return true;
			}
		}

		private bool X2F_nUpPageBorder_Getter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			vpResult = JavaScriptEngine.BOOLEAN_TO_JSVAL( mbNUpPageBorder );
			return true;
		}

		private bool X2F_nUpPageBorder_Setter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			{
				mbNUpPageBorder = JavaScriptEngine.JSVAL_TO_BOOLEAN( vpResult );
				return true;
			}
		}

		private bool X2F_nUpNumPagesH_Getter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			vpResult = JavaScriptEngine.INT_TO_JSVAL( miNUpNumPagesH );
			return true;
		}

		private bool X2F_nUpNumPagesH_Setter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			{
				// A zero or negative grid size is stored as given.
				miNUpNumPagesH = JavaScriptEngine.JSVAL_TO_INT( vpResult );
				return true;
			}
		}

		private bool X2F_nUpNumPagesV_Getter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			vpResult = JavaScriptEngine.INT_TO_JSVAL( miNUpNumPagesV );
			return true;
		}

		private bool X2F_nUpNumPagesV_Setter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			{
				miNUpNumPagesV = JavaScriptEngine.JSVAL_TO_INT( vpResult );
				return true;
			}
		}

		private bool X2F_nUpPageOrder_Getter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			vpResult = JavaScriptEngine.INT_TO_JSVAL( (int)musNUpPageOrder );
			return true;
		}

		private bool X2F_nUpPageOrder_Setter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			{
				musNUpPageOrder = (NUpPageOrdersEnum)JavaScriptEngine.JSVAL_TO_INT( vpResult );
				return true;
			}
		}

		private bool X2F_pageHandling_Getter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			vpResult = JavaScriptEngine.INT_TO_JSVAL( (int)musHandle );
			return true;
		}

		private bool X2F_pageHandling_Setter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			{
				musHandle = (HandlingEnum)JavaScriptEngine.JSVAL_TO_INT( vpResult );
				return true;
			}
		}

		private bool X2F_pageSubset_Getter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			// The default subset reads as -3 in scripts, which is constants.subsets.all.
			vpResult = JavaScriptEngine.INT_TO_JSVAL( (int)musPageSubset );
			return true;
		}

		private bool X2F_pageSubset_Setter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			{
				// A non-negative number stored here is not one of the named subsets, which are all
				// negative.
				musPageSubset = (SubsetsEnum)JavaScriptEngine.JSVAL_TO_INT( vpResult );
				return true;
			}
		}

		private bool X2F_printAsImage_Getter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			vpResult = JavaScriptEngine.BOOLEAN_TO_JSVAL( mbPrintAsImage );
			return true;
		}

		private bool X2F_printAsImage_Setter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			{
				mbPrintAsImage = JavaScriptEngine.JSVAL_TO_BOOLEAN( vpResult );
				return true;
			}
		}

		private bool X2F_printContent_Getter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			vpResult = JavaScriptEngine.INT_TO_JSVAL( (int)musPrintContent );
			return true;
		}

		private bool X2F_printContent_Setter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			{
				musPrintContent = (PrintContentsEnum)JavaScriptEngine.JSVAL_TO_INT( vpResult );
				return true;
			}
		}

		private bool X2F_printerName_Getter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			// An empty name is kept as empty, which stands for the system default printer.
			IntPtr vpString = JavaScriptEngine.JS_NewUCStringCopyN( vpCX, msPrinterName, Convert.ToUInt32( msPrinterName.Length ) );
			vpResult = JavaScriptEngine.STRING_TO_JSVAL( vpString );
			return true;
		}

		private bool X2F_printerName_Setter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			{
				IntPtr vpString = JavaScriptEngine.JS_ValueToString( vpCX, vpResult );
				msPrinterName = JavaScriptEngine.JS_GetStringBytes( vpString );
				return true;
			}
		}

		private bool X2F_psLevel_Getter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			vpResult = JavaScriptEngine.INT_TO_JSVAL( miPSLevel );
			return true;
		}

		private bool X2F_psLevel_Setter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			{
				miPSLevel = JavaScriptEngine.JSVAL_TO_INT( vpResult );
				return true;
			}
		}

		private bool X2F_rasterFlags_Getter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			vpResult = JavaScriptEngine.INT_TO_JSVAL( (int)mjRasterFlags );
			return true;
		}

		private bool X2F_rasterFlags_Setter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			{
				// Raster flags are stored like Flags, so any OR of the published bits works.
				// textToOutline | preserveOverprint gives 1 + 8 = 9.
				mjRasterFlags = (RasterFlagValuesEnum)JavaScriptEngine.JSVAL_TO_INT( vpResult );
				return true;
			}
		}

		private bool X2F_reversePages_Getter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			vpResult = JavaScriptEngine.BOOLEAN_TO_JSVAL( mbReversePages );
			return true;
		}

		private bool X2F_reversePages_Setter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			{
				mbReversePages = JavaScriptEngine.JSVAL_TO_BOOLEAN( vpResult );
				return true;
			}
		}

		private bool X2F_tileLabel_Getter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			vpResult = JavaScriptEngine.BOOLEAN_TO_JSVAL( mbTitleLabel );
			return true;
		}

		private bool X2F_tileLabel_Setter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			{
				mbTitleLabel = JavaScriptEngine.JSVAL_TO_BOOLEAN( vpResult );
				return true;
			}
		}

		private bool X2F_tileMark_Getter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			vpResult = JavaScriptEngine.INT_TO_JSVAL( (int)musTileMark );
			return true;
		}

		private bool X2F_tileMark_Setter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			{
				musTileMark = (TileMarksEnum)JavaScriptEngine.JSVAL_TO_INT( vpResult );
				return true;
			}
		}

		private bool X2F_tileOverlap_Getter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			vpResult = JavaScriptEngine.INT_TO_JSVAL( miTileOverlap );
			return true;
		}

		private bool X2F_tileOverlap_Setter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			{
				miTileOverlap = JavaScriptEngine.JSVAL_TO_INT( vpResult );
				return true;
			}
		}

		private bool X2F_tileScale_Getter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			// tileScale is the only fractional property, so it goes out as a script number rather
			// than an int jsval.
			return JavaScriptEngine.JS_NewNumberValue( vpCX, this.mfTileScale, ref vpResult );
		}

		private bool X2F_tileScale_Setter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			{
				// dResult starts at 0, so a value that cannot be converted leaves TileScale at 0,
				// since the conversion result is not checked.
				double dResult = 0;
				JavaScriptEngine.JS_ValueToNumber( vpCX, vpResult, ref dResult );
				// The double is narrowed to float, so very precise values lose digits. For
				// example, 1.1 becomes about 1.10000002.
				this.mfTileScale = (float)dResult;

				return true;
			}
		}

		private bool X2F_transparencyLevel_Getter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			vpResult = JavaScriptEngine.INT_TO_JSVAL( miTransparencyLevel );
			return true;
		}

		private bool X2F_transparencyLevel_Setter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			{
				// The percentage is not clamped to 0 to 100.
				miTransparencyLevel = JavaScriptEngine.JSVAL_TO_INT( vpResult );
				return true;
			}
		}

		private bool X2F_usePrinterCRD_Getter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			vpResult = JavaScriptEngine.INT_TO_JSVAL( (int)musPrinterCRD );
			return true;
		}

		private bool X2F_usePrinterCRD_Setter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			{
				musPrinterCRD = (UsagesEnum)JavaScriptEngine.JSVAL_TO_INT( vpResult );
				return true;
			}
		}

		private bool X2F_useT1Conversion_Getter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			// Both usage getters return 0 to 2, as in the usages constants table.
			vpResult = JavaScriptEngine.INT_TO_JSVAL( (int)this.musUseT1Conversion );
			return true;
		}

		private bool X2F_useT1Conversion_Setter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
		{
			{
				musUseT1Conversion = (UsagesEnum)JavaScriptEngine.JSVAL_TO_INT( vpResult );
				return true;
			}
		}

		/// <summary>
		/// Defines all of the constant properties.
		/// </summary>
		internal void X2F_Constants(IntPtr vpCX)
		{
			IntPtr vpValue;
	
			// One constants object holds every table. Scripts read values such as
			// constants.handling.nUp and assign them to the matching property.
			IntPtr vpConstants = JavaScriptEngine.JS_NewObject( vpCX, System.IntPtr.Zero, System.IntPtr.Zero, System.IntPtr.Zero );
			vpValue = JavaScriptEngine.OBJECT_TO_JSVAL( vpConstants );
			// The table is attached to this object's own script instance, so the object must
			// already exist in the engine before this runs.
			JavaScriptEngine.JS_SetUCProperty( vpCX, this.m_oPointer, "constants", ref vpValue );

			// bookletBindings enumerator
			IntPtr vpBookletBindings = JavaScriptEngine.JS_NewObject( vpCX, System.IntPtr.Zero, System.IntPtr.Zero, System.IntPtr.Zero );
			vpValue = JavaScriptEngine.OBJECT_TO_JSVAL( vpBookletBindings );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpConstants, "bookletBindings", ref vpValue );

			// These numbers must match BindingBookletBindingsEnum. The setters cast raw integers,
			// so a mismatch would quietly pick a different binding.
			vpValue = JavaScriptEngine.INT_TO_JSVAL( 0 );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpBookletBindings, "Left", ref vpValue );
			vpValue = JavaScriptEngine.INT_TO_JSVAL( 1 );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpBookletBindings, "Right", ref vpValue );
			vpValue = JavaScriptEngine.INT_TO_JSVAL( 2 );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpBookletBindings, "LeftTall", ref vpValue );
			vpValue = JavaScriptEngine.INT_TO_JSVAL( 3 );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpBookletBindings, "RightTall", ref vpValue );

			// duplex mode for booklets
			IntPtr vpBookletDuplexMode = JavaScriptEngine.JS_NewObject( vpCX, System.IntPtr.Zero, System.IntPtr.Zero, System.IntPtr.Zero );
			vpValue = JavaScriptEngine.OBJECT_TO_JSVAL( vpBookletDuplexMode );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpConstants, "bookletDuplexMode", ref vpValue );
			// The values match BindingBookletDuplexModeEnum, with BothSides as 0 so it equals the
			// booklet default.
			vpValue = JavaScriptEngine.INT_TO_JSVAL( 0 );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpBookletDuplexMode, "BothSides", ref vpValue );
			vpValue = JavaScriptEngine.INT_TO_JSVAL( 1 );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpBookletDuplexMode, "FrontSideOnly", ref vpValue );
			vpValue = JavaScriptEngine.INT_TO_JSVAL( 2 );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpBookletDuplexMode, "BackSideOnly", ref vpValue );

			// colorOverrides enumerator
			IntPtr vpColorOverrides = JavaScriptEngine.JS_NewObject( vpCX, System.IntPtr.Zero, System.IntPtr.Zero, System.IntPtr.Zero );
			vpValue = JavaScriptEngine.OBJECT_TO_JSVAL( vpColorOverrides );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpConstants, "colorOverrides", ref vpValue );

			// The values match ColorOverridesEnum, and auto is 0, the value set in the
			// constructor.
			vpValue = JavaScriptEngine.INT_TO_JSVAL( 0 );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpColorOverrides, "auto", ref vpValue );
			vpValue = JavaScriptEngine.INT_TO_JSVAL( 1 );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpColorOverrides, "gray", ref vpValue );
			vpValue = JavaScriptEngine.INT_TO_JSVAL( 2 );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpColorOverrides, "mono", ref vpValue );

			// fontPolicies enumerator 
			IntPtr vpFontPolicies = JavaScriptEngine.JS_NewObject( vpCX, System.IntPtr.Zero, System.IntPtr.Zero, System.IntPtr.Zero );
			vpValue = JavaScriptEngine.OBJECT_TO_JSVAL( vpFontPolicies );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpConstants, "fontPolicies", ref vpValue );

			// The values match FontPoliciesEnum. pageRange is 1 and is the constructor default.
			vpValue = JavaScriptEngine.INT_TO_JSVAL( 0 );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpFontPolicies, "jobStart", ref vpValue );
			vpValue = JavaScriptEngine.INT_TO_JSVAL( 1 );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpFontPolicies, "pageRange", ref vpValue );
			vpValue = JavaScriptEngine.INT_TO_JSVAL( 2 );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpFontPolicies, "everyPage", ref vpValue );

			// enumerator for page handling
			IntPtr vpHandling = JavaScriptEngine.JS_NewObject( vpCX, System.IntPtr.Zero, System.IntPtr.Zero, System.IntPtr.Zero );
			vpValue = JavaScriptEngine.OBJECT_TO_JSVAL( vpHandling );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpConstants, "handling", ref vpValue );

			// Handling starts at 1, not 0, to match HandlingEnum. A script that assigns 0 stores a
			// value that no named handling has.
			vpValue = JavaScriptEngine.INT_TO_JSVAL( 1 );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpHandling, "none", ref vpValue );
			vpValue = JavaScriptEngine.INT_TO_JSVAL( 2 );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpHandling, "fit", ref vpValue );
			vpValue = JavaScriptEngine.INT_TO_JSVAL( 3 );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpHandling, "shrink", ref vpValue );
			vpValue = JavaScriptEngine.INT_TO_JSVAL( 4 );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpHandling, "tileLarge", ref vpValue );
			vpValue = JavaScriptEngine.INT_TO_JSVAL( 5 );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpHandling, "tileAll", ref vpValue );
			vpValue = JavaScriptEngine.INT_TO_JSVAL( 6 );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpHandling, "nUp", ref vpValue );
			vpValue = JavaScriptEngine.INT_TO_JSVAL( 7 );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpHandling, "booklet", ref vpValue );

			// enumerator for interaction levels
			IntPtr vpInteraction = JavaScriptEngine.JS_NewObject( vpCX, System.IntPtr.Zero, System.IntPtr.Zero, System.IntPtr.Zero );
			vpValue = JavaScriptEngine.OBJECT_TO_JSVAL( vpInteraction );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpConstants, "interactionLevel", ref vpValue );

			// The values match InteractionLevelEnum, starting at 1, with full as the default.
			vpValue = JavaScriptEngine.INT_TO_JSVAL( 1 );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpInteraction, "full", ref vpValue );
			vpValue = JavaScriptEngine.INT_TO_JSVAL( 2 );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpInteraction, "automatic", ref vpValue );
			vpValue = JavaScriptEngine.INT_TO_JSVAL( 3 );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpInteraction, "silent", ref vpValue );

			// enumerator for NUp print page ordering
			IntPtr vpNUpOrders = JavaScriptEngine.JS_NewObject( vpCX, System.IntPtr.Zero, System.IntPtr.Zero, System.IntPtr.Zero );
			vpValue = JavaScriptEngine.OBJECT_TO_JSVAL( vpNUpOrders );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpConstants, "nUpPageOrders", ref vpValue );

			// The values match NUpPageOrdersEnum, starting at 1.
			vpValue = JavaScriptEngine.INT_TO_JSVAL( 1 );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpNUpOrders, "Horizontal", ref vpValue );
			vpValue = JavaScriptEngine.INT_TO_JSVAL( 2 );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpNUpOrders, "HorizontalReversed", ref vpValue );
			vpValue = JavaScriptEngine.INT_TO_JSVAL( 3 );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpNUpOrders, "Vertical", ref vpValue );

			// enumerator for print content
			IntPtr vpContent = JavaScriptEngine.JS_NewObject( vpCX, System.IntPtr.Zero, System.IntPtr.Zero, System.IntPtr.Zero );
			vpValue = JavaScriptEngine.OBJECT_TO_JSVAL( vpContent );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpConstants, "printContents", ref vpValue );

			// The values match PrintContentsEnum, starting at 1.
			vpValue = JavaScriptEngine.INT_TO_JSVAL( 1 );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpContent, "doc", ref vpValue );
			vpValue = JavaScriptEngine.INT_TO_JSVAL( 2 );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpContent, "docAndComments", ref vpValue );
			vpValue = JavaScriptEngine.INT_TO_JSVAL( 3 );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpContent, "formFieldsOnly", ref vpValue );

			// enumerator for flags
			IntPtr vpFlags = JavaScriptEngine.JS_NewObject( vpCX, System.IntPtr.Zero, System.IntPtr.Zero, System.IntPtr.Zero );
			vpValue = JavaScriptEngine.OBJECT_TO_JSVAL( vpFlags );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpConstants, "flagValues", ref vpValue );

			// Each flag is one bit, and the shifts must match FlagsValuesEnum. Bits 1, 9, 11 to 16
			// and 20 are not published. NONE is not published either, so scripts have no table
			// entry for 0.
			vpValue = JavaScriptEngine.INT_TO_JSVAL( 1 << 17 );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpFlags, "applyOverPrint", ref vpValue );
			vpValue = JavaScriptEngine.INT_TO_JSVAL( 1 << 21 );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpFlags, "applySoftProofSettings", ref vpValue );
			vpValue = JavaScriptEngine.INT_TO_JSVAL( 1 << 18 );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpFlags, "applyWorkingColorSpaces", ref vpValue );
			vpValue = JavaScriptEngine.INT_TO_JSVAL( 1 << 0 );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpFlags, "emitHalftones", ref vpValue );
			vpValue = JavaScriptEngine.INT_TO_JSVAL( 1 << 19 );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpFlags, "emitPostScriptXObjects", ref vpValue );
			vpValue = JavaScriptEngine.INT_TO_JSVAL( 1 << 22 );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpFlags, "emitFormsAsPSForms", ref vpValue );
			vpValue = JavaScriptEngine.INT_TO_JSVAL( 1 << 23 );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpFlags, "maxJP2KRes", ref vpValue );
			vpValue = JavaScriptEngine.INT_TO_JSVAL( 1 << 10 );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpFlags, "setPageSize", ref vpValue );
			vpValue = JavaScriptEngine.INT_TO_JSVAL( 1 << 4 );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpFlags, "suppressBG", ref vpValue );
			vpValue = JavaScriptEngine.INT_TO_JSVAL( 1 << 8 );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpFlags, "suppressCenter", ref vpValue );
			vpValue = JavaScriptEngine.INT_TO_JSVAL( 1 << 6 );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpFlags, "suppressCJKFontSubst", ref vpValue );
			vpValue = JavaScriptEngine.INT_TO_JSVAL( 1 << 2 );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpFlags, "suppressCropClip", ref vpValue );
			vpValue = JavaScriptEngine.INT_TO_JSVAL( 1 << 7 );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpFlags, "suppressRotate", ref vpValue );
			vpValue = JavaScriptEngine.INT_TO_JSVAL( 1 << 3 );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpFlags, "suppressTransfer", ref vpValue );
			vpValue = JavaScriptEngine.INT_TO_JSVAL( 1 << 5 );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpFlags, "suppressUCR", ref vpValue );
			vpValue = JavaScriptEngine.INT_TO_JSVAL( 1 << 24 );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpFlags, "useTrapAnnots", ref vpValue );
			vpValue = JavaScriptEngine.INT_TO_JSVAL( 1 << 25 );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpFlags, "usePrintersMarks", ref vpValue );

			// enumerator for raster flag values
			IntPtr vpRasterFlags = JavaScriptEngine.JS_NewObject( vpCX, System.IntPtr.Zero, System.IntPtr.Zero, System.IntPtr.Zero );
			vpValue = JavaScriptEngine.OBJECT_TO_JSVAL( vpRasterFlags );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpConstants, "rasterFlagValues", ref vpValue );

			// The four raster bits are 1, 2, 4 and 8, matching RasterFlagValuesEnum.
			vpValue = JavaScriptEngine.INT_TO_JSVAL( 1 << 0 );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpRasterFlags, "textToOutline", ref vpValue );
			vpValue = JavaScriptEngine.INT_TO_JSVAL( 1 << 1 );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpRasterFlags, "strokesToOutline", ref vpValue );
			vpValue = JavaScriptEngine.INT_TO_JSVAL( 1 << 2 );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpRasterFlags, "allowComplexClip", ref vpValue );
			vpValue = JavaScriptEngine.INT_TO_JSVAL( 1 << 3 );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpRasterFlags, "preserveOverprint", ref vpValue );
			
			// enumerator for page subsets
			IntPtr vpSubSets = JavaScriptEngine.JS_NewObject( vpCX, System.IntPtr.Zero, System.IntPtr.Zero, System.IntPtr.Zero );
			vpValue = JavaScriptEngine.OBJECT_TO_JSVAL( vpSubSets );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpConstants, "subsets", ref vpValue );

			// Subsets are negative: all is -3, odd is -4 and even is -5. This keeps them apart
			// from page numbers, which are zero or more. The table lists even before odd, but the
			// values still match SubsetsEnum.
			vpValue = JavaScriptEngine.INT_TO_JSVAL( -3 );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpSubSets, "all", ref vpValue );
			vpValue = JavaScriptEngine.INT_TO_JSVAL( -5 );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpSubSets, "even", ref vpValue );
			vpValue = JavaScriptEngine.INT_TO_JSVAL( -4 );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpSubSets, "odd", ref vpValue );
			
			// enumerator for tile marks
			IntPtr vpTileMarks = JavaScriptEngine.JS_NewObject( vpCX, System.IntPtr.Zero, System.IntPtr.Zero, System.IntPtr.Zero );
			vpValue = JavaScriptEngine.OBJECT_TO_JSVAL( vpTileMarks );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpConstants, "tileMarks", ref vpValue );

			// The values match TileMarksEnum, with none as 0, the default.
			vpValue = JavaScriptEngine.INT_TO_JSVAL( 0 );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpTileMarks, "none", ref vpValue );
			vpValue = JavaScriptEngine.INT_TO_JSVAL( 1 );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpTileMarks, "west", ref vpValue );
			vpValue = JavaScriptEngine.INT_TO_JSVAL( 2 );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpTileMarks, "east", ref vpValue );

			// enumerator for usages
			IntPtr vpUsages = JavaScriptEngine.JS_NewObject( vpCX, System.IntPtr.Zero, System.IntPtr.Zero, System.IntPtr.Zero );
			vpValue = JavaScriptEngine.OBJECT_TO_JSVAL( vpUsages );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpConstants, "usages", ref vpValue );

			// The same usage table serves both usePrinterCRD and useT1Conversion, and auto is 0
			// for both.
			vpValue = JavaScriptEngine.INT_TO_JSVAL( 0 );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpUsages, "auto", ref vpValue );
			vpValue = JavaScriptEngine.INT_TO_JSVAL( 1 );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpUsages, "use", ref vpValue );
			vpValue = JavaScriptEngine.INT_TO_JSVAL( 2 );
			JavaScriptEngine.JS_SetUCProperty( vpCX, vpUsages, "noUse", ref vpValue );
		}

		/// <summary>
		/// Booklet parameters used when the page handling is set to booklet.
		/// </summary>
		public class JSBooklet : JSObject
		{
			/// <summary>
			/// These fields hold the values read by the host and by script getters, and only the
			/// setters and the copy constructor change them.
			/// </summary>
			private BindingBookletBindingsEnum		musBinding;
			private BindingBookletDuplexModeEnum	musDuplexMode;
			/// <summary>
			/// The sheet range runs from SubsetFrom to SubsetTo and is zero-based. The default of 0
			/// to -1 covers the whole booklet.
			/// </summary>
			private int								miSubsetFrom;
			private int								miSubsetTo;

			/// <summary>
			/// Constructs a new JSBooklet with the default settings.
			/// </summary>
			public JSBooklet()
			{
				musBinding		= BindingBookletBindingsEnum.Left;
				musDuplexMode	= BindingBookletDuplexModeEnum.BothSides;
				miSubsetFrom	= 0;
				// A SubsetTo of -1 stands for the last sheet, so a default booklet runs from the
				// first sheet to the end.
				miSubsetTo		= -1;
			}

			/// <summary>
			/// Constructs a new JSBooklet reading its settings from an existing script object.
			/// </summary>
			public JSBooklet( IntPtr pCX, IntPtr pClassPtr ) : this()
			{
				// A native object is made for the copy first, so it can be handed back to scripts
				// like any other booklet.
				JSNewObject( pCX, System.IntPtr.Zero, System.IntPtr.Zero );

				IntPtr vpValue = System.IntPtr.Zero;
				int iValue = 0;

				// Each field is read straight from the script object by name. A name the object
				// lacks leaves the value set by the default constructor.
				JavaScriptEngine.JS_LookupUCProperty( pCX, pClassPtr, "binding", ref vpValue );
				// The integer is cast without a range check, so an out-of-range binding is stored
				// as is.
				if( ReadInt( pCX, vpValue, ref iValue ) )
					musBinding = (BindingBookletBindingsEnum)iValue;

				JavaScriptEngine.JS_LookupUCProperty( pCX, pClassPtr, "duplexMode", ref vpValue );
				if( ReadInt( pCX, vpValue, ref iValue ) )
					musDuplexMode = (BindingBookletDuplexModeEnum)iValue;

				JavaScriptEngine.JS_LookupUCProperty( pCX, pClassPtr, "subsetFrom", ref vpValue );
				if( ReadInt( pCX, vpValue, ref iValue ) )
					miSubsetFrom = iValue;

				JavaScriptEngine.JS_LookupUCProperty( pCX, pClassPtr, "subsetTo", ref vpValue );
				if( ReadInt( pCX, vpValue, ref iValue ) )
					miSubsetTo = iValue;
			}

			private static bool ReadInt( IntPtr pCX, IntPtr vpValue, ref int iValue )
			{
				double dValue = double.NaN;
				JavaScriptEngine.JS_ValueToNumber( pCX, vpValue, ref dValue );
				if( double.IsNaN( dValue ) )
					return false;
				iValue = (int)dValue;
				return true;
			}

			/// <summary>
			/// Booklet objects are exposed to scripts under this class name.
			/// </summary>
			protected override string ClassName
			{
				get{ return "booklet"; }
			}

			/// <summary>
			/// These four names must match the ones read in the copy constructor, or assigned
			/// booklets lose fields.
			/// </summary>
			protected override bool BuildProperties()
			{
				base.BuildProperty( new JavaScriptEngine.JS_PropertyDelegate( X2F_binding_Getter ),
					new JavaScriptEngine.JS_PropertyDelegate( X2F_binding_Setter ),
					"binding", JSPROP_ENUMERATE );

				base.BuildProperty( new JavaScriptEngine.JS_PropertyDelegate( X2F_duplexMode_Getter ),
					new JavaScriptEngine.JS_PropertyDelegate( X2F_duplexMode_Setter ),
					"duplexMode", JSPROP_ENUMERATE );

				base.BuildProperty( new JavaScriptEngine.JS_PropertyDelegate( X2F_subsetFrom_Getter ),
					new JavaScriptEngine.JS_PropertyDelegate( X2F_subsetFrom_Setter ),
					"subsetFrom", JSPROP_ENUMERATE );

				base.BuildProperty( new JavaScriptEngine.JS_PropertyDelegate( X2F_subsetTo_Getter ),
					new JavaScriptEngine.JS_PropertyDelegate( X2F_subsetTo_Setter ),
					"subsetTo", JSPROP_ENUMERATE );

				base.BuildPropertiesFinalizer();

				return true;
			}

			/// <summary>
			/// Gets or sets the booklet binding.
			/// </summary>
			public BindingBookletBindingsEnum Binding
			{
				get { return musBinding; }
				set { musBinding = value; }
			}

			/// <summary>
			/// Gets or sets the booklet duplex mode.
			/// </summary>
			public BindingBookletDuplexModeEnum DuplexMode
			{
				get { return musDuplexMode; }
				set { musDuplexMode = value; }
			}

			/// <summary>
			/// Gets or sets the first booklet sheet to print.
			/// </summary>
			public int SubsetFrom
			{
				get { return miSubsetFrom; }
				set { miSubsetFrom = value; }
			}

			/// <summary>
			/// Gets or sets the last booklet sheet to print. -1 indicates the last sheet.
			/// </summary>
			public int SubsetTo
			{
				get { return miSubsetTo; }
				set { miSubsetTo = value; }
			}

			private bool X2F_binding_Getter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
			{
				vpResult = JavaScriptEngine.INT_TO_JSVAL( (int)musBinding );
				return true;
			}

			private bool X2F_binding_Setter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
			{
				// As in the outer setters, the cast takes any integer without checking it against
				// the binding table.
				musBinding = (BindingBookletBindingsEnum)JavaScriptEngine.JSVAL_TO_INT( vpResult );
				return true;
			}

			private bool X2F_duplexMode_Getter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
			{
				vpResult = JavaScriptEngine.INT_TO_JSVAL( (int)musDuplexMode );
				return true;
			}

			private bool X2F_duplexMode_Setter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
			{
				musDuplexMode = (BindingBookletDuplexModeEnum)JavaScriptEngine.JSVAL_TO_INT( vpResult );
				return true;
			}

			private bool X2F_subsetFrom_Getter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
			{
				vpResult = JavaScriptEngine.INT_TO_JSVAL( miSubsetFrom );
				return true;
			}

			private bool X2F_subsetFrom_Setter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
			{
				// A sheet index is stored as given. No order against SubsetTo is enforced.
				miSubsetFrom = JavaScriptEngine.JSVAL_TO_INT( vpResult );
				return true;
			}

			private bool X2F_subsetTo_Getter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
			{
				vpResult = JavaScriptEngine.INT_TO_JSVAL( miSubsetTo );
				return true;
			}

			private bool X2F_subsetTo_Setter( IntPtr vpCX, IntPtr vpOBJ, IntPtr vpUnused, ref IntPtr vpResult )
			{
				// -1 keeps the meaning of the last sheet, so scripts can set it back to the
				// default.
				miSubsetTo = JavaScriptEngine.JSVAL_TO_INT( vpResult );
				return true;
			}
		};
	};
};
