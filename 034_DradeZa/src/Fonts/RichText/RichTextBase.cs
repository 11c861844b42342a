using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Text;
using Mirilix.Core.Graphics;
using Mirilix.Fonts;
using DradeZa.Dependencies;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.RichText.Elements;
using DradeZa.Fonts.RichText.Renderers;


namespace DradeZa.Fonts.RichText
{
    /// <summary>
    /// A char that makes up a RichText string.
    /// </summary>
    public class RTChar
    {
        /// <summary>
        /// The CharType of the RTChar.
        /// </summary>
        public enum CharTypeEnu
        {
            /// <summary>
            /// Used when a new element is started. E.g. when the FONT Element is encountered in the RichText string.
            /// </summary>
            BeginSection,

            /// <summary>
            /// Used for all other RTChars.
            /// </summary>
            Normal,

            // Named by the newer rich text and renderer code, which only compare with them: a char standing for
            // a span between elements, and a char drawn as a section of its own.
            InterstitialSpan, Unique
        }


        #region Members

        private TextElement m_oParent;
        private Char m_cChar;
        private CharTypeEnu m_eCharType;
        private float _textIndent = -1;

        private RTCharFontManager _fontManager;

        #endregion Members


        #region Constructor

        /// <summary>
        /// Line feeds are stored as carriage returns, so later code only has to test for '\r' as a
        /// line break.
        /// </summary>
        internal RTChar(TextElement pTextElement, Char pChar, CharTypeEnu pCharType)
        {
            m_oParent = pTextElement;
            m_cChar = pChar;

            // If this char is a "\n", then make it a "\r"
            if (m_cChar == '\n')
                m_cChar = '\r';

            m_eCharType = pCharType;

            this._fontManager = new RTCharFontManager(this);
        }

        #endregion Constructor


        #region Properties

        /// <summary>
        /// Gets the Char
        /// </summary>
        public Char Char
        {
            get
            {
                // Single-line text shows a stored break as a space; password text masks every
                // character, breaks included, as '*'.
                if (!m_oParent.RichText.Multiline && m_cChar == '\r')
                    return ' ';

                if (m_oParent.RichText.Password)
                    return '*';

                return m_cChar;
            }
            internal set
            {
                m_cChar = value;
            }
        }

        // an internal variant used internally to avoid changing char value in the properties
        internal Char CharRaw
        {
            // Returns the stored character without the multiline and password substitutions that
            // Char applies.
            get { return m_cChar; }
        }

        /// <summary>
        /// Gets the CharType
        /// </summary>
        public CharTypeEnu CharType
        {
            get { return m_eCharType; }
            internal set { m_eCharType = value; }
        }

        /// <summary>
        /// Gets the Width of the Char based upon it's font's metrics.
        /// </summary>
        public float Width
        {
            get
            {
                // The first char of an element carries that element's tab indent as its whole
                // width, in place of the glyph width.
                if (this.TabIndent > 0f)
                    return this.TabIndent;

                float fAdjustedSize = m_oParent.AdjustedFontSize;
                return this.UnitWidth * fAdjustedSize;
            }
        }
        /// <summary>
        /// Gets the Width of the Char based upon it's font's metrics, and using a font size of 1.
        /// </summary>
        public float UnitWidth
        {
            get
            {
                if (this.TabIndent > 0f)
                    return this.TabIndent;

                var oFont = this.RenderingFont;
                PDFFontItem oPDFFontItem = oFont as PDFFontItem;
                if (oPDFFontItem != null)
                {
                    // Type0 fonts are measured through their matching font item rather than the
                    // composite font itself.
                    if (oPDFFontItem.PDFFont.FontType == PDFFont.FontTypeEnu.Type0)
                        oFont = oPDFFontItem.PDFFont.MatchingFontItem;
                }

                int iChar = this.Char;
                // Symbol fonts are measured by the encoded code for the char, not the Unicode
                // value.
                if (oFont.IsSymbol)
                    iChar = CharCatalog.EncodeSymbolicChar(this.Char);

                // Unit width at font size 1; Width multiplies it by the parent's adjusted font
                // size.
                return oFont.Font.GetWidthFromWindows(iChar);
            }
        }
        /// <summary>
        /// Gets the TextElement that dereived this RTChar.
        /// </summary>
        public TextElement Parent
        {
            get { return m_oParent; }
            internal set { m_oParent = value; }
        }
        /// <summary>
        /// Gets the font-item based upon Parent's font-item, and Char's embedding criterion.
        /// </summary>
        public AFontItem RenderingFont
        {
            get
            {
                return _fontManager.Font;
            }
        }

