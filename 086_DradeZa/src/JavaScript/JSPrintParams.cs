/*
 * Holds the print settings that a script fills in before a document is printed. The constructor
 * sets most fields to a default and takes the last page from the document's page count. Most
 * settings have two views over one field: a PascalCase getter that ScriptAccess.None hides from
 * script for host code, and a lowercase property that script reads and writes, with enums carried
 * as ints. The nested Constants struct gives script the named numbers for those ints. JSBooklet
 * carries the booklet settings and is built from a script object when one is assigned to booklet.
 */
using System;
using System.Collections.Immutable;
using Microsoft.ClearScript;


namespace DradeZa.JavaScript
{
	public class JSPrintParams
	{
		/// <summary>
		/// Document the settings belong to, kept from the constructor argument.
		/// </summary>
		private JSDoc m_oJSDoc;

		private bool m_bBinaryOK;

		private int m_iBitmapDPI;

		private JSPrintParams.JSBooklet m_oBooklet;

		private JSPrintParams.ColorOverridesEnum m_eColorOverride;

		private string m_sColorProfile;

		private bool m_bDownloadFarEastFonts;

		private string m_sFileName;

		private int m_iFirstPage;

		/// <summary>
		/// Bit set of FlagsValuesEnum members, so several flags can be on at once.
		/// </summary>
		private JSPrintParams.FlagsValuesEnum m_eFlags;

		private JSPrintParams.FontPoliciesEnum m_eFontPolicy;

		private int m_iGradientDPI;

		private JSPrintParams.InteractionLevelEnum m_eInteractive;

		private int m_iLastPage;

		private bool m_bNUpAutoRotate;

		private int m_iNUpNumPagesH;

		private int m_iNUpNumPagesV;

		private bool m_bNUpPageBorder;

		private JSPrintParams.NUpPageOrdersEnum m_eNUpPageOrder;

		private JSPrintParams.HandlingEnum m_ePageHandling;

		private JSPrintParams.SubsetsEnum m_ePageSubset;

		private bool m_bPrintAsImage;

		private JSPrintParams.PrintContentsEnum m_ePrintContent;

		private string m_sPrinterName;

		private int m_iPsLevel;

		private JSPrintParams.RasterFlagValuesEnum m_eRasterFlags;

		private bool m_bReversePages;

		private bool m_bTileLabel;

		private JSPrintParams.TileMarksEnum m_eTileMark;

		private int m_iTileOverlap;

		private float m_fTileScale;

		private int m_iTransparencyLevel;

		private JSPrintParams.UsagesEnum m_eUsePrinterCRD;

		private JSPrintParams.UsagesEnum m_eUseT1Conversion;

		/// <summary>
		/// Script object that host code ties to this instance. ScriptAccess.None keeps it, like the
		/// other PascalCase members, out of script's reach.
		/// </summary>
		[ScriptMember(ScriptAccess.None)]
		public ScriptObject Proxy
		{
			get;
			set;
		}

		/// <summary>
		/// pJSDoc must be non-null, because the page count is read through it. Each field is set on
		/// its own, and no default depends on another field except lastPage.
		/// </summary>
		public JSPrintParams(JSDoc pJSDoc)
		{
			this.m_oJSDoc = pJSDoc;
			this.m_bBinaryOK = true;
			this.m_iBitmapDPI = 300;
			// There is no booklet until a script assigns one, so Booklet returns null by default.
			this.m_oBooklet = null;
			this.m_eColorOverride = JSPrintParams.ColorOverridesEnum.auto;
			this.m_sColorProfile = "Printer/PostScript Color Management";
			this.m_bDownloadFarEastFonts = true;
			this.m_sFileName = "";
			this.m_iFirstPage = 0;
			// NONE is 0, so as an int it has no bit set.
			this.m_eFlags = JSPrintParams.FlagsValuesEnum.NONE;
			this.m_eFontPolicy = JSPrintParams.FontPoliciesEnum.pageRange;
			this.m_iGradientDPI = 150;
			this.m_eInteractive = JSPrintParams.InteractionLevelEnum.full;
			// The last page is stored as a zero-based index, so with firstPage 0 the default range
			// spans the whole document: 12 pages give 0 to 11. A document with no pages gives -1.
			this.m_iLastPage = pJSDoc.Document.DocCatalog.Pages.Count - 1;
			this.m_bNUpAutoRotate = false;
			this.m_iNUpNumPagesH = 2;
			this.m_iNUpNumPagesV = 2;
			this.m_bNUpPageBorder = false;
			this.m_eNUpPageOrder = JSPrintParams.NUpPageOrdersEnum.Horizontal;
			this.m_ePageHandling = JSPrintParams.HandlingEnum.fit;
			this.m_ePageSubset = JSPrintParams.SubsetsEnum.all;
			this.m_bPrintAsImage = false;
			this.m_ePrintContent = JSPrintParams.PrintContentsEnum.doc;
			this.m_sPrinterName = "";
			this.m_iPsLevel = 3;
			// The default raster flags hold only the preserveOverprint bit, value 8.
			this.m_eRasterFlags = JSPrintParams.RasterFlagValuesEnum.preserveOverprint;
			this.m_bReversePages = false;
			this.m_bTileLabel = false;
			this.m_eTileMark = JSPrintParams.TileMarksEnum.none;
			this.m_iTileOverlap = 0;
			this.m_fTileScale = 1f;
			this.m_iTransparencyLevel = 75;
			this.m_eUsePrinterCRD = JSPrintParams.UsagesEnum.auto;
			this.m_eUseT1Conversion = JSPrintParams.UsagesEnum.auto;
		}

