// TrueType 'post' table reader: 033's TTFont (compiled in the core) and 034's TTEncoding / TrueTypePDFAProcessor
// read the italic angle and look glyphs up by PostScript name. Layout as in the TrueType/OpenType specification
// ('post', versions 1.0, 2.0, 2.5 and 3.0).
using System.Collections.Generic;

namespace Mirilix.Fonts.TrueType.Table
{
    internal class TTPost : ATTTable
    {
        // the 258 glyph names of the standard Macintosh order (post format 1.0, and indexes below 258 in format 2.0)
        internal static readonly string[] s_StandardGlyphNames = new string[]
        {
            ".notdef", ".null", "nonmarkingreturn", "space", "exclam", "quotedbl", "numbersign", "dollar", "percent", "ampersand",
            "quotesingle", "parenleft", "parenright", "asterisk", "plus", "comma", "hyphen", "period", "slash", "zero",
            "one", "two", "three", "four", "five", "six", "seven", "eight", "nine", "colon",
            "semicolon", "less", "equal", "greater", "question", "at", "A", "B", "C", "D",
            "E", "F", "G", "H", "I", "J", "K", "L", "M", "N",
            "O", "P", "Q", "R", "S", "T", "U", "V", "W", "X",
            "Y", "Z", "bracketleft", "backslash", "bracketright", "asciicircum", "underscore", "grave", "a", "b",
            "c", "d", "e", "f", "g", "h", "i", "j", "k", "l",
            "m", "n", "o", "p", "q", "r", "s", "t", "u", "v",
            "w", "x", "y", "z", "braceleft", "bar", "braceright", "asciitilde", "Adieresis", "Aring",
            "Ccedilla", "Eacute", "Ntilde", "Odieresis", "Udieresis", "aacute", "agrave", "acircumflex", "adieresis", "atilde",
            "aring", "ccedilla", "eacute", "egrave", "ecircumflex", "edieresis", "iacute", "igrave", "icircumflex", "idieresis",
            "ntilde", "oacute", "ograve", "ocircumflex", "odieresis", "otilde", "uacute", "ugrave", "ucircumflex", "udieresis",
            "dagger", "degree", "cent", "sterling", "section", "bullet", "paragraph", "germandbls", "registered", "copyright",
            "trademark", "acute", "dieresis", "notequal", "AE", "Oslash", "infinity", "plusminus", "lessequal", "greaterequal",
            "yen", "mu", "partialdiff", "summation", "product", "pi", "integral", "ordfeminine", "ordmasculine", "Omega",
            "ae", "oslash", "questiondown", "exclamdown", "logicalnot", "radical", "florin", "approxequal", "Delta", "guillemotleft",
            "guillemotright", "ellipsis", "nonbreakingspace", "Agrave", "Atilde", "Otilde", "OE", "oe", "endash", "emdash",
            "quotedblleft", "quotedblright", "quoteleft", "quoteright", "divide", "lozenge", "ydieresis", "Ydieresis", "fraction", "currency",
            "guilsinglleft", "guilsinglright", "fi", "fl", "daggerdbl", "periodcentered", "quotesinglbase", "quotedblbase", "perthousand", "Acircumflex",
            "Ecircumflex", "Aacute", "Edieresis", "Egrave", "Iacute", "Icircumflex", "Idieresis", "Igrave", "Oacute", "Ocircumflex",
            "apple", "Ograve", "Uacute", "Ucircumflex", "Ugrave", "dotlessi", "circumflex", "tilde", "macron", "breve",
            "dotaccent", "ring", "cedilla", "hungarumlaut", "ogonek", "caron", "Lslash", "lslash", "Scaron", "scaron",
            "Zcaron", "zcaron", "brokenbar", "Eth", "eth", "Yacute", "yacute", "Thorn", "thorn", "minus",
            "multiply", "onesuperior", "twosuperior", "threesuperior", "onehalf", "onequarter", "threequarters", "franc", "Gbreve", "gbreve",
            "Idotaccent", "Scedilla", "scedilla", "Cacute", "cacute", "Ccaron", "ccaron", "dcroat",
        };

