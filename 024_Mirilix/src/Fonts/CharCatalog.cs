/*
 * Builds static lookup tables once, in the static constructor, that translate between glyph names,
 * Unicode code points and the single-byte codes of four 256-slot encodings (Standard, Mac, Win and
 * PDF), and adds Unicode block classification and text normalization helpers. The glyph list is
 * read from an embedded compressed resource into a name-to-code dictionary and then inverted, so
 * each code maps either to one name or, when several names share it, to a collision list. The name
 * table gives every listed name its four byte codes and is then inverted into four arrays indexed
 * by byte. A code point is converted by going code point to glyph name or names, then to a
 * CharMap, then to a byte; the overloads without NoFallback return the code point itself when no
 * byte is found. Apart from two lazily built sets, all state is complete once the static
 * constructor returns.
 */
using System;
using System.IO;
using System.Collections.Generic;
using StringLookup = System.Collections.Generic.Dictionary<string, Mirilix.Fonts.CharMap>;
using LiberalCharList = System.Collections.Generic.HashSet<char>;

using Mirilix.Fonts;

namespace Mirilix.Fonts
{
	/// <summary>
	/// Every member reads tables filled by the static constructor, which the runtime runs before
	/// the first member of the class is used, so callers never need to initialise anything
	/// themselves.
	/// </summary>
	public static class CharCatalog
	{
		/// <summary>
		/// Maps a glyph name to its CharMap with the four encoding bytes; filled only through
		/// AddCharMap, where a repeated name replaces the earlier entry.
		/// </summary>
		static StringLookup m_oNameLookup;
		/// <summary>
		/// Holds every name read from the glyph list with its code point, including names whose
		/// code is shared with other names, so LookupGlyph can resolve any listed name.
		/// </summary>
		static Dictionary<string, int> m_oGlyphListString;
		/// <summary>
		/// Holds only code points that exactly one glyph name maps to; a code is removed from here
		/// as soon as a second name for it turns up.
		/// </summary>
		static Dictionary<int, string> m_oGlyphListIndex;
		/// <summary>
		/// Holds each code point that two or more glyph names share, with all those names; a code
		/// is never in both this map and m_oGlyphListIndex.
		/// </summary>
		static Dictionary<int, List<string>> m_oGlyphListCollisions;
		/// <summary>
		/// Number of names declared in UnicodeRangeEnu; it sizes m_oUnicodeBlockInfo, so the enum
		/// values must run from 0 to this count minus one for the array indexing to work.
		/// </summary>
		static public int CountUnicodeRanges { get; private set; }

		/// <summary>
		/// Public and mutable, so any caller can add to or remove from this set and every other
		/// user of the class sees the change.
		/// </summary>
		public static HashSet<char> LatinPunctuation;
		public static LiberalCharList XMLReserved;

		/// <summary>
		/// The order matters: the four byte arrays must exist before BuildNameLookup writes into
		/// them, and CountUnicodeRanges must be set before BuildUnicodeBlockInfo sizes its array.
		/// BuildGlyphList depends on nothing else here.
		/// </summary>
		static CharCatalog()
		{
			LatinPunctuation = new HashSet<char>() { '.', ',', '!', '?', '-', '_' };
			XMLReserved = new LiberalCharList() { '<', '>', '&' };

			// Each array has 256 slots so that any byte value can index it directly without a
			// range check.
			m_oStdMap = new CharMap[256];
			m_oWinMap = new CharMap[256];
			m_oMacMap = new CharMap[256];
			m_oPdfMap = new CharMap[256];
			m_oNameLookup = new StringLookup();

			// The number is only an initial capacity; both dictionaries grow if the resource holds
			// more names.
			m_oGlyphListString = new Dictionary<string, int>(4281);
			m_oGlyphListIndex = new Dictionary<int, string>(4281);
			m_oGlyphListCollisions = new Dictionary<int, List<string>>();

			// Counts the names rather than reading the largest value, so the count matches the
			// array length only while the enum has no gaps and no aliased values.
			CountUnicodeRanges = Enum.GetNames(typeof(UnicodeRangeEnu)).Length;

			// Fills the three glyph-list dictionaries from the embedded resource; a missing
			// resource or an unparsable line throws here and the type fails to initialise.
			BuildGlyphList();
			// Fills m_oNameLookup and then the four byte-indexed arrays from it.
			BuildNameLookup();
			// Records start and end for every Unicode block enum value.
			BuildUnicodeBlockInfo();
		}

		/// <summary>
		/// Returns the array itself, indexed by (int)UnicodeRangeEnu, so a caller that writes into
		/// it changes what GetUnicodeRangeSize reports afterwards.
		/// </summary>
		public static CodeRange[] UnicodeRanges
		{
			get { return m_oUnicodeBlockInfo; }
		}

		#region Symbolic Font Utility
		//===================================================================================
		/// <summary>
		/// To work around a .NET issue with regards to accessing codes above 0xF0
		/// we must remove the 0xF000 offset. This method is idempotent provided
		/// no character begins in the 0xF0 block (actually, char + f000 should never
		/// be > FFFF).
		/// </summary>
		public static string EncodeSymbolicText(string pText)
		{
			// Each input char yields exactly one output char, so the result has the same length as
			// pText; a null pText throws when foreach reads it.
			var sb = new System.Text.StringBuilder();
			foreach (var c in pText)
				sb.Append((char)EncodeSymbolicChar(c));
			return sb.ToString();
		}

		//===================================================================================
		/// <summary>
		/// To work around a .NET issue with regards to accessing codes above 0xF0
		/// we must remove the 0xF000 offset. This method is idempotent provided
		/// no character begins in the 0xF0 block (actually, 0x100 + 0xF000 should never
		/// be > 0xFFFF).
		/// </summary>
		public static int EncodeSymbolicChar(char c)
		{
			// Only 0xF000 through 0xF0FF are shifted down, for example 0xF041 becomes 0x41.
			// Everything else passes through unchanged. Because the result of a shift is below
			// 0x100 and so can never re-enter the shifted range, applying the method twice gives
			// the same result.
			int wan = c;
			if ((wan >= 0xF000) && (wan <= 0xF0FF))
				wan -= 0xF000;
			return wan;
		}
		#endregion Symbolic Font Utility

		#region Encoding / Glyph Conversion
		//=======================================================================
		/// <summary>
		/// A string is written with Unicode codes unless it consists entirely
		/// of the WinAnsiEnc encoding, use this method to correctly encode it.
		/// </summary>
		public static string EncodeStringWinAnsi(string pString)
		{
			var sb = new System.Text.StringBuilder();
			foreach (var c in pString)
			{
				// Carriage returns are copied unchanged rather than looked up, so a line break
				// survives the conversion whatever the tables say about code 13.
				if (c == '\r')
					sb.Append(c);
				else
				{
					// A char converts implicitly to int, so this calls the public GetWinCode(int)
					// with its fallback and not the private string overload; a char with no Win
					// byte is copied unchanged.
					var winCode = GetWinCode(c);
					sb.Append((char)winCode);
				}
			}
			return sb.ToString();
		}

		//=================================================================
		public static byte GetStdCode(string charName)
		{
			// Returns 0 for a null name, an unknown name, or a known name with no Standard code
			// such as "Aacute", so 0 alone does not tell these cases apart.
			if (charName != null)
			{
				if (m_oNameLookup.TryGetValue(charName, out CharMap c))
					return c.STD;
			}
			return 0;
		}

		//=================================================================
		public static byte GetWinCodeNoFallback(int pUnicode)
		{
			// A code found here has exactly one glyph name; codes shared by several names were
			// moved to the collision map and so are handled in the else branch.
			if (TryLookupGlyph(pUnicode, out string c))
			{
				// The name table only has the key "Euro", so the lower-case glyph name is mapped
				// onto it before the lookup, otherwise that code would get 0.
				if (c == "euro")
					c = "Euro";
				return GetWinCode(c);
			}
			else
			{
				// For a shared code the names are tried in list order and the first one with a
				// nonzero Win byte wins; names absent from the name table are skipped.
				List<string> colliding = LookupGlyphCollisions(pUnicode);
				if (colliding != null)
				{
					foreach (var name in colliding)
					{
						if (m_oNameLookup.TryGetValue(name, out CharMap cm))
						{
							if (cm.WIN > 0)
								return cm.WIN;
						}
					}
				}
			}
			// 0 means no Win byte was found; GetWinCode(int) turns this into the code point
			// itself.
			return 0;
		}

		//=================================================================
		public static char GetWinCode(int pUnicode)
		{
			// Example: a code whose glyph name is "Euro" gets the Win byte 128 from the name
			// table; a code with no name and no collisions gets 0 here and is returned unchanged
			// below.
			char chOut = (char)GetWinCodeNoFallback(pUnicode);
			if (chOut > 0)
				return chOut;
			else
				return (char)pUnicode;
		}

		//=================================================================
		private static byte GetWinCode(string charName)
		{
			// Private, so code outside the class reaches Win bytes only through the code-point
			// overloads.
			if (charName != null)
			{
				if (m_oNameLookup.TryGetValue(charName, out CharMap c))
					return c.WIN;
			}
			return 0;
		}

		//=================================================================
		/// <summary>
		/// May fall back to Unicode if Pdf encoding is not set.
		/// </summary>
		public static byte GetPdfCode(int pUnicode)
		{
			// 0 counts as no mapping, so a name whose PDF byte is 0 also takes the fallback path.
			byte b = GetPdfCodeNoFallback(pUnicode);
			if (b > 0)
				return b;
			else
				// The PDF spec states unmapped Unicode characters are shown as the
				// Unicode codepoint.  (PdfReference, page 442)
				return (byte)pUnicode;
		}