		/// <summary>
		/// Host-side view. This getter and the other ScriptAccess.None getters read the same fields
		/// that the lowercase properties below write, so a value set from script is what host code
		/// sees.
		/// </summary>
		[ScriptMember(ScriptAccess.None)]
		public bool BinaryOK
		{
			get
			{
				return this.m_bBinaryOK;
			}
		}

		[ScriptMember(ScriptAccess.None)]
		public int BitmapDPI
		{
			get
			{
				return this.m_iBitmapDPI;
			}
		}

		[ScriptMember(ScriptAccess.None)]
		public JSPrintParams.JSBooklet Booklet
		{
			get
			{
				return this.m_oBooklet;
			}
		}

		[ScriptMember(ScriptAccess.None)]
		public JSPrintParams.ColorOverridesEnum ColorOverride
		{
			get
			{
				return this.m_eColorOverride;
			}
		}

		[ScriptMember(ScriptAccess.None)]
		public string ColorProfile
		{
			get
			{
				return this.m_sColorProfile;
			}
		}

		[ScriptMember(ScriptAccess.None)]
		public bool DownloadFarEastFonts
		{
			get
			{
				return this.m_bDownloadFarEastFonts;
			}
		}

		/// <summary>
		/// Unlike the other hidden getters, this one also has a setter, so host code can change the
		/// file name that script reads through fileName.
		/// </summary>
		[ScriptMember(ScriptAccess.None)]
		public string FileName
		{
			get
			{
				return this.m_sFileName;
			}
			set
			{
				this.m_sFileName = value;
			}
		}

		[ScriptMember(ScriptAccess.None)]
		public int FirstPage
		{
			get
			{
				return this.m_iFirstPage;
			}
		}

		/// <summary>
		/// Returns the whole bit set. Test a single flag with HasFlag or a mask, since several may
		/// be set together.
		/// </summary>
		[ScriptMember(ScriptAccess.None)]
		public JSPrintParams.FlagsValuesEnum Flags
		{
			get
			{
				return this.m_eFlags;
			}
		}

		[ScriptMember(ScriptAccess.None)]
		public JSPrintParams.FontPoliciesEnum FontPolicy
		{
			get
			{
				return this.m_eFontPolicy;
			}
		}

		/// <summary>
		/// Reads m_iGradientDPI, the same field that grandientDPI writes.
		/// </summary>
		[ScriptMember(ScriptAccess.None)]
		public int GrandientDPI
		{
			get
			{
				return this.m_iGradientDPI;
			}
		}

		[ScriptMember(ScriptAccess.None)]
		public JSPrintParams.InteractionLevelEnum Interactive
		{
			get
			{
				return this.m_eInteractive;
			}
		}

		[ScriptMember(ScriptAccess.None)]
		public int LastPage
		{
			get
			{
				return this.m_iLastPage;
			}
		}

		[ScriptMember(ScriptAccess.None)]
		public bool NUpAutoRotate
		{
			get
			{
				return this.m_bNUpAutoRotate;
			}
		}

		[ScriptMember(ScriptAccess.None)]
		public int NUpNumPagesH
		{
			get
			{
				return this.m_iNUpNumPagesH;
			}
		}

		[ScriptMember(ScriptAccess.None)]
		public int NUpNumPagesV
		{
			get
			{
				return this.m_iNUpNumPagesV;
			}
		}