        public AFontItem FallbackFont
        {
            get
            {
                return _fontManager.FallbackFont;
            }
        }

        internal void CascadeFontEmbedUpdate(Dictionary<AFontItem, AFontItem> pFontHash)
        {
            _fontManager.CascadeFontEmbedUpdate(pFontHash);
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// String representation of this object.
        /// </summary>
        /// <returns>String representation of this object</returns>
        public override string ToString()
        {
            return new string(this.Char, 1);
        }

        /// <summary>
        /// Only the first RTChar of its parent element reports the element's tab indent; every
        /// other char reports 0.
        /// </summary>
        public float TabIndent
        {
            get
            {
                if (m_oParent != null && this == m_oParent.FirstRTChar)
                    return m_oParent.TabIndent;
                else
                    return 0f;
            }
        }

        public float TextIndent
        {
            get
            {
                // Cached after the first call; -1 marks not yet computed, so the paragraph walk
                // runs once per char.
                if (_textIndent >= 0f)
                    return _textIndent;

                AElement oParagraphElem = this.Parent;
                // Walks up to the enclosing paragraph; reaching the body first means there is
                // none, and the indent is 0.
                while(oParagraphElem is ParagraphElement == false)
                {
                    oParagraphElem = oParagraphElem.Parent;
                    if (oParagraphElem is BodyElement)
                    {
                        _textIndent = 0f;
                        return _textIndent;
                    }
                }

                RTChar oFirstRTChar = oParagraphElem.FirstRTChar;
                // Only the paragraph's first char gets its text indent.
                if (oFirstRTChar != null && oFirstRTChar == this)
                {
                    _textIndent = oParagraphElem.TextIndent;
                    return _textIndent;
                }

                _textIndent = 0f;
                return _textIndent;
            }
        }

        #endregion


        #region RTCharFontManager


        /// <summary>
        /// Picks the font each RTChar renders with and a fallback font when the parent font lacks
        /// the glyph.
        /// </summary>
        private class RTCharFontManager
        {
            RTChar _rtc;
            AFontItem _lastParentFont;
            AFontItem _fallBackFont;
            Boolean _useFallback;

            /// <summary>
            /// Creates a Manager to Choose the Correct font (and possible fallback font)
            /// </summary>
            /// <param name="pRTC">The Rich text character that this manager manages.</param>
            internal RTCharFontManager(RTChar pRTC)
            {
                _rtc = pRTC;
                _lastParentFont = null;
                _fallBackFont = null;
                _useFallback = false;
            }

            /// <summary>
            /// Gets a fallback font for this character if one was required. this was chosen along with the <see cref="Font">Primary Font</see> (See Remarks).
            /// </summary>
            public AFontItem FallbackFont
            {
                get
                {
                    // we can populate the fallback font ANY time we need to.
                    // the font was already decided by accessing the primary font above.
                    // the required fallback font has to be the same style as the primary, cached in this._lastParentFont.
                    return _fallBackFont;
                }
            }

            /// <summary>
            /// Gets the Primary Font for this RTChar
            /// </summary>
            public AFontItem Font
            {
                get
                {
                    // the parent of this                                                            RTChar will have a font
                    AFontItem oRichTextFont = _rtc.Parent.FontItem;

                    // With no parent font item, Helvetica from the font cache is used and the
                    // glyph test is run against it.
                    if (oRichTextFont == null)
                    {
                        // this happens when a custom (new) (test/***) TextElement was not constructed via the RTL Element.
                        // as such, use the default Blueprint Font.
                        _lastParentFont = PDFFactory.Worker.GetFontCache().Helvetica;
                        _useFallback = !_lastParentFont.HasGlyph(_rtc.Char);
                    }
                    else if (oRichTextFont != _lastParentFont)
                    {
                        // font can change with the same RTLine.
                        // so if it does, we should reset the fallback font.
                        // we cannot check for equality, since font may have changed width from P+italic to arial with the font element.

                        _lastParentFont = oRichTextFont;

                        _useFallback = !oRichTextFont.HasGlyph(_rtc.Char);
                        if (_useFallback)
                            this.ResetFallbackFontIfNotSuitable();
                    }

                    if (!_useFallback)
                    {
                        // font contains the char, use it.
                        return _lastParentFont;
                    }

                    // try to get fallback font.
                    if (_fallBackFont != null)
                    {
                        // there is a fallback font already assigned.
                        // this should're contain the char (base on the work above)
                        // but there may be 2 chars with the same fallback, and b4 assigning the same fallback font to this one, it was checked for glyph.
                        return _fallBackFont;
                    }

                    // all RTCharElements in this RTLine MUST USE THE SAME FONT SIZE (even if there are character types: '\n', and '\s'. (which allows spaces to have the same height even though the font-size is smaller)
                    // this was done in TextElement.InitializeRTCharElements(.)
                    // as such, we can anticipate that the fallback font in the previous RTChar is acceptable.
                    for (int i = 0; i < _rtc.Parent.Count && _rtc.Parent[i] != _rtc; i++)
                    {
                        if (_rtc.Parent[i].FallbackFont != null && _rtc.Parent[i].FallbackFont.HasGlyph(_rtc.Char))
                            return _fallBackFont = _rtc.Parent[i].FallbackFont;
                    }

                    // no previous RTChar (in this RTLine) contains the fallback font. go do the hard work, get the fallback font for this RTChar.
                    AFontItem oFallBackFontItem;

                    // The font cache search runs only when no earlier char's fallback fits.
                    bool bFoundBetterFont = PDFFactory.Worker.GetFontCache().TryFindBetterFont(_lastParentFont, _rtc.Char, out oFallBackFontItem);

                    if (bFoundBetterFont)
                    {
                        // there is a fallback font that contains the char.
                        _fallBackFont = oFallBackFontItem;
                    }
                    else
                    {
                        // we cannot find a font that contains the char. use the original font (who knows, maybe it has a knoccked of an upper+ :o)
                        _fallBackFont = _lastParentFont;
                    }

                    return _fallBackFont;
                }
            }

            /// <summary>
            /// The next char in the RTLine may actually use a different fallback-font since it may not have the same width x Bold x Italic
            /// </summary>
            private void ResetFallbackFontIfNotSuitable()
            {
                // The cached fallback is kept only if it has the glyph and matches the parent font
                // in bold and italic.
                if (_fallBackFont != null && _fallBackFont.HasGlyph(_rtc.Char) && _fallBackFont.Bold == _lastParentFont.Bold && _fallBackFont.Italic == _lastParentFont.Italic)
                    return;

                // not suitable? reset it.
                _fallBackFont = null;
            }

            /// <summary>
            /// Changes a font to embedded (from non-embedded) as specifed in the FontCacheMap.
            /// </summary>
            /// <param name="pFontHash">A new FontCacheMap to use for reference.</param>
            internal void CascadeFontEmbedUpdate(Dictionary<AFontItem, AFontItem> pFontHash)
            {
                // Swaps cached fonts for their replacements in the map; fonts not in the map stay
                // as they are.
                if (_fallBackFont != null && pFontHash.ContainsKey(_fallBackFont))
                    _fallBackFont = pFontHash[_fallBackFont];
                if (_lastParentFont != null && pFontHash.ContainsKey(_lastParentFont))
                    _lastParentFont = pFontHash[_lastParentFont];
            }


        }



        #endregion

    }


