using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using System.Text;
using DradeZa;
using Mirilix.Utilities.Interop;
using Mirilix.Windows.PDF.Properties;
using Math = System.Math;

namespace Mirilix.Windows.PDF.PDFPrinting
{
	/// <summary>
	/// Provides a wrapper for DEVMODE printer definitions.
	/// </summary>
	internal class DevmodeWrapper : IDisposable
	{
		#region Enums
		/// <summary>
		/// Values for the dmDefaultSource member of the <see cref="DevmodeWrapper"/> struct
		/// which specifies a in default paper bin.
		/// </summary>
		public enum DevModeDefaultSource : short
		{
			/// <summary>
			/// Automatically select the bin
			/// </summary>
			DMBIN_FIRST = 1,

			/// <summary>
			/// The upper paper bin
			/// </summary>
			DMBIN_UPPER = DMBIN_FIRST,

			/// <summary>
			/// The only paper bin
			/// </summary>
			DMBIN_ONLYONE = DMBIN_FIRST,

			/// <summary>
			/// The lower paper bin
			/// </summary>
			DMBIN_LOWER = 2,

			/// <summary>
			/// The middle paper bin
			/// </summary>
			DMBIN_MIDDLE = 3,

			/// <summary>
			/// Manual paper feed
			/// </summary>
			DMBIN_MANUAL = 4,

			/// <summary>
			/// Envelope feed
			/// </summary>
			DMBIN_ENVELOPE = 5,

			/// <summary>
			/// Manual envelope feed
			/// </summary>
			DMBIN_ENVMANUAL = 6,

			/// <summary>
			/// Automatic paper mechanism
			/// </summary>
			DMBIN_AUTO = 7,

			/// <summary>
			/// Connects to a tractor mechanism
			/// </summary>
			DMBIN_TRACTOR = 8,

			/// <summary>
			/// Uses small form-factor
			/// </summary>
			DMBIN_SMALLFMT = 9,

			/// <summary>
			/// Uses large form-factor
			/// </summary>
			DMBIN_LARGEFMT = 10,

			/// <summary>
			/// Large capacity feeder
			/// </summary>
			DMBIN_LARGECAPACITY = 11,

			/// <summary>
			/// Uses cassete mechanism
			/// </summary>
			DMBIN_CASSETTE = 14,

			/// <summary>
			/// Uses print source mechanism
			/// </summary>
			DMBIN_FORMSOURCE = 15,

			/// <summary>
			/// End of the printer defined feeder list.
			/// </summary>
			DMBIN_LAST = DMBIN_FORMSOURCE,

			/// <summary>
			/// User defined feeder bin.
			/// </summary>
			DMBIN_USER = 256
		}

		/// <summary>
		/// Values for the dmDitherType member of the <see cref="DevmodeWrapper"/> struct
		/// which specifies the dithering used.
		/// </summary>
		public enum DevModeDitherType
		{
			/// <summary>
			/// No dithering used
			/// </summary>
			NONE = 1,

			/// <summary>
			/// Course dither used
			/// </summary>
			COARSE = 2,

			/// <summary>
			/// Fine dither used
			/// </summary>
			FINE = 3,

			/// <summary>
			/// Line art dithering, a highly specialized dithering method. This
			/// dithering method preserves line art and text that would otherwise be
			/// lost. The dmGrayscale member must be DMGRAY_GRAYSCALE when you use
			/// line art dithering.
			/// </summary>
			LINEART = 4,

			/// <summary>
			/// Error Diffusion dithering, a method of dithering that retains the
			/// overall intensity of the image by forcing the dot ratio to match the
			/// intensity ratio.
			/// </summary>
			ERRORDIFFUSION = 5,

			/// <summary>
			/// Reserved
			/// </summary>
			RESERVED6 = 6,

			/// <summary>
			/// Reserved
			/// </summary>
			RESERVED7 = 7,

			/// <summary>
			/// Reserved
			/// </summary>
			RESERVED8 = 8,

			/// <summary>
			/// Reserved
			/// </summary>
			RESERVED9 = 9,

			/// <summary>
			/// Device does grayscaling, sets when using custom dithering at driver level.
			/// </summary>
			GRAYSCALE = 10,

			/// <summary>
			/// Custom dither
			/// </summary>
			USER = 256
		}

		/// <summary>
		/// Values for the iFields member of the <see cref="DevmodeWrapper"/> struct
		/// which determine which fields in the struct are used.
		/// </summary>
		[Flags]
		public enum DevModeFields
		{
			/// <summary>
			/// No flag set
			/// </summary>
			DM_NONE = 0x00000000,

			/// <summary>
			/// The iOrientation is set
			/// </summary>
			DM_ORIENTATION = 0x00000001,

			/// <summary>
			/// the iPaperSize value is set.
			/// </summary>
			DM_PAPERSIZE = 0x00000002,

			/// <summary>
			/// The iPaperLength field is set.
			/// This flag is ignored if iPaperSize is a value other than DMPAPER_USER.
			/// </summary>
			DM_PAPERLENGTH = 0x00000004,

			/// <summary>
			/// The iPaperWidth field is set.
			/// This flag is ignored if iPaperSize is a value other than DMPAPER_USER.
			/// </summary>
			DM_PAPERWIDTH = 0x00000008,

			/// <summary>
			/// The iScale field is set.
			/// </summary>
			DM_SCALE = 0x00000010,

			/// <summary>
			/// The position is set on the <see cref="DevmodeWrapper"/> struct.
			/// </summary>
			DM_POSITION = 0x00000020,

			/// <summary>
			/// N-Up printing
			/// </summary>
			DM_NUP = 0x00000040,

			/// <summary>
			/// The display Orientation is set
			/// </summary>
			DM_DISPLAYORIENTATION = 0x00000080,

			/// <summary>
			/// The iCopies field is set.
			/// </summary>
			DM_COPIES = 0x00000100,

			/// <summary>
			/// The iDefaultSource field is set.
			/// </summary>
			DM_DEFAULTSOURCE = 0x00000200,

			/// <summary>
			/// Printer resolution is set
			/// </summary>
			DM_PRINTQUALITY = 0x00000400,

			/// <summary>
			/// THe iColor field has been set.
			/// </summary>
			DM_COLOR = 0x00000800,

			/// <summary>
			/// The iDuplex field is set.
			/// </summary>
			DM_DUPLEX = 0x00001000,

			/// <summary>
			/// The yResolution field is set.
			/// </summary>
			DM_YRESOLUTION = 0x00002000,

			/// <summary>
			/// The TrueType option is set.
			/// </summary>
			DM_TTOPTION = 0x00004000,

			/// <summary>
			/// The iCollate field is set.
			/// </summary>
			DM_COLLATE = 0x00008000,

			/// <summary>
			/// The iFormName field is set.
			/// </summary>
			DM_FORMNAME = 0x00010000,

			/// <summary>
			/// The iLogPixels field is set.
			/// </summary>
			DM_LOGPIXELS = 0x00020000,

			/// <summary>
			/// The iBitsPerPixel is set.
			/// </summary>
			DM_BITSPERPEL = 0x00040000,

			/// <summary>
			/// The lPelsWidth value is set.
			/// </summary>
			DM_PELSWIDTH = 0x00080000,

			/// <summary>
			/// THe lPelsHeight value is set.
			/// </summary>
			DM_PELSHEIGHT = 0x00100000,

			/// <summary>
			/// Display flags are set (NT only)
			/// </summary>
			DM_DISPLAYFLAGS = 0x00200000,

			/// <summary>
			/// Dispolay frequency is set.
			/// </summary>
			DM_DISPLAYFREQUENCY = 0x00400000,

			/// <summary>
			/// THe lICMMethod value is set
			/// </summary>
			DM_ICMMETHOD = 0x00800000,

			/// <summary>
			/// The lICMIntent value is set
			/// </summary>
			DM_ICMINTENT = 0x01000000,

			/// <summary>
			/// The lMediaType value is set
			/// </summary>
			DM_MEDIATYPE = 0x02000000,

			/// <summary>
			/// The lDitherType value is set
			/// </summary>
			DM_DITHERTYPE = 0x04000000,

			/// <summary>
			/// The panning width
			/// </summary>
			DM_PANNINGWIDTH = 0x08000000,

			/// <summary>
			/// The panning height
			/// </summary>
			DM_PANNINGHEIGHT = 0x10000000,

			/// <summary>
			/// The display fixed output
			/// </summary>
			DM_DISPLAYFIXEDOUTPUT = 0x20000000,
		}

		/// <summary>
		/// Values for the iPrintQuality member of the <see cref="DevmodeWrapper"/> struct
		/// which specifies the printer resolution.
		/// Use positive values to specify the horizontal resolution in dpi.
		/// You should never use the negative values except for the predefined constants.
		/// </summary>
		public enum DevModePrintQuality : short
		{
			/// <summary>
			/// Draft
			/// </summary>
			DMRES_DRAFT = -1,

			/// <summary>
			/// Low
			/// </summary>
			DMRES_LOW = -2,

			/// <summary>
			/// Medium
			/// </summary>
			DMRES_MEDIUM = -3,

			/// <summary>
			/// High
			/// </summary>
			DMRES_HIGH = -4
		}