		[ScriptMember(ScriptAccess.None)]
		public bool NUpPageBorder
		{
			get
			{
				return this.m_bNUpPageBorder;
			}
		}

		[ScriptMember(ScriptAccess.None)]
		public JSPrintParams.NUpPageOrdersEnum NUpPageOrder
		{
			get
			{
				return this.m_eNUpPageOrder;
			}
		}

		[ScriptMember(ScriptAccess.None)]
		public JSPrintParams.HandlingEnum PageHandling
		{
			get
			{
				return this.m_ePageHandling;
			}
		}

		[ScriptMember(ScriptAccess.None)]
		public JSPrintParams.SubsetsEnum PageSubset
		{
			get
			{
				return this.m_ePageSubset;
			}
		}

		[ScriptMember(ScriptAccess.None)]
		public bool PrintAsImage
		{
			get
			{
				return this.m_bPrintAsImage;
			}
		}

		[ScriptMember(ScriptAccess.None)]
		public JSPrintParams.PrintContentsEnum PrintContent
		{
			get
			{
				return this.m_ePrintContent;
			}
		}

		[ScriptMember(ScriptAccess.None)]
		public string PrinterName
		{
			get
			{
				return this.m_sPrinterName;
			}
		}

		[ScriptMember(ScriptAccess.None)]
		public int PsLevel
		{
			get
			{
				return this.m_iPsLevel;
			}
		}

		[ScriptMember(ScriptAccess.None)]
		public JSPrintParams.RasterFlagValuesEnum RasterFlags
		{
			get
			{
				return this.m_eRasterFlags;
			}
		}

		[ScriptMember(ScriptAccess.None)]
		public bool ReversePages
		{
			get
			{
				return this.m_bReversePages;
			}
		}

		/// <summary>
		/// Reads m_bTileLabel, the field that script sets through tileLabel.
		/// </summary>
		[ScriptMember(ScriptAccess.None)]
		public bool TitleLabel
		{
			get
			{
				return this.m_bTileLabel;
			}
		}

		[ScriptMember(ScriptAccess.None)]
		public JSPrintParams.TileMarksEnum TileMark
		{
			get
			{
				return this.m_eTileMark;
			}
		}

		[ScriptMember(ScriptAccess.None)]
		public int TileOverlap
		{
			get
			{
				return this.m_iTileOverlap;
			}
		}

		[ScriptMember(ScriptAccess.None)]
		public float TileScale
		{
			get
			{
				return this.m_fTileScale;
			}
		}

		[ScriptMember(ScriptAccess.None)]
		public int TransparencyLevel
		{
			get
			{
				return this.m_iTransparencyLevel;
			}
		}

		[ScriptMember(ScriptAccess.None)]
		public JSPrintParams.UsagesEnum UsePrinterCRD
		{
			get
			{
				return this.m_eUsePrinterCRD;
			}
		}

		[ScriptMember(ScriptAccess.None)]
		public JSPrintParams.UsagesEnum UseT1Conversion
		{
			get
			{
				return this.m_eUseT1Conversion;
			}
		}

		/// <summary>
		/// The script-visible properties start here. Each one reads and writes the field behind the
		/// matching hidden getter above.
		/// </summary>
		public bool binaryOK
		{
			get
			{
				return this.m_bBinaryOK;
			}
			set
			{
				this.m_bBinaryOK = value;
			}
		}

		public int bitmapDPI
		{
			get
			{
				return this.m_iBitmapDPI;
			}
			set
			{
				this.m_iBitmapDPI = value;
			}
		}

		/// <summary>
		/// Typed as object so that script can assign either a JSBooklet or a plain script object.
		/// The getter returns the stored JSBooklet, or null.
		/// </summary>
		public object booklet
		{
			get
			{
				return this.m_oBooklet;
			}
			set
			{
				// A JSBooklet is kept by reference, so later changes made to it from either side
				// show up here.
				JSPrintParams.JSBooklet jSBooklet = value as JSPrintParams.JSBooklet;
				if (jSBooklet != null)
				{
					this.m_oBooklet = jSBooklet;
					return;
				}
				// A script object is copied once into a new JSBooklet, so later edits to the
				// script object are not seen. Any other value, null included, leaves the current
				// booklet unchanged.
				ScriptObject scriptObject = value as ScriptObject;
				if (scriptObject != null)
				{
					this.m_oBooklet = new JSPrintParams.JSBooklet(scriptObject);
				}
			}
		}

