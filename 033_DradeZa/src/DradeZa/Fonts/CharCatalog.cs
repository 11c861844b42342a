/*
 * Maps PostScript glyph names to byte codes in four single-byte tables (the STD, WIN, MAC and PDF
 * columns of CharMap) and to Unicode values, and sorts code points into Unicode blocks. A static
 * constructor fills all of it once. It reads a name-to-Unicode glyph list from an embedded zipped
 * resource, then builds a hand-written table of CharMap entries keyed by name, from which four
 * 256-slot arrays are made for code-to-name lookups. A lookup by Unicode goes Unicode → glyph name
 * (LookupGlyph) → CharMap field. The NoFallback variants return 0 when any step fails, and the
 * others fall back to the low byte of the Unicode value. All state is static and written only
 * during type initialization; after that the public methods only read it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.IO;
using DradeZa.Util;

namespace DradeZa.Fonts
{
	/// <summary>
	/// A host for various char catalogs.
	/// </summary>
	static public class CharCatalog
	{
		#region Data

		/// <summary>
		/// Keyed by glyph name with the default, case-sensitive comparer. Each CharMap holds that
		/// glyph's code in each of the four tables, and 0 means the glyph has no code in that
		/// table.
		/// </summary>
		static private Dictionary<string, CharMap> sCharMaps;
		/// <summary>
		/// Glyph name to Unicode value, parsed from the embedded glyph list by LoadGlyphList.
		/// </summary>
		static private Dictionary<string, int> sGlyphCodes;
		/// <summary>
		/// Unicode value to glyph name, the reverse of sGlyphCodes, built in LoadGlyphList once
		/// every line has been read.
		/// </summary>
		static private Dictionary<int, string> sGlyphNames;
		/// <summary>
		/// These four arrays map a code back to its entry, one slot per byte value, and are filled
		/// at the end of InitCharMaps. Slot 0 of each array receives every entry whose code in that
		/// table is 0, so it holds an arbitrary such entry; this is why the name lookups treat code
		/// 0 as .notdef.
		/// </summary>
		static private CharMap[] sStdMaps = new CharMap[256];
		static private CharMap[] sWinMaps = new CharMap[256];
		static private CharMap[] sMacMaps = new CharMap[256];
		static private CharMap[] sPdfMaps = new CharMap[256];

		#endregion

		/// <summary>
		/// Runs once before any member is first used. The dictionaries are created first because
		/// both load methods write into them. An exception while opening the resource or parsing a
		/// line comes out as a TypeInitializationException and leaves the class unusable for the
		/// rest of the process.
		/// </summary>
		static CharCatalog()
		{
			sCharMaps = new Dictionary<string, CharMap>();
			sGlyphCodes = new Dictionary<string, int>(4281);
			sGlyphNames = new Dictionary<int, string>(4281);
			// InitCharMaps reads neither glyph map, so the two loads do not depend on each other's
			// results.
			LoadGlyphList();
			InitCharMaps();
		}

		/// <summary>
		/// Encodes symbolic Unicode strings (e.g., ZapfDingbats).
		/// </summary>
		/// <remarks>
		/// Symbolic Unicode has different PostScript glyph names than "plain" Unicode.
		/// Other than that, it is just like plain Unicode.
		/// </remarks>
		static public string EncodeSymbolicText(string pText)
		{
			StringBuilder vbuilder = new StringBuilder();
			// Each UTF-16 code unit is handled on its own, so a surrogate half passes through
			// unchanged. An empty input gives an empty string, and a null input throws as the loop
			// starts.
			foreach (char vc in pText)
			{
				// The cast back to char is lossless because EncodeSymbolicChar returns either the
				// original value or a value from 0 to 0xFF; e.g. U+F06C becomes 0x6C.
				vbuilder.Append((char)EncodeSymbolicChar(vc));
			}
			return vbuilder.ToString();
		}

		/// <summary>
		/// Encodes symbolic Unicode strings (e.g., ZapfDingbats).
		/// </summary>
		/// <remarks>
		/// Symbolic Unicode has different PostScript glyph names than "plain" Unicode.
		/// Other than that, it is just like plain Unicode.
		/// </remarks>
		static public int EncodeSymbolicChar(char c)
		{
			int vcode = c;
			// Shifts U+F000..U+F0FF down to 0x00..0xFF, e.g. U+F041 becomes 0x41. Every other
			// character comes back unchanged.
			if (vcode >= 0xf000 && vcode <= 0xf000 + 0xff)
			{
				vcode -= 0xf000;
			}
			return vcode;
		}

		/// <summary>
		/// Encodes the specified system string
		/// into a byte stream compatible with the Windows
		/// code page encoding. Chars that cannot be mapped to
		/// a WinAnsi code are Unicode encoded.
		/// </summary>		
		static public string EncodeStringWinAnsi(string pString)
		{
			StringBuilder vbuilder = new StringBuilder();
			foreach (char vc in pString)
			{
				// Carriage returns are copied as they are rather than looked up, so they keep code
				// 13 whatever the glyph tables hold.
				if (vc == '\r')
				{
					vbuilder.Append(vc);
				}
				else
				{
					// A char converts implicitly to int and not to string, so this calls the
					// public GetWinCode(int) and not the private string overload. Characters that
					// cannot be mapped come back as their low byte.
					int vcode = GetWinCode(vc);
					// Each output char is therefore in 0..255, one per input char. E.g. if U+0416
					// has no glyph name or no WIN code, it comes out as 0x16.
					vbuilder.Append((char)vcode);
				}
			}
			return vbuilder.ToString();
		}

		/// <summary>
		/// Returns how the CharCatalog can map a
		/// particular unicode character an StdEnc byte.
		/// </summary>
		static public byte GetStdCode(string charName)
		{
			CharMap vcm;
			// A null name and an unknown name both give 0, the same value used for glyphs that
			// exist but have no STD code, so callers cannot tell these cases apart.
			if (charName != null && sCharMaps.TryGetValue(charName, out vcm))
			{
				return vcm.STD;
			}
			return 0;
		}

		/// <summary>
		/// Returns the WinAnsi code for the unicode index.
		/// If the code cannot be mapped, returns zero.
		/// </summary>
		static public byte GetWinCodeNoFallback(int pUnicode)
		{
			// A code point missing from the glyph list gives null here, and GetWinCode(string)
			// turns null into 0.
			string vname = LookupGlyph(pUnicode);
			// The table stores this glyph as "Euro" and key comparison is case-sensitive, so the
			// lowercase name is changed before the lookup.
			if (vname == "euro")
			{
				vname = "Euro";
			}
			return GetWinCode(vname);
		}

		/// <summary>
		/// Returns the WinAnsi code for the unicode.
		/// If the code cannot be mapped, returns the unicode mod 256.
		/// </summary>
		static public byte GetWinCode(int pUnicode)
		{
			// Zero also means "not mapped", so a glyph whose WIN code is 0 in the table, such as
			// Euro, takes the fallback too.
			byte vcode = GetWinCodeNoFallback(pUnicode);
			if (vcode > 0)
			{
				return vcode;
			}
			// The cast keeps only the low 8 bits: 0x0416 gives 0x16 and 0x20AC gives 0xAC.
			return (byte)pUnicode;
		}

		/// <summary>
		/// Implements GetCode(string) for WinAnsi.
		/// </summary>
		static private byte GetWinCode(string charName)
		{
			CharMap vcm;
			// Same lookup as GetStdCode but reading the WIN field; e.g. the "bullet" entry gives
			// 165.
			if (charName != null && sCharMaps.TryGetValue(charName, out vcm))
			{
				return vcm.WIN;
			}
			return 0;
		}
		
		/// <summary>
		/// Returns the PDFDocEncoding code for the unicode index.
		/// If the code cannot be mapped, returns the value of the unicode.
		/// </summary>
		static public byte GetPdfCode(int pUnicode)
		{
			// Works like GetWinCode(int) for the PDF column: a 0 from the lookup, whether from a
			// missing name or a 0 in the table, falls back to the low byte of pUnicode.
			byte vcode = GetPdfCodeNoFallback(pUnicode);
			if (vcode > 0)
			{
				return vcode;
			}
			return (byte)pUnicode;
		}

		/// <summary>
		/// Returns the PDFDocEncoding code for the unicode index.
		/// If the code cannot be mapped, returns zero.
		/// </summary>
		static public byte GetPdfCodeNoFallback(int pUnicode)
		{
			// Same path and the same "euro" renaming as GetWinCodeNoFallback, ending in the PDF
			// column.
			string vname = LookupGlyph(pUnicode);
			if (vname == "euro")
			{
				vname = "Euro";
			}
			return GetPdfCode(vname);
		}

		/// <summary>
		/// Implements GetCode(string) for PDFDocEncoding.
		/// </summary>
		static internal byte GetPdfCode(string charName)
		{
			CharMap vcm;
			// Reads the PDF field; e.g. "Euro" gives 160 and "minus" gives 138, and both are 0 in
			// the STD and WIN columns.
			if (charName != null && sCharMaps.TryGetValue(charName, out vcm))
			{
				return vcm.PDF;
			}
			return 0;
		}
		
		/// <summary>
		/// Returns the MacEnc code for the unicode index.
		/// If the code cannot be mapped, returns the value of the unicode.
		/// </summary>
		static public byte GetMacCode(int pUnicode)
		{
			// This method does the name lookup and the fallback itself. A missing name or a MAC
			// value of 0 gives the low byte of pUnicode.
			string vname = LookupGlyph(pUnicode);
			byte vcode = GetMacCode(vname);
			if (vcode > 0)
			{
				return vcode;
			}
			return (byte)pUnicode;
		}

		/// <summary>
		/// Returns the MacEnc code for the char name.
		/// If the code cannot be mapped, returns 0.
		/// </summary>
		static public byte GetMacCode(string charName)
		{
			CharMap vcm;
			// Reads the MAC field; e.g. "Euro" gives 128. Null or unknown names give 0.
			if (charName != null && sCharMaps.TryGetValue(charName, out vcm))
			{
				return vcm.MAC;
			}
			return 0;
		}

		/// <summary>
		/// Returns the PDF character name for the StdEncoding code.
		/// </summary>
		static public string GetStdCharName(byte pStdCode)
		{
			// Slot 0 is shared by every entry that has no STD code, so its Name belongs to an
			// arbitrary such glyph. Testing pStdCode == 0 makes code 0 report .notdef, and so does
			// a slot whose entry has a null Name.
			string vname = sStdMaps[(int)pStdCode].Name;
			if (pStdCode == 0 || vname == null)
			{
				return ".notdef";
			}
			return vname;
		}

		/// <summary>
		/// Returns the PDF character name for the WinAnsi code.
		/// </summary>
		static public string GetWinCharName(byte pWinCode)
		{
			// Code 0 and slots without a name take the branch below instead of returning the
			// stored name.
			string vname = sWinMaps[(int)pWinCode].Name;
			if (pWinCode == 0 || vname == null)
			{
				switch (pWinCode)
				{
					case 0xa0:
						return "space";
					case 0xad:
						return "hyphen";
				}
				// Any other unnamed code above 0x20 is reported as bullet. Codes of 0x20 and
				// below, including 0, give .notdef; e.g. 0 does not match either case and is not
				// above 0x20, so it returns .notdef.
				if (pWinCode > ' ')
				{
					return "bullet";
				}
				return ".notdef";
			}
			return vname;
		}
		
		/// <summary>
		/// Returns the PDF character name for the Mac code.
		/// </summary>
		static public string GetMacCharName(byte pMacCode)
		{
			// As in GetStdCharName, code 0 never reports the arbitrary entry stored in slot 0.
			string vname = sMacMaps[(int)pMacCode].Name;
			if (pMacCode == 0 || vname == null)
			{
				switch (pMacCode)
				{
					case 0xca:
						return "space";
				}
				return ".notdef";
			}
			return vname;
		}

		/// <summary>
		/// Returns the PDF character name for the PDFDocEncoding code.
		/// </summary>
		static public string GetPdfCharName(byte pPdfCode)
		{
			// Same rule as GetStdCharName for the PDF column; e.g. 160 gives "Euro" if no other
			// entry also has PDF code 160.
			string vname = sPdfMaps[(int)pPdfCode].Name;
			if (pPdfCode == 0 || vname == null)
			{
				return ".notdef";
			}
			return vname;
		}

		/// <summary>
		/// Returns the Unicode index for the
		/// specified PS glyph name. The GlyphList.txt fontfile must be present.
		/// </summary>
		static public int LookupGlyph(string pName)
		{
			int vindex;
			// Returns 0 for both null and unknown names, so a result of 0 cannot be told apart
			// from "not found".
			if (pName != null && sGlyphCodes.TryGetValue(pName, out vindex))
			{
				return vindex;
			}
			return 0;
		}

		/// <summary>
		/// Returns the PS glyph name for the
		/// specified Unicode index. The GlyphList.txt fontfile must be present.
		/// </summary>
		static public string LookupGlyph(int pIndex)
		{
			string vname;
			// Reads the reverse map built at load time. Unlike the string overload, a missing
			// value gives null, which the code lookups above pass on and treat as unmapped.
			if (sGlyphNames.TryGetValue(pIndex, out vname))
			{
				return vname;
			}
			return null;
		}

		/// <summary>
		/// Each AddCharMap call gives a name and then its STD, WIN, MAC and PDF codes in that
		/// order, with 0 meaning no code in that table. A new glyph needs only one more call here,
		/// before the loop that builds the arrays.
		/// </summary>
		static private void InitCharMaps()
		{
			AddCharMap("A", 65, 65, 65, 65);
			// E.g. the "AE" row makes GetStdCode("AE") return 225, and makes GetMacCharName(198)
			// return "AE" unless another entry also claims MAC 198.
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
			// Builds the code-to-entry arrays from the finished dictionary, so it must run after
			// every AddCharMap call or the later entries would be missing from the name lookups.
			// When two entries share a code in one table, whichever is enumerated last owns the
			// slot, and slot 0 collects every entry that lacks a code.
			foreach (CharMap vmap in sCharMaps.Values)
			{
				sStdMaps[vmap.STD] = vmap;
				sWinMaps[vmap.WIN] = vmap;
				sMacMaps[vmap.MAC] = vmap;
				sPdfMaps[vmap.PDF] = vmap;
			}
		}
		
		static private void LoadGlyphList()
		{
			// Read the glyph list in the embedded resource
			string vname = "DradeZa.Fonts.GlyphList.zip";
			// The stream comes from PDFUtil.LoadEmbeddedZipResource, and the reader decodes it
			// with StreamReader's default encoding.
			Stream vresource = PDFUtil.LoadEmbeddedZipResource(vname);
			StreamReader vreader = new StreamReader(vresource);
			while (true)
			{
				string vline = vreader.ReadLine();
				// Reading stops at the end of the stream, where ReadLine returns null, or at the
				// first empty line, so anything after a blank line is ignored.
				if (string.IsNullOrEmpty(vline)) break;
				// Each line is split on commas and spaces. The first field is the glyph name and
				// the second a hexadecimal code, e.g. "name,20AC" stores 8364, and any further
				// fields are ignored. A line with one field throws IndexOutOfRangeException, and a
				// second field that is not hex throws FormatException.
				string[] vparts = vline.Split(',', ' ');
				string vglyphName = vparts[0];
				int vindex = Convert.ToInt32(vparts[1], 16);
				// Assigns by key, so a name listed twice keeps its later value instead of
				// throwing.
				sGlyphCodes[vglyphName] = vindex;
			}
			vresource.Close();
			// Runs only after reading ends, so it sees the final values. When several names share
			// one code, they overwrite each other and the name enumerated last is kept.
			foreach (string vglyphName in sGlyphCodes.Keys)
			{
				sGlyphNames[sGlyphCodes[vglyphName]] = vglyphName;
			}
		}

		static private void AddCharMap(string name, byte std, byte win, byte mac, byte pdf)
		{
			// Assigns by key, so a repeated name replaces the earlier entry. The codes are bytes,
			// which keeps each one inside the 256-slot arrays indexed in InitCharMaps.
			sCharMaps[name] = new CharMap(name, std, win, mac, pdf);
		}

		/// <summary>
		/// Returns the unicode range for the character provided
		/// </summary>
		/// <param name="pChar">Character to find unicode range for</param>
		/// <returns>The range the character belongs to</returns>
		static public UnicodeRangeEnu LookupUnicodeRange(char pChar)
		{
			// The char is widened to its UTF-16 code unit, so each half of a surrogate pair is
			// classified on its own as a surrogate block.
			return LookupUnicodeRange((int)pChar);
		}

		/// <summary>
		/// Returns the unicode range for the character provided
		/// </summary>
		/// <param name="pCode">Code of the unicode character to find range for</param>
		/// <returns>The range the character belongs to</returns>
		/// <remarks>http://unicode.org/Public/UNIDATA/Blocks.txt </remarks>
		static public UnicodeRangeEnu LookupUnicodeRange(int pCode)
		{
			// Starts as OutOfRange, which is returned for any value that no branch matches:
			// negatives, values above 0xFFFF, and gaps such as 0x0750–0x077F between Syriac and
			// Thaana or 0xFE00–0xFE1F.
			UnicodeRangeEnu range = UnicodeRangeEnu.OutOfRange;
			// The ten tests after the negative check need only an upper bound, because the blocks
			// up to 0x052F are contiguous and earlier branches have already removed lower values.
			// From Armenian on, each test checks both ends because the chain leaves gaps. E.g.
			// 0x00E9 fails <= 0x007F and matches <= 0x00FF, giving Latin1Supplement.
			if (pCode < 0)
				range = UnicodeRangeEnu.OutOfRange;
			else if (pCode <= 0x007F)
				range = UnicodeRangeEnu.BasicLatin;
			else if (pCode <= 0x00FF)
				range = UnicodeRangeEnu.Latin1Supplement;
			else if (pCode <= 0x017F)
				range = UnicodeRangeEnu.LatinExtendedA;
			else if (pCode <= 0x024F)
				range = UnicodeRangeEnu.LatinExtendedB;
			else if (pCode <= 0x02AF)
				range = UnicodeRangeEnu.IPAExtensions;
			else if (pCode <= 0x02FF)
				range = UnicodeRangeEnu.SpacingModifierLetters;
			else if (pCode <= 0x036F)
				range = UnicodeRangeEnu.CombiningDiacriticalMarks;
			else if (pCode <= 0x03FF)
				range = UnicodeRangeEnu.Greek;
			else if (pCode <= 0x04FF)
				range = UnicodeRangeEnu.Cyrillic;
			else if (pCode <= 0x052F)
				range = UnicodeRangeEnu.CyrillicSupplement;
			else if (pCode >= 0x0530 && pCode <= 0x058F)
				range = UnicodeRangeEnu.Armenian;
			else if (pCode >= 0x0590 && pCode <= 0x05FF)
				range = UnicodeRangeEnu.Hebrew;
			else if (pCode >= 0x0600 && pCode <= 0x06FF)
				range = UnicodeRangeEnu.Arabic;
			else if (pCode >= 0x0700 && pCode <= 0x074F)
				range = UnicodeRangeEnu.Syriac;
			else if (pCode >= 0x0780 && pCode <= 0x07BF)
				range = UnicodeRangeEnu.Thaana;
			else if (pCode >= 0x0900 && pCode <= 0x097F)
				range = UnicodeRangeEnu.Devanagari;
			else if (pCode >= 0x0980 && pCode <= 0x09FF)
				range = UnicodeRangeEnu.Bengali;
			else if (pCode >= 0x0A00 && pCode <= 0x0A7F)
				range = UnicodeRangeEnu.Gurmukhi;
			else if (pCode >= 0x0A80 && pCode <= 0x0AFF)
				range = UnicodeRangeEnu.Gujarati;
			else if (pCode >= 0x0B00 && pCode <= 0x0B7F)
				range = UnicodeRangeEnu.Oriya;
			else if (pCode >= 0x0B80 && pCode <= 0x0BFF)
				range = UnicodeRangeEnu.Tamil;
			else if (pCode >= 0x0C00 && pCode <= 0x0C7F)
				range = UnicodeRangeEnu.Telugu;
			else if (pCode >= 0x0C80 && pCode <= 0x0CFF)
				range = UnicodeRangeEnu.Kannada;
			else if (pCode >= 0x0D00 && pCode <= 0x0D7F)
				range = UnicodeRangeEnu.Malayalam;
			else if (pCode >= 0x0D80 && pCode <= 0x0DFF)
				range = UnicodeRangeEnu.Sinhala;
			else if (pCode >= 0x0E00 && pCode <= 0x0E7F)
				range = UnicodeRangeEnu.Thai;
			else if (pCode >= 0x0E80 && pCode <= 0x0EFF)
				range = UnicodeRangeEnu.Lao;
			else if (pCode >= 0x0F00 && pCode <= 0x0FFF)
				range = UnicodeRangeEnu.Tibetan;
			else if (pCode >= 0x1000 && pCode <= 0x109F)
				range = UnicodeRangeEnu.Myanmar;
			else if (pCode >= 0x10A0 && pCode <= 0x10FF)
				range = UnicodeRangeEnu.Georgian;
			else if (pCode >= 0x1100 && pCode <= 0x11FF)
				range = UnicodeRangeEnu.HangulJamo;
			else if (pCode >= 0x1200 && pCode <= 0x12FF)
				range = UnicodeRangeEnu.Ethiopic;
			else if (pCode >= 0x13A0 && pCode <= 0x13FF)
				range = UnicodeRangeEnu.Cherokee;
			else if (pCode >= 0x1400 && pCode <= 0x167F)
				range = UnicodeRangeEnu.UnifiedCanadianAboriginalSyllabics;
			else if (pCode >= 0x1680 && pCode <= 0x169F)
				range = UnicodeRangeEnu.Ogham;
			else if (pCode >= 0x16A0 && pCode <= 0x16FF)
				range = UnicodeRangeEnu.Runic;
			else if (pCode >= 0x1780 && pCode <= 0x17FF)
				range = UnicodeRangeEnu.Khmer;
			else if (pCode >= 0x1800 && pCode <= 0x18AF)
				range = UnicodeRangeEnu.Mongolian;
			else if (pCode >= 0x1D00 && pCode <= 0x1D7F)
				range = UnicodeRangeEnu.PhoneticExtensions;
			else if (pCode >= 0x1D80 && pCode <= 0x1DBF)
				range = UnicodeRangeEnu.PhoneticExtensionsSupplement;
			else if (pCode >= 0x1DC0 && pCode <= 0x1DFF)
				range = UnicodeRangeEnu.CombiningDiacriticalMarksSupplement;
			else if (pCode >= 0x1E00 && pCode <= 0x1EFF)
				range = UnicodeRangeEnu.LatinExtendedAdditional;
			else if (pCode >= 0x1F00 && pCode <= 0x1FFF)
				range = UnicodeRangeEnu.GreekExtended;
			else if (pCode >= 0x2000 && pCode <= 0x206F)
				range = UnicodeRangeEnu.GeneralPunctuation;
			else if (pCode >= 0x2070 && pCode <= 0x209F)
				range = UnicodeRangeEnu.SuperscriptsAndSubscripts;
			else if (pCode >= 0x20A0 && pCode <= 0x20CF)
				range = UnicodeRangeEnu.CurrencySymbols;
			else if (pCode >= 0x20D0 && pCode <= 0x20FF)
				range = UnicodeRangeEnu.CombiningMarksForSymbols;
			else if (pCode >= 0x2100 && pCode <= 0x214F)
				range = UnicodeRangeEnu.LetterlikeSymbols;
			else if (pCode >= 0x2150 && pCode <= 0x218F)
				range = UnicodeRangeEnu.NumberForms;
			else if (pCode >= 0x2190 && pCode <= 0x21FF)
				range = UnicodeRangeEnu.Arrows;
			else if (pCode >= 0x2200 && pCode <= 0x22FF)
				range = UnicodeRangeEnu.MathematicalOperators;
			else if (pCode >= 0x2300 && pCode <= 0x23FF)
				range = UnicodeRangeEnu.MiscellaneousTechnical;
			else if (pCode >= 0x2400 && pCode <= 0x243F)
				range = UnicodeRangeEnu.ControlPictures;
			else if (pCode >= 0x2440 && pCode <= 0x245F)
				range = UnicodeRangeEnu.OpticalCharacterRecognition;
			else if (pCode >= 0x2460 && pCode <= 0x24FF)
				range = UnicodeRangeEnu.EnclosedAlphanumerics;
			else if (pCode >= 0x2500 && pCode <= 0x257F)
				range = UnicodeRangeEnu.BoxDrawing;
			else if (pCode >= 0x2580 && pCode <= 0x259F)
				range = UnicodeRangeEnu.BlockElements;
			else if (pCode >= 0x25A0 && pCode <= 0x25FF)
				range = UnicodeRangeEnu.GeometricShapes;
			else if (pCode >= 0x2600 && pCode <= 0x26FF)
				range = UnicodeRangeEnu.MiscellaneousSymbols;
			else if (pCode >= 0x2700 && pCode <= 0x27BF)
				range = UnicodeRangeEnu.Dingbats;
			else if (pCode >= 0x2800 && pCode <= 0x28FF)
				range = UnicodeRangeEnu.BraillePatterns;
			else if (pCode >= 0x2C80 && pCode <= 0x2CFF)
				range = UnicodeRangeEnu.Coptic;
			else if (pCode >= 0x2E80 && pCode <= 0x2EFF)
				range = UnicodeRangeEnu.CJKRadicalsSupplement;
			else if (pCode >= 0x2F00 && pCode <= 0x2FDF)
				range = UnicodeRangeEnu.KangxiRadicals;
			else if (pCode >= 0x2FF0 && pCode <= 0x2FFF)
				range = UnicodeRangeEnu.IdeographicDescriptionCharacters;
			else if (pCode >= 0x3000 && pCode <= 0x303F)
				range = UnicodeRangeEnu.CJKSymbolsAndPunctuation;
			else if (pCode >= 0x3040 && pCode <= 0x309F)
				range = UnicodeRangeEnu.Hiragana;
			else if (pCode >= 0x30A0 && pCode <= 0x30FF)
				range = UnicodeRangeEnu.Katakana;
			else if (pCode >= 0x3100 && pCode <= 0x312F)
				range = UnicodeRangeEnu.Bopomofo;
			else if (pCode >= 0x3130 && pCode <= 0x318F)
				range = UnicodeRangeEnu.HangulCompatibilityJamo;
			else if (pCode >= 0x3190 && pCode <= 0x319F)
				range = UnicodeRangeEnu.Kanbun;
			else if (pCode >= 0x31A0 && pCode <= 0x31BF)
				range = UnicodeRangeEnu.BopomofoExtended;
			else if (pCode >= 0x3200 && pCode <= 0x32FF)
				range = UnicodeRangeEnu.EnclosedCJKLettersAndMonths;
			else if (pCode >= 0x3300 && pCode <= 0x33FF)
				range = UnicodeRangeEnu.CJKCompatibility;
			else if (pCode >= 0x3400 && pCode <= 0x4DB5)
				range = UnicodeRangeEnu.CJKUnifiedIdeographsExtensionA;
			else if (pCode >= 0x4E00 && pCode <= 0x9FFF)
				range = UnicodeRangeEnu.CJKUnifiedIdeographs;
			else if (pCode >= 0xA000 && pCode <= 0xA48F)
				range = UnicodeRangeEnu.YiSyllables;
			else if (pCode >= 0xA490 && pCode <= 0xA4CF)
				range = UnicodeRangeEnu.YiRadicals;
			else if (pCode >= 0xA700 && pCode <= 0xA71F)
				range = UnicodeRangeEnu.ModiferToneLetters;
			else if (pCode >= 0xAC00 && pCode <= 0xD7A3)
				range = UnicodeRangeEnu.HangulSyllables;
			else if (pCode >= 0xD800 && pCode <= 0xDB7F)
				range = UnicodeRangeEnu.HighSurrogates;
			else if (pCode >= 0xDB80 && pCode <= 0xDBFF)
				range = UnicodeRangeEnu.HighPrivateUseSurrogates;
			else if (pCode >= 0xDC00 && pCode <= 0xDFFF)
				range = UnicodeRangeEnu.LowSurrogates;
			else if (pCode >= 0xE000 && pCode <= 0xF8FF)
				range = UnicodeRangeEnu.PrivateUse;
			else if (pCode >= 0xF900 && pCode <= 0xFAFF)
				range = UnicodeRangeEnu.CJKCompatibilityIdeographs;
			else if (pCode >= 0xFB00 && pCode <= 0xFB4F)
				range = UnicodeRangeEnu.AlphabeticPresentationForms;
			else if (pCode >= 0xFB50 && pCode <= 0xFDFF)
				range = UnicodeRangeEnu.ArabicPresentationFormsA;
			else if (pCode >= 0xFE20 && pCode <= 0xFE2F)
				range = UnicodeRangeEnu.CombiningHalfMarks;
			else if (pCode >= 0xFE30 && pCode <= 0xFE4F)
				range = UnicodeRangeEnu.CJKCompatibilityForms;
			else if (pCode >= 0xFE50 && pCode <= 0xFE6F)
				range = UnicodeRangeEnu.SmallFormVariants;
			else if (pCode >= 0xFE70 && pCode <= 0xFEFE)
				range = UnicodeRangeEnu.ArabicPresentationFormsB;
			else if (pCode == 0xFEFF)
				range = UnicodeRangeEnu.Specials;
			else if (pCode >= 0xFF00 && pCode <= 0xFFEF)
				range = UnicodeRangeEnu.HalfwidthAndFullwidthForms;
			else if (pCode >= 0xFFF0 && pCode <= 0xFFFF)
				range = UnicodeRangeEnu.Specials;

			// 0xFEFF is matched on its own before the halfwidth block, so both it and
			// 0xFFF0–0xFFFF report Specials.
			return range;
		}
	}
}