		/// <summary>
		/// Values for the iColor member of the <see cref="DevmodeWrapper"/> struct
		/// which sets the printers printing mode into color or monochrome.
		/// </summary>
		public enum DevModeColor : short
		{
			/// <summary>
			/// Sets the printer in monochromatic printing
			/// </summary>
			MONOCHROME = 1,

			/// <summary>
			/// Sets the printer in color printing
			/// </summary>
			COLOR = 2,
		}

		/// <summary>
		/// Values for the iTTOption member of the <see cref="DevmodeWrapper"/> struct
		/// specifying how True type fonts should be printed.
		/// This member can be one of the following predefined constants. If using
		/// custom values you must use only one of the values.
		/// </summary>
		public enum DevModeTrueTypeOption : short
		{
			/// <summary>
			/// None
			/// </summary>
			NONE = 0,

			/// <summary>
			/// Print as graphics
			/// </summary>
			DMTT_BITMAP = 1,

			/// <summary>
			/// Download as soft font
			/// </summary>
			DMTT_DOWNLOAD = 2,

			/// <summary>
			/// Substitute with device font
			/// </summary>
			DMTT_SUBDEV = 3,

			/// <summary>
			/// Download as outline soft font
			/// </summary>
			DMTT_DOWNLOAD_OUTLINE = 4
		}

		/// <summary>
		/// Values for the iOrientation member of the <see cref="DevmodeWrapper"/> struct
		/// specifying page orientation.
		/// </summary>
		public enum DevModeOrientation : short
		{
			/// <summary>
			/// Portrait
			/// </summary>
			DMORIENT_PORTRAIT = 1,

			/// <summary>
			/// Landscape
			/// </summary>
			DMORIENT_LANDSCAPE = 2
		}

		/// <summary>
		/// Values for the iPaperSize member of the <see cref="DevmodeWrapper"/> struct
		/// specifying the standard paper form to print papers on.
		/// </summary>
		public enum DevModePaperSize : short
		{
			/// <summary>
			/// Custom paper size
			/// </summary>
			CUSTOM = 0,

			/// <summary>
			/// Just for loop start at.
			/// </summary>
			FIRST = LETTER,

			/// <summary>
			/// Letter 8 1⁄2 × 11 in
			/// </summary>
			LETTER = 1,

			/// <summary>
			/// Letter Small 8 1⁄2 × 11 in
			/// </summary>
			LETTERSMALL = 2,

			/// <summary>
			/// Tabloid 11 × 17 in
			/// </summary>
			TABLOID = 3,

			/// <summary>
			/// Ledger 17 × 11 in
			/// </summary>
			LEDGER = 4,

			/// <summary>
			/// Legal 8 1⁄2 × 14 in
			/// </summary>
			LEGAL = 5,

			/// <summary>
			/// Statement 5 1⁄2 × 8 1⁄2 in
			/// </summary>
			STATEMENT = 6,

			/// <summary>
			/// Executive 7 1⁄4 × 10 1⁄2 in
			/// </summary>
			EXECUTIVE = 7,

			/// <summary>
			/// A3 297 × 420 mm
			/// </summary>
			A3 = 8,

			/// <summary>
			/// A4 210 × 297mm
			/// </summary>
			A4 = 9,

			/// <summary>
			/// A4 Small 210 × 297 mm
			/// </summary>
			A4SMALL = 10,

			/// <summary>
			/// A5 148 × 210mm
			/// </summary>
			A5 = 11,

			/// <summary>
			/// B4 (JIS) 250 x 354
			/// </summary>
			B4 = 12,

			/// <summary>
			/// B5 (JIS) 182 × 257 mm
			/// </summary>
			B5 = 13,

			/// <summary>
			/// Folio 8 1⁄2 × 13 in
			/// </summary>
			FOLIO = 14,

			/// <summary>
			/// Quarto 215 × 275 mm
			/// </summary>
			QUARTO = 15,

			/// <summary>
			/// 10×14 in
			/// </summary>
			N10X14 = 16,

			/// <summary>
			/// 11×17 in
			/// </summary>
			N11X17 = 17,

			/// <summary>
			/// Note 8 1/2 × 11 in
			/// </summary>
			NOTE = 18,

			/// <summary>
			/// Envelope #9 3 7/8 × 8 7/8
			/// </summary>
			ENV_9 = 19,

			/// <summary>
			/// Envelope #10 4 1/8 × 9 1/2
			/// </summary>
			ENV_10 = 20,

			/// <summary>
			/// Envelope #11 4 1/2 × 10 3/8
			/// </summary>
			ENV_11 = 21,

			/// <summary>
			/// Envelope #12 4 ¾  × 11 in
			/// </summary>
			ENV_12 = 22,

			/// <summary>
			/// Envelope #14 5 × 11 1/2
			/// </summary>
			ENV_14 = 23,

			/// <summary>
			/// C size sheet
			/// </summary>
			CSHEET = 24,

			/// <summary>
			/// D size sheet
			/// </summary>
			DSHEET = 25,

			/// <summary>
			/// E size sheet
			/// </summary>
			ESHEET = 26,

			/// <summary>
			/// Envelope DL 110 x 220mm
			/// </summary>
			ENV_DL = 27,

			/// <summary>
			/// Envelope C5 162 x 229 mm
			/// </summary>
			ENV_C5 = 28,

			/// <summary>
			/// Envelope C3  324 x 458 mm
			/// </summary>
			ENV_C3 = 29,

			/// <summary>
			/// Envelope C4  229 x 324 mm
			/// </summary>
			ENV_C4 = 30,

			/// <summary>
			/// Envelope C6  114 x 162 mm
			/// </summary>
			ENV_C6 = 31,

			/// <summary>
			/// Exvelope C65 114 x 229 mm
			/// </summary>
			ENV_C65 = 32,

			/// <summary>
			/// Envelope B4  250 x 353 mm
			/// </summary>
			ENV_B4 = 33,

			/// <summary>
			/// Envelope B5  176 x 250 mm
			/// </summary>
			ENV_B5 = 34,

			/// <summary>
			/// Envelope B6  176 x 125 mm
			/// </summary>
			ENV_B6 = 35,

			/// <summary>
			/// Envelope 110 x 230 mm
			/// </summary>
			ENV_ITALY = 36,

			/// <summary>
			/// Envelope Monarch 3.875 x 7.5 in
			/// </summary>
			ENV_MONARCH = 37,

			/// <summary>
			/// 6 3/4 in Envelope 3.625 x 6.5 in
			/// </summary>
			ENV_PERSONAL = 38,

			/// <summary>
			/// US Std Fanfold 14.875 x 11 in
			/// </summary>
			FANFOLD_US = 39,

			/// <summary>
			/// German Std Fanfold 8.5 x 12 in
			/// </summary>
			FANFOLD_STD_GERMAN = 40,

			/// <summary>
			/// German Legal Fanfold 8.5 x 13 in
			/// </summary>
			FANFOLD_LGL_GERMAN = 41,

			/// <summary>
			/// B4 (ISO) 250 x 353 mm
			/// </summary>
			ISO_B4 = 42,

			/// <summary>
			/// Japanese Postcard 100 x 148 mm
			/// </summary>
			JAPANESE_POSTCARD = 43,

			/// <summary>
			/// 9 x 11 in
			/// </summary>
			N9X11 = 44,

			/// <summary>
			/// 10 x 11 in
			/// </summary>
			N10X11 = 45,

			/// <summary>
			/// 15 x 11 in
			/// </summary>
			N15X11 = 46,

			/// <summary>
			/// Envelope Invite 220 x 220 mm
			/// </summary>
			ENV_INVITE = 47,

			/// <summary>
			/// RESERVED--DO NOT USE
			/// </summary>
			RESERVED_48 = 48,

			/// <summary>
			/// RESERVED--DO NOT USE
			/// </summary>
			RESERVED_49 = 49,

			/// <summary>
			/// Letter Extra 9 275 × 12 in
			/// </summary>
			LETTER_EXTRA = 50,

			/// <summary>
			/// Legal Extra 9 275 x 15 in
			/// </summary>
			LEGAL_EXTRA = 51,

			/// <summary>
			/// Tabloid Extra 11.69 x 18 in
			/// </summary>
			TABLOID_EXTRA = 52,

			/// <summary>
			/// A4 Extra 9.27 x 12.69 in
			/// </summary>
			A4_EXTRA = 53,

			/// <summary>
			/// Letter Transverse 8 275 x 11 in
			/// </summary>
			LETTER_TRANSVERSE = 54,

			/// <summary>
			/// A4 Transverse 210 x 297 mm
			/// </summary>
			A4_TRANSVERSE = 55,

			/// <summary>
			/// Letter Extra Transverse 9.275 x 12 in
			/// </summary>
			LETTER_EXTRA_TRANSVERSE = 56,

			/// <summary>
			/// Super A/A4 227 x 356 mm
			/// </summary>
			A_PLUS = 57,

			/// <summary>
			/// Super B/A3 305 x 487 mm
			/// </summary>
			B_PLUS = 58,

			/// <summary>
			/// Letter Plus 8.5 x 12.69 in
			/// </summary>
			LETTER_PLUS = 59,