		//=================================================================
		public static byte GetPdfCodeNoFallback(int pUnicode)
		{
			// Mirrors GetWinCodeNoFallback but reads the PDF column; for example a code whose
			// glyph name is "Euro" gives 160 here instead of the Win value 128.
			if (TryLookupGlyph(pUnicode, out string c))
			{
				if (c == "euro")
					c = "Euro";
				return GetPdfCode(c);
			}
			else
			{
				// Names are tried in list order and the first nonzero PDF byte is returned.
				List<string> colliding = LookupGlyphCollisions(pUnicode);
				if (colliding != null)
				{
					foreach (var item in colliding)
					{
						if (m_oNameLookup.TryGetValue(item, out CharMap cm))
						{
							if (cm.PDF > 0)
								return cm.PDF;
						}
					}
				}
			}

			return 0;
		}

		//=======================================================================
		public static byte GetPdfCode(string charName)
		{
			if (charName != null)
			{
				if (m_oNameLookup.TryGetValue(charName, out CharMap c))
					return c.PDF;
			}
			return 0;
		}

		//=======================================================================
		public static byte GetMacCode(int pUnicode)
		{
			// Unlike the Win and PDF versions, this has no separate no-fallback form and applies
			// no "euro" to "Euro" rename.
			if (TryLookupGlyph(pUnicode, out string c))
			{
				// When the code has a unique name whose Mac byte is 0, the collision list is not
				// consulted, because collided codes never have a unique name; control falls
				// through to the final return.
				byte b = GetMacCode(c);
				if (b > 0)
					return b;
			}
			else
			{
				// Only reached for codes without a unique glyph name; the first colliding name
				// with a nonzero Mac byte wins.
				List<string> colliding = LookupGlyphCollisions(pUnicode);
				if (colliding != null)
				{
					foreach (var item in colliding)
					{
						if (m_oNameLookup.TryGetValue(item, out CharMap cm))
						{
							if (cm.MAC > 0)
								return cm.MAC;
						}
					}
				}
			}

			// The cast keeps only the low eight bits of the code point, so this fallback is the
			// code itself only for codes below 256.
			return (byte)pUnicode;
		}

		//=======================================================================
		public static byte GetMacCode(string charName)
		{
			// Returns 0 for null, unknown names, and known names with no Mac code such as "Eth".
			if (charName != null)
			{
				if (m_oNameLookup.TryGetValue(charName, out CharMap c))
					return c.MAC;
			}
			return 0;
		}

		#endregion Encoding / Glyph Conversion

		/// <summary>
		/// These initialisers run before the static constructor body, so the arrays allocated there
		/// are not overwritten back to null.
		/// </summary>
		private static CharMap[] m_oStdMap = null;
		private static CharMap[] m_oWinMap = null;
		private static CharMap[] m_oMacMap = null;
		private static CharMap[] m_oPdfMap = null;

		//=======================================================================
		public static string GetStdCharName(byte pStdCode)
		{
			// Slot 0 of each array is written by every entry with a 0 in that column, so it holds
			// whichever such entry was enumerated last; the zero check below hides that name and
			// reports ".notdef".
			string result = m_oStdMap[pStdCode].Name;
			// A slot that no entry filled yields a null Name and is also reported as ".notdef".
			if (pStdCode == 0 || result == null)
				return ".notdef";
			else
				return result;
		}

		//=======================================================================
		public static string GetWinCharName(byte pWinCode)
		{
			// Win codes without a table entry get a substitute name instead of ".notdef" when they
			// are above 32.
			string result = m_oWinMap[pWinCode].Name;
			if (pWinCode == 0 || result == null)
			{
				switch (pWinCode)
				{
					// The table has no entry with Win code 160 or 173, so these two codes are
					// named explicitly.
					case 160:
						return "space";
					case 173:
						return "hyphen";
					default:
						// Example: Win code 129 has no entry and gives "bullet", while code 10
						// gives ".notdef". A code of 0 reaches this default and also gives
						// ".notdef".
						if (pWinCode > 32)
							return "bullet";
						else
							return ".notdef";
				}
			}
			else
				return result;
		}

		//=======================================================================
		public static string GetMacCharName(byte pMacCode)
		{
			// As with the other name lookups, code 0 is treated as unmapped whatever entry was
			// last written to slot 0.
			string result = m_oMacMap[pMacCode].Name;
			if (pMacCode == 0 || result == null)
			{
				// Mac code 202 has no table entry and is given the name "space"; every other
				// unmapped Mac code gives ".notdef".
				if (pMacCode == 202)
					return "space";
				else
					return ".notdef";
			}
			else
				return result;
		}

		//=======================================================================
		public static string GetPdfCharName(byte pPdfCode)
		{
			// No substitute names are used for PDF codes; any unmapped code gives ".notdef".
			string result = m_oPdfMap[pPdfCode].Name;
			if (pPdfCode == 0 || result == null)
				return ".notdef";
			else
				return result;
		}

		//=======================================================================
		public static int LookupGlyph(string pName)
		{
			// Looks in the full name dictionary, so names whose code is shared with other names
			// are found as well; a null or unknown name gives 0.
			if (pName != null)
			{
				if (m_oGlyphListString.TryGetValue(pName, out int r))
					return r;
			}
			return 0;
		}

		//=======================================================================
		public static bool TryLookupGlyph(int pIndex, out string pCharName)
		{
			// Fails for any code shared by more than one glyph name, so callers that need those
			// codes must also call LookupGlyphCollisions.
			return m_oGlyphListIndex.TryGetValue(pIndex, out pCharName);
		}

		//=======================================================================
		public static List<string> LookupGlyphCollisions(int pIndex)
		{
			// Returns the stored list itself, so a caller that changes it changes the results of
			// every later lookup for that code; null means the code is not shared.
			if (m_oGlyphListCollisions.TryGetValue(pIndex, out List<string> r))
				return r;
			return null;
		}

		//=======================================================================
		//=  PRIVATE METHODS ====================================================
		//=======================================================================

