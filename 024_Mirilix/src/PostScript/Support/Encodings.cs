/*
 * Builds a shared 256-entry array of glyph names for the PostScript StandardEncoding, once, on
 * first use of the class, where the position of each name is the character code it stands for. The
 * static constructor fills it in code order, one Add per code from 0 to 255, and nothing else is
 * computed. The private constructor leaves only the static members usable. Codes without a glyph
 * hold .notdef.
 */
using Mirilix.PostScript.PSTypes;

namespace Mirilix.PostScript.Support
{
	public class Encodings
	{
		#region CLASS CONST
		/// <summary>
		/// The PostScript name of the encoding held in StandardEncoding.
		/// </summary>
		public const string STANDARD_ENCODING = "StandardEncoding";
		#endregion

		#region STATIC MEMBERS
		/// <summary>
		/// Public and not readonly, so it is one array shared by every caller, and a change to an
		/// entry made anywhere is seen everywhere.
		/// </summary>
		public static PSArray StandardEncoding;
		#endregion

		#region CONSTRUCTOR/DECONSTRUCTOR
		/// <summary>
		/// Runs once, before the first access to any static member of Encodings, so
		/// StandardEncoding is filled by the time it is read. The Add calls must stay in this exact
		/// order and number, because each one supplies the next code counting from 0.
		/// </summary>
		static Encodings()
		{
			// The argument 256 equals the count of Add calls that follow, one per code from 0 to
			// 255.
			StandardEncoding = new PSArray(256);

			//
			// Build us the 256 standard encoding's names...
			//
			StandardEncoding.Add(new PSName(".notdef", false));
			// Codes 1 to 31, like code 0 above, are control codes with no glyph, so each gets
			// .notdef.
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			// Code 32, the first printable code; codes 32 to 126 follow the printable ASCII order,
			// one name per code.
			StandardEncoding.Add(new PSName("space", false));
			StandardEncoding.Add(new PSName("exclam", false));
			StandardEncoding.Add(new PSName("quotedbl", false));
			StandardEncoding.Add(new PSName("numbersign", false));
			StandardEncoding.Add(new PSName("dollar", false));
			StandardEncoding.Add(new PSName("percent", false));
			StandardEncoding.Add(new PSName("ampersand", false));
			// Code 39 is quoteright, a curly closing quote, not the straight apostrophe of ASCII;
			// the straight form sits at code 169 as quotesingle.
			StandardEncoding.Add(new PSName("quoteright", false));
			StandardEncoding.Add(new PSName("parenleft", false));
			StandardEncoding.Add(new PSName("parenright", false));
			StandardEncoding.Add(new PSName("asterisk", false));
			StandardEncoding.Add(new PSName("plus", false));
			StandardEncoding.Add(new PSName("comma", false));
			StandardEncoding.Add(new PSName("hyphen", false));
			StandardEncoding.Add(new PSName("period", false));
			StandardEncoding.Add(new PSName("slash", false));
			// Code 48: zero through nine take codes 48 to 57, so digit d sits at 48 + d, for
			// example seven at 55.
			StandardEncoding.Add(new PSName("zero", false));
			StandardEncoding.Add(new PSName("one", false));
			StandardEncoding.Add(new PSName("two", false));
			StandardEncoding.Add(new PSName("three", false));
			StandardEncoding.Add(new PSName("four", false));
			StandardEncoding.Add(new PSName("five", false));
			StandardEncoding.Add(new PSName("six", false));
			StandardEncoding.Add(new PSName("seven", false));
			StandardEncoding.Add(new PSName("eight", false));
			StandardEncoding.Add(new PSName("nine", false));
			StandardEncoding.Add(new PSName("colon", false));
			StandardEncoding.Add(new PSName("semicolon", false));
			StandardEncoding.Add(new PSName("less", false));
			StandardEncoding.Add(new PSName("equal", false));
			StandardEncoding.Add(new PSName("greater", false));
			StandardEncoding.Add(new PSName("question", false));
			StandardEncoding.Add(new PSName("at", false));
			// Code 65: A to Z take codes 65 to 90, so Z lands at 65 + 25 = 90.
			StandardEncoding.Add(new PSName("A", false));
			StandardEncoding.Add(new PSName("B", false));
			StandardEncoding.Add(new PSName("C", false));
			StandardEncoding.Add(new PSName("D", false));
			StandardEncoding.Add(new PSName("E", false));
			StandardEncoding.Add(new PSName("F", false));
			StandardEncoding.Add(new PSName("G", false));
			StandardEncoding.Add(new PSName("H", false));
			StandardEncoding.Add(new PSName("I", false));
			StandardEncoding.Add(new PSName("J", false));
			StandardEncoding.Add(new PSName("K", false));
			StandardEncoding.Add(new PSName("L", false));
			StandardEncoding.Add(new PSName("M", false));
			StandardEncoding.Add(new PSName("N", false));
			StandardEncoding.Add(new PSName("O", false));
			StandardEncoding.Add(new PSName("P", false));
			StandardEncoding.Add(new PSName("Q", false));
			StandardEncoding.Add(new PSName("R", false));
			StandardEncoding.Add(new PSName("S", false));
			StandardEncoding.Add(new PSName("T", false));
			StandardEncoding.Add(new PSName("U", false));
			StandardEncoding.Add(new PSName("V", false));
			StandardEncoding.Add(new PSName("W", false));
			StandardEncoding.Add(new PSName("X", false));
			StandardEncoding.Add(new PSName("Y", false));
			StandardEncoding.Add(new PSName("Z", false));
			StandardEncoding.Add(new PSName("bracketleft", false));
			StandardEncoding.Add(new PSName("backslash", false));
			StandardEncoding.Add(new PSName("bracketright", false));
			StandardEncoding.Add(new PSName("asciicircum", false));
			StandardEncoding.Add(new PSName("underscore", false));
			// Code 96 is quoteleft, the opening curly quote, where ASCII has the grave accent;
			// grave itself is placed at code 193.
			StandardEncoding.Add(new PSName("quoteleft", false));
			// Code 97: a to z take codes 97 to 122, each 32 above its capital, for example a at 97
			// and A at 65.
			StandardEncoding.Add(new PSName("a", false));
			StandardEncoding.Add(new PSName("b", false));
			StandardEncoding.Add(new PSName("c", false));
			StandardEncoding.Add(new PSName("d", false));
			StandardEncoding.Add(new PSName("e", false));
			StandardEncoding.Add(new PSName("f", false));
			StandardEncoding.Add(new PSName("g", false));
			StandardEncoding.Add(new PSName("h", false));
			StandardEncoding.Add(new PSName("i", false));
			StandardEncoding.Add(new PSName("j", false));
			StandardEncoding.Add(new PSName("k", false));
			StandardEncoding.Add(new PSName("l", false));
			StandardEncoding.Add(new PSName("m", false));
			StandardEncoding.Add(new PSName("n", false));
			StandardEncoding.Add(new PSName("o", false));
			StandardEncoding.Add(new PSName("p", false));
			StandardEncoding.Add(new PSName("q", false));
			StandardEncoding.Add(new PSName("r", false));
			StandardEncoding.Add(new PSName("s", false));
			StandardEncoding.Add(new PSName("t", false));
			StandardEncoding.Add(new PSName("u", false));
			StandardEncoding.Add(new PSName("v", false));
			StandardEncoding.Add(new PSName("w", false));
			StandardEncoding.Add(new PSName("x", false));
			StandardEncoding.Add(new PSName("y", false));
			StandardEncoding.Add(new PSName("z", false));
			StandardEncoding.Add(new PSName("braceleft", false));
			StandardEncoding.Add(new PSName("bar", false));
			StandardEncoding.Add(new PSName("braceright", false));
			// Code 126, the last printable ASCII code.
			StandardEncoding.Add(new PSName("asciitilde", false));
			// Codes 127 to 160, thirty-four entries, have no glyph in this encoding.
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			// Code 161 opens the upper half, which holds typographic and accented glyphs at fixed
			// codes with .notdef gaps, for example fi at 174 and fl at 175.
			StandardEncoding.Add(new PSName("exclamdown", false));
			StandardEncoding.Add(new PSName("cent", false));
			StandardEncoding.Add(new PSName("sterling", false));
			StandardEncoding.Add(new PSName("fraction", false));
			StandardEncoding.Add(new PSName("yen", false));
			StandardEncoding.Add(new PSName("florin", false));
			StandardEncoding.Add(new PSName("section", false));
			StandardEncoding.Add(new PSName("currency", false));
			StandardEncoding.Add(new PSName("quotesingle", false));
			StandardEncoding.Add(new PSName("quotedblleft", false));
			StandardEncoding.Add(new PSName("guillemotleft", false));
			StandardEncoding.Add(new PSName("guilsinglleft", false));
			StandardEncoding.Add(new PSName("guilsinglright", false));
			StandardEncoding.Add(new PSName("fi", false));
			StandardEncoding.Add(new PSName("fl", false));
			// Code 176 is a gap between fl at 175 and endash at 177.
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName("endash", false));
			StandardEncoding.Add(new PSName("dagger", false));
			StandardEncoding.Add(new PSName("daggerdbl", false));
			StandardEncoding.Add(new PSName("periodcentered", false));
			// Code 181 is unused, between periodcentered at 180 and paragraph at 182.
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName("paragraph", false));
			StandardEncoding.Add(new PSName("bullet", false));
			StandardEncoding.Add(new PSName("quotesinglbase", false));
			StandardEncoding.Add(new PSName("quotedblbase", false));
			StandardEncoding.Add(new PSName("quotedblright", false));
			StandardEncoding.Add(new PSName("guillemotright", false));
			StandardEncoding.Add(new PSName("ellipsis", false));
			StandardEncoding.Add(new PSName("perthousand", false));
			// Codes 190 and 192 are gaps on either side of questiondown at 191.
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName("questiondown", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			// Codes 193 to 207 hold the accents from grave to caron, with gaps at 201 and 204.
			StandardEncoding.Add(new PSName("grave", false));
			StandardEncoding.Add(new PSName("acute", false));
			StandardEncoding.Add(new PSName("circumflex", false));
			StandardEncoding.Add(new PSName("tilde", false));
			StandardEncoding.Add(new PSName("macron", false));
			StandardEncoding.Add(new PSName("breve", false));
			StandardEncoding.Add(new PSName("dotaccent", false));
			StandardEncoding.Add(new PSName("dieresis", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName("ring", false));
			StandardEncoding.Add(new PSName("cedilla", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName("hungarumlaut", false));
			StandardEncoding.Add(new PSName("ogonek", false));
			StandardEncoding.Add(new PSName("caron", false));
			// Code 208, emdash, is followed by sixteen unused codes, 209 to 224.
			StandardEncoding.Add(new PSName("emdash", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			// Code 225: the capitals here sit 16 codes below their lowercase forms, for example AE
			// 225 and ae 241, or OE 234 and oe 250.
			StandardEncoding.Add(new PSName("AE", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			// Code 227; codes 226 and 228 to 231 on either side are unused.
			StandardEncoding.Add(new PSName("ordfeminine", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			// Codes 232 and 233, 16 below lslash at 248 and oslash at 249.
			StandardEncoding.Add(new PSName("Lslash", false));
			StandardEncoding.Add(new PSName("Oslash", false));
			StandardEncoding.Add(new PSName("OE", false));
			// Code 235, followed by unused codes 236 to 240.
			StandardEncoding.Add(new PSName("ordmasculine", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			// Code 241, 16 above AE at 225.
			StandardEncoding.Add(new PSName("ae", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			// Code 245, with unused codes 242 to 244 before it and 246 to 247 after it.
			StandardEncoding.Add(new PSName("dotlessi", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName("lslash", false));
			StandardEncoding.Add(new PSName("oslash", false));
			StandardEncoding.Add(new PSName("oe", false));
			// Code 251, the last named glyph; codes 252 to 255 are unused, which brings the total
			// to 256 entries.
			StandardEncoding.Add(new PSName("germandbls", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
			StandardEncoding.Add(new PSName(".notdef", false));
		}

		/// <summary>
		/// Private so that no instance can be created; the class is used only through its static
		/// members.
		/// </summary>
		private Encodings()
		{
		}
		#endregion
	}
}