		/// <summary>
		/// Enum settings travel as ints. The cast in the setter does not check the value, so an int
		/// with no matching ColorOverridesEnum member is stored as is.
		/// </summary>
		public int colorOverride
		{
			get
			{
				return (int)this.m_eColorOverride;
			}
			set
			{
				this.m_eColorOverride = (JSPrintParams.ColorOverridesEnum)value;
			}
		}

		public string colorProfile
		{
			get
			{
				return this.m_sColorProfile;
			}
			set
			{
				this.m_sColorProfile = value;
			}
		}

		public bool downloadFarEastFonts
		{
			get
			{
				return this.m_bDownloadFarEastFonts;
			}
			set
			{
				this.m_bDownloadFarEastFonts = value;
			}
		}

		public string fileName
		{
			get
			{
				return this.m_sFileName;
			}
			set
			{
				this.m_sFileName = value;
			}
		}

		public int firstPage
		{
			get
			{
				return this.m_iFirstPage;
			}
			set
			{
				this.m_iFirstPage = value;
			}
		}

		/// <summary>
		/// Script passes a combination of FlagValues bits. For example, suppressBG | suppressRotate
		/// is 16 | 128 = 144, which the cast turns back into both FlagsValuesEnum members.
		/// Assigning replaces the whole set.
		/// </summary>
		public int flags
		{
			get
			{
				return (int)this.m_eFlags;
			}
			set
			{
				this.m_eFlags = (JSPrintParams.FlagsValuesEnum)value;
			}
		}

		public int fontPolicy
		{
			get
			{
				return (int)this.m_eFontPolicy;
			}
			set
			{
				this.m_eFontPolicy = (JSPrintParams.FontPoliciesEnum)value;
			}
		}

		public int grandientDPI
		{
			get
			{
				return this.m_iGradientDPI;
			}
			set
			{
				this.m_iGradientDPI = value;
			}
		}

		public int interactive
		{
			get
			{
				return (int)this.m_eInteractive;
			}
			set
			{
				this.m_eInteractive = (JSPrintParams.InteractionLevelEnum)value;
			}
		}

		public int lastPage
		{
			get
			{
				return this.m_iLastPage;
			}
			set
			{
				this.m_iLastPage = value;
			}
		}

		public bool nUpAutoRotate
		{
			get
			{
				return this.m_bNUpAutoRotate;
			}
			set
			{
				this.m_bNUpAutoRotate = value;
			}
		}

		public int nUpNumPagesH
		{
			get
			{
				return this.m_iNUpNumPagesH;
			}
			set
			{
				this.m_iNUpNumPagesH = value;
			}
		}

		public int nUpNumPagesV
		{
			get
			{
				return this.m_iNUpNumPagesV;
			}
			set
			{
				this.m_iNUpNumPagesV = value;
			}
		}

		public bool nUpPageBorder
		{
			get
			{
				return this.m_bNUpPageBorder;
			}
			set
			{
				this.m_bNUpPageBorder = value;
			}
		}

		public int nUpPageOrder
		{
			get
			{
				return (int)this.m_eNUpPageOrder;
			}
			set
			{
				this.m_eNUpPageOrder = (JSPrintParams.NUpPageOrdersEnum)value;
			}
		}

		public int pageHandling
		{
			get
			{
				return (int)this.m_ePageHandling;
			}
			set
			{
				this.m_ePageHandling = (JSPrintParams.HandlingEnum)value;
			}
		}

		/// <summary>
		/// Takes the SubsetsEnum values, which are negative: all is -3, odd is -4 and even is -5.
		/// </summary>
		public int pageSubset
		{
			get
			{
				return (int)this.m_ePageSubset;
			}
			set
			{
				this.m_ePageSubset = (JSPrintParams.SubsetsEnum)value;
			}
		}

		public bool printAsImage
		{
			get
			{
				return this.m_bPrintAsImage;
			}
			set
			{
				this.m_bPrintAsImage = value;
			}
		}

		public int printContent
		{
			get
			{
				return (int)this.m_ePrintContent;
			}
			set
			{
				this.m_ePrintContent = (JSPrintParams.PrintContentsEnum)value;
			}
		}

		public string printerName
		{
			get
			{
				return this.m_sPrinterName;
			}
			set
			{
				this.m_sPrinterName = value;
			}
		}