		//=======================================================================
		private static void BuildNameLookup()
		{
			#region Character Tables

			/* A note here on implementation.
			 * 
			 * For non-standard encodings please only include encodings for which
			 * nothing speaks to the contrary.  In the case where WinAnsiEnc is
			 * utilized, only include the WIN encoding here if it differs from the
			 * Unicode encoding.
			 * 
			 * For the charMap Naming Convention,
			 * please see
			 * http://partners.adobe.com/public/developer/opentype/index_glyph.html
			 * for a basic list of names
			 * and
			 * http://partners.adobe.com/public/developer/en/opentype/glyphlist.txt 
			 * for a Unicode cross referene.
			 * 
			 * Standard Encoding
			 * http://www.adobe.com/devnet/font/pdfs/5176.CFF.pdf
			 *
			 * Expert Encoding
			 * http://www.adobe.com/devnet/font/pdfs/5176.CFF.pdf
			 * 
			 */

			//  pName	   pStd     pMac         pWin        pPdf
			AddCharMap("A", 65, 65, 65, 65);
			// Columns follow the AddCharMap parameter order, name then Standard, Mac, Win and PDF,
			// so "AE" has Standard 225, Mac 174, Win 198 and PDF 198; 0 marks a code the encoding
			// does not have.
			AddCharMap("AE", 225, 174, 198, 198);
			AddCharMap("Aacute", 0, 231, 193, 193);
			AddCharMap("Acircumflex", 0, 229, 194, 194);
			AddCharMap("Adieresis", 0, 128, 196, 196);
			AddCharMap("Agrave", 0, 203, 192, 192);
			AddCharMap("Aring", 0, 129, 197, 197);
			AddCharMap("Atilde", 0, 204, 195, 195);
			AddCharMap("B", 66, 66, 66, 66);
			AddCharMap("C", 67, 67, 67, 67);
			AddCharMap("Ccedilla", 0, 130, 199, 199);
			AddCharMap("D", 68, 68, 68, 68);
			AddCharMap("E", 69, 69, 69, 69);
			AddCharMap("Eacute", 0, 131, 201, 201);
			AddCharMap("Ecircumflex", 0, 230, 202, 202);
			AddCharMap("Edieresis", 0, 232, 203, 203);
			AddCharMap("Egrave", 0, 233, 200, 200);
			AddCharMap("Eth", 0, 0, 208, 208);
			// "Euro" has no Standard or Mac code, Win 128 and PDF 160; the code-point lookups
			// rename "euro" to this key.
			AddCharMap("Euro", 0, 0, 128, 160);
			AddCharMap("F", 70, 70, 70, 70);
			AddCharMap("G", 71, 71, 71, 71);
			AddCharMap("H", 72, 72, 72, 72);
			AddCharMap("I", 73, 73, 73, 73);
			AddCharMap("Iacute", 0, 234, 205, 205);
			AddCharMap("Icircumflex", 0, 235, 206, 206);
			AddCharMap("Idieresis", 0, 236, 207, 207);
			AddCharMap("Igrave", 0, 237, 204, 204);
			AddCharMap("J", 74, 74, 74, 74);
			AddCharMap("K", 75, 75, 75, 75);
			AddCharMap("L", 76, 76, 76, 76);
			// Example of a name with only Standard and PDF codes: Win 0 makes the Win lookups fall
			// back to the code point.
			AddCharMap("Lslash", 232, 0, 0, 149);
			AddCharMap("M", 77, 77, 77, 77);
			AddCharMap("N", 78, 78, 78, 78);
			AddCharMap("Ntilde", 0, 132, 209, 209);
			AddCharMap("O", 79, 79, 79, 79);
			AddCharMap("OE", 234, 206, 140, 150);
			AddCharMap("Oacute", 0, 238, 211, 211);
			AddCharMap("Ocircumflex", 0, 239, 212, 212);
			AddCharMap("Odieresis", 0, 133, 214, 214);
			AddCharMap("Ograve", 0, 241, 210, 210);
			AddCharMap("Oslash", 233, 175, 216, 216);
			AddCharMap("Otilde", 0, 205, 213, 213);
			AddCharMap("P", 80, 80, 80, 80);
			AddCharMap("Q", 81, 81, 81, 81);
			AddCharMap("R", 82, 82, 82, 82);
			AddCharMap("S", 83, 83, 83, 83);
			AddCharMap("Scaron", 0, 0, 138, 151);
			AddCharMap("T", 84, 84, 84, 84);
			AddCharMap("Thorn", 0, 0, 222, 222);
			AddCharMap("U", 85, 85, 85, 85);
			AddCharMap("Uacute", 0, 242, 218, 218);
			AddCharMap("Ucircumflex", 0, 243, 219, 219);
			AddCharMap("Udieresis", 0, 134, 220, 220);
			AddCharMap("Ugrave", 0, 244, 217, 217);
			AddCharMap("V", 86, 86, 86, 86);
			AddCharMap("W", 87, 87, 87, 87);
			AddCharMap("X", 88, 88, 88, 88);
			AddCharMap("Y", 89, 89, 89, 89);
			AddCharMap("Yacute", 0, 0, 221, 221);
			AddCharMap("Ydieresis", 0, 217, 159, 152);
			AddCharMap("Z", 90, 90, 90, 90);
			AddCharMap("Zcaron", 0, 0, 142, 153);
			AddCharMap("a", 97, 97, 97, 97);
			AddCharMap("aacute", 0, 135, 225, 225);
			AddCharMap("acircumflex", 0, 137, 226, 226);
			AddCharMap("acute", 194, 171, 180, 180);
			AddCharMap("adieresis", 0, 138, 228, 228);
			AddCharMap("ae", 241, 190, 230, 230);
			AddCharMap("agrave", 0, 136, 224, 224);
			AddCharMap("ampersand", 38, 38, 38, 38);
			AddCharMap("aring", 0, 140, 229, 229);
			AddCharMap("asciicircum", 94, 94, 94, 94);
			AddCharMap("asciitilde", 126, 126, 126, 126);
			AddCharMap("asterisk", 42, 42, 42, 42);
			AddCharMap("at", 64, 64, 64, 64);
			AddCharMap("atilde", 0, 139, 227, 227);
			AddCharMap("b", 98, 98, 98, 98);
			AddCharMap("backslash", 92, 92, 92, 92);
			AddCharMap("bar", 124, 124, 124, 124);
			AddCharMap("braceleft", 123, 123, 123, 123);
			AddCharMap("braceright", 125, 125, 125, 125);
			AddCharMap("bracketleft", 91, 91, 91, 91);
			AddCharMap("bracketright", 93, 93, 93, 93);
			// The accent names "breve", "caron", "dotaccent", "hungarumlaut", "ogonek" and "ring"
			// have Win 0 but PDF codes from 24 to 30, which are below the space character.
			AddCharMap("breve", 198, 249, 0, 24);
			AddCharMap("brokenbar", 0, 0, 166, 166);
			AddCharMap("bullet", 183, 165, 149, 128);
			AddCharMap("c", 99, 99, 99, 99);
			AddCharMap("caron", 207, 255, 0, 25);
			AddCharMap("ccedilla", 0, 141, 231, 231);
			AddCharMap("cedilla", 203, 252, 184, 184);
			AddCharMap("cent", 162, 162, 162, 162);
			AddCharMap("circumflex", 195, 246, 136, 26);
			AddCharMap("colon", 58, 58, 58, 58);
			AddCharMap("comma", 44, 44, 44, 44);
			AddCharMap("copyright", 0, 169, 169, 169);
			AddCharMap("currency", 168, 219, 164, 164);
			AddCharMap("d", 100, 100, 100, 100);
			AddCharMap("dagger", 178, 160, 134, 129);
			AddCharMap("daggerdbl", 179, 224, 135, 130);
			AddCharMap("degree", 0, 161, 176, 176);
			AddCharMap("dieresis", 200, 172, 168, 168);
			AddCharMap("divide", 0, 214, 247, 247);
			AddCharMap("dollar", 36, 36, 36, 36);
			AddCharMap("dotaccent", 199, 250, 0, 27);
			AddCharMap("dotlessi", 245, 245, 0, 154);
			AddCharMap("e", 101, 101, 101, 101);
			AddCharMap("eacute", 0, 142, 233, 233);
			AddCharMap("ecircumflex", 0, 144, 234, 234);
			AddCharMap("edieresis", 0, 145, 235, 235);
			AddCharMap("egrave", 0, 143, 232, 232);
			AddCharMap("eight", 56, 56, 56, 56);
			AddCharMap("ellipsis", 188, 201, 133, 131);
			AddCharMap("emdash", 208, 209, 151, 132);
			AddCharMap("endash", 177, 208, 150, 133);
			AddCharMap("equal", 61, 61, 61, 61);
			AddCharMap("eth", 0, 0, 240, 240);
			AddCharMap("exclam", 33, 33, 33, 33);
			AddCharMap("exclamdown", 161, 193, 161, 161);
			AddCharMap("f", 102, 102, 102, 102);
			AddCharMap("fi", 174, 222, 0, 147);
			AddCharMap("five", 53, 53, 53, 53);
			AddCharMap("fl", 175, 223, 0, 148);
			AddCharMap("florin", 166, 196, 131, 134);
			AddCharMap("four", 52, 52, 52, 52);
			AddCharMap("fraction", 164, 218, 0, 135);
			AddCharMap("g", 103, 103, 103, 103);
			AddCharMap("germandbls", 251, 167, 223, 223);
			AddCharMap("grave", 193, 96, 96, 96);
			AddCharMap("greater", 62, 62, 62, 62);
			AddCharMap("guillemotleft", 171, 199, 171, 171);
			AddCharMap("guillemotright", 187, 200, 187, 187);
			AddCharMap("guilsinglleft", 172, 220, 139, 136);
			AddCharMap("guilsinglright", 173, 221, 155, 137);
			AddCharMap("h", 104, 104, 104, 104);
			AddCharMap("hungarumlaut", 205, 253, 0, 28);
			AddCharMap("hyphen", 45, 45, 45, 45);
			AddCharMap("i", 105, 105, 105, 105);
			AddCharMap("iacute", 0, 146, 237, 237);
			AddCharMap("icircumflex", 0, 148, 238, 238);
			AddCharMap("idieresis", 0, 149, 239, 239);
			AddCharMap("igrave", 0, 147, 236, 236);
			AddCharMap("j", 106, 106, 106, 106);
			AddCharMap("k", 107, 107, 107, 107);
			AddCharMap("l", 108, 108, 108, 108);
			AddCharMap("less", 60, 60, 60, 60);
			AddCharMap("logicalnot", 0, 194, 172, 172);
			AddCharMap("lslash", 248, 0, 0, 155);
			AddCharMap("m", 109, 109, 109, 109);
			AddCharMap("macron", 197, 248, 175, 175);
			// "minus" has only a PDF code, so of the four byte arrays it can only be reached
			// through m_oPdfMap.
			AddCharMap("minus", 0, 0, 0, 138);
			AddCharMap("mu", 0, 181, 181, 181);
			AddCharMap("multiply", 0, 0, 215, 215);
			AddCharMap("n", 110, 110, 110, 110);
			AddCharMap("nine", 57, 57, 57, 57);
			AddCharMap("ntilde", 0, 150, 241, 241);
			AddCharMap("numbersign", 35, 35, 35, 35);
			AddCharMap("o", 111, 111, 111, 111);
			AddCharMap("oacute", 0, 151, 243, 243);
			AddCharMap("ocircumflex", 0, 153, 244, 244);
			AddCharMap("odieresis", 0, 154, 246, 246);
			AddCharMap("oe", 250, 207, 156, 156);
			AddCharMap("ogonek", 206, 254, 0, 29);
			AddCharMap("ograve", 0, 152, 242, 242);
			AddCharMap("one", 49, 49, 49, 49);
			AddCharMap("onehalf", 0, 0, 189, 189);
			AddCharMap("onequarter", 0, 0, 188, 188);
			AddCharMap("onesuperior", 0, 0, 185, 185);
			AddCharMap("ordfeminine", 227, 187, 170, 170);
			AddCharMap("ordmasculine", 235, 188, 186, 186);
			AddCharMap("oslash", 249, 191, 248, 248);
			AddCharMap("otilde", 0, 155, 245, 245);
			AddCharMap("p", 112, 112, 112, 112);
			AddCharMap("paragraph", 182, 166, 182, 182);
			AddCharMap("parenleft", 40, 40, 40, 40);
			AddCharMap("parenright", 41, 41, 41, 41);
			AddCharMap("percent", 37, 37, 37, 37);
			AddCharMap("period", 46, 46, 46, 46);
			AddCharMap("periodcentered", 180, 225, 183, 183);
			AddCharMap("perthousand", 189, 228, 137, 139);
			AddCharMap("plus", 43, 43, 43, 43);
			AddCharMap("plusminus", 0, 177, 177, 177);
			AddCharMap("q", 113, 113, 113, 113);
			AddCharMap("question", 63, 63, 63, 63);
			AddCharMap("questiondown", 191, 192, 191, 191);
			AddCharMap("quotedbl", 34, 34, 34, 34);
			AddCharMap("quotedblbase", 185, 227, 132, 140);
			AddCharMap("quotedblleft", 170, 210, 147, 141);
			AddCharMap("quotedblright", 186, 211, 148, 142);
			AddCharMap("quoteleft", 96, 212, 145, 143);
			AddCharMap("quoteright", 39, 213, 146, 144);
			AddCharMap("quotesinglbase", 184, 226, 130, 145);
			AddCharMap("quotesingle", 169, 39, 39, 39);
			AddCharMap("r", 114, 114, 114, 114);
			AddCharMap("registered", 0, 168, 174, 174);
			AddCharMap("ring", 202, 251, 0, 30);
			AddCharMap("s", 115, 115, 115, 115);
			AddCharMap("scaron", 0, 0, 154, 157);
			AddCharMap("section", 167, 164, 167, 167);
			AddCharMap("semicolon", 59, 59, 59, 59);
			AddCharMap("seven", 55, 55, 55, 55);
			AddCharMap("six", 54, 54, 54, 54);
			AddCharMap("slash", 47, 47, 47, 47);
			AddCharMap("space", 32, 32, 32, 32);
			AddCharMap("sterling", 163, 163, 163, 163);
			AddCharMap("t", 116, 116, 116, 116);
			AddCharMap("thorn", 0, 0, 254, 254);
			AddCharMap("three", 51, 51, 51, 51);
			AddCharMap("threequarters", 0, 0, 190, 190);
			AddCharMap("threesuperior", 0, 0, 179, 179);
			AddCharMap("tilde", 196, 247, 152, 31);
			AddCharMap("trademark", 0, 170, 153, 146);
			AddCharMap("two", 50, 50, 50, 50);
			AddCharMap("twosuperior", 0, 0, 178, 178);
			AddCharMap("u", 117, 117, 117, 117);
			AddCharMap("uacute", 0, 156, 250, 250);
			AddCharMap("ucircumflex", 0, 158, 251, 251);
			AddCharMap("udieresis", 0, 159, 252, 252);
			AddCharMap("ugrave", 0, 157, 249, 249);
			AddCharMap("underscore", 95, 95, 95, 95);
			AddCharMap("v", 118, 118, 118, 118);
			AddCharMap("w", 119, 119, 119, 119);
			AddCharMap("x", 120, 120, 120, 120);
			AddCharMap("y", 121, 121, 121, 121);
			AddCharMap("yacute", 0, 0, 253, 253);
			AddCharMap("ydieresis", 0, 216, 255, 255);
			AddCharMap("yen", 165, 180, 165, 165);
			AddCharMap("z", 122, 122, 122, 122);
			AddCharMap("zcaron", 0, 0, 158, 158);
			AddCharMap("zero", 48, 48, 48, 48);

			#endregion Character Tables

			// Inverts the name table into the four byte-indexed arrays; where two entries share a
			// byte in a column, the one enumerated last keeps the slot.
			foreach (CharMap line in m_oNameLookup.Values)
			{
				// STD is a byte, so it is always a valid index into the 256-slot array.
				m_oStdMap[line.STD] = line;
				m_oWinMap[line.WIN] = line;
				m_oMacMap[line.MAC] = line;
				m_oPdfMap[line.PDF] = line;
			}
		}