			/// <summary>
			/// A4 Plus 210 x 330 mm
			/// </summary>
			A4_PLUS = 60,

			/// <summary>
			/// A5 Transverse 148 x 210 mm
			/// </summary>
			A5_TRANSVERSE = 61,

			/// <summary>
			/// B5 (JIS) Transverse 182 x 257 mm
			/// </summary>
			B5_TRANSVERSE = 62,

			/// <summary>
			/// A3 Extra 322 x 445 mm
			/// </summary>
			A3_EXTRA = 63,

			/// <summary>
			/// A5 Extra 174 x 235 mm
			/// </summary>
			A5_EXTRA = 64,

			/// <summary>
			/// B5 (ISO) Extra 201 x 276 mm
			/// </summary>
			B5_EXTRA = 65,

			/// <summary>
			/// A2 420 x 594 mm
			/// </summary>
			A2 = 66,

			/// <summary>
			/// A3 Transverse 297 x 420 mm
			/// </summary>
			A3_TRANSVERSE = 67,

			/// <summary>
			/// A3 Extra Transverse 322 x 445 mm
			/// </summary>
			A3_EXTRA_TRANSVERSE = 68,

			/// <summary>
			/// Japanese Double Postcard 200 x 148 mm *
			/// </summary>
			DBL_JAPANESE_POSTCARD = 69,

			/// <summary>
			/// A6 105 x 148 mm *
			/// </summary>
			A6 = 70,

			/// <summary>
			/// Japanese Envelope Kaku #2
			/// </summary>
			JENV_KAKU2 = 71,

			/// <summary>
			/// Japanese Envelope Kaku #3
			/// </summary>
			JENV_KAKU3 = 72,

			/// <summary>
			/// Japanese Envelope Chou #3
			/// </summary>
			JENV_CHOU3 = 73,

			/// <summary>
			/// Japanese Envelope Chou #4
			/// </summary>
			JENV_CHOU4 = 74,

			/// <summary>
			/// Letter Rotated 11 × 8 1/2 in
			/// </summary>
			LETTER_ROTATED = 75,

			/// <summary>
			/// A3 Rotated 420 × 297 mm
			/// </summary>
			A3_ROTATED = 76,

			/// <summary>
			/// A4 Rotated 297 × 210 mm
			/// </summary>
			A4_ROTATED = 77,

			/// <summary>
			/// A5 Rotated 210 × 148 mm
			/// </summary>
			A5_ROTATED = 78,

			/// <summary>
			/// B4 (JIS) Rotated 364 × 257 mm
			/// </summary>
			B4_JIS_ROTATED = 79,

			/// <summary>
			/// B5 (JIS) Rotated 257 × 182 mm
			/// </summary>
			B5_JIS_ROTATED = 80,

			/// <summary>
			/// Japanese Postcard Rotated 148 × 100 mm
			/// </summary>
			JAPANESE_POSTCARD_ROTATED = 81,

			/// <summary>
			/// Double Japanese Postcard Rotated 148 × 200 mm
			/// </summary>
			DBL_JAPANESE_POSTCARD_ROTATED = 82,

			/// <summary>
			/// A6 Rotated 148 × 105 mm
			/// </summary>
			A6_ROTATED = 83,

			/// <summary>
			/// Japanese Envelope Kaku #2 Rotated
			/// </summary>
			JENV_KAKU2_ROTATED = 84,

			/// <summary>
			/// Japanese Envelope Kaku #3 Rotated
			/// </summary>
			JENV_KAKU3_ROTATED = 85,

			/// <summary>
			/// Japanese Envelope Chou #3 Rotated
			/// </summary>
			JENV_CHOU3_ROTATED = 86,

			/// <summary>
			/// Japanese Envelope Chou #4 Rotated
			/// </summary>
			JENV_CHOU4_ROTATED = 87,

			/// <summary>
			/// B6 (JIS) 128 × 182 mm
			/// </summary>
			B6_JIS = 88,

			/// <summary>
			/// B6 (JIS) Rotated 182 × 128 mm
			/// </summary>
			B6_JIS_ROTATED = 89,

			/// <summary>
			/// 12 × 11 in
			/// </summary>
			N12X11 = 90,

			/// <summary>
			/// Japanese Envelope You #4
			/// </summary>
			JENV_YOU4 = 91,

			/// <summary>
			/// Japanese Envelope You #4 Rotated
			/// </summary>
			JENV_YOU4_ROTATED = 92,

			/// <summary>
			/// PRC 16K 146 × 215 mm
			/// </summary>
			P16K = 93,

			/// <summary>
			/// PRC 32K 97 × 151 mm
			/// </summary>
			P32K = 94,

			/// <summary>
			/// PRC 32K(Big) 97 × 151 mm
			/// </summary>
			P32KBIG = 95,

			/// <summary>
			/// PRC Envelope #1 102 × 165 mm
			/// </summary>
			PENV_1 = 96,

			/// <summary>
			/// PRC Envelope #2 102 × 176 mm
			/// </summary>
			PENV_2 = 97,

			/// <summary>
			/// PRC Envelope #3 125 × 176 mm
			/// </summary>
			PENV_3 = 98,

			/// <summary>
			/// PRC Envelope #4 110 × 208 mm
			/// </summary>
			PENV_4 = 99,

			/// <summary>
			/// PRC Envelope #5 110 × 220 mm
			/// </summary>
			PENV_5 = 100,

			/// <summary>
			/// PRC Envelope #6 120 × 230 mm
			/// </summary>
			PENV_6 = 101,

			/// <summary>
			/// PRC Envelope #7 160 × 230 mm
			/// </summary>
			PENV_7 = 102,

			/// <summary>
			/// PRC Envelope #8 120 × 309 mm
			/// </summary>
			PENV_8 = 103,

			/// <summary>
			/// PRC Envelope #9 229 × 324 mm
			/// </summary>
			PENV_9 = 104,

			/// <summary>
			/// PRC Envelope #10 324 × 458 mm
			/// </summary>
			PENV_10 = 105,

			/// <summary>
			/// PRC 16K Rotated
			/// </summary>
			P16K_ROTATED = 106,

			/// <summary>
			/// PRC 32K Rotated
			/// </summary>
			P32K_ROTATED = 107,

			/// <summary>
			/// PRC 32K(Big) Rotated
			/// </summary>
			P32KBIG_ROTATED = 108,

			/// <summary>
			/// PRC Envelope #1 Rotated 165 × 102 mm
			/// </summary>
			PENV_1_ROTATED = 109,

			/// <summary>
			/// PRC Envelope #2 Rotated 176 × 102 mm
			/// </summary>
			PENV_2_ROTATED = 110,

			/// <summary>
			/// PRC Envelope #3 Rotated	 176 × 125 mm
			/// </summary>
			PENV_3_ROTATED = 111,

			/// <summary>
			/// PRC Envelope #4 Rotated 208 × 110 mm
			/// </summary>
			PENV_4_ROTATED = 112,

			/// <summary>
			/// PRC Envelope #5 Rotated 220 × 110 mm
			/// </summary>
			PENV_5_ROTATED = 113,

			/// <summary>
			/// PRC Envelope #6 Rotated 230 × 120 mm
			/// </summary>
			PENV_6_ROTATED = 114,

			/// <summary>
			/// PRC Envelope #7 Rotated 230 × 160 mm
			/// </summary>
			PENV_7_ROTATED = 115,

			/// <summary>
			/// PRC Envelope #8 Rotated 309 × 120 mm
			/// </summary>
			PENV_8_ROTATED = 116,

			/// <summary>
			/// PRC Envelope #9 Rotated 324 × 229 mm
			/// </summary>
			PENV_9_ROTATED = 117,

			/// <summary>
			/// PRC Envelope #10 Rotated 458 × 324 mm
			/// </summary>
			PENV_10_ROTATED = 118,

			/// <summary>
			/// End of pre defined constants values for paper size
			/// </summary>
			LAST = PENV_10_ROTATED,

			/// <summary>
			/// User defined paper size
			/// </summary>
			USER = 256
		}

		/// <summary>
		/// Values for the lMediaType member of the <see cref="DevmodeWrapper"/> struct
		/// which specifies the type of media being printed on.
		/// </summary>
		public enum DevModeMediaType
		{
			/// <summary>
			/// Standard plain paper
			/// </summary>
			DMMEDIA_STANDARD = 1,

			/// <summary>
			/// Standard glossy paper
			/// </summary>
			DMMEDIA_GLOSSY = 2,

			/// <summary>
			/// Transparency
			/// </summary>
			DMMEDIA_TRANSPARENCY = 3
		}
		#endregion

		#region Structs
		/// <summary>
		/// Represent information about a paper size.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		internal class FORM_INFO_1
		{
			/// <summary>
			/// Flags which paper type the information has on
			/// </summary>
			public Int32 Flags;

			/// <summary>
			/// "Letter 8 1⁄2 × 11 in"
			/// </summary>
			public string pName;

			/// <summary>
			/// Paper width in 0.001 mm
			/// </summary>
			public Int32 Width;

			/// <summary>
			/// Paper height in 0.001 mm
			/// </summary>
			public Int32 Length;

			/// <summary>
			/// Paper Margin
			/// </summary>
			public Int32 marginX;

			/// <summary>
			/// Paper Margin
			/// </summary>
			public Int32 marginY;

			/// <summary>
			/// Paper Size Without Margin
			/// </summary>
			public Int32 marginWidth;

			/// <summary>
			/// Paper Size Without Margin
			/// </summary>
			public Int32 marginHeight;
		}
		#endregion