    #region RTLine

    /// <summary>
    /// Line of RTChars
    /// </summary>
    public class RTLine : IEnumerable<RTChar>
    {
        private ARTRenderer m_oRenderer;
        private List<RTChar> m_oLine;


        #region RTLine Characteristics members

        /// <summary>
        /// False until the first char is added, so the first char always sets the line metrics even
        /// when it does not begin a section.
        /// </summary>
        private bool m_bCharacteristicsSet;

        private float m_fMaxFontSize;

        private float m_fMaxBBoxY;
        private float m_fMinBBoxY;

        private float m_fMaxAscent;
        private float m_fMinDescent;

        private float m_fMaxLineOffset;

        #endregion RTLine Characteristics members

        private float m_fWidth;
        private float m_fLastCharWidth;


        private BBPointF m_oLocation;


        #region Constructor

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="pRenderer">Renderer</param>
        public RTLine(ARTRenderer pRenderer)
        {
            m_oRenderer = pRenderer;
            m_oLine = new List<RTChar>();

            m_bCharacteristicsSet = false;
            // Every metric starts at -1 as a floor, so the first UpdateCharacteristics call
            // replaces any larger value.
            m_fMaxFontSize    = -1.0f;
            m_fMaxBBoxY       = -1.0f;
            m_fMinBBoxY       = -1.0f;
            // Min values also start at -1, so they only change when a font reports a value below
            // -1.
            m_fMinDescent     = -1.0f;
            m_fMaxAscent      = -1.0f;
            m_fMaxLineOffset  = -1.0f;

            m_fWidth = 0.0f;
            m_fLastCharWidth = 0.0f;

            m_oLocation = BBPointF.Empty;
        }