		//===================================================================================
		private static void BuildGlyphList()
		{
			// The resource name must match the manifest name of the embedded file exactly,
			// otherwise the loader gets no stream and the type fails to initialise.
			string embenddedResourceName = "Mirilix.GlyphList.gz";

			// The loaded stream is decompressed text; the StreamReader below disposes it when
			// reading ends.
			var stream = FontUtil.LoadEmbeddedZipResource(embenddedResourceName);
			using (var sr = new StreamReader(stream))
			{
				while (true)
				{
					var line = sr.ReadLine();
					// Reading stops at end of stream and also at the first empty line, so any
					// lines after a blank one are never read.
					if (string.IsNullOrEmpty(line))
						break;

					// A line may separate name and code by a comma or a space; only the first two
					// fields are used, so extra fields are ignored.
					var parts = line.Split(new char[] { ',', ' ' });
					var name = parts[0];
					// The code is parsed as hexadecimal, so a field such as "0041" gives 65; a
					// non-hex field throws and stops the type from initialising.
					var value = Convert.ToInt32(parts[1], 16);
					// The indexer keeps the last code for a name that appears more than once in
					// the list.
					m_oGlyphListString[name] = value;
				}
			}

			//Populate m_oGlyphListIndex and m_oGlyphListCollisions.
			foreach (var name in m_oGlyphListString.Keys)
			{
				// Each code ends up in exactly one of three states: unseen, unique in
				// m_oGlyphListIndex, or shared in m_oGlyphListCollisions.
				var unicode = m_oGlyphListString[name];
				// Third and later names for a code are only appended, because the list already
				// holds the earlier names.
				if (m_oGlyphListCollisions.TryGetValue(unicode, out List<string> existing))
				{
					//If in m_oGlyphListCollisions we definitely have the list of collisions.
					existing.Add(name);
				}
				else if (m_oGlyphListIndex.ContainsKey(unicode))
				{
					//If in m_oGlyphListIndex we need to look up the original name, add it and this name at latest to collidingGlyphs,
					//remove the unicode entry from m_oGlyphListIndex and make a new entry in m_oGlyphListCollisions.
					existing = new List<string>();
					// The first name comes from m_oGlyphListIndex, so the list keeps the order in
					// which names were met.
					existing.Add(m_oGlyphListIndex[unicode]);
					existing.Add(name);
					// The code must leave the unique map, so TryLookupGlyph fails for it and
					// callers turn to the collision list instead.
					m_oGlyphListIndex.Remove(unicode);
					m_oGlyphListCollisions[unicode] = existing;
				}
				else
				{
					//Otherwise its unique so far.
					m_oGlyphListIndex[unicode] = name;
				}
			}
		}

		//===================================================================================
		private static void AddCharMap(string pName, byte pSTD, byte pMAC, byte pWIN, byte pPDF)
		{
			// The indexer rather than Add means a repeated name silently replaces the earlier row
			// instead of throwing.
			m_oNameLookup[pName] = new CharMap(pName, pSTD, pMAC, pWIN, pPDF);
		}

		//===================================================================================
		/// <summary>
		/// Checks weather a string is only made up of characters commonly used in western languages.
		/// </summary>
		/// <param name="str">The string to check</param>
		/// <returns>False if none of the specified characters are present in the text to check,
		/// True if one or more are present</returns>
		public static bool ContainsNonWesternUnicodeCharacter(string str)
		{
			// Returns true at the first character whose block is outside the western set; an empty
			// string gives false and a null string throws when foreach reads it.
			foreach (char c in str)
			{
				if (!IsWesternUnicodeCharacter(c))
					return true;
			}
			// Reached only when every character belongs to one of the blocks accepted by
			// IsWesternUnicodeCharacter.
			return false;
		}

		//===================================================================================
		/// <summary>
		/// Checks weather a single character is of a unicode range commonly used for non western language scripts
		/// </summary>
		/// <param name="pChar">Character to check</param>
		/// <returns>True if character is from a western range, False otherwise</returns>
		public static bool IsWesternUnicodeCharacter(char pChar)
		{
			// Each char is classified on its own, so a surrogate half is placed in a surrogate
			// block and counts as non-western.
			var range = LookupUnicodeRange(pChar);
			switch (range)
			{
				case UnicodeRangeEnu.BasicLatin:
				case UnicodeRangeEnu.Latin1Supplement:
				case UnicodeRangeEnu.LatinExtendedA:
				case UnicodeRangeEnu.LatinExtendedB:
				// Cyrillic, Cyrillic Supplement and Hebrew are accepted alongside the Latin blocks
				// and currency symbols; General Punctuation is not, so an em dash counts as
				// non-western.
				case UnicodeRangeEnu.Cyrillic:
				case UnicodeRangeEnu.CyrillicSupplement:
				case UnicodeRangeEnu.Hebrew:
				case UnicodeRangeEnu.CurrencySymbols:
					return true;
				default:
					return false;
			}
		}

		//===================================================================================
		public static int GetUnicodeRangeSize(UnicodeRangeEnu pUnicodeBlock)
		{
			// Relies on the enum value being the array index, as set up in BuildUnicodeBlockInfo.
			int index = (int)pUnicodeBlock;
			// Values past the end of the table are reported through the debug message and give a
			// size of 0 instead of throwing.
			if (index >= m_oUnicodeBlockInfo.Length)
			{
				FontUtil.DebugMessage("CharCatalog", "Unexpected Unicode Rage Identifier");
				return 0;
			}
			// Both bounds are inclusive, hence the +1: BasicLatin gives 0x7F - 0x00 + 1 = 128, and
			// OutOfRange, stored as -1 to -1, gives 1.
			return m_oUnicodeBlockInfo[index].End - m_oUnicodeBlockInfo[index].Start + 1;
		}

		public static UnicodeRangeEnu LookupUnicodeRange(char pChar)
		{
			// A char always lies in 0 to 0xFFFF, so through this overload only the block switch
			// decides the result, never the range check.
			return LookupUnicodeRange((int)pChar);
		}

