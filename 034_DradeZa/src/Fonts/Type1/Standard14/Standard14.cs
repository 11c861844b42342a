/*
 * Maps the fourteen standard Type 1 fonts between enum values, PostScript names, comma-style
 * alternate names, short resource names, display family names and style flags, and loads their
 * font programs from embedded zip resources. Each mapping is its own switch, so adding a font or
 * spelling means updating every switch by hand to keep them in step. LoadStandardFont parses a
 * chosen program into a Type1Font. TryEmbedFont writes a font descriptor, a 256-entry Widths array
 * and a compressed FontFile stream into a document's font dictionary, combining a fixed metric
 * table per font with glyph widths read from the parsed program. The two match items are built
 * once in the static constructor.
 */
using System.Collections.Generic;
using DradeZa.Fonts.Cache.FontItem;
using Mirilix.Fonts.Type1;
using Mirilix.Fonts;
using DradeZa.Dependencies;
using DradeZa.Fonts.TextData;
using DradeZa.PDFTypes;
using DradeZa.Util;
using Mirilix.PostScript;
using Mirilix.PostScript.PSTypes;
using System;
using System.IO;

namespace DradeZa.Fonts.Type1.Standard14
{
	/// <summary>
	/// Name lookups depend only on their argument; the only mutable state is the two match-item
	/// fields.
	/// </summary>
	public static class Standard14
	{
		/// <summary>
		/// The fourteen fonts listed by family as regular, bold, oblique and bold oblique, then
		/// Symbol and Zapfdingbats; the implicit values run 0 to 14.
		/// </summary>
		public enum Standard14Enu
		{
			Courier,
			CourierBold,
			CourierOblique,
			CourierBoldOblique,
			Helvetica,
			HelveticaBold,
			HelveticaOblique,
			HelveticaBoldOblique,
			Times,
			TimesBold,
			TimesOblique,
			TimesBoldOblique,
			Symbol,
			Zapfdingbats,
			/// <summary>
			/// Not-found result of GetStandardFromName and GetFontEnu; it maps back to null in the
			/// name lookups and to FontStyleEnu.None in GetFontStyle, yet GetFontMatchItems still
			/// builds an item for it.
			/// </summary>
			None
		}

		/// <summary>
		/// Bits combine, so Bold | Italic, value 3, marks a bold oblique face, which is what
		/// GetFontStyle returns for the BoldOblique members.
		/// </summary>
		[Flags]
		public enum FontStyleEnu
		{
			None = 0,
			Bold = 1,
			Italic = 2
		}

		/// <summary>
		/// Family names returned by GetFontDisplayName; GetFontEnu matches the same spellings as
		/// inline literals, so a change here must be mirrored there.
		/// </summary>
		public const string FONT_DISPLAY_ARIAL = "Arial";
		public const string FONT_DISPLAY_COURIER = "Courier New";
		public const string FONT_DISPLAY_TIMES = "Times New Roman";
		public const string FONT_DISPLAY_SYMBOL = "Symbol";
		public const string FONT_DISPLAY_ZAPFDINGBATS = "ZapfDingbats";

		/// <summary>
		/// Each group holds the standard PostScript name, a comma-style alternate that
		/// IsStandardFont, LoadStandardFont and TryEmbedFont also accept, and the embedded zip file
		/// holding that face's program.
		/// </summary>
		public const string COURIER = "Courier";
		public const string COURIER_ALTERNATE = "CourierNew";
		public const string FILE_COURIER = "cosh____.zip";

		public const string COURIER_BOLD = "Courier-Bold";
		public const string COURIER_BOLD_ALTERNATE = "CourierNew,Bold";
		public const string FILE_COURIER_BOLD = "cobsh___.zip";

		public const string COURIER_BOLDOBLIQUE = "Courier-BoldOblique";
		public const string COURIER_BOLDOBLIQUE_ALTERNATE = "CourierNew,BoldItalic";
		public const string FILE_COURIER_BOLDOBLIQUE = "cobosh__.zip";

		public const string COURIER_OBLIQUE = "Courier-Oblique";
		public const string COURIER_OBLIQUE_ALTERNATE = "CourierNew,Italic";
		public const string FILE_COURIER_OBLIQUE = "coosh___.zip";

		public const string HELVETICA = "Helvetica";
		public const string HELVETICA_ALTERNATE = "Arial";
		public const string FILE_HELVETICA = "hesh____.zip";

		public const string HELVETICA_BOLD = "Helvetica-Bold";
		public const string HELVETICA_BOLD_ALTERNATE = "Arial,Bold";
		public const string FILE_HELVETICA_BOLD = "hebsh___.zip";

		public const string HELVETICA_BOLDOBLIQUE = "Helvetica-BoldOblique";
		public const string HELVETICA_BOLDOBLIQUE_ALTERNATE = "Arial,BoldItalic";
		public const string FILE_HELVETICA_BOLDOBLIQUE = "hebosh__.zip";

		public const string HELVETICA_OBLIQUE = "Helvetica-Oblique";
		public const string HELVETICA_OBLIQUE_ALTERNATE = "Arial,Italic";
		public const string FILE_HELVETICA_OBLIQUE = "heosh___.zip";

		public const string SYMBOL = "Symbol";
		/// <summary>
		/// Checked only by IsSymbolic(string), so a font with this name counts as symbolic but no
		/// other lookup recognises it.
		/// </summary>
		private const string SYMBOL_PRIVATE = "SymbolSH";
		public const string FILE_SYMBOL = "sysh____.zip";

		/// <summary>
		/// The regular Times face is Times-Roman, not Times; it is also the family name
		/// IsStandardFont reports for every Times spelling.
		/// </summary>
		public const string TIMES = "Times-Roman";
		public const string TIMES_ALTERNATE = "TimesNewRoman";
		public const string FILE_TIMES = "tersh___.zip";