		#region Attributes
		static private List<object[]> lListKnownPaperSizes;
		internal IntPtr lpDevMode;
		internal IntPtr hPrinter;
		internal String pDeviceName;
		private MarginsF mPrintableMargins = null;
		private bool bMustUseLegacyPrintSettings;
		private int iBufferOffset;
		#endregion

		#region Constants and Static Constructor
		static DevmodeWrapper()
		{
			// Each entry holds a paper size, a width and a height. The units differ by row: for
			// example A4 uses 21000 × 29700 while Letter uses 2159 × 2794, so sizes are only
			// comparable with other rows in the same unit.
			lListKnownPaperSizes = new List<object[]>();
			lListKnownPaperSizes.Add(new object[] {
				DevModePaperSize.FIRST, (double)2159, (double)2794});
			lListKnownPaperSizes.Add(new object[] {
				DevModePaperSize.LETTERSMALL, (double)2159, (double)2794});
			lListKnownPaperSizes.Add(new object[] {
				DevModePaperSize.TABLOID, (double)2794, (double)4318});
			lListKnownPaperSizes.Add(new object[] {
				DevModePaperSize.LEDGER, (double)4318, (double)2794});
			lListKnownPaperSizes.Add(new object[] {
				DevModePaperSize.LEGAL, (double)2159, (double)3556});
			lListKnownPaperSizes.Add(new object[] {
				DevModePaperSize.STATEMENT, (double)1397, (double)2159});
			lListKnownPaperSizes.Add(new object[] {
				DevModePaperSize.EXECUTIVE, (double)1841.5, (double)2667});
			// The int rows are unboxed as int and the double rows as double; if a row's type
			// changes, each reader's branch on GetType must still match it.
			lListKnownPaperSizes.Add(new object[] {
				DevModePaperSize.A3, 29700, 42000});
			lListKnownPaperSizes.Add(new object[] {
				DevModePaperSize.A4, 21000, 29700});
			lListKnownPaperSizes.Add(new object[] {
				DevModePaperSize.A4SMALL, 21000, 29700});
			lListKnownPaperSizes.Add(new object[] {
				DevModePaperSize.A5, 14800, 21000});
			lListKnownPaperSizes.Add(new object[] {
				DevModePaperSize.B4, 25000, 35400});
			lListKnownPaperSizes.Add(new object[] {
				DevModePaperSize.B5, 18200, 25700});
			lListKnownPaperSizes.Add(new object[] {
				DevModePaperSize.FOLIO, (double)2159, (double)3302.0000000000005});
			lListKnownPaperSizes.Add(new object[] {
				DevModePaperSize.QUARTO, 21500, 27500});
			lListKnownPaperSizes.Add(new object[] {
				DevModePaperSize.N10X14, (double)2540, (double)3556});
			lListKnownPaperSizes.Add(new object[] {
				DevModePaperSize.N11X17, (double)2794, (double)4318});
			lListKnownPaperSizes.Add(new object[] {
				DevModePaperSize.NOTE, (double)2159, (double)2794});
			lListKnownPaperSizes.Add(new object[] {
				DevModePaperSize.ENV_9, (double)984.25, (double)2254.25});
			lListKnownPaperSizes.Add(new object[] {
				DevModePaperSize.ENV_10, (double)1047.75, (double)2413});
			lListKnownPaperSizes.Add(new object[] {
				DevModePaperSize.ENV_11, (double)1143, (double)2635.25});
			lListKnownPaperSizes.Add(new object[] {
				DevModePaperSize.ENV_14, (double)1270, (double)2921});
			lListKnownPaperSizes.Add(new object[] {
				DevModePaperSize.CSHEET, (double)4318, (double)5588});
			lListKnownPaperSizes.Add(new object[] {
				DevModePaperSize.DSHEET, (double)5588, (double)8636});
			lListKnownPaperSizes.Add(new object[] {
				DevModePaperSize.ENV_DL, 11000, 22000});
			lListKnownPaperSizes.Add(new object[] {
				DevModePaperSize.ENV_C5, 16200, 22900});
			lListKnownPaperSizes.Add(new object[] {
				DevModePaperSize.ENV_C3, 32400, 45800});
			lListKnownPaperSizes.Add(new object[] {
				DevModePaperSize.ENV_C4, 22900, 32400});
			lListKnownPaperSizes.Add(new object[] {
				DevModePaperSize.ENV_C6, 11400, 16200});
			lListKnownPaperSizes.Add(new object[] {
				DevModePaperSize.ENV_C65, 11400, 22900});
			lListKnownPaperSizes.Add(new object[] {
				DevModePaperSize.ENV_B4, 25000, 35300});
			lListKnownPaperSizes.Add(new object[] {
				DevModePaperSize.ENV_B5, 17600, 25000});
			lListKnownPaperSizes.Add(new object[] {
				DevModePaperSize.ENV_B6, 17600, 12500});
			lListKnownPaperSizes.Add(new object[] {
				DevModePaperSize.ENV_ITALY, 11000, 23000});
			lListKnownPaperSizes.Add(new object[] {
				DevModePaperSize.ENV_MONARCH, (double)982.98, (double)1905});
			lListKnownPaperSizes.Add(new object[] {
				DevModePaperSize.ENV_PERSONAL, (double)625.0, (double)650.0});
			lListKnownPaperSizes.Add(new object[] {
				DevModePaperSize.FANFOLD_US, (double)3778.25, (double)2794});
			lListKnownPaperSizes.Add(new object[] {
				DevModePaperSize.FANFOLD_STD_GERMAN, (double)2159, (double)3048});
			lListKnownPaperSizes.Add(new object[] {
				DevModePaperSize.FANFOLD_LGL_GERMAN, (double)2159, (double)3302.0000000000005});
			lListKnownPaperSizes.Add(new object[] {
				DevModePaperSize.ISO_B4, 25000, 35300});
			lListKnownPaperSizes.Add(new object[] {
				DevModePaperSize.JAPANESE_POSTCARD, 10000, 14800});
			lListKnownPaperSizes.Add(new object[] {
				DevModePaperSize.N9X11, (double)2286, (double)2794});
			lListKnownPaperSizes.Add(new object[] {
				DevModePaperSize.N10X11, (double)2540, (double)2794});
			lListKnownPaperSizes.Add(new object[] {
				DevModePaperSize.N15X11, (double)3810, (double)2794});
			lListKnownPaperSizes.Add(new object[] {
				DevModePaperSize.ENV_INVITE, 22000, 22000});
			lListKnownPaperSizes.Add(new object[] {
				DevModePaperSize.TABLOID_EXTRA, (double)2969.2599999999998, (double)4572});
			lListKnownPaperSizes.Add(new object[] {
				DevModePaperSize.A4_EXTRA, (double)2354.58, (double)3223.2599999999998});
			lListKnownPaperSizes.Add(new object[] {
				DevModePaperSize.A4_TRANSVERSE, 21000, 29700});
			lListKnownPaperSizes.Add(new object[] {
				DevModePaperSize.A_PLUS, 22700, 35600});
			lListKnownPaperSizes.Add(new object[] {
				DevModePaperSize.B_PLUS, 30500, 48700});
			lListKnownPaperSizes.Add(new object[] {
				DevModePaperSize.LETTER_PLUS, (double)850, (double)1269});
			lListKnownPaperSizes.Add(new object[] {
				DevModePaperSize.A4_PLUS, 21000, 33000});
			lListKnownPaperSizes.Add(new object[] {
				DevModePaperSize.A5_TRANSVERSE, 14800, 21000});
			lListKnownPaperSizes.Add(new object[] {
				DevModePaperSize.B5_TRANSVERSE, 18200, 25700});
			lListKnownPaperSizes.Add(new object[] {
				DevModePaperSize.A3_EXTRA, 32200, 44500});
			lListKnownPaperSizes.Add(new object[] {
				DevModePaperSize.A5_EXTRA, 17400, 23500});
			lListKnownPaperSizes.Add(new object[] {
				DevModePaperSize.B5_EXTRA, 20100, 27600});
			lListKnownPaperSizes.Add(new object[] {
				DevModePaperSize.A2, 42000, 59400});
			lListKnownPaperSizes.Add(new object[] {
				DevModePaperSize.A3_TRANSVERSE, 29700, 42000});
			lListKnownPaperSizes.Add(new object[] {
				DevModePaperSize.A3_EXTRA_TRANSVERSE, 32200, 44500});
			lListKnownPaperSizes.Add(new object[] {
				DevModePaperSize.DBL_JAPANESE_POSTCARD, 20000, 14800});
			lListKnownPaperSizes.Add(new object[] {
				DevModePaperSize.A6, 10500, 14800});
		}
		#endregion

		#region Construction
		/// <summary>
		/// Parameterless private constructor used for cloning
		/// </summary>
		private DevmodeWrapper()
		{
		}