		//===================================================================================
		/// <summary>
		/// Unicode language subset descriptions plus a list of Unicode blocks in each subset
		/// </summary>
		/// <param name="pCode">The code to lookup in the block list.</param>
		/// <returns></returns>
		/// <seealso cref="http://www.unicode.org/charts/index.html"/>
		public static UnicodeRangeEnu LookupUnicodeRange(int pCode)
		{
			// Code points above the 16-bit range, including supplementary characters passed as
			// full code points, are all reported as OutOfRange.
			if (pCode < 0 || pCode > 0xFFFF)
				return UnicodeRangeEnu.OutOfRange;

			// The lookup first switches on the top hex digit and then, inside most cases, on the
			// second digit, so each code is checked against at most a few thresholds.
			int mask0 = pCode & 0xF000;
			switch (mask0)
			{
				case 0x0000:
					// Example: 0x00E9 has top digits 0 and 0, is not below 128, and so gives
					// Latin1Supplement.
					int mask1 = pCode & 0x0F00;
					switch (mask1)
					{
						case 0x000:
							// The thresholds are decimal code points: 128 is 0x80, 384 below is
							// 0x180, and 592 is 0x250.
							if (pCode < 128) return UnicodeRangeEnu.BasicLatin;
							return UnicodeRangeEnu.Latin1Supplement;

						case 0x100:
							if (pCode < 384) return UnicodeRangeEnu.LatinExtendedA;
							return UnicodeRangeEnu.LatinExtendedB;

						case 0x200:
							if (pCode < 592) return UnicodeRangeEnu.LatinExtendedB;
							if (pCode < 688) return UnicodeRangeEnu.IPAExtensions;
							return UnicodeRangeEnu.SpacingModifierLetters;

						case 0x300:
							if (pCode < 880) return UnicodeRangeEnu.CombiningDiacriticalMarks;
							return UnicodeRangeEnu.GreekAndCoptic;

						case 0x400:
							return UnicodeRangeEnu.Cyrillic;

						case 0x500:
							if (pCode < 1328) return UnicodeRangeEnu.CyrillicSupplement;
							if (pCode < 1424) return UnicodeRangeEnu.Armenian;
							// Example: 0x05D0 is 1488, which is not below 1328 or 1424, so it
							// gives Hebrew.
							return UnicodeRangeEnu.Hebrew;

						case 0x600:
							return UnicodeRangeEnu.Arabic;

						case 0x700:
							if (pCode < 1872) return UnicodeRangeEnu.Syriac;
							if (pCode < 1920) return UnicodeRangeEnu.ArabicSupplement;
							if (pCode < 1984) return UnicodeRangeEnu.Thaana;
							return UnicodeRangeEnu.NKo;

						case 0x800:
							if (pCode < 2112) return UnicodeRangeEnu.Samaritan;
							if (pCode < 2208) return UnicodeRangeEnu.Mandaic;
							return UnicodeRangeEnu.ArabicExtendedA;

						case 0x900:
							if (pCode < 2432) return UnicodeRangeEnu.Devanagari;
							return UnicodeRangeEnu.Bengali;

						case 0xA00:
							if (pCode < 2688) return UnicodeRangeEnu.Gurmukhi;
							return UnicodeRangeEnu.Gujarati;

						case 0xB00:
							if (pCode < 2944) return UnicodeRangeEnu.Oriya;
							return UnicodeRangeEnu.Tamil;

						case 0xC00:
							if (pCode < 3200) return UnicodeRangeEnu.Telugu;
							return UnicodeRangeEnu.Kannada;

						case 0xD00:
							if (pCode < 3456) return UnicodeRangeEnu.Malayalam;
							return UnicodeRangeEnu.Sinhala;

						case 0xE00:
							if (pCode < 3712) return UnicodeRangeEnu.Thai;
							return UnicodeRangeEnu.Lao;

						case 0xF00:
							return UnicodeRangeEnu.Tibetan;
					}
					break;

				case 0x1000:
					int mask2 = pCode & 0x0F00;
					switch (mask2)
					{
						case 0x000:
							if (pCode < 4256) return UnicodeRangeEnu.Myanmar;
							return UnicodeRangeEnu.Georgian;

						case 0x100:
							return UnicodeRangeEnu.HangulJamo;

						case 0x200:
						case 0x300:
							if (pCode < 4992) return UnicodeRangeEnu.Ethiopic;
							if (pCode < 5024) return UnicodeRangeEnu.EthiopicSupplement;
							return UnicodeRangeEnu.Cherokee;

						case 0x400:
						case 0x500:
						case 0x600:
							if (pCode < 5760) return UnicodeRangeEnu.UnifiedCanadianAboriginalSyllabics;
							if (pCode < 5792) return UnicodeRangeEnu.Ogham;
							return UnicodeRangeEnu.Runic;

						case 0x700:
							if (pCode < 5920) return UnicodeRangeEnu.Tagalog;
							if (pCode < 5952) return UnicodeRangeEnu.Hanunoo;
							if (pCode < 5984) return UnicodeRangeEnu.Buhid;
							if (pCode < 6016) return UnicodeRangeEnu.Tagbanwa;
							return UnicodeRangeEnu.Khmer;

						case 0x800:
							if (pCode < 6320) return UnicodeRangeEnu.Mongolian;
							return UnicodeRangeEnu.UnifiedCanadianAboriginalSyllabicsExtended;

						case 0x900:
							if (pCode < 6480) return UnicodeRangeEnu.Limbu;
							if (pCode < 6528) return UnicodeRangeEnu.TaiLe;
							if (pCode < 6624) return UnicodeRangeEnu.NewTaiLue;
							return UnicodeRangeEnu.KhmerSymbols;

						case 0xA00:
							if (pCode < 6688) return UnicodeRangeEnu.Buginese;
							if (pCode < 6832) return UnicodeRangeEnu.TaiTham;
							return UnicodeRangeEnu.CombiningDiacriticalMarksExtended;

						case 0xB00:
							if (pCode < 7040) return UnicodeRangeEnu.Balinese;
							if (pCode < 7104) return UnicodeRangeEnu.Sundanese;
							return UnicodeRangeEnu.Batak;

						case 0xC00:
							if (pCode < 7248) return UnicodeRangeEnu.Lepcha;
							if (pCode < 7296) return UnicodeRangeEnu.OlChiki;
							if (pCode < 7360) return UnicodeRangeEnu.CyrillicExtendedC;
							if (pCode < 7376) return UnicodeRangeEnu.SundaneseSupplement;
							return UnicodeRangeEnu.VedicExtensions;

						case 0xD00:
							if (pCode < 7552) return UnicodeRangeEnu.PhoneticExtensions;
							if (pCode < 7616) return UnicodeRangeEnu.PhoneticExtensionsSupplement;
							return UnicodeRangeEnu.CombiningDiacriticalMarksSupplement;
						case 0xE00:
							return UnicodeRangeEnu.LatinExtendedAdditional;
						case 0xF00:
							return UnicodeRangeEnu.GreekExtended;
					}
					break;

				case 0x2000:
					int mask3 = pCode & 0x0F00;
					switch (mask3)
					{
						case 0x000:
							if (pCode < 8304) return UnicodeRangeEnu.GeneralPunctuation;
							if (pCode < 8352) return UnicodeRangeEnu.SuperscriptsAndSubscripts;
							if (pCode < 8400) return UnicodeRangeEnu.CurrencySymbols;
							return UnicodeRangeEnu.CombiningDiacriticalMarksForSymbols;

						case 0x100:
							if (pCode < 8528) return UnicodeRangeEnu.LetterlikeSymbols;
							if (pCode < 8592) return UnicodeRangeEnu.NumberForms;
							return UnicodeRangeEnu.Arrows;

						case 0x200:
							return UnicodeRangeEnu.MathematicalOperators;

						case 0x300:
							return UnicodeRangeEnu.MiscellaneousTechnical;

						case 0x400:
							if (pCode < 9280) return UnicodeRangeEnu.ControlPictures;
							if (pCode < 9312) return UnicodeRangeEnu.OpticalCharacterRecognition;
							return UnicodeRangeEnu.EnclosedAlphanumerics;

						case 0x500:
							if (pCode < 9600) return UnicodeRangeEnu.BoxDrawing;
							if (pCode < 9632) return UnicodeRangeEnu.BlockElements;
							return UnicodeRangeEnu.GeometricShapes;

						case 0x600:
							return UnicodeRangeEnu.MiscellaneousSymbols;

						case 0x700:
							if (pCode < 10176) return UnicodeRangeEnu.Dingbats;
							if (pCode < 10224) return UnicodeRangeEnu.MiscellaneousMathematicalSymbolsA;
							return UnicodeRangeEnu.SupplementalArrowsA;

						case 0x800:
							return UnicodeRangeEnu.BraillePatterns;

						case 0x900:
							if (pCode < 10624) return UnicodeRangeEnu.SupplementalArrowsB;
							return UnicodeRangeEnu.MiscellaneousMathematicalSymbolsB;

						case 0xA00:
							return UnicodeRangeEnu.SupplementalMathematicalOperators;

						case 0xB00:
							return UnicodeRangeEnu.MiscellaneousSymbolsAndArrows;

						case 0xC00:
							if (pCode < 11360) return UnicodeRangeEnu.Glagolitic;
							if (pCode < 11392) return UnicodeRangeEnu.LatinExtendedC;
							return UnicodeRangeEnu.Coptic;

						case 0xD00:
							if (pCode < 11568) return UnicodeRangeEnu.GeorgianSupplement;
							if (pCode < 11648) return UnicodeRangeEnu.Tifinagh;
							if (pCode < 11744) return UnicodeRangeEnu.EthiopicExtended;
							return UnicodeRangeEnu.CyrillicExtendedA;

						case 0xE00:
							if (pCode < 11904) return UnicodeRangeEnu.SupplementalPunctuation;
							return UnicodeRangeEnu.CJKRadicalsSupplement;

						case 0xF00:
							if (pCode < 12272) return UnicodeRangeEnu.KangxiRadicals;
							return UnicodeRangeEnu.IdeographicDescriptionCharacters;
					}
					break;

				case 0x3000:
					int mask4 = pCode & 0x0F00;
					switch (mask4)
					{
						// The thresholds 12352 and 12448 are 0x3040 and 0x30A0, the starts of
						// Hiragana and Katakana.
						case 0x000:
							if (pCode < 12352) return UnicodeRangeEnu.CJKSymbolsAndPunctuation;
							if (pCode < 12448) return UnicodeRangeEnu.Hiragana;
							return UnicodeRangeEnu.Katakana;

						case 0x100:
							if (pCode < 12592) return UnicodeRangeEnu.Bopomofo;
							if (pCode < 12688) return UnicodeRangeEnu.HangulCompatibilityJamo;
							if (pCode < 12704) return UnicodeRangeEnu.Kanbun;
							if (pCode < 12736) return UnicodeRangeEnu.BopomofoExtended;
							if (pCode < 12784) return UnicodeRangeEnu.CJKStrokes;
							return UnicodeRangeEnu.KatakanaPhoneticExtensions;

						case 0x200:
							return UnicodeRangeEnu.EnclosedCJKLettersAndMonths;

						case 0x300:
							return UnicodeRangeEnu.CJKCompatibility;

						// 0x3400 to 0x3FFF all belong to CJK Unified Ideographs Extension A, which
						// starts at 0x3400, so one default covers the rest of this bucket.
						default:
							return UnicodeRangeEnu.CJKUnifiedIdeographsExtensionA;
					}
				// Extension A continues up to 0x4DBF, so the 0x4000 bucket is split three ways
				// instead of mapping whole to CJKUnifiedIdeographs.
				case 0x4000:
					//Exclude CJK UnifiedIdeographs Extension A in this bucket.
					if (pCode < 0x4DC0) return UnicodeRangeEnu.CJKUnifiedIdeographsExtensionA;
					if (pCode < 0x4E00) return UnicodeRangeEnu.YijingHexagramSymbols;
					return UnicodeRangeEnu.CJKUnifiedIdeographs;

				case 0x5000:
				case 0x6000:
				case 0x7000:
				case 0x8000:
				case 0x9000:
					return UnicodeRangeEnu.CJKUnifiedIdeographs;

				// From 0xA000 up the thresholds are written in hex, matching the block table
				// below.
				case 0xA000:
					int mask5 = pCode & 0x0F00;
					switch (mask5)
					{
						case 0x000:
						case 0x100:
						case 0x200:
						case 0x300:
							return UnicodeRangeEnu.YiSyllables;

						case 0x400:
							if (pCode < 0xA490) return UnicodeRangeEnu.YiSyllables;
							if (pCode < 0xA4D0) return UnicodeRangeEnu.YiRadicals;
							return UnicodeRangeEnu.Lisu;

						case 0x500:
							return UnicodeRangeEnu.Vai;

						case 0x600:
							if (pCode < 0xA640) return UnicodeRangeEnu.Vai;
							if (pCode < 0xA6A0) return UnicodeRangeEnu.CyrillicExtendedB;
							return UnicodeRangeEnu.Bamum;

						case 0x700:
							if (pCode < 0xA720) return UnicodeRangeEnu.ModifierToneLetters;
							return UnicodeRangeEnu.LatinExtendedD;

						case 0x800:
							if (pCode < 0xA830) return UnicodeRangeEnu.SylotiNagri;
							if (pCode < 0xA840) return UnicodeRangeEnu.CommonIndicNumberForms;
							if (pCode < 0xA880) return UnicodeRangeEnu.Phagspa;
							if (pCode < 0xA8E0) return UnicodeRangeEnu.Saurashtra;
							return UnicodeRangeEnu.DevanagariExtended;

						case 0x900:
							if (pCode < 0xA930) return UnicodeRangeEnu.KayahLi;
							if (pCode < 0xA960) return UnicodeRangeEnu.Rejang;
							if (pCode < 0xA980) return UnicodeRangeEnu.HangulJamoExtendedA;
							if (pCode < 0xA9E0) return UnicodeRangeEnu.Javanese;
							return UnicodeRangeEnu.MyanmarExtendedB;

						case 0xA00:
							if (pCode < 0xAA60) return UnicodeRangeEnu.Cham;
							if (pCode < 0xAA80) return UnicodeRangeEnu.MyanmarExtendedA;
							if (pCode < 0xAAE0) return UnicodeRangeEnu.TaiViet;
							return UnicodeRangeEnu.MeeteiMayekExtensions;

						case 0xB00:
							if (pCode < 0xAB30) return UnicodeRangeEnu.EthiopicExtendedA;
							if (pCode < 0xAB70) return UnicodeRangeEnu.LatinExtendedE;
							if (pCode < 0xABC0) return UnicodeRangeEnu.CherokeeSupplement;
							return UnicodeRangeEnu.MeeteiMayek;

						// 0xAC00 to 0xAFFF are the start of Hangul Syllables, which then fill the
						// whole 0xB000 and 0xC000 buckets.
						default:
							return UnicodeRangeEnu.HangulSyllables;
					}

				case 0xB000:
				case 0xC000:
					return UnicodeRangeEnu.HangulSyllables;

				// 0xD800 to 0xDFFF are UTF-16 surrogate code units, so a lone half from a string
				// lands in one of the three surrogate blocks.
				case 0xD000:
					if (pCode < 0xD7B0) return UnicodeRangeEnu.HangulSyllables;
					if (pCode < 0xD800) return UnicodeRangeEnu.HangulJamoExtendedB;
					// 0xDB80 begins the high surrogates that pair into the supplementary private
					// use planes, split out as their own range.
					if (pCode < 0xDB80) return UnicodeRangeEnu.HighSurrogates;
					if (pCode < 0xDC00) return UnicodeRangeEnu.HighPrivateUseSurrogates;
					return UnicodeRangeEnu.LowSurrogates;

				case 0xE000:
					return UnicodeRangeEnu.PrivateUseArea;

				case 0xF000:
					if (pCode < 0xF900) return UnicodeRangeEnu.PrivateUseArea;
					if (pCode < 0xFB00) return UnicodeRangeEnu.CJKCompatibilityIdeographs;
					if (pCode < 0xFB50) return UnicodeRangeEnu.AlphabeticPresentationForms;
					if (pCode < 0xFE00) return UnicodeRangeEnu.ArabicPresentationFormsA;
					if (pCode < 0xFE10) return UnicodeRangeEnu.VariationSelectors;
					if (pCode < 0xFE20) return UnicodeRangeEnu.VerticalForms;
					if (pCode < 0xFE30) return UnicodeRangeEnu.CombiningHalfMarks;
					if (pCode < 0xFE50) return UnicodeRangeEnu.CJKCompatibilityForms;
					if (pCode < 0xFE70) return UnicodeRangeEnu.SmallFormVariants;
					if (pCode < 0xFF00) return UnicodeRangeEnu.ArabicPresentationFormsB;
					if (pCode < 0xFFF0) return UnicodeRangeEnu.HalfwidthAndFullwidthForms;
					return UnicodeRangeEnu.Specials;
			}
			// Only reached when an inner switch finds no case; every top digit has a case, so
			// negative or too-large codes are already handled by the check at the start.
			return UnicodeRangeEnu.OutOfRange;
		}
		/// <summary>
		/// The initialiser runs before the static constructor body, so BuildUnicodeBlockInfo's
		/// array is not reset to null.
		/// </summary>
		private static CodeRange[] m_oUnicodeBlockInfo = null;