		public const string TIMES_BOLD = "Times-Bold";
		public const string TIMES_BOLD_ALTERNATE = "TimesNewRoman,Bold";
		public const string FILE_TIMES_BOLD = "tebsh___.zip";

		/// <summary>
		/// The Times italic faces use the PostScript names Times-BoldItalic and Times-Italic,
		/// though the constants and enum members say OBLIQUE.
		/// </summary>
		public const string TIMES_BOLDOBLIQUE = "Times-BoldItalic";
		public const string TIMES_BOLDOBLIQUE_ALTERNATE = "TimesNewRoman,BoldItalic";
		public const string FILE_TIMES_BOLDOBLIQUE = "tebish__.zip";

		public const string TIMES_OBLIQUE = "Times-Italic";
		public const string TIMES_OBLIQUE_ALTERNATE = "TimesNewRoman,Italic";
		public const string FILE_TIMES_OBLIQUE = "teish___.zip";

		public const string ZAPFDINGBATS = "ZapfDingbats";
		/// <summary>
		/// Like SYMBOL_PRIVATE, read only by IsSymbolic(string).
		/// </summary>
		private const string ZAPFDINGBATS_PRIVATE = "WingedBatsSH";
		public const string FILE_ZAPFDINGBATS = "wibsh___.zip";