		public DevmodeWrapper(String PrinterName, bool pUseLegacyPrintSettings)
		{
			bMustUseLegacyPrintSettings = pUseLegacyPrintSettings;
			if (bMustUseLegacyPrintSettings)
			{
				iBufferOffset = 0;
			}
			else
			{
				// In the wide layout every field sits 32 bytes further on, because the device name
				// takes 64 bytes instead of 32; every property adds this offset to its narrow
				// offset, and those after the form name, which doubles too, add it twice.
				iBufferOffset = 32;
			}

			if (!WinSpool.OpenPrinter(PrinterName, out hPrinter, IntPtr.Zero))
			{
				throw new ArgumentException(PrinterName + " " +
				                            Resources.MsgOpenPrinterFail + Marshal.GetLastWin32Error());
			}

			// The first call passes no buffer and only asks for the size needed, which includes
			// any private driver data; the second call fills the buffer of that size.
			int ret = -1;
			if (bMustUseLegacyPrintSettings)
			{
				ret = WinSpool.DocumentProperties(IntPtr.Zero, hPrinter,
					PrinterName, IntPtr.Zero, IntPtr.Zero, 0);
			}
			else
			{
				ret = WinSpool.DocumentPropertiesW(IntPtr.Zero, hPrinter,
					PrinterName, IntPtr.Zero, IntPtr.Zero, 0);
			}
				
			// The buffer is freed only in Dispose, so every instance that is created must be
			// disposed.
			this.lpDevMode = Marshal.AllocHGlobal(ret);
			pDeviceName = PrinterName;

			if (bMustUseLegacyPrintSettings)
			{
				ret = WinSpool.DocumentProperties(IntPtr.Zero, hPrinter,
					PrinterName, lpDevMode, IntPtr.Zero, WinSpool.DocumentPropertiesMode.DM_OUT_BUFFER);
			}
			else
			{
				ret = WinSpool.DocumentPropertiesW(IntPtr.Zero, hPrinter,
					PrinterName, lpDevMode, IntPtr.Zero, WinSpool.DocumentPropertiesMode.DM_OUT_BUFFER);
			}
		}
		#endregion

		#region Generic Properties
		/// <summary>
		/// Name of the printer for which this devmode should be used.
		/// </summary>
		public String lpzDeviceName
		{
			get { return this.pDeviceName; }
			set
			{
				this.pDeviceName = value;
				IntPtr ptrName = Marshal.StringToHGlobalUni(value);
				this.CopyMemory(ptrName, this.lpDevMode, Math.Min((value.Length + 1) * 2, 32+iBufferOffset));
				Marshal.FreeHGlobal(ptrName);
			}
		}

		/// <summary>
		/// This member specifies the version number of the initialization data
		/// specification on which the structure is based. To ensure the correct version
		/// is used for any operating system, use DM_SPECVERSION.
		/// In other case use something less as 800 (always Unicode)
		/// </summary>
		public short iSpecVersion
		{
			get { return Marshal.ReadInt16(this.lpDevMode, 32+iBufferOffset); }
			set { Marshal.WriteInt16(this.lpDevMode, 32+iBufferOffset, value); }
		}

		/// <summary>
		/// Printer driver version number assigned by the printer driver developer.
		/// </summary>
		public short iDriverVersion
		{
			get { return Marshal.ReadInt16(this.lpDevMode, 34+iBufferOffset); }
			set { Marshal.WriteInt16(this.lpDevMode, 34+iBufferOffset, value); }
		}

		/// <summary>
		/// Size, in bytes, of the DEVMODE structure, not including any private driver-defined data that
		/// might follow the public members of the structure (if any).
		/// </summary>
		public short iSize
		{
			get { return Marshal.ReadInt16(this.lpDevMode, 36+iBufferOffset); }
			set { Marshal.WriteInt16(this.lpDevMode, 36+iBufferOffset, value); }
		}

		/// <summary>
		/// Size, in bytes, of the private driver-defined data that follows this structure (if any).
		/// </summary>
		public short iDriverExtra
		{
			get { return Marshal.ReadInt16(this.lpDevMode, 38+iBufferOffset); }
			set { Marshal.WriteInt16(this.lpDevMode, 38+iBufferOffset, value); }
		}

		/// <summary>
		/// Bit field that indicates whether certain members of the <see cref="DevmodeWrapper"/> struct
		/// have been initialized.
		/// </summary>
		public DevModeFields iFields
		{
			get { return (DevModeFields)Marshal.ReadInt32(this.lpDevMode, 40+iBufferOffset); }
			set { Marshal.WriteInt32(this.lpDevMode, 40+iBufferOffset, (int)value); }
		}
		#endregion

		#region Printer Design Properties
		/// <summary>
		/// Page orientation: portrait or landscape.
		/// </summary>
		public DevModeOrientation iOrientation
		{
			get
			{
				if ((this.iFields & DevModeFields.DM_ORIENTATION) == 0)
				{
					throw new InvalidOperationException("DM_ORIENTATION flag not set");
				}
				return (DevModeOrientation)Marshal.ReadInt16(this.lpDevMode, 44 + iBufferOffset);
			}
			set
			{
				this.iFields |= DevModeFields.DM_ORIENTATION;
				Marshal.WriteInt16(this.lpDevMode, 44 + iBufferOffset, (short)value);
			}
		}

		/// <summary>
		/// A set of predefined constants that specifies the standard paper form to use for the printer.
		/// The device either specifies support for the paper form or its preferred paper form if it lacks a
		/// default bin.
		/// If this member is set to DMPAPER_USER then length and width is set via or read from the
		/// appropriate members of the <see cref="DevmodeWrapper"/> struct.
		/// </summary>
		public DevModePaperSize iPaperSize
		{
			get
			{
				if ((this.iFields & DevModeFields.DM_PAPERSIZE) == 0)
				{
					// A missing DM_PAPERSIZE flag is reported as USER instead of throwing, unlike
					// most getters here.
					return DevModePaperSize.USER;
				}
				return (DevModePaperSize)Marshal.ReadInt16(this.lpDevMode, 46 + iBufferOffset);
			}
			set
			{
				this.iFields |= DevModeFields.DM_PAPERSIZE;
				Marshal.WriteInt16(this.lpDevMode, 46 + iBufferOffset, (short)value);
			}
		}

		/// <summary>
		/// Paper length, in 1/10 millimeters.
		/// </summary>
		public short iPaperLength
		{
			get
			{
				if ((this.iFields & DevModeFields.DM_PAPERLENGTH) == 0)
				{
					throw new InvalidOperationException("DM_PAPERLENGTH flag not set");
				}
				return Marshal.ReadInt16(this.lpDevMode, 48 + iBufferOffset);
			}
			set
			{
				this.iFields |= DevModeFields.DM_PAPERLENGTH;
				if (value == 0)
				{
					// A width or length of zero clears the flag that was just set, so zero means
					// "not specified" and a later get throws.
					this.iFields ^= DevModeFields.DM_PAPERLENGTH;
				}
				Marshal.WriteInt16(this.lpDevMode, 48 + iBufferOffset, value);
			}
		}

		/// <summary>
		/// Paper width, in 1/10 millimeters.
		/// </summary>
		public short iPaperWidth
		{
			get
			{
				if ((this.iFields & DevModeFields.DM_PAPERWIDTH) == 0)
				{
					throw new InvalidOperationException("DM_PAPERWIDTH flag not set");
				}
				return Marshal.ReadInt16(this.lpDevMode, 50 + iBufferOffset);
			}
			set
			{
				this.iFields |= DevModeFields.DM_PAPERWIDTH;
				if (value == 0)
				{
					// This uses the same zero rule as iPaperLength: setting it first and then
					// toggling leaves the flag cleared.
					this.iFields ^= DevModeFields.DM_PAPERWIDTH;
				}
				Marshal.WriteInt16(this.lpDevMode, 50 + iBufferOffset, value);
			}
		}
		#endregion

		#region Printer Feature Properties
		/// <summary>
		/// Factor by which the printed output is to be scaled. The apparent page size is scaled
		/// from the physical page size by a factor of dmScale/100. For example, a letter-sized page with
		/// a dmScale value of 50 would contain as much data as a page of 17 by 22 inches because the
		/// output text and graphics would be half their original height and width.
		/// </summary>
		public short iScale
		{
			get
			{
				if ((this.iFields & DevModeFields.DM_SCALE) == 0)
				{
					throw new InvalidOperationException("DM_SCALE flag not set");
				}
				return Marshal.ReadInt16(this.lpDevMode, 52 + iBufferOffset);
			}
			set
			{
				this.iFields |= DevModeFields.DM_SCALE;
				Marshal.WriteInt16(this.lpDevMode, 52 + iBufferOffset, value);
			}
		}

		/// <summary>
		/// Number of copies printed if the printed device supports multiple-page copies.
		/// </summary>
		public short iCopies
		{
			get
			{
				if ((this.iFields & DevModeFields.DM_COPIES) == 0)
				{
					// When DM_COPIES is not set the value reads as one copy; iCollate likewise
					// reads as false.
					return 1; //Default Value
				}
				return Marshal.ReadInt16(this.lpDevMode, 54 + iBufferOffset);
			}
			set
			{
				this.iFields |= DevModeFields.DM_COPIES;
				Marshal.WriteInt16(this.lpDevMode, 54 + iBufferOffset, value);
			}
		}

