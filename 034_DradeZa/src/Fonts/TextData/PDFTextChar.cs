/*
 * Holds one decoded character of a text command, linked to its neighbours through Previous and
 * Next, with its advance (DeltaX), the spacing applied before it and its glyph width. The
 * constructor sorts the character into flag bits, and it may also flag the command's Last char as
 * a phantom space when the gap before this char is wider than half a space. Horizontal position is
 * not stored: it is recomputed by walking the command's chain from its first char, so it follows
 * later changes to spacing or advances. Bounds, cursor lines and PDF-space metrics are built in
 * text space and then transformed by the command's text render matrix. Glyphs and byte lengths
 * come from the font item, using the original encoded code when one is present and the Unicode
 * char otherwise.
 */
using System;
using System.Text;
using DradeZa.Fonts.TextData.TextCommand;
using Mirilix.Fonts;
using Mirilix.Core.Graphics;
using DradeZa.Util;
using DradeZa.PDFTypes.Extended;

namespace DradeZa.Fonts.TextData
{
    public class PDFTextChar
    {
        /// <summary>
        /// Flags, so one char can carry several types; a char sorted as Space by its own
        /// constructor can later have PhantomSpace ORed in by the next char's constructor.
        /// </summary>
        [Flags]
        public enum SpecialCharTypeEnu : byte
        {
            Space = 0x1,
            Hypen = 0x2,
            EndOfLine = 0x4,
            Punctuation = 0x8,
            PhantomSpace = 0x10,
            Tab = 0x20
        }

        /// <summary>
        /// Owning command; its Chars list, font item and text render matrix feed offsets, glyph
        /// lookup, byte length and every transformed geometry.
        /// </summary>
        protected APDFTextCommand m_oCommand;
        private PDFTextChar m_oPrevious;
        private PDFTextChar m_oNext;
        private CharCodeInfo m_oCharCodeInfo;
        /// <summary>
        /// Advance in text-space units already divided by font size (see UpdateDeltaX); OffsetX
        /// sums it with Spacing for every earlier char.
        /// </summary>
        protected float m_fDeltaX;
        protected float m_fSpacing;
        protected float m_fWidth;
        private bool m_bSelected;
        private SpecialCharTypeEnu m_eSpecialType;
        /// <summary>
        /// Cached glyph filled lazily by Glyph and reset to null whenever the char code or font
        /// lookup may change.
        /// </summary>
        private IGlyph m_oGlyph;

        /// <summary>
        /// Each Is* property tests one bit, so it is true even when other flags are set as well.
        /// </summary>
        public bool IsEOL
        {
            get
            {
                return (SpecialType & SpecialCharTypeEnu.EndOfLine) == SpecialCharTypeEnu.EndOfLine;
            }
        }

        public bool IsSpace
        {
            get
            {
                return (SpecialType & SpecialCharTypeEnu.Space) == SpecialCharTypeEnu.Space;
            }
        }

        public bool IsPhantomSpace
        {
            get
            {
                return (SpecialType & SpecialCharTypeEnu.PhantomSpace) == SpecialCharTypeEnu.PhantomSpace;
            }
        }

        public bool IsHyphen
        {
            get
            {
                return (this.SpecialType & SpecialCharTypeEnu.Hypen) == SpecialCharTypeEnu.Hypen;
            }
        }

        public bool IsPunctuation
        {
            get
            {
                return (SpecialType & SpecialCharTypeEnu.Punctuation) == SpecialCharTypeEnu.Punctuation;
            }
        }

        public bool IsTab
        {
            get
            {
                return (SpecialType & SpecialCharTypeEnu.Tab) == SpecialCharTypeEnu.Tab;
            }
        }