		/// <summary>
		/// Runs once, before any static method runs or a match-item field is first read; reading a
		/// const does not trigger it because constants are inlined. ARIAL_MATCH_ITEM becomes the
		/// Helvetica item and SYMBOL_MATCH_ITEM the Symbol item, each named with its face's
		/// PostScript name.
		/// </summary>
		static Standard14()
		{
			ARIAL_MATCH_ITEM = new StandardFontItem(Standard14Enu.Helvetica);
			ARIAL_MATCH_ITEM.PostscriptName = HELVETICA;

			SYMBOL_MATCH_ITEM = new StandardFontItem(Standard14Enu.Symbol);
			SYMBOL_MATCH_ITEM.PostscriptName = SYMBOL;
		}
		/// <summary>
		/// Exact, case-sensitive match on the fourteen standard PostScript names only. Alternate
		/// spellings such as Arial,Bold and any other input, null included, give None; for example
		/// Times-Roman gives Times, but Times gives None.
		/// </summary>
		public static Standard14.Standard14Enu GetStandardFromName(string pName)
		{
			switch (pName)
			{
				case Standard14.COURIER:
					return Standard14.Standard14Enu.Courier;
				case Standard14.COURIER_BOLD:
					return Standard14.Standard14Enu.CourierBold;
				case Standard14.COURIER_OBLIQUE:
					return Standard14.Standard14Enu.CourierOblique;
				case Standard14.COURIER_BOLDOBLIQUE:
					return Standard14.Standard14Enu.CourierBoldOblique;
				case Standard14.HELVETICA:
					return Standard14.Standard14Enu.Helvetica;
				case Standard14.HELVETICA_BOLD:
					return Standard14.Standard14Enu.HelveticaBold;
				case Standard14.HELVETICA_OBLIQUE:
					return Standard14.Standard14Enu.HelveticaOblique;
				case Standard14.HELVETICA_BOLDOBLIQUE:
					return Standard14.Standard14Enu.HelveticaBoldOblique;
				case Standard14.TIMES:
					return Standard14.Standard14Enu.Times;
				case Standard14.TIMES_BOLD:
					return Standard14.Standard14Enu.TimesBold;
				case Standard14.TIMES_OBLIQUE:
					return Standard14.Standard14Enu.TimesOblique;
				case Standard14.TIMES_BOLDOBLIQUE:
					return Standard14.Standard14Enu.TimesBoldOblique;
				case Standard14.SYMBOL:
					return Standard14.Standard14Enu.Symbol;
				case Standard14.ZAPFDINGBATS:
					return Standard14.Standard14Enu.Zapfdingbats;
				default:
					return Standard14.Standard14Enu.None;
			}
		}
		/// <summary>
		/// Inverse of GetStandardFromName for the fourteen fonts, so a name to enum to name round
		/// trip returns the input; None or an undeclared value gives null.
		/// </summary>
		public static string GetNameFromStandard(Standard14.Standard14Enu pEnu)
		{
			switch (pEnu)
			{
				case Standard14.Standard14Enu.Courier:
					return Standard14.COURIER;
				case Standard14.Standard14Enu.CourierBold:
					return Standard14.COURIER_BOLD;
				case Standard14.Standard14Enu.CourierOblique:
					return Standard14.COURIER_OBLIQUE;
				case Standard14.Standard14Enu.CourierBoldOblique:
					return Standard14.COURIER_BOLDOBLIQUE;
				case Standard14.Standard14Enu.Helvetica:
					return Standard14.HELVETICA;
				case Standard14.Standard14Enu.HelveticaBold:
					return Standard14.HELVETICA_BOLD;
				case Standard14.Standard14Enu.HelveticaOblique:
					return Standard14.HELVETICA_OBLIQUE;
				case Standard14.Standard14Enu.HelveticaBoldOblique:
					return Standard14.HELVETICA_BOLDOBLIQUE;
				case Standard14.Standard14Enu.Times:
					return Standard14.TIMES;
				case Standard14.Standard14Enu.TimesBold:
					return Standard14.TIMES_BOLD;
				case Standard14.Standard14Enu.TimesOblique:
					return Standard14.TIMES_OBLIQUE;
				case Standard14.Standard14Enu.TimesBoldOblique:
					return Standard14.TIMES_BOLDOBLIQUE;
				case Standard14.Standard14Enu.Symbol:
					return Standard14.SYMBOL;
				case Standard14.Standard14Enu.Zapfdingbats:
					return Standard14.ZAPFDINGBATS;
				default:
					return null;
			}
		}
		/// <summary>
		/// Short resource names; GetStandardFromResourceName reads each one back to the same enum
		/// value, ignoring case.
		/// </summary>
		public static string GetResourceNameFromStandard(Standard14.Standard14Enu pEnu)
		{
			switch (pEnu)
			{
				case Standard14.Standard14Enu.Courier:
					return "Cour";
				case Standard14.Standard14Enu.CourierBold:
					return "CourBld";
				case Standard14.Standard14Enu.CourierOblique:
					return "CourObl";
				case Standard14.Standard14Enu.CourierBoldOblique:
					return "CourBldObl";
				case Standard14.Standard14Enu.Helvetica:
					return "Helv";
				case Standard14.Standard14Enu.HelveticaBold:
					return "HelvBld";
				case Standard14.Standard14Enu.HelveticaOblique:
					return "HelvObl";
				case Standard14.Standard14Enu.HelveticaBoldOblique:
					return "HelvBldObl";
				case Standard14.Standard14Enu.Times:
					return "Times";
				case Standard14.Standard14Enu.TimesBold:
					return "TimesBld";
				case Standard14.Standard14Enu.TimesOblique:
					return "TimesObl";
				case Standard14.Standard14Enu.TimesBoldOblique:
					return "TimesBldObl";
				case Standard14.Standard14Enu.Symbol:
					return "Symb";
				case Standard14.Standard14Enu.Zapfdingbats:
					return "Zapf";
				default:
					return null;
			}
		}
		/// <summary>
		/// Unlike the other lookups this never returns None: null and unknown names fall back to
		/// Helvetica. HelvBld, helvbld and HELVBLD all give HelveticaBold, while Arial gives
		/// Helvetica only through the default. Both tiro and times map to Times.
		/// </summary>
		public static Standard14.Standard14Enu GetStandardFromResourceName(string pResourceName)
		{
			if (pResourceName == null)
			{
				return Standard14.Standard14Enu.Helvetica;
			}
			// Every case label below is lower-case, so lower-casing the input first is what makes
			// the match ignore case.
			string lowerName = pResourceName.ToLower();
			Standard14.Standard14Enu result;
			switch (lowerName)
			{
				case "cour":
					result = Standard14.Standard14Enu.Courier;
					break;
				case "courbld":
					result = Standard14.Standard14Enu.CourierBold;
					break;
				case "courobl":
					result = Standard14.Standard14Enu.CourierOblique;
					break;
				case "courbldobl":
					result = Standard14.Standard14Enu.CourierBoldOblique;
					break;
				case "helv":
					result = Standard14.Standard14Enu.Helvetica;
					break;
				case "helvbld":
					result = Standard14.Standard14Enu.HelveticaBold;
					break;
				case "helvobl":
					result = Standard14.Standard14Enu.HelveticaOblique;
					break;
				case "helvbldobl":
					result = Standard14.Standard14Enu.HelveticaBoldOblique;
					break;
				case "tiro":
				case "times":
					result = Standard14.Standard14Enu.Times;
					break;
				case "timesbld":
					result = Standard14.Standard14Enu.TimesBold;
					break;
				case "timesobl":
					result = Standard14.Standard14Enu.TimesOblique;
					break;
				case "timesbldobl":
					result = Standard14.Standard14Enu.TimesBoldOblique;
					break;
				case "symb":
					result = Standard14.Standard14Enu.Symbol;
					break;
				case "zapf":
					result = Standard14.Standard14Enu.Zapfdingbats;
					break;
				default:
					result = Standard14.Standard14Enu.Helvetica;
					break;
			}
			return result;
		}
		/// <summary>
		/// Collapses each family's four styles to one display name; pair it with GetFontStyle to
		/// recover the style. Symbol and Zapfdingbats keep their own names, and None gives null.
		/// </summary>
		public static string GetFontDisplayName(Standard14.Standard14Enu pEnu)
		{
			switch (pEnu)
			{
				case Standard14.Standard14Enu.Courier:
				case Standard14.Standard14Enu.CourierBold:
				case Standard14.Standard14Enu.CourierOblique:
				case Standard14.Standard14Enu.CourierBoldOblique:
					return FONT_DISPLAY_COURIER;
				case Standard14.Standard14Enu.Helvetica:
				case Standard14.Standard14Enu.HelveticaBold:
				case Standard14.Standard14Enu.HelveticaOblique:
				case Standard14.Standard14Enu.HelveticaBoldOblique:
					return FONT_DISPLAY_ARIAL;
				case Standard14.Standard14Enu.Times:
				case Standard14.Standard14Enu.TimesBold:
				case Standard14.Standard14Enu.TimesOblique:
				case Standard14.Standard14Enu.TimesBoldOblique:
					return FONT_DISPLAY_TIMES;
				case Standard14.Standard14Enu.Symbol:
					return FONT_DISPLAY_SYMBOL;
				case Standard14.Standard14Enu.Zapfdingbats:
					return FONT_DISPLAY_ZAPFDINGBATS;
				default:
					return null;
			}
		}
		/// <summary>
		/// Only the two members outside the three text families count as symbolic.
		/// </summary>
		public static bool IsSymbolic(Standard14.Standard14Enu pEnu)
		{
			return pEnu == Standard14.Standard14Enu.Symbol || pEnu == Standard14.Standard14Enu.Zapfdingbats;
		}
		/// <summary>
		/// Compares, ignoring case, against the public and private Symbol and ZapfDingbats names,
		/// so symbolsh counts as symbolic; pName must not be null, since Equals is called on it.
		/// </summary>
		public static bool IsSymbolic(string pName)
		{
			return Standard14.CompareStringCaseInsensitive(pName, Standard14.SYMBOL) || Standard14.CompareStringCaseInsensitive(pName, Standard14.SYMBOL_PRIVATE) || Standard14.CompareStringCaseInsensitive(pName, Standard14.ZAPFDINGBATS) || Standard14.CompareStringCaseInsensitive(pName, Standard14.ZAPFDINGBATS_PRIVATE);
		}
		private static bool CompareStringCaseInsensitive(string pName1, string pName2)
		{
			return pName1.Equals(pName2, StringComparison.OrdinalIgnoreCase);
		}
		/// <summary>
		/// Regular faces, Symbol, Zapfdingbats, None and any undeclared value leave the switch and
		/// reach the final None.
		/// </summary>
		public static Standard14.FontStyleEnu GetFontStyle(Standard14.Standard14Enu pEnu)
		{
			switch (pEnu)
			{
				case Standard14.Standard14Enu.Courier:
				case Standard14.Standard14Enu.Helvetica:
				case Standard14.Standard14Enu.Times:
				case Standard14.Standard14Enu.Symbol:
				case Standard14.Standard14Enu.Zapfdingbats:
				case Standard14.Standard14Enu.None:
					break;
				case Standard14.Standard14Enu.CourierBold:
				case Standard14.Standard14Enu.HelveticaBold:
				case Standard14.Standard14Enu.TimesBold:
					return Standard14.FontStyleEnu.Bold;
				case Standard14.Standard14Enu.CourierOblique:
				case Standard14.Standard14Enu.HelveticaOblique:
				case Standard14.Standard14Enu.TimesOblique:
					return Standard14.FontStyleEnu.Italic;
				case Standard14.Standard14Enu.CourierBoldOblique:
				case Standard14.Standard14Enu.HelveticaBoldOblique:
				case Standard14.Standard14Enu.TimesBoldOblique:
					return Standard14.FontStyleEnu.Bold | Standard14.FontStyleEnu.Italic;
				default:
					break;
			}
			return Standard14.FontStyleEnu.None;
		}
		/// <summary>
		/// Reverses GetFontDisplayName plus GetFontStyle. The name must equal a display name
		/// exactly, including case and spacing. Style is compared by equality, so only None, Bold
		/// and Italic pick their own faces; Bold | Italic, and any other value, falls through to
		/// the bold oblique face. Symbol and ZapfDingbats ignore the style, and all other names
		/// give None.
		/// </summary>
		public static Standard14.Standard14Enu GetFontEnu(string pFontName, Standard14.FontStyleEnu pFontStyleEnu)
		{
			string fontName = pFontName;
			if (fontName == "Arial")
			{
				if (pFontStyleEnu == Standard14.FontStyleEnu.None)
				{
					return Standard14.Standard14Enu.Helvetica;
				}
				if (pFontStyleEnu == Standard14.FontStyleEnu.Bold)
				{
					return Standard14.Standard14Enu.HelveticaBold;
				}
				if (pFontStyleEnu == Standard14.FontStyleEnu.Italic)
				{
					return Standard14.Standard14Enu.HelveticaOblique;
				}
				return Standard14.Standard14Enu.HelveticaBoldOblique;
			}
			else if (fontName == "Courier New")
			{
				if (pFontStyleEnu == Standard14.FontStyleEnu.None)
				{
					return Standard14.Standard14Enu.Courier;
				}
				if (pFontStyleEnu == Standard14.FontStyleEnu.Bold)
				{
					return Standard14.Standard14Enu.CourierBold;
				}
				if (pFontStyleEnu == Standard14.FontStyleEnu.Italic)
				{
					return Standard14.Standard14Enu.CourierOblique;
				}
				return Standard14.Standard14Enu.CourierBoldOblique;
			}
			else if (fontName == "Times New Roman")
			{
				if (pFontStyleEnu == Standard14.FontStyleEnu.None)
				{
					return Standard14.Standard14Enu.Times;
				}
				if (pFontStyleEnu == Standard14.FontStyleEnu.Bold)
				{
					return Standard14.Standard14Enu.TimesBold;
				}
				if (pFontStyleEnu == Standard14.FontStyleEnu.Italic)
				{
					return Standard14.Standard14Enu.TimesOblique;
				}
				return Standard14.Standard14Enu.TimesBoldOblique;
			}
			else if (fontName == "Symbol")
			{
				return Standard14.Standard14Enu.Symbol;
			}
			else
			{
				if (fontName != "ZapfDingbats")
				{
					return Standard14.Standard14Enu.None;
				}
				return Standard14.Standard14Enu.Zapfdingbats;
			}
		}
		/// <summary>
		/// Builds a fresh list on each call, with one new StandardFontItem per enum value, None
		/// included, so it always holds fifteen entries.
		/// </summary>
		public static List<StandardFontItem> GetFontMatchItems()
		{
			List<StandardFontItem> list = new List<StandardFontItem>();
			// Enum.GetValues returns the values sorted by number, which here is 0 to 14 in
			// declaration order.
			Standard14.Standard14Enu[] fontValues = (Standard14.Standard14Enu[])Enum.GetValues(typeof(Standard14.Standard14Enu));
			for (int i = 0; i < fontValues.Length; i++)
			{
				Standard14.Standard14Enu pEnu = fontValues[i];
				list.Add(new StandardFontItem(pEnu));
			}
			return list;
		}