		//=======================================================================
		private static void BuildUnicodeBlockInfo()
		{
			// Each enum value indexes its own slot; an enum value without an assignment below
			// keeps the array element's default value.
			m_oUnicodeBlockInfo = new CodeRange[CountUnicodeRanges];

			//									First		Last
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.OutOfRange] = new CodeRange(-1, -1);
			// OutOfRange is stored as -1 to -1 so that it still has an entry and a size of 1; each
			// real block is stored with both of its bounds inclusive.
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.BasicLatin] = new CodeRange(0x0000, 0x007F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.Latin1Supplement] = new CodeRange(0x0080, 0x00FF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.LatinExtendedA] = new CodeRange(0x0100, 0x017F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.LatinExtendedB] = new CodeRange(0x0180, 0x024F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.IPAExtensions] = new CodeRange(0x0250, 0x02AF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.SpacingModifierLetters] = new CodeRange(0x02B0, 0x02FF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.CombiningDiacriticalMarks] = new CodeRange(0x0300, 0x036F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.GreekAndCoptic] = new CodeRange(0x0370, 0x03FF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.Cyrillic] = new CodeRange(0x0400, 0x04FF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.CyrillicSupplement] = new CodeRange(0x0500, 0x052F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.Armenian] = new CodeRange(0x0530, 0x058F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.Hebrew] = new CodeRange(0x0590, 0x05FF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.Arabic] = new CodeRange(0x0600, 0x06FF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.Syriac] = new CodeRange(0x0700, 0x074F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.ArabicSupplement] = new CodeRange(0x0750, 0x077F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.Thaana] = new CodeRange(0x0780, 0x07BF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.NKo] = new CodeRange(0x07C0, 0x07FF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.Samaritan] = new CodeRange(0x0800, 0x083F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.Mandaic] = new CodeRange(0x0840, 0x085F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.ArabicExtendedA] = new CodeRange(0x08A0, 0x08FF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.Devanagari] = new CodeRange(0x0900, 0x097F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.Bengali] = new CodeRange(0x0980, 0x09FF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.Gurmukhi] = new CodeRange(0x0A00, 0x0A7F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.Gujarati] = new CodeRange(0x0A80, 0x0AFF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.Oriya] = new CodeRange(0x0B00, 0x0B7F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.Tamil] = new CodeRange(0x0B80, 0x0BFF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.Telugu] = new CodeRange(0x0C00, 0x0C7F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.Kannada] = new CodeRange(0x0C80, 0x0CFF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.Malayalam] = new CodeRange(0x0D00, 0x0D7F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.Sinhala] = new CodeRange(0x0D80, 0x0DFF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.Thai] = new CodeRange(0x0E00, 0x0E7F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.Lao] = new CodeRange(0x0E80, 0x0EFF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.Tibetan] = new CodeRange(0x0F00, 0x0FFF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.Myanmar] = new CodeRange(0x1000, 0x109F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.Georgian] = new CodeRange(0x10A0, 0x10FF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.HangulJamo] = new CodeRange(0x1100, 0x11FF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.Ethiopic] = new CodeRange(0x1200, 0x137F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.EthiopicSupplement] = new CodeRange(0x1380, 0x139F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.Cherokee] = new CodeRange(0x13A0, 0x13FF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.UnifiedCanadianAboriginalSyllabics] = new CodeRange(0x1400, 0x167F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.Ogham] = new CodeRange(0x1680, 0x169F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.Runic] = new CodeRange(0x16A0, 0x16FF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.Tagalog] = new CodeRange(0x1700, 0x171F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.Hanunoo] = new CodeRange(0x1720, 0x173F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.Buhid] = new CodeRange(0x1740, 0x175F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.Tagbanwa] = new CodeRange(0x1760, 0x177F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.Khmer] = new CodeRange(0x1780, 0x17FF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.Mongolian] = new CodeRange(0x1800, 0x18AF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.UnifiedCanadianAboriginalSyllabicsExtended] = new CodeRange(0x18B0, 0x18FF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.Limbu] = new CodeRange(0x1900, 0x194F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.TaiLe] = new CodeRange(0x1950, 0x197F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.NewTaiLue] = new CodeRange(0x1980, 0x19DF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.KhmerSymbols] = new CodeRange(0x19E0, 0x19FF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.Buginese] = new CodeRange(0x1A00, 0x1A1F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.TaiTham] = new CodeRange(0x1A20, 0x1AAF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.CombiningDiacriticalMarksExtended] = new CodeRange(0x1AB0, 0x1AFF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.Balinese] = new CodeRange(0x1B00, 0x1B7F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.Sundanese] = new CodeRange(0x1B80, 0x1BBF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.Batak] = new CodeRange(0x1BC0, 0x1BFF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.Lepcha] = new CodeRange(0x1C00, 0x1C4F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.OlChiki] = new CodeRange(0x1C50, 0x1C7F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.CyrillicExtendedC] = new CodeRange(0x1C80, 0x1C8F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.SundaneseSupplement] = new CodeRange(0x1CC0, 0x1CCF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.VedicExtensions] = new CodeRange(0x1CD0, 0x1CFF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.PhoneticExtensions] = new CodeRange(0x1D00, 0x1D7F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.PhoneticExtensionsSupplement] = new CodeRange(0x1D80, 0x1DBF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.CombiningDiacriticalMarksSupplement] = new CodeRange(0x1DC0, 0x1DFF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.LatinExtendedAdditional] = new CodeRange(0x1E00, 0x1EFF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.GreekExtended] = new CodeRange(0x1F00, 0x1FFF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.GeneralPunctuation] = new CodeRange(0x2000, 0x206F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.SuperscriptsAndSubscripts] = new CodeRange(0x2070, 0x209F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.CurrencySymbols] = new CodeRange(0x20A0, 0x20CF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.CombiningDiacriticalMarksForSymbols] = new CodeRange(0x20D0, 0x20FF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.LetterlikeSymbols] = new CodeRange(0x2100, 0x214F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.NumberForms] = new CodeRange(0x2150, 0x218F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.Arrows] = new CodeRange(0x2190, 0x21FF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.MathematicalOperators] = new CodeRange(0x2200, 0x22FF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.MiscellaneousTechnical] = new CodeRange(0x2300, 0x23FF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.ControlPictures] = new CodeRange(0x2400, 0x243F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.OpticalCharacterRecognition] = new CodeRange(0x2440, 0x245F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.EnclosedAlphanumerics] = new CodeRange(0x2460, 0x24FF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.BoxDrawing] = new CodeRange(0x2500, 0x257F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.BlockElements] = new CodeRange(0x2580, 0x259F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.GeometricShapes] = new CodeRange(0x25A0, 0x25FF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.MiscellaneousSymbols] = new CodeRange(0x2600, 0x26FF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.Dingbats] = new CodeRange(0x2700, 0x27BF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.MiscellaneousMathematicalSymbolsA] = new CodeRange(0x27C0, 0x27EF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.SupplementalArrowsA] = new CodeRange(0x27F0, 0x27FF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.BraillePatterns] = new CodeRange(0x2800, 0x28FF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.SupplementalArrowsB] = new CodeRange(0x2900, 0x297F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.MiscellaneousMathematicalSymbolsB] = new CodeRange(0x2980, 0x29FF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.SupplementalMathematicalOperators] = new CodeRange(0x2A00, 0x2AFF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.MiscellaneousSymbolsAndArrows] = new CodeRange(0x2B00, 0x2BFF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.Glagolitic] = new CodeRange(0x2C00, 0x2C5F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.LatinExtendedC] = new CodeRange(0x2C60, 0x2C7F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.Coptic] = new CodeRange(0x2C80, 0x2CFF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.GeorgianSupplement] = new CodeRange(0x2D00, 0x2D2F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.Tifinagh] = new CodeRange(0x2D30, 0x2D7F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.EthiopicExtended] = new CodeRange(0x2D80, 0x2DDF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.CyrillicExtendedA] = new CodeRange(0x2DE0, 0x2DFF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.SupplementalPunctuation] = new CodeRange(0x2E00, 0x2E7F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.CJKRadicalsSupplement] = new CodeRange(0x2E80, 0x2EFF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.KangxiRadicals] = new CodeRange(0x2F00, 0x2FDF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.IdeographicDescriptionCharacters] = new CodeRange(0x2FF0, 0x2FFF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.CJKSymbolsAndPunctuation] = new CodeRange(0x3000, 0x303F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.Hiragana] = new CodeRange(0x3040, 0x309F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.Katakana] = new CodeRange(0x30A0, 0x30FF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.Bopomofo] = new CodeRange(0x3100, 0x312F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.HangulCompatibilityJamo] = new CodeRange(0x3130, 0x318F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.Kanbun] = new CodeRange(0x3190, 0x319F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.BopomofoExtended] = new CodeRange(0x31A0, 0x31BF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.CJKStrokes] = new CodeRange(0x31C0, 0x31EF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.KatakanaPhoneticExtensions] = new CodeRange(0x31F0, 0x31FF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.EnclosedCJKLettersAndMonths] = new CodeRange(0x3200, 0x32FF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.CJKCompatibility] = new CodeRange(0x3300, 0x33FF);
			// Extension A spans two top-digit buckets, matching the split classification in
			// LookupUnicodeRange.
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.CJKUnifiedIdeographsExtensionA] = new CodeRange(0x3400, 0x4DBF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.YijingHexagramSymbols] = new CodeRange(0x4DC0, 0x4DFF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.CJKUnifiedIdeographs] = new CodeRange(0x4E00, 0x9FFF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.YiSyllables] = new CodeRange(0xA000, 0xA48F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.YiRadicals] = new CodeRange(0xA490, 0xA4CF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.Lisu] = new CodeRange(0xA4D0, 0xA4FF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.Vai] = new CodeRange(0xA500, 0xA63F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.CyrillicExtendedB] = new CodeRange(0xA640, 0xA69F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.Bamum] = new CodeRange(0xA6A0, 0xA6FF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.ModifierToneLetters] = new CodeRange(0xA700, 0xA71F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.LatinExtendedD] = new CodeRange(0xA720, 0xA7FF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.SylotiNagri] = new CodeRange(0xA800, 0xA82F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.CommonIndicNumberForms] = new CodeRange(0xA830, 0xA83F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.Phagspa] = new CodeRange(0xA840, 0xA87F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.Saurashtra] = new CodeRange(0xA880, 0xA8DF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.DevanagariExtended] = new CodeRange(0xA8E0, 0xA8FF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.KayahLi] = new CodeRange(0xA900, 0xA92F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.Rejang] = new CodeRange(0xA930, 0xA95F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.HangulJamoExtendedA] = new CodeRange(0xA960, 0xA97F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.Javanese] = new CodeRange(0xA980, 0xA9DF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.MyanmarExtendedB] = new CodeRange(0xA9E0, 0xA9FF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.Cham] = new CodeRange(0xAA00, 0xAA5F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.MyanmarExtendedA] = new CodeRange(0xAA60, 0xAA7F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.TaiViet] = new CodeRange(0xAA80, 0xAADF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.MeeteiMayekExtensions] = new CodeRange(0xAAE0, 0xAAFF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.EthiopicExtendedA] = new CodeRange(0xAB00, 0xAB2F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.LatinExtendedE] = new CodeRange(0xAB30, 0xAB6F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.CherokeeSupplement] = new CodeRange(0xAB70, 0xABBF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.MeeteiMayek] = new CodeRange(0xABC0, 0xABFF);
			// Hangul Syllables runs across the 0xA000, 0xB000, 0xC000 and 0xD000 buckets, up to
			// 0xD7AF.
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.HangulSyllables] = new CodeRange(0xAC00, 0xD7AF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.HangulJamoExtendedB] = new CodeRange(0xD7B0, 0xD7FF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.HighSurrogates] = new CodeRange(0xD800, 0xDB7F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.HighPrivateUseSurrogates] = new CodeRange(0xDB80, 0xDBFF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.LowSurrogates] = new CodeRange(0xDC00, 0xDFFF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.PrivateUseArea] = new CodeRange(0xE000, 0xF8FF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.CJKCompatibilityIdeographs] = new CodeRange(0xF900, 0xFAFF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.AlphabeticPresentationForms] = new CodeRange(0xFB00, 0xFB4F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.ArabicPresentationFormsA] = new CodeRange(0xFB50, 0xFDFF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.VariationSelectors] = new CodeRange(0xFE00, 0xFE0F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.VerticalForms] = new CodeRange(0xFE10, 0xFE1F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.CombiningHalfMarks] = new CodeRange(0xFE20, 0xFE2F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.CJKCompatibilityForms] = new CodeRange(0xFE30, 0xFE4F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.SmallFormVariants] = new CodeRange(0xFE50, 0xFE6F);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.ArabicPresentationFormsB] = new CodeRange(0xFE70, 0xFEFF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.HalfwidthAndFullwidthForms] = new CodeRange(0xFF00, 0xFFEF);
			m_oUnicodeBlockInfo[(int)UnicodeRangeEnu.Specials] = new CodeRange(0xFFF0, 0xFFFF);
		}

		/// <summary>
		/// Returns a fraction between 0 and 1 rather than a percentage; the CJK blocks get their
		/// own thresholds and every other range gets 0.50.
		/// </summary>
		public static double MinCoveragePercent(UnicodeRangeEnu pRange)
		{
			// Example: HangulSyllables gives 0.90, Hiragana gives 0.80, and Arabic falls to the
			// default 0.50.
			switch (pRange)
			{
				case UnicodeRangeEnu.CJKUnifiedIdeographsExtensionA:
				case UnicodeRangeEnu.HalfwidthAndFullwidthForms:
					return 0.02;

				case UnicodeRangeEnu.CJKSymbolsAndPunctuation:
				case UnicodeRangeEnu.CJKUnifiedIdeographs:
					return 0.20;

				case UnicodeRangeEnu.Hiragana:
				case UnicodeRangeEnu.Katakana:
					return 0.80;

				case UnicodeRangeEnu.HangulSyllables:
					return 0.90;

				default:
					return 0.50;
			}
		}

		/// <summary>
		/// Built on first access to CJKRanges, not in the static constructor.
		/// </summary>
		private static HashSet<UnicodeRangeEnu> m_oCJKRanges = null;

		public static HashSet<UnicodeRangeEnu> CJKRanges
		{
			get
			{
				// After the first call the same set instance is returned, so a caller that changes
				// it changes what IsCJK reports.
				if (m_oCJKRanges == null)
				{
					m_oCJKRanges = new HashSet<UnicodeRangeEnu>
					{
						UnicodeRangeEnu.Hiragana,
						UnicodeRangeEnu.Katakana,
						UnicodeRangeEnu.HangulSyllables,
						UnicodeRangeEnu.CJKUnifiedIdeographs,
						UnicodeRangeEnu.CJKUnifiedIdeographsExtensionA,
						UnicodeRangeEnu.CJKSymbolsAndPunctuation,
						UnicodeRangeEnu.HalfwidthAndFullwidthForms
					};
				}

				return m_oCJKRanges;
			}
		}


		//=======================================================================
		public static bool IsCJK(char pChar)
		{
			// Counts a char as CJK only if its block is in CJKRanges; Hangul Syllables count, but
			// CJK Compatibility and Bopomofo do not.
			return CJKRanges.Contains(LookupUnicodeRange(pChar));
		}

		//=======================================================================
		//CJK scripts do not use spaces to delimit orthographic words, instead they compress whitespaces
		//assuming that word delimitation is recovered using shape cues and other means. Thus during line break
		//place the line break without whitespace or hyphenation.

		//However this function also converts western multi-line string to one-line.
		public static string MultilineToOneline(string pString)
		{
			// Text is copied in runs between carriage returns, so characters other than '\r' are
			// kept unchanged.
			var newString = new System.Text.StringBuilder();

			//normally newline symbols would be replaced by whitespace, however, this method is designed for CJK texts. 
			//newline symbols are not going to be replaced by whitespace characters.
			int currentIndex = 0;
			// Trimming first removes leading and trailing whitespace, including line breaks at
			// either end, before the interior is scanned.
			pString = pString.Trim();
			// The scan starts at index 1 and stops before the last index, so pString[i - 1] and
			// pString[i + 1] always exist when the neighbours of a '\r' are checked.
			for (int i = 1; i < pString.Length - 1; ++i)
			{
				if (pString[i] == '\r')
				{
					// Appends the run from just after the previous '\r' up to, but not including,
					// this one.
					newString.Append(pString.Substring(currentIndex, i - currentIndex));
					currentIndex = i + 1; //we skip carriage return sbmols.

					// A space replaces the break unless both neighbours are CJK: "ab\rcd" becomes
					// "ab cd", while a break between two Kanji is simply removed.
					if (!IsCJK(pString[i - 1]) || !IsCJK(pString[i + 1]))
						newString.Append(' ');
				}
			}

			// currentIndex stays 0 only when no interior '\r' was found, in which case the trimmed
			// input is returned as it is.
			if (currentIndex != 0)
			{
				newString.Append(pString.Substring(currentIndex));
				return newString.ToString();
			}
			else
				return pString;
		}

		//=======================================================================
		private static HashSet<char> m_oLatinCharSet = null;
		/// <summary>
		/// Built on first access: it holds the 26 upper-case and 26 lower-case ASCII letters plus
		/// the space, 53 characters in all.
		/// </summary>
		public static HashSet<char> LatinCharSet
		{
			get
			{
				if (m_oLatinCharSet != null)
					return m_oLatinCharSet;

				// The set is stored before it is filled, so it is only complete once this getter
				// has run to its end.
				m_oLatinCharSet = new HashSet<char>();
				for (char ch = 'A'; ch <= 'Z'; ch++)
					m_oLatinCharSet.Add(ch);
				for (char ch = 'a'; ch <= 'z'; ch++)
					m_oLatinCharSet.Add(ch);
				m_oLatinCharSet.Add(' ');

				return m_oLatinCharSet;
			}
		}

		//===================================================================================
		/// <summary>
		/// convert all the encoded characters in aString into its equivalent representation (case-preserved)
		/// in Roman characters.
		/// </summary>
		/// <param name="pSource">A string to be normalized.</param>
		/// <returns>Normalized string equivalent to the same representation in Roman characters.</returns>
		public static string NormalizeString(string pSource)
		{
			// Null is passed through rather than throwing; an empty string gives an empty string.
			if (pSource == null)
				return null;

			var sb = new System.Text.StringBuilder();
			// Each char may expand to several, so the result can be longer than the input: the ffi
			// ligature followed by "x" becomes "ffix".
			foreach (var c in pSource)
				sb.Append(NormalizeChar(c));

			return sb.ToString();
		}

		//=======================================================================
		public static string NormalizeChar(char c)
		{
			//converts encoded versions to Roman
			switch (c)
			{
				// en dash, em dash, horizontal bar
				case '–':
				case '—':
				case '―':
					return "-";

				// The double low line becomes a single underscore.
				case '‗':
					return "_";

				// left single quote, right single quote, reversed single quote
				case '‘':
				case '’':
				case '‛':
					return "'";

				// single low quote
				case '‚':
					return ",";

				// left double quote, right double quote, double comma
				case '“':
				case '”':
				case '„':
					return "\"";

				//apostrophe, quotation mark
				case '′':
					// The prime and double prime are mapped to the ASCII apostrophe and quotation
					// mark in the same way as the curly quotes above.
					return "'";
				case '″':
					return "\"";

				//non-breaking space
				case '\u00A0':
					return " ";

				// ligatures
				case 'ﬀ': return "ff"; //ff 				
				case 'ﬁ': return "fi"; //fi				
				case 'ﬂ': return "fl"; //fl				
				case 'ﬃ': return "ffi"; //f_f_i			
				case 'ﬄ': return "ffl"; //f_f_l			
				case 'ﬅ': return "ft"; //f_t				
				case 'ﬆ': return "st"; //s_t	

				default:
					// Any char without a case, including plain ASCII, is returned as a
					// one-character string, so applying the normalisation twice gives the same
					// text.
					return c.ToString();
			}
		}
	}
}