        private float m_fItalicAngle;
        private short m_sUnderlinePosition;
        private short m_sUnderlineThickness;
        private uint m_uIsFixedPitch;
        private Dictionary<string, int> m_oNameToGlyph;

        internal TTPost(TTReadStream pReadStream, TTFont.TDE pTde)
          : base(pReadStream, pTde)
        {
            this.ReadTable();
        }

        // degrees counter-clockwise from the vertical (16.16 fixed)
        public float ItalicAngle { get { return m_fItalicAngle; } }
        public short UnderlinePosition { get { return m_sUnderlinePosition; } }
        public short UnderlineThickness { get { return m_sUnderlineThickness; } }
        public bool IsFixedPitch { get { return m_uIsFixedPitch != 0; } }

        // the glyph index named pName, 0 (.notdef) when the table names no such glyph
        public int LookupName(string pName)
        {
            int lIndex;
            if (pName != null && m_oNameToGlyph != null && m_oNameToGlyph.TryGetValue(pName, out lIndex))
                return lIndex;
            return 0;
        }

        private void ReadTable()
        {
            m_oTTStream.Position = (long)m_oTde.Offset;
            uint lVersion = m_oTTStream.ReadULong();
            m_fItalicAngle = m_oTTStream.ReadLong() / 65536f;
            m_sUnderlinePosition = m_oTTStream.ReadShort();
            m_sUnderlineThickness = m_oTTStream.ReadShort();
            m_uIsFixedPitch = m_oTTStream.ReadULong();
            m_oTTStream.ReadULong();    // minMemType42
            m_oTTStream.ReadULong();    // maxMemType42
            m_oTTStream.ReadULong();    // minMemType1
            m_oTTStream.ReadULong();    // maxMemType1

            m_oNameToGlyph = new Dictionary<string, int>();
            if (lVersion == 0x00010000)
            {
                for (int i = 0; i < s_StandardGlyphNames.Length; i++)
                    AddName(s_StandardGlyphNames[i], i);
            }
            else if (lVersion == 0x00020000)
            {
                int lNumGlyphs = m_oTTStream.ReadUShort();
                ushort[] lNameIndex = new ushort[lNumGlyphs];
                int lNumNewNames = 0;
                for (int i = 0; i < lNumGlyphs; i++)
                {
                    lNameIndex[i] = m_oTTStream.ReadUShort();
                    if (lNameIndex[i] >= 258)
                        lNumNewNames = System.Math.Max(lNumNewNames, lNameIndex[i] - 258 + 1);
                }
                // the names past the standard ones follow as Pascal strings (a length byte, then the characters)
                long lEnd = (long)m_oTde.Offset + m_oTde.Length;
                List<string> lNewNames = new List<string>(lNumNewNames);
                while (lNewNames.Count < lNumNewNames && m_oTTStream.Position < lEnd)
                {
                    int lLength = m_oTTStream.ReadUByte();
                    lNewNames.Add(m_oTTStream.ReadString(lLength));
                }
                for (int i = 0; i < lNumGlyphs; i++)
                {
                    int lIdx = lNameIndex[i];
                    if (lIdx < 258)
                        AddName(s_StandardGlyphNames[lIdx], i);
                    else if (lIdx - 258 < lNewNames.Count)
                        AddName(lNewNames[lIdx - 258], i);
                }
            }
            else if (lVersion == 0x00025000)
            {
                // each glyph's name is the standard name at glyph index + a signed offset
                long lEnd = (long)m_oTde.Offset + m_oTde.Length;
                int lNumGlyphs = m_oTTStream.ReadUShort();
                for (int i = 0; i < lNumGlyphs && m_oTTStream.Position < lEnd; i++)
                {
                    int lIdx = i + m_oTTStream.ReadByte();
                    if (lIdx >= 0 && lIdx < 258)
                        AddName(s_StandardGlyphNames[lIdx], i);
                }
            }
            // version 3.0 carries no glyph names
        }

        private void AddName(string pName, int pGlyph)
        {
            // the first glyph that carries a name keeps it
            if (!m_oNameToGlyph.ContainsKey(pName))
                m_oNameToGlyph.Add(pName, pGlyph);
        }
    }
}