		/// <summary>
		/// Specifies the default bin from which the paper is fed
		/// </summary>
		public DevModeDefaultSource iDefaultSource
		{
			get
			{
				if ((this.iFields & DevModeFields.DM_DEFAULTSOURCE) == 0)
				{
					throw new InvalidOperationException("DM_DEFAULTSOURCE flag not set");
				}
				return (DevModeDefaultSource)Marshal.ReadInt16(this.lpDevMode, 56 + iBufferOffset);
			}
			set
			{
				this.iFields |= DevModeFields.DM_DEFAULTSOURCE;
				Marshal.WriteInt16(this.lpDevMode, 56 + iBufferOffset,(short)value);
			}
		}

		/// <summary>
		/// Specifies the printer resolution, iPrintQuality and xResolution changes here the same member.
		/// Use positive values to specify the horizontal resolution in dpi.
		/// </summary>
		public DevModePrintQuality iPrintQuality
		{
			get
			{
				if ((this.iFields & DevModeFields.DM_PRINTQUALITY) == 0)
				{
					throw new InvalidOperationException("DM_PRINTQUALITY flag not set");
				}
				return (DevModePrintQuality)Marshal.ReadInt16(this.lpDevMode, 58 + iBufferOffset);
			}
			set
			{
				this.iFields |= DevModeFields.DM_PRINTQUALITY;
				Marshal.WriteInt16(this.lpDevMode, 58 + iBufferOffset,(short)value);
			}
		}

		/// <summary>
		/// Specifies the printer resolution, iPrintQuality and xResolution changes here the same member.
		/// Use positive values to specify the horizontal resolution in dpi.
		/// </summary>
		public short xResolution
		{
			get
			{
				if ((this.iFields & DevModeFields.DM_PRINTQUALITY) == 0)
				{
					throw new InvalidOperationException("DM_PRINTQUALITY flag not set");
				}
				// This reads the same two bytes as iPrintQuality: a negative value is one of the
				// quality constants and a positive value is a dpi.
				return Marshal.ReadInt16(this.lpDevMode, 58 + iBufferOffset);
			}
			set
			{
				this.iFields |= DevModeFields.DM_PRINTQUALITY;
				Marshal.WriteInt16(this.lpDevMode, 58 + iBufferOffset, value);
			}
		}

		/// <summary>
		/// Sets the printers printing mode into color or monochrome if printer supports color printing mode.
		/// </summary>
		public DevModeColor iColor
		{
			get
			{
				// This compares with the flag value itself and not with zero, which gives the same
				// result for a single bit.
				if ((this.iFields & DevModeFields.DM_COLOR) != DevModeFields.DM_COLOR)
				{
					throw new InvalidOperationException("DM_COLOR flag not set");
				}
				return (DevModeColor)Marshal.ReadInt16(this.lpDevMode, 60 + iBufferOffset);
			}
			set
			{
				this.iFields |= DevModeFields.DM_COLOR;
				Marshal.WriteInt16(this.lpDevMode, 60 + iBufferOffset,(short)value);
			}
		}

		/// <summary>
		/// Specifies double-sided printing. Only available if printer driver supports duplex printing.
		/// </summary>
		public short iDuplex
		{
			get
			{
				if ((this.iFields & DevModeFields.DM_DUPLEX) == 0)
				{
					throw new InvalidOperationException("DM_DUPLEX flag not set");
				}
				return Marshal.ReadInt16(this.lpDevMode, 62 + iBufferOffset);
			}
			set
			{
				this.iFields |= DevModeFields.DM_DUPLEX;
				Marshal.WriteInt16(this.lpDevMode, 62 + iBufferOffset, value);
			}
		}

		/// <summary>
		/// Specifies the resolution in the vertical direction.
		/// When iPrintQuality is negative, it specifies the vertical resolution in dots per inch.
		/// When iPrintQuality is positive, this member is ignored.
		/// </summary>
		public short iYRes
		{
			get
			{
				if ((this.iFields & DevModeFields.DM_YRESOLUTION) == 0)
				{
					throw new InvalidOperationException("DM_YRESOLUTION flag not set");
				}
				return Marshal.ReadInt16(this.lpDevMode, 64 + iBufferOffset);
			}
			set
			{
				this.iFields |= DevModeFields.DM_YRESOLUTION;
				Marshal.WriteInt16(this.lpDevMode, 64 + iBufferOffset, value);
			}
		}

		/// <summary>
		/// Specifies how TrueType fonts should be printed.
		/// This member can be one of the <see cref="DevModeTrueTypeOption"/> values.
		/// With PDF you will typically use DMTT_BITMAP to render pdf like any other program sending
		/// bitmap TrueType fonts to printer.
		/// </summary>
		public DevModeTrueTypeOption iTTOption
		{
			get
			{
				if ((this.iFields & DevModeFields.DM_TTOPTION) == 0)
				{
					throw new InvalidOperationException("DM_TTOPTION flag not set");
				}
				return (DevModeTrueTypeOption)Marshal.ReadInt16(this.lpDevMode, 66 + iBufferOffset);
			}
			set
			{
				this.iFields |= DevModeFields.DM_TTOPTION;
				Marshal.WriteInt16(this.lpDevMode, 66 + iBufferOffset,(short)value);
			}
		}

		/// <summary>
		/// Set to <c>true</c> when collating multiple copies.
		/// </summary>
		public bool iCollate
		{
			get
			{
				if ((this.iFields & DevModeFields.DM_COLLATE) == 0)
				{
					return false; //Default Value
				}
				return Marshal.ReadInt16(this.lpDevMode, 68 + iBufferOffset) != 0;
			}
			set
			{
				this.iFields |= DevModeFields.DM_COLLATE;
				Marshal.WriteInt16(this.lpDevMode, 68+ iBufferOffset, value ? (short) 1 : (short) 0);
			}
		}
		#endregion

		#region Form Features
		public string lpszFormName
		{
			get
			{
				if ((this.iFields & DevModeFields.DM_FORMNAME) == 0)
				{
					throw new InvalidOperationException("DM_FORMNAME flag not set");
				}

				String ptr = "";

				if (bMustUseLegacyPrintSettings)
				{
					// The legacy layout has a narrow form name with no offset: 32 single-byte
					// characters at byte 70.
					ptr = Marshal.PtrToStringAnsi((IntPtr)((Int64)lpDevMode + 70), 32);
				}
				else
				{	
					// The wide layout reads 32 + iBufferOffset UTF-16 characters, which is 64 at
					// offset 32.
					ptr = Marshal.PtrToStringUni((IntPtr)((Int64)lpDevMode + 70 + iBufferOffset), 32 + iBufferOffset);
				}

				// The field is padded after its terminator, so the text is cut at the first null
				// character.
				int index = ptr.IndexOf("\0");
				if (index != -1)
				{
					ptr = ptr.Substring(0, index);
				}
				return ptr;
			}
			set
			{
				this.iFields |= DevModeFields.DM_FORMNAME;

				if (bMustUseLegacyPrintSettings)
				{
					IntPtr ptrUtf8 = Marshal.StringToHGlobalAnsi (value);
					// The terminator is copied too, capped at the field size, so a shorter name
					// ends at its terminator.
					this.CopyMemory (ptrUtf8, (IntPtr)((Int64)lpDevMode + 70), Math.Min (value.Length + 1, 32));
					Marshal.FreeHGlobal (ptrUtf8);
				}
				else
				{
					IntPtr ptrUtf8 = Marshal.StringToHGlobalUni(value);
					// With StringToHGlobalUni each character takes two bytes, so the byte count is
					// twice the character count including the terminator, capped at the field size.
					this.CopyMemory(ptrUtf8, (IntPtr)((Int64)lpDevMode + 70 + iBufferOffset), Math.Min((value.Length + 1) * 2, 32 + iBufferOffset));
					Marshal.FreeHGlobal(ptrUtf8);
				}
			}
		}

		/// <summary>
		/// This returns a form index. Forms whose Flags equal 2 map to i + 256, other matches to i
		/// + 1, and a name that is not found returns 256.
		/// </summary>
		internal int FindFormSize(string name, out FORM_INFO_1 formInfo)
		{
			IntPtr lpBuffer = IntPtr.Zero;
			formInfo = new FORM_INFO_1();

			int bufsize = 0, fncount = 0;

			// The first call has no buffer and only returns the byte count needed in bufsize.
			WinSpool.EnumForms(hPrinter, 1, lpBuffer, 0, ref bufsize, ref fncount);

			lpBuffer = Marshal.AllocHGlobal(bufsize);
			try
			{
				if (!WinSpool.EnumForms(hPrinter, 1, lpBuffer, bufsize, ref bufsize, ref fncount))
				{
					Marshal.GetLastWin32Error();
				}

				for (int i = 0; i < fncount; i++)
				{
				    // Entries are read at the managed size of FORM_INFO_1, and the single formInfo
				    // object is overwritten on each pass; after a miss it holds the last entry
				    // read.
				    var pt = new IntPtr(lpBuffer.ToInt64() + (i*Marshal.SizeOf(typeof (FORM_INFO_1))));
					Marshal.PtrToStructure(pt, formInfo);
					if (name == formInfo.pName)
					{
                        // Printer forms are reported above DevModePaperSize.USER = 256.
						if (formInfo.Flags == 2)
						{
							return i + 256;
						}
						// Other forms start one up.
						return i + 1;
					}
				}

				return 256; // Custom Form
			}
			finally
			{
				Marshal.FreeHGlobal(lpBuffer);
			}
		}
		#endregion