        #endregion Constructor


        #region Properties
        
        /// <summary>
        /// Gets the total number of chars
        /// </summary>
        public int  Count
        {
            get { return m_oLine.Count; }
        }
        /// <summary>
        /// RTChar at specified index
        /// </summary>
        /// <param name="pIndex">Index</param>
        /// <returns>RTChar at specified index</returns>
        public RTChar this[Int32 pIndex]
        {
            get { return m_oLine[pIndex]; }
        }
        /// <summary>
        /// True, if RTChar is present in list
        /// </summary>
        /// <param name="pChar">Rt Char</param>
        /// <returns>True, if RTChar is present in list.</returns>
        public Boolean Contains(RTChar pChar)
        {
            return m_oLine.Contains(pChar);
        }
        /// <summary>
        /// Checks if the RTLine contains a nonAscii character.
        /// </summary>
        public Boolean ContainsNonAsciiCharacter()
        {
            return m_oLine.Any(c => c.Char > 0x7f);
        }
        /// <summary>
        /// Gets or sets the location of the line.
        /// </summary>
        public BBPointF Location
        {
            get { return m_oLocation; }
            internal set { m_oLocation = value; }
        }
        /// <summary>
        /// Gets or sets the max font size of the line.
        /// </summary>
        public float MaxFontSize
        {
            get { return m_fMaxFontSize; }
            internal set { m_fMaxFontSize = value; }
        }
        public float MaxBBoxY
        {
            get { return m_fMaxBBoxY; }
            internal set { m_fMaxBBoxY = value; }
        }
        public float MinBBoxY
        {
            get { return m_fMinBBoxY; }
            internal set { m_fMinBBoxY = value; }
        }
        /// <summary>
        /// Gets or sets Offset from baseline to top of line.
        /// </summary>
        public float MaxLineOffset
        {
            get { return m_fMaxLineOffset; }
            internal set { m_fMaxLineOffset = value; }
        }
        /// <summary>
        /// Gets or sets height above baseline for rendering the text in the Line.
        /// </summary>
        public float MaxAscent
        {
            get { return m_fMaxAscent; }
            internal set { m_fMaxAscent = value; }
        }
        /// <summary>
        /// Gets or sets height below baseline for rendering the text in the Line.
        /// </summary>
        public float MinDescent
        {
            get { return m_fMinDescent; }
            internal set { m_fMinDescent = value; }
        }
        /// <summary>
        /// Gets the Width of the line using the font characteristics.
        /// </summary>
        /// <param name="pDropTrailingWhiteSpace">Width discarding trailing whitespace, or not.</param>
        /// <returns>Total width of Line.</returns>
        public float GetWidth(Boolean pDropTrailingWhiteSpace)
        {
            if (pDropTrailingWhiteSpace == false)
                return m_fWidth;

            // An empty line returns the full width, which is 0.
            int i = this.Count - 1;
            if (i < 0)
                return m_fWidth;

            char cLast = m_oLine[i].Char;
            // Only the last char is dropped: "ab  " loses the final space's width but keeps the
            // one before it.
            if (cLast == '\r' || cLast == ' ')
                return m_fWidth - m_fLastCharWidth;

            return m_fWidth;
        }
        /// <summary>
        /// Gets the Width of the line using the font characteristics.
        /// </summary>
        /// <param name="pDropTrailingWhiteSpace">Width discarding trailing whitespace, or not.</param>
        /// <returns>Total width of Line.</returns>
        public float GetTotalWidth(Boolean pDropTrailingWhiteSpace)
        {
            // Adds margins, first-line text indent and tab indents to the glyph width.
            return this.GetWidth(pDropTrailingWhiteSpace) + this.PaddingExtraSpace;
        }
        /// <summary>
        /// Gets the Rectangle Bounds.
        /// </summary>
        public BBRectangleF RectangleF
        {
            // Location is the baseline, so the box starts one max font size above it.
            get {return new BBRectangleF(m_oLocation.X, m_oLocation.Y - m_fMaxFontSize, m_fWidth, m_fMaxFontSize);}
        }