		#region IsStandardFont
		/// <summary>
		/// Recognises standard and alternate spellings of the three text families, but only the
		/// standard names of Symbol and ZapfDingbats. Both out values are cleared first, so on
		/// false pSymbolic is false and pFamilyName is null. The family is reported as the regular
		/// face's PostScript name; for example Arial,Italic gives true with family Helvetica.
		/// ZapfDingbats reports the Symbol family and sets pSymbolic.
		/// </summary>
		public static bool IsStandardFont(string pFontName, out bool pSymbolic, out string pFamilyName)
		{
			pSymbolic = false;
			pFamilyName = null;
			switch (pFontName)
			{
				case Standard14.COURIER_BOLD_ALTERNATE:
				case Standard14.COURIER_OBLIQUE:
				case Standard14.COURIER:
				case Standard14.COURIER_OBLIQUE_ALTERNATE:
				case Standard14.COURIER_BOLD:
				case Standard14.COURIER_ALTERNATE:
				case Standard14.COURIER_BOLDOBLIQUE_ALTERNATE:
				case Standard14.COURIER_BOLDOBLIQUE:
					pFamilyName = Standard14.COURIER;
					return true;
				case Standard14.HELVETICA_BOLD_ALTERNATE:
				case Standard14.HELVETICA_OBLIQUE_ALTERNATE:
				case Standard14.HELVETICA_BOLDOBLIQUE:
				case Standard14.HELVETICA_OBLIQUE:
				case Standard14.HELVETICA_ALTERNATE:
				case Standard14.HELVETICA:
				case Standard14.HELVETICA_BOLD:
				case Standard14.HELVETICA_BOLDOBLIQUE_ALTERNATE:
					pFamilyName = Standard14.HELVETICA;
					return true;
				case Standard14.TIMES_BOLD:
				case Standard14.TIMES_OBLIQUE:
				case Standard14.TIMES_BOLDOBLIQUE:
				case Standard14.TIMES_ALTERNATE:
				case Standard14.TIMES:
				case Standard14.TIMES_BOLD_ALTERNATE:
				case Standard14.TIMES_BOLDOBLIQUE_ALTERNATE:
				case Standard14.TIMES_OBLIQUE_ALTERNATE:
					pFamilyName = Standard14.TIMES;
					return true;
				case Standard14.SYMBOL:
					pFamilyName = Standard14.SYMBOL;
					pSymbolic = true;
					return true;
				case Standard14.ZAPFDINGBATS:
					pFamilyName = Standard14.SYMBOL;
					pSymbolic = true;
					return true;
				default:
					return false;
			}
		}
		#endregion
		/// <summary>
		/// Parses the embedded program for a standard or alternate name into a Type1Font, using a
		/// fresh PostScript interpreter per call. Unknown names give null without reading any
		/// resource. The interpreter is reset in the finally block, so it is cleared whether
		/// parsing succeeds or throws.
		/// </summary>
		public static Type1Font LoadStandardFont(string pFontName)
		{
			IFontServiceProvider fontServiceProvider = PDFFactory.Worker.GetFontServiceProvider();
			Mirilix.PostScript.PSInterpreter pSInterpreter = new Mirilix.PostScript.PSInterpreter();
			Type1Font result;
			try
			{
				// Accepts the same names as TryEmbedFont: standard and alternate spellings for the
				// text families, standard names only for Symbol and ZapfDingbats.
				switch (pFontName)
				{
					case Standard14.COURIER:
					case Standard14.COURIER_ALTERNATE:
						result = new Type1Font(fontServiceProvider, pSInterpreter, Standard14.LoadFont(Standard14.FILE_COURIER));
						break;
					case Standard14.COURIER_BOLD:
					case Standard14.COURIER_BOLD_ALTERNATE:
						result = new Type1Font(fontServiceProvider, pSInterpreter, Standard14.LoadFont(Standard14.FILE_COURIER_BOLD));
						break;
					case Standard14.COURIER_OBLIQUE:
					case Standard14.COURIER_OBLIQUE_ALTERNATE:
						result = new Type1Font(fontServiceProvider, pSInterpreter, Standard14.LoadFont(Standard14.FILE_COURIER_OBLIQUE));
						break;
					case Standard14.COURIER_BOLDOBLIQUE:
					case Standard14.COURIER_BOLDOBLIQUE_ALTERNATE:
						result = new Type1Font(fontServiceProvider, pSInterpreter, Standard14.LoadFont(Standard14.FILE_COURIER_BOLDOBLIQUE));
						break;
					case Standard14.HELVETICA:
					case Standard14.HELVETICA_ALTERNATE:
						result = new Type1Font(fontServiceProvider, pSInterpreter, Standard14.LoadFont(Standard14.FILE_HELVETICA));
						break;
					case Standard14.HELVETICA_BOLD:
					case Standard14.HELVETICA_BOLD_ALTERNATE:
						result = new Type1Font(fontServiceProvider, pSInterpreter, Standard14.LoadFont(Standard14.FILE_HELVETICA_BOLD));
						break;
					case Standard14.HELVETICA_OBLIQUE:
					case Standard14.HELVETICA_OBLIQUE_ALTERNATE:
						result = new Type1Font(fontServiceProvider, pSInterpreter, Standard14.LoadFont(Standard14.FILE_HELVETICA_OBLIQUE));
						break;
					case Standard14.HELVETICA_BOLDOBLIQUE:
					case Standard14.HELVETICA_BOLDOBLIQUE_ALTERNATE:
						result = new Type1Font(fontServiceProvider, pSInterpreter, Standard14.LoadFont(Standard14.FILE_HELVETICA_BOLDOBLIQUE));
						break;
					case Standard14.SYMBOL:
						result = new Type1Font(fontServiceProvider, pSInterpreter, Standard14.LoadFont(Standard14.FILE_SYMBOL));
						break;
					case Standard14.TIMES:
					case Standard14.TIMES_ALTERNATE:
						result = new Type1Font(fontServiceProvider, pSInterpreter, Standard14.LoadFont(Standard14.FILE_TIMES));
						break;
					case Standard14.TIMES_BOLD:
					case Standard14.TIMES_BOLD_ALTERNATE:
						result = new Type1Font(fontServiceProvider, pSInterpreter, Standard14.LoadFont(Standard14.FILE_TIMES_BOLD));
						break;
					case Standard14.TIMES_OBLIQUE:
					case Standard14.TIMES_OBLIQUE_ALTERNATE:
						result = new Type1Font(fontServiceProvider, pSInterpreter, Standard14.LoadFont(Standard14.FILE_TIMES_OBLIQUE));
						break;
					case Standard14.TIMES_BOLDOBLIQUE:
					case Standard14.TIMES_BOLDOBLIQUE_ALTERNATE:
						result = new Type1Font(fontServiceProvider, pSInterpreter, Standard14.LoadFont(Standard14.FILE_TIMES_BOLDOBLIQUE));
						break;
					case Standard14.ZAPFDINGBATS:
						result = new Type1Font(fontServiceProvider, pSInterpreter, Standard14.LoadFont(Standard14.FILE_ZAPFDINGBATS));
						break;
					default:
						result = null;
						break;
				}
			}
			finally
			{
				pSInterpreter.Reset();
			}
			return result;
		}
		/// <summary>
		/// Forms the resource name by putting the namespace path in front of the file name;
		/// TryEmbedFont disposes the stream it gets here once it has compressed it.
		/// </summary>
		internal static Stream LoadFont(string pFontFile)
		{
			return PDFUtil.LoadEmbeddedZipResource("DradeZa.Fonts.Type1.Standard14." + pFontFile);
		}
		/// <summary>
		/// Makes sure the font dictionary has a FontDescriptor. Only if that descriptor has no
		/// FontFile yet does it write Flags, metrics and a FontFile stream, and set FirstChar,
		/// LastChar and Widths on the font dictionary. Returns true only in that case; an existing
		/// FontFile or an unknown name gives false. pMissingGlyphs tells whether any code in
		/// pCharTracker maps to .notdef under the font's encoding.
		/// </summary>
		internal static bool TryEmbedFont(Document pDocument, PDFDictionary pFontDict, string pFontName, Dictionary<int, PDFTextData.CharTrackItem> pCharTracker, out bool pMissingGlyphs)
		{
			pMissingGlyphs = false;
			bool result = false;
			// The FontDescriptor entry is resolved through the document; if the result is not a
			// dictionary, a new descriptor is created and linked.
			PDFDictionary pDFDictionary = pDocument.GetXRefItem(pFontDict["FontDescriptor"]) as PDFDictionary;
			if (pDFDictionary == null)
			{
				// Edit is called on the font dictionary before its FontDescriptor entry changes,
				// and the new descriptor is added to the document so that entry can hold a pointer
				// to it.
				pDocument.Edit(pFontDict);
				pDFDictionary = new PDFDictionary();
				pFontDict["FontDescriptor"] = pDocument.Add(pDFDictionary).GetXRefPtr();
				pDFDictionary["Type"] = new PDFName("FontDescriptor", false);
				pDFDictionary["FontName"] = new PDFName(pFontName, false);
			}
			// An existing FontFile is the only thing that stops embedding; FontFile2 and FontFile3
			// do not, and they are removed below.
			if (!pDFDictionary.ContainsKey("FontFile"))
			{
				result = true;
				// Both dictionaries go through Edit before any of their entries are written below.
				pDocument.Edit(pFontDict);
				pDocument.Edit(pDFDictionary);
				Stream stream = null;
				bool isSymbolic = false;
				bool isFixedPitch = false;
				bool isItalic = false;
				bool isSerif = false;
				float capHeight = 0f;
				float ascent = 0f;
				float descent = 0f;
				float bboxLeft = 0f;
				float bboxBottom = 0f;
				float bboxRight = 0f;
				float bboxTop = 0f;
				// In each case, capHeight is CapHeight, ascent is Ascent and descent is Descent.
				// bboxLeft to bboxTop are the FontBBox left, bottom, right and top, all in 1000-unit
				// glyph space. Only this switch decides which names can be embedded. Symbol and
				// ZapfDingbats have no alternate spelling here.
				switch (pFontName)
				{
					// Only the Courier faces are fixed pitch; all four share cap height, ascent
					// and descent and differ only in bounding box and the italic flag.
					case Standard14.COURIER:
					case Standard14.COURIER_ALTERNATE:
						isFixedPitch = true;
						isSerif = true;
						stream = Standard14.LoadFont(Standard14.FILE_COURIER);
						capHeight = 562f;
						ascent = 629f;
						descent = -157f;
						bboxLeft = -23f;
						bboxBottom = -250f;
						bboxRight = 715f;
						bboxTop = 805f;
						break;
					case Standard14.COURIER_BOLD:
					case Standard14.COURIER_BOLD_ALTERNATE:
						isFixedPitch = true;
						isSerif = true;
						stream = Standard14.LoadFont(Standard14.FILE_COURIER_BOLD);
						capHeight = 562f;
						ascent = 629f;
						descent = -157f;
						bboxLeft = -113f;
						bboxBottom = -250f;
						bboxRight = 749f;
						bboxTop = 801f;
						break;
					case Standard14.COURIER_OBLIQUE:
					case Standard14.COURIER_OBLIQUE_ALTERNATE:
						isFixedPitch = true;
						isItalic = true;
						isSerif = true;
						stream = Standard14.LoadFont(Standard14.FILE_COURIER_OBLIQUE);
						capHeight = 562f;
						ascent = 629f;
						descent = -157f;
						bboxLeft = -27f;
						bboxBottom = -250f;
						bboxRight = 849f;
						bboxTop = 805f;
						break;
					case Standard14.COURIER_BOLDOBLIQUE:
					case Standard14.COURIER_BOLDOBLIQUE_ALTERNATE:
						isFixedPitch = true;
						isItalic = true;
						isSerif = true;
						stream = Standard14.LoadFont(Standard14.FILE_COURIER_BOLDOBLIQUE);
						capHeight = 562f;
						ascent = 629f;
						descent = -157f;
						bboxLeft = -57f;
						bboxBottom = -250f;
						bboxRight = 869f;
						bboxTop = 801f;
						break;
					// Helvetica faces set neither serif nor fixed pitch, so their Flags hold only
					// nonsymbolic and, for the obliques, italic.
					case Standard14.HELVETICA:
					case Standard14.HELVETICA_ALTERNATE:
						stream = Standard14.LoadFont(Standard14.FILE_HELVETICA);
						capHeight = 718f;
						ascent = 718f;
						descent = -207f;
						bboxLeft = -166f;
						bboxBottom = -225f;
						bboxRight = 1000f;
						bboxTop = 931f;
						break;
					case Standard14.HELVETICA_BOLD:
					case Standard14.HELVETICA_BOLD_ALTERNATE:
						stream = Standard14.LoadFont(Standard14.FILE_HELVETICA_BOLD);
						capHeight = 718f;
						ascent = 718f;
						descent = -207f;
						bboxLeft = -170f;
						bboxBottom = -228f;
						bboxRight = 1003f;
						bboxTop = 962f;
						break;
					case Standard14.HELVETICA_OBLIQUE:
					case Standard14.HELVETICA_OBLIQUE_ALTERNATE:
						isItalic = true;
						stream = Standard14.LoadFont(Standard14.FILE_HELVETICA_OBLIQUE);
						capHeight = 718f;
						ascent = 718f;
						descent = -207f;
						bboxLeft = -170f;
						bboxBottom = -225f;
						bboxRight = 1116f;
						bboxTop = 931f;
						break;
					case Standard14.HELVETICA_BOLDOBLIQUE:
					case Standard14.HELVETICA_BOLDOBLIQUE_ALTERNATE:
						isItalic = true;
						stream = Standard14.LoadFont(Standard14.FILE_HELVETICA_BOLDOBLIQUE);
						capHeight = 718f;
						ascent = 718f;
						descent = -207f;
						bboxLeft = -174f;
						bboxBottom = -228f;
						bboxRight = 1114f;
						bboxTop = 962f;
						break;
					// Symbol and ZapfDingbats set only the symbolic flag; in both, cap height
					// equals ascent and the box bottom equals descent.
					case Standard14.SYMBOL:
						isSymbolic = true;
						stream = Standard14.LoadFont(Standard14.FILE_SYMBOL);
						capHeight = 1010f;
						ascent = 1010f;
						descent = -293f;
						bboxLeft = -180f;
						bboxBottom = -293f;
						bboxRight = 1090f;
						bboxTop = 1010f;
						break;
					// Times faces are serif but not fixed pitch, and each of the four has its own
					// cap height.
					case Standard14.TIMES:
					case Standard14.TIMES_ALTERNATE:
						isSerif = true;
						stream = Standard14.LoadFont(Standard14.FILE_TIMES);
						capHeight = 662f;
						ascent = 683f;
						descent = -217f;
						bboxLeft = -168f;
						bboxBottom = -218f;
						bboxRight = 1000f;
						bboxTop = 898f;
						break;
					case Standard14.TIMES_BOLD:
					case Standard14.TIMES_BOLD_ALTERNATE:
						isSerif = true;
						stream = Standard14.LoadFont(Standard14.FILE_TIMES_BOLD);
						capHeight = 676f;
						ascent = 683f;
						descent = -217f;
						bboxLeft = -168f;
						bboxBottom = -218f;
						bboxRight = 1000f;
						bboxTop = 935f;
						break;
					case Standard14.TIMES_OBLIQUE:
					case Standard14.TIMES_OBLIQUE_ALTERNATE:
						isItalic = true;
						isSerif = true;
						stream = Standard14.LoadFont(Standard14.FILE_TIMES_OBLIQUE);
						capHeight = 653f;
						ascent = 683f;
						descent = -217f;
						bboxLeft = -169f;
						bboxBottom = -217f;
						bboxRight = 1010f;
						bboxTop = 883f;
						break;
					case Standard14.TIMES_BOLDOBLIQUE:
					case Standard14.TIMES_BOLDOBLIQUE_ALTERNATE:
						isItalic = true;
						isSerif = true;
						stream = Standard14.LoadFont(Standard14.FILE_TIMES_BOLDOBLIQUE);
						capHeight = 669f;
						ascent = 683f;
						descent = -217f;
						bboxLeft = -200f;
						bboxBottom = -218f;
						bboxRight = 996f;
						bboxTop = 921f;
						break;

					case Standard14.ZAPFDINGBATS:
						isSymbolic = true;
						stream = Standard14.LoadFont(Standard14.FILE_ZAPFDINGBATS);
						capHeight = 820f;
						ascent = 820f;
						descent = -143f;
						bboxLeft = -1f;
						bboxBottom = -143f;
						bboxRight = 981f;
						bboxTop = 820f;
						break;
					// Any other name returns false here, after both dictionaries have been passed
					// to Edit and, possibly, a new descriptor added.
					default:
						return false;
				}
				// Removing the other font-file keys leaves FontFile as the descriptor's only
				// embedded program.
				pDFDictionary.Remove("FontFile2");
				pDFDictionary.Remove("FontFile3");
				// Bits follow the PDF font descriptor Flags: 1 fixed pitch, 2 serif, 4 symbolic,
				// 32 nonsymbolic, 64 italic. Exactly one of 4 and 32 is set. For example
				// Courier-Oblique gives 1 | 2 | 32 | 64 = 99, Helvetica gives 32 and Symbol gives
				// 4.
				int fontFlags = 0;
				if (isFixedPitch)
				{
					fontFlags |= 1;
				}
				if (isSerif)
				{
					fontFlags |= 2;
				}
				if (isSymbolic)
				{
					fontFlags |= 4;
				}
				else
				{
					fontFlags |= 32;
				}
				if (isItalic)
				{
					fontFlags |= 64;
				}
				pDFDictionary["Flags"] = new PDFNumberInt(fontFlags);
				// A second interpreter parses the chosen stream, so ItalicAngle, StdVW, the
				// built-in encodings and the glyph widths come from the program itself rather than
				// from the table above.
				Mirilix.PostScript.PSInterpreter pSInterpreter = new Mirilix.PostScript.PSInterpreter();
				Type1Font type1Font = new Type1Font(PDFFactory.Worker.GetFontServiceProvider(), pSInterpreter, stream);
				// Codes are resolved using the font dictionary's Encoding entry, the font's own
				// encodings and the symbolic flag. The result is read at indexes 0 to 255 and each
				// entry is taken as a PSName, so the parsed encoding must hold 256 name entries.
				PSArray list = Type1Encoding.ParseEncoding(pDocument, pDocument.GetXRefItem(pFontDict["Encoding"]), type1Font.Encodings, false, isSymbolic);
				PDFArray pDFArray = new PDFArray();
				// GetGlyfHelper fills both maps keyed by character code; only dictionary2, the
				// width map, is read here.
				Dictionary<int, IGlyph> dictionary = new Dictionary<int, IGlyph>();
				Dictionary<int, float> dictionary2 = new Dictionary<int, float>();
				// Visits all 256 one-byte codes, whichever of them pCharTracker holds.
				for (int i = 0; i < 256; i++)
				{
					int width = 0;
					string name = (list[i] as PSName).Name;
					// Only codes the text actually uses can set pMissingGlyphs; an unused code
					// that maps to .notdef just gets width 0.
					if (pCharTracker.ContainsKey(i))
					{
						if (name == ".notdef")
						{
							pMissingGlyphs = true;
						}
					}
					if (name != ".notdef")
					{
						// A new glyph builder is fetched for every code that has a real glyph
						// name.
						IGlyphBuilder glyphBuilder = PDFFactory.Worker.GetFontServiceProvider().GetGlyphBuilder();
						type1Font.GetGlyfHelper(glyphBuilder, list, dictionary, dictionary2, i, 0f);
						float glyphWidth;
						// Widths are scaled by 1000 and truncated toward zero, so a stored width
						// of 0.6 gives 600 and 0.5555 gives 555; a code with no width entry keeps
						// 0.
						if (dictionary2.TryGetValue(i, out glyphWidth))
						{
							width = (int)(glyphWidth * 1000f);
						}
					}
					// One entry is added per code, so Widths always has 256 entries, matching
					// FirstChar 0 and LastChar 255 below.
					pDFArray.Add(width);
				}
				pFontDict["FirstChar"] = new PDFNumberInt(0);
				pFontDict["LastChar"] = new PDFNumberInt(255);
				pFontDict["Widths"] = pDFArray;
				// FontBBox is written as left, bottom, right, top from the per-font table, while
				// ItalicAngle and StemV are read from the parsed font.
				PDFArray pDFArray2 = new PDFArray();
				pDFArray2.Add(new PDFNumberFloat(bboxLeft));
				pDFArray2.Add(new PDFNumberFloat(bboxBottom));
				pDFArray2.Add(new PDFNumberFloat(bboxRight));
				pDFArray2.Add(new PDFNumberFloat(bboxTop));
				pDFDictionary["FontBBox"] = pDFArray2;
				pDFDictionary["ItalicAngle"] = new PDFNumberFloat(type1Font.ItalicAngle);
				pDFDictionary["Ascent"] = new PDFNumberFloat(ascent);
				pDFDictionary["Descent"] = new PDFNumberFloat(descent);
				pDFDictionary["CapHeight"] = new PDFNumberFloat(capHeight);
				pDFDictionary["StemV"] = new PDFNumberFloat(type1Font.StdVW);
				// Reset once every value taken from type1Font has been stored.
				pSInterpreter.Reset();
				// Rewinds the stream so the copied buffer starts at the program's first byte,
				// whatever position parsing left it at.
				stream.Position = 0L;
				// The whole program is copied into a block buffer so the marker and trailer
				// positions can be found by index.
				PDFBlockStream pDFBlockStream = new PDFBlockStream(PDFUtil.StreamToBuffer(stream, 4096));
				byte[] eexecMarker = new byte[]
				{
					101,
					101,
					120,
					101,
					99
				};
				// Length1 counts the bytes up to and including the marker sequence above. With the
				// marker ending at offset 5999, length1 is 6000.
				int length1 = pDFBlockStream.IndexOf(eexecMarker) + eexecMarker.Length;
				// Starting from the last byte of value 48, this walks back over a run of bytes
				// valued 48 or 13. The +1 then makes trailerStart the first byte of that trailing run. So
				// Length2 covers the bytes between the marker and the trailing run, and Length3
				// covers the run itself. For example, a 40000-byte program with length1 = 6000 and
				// trailerStart = 39400 gives Length2 = 33400 and Length3 = 600. The three lengths always
				// add up to the buffer length.
				int trailerStart = pDFBlockStream.LastIndexOf((byte)48);
				while (pDFBlockStream[trailerStart] == 48 || pDFBlockStream[trailerStart] == 13)
				{
					trailerStart--;
				}
				trailerStart++;
				int length2 = trailerStart - length1;
				int length3 = (int)pDFBlockStream.Length - trailerStart;
				// The stored FontFile is a Flate-compressed copy of the same stream, while the
				// three lengths recorded on it are measured on the uncompressed buffer.
				PDFStream pDFStream = new PDFStream();
				pDFStream.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME, null);
				pDFStream.Compress(pDocument, stream);
				// Disposed here, after compression, its last use.
				stream.Dispose();
				pDFStream["Length1"] = new PDFNumberInt(length1);
				pDFStream["Length2"] = new PDFNumberInt(length2);
				pDFStream["Length3"] = new PDFNumberInt(length3);
				// The FontFile pointer is written last, so the entry appears only once the stream
				// and its lengths are complete.
				pDFDictionary["FontFile"] = pDocument.Add(pDFStream).GetXRefPtr();
			}
			return result;
		}

		/// <summary>
		/// Set in the static constructor to a StandardFontItem for Symbol with PostscriptName
		/// Symbol, though the field is declared as AFontItem.
		/// </summary>
		internal static AFontItem SYMBOL_MATCH_ITEM;

		/// <summary>
		/// Set in the static constructor to a StandardFontItem for Helvetica with PostscriptName
		/// Helvetica.
		/// </summary>
		internal static AFontItem ARIAL_MATCH_ITEM;
	}
}