		public int psLevel
		{
			get
			{
				return this.m_iPsLevel;
			}
			set
			{
				this.m_iPsLevel = value;
			}
		}

		/// <summary>
		/// Also a bit set: textToOutline | preserveOverprint is 1 | 8 = 9. Assigning replaces the
		/// default preserveOverprint bit rather than adding to it, so a script that sets 1 clears
		/// it.
		/// </summary>
		public int rasterFlags
		{
			get
			{
				return (int)this.m_eRasterFlags;
			}
			set
			{
				this.m_eRasterFlags = (JSPrintParams.RasterFlagValuesEnum)value;
			}
		}

		public bool reversePages
		{
			get
			{
				return this.m_bReversePages;
			}
			set
			{
				this.m_bReversePages = value;
			}
		}

		public bool tileLabel
		{
			get
			{
				return this.m_bTileLabel;
			}
			set
			{
				this.m_bTileLabel = value;
			}
		}

		public int tileMark
		{
			get
			{
				return (int)this.m_eTileMark;
			}
			set
			{
				this.m_eTileMark = (JSPrintParams.TileMarksEnum)value;
			}
		}

		public int tileOverlap
		{
			get
			{
				return this.m_iTileOverlap;
			}
			set
			{
				this.m_iTileOverlap = value;
			}
		}

		public float tileScale
		{
			get
			{
				return this.m_fTileScale;
			}
			set
			{
				this.m_fTileScale = value;
			}
		}

		public int transparencyLevel
		{
			get
			{
				return this.m_iTransparencyLevel;
			}
			set
			{
				this.m_iTransparencyLevel = value;
			}
		}

		public int usePrinterCRD
		{
			get
			{
				return (int)this.m_eUsePrinterCRD;
			}
			set
			{
				this.m_eUsePrinterCRD = (JSPrintParams.UsagesEnum)value;
			}
		}

		public int useT1Conversion
		{
			get
			{
				return (int)this.m_eUseT1Conversion;
			}
			set
			{
				this.m_eUseT1Conversion = (JSPrintParams.UsagesEnum)value;
			}
		}

		/// <summary>
		/// Constants is a struct, so this auto-property is never null. An unset value is
		/// default(Constants), whose getters still return their fixed numbers, so a script can read
		/// constants.handling.fit without any setup.
		/// </summary>
		public JSPrintParams.Constants constants
		{
			get;
			set;
		}

		/// <summary>
		/// Groups read-only number sets for script. Each group property returns a fresh default
		/// instance, which is enough because the nested structs hold no fields and their getters
		/// return literals.
		/// </summary>
		public struct Constants
		{
			public JSPrintParams.Constants.BooklightBindings bookletBindings
			{
				get
				{
					return default(JSPrintParams.Constants.BooklightBindings);
				}
			}

			public JSPrintParams.Constants.BookletDuplexMode bookletDuplexMode
			{
				get
				{
					return default(JSPrintParams.Constants.BookletDuplexMode);
				}
			}

			public JSPrintParams.Constants.ColorOverrides colorOverrides
			{
				get
				{
					return default(JSPrintParams.Constants.ColorOverrides);
				}
			}

			public JSPrintParams.Constants.FontPolicies fontPolicies
			{
				get
				{
					return default(JSPrintParams.Constants.FontPolicies);
				}
			}

			public JSPrintParams.Constants.Handling handling
			{
				get
				{
					return default(JSPrintParams.Constants.Handling);
				}
			}

			public JSPrintParams.Constants.InteractionLevel interactionLevel
			{
				get
				{
					return default(JSPrintParams.Constants.InteractionLevel);
				}
			}

			public JSPrintParams.Constants.NUpPageOrders nUpPageOrders
			{
				get
				{
					return default(JSPrintParams.Constants.NUpPageOrders);
				}
			}

			public JSPrintParams.Constants.PrintContents printContents
			{
				get
				{
					return default(JSPrintParams.Constants.PrintContents);
				}
			}

			public JSPrintParams.Constants.FlagValues flagValues
			{
				get
				{
					return default(JSPrintParams.Constants.FlagValues);
				}
			}

			public JSPrintParams.Constants.RasterFlagValues rasterFlagValues
			{
				get
				{
					return default(JSPrintParams.Constants.RasterFlagValues);
				}
			}

			public JSPrintParams.Constants.Subsets subsets
			{
				get
				{
					return default(JSPrintParams.Constants.Subsets);
				}
			}

			public JSPrintParams.Constants.TileMarks tileMarks
			{
				get
				{
					return default(JSPrintParams.Constants.TileMarks);
				}
			}