        /// <summary>
        /// Left padding for the line.
        /// </summary>
        public float MarginLeft
        {
            get
            {
                if (m_oLine.Count == 0)
                    return 0f;

                return m_oLine[0].Parent.MarginLeft;
            }
        }

        /// <summary>
        /// Right padding for the line.
        /// </summary>
        public float MarginRight
        {
            get
            {
                if (m_oLine.Count == 0)
                    return 0f;

                return m_oLine[0].Parent.MarginRight;
            }
        }

        private float _marginTop = -1f;
        /// <summary>
        /// Top Padding for the line.
        /// </summary>
        public float MarginTop
        {
            get
            {
                // Cached; reset to -1 by ResetLineFormatting after each add, because the first or
                // last char may have changed.
                if (_marginTop >= 0f)
                    return _marginTop;

                if (m_oLine.Count == 0)
                {
                    _marginTop = 0f;
                    return _marginTop;
                }

                AElement oParagraphElem = m_oLine[0].Parent;
                while (oParagraphElem is ParagraphElement == false)
                {
                    oParagraphElem = oParagraphElem.Parent;
                    if (oParagraphElem is BodyElement)
                    {
                        _marginTop = 0f;
                        return _marginTop;
                    }
                }

                RTChar oFirstRTChar = oParagraphElem.FirstRTChar;
                // Top margin applies only when this line starts its paragraph.
                if (oFirstRTChar != null && oFirstRTChar == this[0])
                {
                    _marginTop = oParagraphElem.MarginTop;
                    return _marginTop;
                }

                _marginTop = 0f;
                return _marginTop;
            }
        }