		#region Supported Features
		/// <summary>
		/// Number of dots per inch, in the horizontal direction.
		/// </summary>
		public short iLogPixels
		{
			get
			{
				if ((this.iFields & DevModeFields.DM_LOGPIXELS) == 0)
				{
					throw new InvalidOperationException("DM_LOGPIXELS flag not set");
				}
				return Marshal.ReadInt16(this.lpDevMode, 102 + 2 * iBufferOffset);
			}
			set
			{
				this.iFields |= DevModeFields.DM_LOGPIXELS;
				Marshal.WriteInt16(this.lpDevMode, 102 + 2 * iBufferOffset, value);
			}
		}

		/// <summary>
		/// Color resolution, in bits per pixel, of the display device (for example: 4 bits for 16 color,
		/// 8 bits for 256 color).
		/// </summary>
		public int iBitsPerPixel
		{
			get
			{
				if ((this.iFields & DevModeFields.DM_BITSPERPEL) == 0)
				{
					throw new InvalidOperationException("DM_BITSPERPEL flag not set");
				}
				return Marshal.ReadInt32(this.lpDevMode, 104 + 2 * iBufferOffset);
			}
			set
			{
				this.iFields |= DevModeFields.DM_BITSPERPEL;
				Marshal.WriteInt32(this.lpDevMode, 104 + 2 * iBufferOffset, value);
			}
		}

		/// <summary>
		/// Width, in pixels, of the visible device surface.
		/// </summary>
		public int lPelsWidth
		{
			get
			{
				if ((this.iFields & DevModeFields.DM_PELSWIDTH) == 0)
				{
					throw new InvalidOperationException("DM_PELSWIDTH flag not set");
				}
				return Marshal.ReadInt32(this.lpDevMode, 108 + 2 * iBufferOffset);
			}
			set
			{
				this.iFields |= DevModeFields.DM_PELSWIDTH;
				Marshal.WriteInt32(this.lpDevMode, 108 + 2 * iBufferOffset, value);
			}
		}

		/// <summary>
		/// Height, in pixels, of the visible device surface.
		/// </summary>
		public int lPelsHeight
		{
			get
			{
				if ((this.iFields & DevModeFields.DM_PELSHEIGHT) == 0)
				{
					throw new InvalidOperationException("DM_PELSHEIGHT flag not set");
				}
				return Marshal.ReadInt32(this.lpDevMode, 112 + 2 * iBufferOffset);
			}
			set
			{
				this.iFields |= DevModeFields.DM_PELSHEIGHT;
				Marshal.WriteInt32(this.lpDevMode, 112 + 2 * iBufferOffset, value);
			}
		}

		/// <summary>
		/// ICM (Image Color Matching) method.
		/// </summary>
		public int lICMMethod
		{
			get
			{
				if ((this.iFields & DevModeFields.DM_ICMMETHOD) == 0)
				{
					throw new InvalidOperationException("DM_ICMMETHOD flag not set");
				}
				return Marshal.ReadInt32(this.lpDevMode, 124 + 2 * iBufferOffset);
			}
			set
			{
				this.iFields |= DevModeFields.DM_ICMMETHOD;
				Marshal.WriteInt32(this.lpDevMode, 124 + 2 * iBufferOffset, value);
			}
		}

		/// <summary>
		/// ICM (Image Color Matching) intent.
		/// </summary>
		public int lICMIntent
		{
			get
			{
				if ((this.iFields & DevModeFields.DM_ICMINTENT) == 0)
				{
					throw new InvalidOperationException("DM_ICMINTENT flag not set");
				}
				return Marshal.ReadInt32(this.lpDevMode, 128 + 2 * iBufferOffset);
			}
			set
			{
				this.iFields |= DevModeFields.DM_ICMINTENT;
				Marshal.WriteInt32(this.lpDevMode, 128 + 2 * iBufferOffset, value);
			}
		}

		/// <summary>
		/// Specifies the type of media being printed on. The member can be
		/// one of the predefined <see cref="DevModeMediaType"/> values.
		/// </summary>
		public DevModeMediaType lMediaType
		{
			get
			{
				if ((this.iFields & DevModeFields.DM_MEDIATYPE) == 0)
				{
					throw new InvalidOperationException("DM_MEDIATYPE flag not set");
				}
				return (DevModeMediaType)Marshal.ReadInt32(this.lpDevMode, 132 + 2 * iBufferOffset);
			}
			set
			{
				this.iFields |= DevModeFields.DM_MEDIATYPE;
				Marshal.WriteInt32(this.lpDevMode, 132 + 2 * iBufferOffset, (int)value);
			}
		}

		/// <summary>
		/// Printer's dithering method.
		/// </summary>
		public DevModeDitherType lDitherType
		{
			get
			{
				if ((this.iFields & DevModeFields.DM_DITHERTYPE) == 0)
				{
					throw new InvalidOperationException("DM_DITHERTYPE flag not set");
				}
				return (DevModeDitherType)Marshal.ReadInt32(this.lpDevMode, 136 + 2 * iBufferOffset);
			}
			set
			{
				this.iFields |= DevModeFields.DM_DITHERTYPE;
				Marshal.WriteInt32(this.lpDevMode, 136 + 2 * iBufferOffset, (int)value);
			}
		}
		#endregion

		#region Implement IDisposable
		/// <summary>
		/// Releases all resources allocated.
		/// </summary>
		public void Dispose()
		{
			// Each handle is set to zero after release, so calling Dispose again does nothing.
			if (lpDevMode != IntPtr.Zero)
			{
				Marshal.FreeHGlobal(lpDevMode);
				lpDevMode = IntPtr.Zero;
			}
			if (hPrinter != IntPtr.Zero)
			{
				WinSpool.ClosePrinter(hPrinter);
				hPrinter = IntPtr.Zero;
			}
		}
		#endregion