        /// <summary>
        /// Besides storing values, the constructor reads pCommand.Last and may OR PhantomSpace into
        /// that char, not into this one.
        /// </summary>
        internal PDFTextChar(APDFTextCommand pCommand, CharCodeInfo pCodeInfo, float pDeltaX, float pSpacing, float pWidth)
        {
            m_oCommand = pCommand;
            m_oPrevious = null;
            m_oNext = null;
            m_oCharCodeInfo = pCodeInfo;
            m_fDeltaX = pDeltaX;
            m_fSpacing = pSpacing;
            m_fWidth = pWidth;
            m_bSelected = false;

            var str = this.Unicode;
            if (str.Length == 1)
            {
                var ch = str[0];

                switch (ch)
                {
                    // Tab is mapped to Space here; the Tab flag is not set anywhere in this
                    // constructor and can only come through the SpecialType setter.
                    case '\t':   // CharCode:    9
                    case ' ':    // CharCode:   32
                    // Non-breaking space also counts as Space, so it acts as a word break.
                    case '\u00A0':   // CharCode: 160 Non-breaking space
                        m_eSpecialType = SpecialCharTypeEnu.Space;
                        break;

                    case '-':    // CharCode:   45
                        m_eSpecialType = SpecialCharTypeEnu.Hypen;
                        break;

                    // Listed by hand because char.IsPunctuation is false for these math-symbol
                    // characters.
                    case '<':    // CharCode:   60  (less than)
                    case '>':    // CharCode:   62  (greater than)
                    case '|':   // CharCode: 124
                        m_eSpecialType = SpecialCharTypeEnu.Punctuation;
                        break;

                    default:
                        // '_' is not considered punctuation for stripping purposes
                        if (char.IsPunctuation(ch) && ch != '_')
                        {
                            m_eSpecialType = SpecialCharTypeEnu.Punctuation;
                        }
                        else if (char.IsWhiteSpace(ch))
                        {
                            m_eSpecialType = SpecialCharTypeEnu.Space;
                        }
                        else
                        {
                            m_eSpecialType = (SpecialCharTypeEnu)0;
                        }

                        break;
                }
            }

            // Example: if GetSpaceWidth returns 0.25 and pSpacing is 0.15, then 0.15 > 0.125 and
            // the last char gets PhantomSpace; with 0.1 nothing changes. No flag is set when
            // either side is a literal space, because a real space already separates them.
            if (pSpacing > 0)
            {
                var fSpaceWidth = pCommand.GetSpaceWidth(pWidth);

                if (pSpacing > fSpaceWidth / 2)
                {
                    var oLastChar = pCommand.Last;
                    if ((oLastChar != null) && (oLastChar.Unicode != " ") && (str != " "))
                    {
                        oLastChar.SpecialType = (oLastChar.SpecialType | SpecialCharTypeEnu.PhantomSpace);
                    }
                }
            }
            m_oGlyph = null;
        }

        /// <summary>
        /// Swaps in a Unicode-only CharCodeInfo, so Glyph, ByteLength and GetEncodedString then go
        /// through the font's Unicode lookups. The special type is not re-derived for the new char.
        /// </summary>
        internal void ReplaceChar(char pChar, float pDeltaX, float pSpacing, float pWidth)
        {
            m_oCharCodeInfo = new CharCodeInfo(pChar);
            m_fDeltaX = pDeltaX;
            m_fSpacing = pSpacing;
            m_fWidth = pWidth;
            m_oGlyph = null;
        }

        #region Rawthing

        /// <summary>
        /// Command that this Character belongs to.
        /// </summary>
        public APDFTextCommand TextCommand
        {
            get { return m_oCommand; }
            internal set { m_oCommand = value; }
        }

        /// <summary>
        /// Previous character to this one.
        /// </summary>
        public PDFTextChar Previous
        {
            get { return m_oPrevious; }
            internal set { m_oPrevious = value; }
        }

        /// <summary>
        /// Next character to this one.
        /// </summary>
        public PDFTextChar Next
        {
            get { return m_oNext; }
            internal set { m_oNext = value; }
        }

        /// <summary>
        /// Unicode text of this Char.
        /// </summary>
        public string Unicode
        {
            get { return new string(m_oCharCodeInfo.UnicodeChar, 1); }
        }

        /// <summary>
        /// Char character of this char
        /// </summary>
        public char Char
        {
            get { return m_oCharCodeInfo.UnicodeChar; }
        }

        /// <summary>
        /// Location of this char
        /// </summary>
        public virtual BBPointF Location
        {
            // Y is 0 in the command's text space; GetBounds spans descent to ascent around that
            // line.
            get { return new BBPointF(OffsetX, 0f); }
        }

        /// <summary>
        /// Location of this char's center
        /// </summary>
        public virtual BBPointF CenterLocation
        {
            // Vertical center is half the font height, not half the ascent-to-descent span used by
            // GetBounds.
            get { return new BBPointF(OffsetX + m_fWidth / 2f, TextCommand.FontItem.GetHeight() / 2f); }
        }

        /// <summary>
        /// Current horizontal offset of this char.  This will change when the character is updated.
        /// </summary>
        public virtual float OffsetX
        {
            // Sums Spacing + DeltaX of every char before this one, then adds this char's own
            // Spacing. Example: A (spacing 0, dx 0.5), B (0.1, 0.6), C (spacing 0.2) gives C an
            // offset of 0.5 + 0.7 + 0.2 = 1.4. The cost grows with the char's position in the
            // chain.
            get
            {
                var fOffsetX = 0f;

                // An empty list returns 0 instead of indexing Chars[0].
                if (m_oCommand.Chars.Count == 0)
                {
                    return 0f;
                }

                // If this char is not reachable from Chars[0], the loop ends at null and the
                // result is the whole chain's sum plus this char's Spacing.
                for (PDFTextChar oCurrentChar = m_oCommand.Chars[0]; !ReferenceEquals(oCurrentChar, this) && oCurrentChar != null; oCurrentChar = oCurrentChar.Next)
                {
                    fOffsetX += oCurrentChar.Spacing + oCurrentChar.m_fDeltaX;
                }

                fOffsetX += Spacing;

                return fOffsetX;
            }
        }