        private float _marginBottom = -1f;
        /// <summary>
        /// Bottom padding for the line.
        /// </summary>
        public float MarginBottom
        {
            get
            {
                if (_marginBottom >= 0f)
                    return _marginBottom;

                if (m_oLine.Count == 0)
                {
                    _marginBottom = 0f;
                    return _marginBottom;
                }

                AElement oParagraphElem = m_oLine[0].Parent;
                while (oParagraphElem is ParagraphElement == false)
                {
                    oParagraphElem = oParagraphElem.Parent;
                    if (oParagraphElem is BodyElement)
                    {
                        _marginBottom = 0f;
                        return _marginBottom;
                    }
                }

                RTChar oLastRTChar = oParagraphElem.LastRTChar;
                RTChar oLastInRTLine = this.Last();
                // A trailing break is skipped so the line still counts as ending the paragraph
                // when the char before the break is the paragraph's last.
                if (oLastInRTLine.Char == '\r' && this.m_oLine.Count > 1) // BDGM-257
                        oLastInRTLine = this.m_oLine[this.m_oLine.Count - 2];


                if (oLastRTChar != null && oLastRTChar == oLastInRTLine)
                {
                    _marginBottom = oParagraphElem.MarginBottom;
                    return _marginBottom;
                }

                _marginBottom = 0f;
                return _marginBottom;
            }
        }

        // only the first line receives this treatment;
        // but we should calculate it for each line, to avoid expensive first line detection.
        private float _textIndent = -1f;
        /// <summary>
        /// Indent for the first line character in the RTLine.
        /// All other RTCharLines will return 0.
        /// </summary>
        public float TextIndent
        {
            get
            {
                if (_textIndent >= 0f)
                    return _textIndent;

                if (m_oLine.Count == 0)
                {
                    _textIndent = 0f;
                    return _textIndent;
                }


                AElement oParagraphElem = m_oLine[0].Parent;
                while(oParagraphElem is ParagraphElement == false)
                {
                    oParagraphElem = oParagraphElem.Parent;
                    if (oParagraphElem is BodyElement)
                    {
                        _textIndent = 0f;
                        return _textIndent;
                    }
                }

                RTChar oFirstRTChar = oParagraphElem.FirstRTChar;
                if (oFirstRTChar != null && oFirstRTChar == this.First())
                {
                    _textIndent = oParagraphElem.TextIndent;
                    return _textIndent;
                }

                _textIndent = 0f;
                return _textIndent;
            }
        }


        private Single _tabIndent = -1f;
        /// <summary>
        /// Sum of tab indents of the chars in the line, cached until ResetLineFormatting clears it
        /// after chars are added.
        /// </summary>
        public Single TabIndents
        {
            get
            {
                if (_tabIndent >= 0f)
                    return _tabIndent;

                if (m_oLine.Count == 0)
                {
                    _tabIndent = 0f;
                    return _tabIndent;
                }

                _tabIndent = 0f;
                foreach (RTChar c in this.m_oLine)
                {
                    _tabIndent += c.TabIndent;
                }


                return _tabIndent;
            }
        }

        /// <summary>
        /// Margin and/or padding for the line introduced via Margin, Padding, Indent Elements
        /// </summary>
        public float PaddingExtraSpace
        {
            get { return this.MarginLeft + this.MarginRight + this.TextIndent + this.TabIndents; }
        }

        /// <summary>
        /// Indent is no longer expected to be available on the previous line. But the Padding/Margings/Or TextIndent may be different.
        /// </summary>
        private void ResetLineFormatting()
        {
            _tabIndent = -1f;
            _marginTop = -1f;
            _marginBottom = -1f;
            _textIndent = -1f;
        }


        #endregion Properties


        #region Methods