		#region Methods and Events
		/// <summary>
		/// Determines if the devmode supplied is equal to this devmode
		/// </summary>
		/// <param name="other">The devmode with which to compare.</param>
		/// <returns><c>true</c> if the two devmodes are equal.</returns>
		public unsafe bool Equals(DevmodeWrapper other)
		{
			//Check Device Names
			if (other.lpzDeviceName != this.lpzDeviceName)
			{
				return false;
			}

			// Check the buffer unmanaged
			byte* pb1 = (byte*) (IntPtr) other.lpDevMode;
			byte* pb2 = (byte*) (IntPtr) this.lpDevMode;

			// Check the pointers for null
			if (pb1 == null || pb2 == null)
				return false;

			// Only the public fields up to 156 + iBufferOffset bytes are compared; any private
			// driver data after them never affects equality.
			for (int i = 0; i < 156 + iBufferOffset; ++i)
			{
				// In the device name Field some times garbage in unused area
				if (i < 32 + iBufferOffset)
				{
					if (pb1[i] == 0 && pb2[i] == 0)
					{
						// Jumping to the first byte after the name field means the comparison
						// below checks that byte, and the loop increment then moves past it.
						i = 32 + iBufferOffset;
					}
				}
				// Also in Form name Field some times garbage in unused area
				else if (i >= 70 + iBufferOffset && i < 102+2*iBufferOffset)
				{
					if (pb1[i] == 0 && pb2[i] == 0 && (bMustUseLegacyPrintSettings ||
						((i - 70 - iBufferOffset) % 2 == 0 && pb1[i + 1] == 0 && pb2[i + 1] == 0)))
					{
						i = 102+2*iBufferOffset;
					}
				}
				if (pb1[i] != pb2[i])
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Clone this instance of the <see cref="DevmodeWrapper"/> struct.
		/// </summary>
		/// <returns>A copy of this devmode</returns>
		public DevmodeWrapper Clone()
		{
			DevmodeWrapper pTempWrapper = new DevmodeWrapper();

			if (!WinSpool.OpenPrinter(lpzDeviceName, out pTempWrapper.hPrinter, IntPtr.Zero))
			{
				// Null is returned instead of an exception, unlike the public constructor, so
				// callers must check the result.
				return null;
			}

			int ret = -1;
			if (bMustUseLegacyPrintSettings)
			{
				ret = WinSpool.DocumentProperties(IntPtr.Zero, pTempWrapper.hPrinter,
					lpzDeviceName, IntPtr.Zero, IntPtr.Zero, 0);
			}
			else
			{
				ret = WinSpool.DocumentPropertiesW(IntPtr.Zero, pTempWrapper.hPrinter,
					lpzDeviceName, IntPtr.Zero, IntPtr.Zero, 0);
			}

			pTempWrapper.lpDevMode = Marshal.AllocHGlobal(ret);
			pTempWrapper.pDeviceName = pDeviceName;
			pTempWrapper.bMustUseLegacyPrintSettings = bMustUseLegacyPrintSettings;
			pTempWrapper.iBufferOffset = iBufferOffset;

			// The byte count is the size reported for the cloned handle, and the bytes are copied
			// from this instance's buffer, so the clone holds this instance's current settings
			// rather than the printer defaults.
			this.CopyMemory(this.lpDevMode, pTempWrapper.lpDevMode, ret);

			return pTempWrapper;
		}

		/// <summary>
		/// Copies a block of memory from one location to another.
		/// </summary>
		/// <param name="source">The source address of the block to copy from.</param>
		/// <param name="destination">The destination address of the block to copy to.</param>
		/// <param name="length">The size, in bytes, of the block to copy.</param>
		private unsafe void CopyMemory(IntPtr source, IntPtr destination, int length)
		{
			// A zero pointer or a zero length makes the copy do nothing; a negative length also
			// copies nothing, because the loop condition is false at once.
			if (source == IntPtr.Zero || destination == IntPtr.Zero || length == 0)
			{
				return;
			}

			byte* dst = (byte*)destination.ToPointer();
			byte* src = (byte*)source.ToPointer();

			while (length-- > 0)
			{
				*dst++ = *src++;
			}
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets the top, left, bottom and right margins for printing.
		/// Getting the margins is very time consuming. Please consider caching
		/// the results.
		/// Setting the margins instead of loading them is less expensive.
		/// </summary>
		public MarginsF Margins
		{
			// The margins are computed once and cached. The left value is used for left and right,
			// and the top value for top and bottom.
			get
			{
				if (mPrintableMargins == null)
				{
					var printerSettings = new PrinterSettings();
					printerSettings.PrinterName = this.lpzDeviceName;
					this.mPrintableMargins =
						new MarginsF(printerSettings.DefaultPageSettings.PrintableArea.Left, printerSettings.DefaultPageSettings.PrintableArea.Left,
						printerSettings.DefaultPageSettings.PrintableArea.Top, printerSettings.DefaultPageSettings.PrintableArea.Top);
				}
				return mPrintableMargins;
			}
			set { this.mPrintableMargins = value; }
		}

		/// <summary>
		/// Switches paper size flagset to DMPAPER_USER and using defined paper as
		/// paper format based in paper size.
		/// </summary>
		public void SetWidthAndHeightFromPaperSize()
		{
			// This does nothing unless a paper size is set. Table values are cut to short, so for
			// example Executive 1841.5 becomes 1841.
			if ((this.iFields & DevModeFields.DM_PAPERSIZE) == 0)
			{
				return;
			}

			// The loop does not stop at a match; if a size appeared twice in the table, its last
			// entry would win.
			foreach (object[] objItem in lListKnownPaperSizes)
			{
				if ((short)this.iPaperSize == (short)objItem[0])
				{
					if (objItem[1].GetType() == typeof(double))
					{
						this.iPaperWidth = (short)(double)objItem[1];
					}
					else
					{
						this.iPaperWidth = (short)((int)objItem[1] / 10);
					}

					if (objItem[2].GetType() == typeof(double))
					{
						this.iPaperLength = (short)(double)objItem[2];
					}
					else
					{
						this.iPaperLength = (short)((int)objItem[2] / 10);
					}
				}
			}
		}

		/// <summary>
		/// Gets the width and height for the paper size.
		/// </summary>
		/// <param name="pPaperSize">The paper size.</param>
		/// <param name="pWidth">The width.</param>
		/// <param name="pHeight">The height.</param>
		/// <returns><c>false</c> on error and no changes applied or <c>true</c></returns>
		public bool FindFormSize(Int16 pPaperSize, out int pWidth, out int pHeight)
		{
			pWidth = 0;
			pHeight = 0;
			// The lookup needs DM_PAPERSIZE to be set on this instance even though the size itself
			// comes from the argument.
			if ((this.iFields & DevModeFields.DM_PAPERSIZE) == 0)
			{
				return false;
			}

			foreach (object[] objItem in lListKnownPaperSizes)
			{
				if (pPaperSize == (short)objItem[0])
				{
					if (objItem[1].GetType() == typeof(double))
					{
						// Whole-number values are in hundredths of a millimetre and are divided by
						// ten, so both outputs are in tenths of a millimetre. For example, 42000
						// becomes 4200.
						pWidth = (short)(double)objItem[1];
					}
					else
					{
						pWidth = (short)((int)objItem[1] / 10);
					}

					if (objItem[2].GetType() == typeof(double))
					{
						pHeight = (short)(double)objItem[2];
					}
					else
					{
						pHeight = (short)((int)objItem[2] / 10);
					}
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The first pass looks for an exact width and height match. Only if none is found does a
		/// second pass try the swapped pair and report landscape.
		/// </summary>
		public static DevModePaperSize FindPaperSize(Int32 width, Int32 height, out bool landscape)
		{
			for (int i = 0; i < lListKnownPaperSizes.Count; i++)
			{
				short pWidth;
				if (lListKnownPaperSizes[i][1].GetType() == typeof (Int32))
				{
					// Table values are a mix of boxed int and double, so each value has to be
					// unboxed as its own type before casting; a direct cast to short would throw.
					pWidth = (short)((int)lListKnownPaperSizes[i][1] / 10);
				}
				else
				{
					pWidth = (short)(double)lListKnownPaperSizes[i][1];
				}

				short pHeight;
				if (lListKnownPaperSizes[i][2].GetType() == typeof (Int32))
				{
					pHeight = (short)((int)lListKnownPaperSizes[i][2] / 10);
				}
				else
				{
					pHeight = (short)(double)lListKnownPaperSizes[i][2];
				}

				if (pWidth == width && pHeight == height)
				{
					landscape = false;
					// Entries are searched in table order, so sizes with equal dimensions, such as
					// LETTER and NOTE, resolve to the one listed first.
					return (DevModePaperSize)lListKnownPaperSizes[i][0];
				}
			}
			for (int i = 0; i < lListKnownPaperSizes.Count; i++)
			{
				short pWidth;
				if (lListKnownPaperSizes[i][1].GetType() == typeof (Int32))
				{
					pWidth = (short)((int)lListKnownPaperSizes[i][1] / 10);
				}
				else
				{
					pWidth = (short)(double)lListKnownPaperSizes[i][1];
				}

				short pHeight;
				if (lListKnownPaperSizes[i][2].GetType() == typeof (Int32))
				{
					pHeight = (short)((int)lListKnownPaperSizes[i][2] / 10);
				}
				else
				{
					pHeight = (short)(double)lListKnownPaperSizes[i][2];
				}

				if (pWidth == height && pHeight == width)
				{
					landscape = true;
					return (DevModePaperSize)lListKnownPaperSizes[i][0];
				}
			}
			landscape = false;
			// No match in either orientation returns USER with landscape false.
			return DevModePaperSize.USER;
		}

		/// <summary>
		/// Combine the printer name and information from a <see cref="Document"/>
		/// into a easy readable string.
		/// </summary>
		/// <param name="printerName">Name of the printer</param>
		/// <param name="doc">The document to print</param>
		internal static void Report(string printerName, Document doc)
		{
			StringBuilder infoMessage = new StringBuilder("\n--- Print --- \n");
			infoMessage.Append(printerName);
			// The low-resolution note is added only when printing is allowed but high-quality
			// printing is not.
			if (doc.DocSecurityFlags.CanPrint && !doc.DocSecurityFlags.CanPrintHigh)
			{
				infoMessage.Append("\n    PDF security low resolution print");
			}
			infoMessage.Append("\n----------\n");
			DradeZa.Util.PDFUtil.Report.MsgSilent(infoMessage.ToString());
		}

		/// <summary>
		/// Get details about a printer and its driver.
		/// </summary>
		/// <param name="printerName"></param>
		/// <returns>Returns a <c>null</c> value when no printer with this name exists on the operating system.</returns>
		internal static PRINTER_INFO_2 GetPrinterInfo_2(string printerName)
		{
			PRINTER_INFO_2 printerInfo_2;
			IntPtr lpPrinter = IntPtr.Zero;
			Int32 pcbNeeded = 0;
			try
			{
				// When the open fails, the finally block still calls ClosePrinter, with a zero
				// handle.
				if (!WinSpool.OpenPrinter(printerName, out lpPrinter, IntPtr.Zero))
				{
					return null;
				}
				// The first call only fills pcbNeeded with the buffer size; the second call reads
				// the printer data into a buffer of that size.
				WinSpool.GetPrinter(lpPrinter, 2, IntPtr.Zero, 0, ref pcbNeeded);
				IntPtr pBuffer = Marshal.AllocHGlobal(pcbNeeded);
				try
				{
					if (!WinSpool.GetPrinter(lpPrinter, 2, pBuffer, pcbNeeded, ref pcbNeeded))
					{
						return null;
					}
					printerInfo_2 = new PRINTER_INFO_2();
					// The structure is copied out before the finally block frees the buffer, so
					// the returned object does not depend on that memory.
					Marshal.PtrToStructure(pBuffer, printerInfo_2);
					return printerInfo_2;
				}
				finally
				{
					Marshal.FreeHGlobal(pBuffer);
				}
			}
			finally
			{
				WinSpool.ClosePrinter(lpPrinter);
			}
		}
		#endregion
	}
}