			/// <summary>
			/// The numbers match BindingBookletBindingsEnum. For example, assigning
			/// constants.bookletBindings.RightTall (3) to booklet.binding gives RightTall.
			/// </summary>
			public struct BooklightBindings
			{
				public int Left
				{
					get
					{
						return 0;
					}
				}

				public int Right
				{
					get
					{
						return 1;
					}
				}

				public int LeftTall
				{
					get
					{
						return 2;
					}
				}

				public int RightTall
				{
					get
					{
						return 3;
					}
				}
			}

			/// <summary>
			/// The numbers match BindingBookletDuplexModeEnum, starting at 0.
			/// </summary>
			public struct BookletDuplexMode
			{
				public int BothSides
				{
					get
					{
						return 0;
					}
				}

				public int FrontSideOnly
				{
					get
					{
						return 1;
					}
				}

				public int BackSideOnly
				{
					get
					{
						return 2;
					}
				}
			}

			/// <summary>
			/// The numbers match ColorOverridesEnum, so colorOverride =
			/// constants.colorOverrides.gray stores gray.
			/// </summary>
			public struct ColorOverrides
			{
				public int auto
				{
					get
					{
						return 0;
					}
				}

				public int gray
				{
					get
					{
						return 1;
					}
				}

				public int mono
				{
					get
					{
						return 2;
					}
				}
			}

			/// <summary>
			/// The numbers match FontPoliciesEnum. The constructor default, pageRange, is 1.
			/// </summary>
			public struct FontPolicies
			{
				public int jobStart
				{
					get
					{
						return 0;
					}
				}

				public int pageRange
				{
					get
					{
						return 1;
					}
				}

				public int everyPage
				{
					get
					{
						return 2;
					}
				}
			}

			/// <summary>
			/// Starts at 1, like HandlingEnum. pageHandling = constants.handling.nUp stores 6,
			/// which the cast reads as HandlingEnum.nUp.
			/// </summary>
			public struct Handling
			{
				public int none
				{
					get
					{
						return 1;
					}
				}

				public int fit
				{
					get
					{
						return 2;
					}
				}

				public int shrink
				{
					get
					{
						return 3;
					}
				}

				public int tileLarge
				{
					get
					{
						return 4;
					}
				}

				public int tileAll
				{
					get
					{
						return 5;
					}
				}

				public int nUp
				{
					get
					{
						return 6;
					}
				}

				public int booklet
				{
					get
					{
						return 7;
					}
				}
			}

			/// <summary>
			/// The numbers match InteractionLevelEnum, also starting at 1.
			/// </summary>
			public struct InteractionLevel
			{
				public int full
				{
					get
					{
						return 1;
					}
				}

				public int automatic
				{
					get
					{
						return 2;
					}
				}

				public int silent
				{
					get
					{
						return 3;
					}
				}
			}

			/// <summary>
			/// The numbers match NUpPageOrdersEnum, starting at 1.
			/// </summary>
			public struct NUpPageOrders
			{
				public int Horizontal
				{
					get
					{
						return 1;
					}
				}

				public int HorizontalReversed
				{
					get
					{
						return 2;
					}
				}

				public int Vertical
				{
					get
					{
						return 3;
					}
				}
			}

			/// <summary>
			/// The numbers match PrintContentsEnum, starting at 1.
			/// </summary>
			public struct PrintContents
			{
				public int doc
				{
					get
					{
						return 1;
					}
				}

				public int docAndComments
				{
					get
					{
						return 2;
					}
				}

				public int formFieldsOnly
				{
					get
					{
						return 3;
					}
				}
			}

			/// <summary>
			/// Each value is a single bit equal to the FlagsValuesEnum member of the same name, so
			/// values can be ORed together. They are not listed in bit order.
			/// </summary>
			public struct FlagValues
			{
				public int applyOverPrint
				{
					get
					{
						return 131072;
					}
				}

				public int applySoftProofSettings
				{
					get
					{
						return 2097152;
					}
				}

				public int applyWorkingColorSpaces
				{
					get
					{
						return 262144;
					}
				}

				public int emitHalftones
				{
					get
					{
						return 1;
					}
				}

				public int emitPostScriptXObjects
				{
					get
					{
						return 524288;
					}
				}

				public int emitFormsAsPSForms
				{
					get
					{
						return 4194304;
					}
				}

				public int maxJP2KRes
				{
					get
					{
						return 8388608;
					}
				}