        /// <summary>
        /// Add an RTChar to this line.
        /// </summary>
        /// <param name="pChar">RTChar for addition.</param>
        public void Add(RTChar pChar)
        {
            m_oLine.Add(pChar);
            // Metrics are recomputed only at section starts or for the first char, since chars
            // within a section share a font.
            if (pChar.CharType == RTChar.CharTypeEnu.BeginSection || !m_bCharacteristicsSet)
                this.UpdateCharacteristics(pChar);

            // Remembered so GetWidth can subtract a trailing space or break.
            m_fLastCharWidth = m_oRenderer.GetCharWidth(pChar) + pChar.TabIndent;
            m_fWidth += m_fLastCharWidth;
            this.ResetLineFormatting();
        }

        public void AddRange(List<RTChar> pRange)
        {
            m_oLine.AddRange(pRange);
            foreach (var pChar in pRange)
            {
                if (pChar.CharType == RTChar.CharTypeEnu.BeginSection || !m_bCharacteristicsSet)
                    this.UpdateCharacteristics(pChar);

                m_fLastCharWidth = m_oRenderer.GetCharWidth(pChar) + pChar.TabIndent;
                m_fWidth += m_fLastCharWidth;
            }
            this.ResetLineFormatting();

        }

        /// <summary>
        /// Line stores the Characteristics that produce the most distance from the baseline.
        /// These are stored and updated as chars are added to the Line.
        /// </summary>
        /// <param name="pChar">Char to use for updating Characteristics.</param>
        private void UpdateCharacteristics(RTChar pChar)
        {
            // An auto font size set on the renderer overrides each element's own size.
            float fCharFontSize = m_oRenderer.AutoFontSize.HasValue ? m_oRenderer.AutoFontSize.Value : pChar.Parent.AdjustedFontSize;

            if (fCharFontSize > m_fMaxFontSize)
                m_fMaxFontSize = fCharFontSize;

            AFontItem oFont = pChar.RenderingFont;
            float fUpperRight = oFont.BBoxUpperRightY;
            float fLowerLeft = oFont.BBoxLowerLeftY;
            float fDescent = oFont.Descent;
            float fAscent = oFont.Ascent;

            if (fUpperRight > m_fMaxBBoxY)
                this.m_fMaxBBoxY = fUpperRight;

            if (fLowerLeft < m_fMinBBoxY)
                this.m_fMinBBoxY = fLowerLeft;

            if (fAscent > m_fMaxAscent)
                this.m_fMaxAscent = fAscent;

            if (fDescent < this.m_fMinDescent)
                this.m_fMinDescent = fDescent;

            // Only fonts with a positive ascent and a negative descent give a baseline offset.
            if (fDescent < 0 && fAscent > 0)
            {
                float fLineOffset;
                // ASCII chars use the ascent share of the full height: ascent 800, descent -200 at
                // size 10 gives 8. Other chars use the max bbox top in 1000ths of an em.
                if (pChar.Char < 128)
                    fLineOffset = (fAscent / (fAscent - fDescent)) * fCharFontSize;
                else
                    fLineOffset = (this.m_fMaxBBoxY / 1000) * fCharFontSize;

                if (fLineOffset > this.m_fMaxLineOffset)
                    this.m_fMaxLineOffset = fLineOffset;
            }

            m_bCharacteristicsSet = true;
        }
 
        /// <summary>
        /// Gets the enumerator for the Iteration of the chars.
        /// </summary>
        /// <returns>Enumerator of list</returns>
        public IEnumerator<RTChar> GetEnumerator()
        {
            for (int i = 0; i < m_oLine.Count; ++i)
                yield return ((m_oLine[i]));
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            for ( int i = 0; i < m_oLine.Count; ++i )
                yield return (m_oLine[i]);
        }


        /// <summary>
        /// String representation of this object.
        /// </summary>
        /// <returns>String representation of this object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (RTChar c in m_oLine)
            {
                sb.Append(c.Char);
            }

            return sb.ToString();
        }

        #endregion Methods
    }
    #endregion
}