        /// <summary>
        /// Width of character based on font info used to display text.  
        /// This, combined with font info, is used to recalculate a character's 
        /// off-set x.  This assumes there is no other Char spacing involved.
        /// </summary>
        public float DeltaX { get { return m_fDeltaX; } }

        // Recalculates the DeltaX (local to char) of this character based off of 
        // the current Text State.
        //
        // Note, because the character spacing and word spacing is added in-between 
        // characters, the character spacing is applied one time for every character, 
        // and the word spacing is applied to every space character.
        internal virtual void UpdateDeltaX(float pFontSize, float pCharSpace, float pWordSpace)
        {
            // Word spacing applies only to a one-byte code whose char is ' '. Example: width 0.5,
            // size 10, charSpace 1, wordSpace 2 for such a space gives (5 + 1 + 2) / 10 = 0.8. A
            // zero font size gives an infinite or NaN float rather than an exception.
            var fWordAdd = 0f;

            if (ByteLength == 1 && (m_oCharCodeInfo.UnicodeChar == ' '))
            {
                fWordAdd = pWordSpace;
            }

            m_fDeltaX = ((m_fWidth * pFontSize) + pCharSpace + fWordAdd) / pFontSize;
        }

        /// <summary>
        /// Special handling field set by the Text State Operator in a 
        /// PDF page declaring the character spacing that is 
        /// added per character.
        /// </summary>
        public float Spacing
        {
            get { return m_fSpacing; }
            internal set { m_fSpacing = value; }
        }

        internal IGlyph Glyph
        {
            get
            {
                // Resolved once and then cached; the original encoded value is preferred over the
                // Unicode char.
                if (m_oGlyph == null)
                {
                    m_oGlyph = m_oCharCodeInfo.OriginalEncodedValue.HasValue
                        ? m_oCommand.FontItem.GetGlyf(m_oCharCodeInfo.OriginalEncodedValue.Value)
                        : m_oCommand.FontItem.GetGlyfFromUnicode(m_oCharCodeInfo.UnicodeChar);
                }
                return m_oGlyph;
            }
        }

        internal void ClearGlyph()
        {
            m_oGlyph = null;
        }

        /// <summary>
        /// MSDN: Number of bytes required for this code. Corresponds to PDF character code or possible value for Unicode conversion.
        /// </summary>
        public int ByteLength
        {
            get
            {
                // Not cached, so each call queries the font item again.
                return m_oCharCodeInfo.OriginalEncodedValue.HasValue
                    ? m_oCommand.FontItem.GetByteLength(m_oCharCodeInfo.OriginalEncodedValue.Value)
                    : m_oCommand.FontItem.GetByteLengthFromUnicode(m_oCharCodeInfo.UnicodeChar);
            }
        }

        /// <summary>
        /// Get the encoded string value based on the passed in byte length for this char.
        /// </summary>
        /// <param name="pByteLength">length of the encoded string in bytes</param>
        /// <returns>return a cstring value with length of the number of bytes passed in</returns>
        public string GetEncodedString(int pByteLength)
        {
            int iCharCode;
            if (m_oCharCodeInfo.OriginalEncodedValue.HasValue)
            {
                iCharCode = m_oCharCodeInfo.OriginalEncodedValue.Value;
            }
            else
            {
                iCharCode = m_oCommand.FontItem.EncodeUnicode(m_oCharCodeInfo.UnicodeChar);
            }

            // Only the low byte is kept; example: code 0x141 with length 1 gives the char 0x41.
            if (pByteLength == 1)
            {
                return new string((char)(byte)iCharCode, 1);
            }
            else
            {
                var oSB = new StringBuilder();
                for (int i = 0; i < pByteLength; ++i)
                {
                    // Bytes go out high to low, one char per byte. Example: code 0x0102 with
                    // length 2 gives i=0 → 0x01 and i=1 → 0x02; bytes above the requested length
                    // are dropped by the (byte) cast.
                    oSB.Append((char)(byte)(iCharCode >> ((pByteLength - i - 1) * 8)));
                }

                return oSB.ToString();
            }
        }