				public int setPageSize
				{
					get
					{
						return 1024;
					}
				}

				public int suppressBG
				{
					get
					{
						return 16;
					}
				}

				public int suppressCenter
				{
					get
					{
						return 256;
					}
				}

				public int suppressCJKFontSubst
				{
					get
					{
						return 64;
					}
				}

				public int suppressCropClip
				{
					get
					{
						return 4;
					}
				}

				public int suppressRotate
				{
					get
					{
						return 128;
					}
				}

				public int suppressTransfer
				{
					get
					{
						return 8;
					}
				}

				public int suppressUCR
				{
					get
					{
						return 32;
					}
				}

				public int useTrapAnnots
				{
					get
					{
						return 16777216;
					}
				}

				public int usePrintersMarks
				{
					get
					{
						return 33554432;
					}
				}
			}

			/// <summary>
			/// Single bits 1, 2, 4 and 8, matching RasterFlagValuesEnum, so they combine with OR.
			/// </summary>
			public struct RasterFlagValues
			{
				public int textToOutline
				{
					get
					{
						return 1;
					}
				}

				public int strokesToOutline
				{
					get
					{
						return 2;
					}
				}

				public int allowComplexClip
				{
					get
					{
						return 4;
					}
				}

				public int preserveOverprint
				{
					get
					{
						return 8;
					}
				}
			}

			/// <summary>
			/// The numbers match SubsetsEnum. The declaration order is not numeric order.
			/// </summary>
			public struct Subsets
			{
				public int all
				{
					get
					{
						return -3;
					}
				}

				public int even
				{
					get
					{
						return -5;
					}
				}

				public int odd
				{
					get
					{
						return -4;
					}
				}
			}

			/// <summary>
			/// The numbers match TileMarksEnum, starting at 0.
			/// </summary>
			public struct TileMarks
			{
				public int none
				{
					get
					{
						return 0;
					}
				}

				public int west
				{
					get
					{
						return 1;
					}
				}

				public int east
				{
					get
					{
						return 2;
					}
				}
			}

			/// <summary>
			/// The numbers match UsagesEnum, which both usePrinterCRD and useT1Conversion take.
			/// </summary>
			public struct Usages
			{
				public int auto
				{
					get
					{
						return 0;
					}
				}

				public int use
				{
					get
					{
						return 1;
					}
				}

				public int noUse
				{
					get
					{
						return 2;
					}
				}
			}
		}

		/// <summary>
		/// Booklet settings, created empty by the parameterless constructor or copied from a script
		/// object. PascalCase members give enums and lowercase ones give ints over the same four
		/// fields. Neither set carries ScriptAccess.None, so script sees both.
		/// </summary>
		public class JSBooklet
		{
			private JSPrintParams.BindingBookletBindingsEnum m_eBinding;

			private JSPrintParams.BindingBookletDuplexModeEnum m_eDuplexMode;

			private int m_iSubsetFrom;

			private int m_iSubsetTo;

			public JSBooklet()
			{
				this.m_eBinding = JSPrintParams.BindingBookletBindingsEnum.Left;
				this.m_eDuplexMode = JSPrintParams.BindingBookletDuplexModeEnum.BothSides;
				this.m_iSubsetFrom = 0;
				this.m_iSubsetTo = -1;
			}

			/// <summary>
			/// Reads four properties by name through the ScriptObject indexer, where the empty
			/// array means no index arguments, and converts each with Convert.ToInt32. A number
			/// that arrives as a double is rounded to the nearest integer with halves to even, so
			/// 2.5 becomes 2. source must be non-null.
			/// </summary>
			public JSBooklet(ScriptObject source)
			{
				object obj = source["binding", new object[0]];
				// As in the outer class, the enum cast stores any int without checking it.
				this.m_eBinding = (JSPrintParams.BindingBookletBindingsEnum)Convert.ToInt32(obj);
				obj = source["duplexMode", new object[0]];
				this.m_eDuplexMode = (JSPrintParams.BindingBookletDuplexModeEnum)Convert.ToInt32(obj);
				obj = source["subsetFrom", new object[0]];
				this.m_iSubsetFrom = Convert.ToInt32(obj);
				obj = source["subsetTo", new object[0]];
				this.m_iSubsetTo = Convert.ToInt32(obj);
			}

			public JSPrintParams.BindingBookletBindingsEnum Binding
			{
				get
				{
					return this.m_eBinding;
				}
				set
				{
					this.m_eBinding = value;
				}
			}