        /// <summary>
        /// Get the location and width of this char transformed by the text render matrix.
        /// </summary>
        public void GetPDFSpaceMetrics(out BBPointF pLocation, out float pWidth)
        {
            // Transforms the start and end of the width segment, so the returned width includes
            // the matrix's scaling and rotation.
            BBPointF location = Location;
            BBPointF[] points = new BBPointF[2];
            points[0] = location;
            points[1] = new BBPointF(location.X + m_fWidth, location.Y);

            GraphicUtil.TransformPoints(m_oCommand.TextRenderMatrix, points);

            pLocation = points[0];
            pWidth = GraphicUtil.LineLength(points[0], points[1]);
        }

        public float Width
        {
            get { return m_fWidth; }
            internal set { m_fWidth = value; }
        }
        public bool Selected
        {
            get { return m_bSelected; }
            // Setting true notifies the text data; setting false only clears this char's flag.
            set
            {
                m_bSelected = value;
                if (m_bSelected)
                {
                    m_oCommand.PDFTextData.SetTextSelectedFlag();
                }
            }
        }

        public SpecialCharTypeEnu SpecialType
        {
            get { return m_eSpecialType; }
            set { m_eSpecialType = value; }
        }

        public bool AllowsCursorToBeAfter
        {
            get { return this.IsEOL || this.IsPhantomSpace; }
        }

        public bool IsTemporarySpaceCharacter { get; set; }

        #endregion

        /// <summary>
        /// Compares the normalized form of this char with pText at pStartPosition and reports how
        /// many text chars matched through pLength.
        /// </summary>
        public bool Search(string pText, int pStartPosition, out int pLength, bool pCaseSensitive)
        {
            var normalized = CharCatalog.NormalizeString(this.Unicode);
            pLength = normalized.Length;

            // Culture-aware comparison of the substrings only, with case ignored unless
            // pCaseSensitive is true.
            if (string.Compare(pText, pStartPosition, normalized, 0, pLength,
                               pCaseSensitive ? StringComparison.CurrentCulture : StringComparison.CurrentCultureIgnoreCase) == 0)
            {
                // A phantom space, or an EOL char that is neither a space nor CJK, stands for an
                // implied space, so a space in the search text may follow it. Example: phantom "a"
                // against "a b" at 0 gives pLength 2. If the next text char is neither a space nor
                // preceded by '-' at the start position, the match fails.
                bool isPhantomSpace = this.IsPhantomSpace || this.IsEOL && !this.IsSpace && !CharCatalog.IsCJK(this.Char);
                if (isPhantomSpace)
                {
                    var nextPosition = pStartPosition + pLength;
                    if (nextPosition < pText.Length)
                    {
                        if (pText[nextPosition] == ' ')
                        {
                            pLength++;
                            return true;
                        }
                        else if (pText[pStartPosition] == '-')
                        {
                            return true;
                        }
                    }
                    else
                    {
                        // The end of the search text is reached, so the implied space needs no
                        // counterpart.
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }
            return false;
        }

        public virtual BBPointF[] GetBounds()
        {
            // Font ascent and descent are in thousandths of a unit; the box runs from descent up
            // by (ascent − descent) across the char's width.
            var fAscent = TextCommand.FontItem.Ascent / 1000f;
            var fDescent = TextCommand.FontItem.Descent / 1000f;
            var oBound = PDFRectangle.RectangleFToPointFArray(
                new BBRectangleF(OffsetX, fDescent, m_fWidth, fAscent - fDescent));

            GraphicUtil.TransformPoints(m_oCommand.TextRenderMatrix, oBound);
            return oBound;
        }

        public virtual BBPointF[] GetCursor(bool pPhantom)
        {
            var fAscent = TextCommand.FontItem.Ascent / 1000f;
            var fDescent = TextCommand.FontItem.Descent / 1000f;
            // With pPhantom the cursor sits at the char's right edge (offset plus width);
            // otherwise it sits at its left edge, running from ascent to descent.
            var fPhantomWidth = pPhantom ? m_fWidth : 0f;
            var fOffsetX = OffsetX;

            var oLine = new BBPointF[2];
            oLine[0] = new BBPointF(fOffsetX + fPhantomWidth, fAscent);
            oLine[1] = new BBPointF(fOffsetX + fPhantomWidth, fDescent);

            GraphicUtil.TransformPoints(m_oCommand.TextRenderMatrix, oLine);

            return oLine;
        }

        #region Object Override

        public override string ToString()
        {
            return this.Unicode;
        }

        #endregion


        /// <summary>
        /// Keeps only the Unicode char, so later byte-length and encoding lookups go through the
        /// font's Unicode mapping.
        /// </summary>
        public void ClearOriginalEncoding()
        {
            m_oCharCodeInfo = new CharCodeInfo(m_oCharCodeInfo.UnicodeChar);
        }
    }
}