			public JSPrintParams.BindingBookletDuplexModeEnum DuplexMode
			{
				get
				{
					return this.m_eDuplexMode;
				}
				set
				{
					this.m_eDuplexMode = value;
				}
			}

			public int SubsetFrom
			{
				get
				{
					return this.m_iSubsetFrom;
				}
				set
				{
					this.m_iSubsetFrom = value;
				}
			}

			public int SubsetTo
			{
				get
				{
					return this.m_iSubsetTo;
				}
				set
				{
					this.m_iSubsetTo = value;
				}
			}

			public int binding
			{
				get
				{
					return (int)this.m_eBinding;
				}
				set
				{
					this.m_eBinding = (JSPrintParams.BindingBookletBindingsEnum)value;
				}
			}

			public int duplexMode
			{
				get
				{
					return (int)this.m_eDuplexMode;
				}
				set
				{
					this.m_eDuplexMode = (JSPrintParams.BindingBookletDuplexModeEnum)value;
				}
			}

			public int subsetFrom
			{
				get
				{
					return this.m_iSubsetFrom;
				}
				set
				{
					this.m_iSubsetFrom = value;
				}
			}

			public int subsetTo
			{
				get
				{
					return this.m_iSubsetTo;
				}
				set
				{
					this.m_iSubsetTo = value;
				}
			}
		}

		/// <summary>
		/// Starts at 0, so default(BindingBookletBindingsEnum) is Left, the same value the
		/// parameterless constructor sets.
		/// </summary>
		public enum BindingBookletBindingsEnum
		{
			Left,
			Right,
			LeftTall,
			RightTall
		}

		public enum BindingBookletDuplexModeEnum
		{
			BothSides,
			FrontSideOnly,
			BackSideOnly
		}

		/// <summary>
		/// auto is 0, which is also the constructor default.
		/// </summary>
		public enum ColorOverridesEnum
		{
			auto,
			gray,
			mono
		}

		/// <summary>
		/// NONE = 0 is the empty flag set.
		/// </summary>
		[Flags]
		public enum FlagsValuesEnum
		{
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

		public enum FontPoliciesEnum
		{
			jobStart,
			pageRange,
			everyPage
		}

		/// <summary>
		/// none = 1 makes the remaining members follow as 2 to 7, matching Constants.Handling. A
		/// zero value has no name.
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
		/// Starts at 1. The constructor default is full.
		/// </summary>
		public enum InteractionLevelEnum
		{
			full = 1,
			automatic,
			silent
		}

		public enum NUpPageOrdersEnum
		{
			Horizontal = 1,
			HorizontalReversed,
			Vertical
		}

		public enum PrintContentsEnum
		{
			doc = 1,
			docAndComments,
			formFieldsOnly
		}

		/// <summary>
		/// Bits that combine. The constructor starts with preserveOverprint alone.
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
		/// Explicit negative values. Declaration order is not numeric order.
		/// </summary>
		public enum SubsetsEnum
		{
			all = -3,
			even = -5,
			odd = -4
		}

		public enum TileMarksEnum
		{
			none,
			west,
			east
		}

		/// <summary>
		/// auto is 0, the default for both usePrinterCRD and useT1Conversion.
		/// </summary>
		public enum UsagesEnum
		{
			auto,
			use,
			noUse
		}

		private bool m_bOverrideCenter;

		/// <summary>
		/// Not set in the constructor, so both offsets start at 0m.
		/// </summary>
		private decimal m_dOffsetX;

		private decimal m_dOffsetY;

		/// <summary>
		/// When a script sets it, the page is not centered on the sheet but placed at offsetX and
		/// offsetY. It starts false.
		/// </summary>
		public bool overrideCenter
		{
			get
			{
				return this.m_bOverrideCenter;
			}
			set
			{
				this.m_bOverrideCenter = value;
			}
		}

		/// <summary>
		/// Horizontal offset of the page on the sheet, read when overrideCenter is set.
		/// </summary>
		public decimal offsetX
		{
			get
			{
				return this.m_dOffsetX;
			}
			set
			{
				this.m_dOffsetX = value;
			}
		}

		/// <summary>
		/// Vertical offset of the page on the sheet, read when overrideCenter is set.
		/// </summary>
		public decimal offsetY
		{
			get
			{
				return this.m_dOffsetY;
			}
			set
			{
				this.m_dOffsetY = value;
			}
		}
	}
}
