/*
 * Lays out and draws a rich-text character sequence inside a rectangle. Word wrapping splits the
 * characters into lines and places every line and character; it can also choose an automatic font
 * size. Render then walks those lines and emits text runs and underline or line-through strokes
 * through abstract drawing hooks that a subclass implements. WordWrap is the hub: the constructor,
 * the rectangle and wrap-mode setters, the text's OnWordWrapRequired event, and the sizing and
 * trimming methods all call it. It rebuilds m_oWordWrappedLines and the character position cache
 * that Render and comb layout read later. One private lock object guards wrapping, sizing,
 * trimming and rendering, and WordWrap may call itself recursively while it nudges the body font
 * size.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Mirilix.Core.Graphics;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.RichText.Elements;
using Mirilix.Types.Core.Enums;

namespace DradeZa.Fonts.RichText.Renderers
{
    /// <summary>
    /// Subclasses supply the drawing primitives and may flip the Y axis or map font items; this
    /// base class keeps all layout state for one PDFRichText and one text area, and a single
    /// instance is meant to be driven through WordWrap before Render reads its lines.
    /// </summary>
    public abstract class ARTRenderer
    {
        #region Enums Declaration

        /// <summary>
        /// Selects the border inset used in layout: FreeText derives it from the body margin and
        /// host border, LeaderLine uses 0, Editor 2, FormField twice the host border but at least
        /// 2, XFAField twice the host border; FormField and XFAField also turn on the font-size
        /// nudging inside WordWrap.
        /// </summary>
        public enum DisplayModeEnu
        {
            FreeText,
            LeaderLine,
            Editor,
            FormField,
            XFAField
        }

        public enum RenderModeEnu
        {
            Normal,
            Disabled,
            Selected
        }

        /// <summary>
        /// Normal breaks a line when the width would be exceeded, and only for multiline text;
        /// LineReturnsOnly breaks only at '\r' characters, which is how the preferred-size methods
        /// measure unwrapped paragraph widths.
        /// </summary>
        public enum WordWrapModeEnu
        {
            Normal,
            LineReturnsOnly
        }

        /// <summary>
        /// Tells a recursive WordWrap pass which way the previous pass moved the body font size; a
        /// Shrink pass never grows the size again, so shrinking and growing cannot alternate
        /// forever.
        /// </summary>
        public enum WordWrapAutosizeConditionEnum
        {
            None,
            Grow,
            Shrink
        }

        #endregion

        #region Fields Declaration

        protected PDFRichText m_oPDFRichText = null;
        protected BBRectangleF m_rRectangleF = BBRectangleF.Empty;

        /// <summary>
        /// Lines built by the last successful WordWrap; stays null until a wrap runs with a
        /// non-empty rectangle, and each wrap replaces the list object, so a reference obtained
        /// earlier from WordWrappedLines keeps the old lines.
        /// </summary>
        protected List<RTLine> m_oWordWrappedLines = null;
        /// <summary>
        /// Layout position of each character keyed by the RTChar instance, written by
        /// PostProcessLineWordWrap during each wrap and read back by comb rendering; entries are
        /// overwritten on rewrap rather than cleared.
        /// </summary>
        Dictionary<RTChar, BBPointF> m_oCharPositionCache = null;

        /// <summary>
        /// Fixed at construction; every border-width switch in this class branches on it.
        /// </summary>
        protected DisplayModeEnu m_eDisplayMode;
        protected WordWrapModeEnu m_eWordWrapMode;

        /// <summary>
        /// Whether one more character may be typed; reset to true at the start of each wrap and
        /// lowered only by the DoNotScroll checks in WordWrap, and CanAdd combines it with
        /// MaxLength.
        /// </summary>
        bool m_bRoomLeft = true;
        /// <summary>
        /// Whether one more line return fits; reset at the start of each wrap and lowered only by
        /// the DoNotScroll check at the end of WordWrap.
        /// </summary>
        bool m_bExtraLineAvailable = true;
        /// <summary>
        /// Size chosen by WordWrapAutoSizeFont; null means each character uses its own stored width
        /// and font size. WordWrap resets it to null before deciding, so it never survives a wrap
        /// in which autosize does not apply.
        /// </summary>
        float? m_fAutoFontSize = null;

        // Thread safety
        private object m_oSyncRoot = new object();
        #endregion

        #region Constructors

        /// <summary>
        /// Subscribes to the text's wrap-request event before the first wrap, so later edits keep
        /// the lines current; with a non-empty pTextArea the lines are ready as soon as
        /// construction finishes.
        /// </summary>
        internal ARTRenderer(PDFRichText pPDFRichText, BBRectangleF pTextArea, DisplayModeEnu pDisplayMode)
        {
            m_oPDFRichText = pPDFRichText;
            m_rRectangleF = pTextArea;
            m_eDisplayMode = pDisplayMode;
            m_eWordWrapMode = WordWrapModeEnu.Normal;

            m_bRoomLeft = true;
            m_bExtraLineAvailable = true;
            m_fAutoFontSize = null;

            m_oWordWrappedLines = null;
            m_oCharPositionCache = new Dictionary<RTChar, BBPointF>();

            m_oPDFRichText.OnWordWrapRequired += m_oPDFRichText_OnWordWrapRequired;

            // Word wrap content
            this.WordWrap();
        }

        /// <summary>
        /// No area is given, and WordWrap returns at once while the rectangle is empty, so
        /// WordWrappedLines stays null until RectangleF is assigned.
        /// </summary>
        internal ARTRenderer(PDFRichText pPDFRichText, DisplayModeEnu pDisplayMode)
        {
            m_oPDFRichText = pPDFRichText;
            m_rRectangleF = BBRectangleF.Empty;
            m_eDisplayMode = pDisplayMode;
            m_eWordWrapMode = WordWrapModeEnu.Normal;

            m_bRoomLeft = true;
            m_bExtraLineAvailable = true;
            m_fAutoFontSize = null;

            m_oWordWrappedLines = null;
            m_oCharPositionCache = new Dictionary<RTChar, BBPointF>();

            // Responsible for forcing launch of word wrap as well as updating the `WordWrappedLines` reference.
            m_oPDFRichText.OnWordWrapRequired += m_oPDFRichText_OnWordWrapRequired;
        }

        #endregion

        #region Event Delegates

        /// <summary>
        /// Rebuilds lines and positions whenever the text asks, using the current wrap mode and
        /// rectangle.
        /// </summary>
        void m_oPDFRichText_OnWordWrapRequired()
        {
            this.WordWrap();
        }

        #endregion

        #region Abstract Properties, Methods and Functions

        /// <summary>
        /// The abstract hooks below are called only from Render and its helpers: BeginText and
        /// EndText bracket every ShowText, SetFont and SetTextRise call, while the decoration calls
        /// to SetLineWidth, SetStrokeColor and DrawLine come after EndText.
        /// </summary>
        protected abstract void BeginText();

        protected abstract void EndText();

        /// <summary>
        /// Render calls SetStrokeColor with the fill color just before this whenever pForceBold is
        /// true.
        /// </summary>
        internal abstract void SetFont(AFontItem pFontItem, float pFontSize, bool pForceBold, bool pForceItalic);

        /// <summary>
        /// pX and pY are absolute coordinates, taken from a line's Location plus the widths of
        /// earlier runs, or from the character position cache in comb mode.
        /// </summary>
        protected abstract void ShowText(string pText, float pX, float pY, bool pRightToLeft);

        protected abstract void SetTextRise(float pRise);

        protected abstract void SetFillColor(BBColor pColor);

        protected abstract void SetStrokeColor(BBColor pColor);

        protected abstract void DrawLine(BBPointF p1, BBPointF p2);

        protected abstract void SetLineWidth(float pLineWidth);

        #endregion

        #region Virtual Properties, Methods and Functions

        /// <summary>
        /// With the default false, Y grows upward: the first line sits near Height minus the border
        /// and later lines subtract their heights; a subclass returning true measures Y downward
        /// from the border instead, and every vertical formula here branches on this.
        /// </summary>
        protected virtual bool InvertYAxis
        {
            get { return false;}
        }

        /// <summary>
        /// Single path through which all text output from Render reaches ShowText.
        /// </summary>
        private void ProcessShowText(AFontItem pFont, string pText, float pX, float pY, bool pRightToLeft)
        {
            this.ShowText(pText, pX, pY, pRightToLeft);
        }

        #endregion

        #region Public Members

        /// <summary>
        /// Null when autosize did not run on the last wrap or found no measurable text.
        /// </summary>
        public float? AutoFontSize
        {
            get { return m_fAutoFontSize; }
        }

        /// <summary>
        /// Gets the width of the unit (base cost plus kerning value) in the current font.
        /// </summary>
        /// <param name="pChar"></param>
        /// <returns></returns>
        public float GetCharWidth(RTChar pChar)
        {
            // A positive TabIndent wins over any font size. Otherwise an autosize value scales the
            // per-unit width, e.g. UnitWidth 0.5 at size 12 gives 6, and without autosize the
            // character's stored Width is used.
            if (pChar.TabIndent > 0)
            {
                return pChar.TabIndent;
            }
            else if (m_fAutoFontSize != null)
            {
                return pChar.UnitWidth * m_fAutoFontSize.Value;
            }
            else
            {
                return pChar.Width;
            }
        }

        public bool CanAdd
        {
            get
            {
                // A MaxLength of zero or less means no limit; e.g. MaxLength 10 with Count 10
                // returns false before the room flag is consulted.
                int iMaxLength = this.m_oPDFRichText.MaxLength;

                // Max Length
                if (iMaxLength > 0 && this.m_oPDFRichText.Count >= iMaxLength)
                    return false;

                return m_bRoomLeft;
            }
        }

        /// <summary>
        /// Only WordWrap's DoNotScroll check clears this, and only for the current wrap.
        /// </summary>
        public bool CanAddLineReturn
        {
            get { return this.m_bExtraLineAvailable; }
        }

        public BBRectangleF RectangleF
        {
            get { return this.m_rRectangleF; }
            // The setter rewraps only when the value actually changes, so assigning the same
            // rectangle costs nothing.
            set
            {
                if (this.m_rRectangleF != value)
                {
                    this.m_rRectangleF = value;
                    this.WordWrap();
                }
            }
        }

        /// <summary>
        /// With a body margin, e.g. margin 2 and host border 1, the inset is 2 + 1 + 1 = 4; without
        /// one it is 5 + border, so border 1 gives 6. WordWrap's FreeText case computes the same
        /// values inline.
        /// </summary>
        private float GetFreeTextBorderWidth()
        {
            if (m_oPDFRichText.Body.MarginSet)
            {
                return (m_oPDFRichText.Body.Margin + m_oPDFRichText.Host.BorderWidth + 1);
            }
            else
            {
                return 5 + m_oPDFRichText.Host.BorderWidth;
            }
        }

        public float MinimumWidth
        {
            get
            {
                // B.I: Get Maximum char width
                // Mod: Maximize the spacing between Char pairs by retrieving their widths and kerning
                //      values instead of their static widths alone.
                float fMaxCharWidth = 0;
                // The widest single character is the narrowest box that still shows any one
                // character; for empty text only the borders remain.
                foreach (RTChar rtChar in m_oPDFRichText)
                {
                    float fCharWidth = this.GetCharWidth(rtChar);
                    if (fCharWidth > fMaxCharWidth)
                    {
                        fMaxCharWidth = fCharWidth;
                    }
                }

                // B.II: Get Border Width
                float fBorderWidth = 0;
                // Same border-width rules as the other switches in this class; e.g. widest char 8
                // in Editor mode gives 8 + 2 * 2 = 12.
                switch (this.m_eDisplayMode)
                {
                    case DisplayModeEnu.FreeText:
                        fBorderWidth = GetFreeTextBorderWidth(); /* FreeText */
                        break;
                    case DisplayModeEnu.LeaderLine:
                        fBorderWidth = 0; /* LeaderLine */
                        break;
                    case DisplayModeEnu.Editor:
                        fBorderWidth = 2; /* Edit Control */
                        break;
                    case DisplayModeEnu.FormField:
                        fBorderWidth = Math.Max(2, m_oPDFRichText.Host.BorderWidth * 2); /* Form Field */
                        break;
                    case DisplayModeEnu.XFAField:
                        fBorderWidth = m_oPDFRichText.Host.BorderWidth*2; /* XFA Field */
                        break;
                }


                // B.Combine  
                return fMaxCharWidth + (2 * fBorderWidth);
            }
        }

        /// <summary>
        /// Trailing whitespace is dropped from the widths by default.
        /// </summary>
        public BBSizeF GetPreferredSize(WordWrapModeEnu pWordWrapMode)
        {
            return GetPreferredSize(pWordWrapMode, true);
        }

        private BBSizeF GetPreferredSize_Common(WordWrapModeEnu pWordWrapMode, bool pDropTrailingWhitespace)
        {
            // The requested mode is applied only for the measurement: when it differs, or when no
            // lines exist yet, the text is wrapped in that mode, measured, and then rewrapped in
            // the original mode.
            lock (m_oSyncRoot)
            {
                WordWrapModeEnu eTempWordWrapMode = m_eWordWrapMode;
                if (eTempWordWrapMode != pWordWrapMode || this.m_oWordWrappedLines == null)
                {
                    m_eWordWrapMode = pWordWrapMode;
                    this.WordWrap();
                }

                float fHeight = 0;
                float fMaxLineWidth = 0;

                // Calculate Width and Height
                if (this.m_oWordWrappedLines.Count == 0)
                {
                    // Empty text still gets the height of one leading line, e.g. body font 10 with
                    // ratio 1.35 gives 13.5, and a width of 0.
                    fHeight = m_oPDFRichText.Body.FontSize * m_oPDFRichText.DefaultLeadingRatio;
                }
                else
                {
                    CalculateHeightAndMaxLineWidth(out fHeight, pDropTrailingWhitespace, out fMaxLineWidth);
                }

                // The caller's wrap mode is restored, and the lines are wrapped again in that mode
                // when it differs from the requested one.
                m_eWordWrapMode = eTempWordWrapMode;
                if (eTempWordWrapMode != pWordWrapMode)
                    this.WordWrap();
                return new BBSizeF(fMaxLineWidth, fHeight);
            }
        }

        /// <summary>
        /// Adds the border to both sides of the content size; e.g. content 100 x 30 in FormField
        /// with host border 1 uses max(2, 2) = 2 and gives 104 x 34. XFA fields with no border get
        /// 2 extra in height only.
        /// </summary>
        public BBSizeF GetPreferredSize(WordWrapModeEnu pWordWrapMode, bool pDropTrailingWhitespace)
        {
            BBSizeF rSize = GetPreferredSize_Common(pWordWrapMode, pDropTrailingWhitespace);

            float fBorderWidth = 0;
            float fExtraForXFA = 0;

            // Calculate Width and Height
            // - Get BorderWidth
            switch (this.m_eDisplayMode)
            {
                case DisplayModeEnu.FreeText:
                    fBorderWidth = GetFreeTextBorderWidth(); /* FreeText */
                    break;
                case DisplayModeEnu.LeaderLine:
                    fBorderWidth = 0; /* LeaderLine */
                    break;
                case DisplayModeEnu.Editor:
                    fBorderWidth = 2; /* Edit Control */
                    break;
                case DisplayModeEnu.FormField:
                    fBorderWidth = Math.Max(2, m_oPDFRichText.Host.BorderWidth * 2); /* Form Field */
                    break;
                case DisplayModeEnu.XFAField:
                    fBorderWidth = m_oPDFRichText.Host.BorderWidth*2; /* XFA Field */
                    if (fBorderWidth == 0)
                    {
                        fExtraForXFA = 2;
                    }
                    break;
            }

            // - Return w/ BorderWidth
            return new BBSizeF(rSize.Width + fBorderWidth * 2, rSize.Height + fBorderWidth * 2 + fExtraForXFA);
        }

        /// <summary>
        /// Same measurement as GetPreferredSize but with no border added, leaving the caller to
        /// apply its own insets.
        /// </summary>
        public BBSizeF GetPreferredSizeForXFA(WordWrapModeEnu pWordWrapMode)
        {
            return GetPreferredSize_Common(pWordWrapMode, true);
        }

        public float GetSplitHeight(float pSplitTopHeight, WordWrapModeEnu pWordWrapMode, out int pDisplayToChar)
        {
            float fHeight;
            // Walks the lines top to bottom, adding each line's leading gap and body, and reports
            // through pDisplayToChar how many characters lie in the lines that fully fit above
            // pSplitTopHeight. Unlike GetPreferredSize_Common, it leaves the requested wrap mode
            // in place afterwards.
            lock (m_oSyncRoot)
            {
                pDisplayToChar = 0;
                if (this.m_eWordWrapMode != pWordWrapMode || this.m_oWordWrappedLines == null)
                {
                    m_eWordWrapMode = pWordWrapMode;
                    this.WordWrap();
                }

                // The running height starts at 1 and the same 1 is added again after the last
                // line.
                float fLineHeight = 1;
                float fMaxLineWidth = fLineHeight;
                float fTempHeight = fLineHeight; // 1 pixel added for border

                // Calculate Width and Height
                if (this.m_oWordWrappedLines.Count == 0)
                {
                    fHeight = pSplitTopHeight;
                }
                else
                {
                    int iCount = m_oWordWrappedLines.Count;
                    float fMaxFontSize = 0;
                    float fMarginTopValue = 0;
                    for (int iIndex = 0; iIndex < iCount; iIndex++)
                    {
                        RTLine rtLine = this.m_oWordWrappedLines[iIndex];

                        // Increment DisplayToChar by Line Count
                        int iLineCount = rtLine.Count;
                        float fLineWidth = rtLine.GetTotalWidth(true);
                        if (fLineWidth > fMaxLineWidth)
                        {
                            fMaxLineWidth = fLineWidth;
                        }

                        // Calculate Height Inbetween Lines
                        float fPreviousLineHeight = 1;
                        // The spacing multiplier is the LineHeight of the element owning the
                        // previous line's first character, and it is 1 for the first line or when
                        // the previous line is empty.
                        if (iIndex > 0)
                        {
                            RTLine rtLinePrevious = this.m_oWordWrappedLines[iIndex - 1];
                            if (rtLinePrevious.Count > 0)
                            {
                                fPreviousLineHeight = rtLinePrevious[0].Parent.LineHeight;
                            }
                        }
                        // With a margin, the first line gets no leading above it (ratio 1 gives
                        // zero), while later lines get (DefaultLeadingRatio - 1) of their font
                        // size; e.g. size 10 with ratio 1.35 gives a gap of 3.5.
                        if (m_oPDFRichText.Body.MarginSet) // margin is set, use full size
                        {
                            float fMarginBottomRatio = (iIndex > 0) ? m_oPDFRichText.DefaultLeadingRatio : 1;
                            fMarginTopValue = rtLine.MaxFontSize * (fMarginBottomRatio - 1) * fPreviousLineHeight;
                            fMaxFontSize = rtLine.MaxFontSize * fPreviousLineHeight;
                        }
                        else // margin is not set, space for descender (default ratio is 1.35, so 1.35 - 1 = 0.35)
                        {
                            fMarginTopValue = rtLine.MaxFontSize * (m_oPDFRichText.DefaultLeadingRatio - 1) * fPreviousLineHeight;
                            fMaxFontSize = rtLine.MaxFontSize * fPreviousLineHeight;
                        }
                        fMarginTopValue = fMarginTopValue + rtLine.MarginTop;
                        // Line doesn't fit on this page, return previous page size
                        if (fTempHeight + fMarginTopValue >= pSplitTopHeight)
                        {
                            return pSplitTopHeight;
                        }

                        // Line exceeds this page, use split height
                        if (fTempHeight + fMarginTopValue + fMaxFontSize > pSplitTopHeight)
                        {
                            return fTempHeight + fMarginTopValue - 1;
                        }

                        // Increment temp height and continue onto next line
                        fTempHeight += fMarginTopValue + fMaxFontSize + rtLine.MarginBottom;
                        pDisplayToChar += iLineCount;
                    }
                    // All lines fit: the full height plus the closing 1 is returned, and
                    // pDisplayToChar covers every wrapped character.
                    fTempHeight += fLineHeight;
                    fHeight = fTempHeight;
                }
            }
            return fHeight;
        }

        public List<RTLine> WordWrappedLines
        {
            get { return this.m_oWordWrappedLines; }
        }

        public WordWrapModeEnu WordWrapMode
        {
            // The setter rewraps only on a real change; GetPreferredSize_Common and GetSplitHeight
            // also write the backing field directly.
            get { return this.m_eWordWrapMode; }
            set
            {
                if (this.m_eWordWrapMode != value)
                {
                    this.m_eWordWrapMode = value;
                    this.WordWrap();
                }
            }
        }

        /// <summary>
        /// Useful after changes the text does not announce through OnWordWrapRequired.
        /// </summary>
        public void ForceWordWrap()
        {
            this.WordWrap();
        }

        public BBPointF GetCharacterPosition(RTChar pChar)
        {
            BBPointF rValue = BBPointF.Empty;
            // Returns Empty for a character that no wrap has positioned, such as one outside the
            // render start/stop range or before the first wrap.
            if (this.m_oCharPositionCache.TryGetValue(pChar, out rValue))
            {
                return rValue;
            }
            return BBPointF.Empty;
        }

        internal void SetCharacterPosition(RTChar pChar, BBPointF pPoint)
        {
            this.m_oCharPositionCache[pChar] = pPoint;
        }

        public float GetJustificationPosition(HorizontalAlignmentEnum pJustification)
        {
            // Returns a horizontal anchor relative to the rectangle's left edge, not including its
            // X; e.g. width 100 in FormField with border 1 gives Left 2, Center 50 (the border is
            // ignored) and Right 98.
            float fBorderWidth = 0;

            // Calculate Width and Height
            // - Get BorderWidth
            switch (this.m_eDisplayMode)
            {
                case DisplayModeEnu.FreeText:
                    fBorderWidth = GetFreeTextBorderWidth(); /* FreeText */
                    break;
                case DisplayModeEnu.LeaderLine:
                    fBorderWidth = 0; /* LeaderLine */
                    break;
                case DisplayModeEnu.Editor:
                    fBorderWidth = 2; /* Edit Control */
                    break;
                case DisplayModeEnu.FormField:
                    fBorderWidth = Math.Max(2, m_oPDFRichText.Host.BorderWidth * 2); /* Form Field */
                    break;
                case DisplayModeEnu.XFAField:
                    fBorderWidth = m_oPDFRichText.Host.BorderWidth*2;  /* XFA Field */
                    break;
            }

            //N.B.:  let's be unambiguous about all the caces
            float fPosition = fBorderWidth;
            switch (pJustification)
            {
                case HorizontalAlignmentEnum.Left:
                    fPosition = fBorderWidth;
                    break;
                case HorizontalAlignmentEnum.Center:
                    fPosition = this.m_rRectangleF.Width / 2;
                    break;
                case HorizontalAlignmentEnum.Right:
                    fPosition = this.m_rRectangleF.Width - fBorderWidth;
                    break;
                default:
                    break;
            }
            return fPosition;
        }
        
        public BBPointF GetInitialCursorPosition()
        {
            // Uses the body element's alignment, font size, font and margin flag, for placing a
            // caret in text that has no characters to measure yet.
            AElement rBaseElement = this.m_oPDFRichText.Body;
            return GetInitialCursorPosition(rBaseElement.Justification, rBaseElement.VJustification, rBaseElement.FontSize, ProcessLoadFontItem(rBaseElement.FontItem), rBaseElement.MarginSet);
        }

        public BBPointF GetInitialCursorPosition(HorizontalAlignmentEnum pJustEnu, VerticalAlignmentEnum pVJustEnu, float pFontSize, AFontItem pFontItem, bool pMarginSet)
        {
            // Calculate Starting X Position
            // - Get BorderWidth
            float fBorderWidth = 0;

            // Returns the rectangle origin plus a baseline offset computed from the display-mode
            // border, horizontal alignment (or comb cell) and vertical alignment.
            switch (m_eDisplayMode)
            {
                case DisplayModeEnu.FreeText:
                    fBorderWidth = GetFreeTextBorderWidth(); /* FreeText */
                    break;
                case DisplayModeEnu.LeaderLine:
                    fBorderWidth = 0; /* LeaderLine */
                    break;
                case DisplayModeEnu.Editor:
                    fBorderWidth = 2; /* Edit Control */
                    break;
                case DisplayModeEnu.FormField:
                    fBorderWidth = Math.Max(2, m_oPDFRichText.Host.BorderWidth * 2); /* Form Field */
                    break;
                case DisplayModeEnu.XFAField:
                    fBorderWidth = m_oPDFRichText.Host.BorderWidth*2;  /* XFA Field */
                    break;
            }

            // Calculate FontSize
            float fY = pFontSize;

            // Calculate Point X, Y Positions
            float fX = fBorderWidth;
            // The vertical start is the inner top edge, either at the border or at Height minus
            // the border, depending on InvertYAxis.
            float fStartY = (InvertYAxis ? fBorderWidth : this.m_rRectangleF.Height - fBorderWidth);

            // Return Comb Matrix if Comb is Enabled
            if (m_oPDFRichText.Comb)
            {
                
                // Comb fields centre the caret in one cell: Left uses cell 0, Center MaxLength / 2
                // and Right the last cell; e.g. width 100 and MaxLength 10 give cells of 10, so
                // Center lands at 10 * 5 + 5 = 55.
                int iUnitPosition = 0;

                switch (pJustEnu)
                {
                    case HorizontalAlignmentEnum.Left:
                        {
                            break;
                        }
                    case HorizontalAlignmentEnum.Center:
                        {
                            iUnitPosition = m_oPDFRichText.MaxLength / 2;
                            break;
                        }
                    case HorizontalAlignmentEnum.Right:
                        {
                            iUnitPosition = m_oPDFRichText.MaxLength - 1;
                            break;
                        }
                    default:
                        break;
                }

                float fCombUnitWidth = this.m_rRectangleF.Width / this.m_oPDFRichText.MaxLength;
                fX = fCombUnitWidth * iUnitPosition + (fCombUnitWidth / 2);
            }
            else
            {
                //set fX position horizontal, only
                switch (pJustEnu)
                {
                    // Left keeps the border inset, Center uses half the width, and Right is the
                    // width minus the border.
                    case HorizontalAlignmentEnum.Left:
                        {
                            break;
                        }
                    case HorizontalAlignmentEnum.Center:
                        {
                            fX = this.m_rRectangleF.Width / 2;
                            break;
                        }
                    case HorizontalAlignmentEnum.Right:
                        {
                            fX = this.m_rRectangleF.Width - fBorderWidth;
                            break;
                        }
                    default:
                        break;
                }
            }

            //we get fY for Vertical-alignments
            if(pVJustEnu == VerticalAlignmentEnum.Top)
            {
                //Vertical-align Top
               
                if(pMarginSet)
                {
                    // With a margin, the baseline drops by the ascent's share of the
                    // ascent-to-descent span; e.g. ascent 800 and descent -200 at size 10 give 800
                    // / 1000 * 10 = 8. If the signs are not opposite, the full font size is used.
                    int iAscent = (int)pFontItem.Ascent;
                    int iDescent = (int)pFontItem.Descent;
                    
                    float fAscentRatio = pFontSize;
                 
                    if((iDescent < 0) && (iAscent > 0))
                    {
                        fAscentRatio = ( ((float)iAscent) / ((float)(iAscent -iDescent))) * pFontSize;
                    }

                    fStartY = fStartY + (InvertYAxis ? fAscentRatio : -fAscentRatio);
                }
                else
                {
                    // Without a margin, the baseline sits one full font size below the inner top
                    // edge.
                    fStartY = fStartY + (InvertYAxis ? fY : -fY);
                }
            }
            else if (pVJustEnu == VerticalAlignmentEnum.Middle || pVJustEnu == VerticalAlignmentEnum.Bottom)
            {
                //Vertical-align Middle or Bottom
               
                float fTotalHeight = (((float)pFontItem.BBoxUpperRightY - (float)pFontItem.BBoxLowerLeftY)/1000)*fY;
                // Bounding-box values are in font units and are divided by 1000 and scaled by the
                // size; e.g. a box top of 900 and bottom of -200 at size 10 give a total of 11 and
                // an offset of 9.
                float fOffset = (((float)pFontItem.BBoxUpperRightY)/1000)*fY;
                // Centres the glyph box vertically; continuing the example in a height of 50, (50
                // - 11) / 2 + 9 = 28.5, which non-inverted becomes 50 - 28.5 = 21.5.
                float fNewY = (m_rRectangleF.Height - fTotalHeight)/2 + fOffset;

                if(pVJustEnu == VerticalAlignmentEnum.Middle)
                {
                   fStartY = (InvertYAxis ? fNewY : m_rRectangleF.Height - fNewY); 
                }
                else
                {
                    // Bottom alignment puts the baseline the descender depth above the inner
                    // bottom edge; in the example with border 2 that is 2 + (11 - 9) = 4.
                    fStartY = (InvertYAxis ? m_rRectangleF.Height - (fBorderWidth + (fTotalHeight - fOffset)) : fBorderWidth + (fTotalHeight - fOffset));
                }
            }

            return new BBPointF(m_rRectangleF.X + fX, m_rRectangleF.Y + fStartY);
        }

        /// <summary>
        /// A method for performing wordwrap for a line.
        /// </summary>
        /// <remarks>Thread safety: (unknown) internally this protects some basic calculations with a lock</remarks>
        /// <param name="pLine"></param>
        /// <param name="pCurrentElement"></param>
        /// <param name="pBorderOffset"></param>
        /// <param name="pRightToLeft"></param>
        /// <param name="pX"></param>
        /// <param name="pXOffset"></param>
        /// <param name="pIndex"></param>
        private void ProcessLineWordWrap(RTLine pLine, AElement pCurrentElement, float pBorderOffset, bool pRightToLeft, ref float pX, ref float pXOffset, int pIndex)
        {
            // Computes only the horizontal start of one line and stores it in pLine.Location with
            // Y at 0, leaving PostProcessLineWordWrap to fill Y later; pXOffset is shared by
            // reference across lines.
            lock (m_oSyncRoot)
            {
                float fWidth = pLine.GetWidth(true);
                // Get Max Font Size, Start Render Position, and Initial Offset
                if (pCurrentElement == null)
                {
                    // Find last char from a previous line
                    for (int i = m_oWordWrappedLines.IndexOf(pLine); i > 0; i--)
                    {
                        RTLine line = m_oWordWrappedLines[i];
                        int iCount = line.Count;
                        if (iCount > 0)
                        {
                            pCurrentElement = line[iCount - 1].Parent;
                            break;
                        }
                    }

                    // Use body element if this is an empty line without previous lines
                    if (pCurrentElement == null)
                    {
                        pCurrentElement = m_oPDFRichText.Body;
                    }
                }

                // this will fix empty line return, we need to use the current text element or body as the properties for line element
                if (pLine.Count == 0)
                {
                    // Empty lines take their size and font metrics from the element, so later
                    // height and spacing calculations have non-zero values to work with.
                    pLine.MaxFontSize = m_fAutoFontSize != null ? m_fAutoFontSize.Value : pCurrentElement.FontSize;
                    AFontItem pFontItem = ProcessLoadFontItem(pCurrentElement.FontItem);
                    pLine.MaxBBoxY = pFontItem.BBoxUpperRightY;
                    pLine.MinBBoxY = pFontItem.BBoxLowerLeftY;
                    pLine.MaxAscent = pFontItem.Ascent;
                    pLine.MinDescent = pFontItem.Descent;
                }

                // The offset is relative to the rectangle's left edge. Left right-to-left text
                // starts at the line's right end, because characters are then laid out leftward.
                // Center gives, e.g., (100 - 40 - 0) / 2 = 30. Right left-to-right gives 100 - 2 -
                // 40 - 0 = 58 for border 2. Any other alignment keeps the value left in pXOffset
                // by the previous line.
                switch (pCurrentElement.Justification)
                {
                    case HorizontalAlignmentEnum.Left:
                        {
                            if (pRightToLeft == true)
                                pXOffset = pBorderOffset + fWidth + pLine.MarginLeft;
                            else
                                // add TabIndents to left-aligned lines
                                pXOffset = pBorderOffset + pLine.MarginLeft + pLine.TabIndents;
                            break;
                        }
                    case HorizontalAlignmentEnum.Center:
                        {
                            pXOffset = (m_rRectangleF.Width - fWidth - pLine.PaddingExtraSpace) / 2F;
                            break;
                        }
                    case HorizontalAlignmentEnum.Right:
                        {
                            if (pRightToLeft == true)
                                pXOffset = m_rRectangleF.Width - pBorderOffset - pLine.MarginRight - pLine.TabIndents;
                            else
                                pXOffset = m_rRectangleF.Width - pBorderOffset - fWidth - pLine.MarginRight;
                            break;
                        }
                    default:
                        break;
                }

                // The absolute X is the rectangle's X plus the offset, and pX returns it to the
                // caller.
                pX = m_rRectangleF.X + pXOffset;
                pLine.Location = new BBPointF(pX, 0);
            }
        }

        /// <summary>
        /// A method for performing any postprocessing wordwrap ooerations for a line.
        /// </summary>
        /// <param name="pLine"></param>
        /// <param name="pCurrentElement"></param>
        /// <param name="pRightToLeft"></param>
        /// <param name="pY"></param>
        /// <param name="pYOffset"></param>
        /// <param name="pIndex"></param>
        private void PostProcessLineWordWrap(RTLine pLine, AElement pCurrentElement, bool pRightToLeft, ref float pY, ref float pYOffset, int pIndex)
        {
            // Assigns the line's Y and every character's position. The first line sits at the
            // start offset chosen by vertical alignment plus its top margin. Each later line moves
            // from the previous Y by its own font size times the leading ratio and the previous
            // line's LineHeight, plus the previous bottom margin. For example, 12 * 1.35 * 1 + 0
            // moves down 16.2 when not inverted.
            lock (m_oSyncRoot)
            {
                // Calculate and assign Line Height and Y position
                if (pIndex == 0)
                    pY = m_rRectangleF.Y + pYOffset + pLine.MarginTop;
                else
                {
                    // Track the preceding line's height and previous bottom margin
                    float fPreviousLineHeight = 1;
                    // The step depends on the line before this one in m_oWordWrappedLines, so
                    // lines must be processed in list order while pY carries the running position.
                    int iLineIndex = m_oWordWrappedLines.IndexOf(pLine);
                    float fPreviousBottomMargin = 0;

                    if (iLineIndex > 0)
                    {
                        RTLine rtLinePrevious = this.m_oWordWrappedLines[iLineIndex - 1];
                        if (rtLinePrevious.Count > 0)
                        {
                            fPreviousLineHeight = rtLinePrevious[0].Parent.LineHeight;
                        }
                        fPreviousBottomMargin = rtLinePrevious.MarginBottom;
                    }

                    // Properly set the max height for this line
                    float fHeight = pLine.MaxFontSize * m_oPDFRichText.DefaultLeadingRatio * fPreviousLineHeight + fPreviousBottomMargin;

                    pY += ((InvertYAxis ? fHeight : -fHeight) + pLine.MarginTop);
                }

                float fX = pLine.Location.X;
                pLine.Location = new BBPointF(fX, pY);

                // Comb
                if (m_oPDFRichText.Comb)
                {
                    float fCombUnitWidth = this.m_rRectangleF.Width / this.m_oPDFRichText.MaxLength;
                    int iUnitPosition = 0;

                    switch (pCurrentElement.Justification)
                    {
                        case HorizontalAlignmentEnum.Left:
                            {
                                break;
                            }
                        case HorizontalAlignmentEnum.Center:
                            {
                                iUnitPosition = (this.m_oPDFRichText.MaxLength - pLine.Count) / 2;
                                break;
                            }
                        case HorizontalAlignmentEnum.Right:
                            {
                                iUnitPosition = this.m_oPDFRichText.MaxLength - pLine.Count;
                                break;
                            }
                        default:
                            break;
                    }
                    for (int iCharIndex = 0; iCharIndex < pLine.Count; iCharIndex++)
                    {
                        RTChar rtChar = pLine[iCharIndex];
                        fX = (iCharIndex + iUnitPosition) * fCombUnitWidth + ((fCombUnitWidth - this.GetCharWidth(rtChar)) / 2);
                        SetCharacterPosition(rtChar, new BBPointF(fX, pY));
                    }
                }
                else
                {
                    // Characters follow one another by their widths, moving left for right-to-left
                    // text from the right end that ProcessLineWordWrap chose.
                    for (int iCharIndex = 0; iCharIndex < pLine.Count; iCharIndex++)
                    {
                        RTChar rtChar = pLine[iCharIndex];
                        SetCharacterPosition(rtChar, new BBPointF(fX, pY));
                        if (pRightToLeft)
                            fX -= this.GetCharWidth(rtChar);
                        else
                            fX += this.GetCharWidth(rtChar);
                    }
                }
            }
        }

        /// <summary>
        /// A method for solely performing the wordwrap process.
        /// </summary>
        protected void WordWrap()
        {
            // Runs a pass that is neither continuing a shrink nor a grow.
            WordWrap(WordWrapAutosizeConditionEnum.None);
        }

        /// <summary>
        /// A method for wordwrapping based on a given autosize precondition. In reality the code
        /// calls this method twice in order to accommodate differential continuations/breaks
        /// in autosize text processing.
        /// </summary>
        /// <param name="pAutoSizeCondition"></param>
        private void WordWrap(WordWrapAutosizeConditionEnum pAutoSizeCondition)
        {
            // A pass runs in order: border inset, optional autosize, line breaking, vertical
            // placement, then multiline font-size nudging, and finally DoNotScroll room checks.
            // Nudging changes Body.FontSize itself and recurses, so several full passes can run
            // inside one call.
            lock (m_oSyncRoot)
            {
                // Return if rectangle is empty
                if (this.m_rRectangleF == BBRectangleF.Empty)
                    return;

                // Get RightToLeft
                m_bRoomLeft = true;
                // Both flags start optimistic each pass and only the checks below may lower them.
                m_bExtraLineAvailable = true;

                bool bRightToLeft = this.m_oPDFRichText.RightToLeft;

                // Get BorderWidth
                bool bShouldUpdateAutosize = false;
                float fBorderWidth = 0;
                float fAutoFontFactor = 1;
                float fAutoMinFontSize = 2;
                // Border inset per display mode, matching the other switches. FreeText uses border
                // + margin + 1, or border + 5 without a margin. The autosize factor and minimum
                // size differ by mode: 1.3498 and minimum 4 for fields, and for a flagged FreeText
                // host with a margin.
                switch (this.m_eDisplayMode)
                {
                    case DisplayModeEnu.FreeText:	/* FreeText */
                        if (this.m_oPDFRichText.Body.MarginSet)
                        {
                            fBorderWidth = this.m_oPDFRichText.Host.BorderWidth + m_oPDFRichText.Body.Margin + 1;
                            if (this.m_oPDFRichText.Host.IsFlag)
                                fAutoFontFactor = 1.3498f;
                        }
                        else
                            fBorderWidth = this.m_oPDFRichText.Host.BorderWidth + 5;
                        break;
                    case DisplayModeEnu.LeaderLine:	/* LeaderLine */
                        fBorderWidth = 0;
                        break;
                    case DisplayModeEnu.Editor:	/* Edit Control */
                        fBorderWidth = 2;
                        break;
                    case DisplayModeEnu.FormField:	/* Form Field */
                        fBorderWidth = Math.Max(2, this.m_oPDFRichText.Host.BorderWidth * 2);
                        fAutoFontFactor = 1.3498f;
                        fAutoMinFontSize = 4;
                        bShouldUpdateAutosize = true;
                        break;
                    case DisplayModeEnu.XFAField:	/* XFA Field */
                        fBorderWidth = this.m_oPDFRichText.Host.BorderWidth*2;
                        fAutoFontFactor = 1.3498f;
                        fAutoMinFontSize = 4;
                        bShouldUpdateAutosize = true;
                        break;
                }

                // Churn content if AutoFontSize is Enabled
                m_fAutoFontSize = null;
                // Autosize applies only to plain, non-rich text with AutoFontSize enabled.
                // Single-line Form or XFA fields compute it here. Multiline Form or XFA fields
                // skip this step and rely on the nudging after layout. Other modes compute it
                // regardless of Multiline.
                bool bScrollProtection = false;
                if (this.m_oPDFRichText.SupportRichText == false && this.m_oPDFRichText.AutoFontSize)
                {
                    if (bShouldUpdateAutosize)
                    {
                        if (m_oPDFRichText.Multiline == false)
                        {
                            this.WordWrapAutoSizeFont(fBorderWidth, fAutoFontFactor, fAutoMinFontSize);

                            if (this.m_oPDFRichText.DoNotScroll)
                            {
                                /*TT-15997, TL;DR add exception to below for autosized fonts if additional letters can't fit*/
                                float fUnitWidthTotal = this.m_oPDFRichText.Sum(c => c.UnitWidth) + 0.5f;
                                // Under DoNotScroll, room remains while the inner width divided by
                                // the total unit width plus 0.5 stays at least 4, the same value
                                // fAutoMinFontSize takes in these modes. For example, an inner
                                // width of 100 and units of 20 give 100 / 20.5 ≈ 4.88, so there is
                                // room.
                                float fUnitWidth = (this.m_rRectangleF.Width - (fBorderWidth * 2)) / fUnitWidthTotal;
                                this.m_bRoomLeft = fUnitWidth >= 4;
                                // Stops the later DoNotScroll block from overwriting the room flag
                                // set here.
                                bScrollProtection = true;
                            }
                        }
                    }
                    else
                        this.WordWrapAutoSizeFont(fBorderWidth, fAutoFontFactor, fAutoMinFontSize);
                }

                // Regenerate the m_oWordWrappedLines with updated Font Sizes
                float fXOffset;
                // These positions are threaded as out values through line breaking and then as ref
                // values through vertical spacing, so the offset one line leaves behind carries
                // into the next.
                float fYOffset;
                float fX;
                float fY;

                // Start Calculating Lines
                this.WordWrapCalculateLines(fBorderWidth, out fXOffset, out fYOffset, out fX, out fY, out Dictionary<RTLine, AElement> lineElementCache);

                // Start Calculating Vertical Spacing and Render Lines
                this.WordWrapVerticalSpacing(fBorderWidth, ref fXOffset, ref fYOffset, ref fX, ref fY, lineElementCache);

                // fix for TT-16040:
                // Adjust the FontSize downward if the page is too small to contain all the current raw content.
                // NOTE: this does not preempt an FF/FD from being autoresized in order to contain all the content.
                if (bShouldUpdateAutosize && !m_oPDFRichText.SupportRichText && m_oPDFRichText.AutoFontSize && m_oPDFRichText.Multiline && m_oWordWrappedLines.Count > 0)
                {
                    // Multiline fields with autosize compare the last baseline with the inner
                    // bottom edge; e.g. border 2 and a last Y of -3 (not inverted) overflow by 5.
                    float fFontSize = m_oPDFRichText.Body.FontSize;
                    float fLastLineY = m_oWordWrappedLines[m_oWordWrappedLines.Count - 1].Location.Y;
                    float fDiff = InvertYAxis ? fLastLineY - (m_rRectangleF.Height - fBorderWidth * 2) : fBorderWidth - fLastLineY;
                    if (fDiff > 0)
                    {
                        if (fFontSize > fAutoMinFontSize)
                        {
                            // Each step moves the size by at most 0.2 and stops at the minimum, so
                            // a large overflow is worked off by many recursive passes, each a full
                            // rewrap.
                            float fInterval = Math.Min(fDiff, 0.2f);
                            fFontSize = fFontSize - fInterval;
                            if (fFontSize < fAutoMinFontSize)
                                fFontSize = fAutoMinFontSize;
                            m_oPDFRichText.Body.FontSize = fFontSize;
                            // After the recursive Shrink pass returns, this outer pass still runs
                            // the DoNotScroll block below with the lines left by the recursion.
                            WordWrap(WordWrapAutosizeConditionEnum.Shrink);
                        }
                    }
                        // fix for TT-16119:
                        // Adjust the FontSize upward if the page is too big and we can still contain all the content.
                    else
                    {
                        // Growth needs space for one more leading line below the last baseline;
                        // e.g. not inverted, last Y 30 at size 10 gives 30 - (2 + 13.5) = 14.5.
                        fDiff = InvertYAxis ? m_rRectangleF.Height - fBorderWidth * 2 - (fLastLineY + (fFontSize * m_oPDFRichText.DefaultLeadingRatio)) : fLastLineY - (2 + fFontSize * m_oPDFRichText.DefaultLeadingRatio);
                        // The size grows only while it is at most 11.8, so it never passes 12, and
                        // never in a Shrink pass, which prevents shrinking and growing in turn.
                        if (fFontSize <= 12 - 0.2f && fDiff > 0 && pAutoSizeCondition != WordWrapAutosizeConditionEnum.Shrink)
                        {
                            float fInterval = Math.Min(fDiff, 0.2f);
                            fFontSize = fFontSize + fInterval;
                            m_oPDFRichText.Body.FontSize = fFontSize;
                            WordWrap(WordWrapAutosizeConditionEnum.Grow);
                            // The recursive Grow pass already ran the DoNotScroll checks on its
                            // final lines, so this pass ends here.
                            return;
                        }
                    }
                }

                // Skipped when single-line autosize already decided the room flag, and when there
                // are no lines.
                if (this.m_oPDFRichText.DoNotScroll && !bScrollProtection && m_oWordWrappedLines.Count > 0)
                {
                    RTLine rtLine = this.m_oWordWrappedLines[this.m_oWordWrappedLines.Count - 1];
                    float fLineHeight = rtLine.Location.Y;
                    // The space left below the last baseline; not inverted, that is its Y minus
                    // the border.
                    float fPotentialHeight = (InvertYAxis ? m_rRectangleF.Height - fBorderWidth - fLineHeight : fLineHeight - fBorderWidth);
                    float fFontSize = rtLine.Count > 0 ? rtLine[rtLine.Count - 1].Parent.FontSize : rtLine.MaxFontSize;
                    // Another line fits if that space holds one leading line of the last
                    // character's font, e.g. size 10 needs 13.5, and only for multiline text.
                    this.m_bExtraLineAvailable = fPotentialHeight >= fFontSize * m_oPDFRichText.DefaultLeadingRatio && m_oPDFRichText.Multiline;
                    float fLineWidthNoTrailingWS = rtLine.GetTotalWidth(false) + (fFontSize / 2);
                    // There is room for more characters if the last line, without trailing
                    // whitespace, plus half a font size stays under the inner width; e.g. 85 + 5 =
                    // 90 < 96. The flag is then forced back to true below when another line fits,
                    // or for multiline autosize with a body size above 4.
                    this.m_bRoomLeft = fLineWidthNoTrailingWS < this.m_rRectangleF.Width - fBorderWidth * 2;
                    // TT-20780: Autofit is a canary condition - it means that autofit is hiding the fact that we have a canary condition scenario
                    // TT-20883: Subset scaling is a scroll condition in this case. Autofit larger should be canary if we have extra space, so we should always allow it on lines.
                    if (this.m_bExtraLineAvailable || (this.m_oPDFRichText.AutoFontSize && m_oPDFRichText.Multiline && m_oPDFRichText.Body.FontSize > 4))
                    {
                        // Trigger autoscale larger
                        this.m_bRoomLeft = true;
                    }
                }
            }
        }

        /// <summary>
        /// A method for non-explicitly synchronized, immediately autosized font wordwrap processing
        /// for lines.
        /// </summary>
        /// <remarks>Thread safety: (unknown) internally this protects some basic calculations with a lock</remarks>
        /// <param name="pBorderOffset"></param>
        /// <param name="pAutoFontFactor">Default = 1</param>
        /// <param name="pMinFontSize">Default = 2</param>
        private void WordWrapAutoSizeFont(float pBorderOffset, float pAutoFontFactor = 1F, float pMinFontSize = 2F)
        {
            // Measures the text in unit widths, which are widths per point of font size, grouped
            // into words and lines. The candidate size is the smaller of a width fit and a height
            // fit, raised to pMinFontSize. Multiline text then grows in 0.1 steps while a
            // simulated wrap still fits. The result is stored in m_fAutoFontSize, rounded down to
            // a multiple of 0.05.
            float? fLineHeight = null;
            List<List<RTChar>> rtChars = new List<List<RTChar>>();
            List<float> rtUnitWords = new List<float>();
            List<List<float>> rtUnitLines = new List<List<float>>();

            float fCurrentLength = 0f;

            // Get (Longest String, Fits in ScreenWidth) and (TotalLength, Fits in 1 Line)
            for (int i = 0; i < m_oPDFRichText.Count; i++)
            {
                RTChar rtChar = m_oPDFRichText[i];

                // Get Preceding Letter Line Height
                if (fLineHeight == null)
                    fLineHeight = rtChar.Parent.LineHeight;

                // A line return ends both the current word and the current line, and its own width
                // is not counted; in single-line text it falls through and counts as an ordinary
                // character.
                if (rtChar.Char == '\r' && m_oPDFRichText.Multiline == true)
                {
                    rtUnitWords.Add(fCurrentLength);
                    rtUnitLines.Add(rtUnitWords);

                    // Create new Nested List
                    rtUnitWords = new List<float>();
                    fCurrentLength = 0;
                }
                else if (rtChar.Char == ' ')
                {
                    // A space ends a word and is counted inside it, so the simulated wrap treats
                    // "ab " as one unit.
                    fCurrentLength += rtChar.UnitWidth;
                    rtUnitWords.Add(fCurrentLength);

                    // Start New List
                    fCurrentLength = 0;
                }
                else
                {
                    // Add to List
                    fCurrentLength += rtChar.UnitWidth;
                }
            }
            // The last word is kept only if it has width, but the last line is always added, so a
            // trailing return still counts as one more line.
            if (fCurrentLength > 0)
                rtUnitWords.Add(fCurrentLength);
            rtUnitLines.Add(rtUnitWords);

            // Adjust Font Size
            if (rtUnitLines.Sum(w => w.Sum()) > 0)
            {
                float fRectangleWidth = m_rRectangleF.Width - pBorderOffset * 2; // adjust for line buffer
                float fRectangleHeight = m_rRectangleF.Height - pBorderOffset * 2;
                // The whole text laid on one line sets the width fit; e.g. an inner width of 96
                // and 24 units give size 4.
                float fAbsoluteUnitWidth = rtUnitLines.Sum(l => l.Sum(w => w)); // TT-14499 modification
                
                // calculate widthfittingfontsize using abs width/physical rectangle width
                float fWidthFittingFontSize = fRectangleWidth / fAbsoluteUnitWidth;
                // calculate heightfittingfontsize using rectangle height/# lines*maxlineheight (capped height for forms, line height for fts)
                float fHeightFittingFactor = fRectangleHeight / (rtUnitLines.Count * fLineHeight.GetValueOrDefault(1) * m_oPDFRichText.DefaultLeadingRatio); // TL;DR - this accounts better for the clipped text line FF problem, e.g. TT-14741
                // Multiline height fit is the inner height over lines times spacing times leading;
                // e.g. 46 / (2 * 1 * 1.35) ≈ 17.04. Single-line comb fields fit one character per
                // cell, e.g. 100 / 10 = 10, against height / ratio; other single-line fields
                // divide the height by the mode factor.
                if (m_oPDFRichText.Multiline == false)
                {
                    if (m_oPDFRichText.Comb == true)
                    {
                        fWidthFittingFontSize = m_rRectangleF.Width / m_oPDFRichText.MaxLength;
                        fHeightFittingFactor = fRectangleHeight / m_oPDFRichText.DefaultLeadingRatio;
                    }
                    else
                    {
                        fHeightFittingFactor = fRectangleHeight / pAutoFontFactor;
                    }
                }

                // take the smaller of the two, and make sure it's greater than the min font size
                float fAutoFontSize = Math.Min(fWidthFittingFontSize, fHeightFittingFactor);
                // The candidate never drops below the mode's minimum, even if that makes the text
                // overflow.
                fAutoFontSize = fAutoFontSize < pMinFontSize ? pMinFontSize : fAutoFontSize;

                // Determine AutoFontSize
                float fTimes = 20F;
                if (m_oPDFRichText.Multiline == false)
                {
                    // Rounds down to a multiple of 0.05; e.g. 10.37 * 20 = 207.4, truncated to
                    // 207, gives 10.35.
                    this.m_fAutoFontSize = (float)Math.Truncate((double)(fAutoFontSize * fTimes)) / fTimes; // GOOD // TT-16783
                }
                else
                {
                    // try to fill the space vertically
                    bool bFits = true;
                    // Starting from the candidate, each step tests 0.1 more. Any scaled word wider
                    // than the inner line stops growth, and so does a wrapped line count whose
                    // height exceeds the inner height. Because the total width is known to be
                    // positive, some word must eventually exceed the line, so the loop ends.
                    while (true)
                    {
                        // testing 0.1f increments instead of 1f is working out better for TT-20033
                        // version 21.2: 0.05f increments has better results in some scenarios,
                        // but loses in test scenarios. choosing the larger for now
                        float fTestSize = fAutoFontSize + 0.1f;
                        int iLine = 0;
                        foreach (List<float> lstWords in rtUnitLines)
                        {
                            float fLineCapacity = 0;
                            // Each paragraph starts one more line, and each simulated break below
                            // adds another; e.g. three words of 33 in a width of 96 fill 33, 66,
                            // then break, giving 2 lines.
                            iLine++;
                            foreach (float fUnitQuantityWidth in lstWords)
                            {
                                float fNewUnitWidth = fUnitQuantityWidth * fTestSize;

                                // Continue wordwrap for words which do not exceed line size
                                if (fNewUnitWidth - fRectangleWidth <= 0.003f)
                                {
                                    // Line will exceed overall size so we have all our lines
                                    if (fLineCapacity + fNewUnitWidth - fRectangleWidth > 0.003f)
                                    {
                                        ++iLine;
                                        fLineCapacity = fNewUnitWidth;
                                    }
                                        // Line does not exceed the overall size, so keep building
                                    else
                                        fLineCapacity += fNewUnitWidth;
                                }
                                else
                                {
                                    bFits = false;
                                    break;
                                }
                            }
                            if (bFits == false)
                                break;
                        }
                        if (bFits == false)
                            break;

                        float fTextLength = fTestSize * m_oPDFRichText.DefaultLeadingRatio * fLineHeight.GetValueOrDefault(1);

                        // E.g. 3 lines at size 17.1 with ratio 1.35 need 3 * 23.085 ≈ 69, which
                        // exceeds a height of 46, so the last accepted size stays.
                        if (iLine * fTextLength - fRectangleHeight > 0.003f)
                            break;

                            fAutoFontSize = fTestSize;
                    }
                    m_fAutoFontSize = (float)Math.Truncate((double)(fAutoFontSize * fTimes)) / fTimes; // GOOD // TT-16783;
                }
            }
        }

        /// <summary>
        /// A helper method for calculating lines during wordwrap.
        /// </summary>
        /// <param name="borderOffset"></param>
        /// <param name="xOffset"></param>
        /// <param name="yOffset"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="lineElementCache"></param>
        private void WordWrapCalculateLines(float borderOffset, out float xOffset, out float yOffset, out float x, out float y, out Dictionary<RTLine, AElement> lineElementCache)
        {
            // Cache RightToLeft
            bool bRightToLeft = this.m_oPDFRichText.RightToLeft;

            // Reset WordWrappedLines
            this.m_oWordWrappedLines = new List<RTLine>();

            // Calculate Initial Line Width
            float fInitialLineWidth = 0;
            // Breaks the characters from RenderStartChar up to RenderStopChar into RTLine objects
            // and fixes each line's horizontal start. lineElementCache remembers the element used
            // for every line, for the vertical pass. fInitialLineWidth is the running width of the
            // current line including the pending word, seeded with the first character's element
            // margins and text indent.
            if (m_oPDFRichText.Count > 0)
            {
                fInitialLineWidth = m_oPDFRichText[0].Parent.MarginLeft + m_oPDFRichText[0].Parent.MarginRight + m_oPDFRichText[0].TextIndent; // include text indent for first character, we need to avoid truncating first line
            }

            //traverse the document with the model's ptr
            RTLine rtNormalLine = new RTLine(this);
            // The pending word is held here until a space, a line return or a break commits it to
            // the line, so breaks fall between words where possible; iWhitespaceCount counts
            // spaces already committed to the current line.
            List<RTChar> rtWordBuffer = new List<RTChar>();
            int iWhitespaceCount = 0;
            xOffset = borderOffset;
            // The vertical start is the inner top edge; vertical alignment replaces it later.
            yOffset = (InvertYAxis ? borderOffset : this.m_rRectangleF.Height - borderOffset);
            x = 0;
            y = 0;
            int iLineNumber = 0;
            lineElementCache = new Dictionary<RTLine, AElement>();

            // WordWrap between IndexStart and IndexStop or StartLocation if Stop is Disabled
            int iStart = m_oPDFRichText.RenderStartChar;
            // A stop of -1 or less means render to the end, and larger stops are clamped to Count;
            // e.g. Count 50 with stop 80 gives 50, while stop 20 gives 20.
            int iStop = m_oPDFRichText.RenderStopChar > -1 ?
                (m_oPDFRichText.Count < m_oPDFRichText.RenderStopChar ?
                    m_oPDFRichText.Count : m_oPDFRichText.RenderStopChar) : m_oPDFRichText.Count;
            int index = iStop - iStart;
            for (int i = iStart; i < iStop; i++)
            {
                RTChar rtChar = m_oPDFRichText[i];

                // In multiline text a line return ends the line and stays as its last character,
                // so every line return belongs to the line it closes.
                if (rtChar.Char == '\r' && m_oPDFRichText.Multiline == true)
                {
                    rtNormalLine.AddRange(rtWordBuffer);
                    rtNormalLine.Add(rtChar);
                    this.m_oWordWrappedLines.Add(rtNormalLine);

                    RTLine rtLine = rtNormalLine;
                    TextElement rtCurrentElement = null;
                    if (rtLine.Count > 0)
                    {
                        rtCurrentElement = rtLine[0].Parent;
                    }
                    ProcessLineWordWrap(rtLine, rtCurrentElement, borderOffset, bRightToLeft, ref x, ref xOffset, iLineNumber);
                    lineElementCache.Add(rtLine, rtCurrentElement);
                    iLineNumber++;                    

                    rtNormalLine = new RTLine(this);
                    rtWordBuffer = new List<RTChar>();
                    iWhitespaceCount = 0;

                    // TT-20804: Set line width for next line, before we do anything else for the current line / mitigate autoscale/centering deviations by adding preceding margins/text indents
                    if (i + 1 < iStop)
                        fInitialLineWidth = m_oPDFRichText[i+1].Parent.MarginLeft + m_oPDFRichText[i+1].Parent.MarginRight + m_oPDFRichText[i+1].TextIndent;
                    else
                        fInitialLineWidth = 0;

                    // Last Char was \r\n? exception workaround
                    if (i == (iStop - 1) && (m_oPDFRichText != null || iStop != index))
                    {
                        // When the range ends with a line return, an empty line is appended after
                        // it, taking the return's element, so a caret after the final return has a
                        // line to sit on.
                        this.m_oWordWrappedLines.Add(rtNormalLine);
                        ProcessLineWordWrap(rtNormalLine, rtChar.Parent, borderOffset, bRightToLeft, ref x, ref xOffset, iLineNumber);
                        lineElementCache.Add(rtNormalLine, rtChar.Parent);
                        iLineNumber++;
                    }
                    continue;
                }

                // Calculate Next WidthSum
                // TT-20421: Replace calculation for width using GetDisplayUnit(char).Width with UnitWidth as a multiplier
                float fCharWidth = this.GetCharWidth(rtChar);
                // The width the line would have with this character added.
                float fCurrentLength = fInitialLineWidth + fCharWidth;

                // Check for spaces in spacerun blocks and don't wordwrap them
                if (
                    rtChar.Char == ' '
                    &&
                    rtChar.Parent.Parent is SpanElement
                    &&
                    rtChar.Parent.Parent.Styles.ContainsKey("xfa-spacerun")
                    &&
                    rtChar.Parent.Parent.Styles["xfa-spacerun"] == "yes"
                    )
                {
                    // Spaces inside an XFA spacerun span never trigger a break and stay in the
                    // pending word, so a run of them moves together with the following word.
                    fInitialLineWidth = fCurrentLength;
                    rtWordBuffer.Add(rtChar);
                    continue;
                }

                // Perform WordWrap
                if (m_oPDFRichText.Multiline == true && this.m_eWordWrapMode == WordWrapModeEnu.Normal
                    && fCurrentLength - (m_rRectangleF.Width - borderOffset * 2) > 0.003f // the amount of precision for shape-width-and-glyph fit
                    && i > 0)
                {
                    // Flag to determine whether or not to add a char when breaking
                    //   e.g. ~ then "~ whitespace" we won't break at all and the tilde fits arbitrarily well
                    bool bAddNewChar = true;

                    // Move wordwrapped text to Line
                    if (rtChar.Char == ' ' && rtWordBuffer.Count > 0)
                    {
                        // This branch runs when the width passes the inner width (rectangle minus
                        // both borders) by more than 0.003, only in multiline Normal mode and
                        // never for the first character. Here the overflowing character is a space
                        // ending a pending word, so word and space finish this line and the next
                        // starts empty.
                        bAddNewChar = false;

                        rtWordBuffer.Add(rtChar);
                        iWhitespaceCount++;
                        rtNormalLine.AddRange(rtWordBuffer);
                        rtWordBuffer = new List<RTChar>();
                    }
                    else if (iWhitespaceCount == 0)
                    {
                        // With no space on the line yet, the word alone is wider than a line, so
                        // it is split here and the overflowing character starts the next line.
                        // Otherwise the pending word moves whole to the next line; e.g. after "ab
                        // " was committed, "cd" plus 'e' starts the new line as "cde".
                        rtNormalLine.AddRange(rtWordBuffer);
                        rtWordBuffer = new List<RTChar>();
                    }

                    if (bAddNewChar == true)
                        rtWordBuffer.Add(rtChar);

                    // Add Line (and Recalculate Line Width)
                    this.m_oWordWrappedLines.Add(rtNormalLine);

                    // The line's first character decides its element; a line with no characters
                    // passes null and ProcessLineWordWrap borrows one.
                    RTLine rtLine = rtNormalLine;
                    TextElement rtCurrentElement = null;
                    if (rtLine.Count > 0)
                    {
                        rtCurrentElement = rtLine[0].Parent;
                    }
                    ProcessLineWordWrap(rtLine, rtCurrentElement, borderOffset, bRightToLeft, ref x, ref xOffset, iLineNumber);
                    lineElementCache.Add(rtLine, rtCurrentElement);
                    iLineNumber++;

                    rtNormalLine = new RTLine(this);

                    // The next line's width restarts from the carried word's element margins and
                    // indent plus the carried characters' widths; e.g. "cde" at 5 each with no
                    // margins gives 15.
                    if (rtWordBuffer.Count > 0)
                    {
                        fInitialLineWidth = rtWordBuffer[0].Parent.MarginLeft + rtWordBuffer[0].Parent.MarginRight + rtWordBuffer[0].TextIndent; // include text indent for first character, we need to avoid truncating first line
                    }
                    else if (i + 1 < iStop)
                    {
                        fInitialLineWidth = m_oPDFRichText[i+1].Parent.MarginLeft + m_oPDFRichText[i+1].Parent.MarginRight + m_oPDFRichText[i+1].TextIndent;
                    }
                    else
                    {
                        fInitialLineWidth = 0;
                    }

                    foreach (RTChar rtWordBufferChar in rtWordBuffer)
                    {
                        fInitialLineWidth += this.GetCharWidth(rtWordBufferChar);
                    }
                    iWhitespaceCount = 0;
                }
                else
                {
                    // Continue wordwrap for words which do not exceed line size and reset line width
                    fInitialLineWidth = fCurrentLength;
                    // Without overflow the character joins the pending word, and a space commits
                    // that word, so the line only grows by whole words.
                    rtWordBuffer.Add(rtChar);

                    if (rtChar.Char == ' ')
                    {
                        iWhitespaceCount++;
                        rtNormalLine.AddRange(rtWordBuffer);
                        rtWordBuffer = new List<RTChar>();
                    }
                }
            }
            // Leftovers are flushed, and a final line is added only if it has characters, so empty
            // text yields no lines unless the line-return case above added one.
            if (rtWordBuffer.Count > 0)
            {
                rtNormalLine.AddRange(rtWordBuffer);
            }
            if (rtNormalLine.Count > 0)
            {
                this.m_oWordWrappedLines.Add(rtNormalLine);
                ProcessLineWordWrap(rtNormalLine, rtNormalLine[0].Parent, borderOffset, bRightToLeft, ref x, ref xOffset, iLineNumber);
                lineElementCache.Add(rtNormalLine, rtNormalLine[0].Parent);
                iLineNumber++;
            }
        }

        /// <summary>
        /// A helper method for calculating vertical spacing during wordwrap.
        /// </summary>
        /// <param name="borderOffset"></param>
        /// <param name="xOffset"></param>
        /// <param name="yOffset"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="lineElementCache"></param>
        private void WordWrapVerticalSpacing(float borderOffset, ref float xOffset, ref float yOffset, ref float x, ref float y, Dictionary<RTLine, AElement> lineElementCache)
        {
            // Sets the first line's baseline from the body's vertical alignment, then positions
            // every line in list order through PostProcessLineWordWrap, which carries y by
            // reference from one line to the next. Alignments other than Top, Middle and Bottom
            // keep the inner top edge.
            bool bRightToLeft = m_oPDFRichText.RightToLeft;

            Mirilix.Types.Core.Enums.VerticalAlignmentEnum eVJust = this.m_oPDFRichText.Body.VJustification;
            switch (eVJust)
            {
                case Mirilix.Types.Core.Enums.VerticalAlignmentEnum.Top:
                    //N.B.: Top vertical-alignment
                    if (this.m_oWordWrappedLines.Count > 0)
                    {
                        RTLine rtLine = this.m_oWordWrappedLines[0];

                        if(m_oPDFRichText.Body.MarginSet)
                        {
                            // With a margin, the first baseline drops by the font's box top; e.g.
                            // MaxBBoxY 900 at size 10 gives 9. A positive MaxLineOffset replaces
                            // that value.
                            float height = ((float)rtLine.MaxBBoxY/1000)*rtLine.MaxFontSize;
                            
                            //code for: MaxLineOffset Set to Max Ascent - Min Descent
                            if (rtLine.MaxLineOffset > 0)
                            {
                                height = ((float) rtLine.MaxLineOffset);
                            }

                            yOffset = yOffset + (InvertYAxis ? height : -height);
                        }
                        else
                        {
                            // Without a margin, the first baseline drops by one full font size.
                            yOffset = yOffset + (InvertYAxis ? rtLine.MaxFontSize : -rtLine.MaxFontSize);
                        }
                    }
                    break;
                case Mirilix.Types.Core.Enums.VerticalAlignmentEnum.Middle:
                    //N.B.: Middle vertical-alignment
                    float offset, totalHeight;
                    // Middle and Bottom measure the whole block first, so these steps depend on
                    // the lines having been built by WordWrapCalculateLines.
                    CalculateOffsetAndTotalHeight(out offset, out totalHeight);
                    yOffset = MiddleYOffsetCalculation(offset, totalHeight);
                    break;
                case Mirilix.Types.Core.Enums.VerticalAlignmentEnum.Bottom:
                    //N.B.: Bottom vertical-alignment
                    CalculateOffsetAndTotalHeight(out offset, out totalHeight);
                    yOffset = BottomYOffsetCalculation(offset, borderOffset, totalHeight);
                    break;
                default:
                    break;
            }

            // Adjust Render Position to Previous Line Height
            for (int iLineIndex = 0; iLineIndex < this.m_oWordWrappedLines.Count; iLineIndex++)
            {
                RTLine rtLine = this.m_oWordWrappedLines[iLineIndex];
                // Every line added during breaking also got an entry in lineElementCache, so this
                // lookup relies on the two passes running on the same list.
                this.PostProcessLineWordWrap(rtLine, lineElementCache[rtLine], bRightToLeft, ref y, ref yOffset, iLineIndex);
            }
        }

        /// <summary>
        /// The first line counts a full font size, or only the box top share when the line holds
        /// non-ASCII characters. Later lines add size times leading times the previous line's
        /// LineHeight. A last non-ASCII line adds its descent, and margins are added for every
        /// line. maxLine is the widest line, e.g. two ASCII lines at 10 give 10 + 13.5 = 23.5.
        /// </summary>
        public void CalculateHeightAndMaxLineWidth(out float height, bool pDropTrailingWhitespace, out float maxLine)
        {
            height = 0;
            maxLine = 0;
            for (int i = 0; i < this.m_oWordWrappedLines.Count; i++)
            {
                RTLine rtLine = this.m_oWordWrappedLines[i];

                // Check for ascii vs non-ascii so we can set correct line height
                bool bHasEncoding = rtLine.ContainsNonAsciiCharacter();

                float fTemp = rtLine.GetTotalWidth(pDropTrailingWhitespace);
                if (fTemp > maxLine)
                {
                    // Account for whitespace
                    maxLine = fTemp;
                }

                // Calculate Height of First Line
                if (i == 0)
                {
                    float PreviousLineHeightRatio = bHasEncoding ? rtLine.MaxFontSize * (rtLine.MaxBBoxY / 1000f) : rtLine.MaxFontSize;
                    height += PreviousLineHeightRatio;
                }
                else
                {
                    float PreviousLineHeightRatio = 1;
                    RTLine rtLinePrevious = this.m_oWordWrappedLines[i - 1];
                    if (rtLinePrevious.Count > 0)
                    {
                        PreviousLineHeightRatio = rtLinePrevious[0].Parent.LineHeight;
                    }

                    float fNewHeight = rtLine.MaxFontSize * m_oPDFRichText.DefaultLeadingRatio * PreviousLineHeightRatio;
                    height += fNewHeight;
                }

                // Might need to add a bit of height to account for final char font size
                if (i == this.m_oWordWrappedLines.Count - 1 & bHasEncoding)
                {

                    // fix (correct) for Heights if required (this needs to be refined to MaxAscent - MinDescent)
                    // Adding | -(rtLine.BBoxY / 1000) = (MaxBBoxY - BBoxY) / 1000 \ to fHeight calc.
                    height += (-rtLine.MinBBoxY / 1000f) * rtLine.MaxFontSize;
                }

                height += rtLine.MarginTop + rtLine.MarginBottom;
            }
        }

        /// <summary>
        /// Like the height sum above but always uses the box metrics and ignores margins. offset is
        /// the first line's ascent; e.g. box 900 / -200 with two lines at 10 gives a total of 9 +
        /// 13.5 + 2 = 24.5 and an offset of 9.
        /// </summary>
        public void CalculateOffsetAndTotalHeight(out float offset,out float totalHeight)
        {
            totalHeight = 0;
            offset = 0;
            for (int i = 0; i < this.m_oWordWrappedLines.Count; i++)
            {
                RTLine rtLine = this.m_oWordWrappedLines[i];
                if (i == 0)
                {
                    totalHeight += rtLine.MaxFontSize * (rtLine.MaxBBoxY / 1000f);
                    offset = totalHeight;
                }
                else
                {
                    float fPreviousLineHeightRatio = 1;
                    RTLine rtLineLast = this.m_oWordWrappedLines[i - 1];
                    if (rtLineLast.Count > 0)
                    {
                        fPreviousLineHeightRatio = rtLineLast[0].Parent.LineHeight;
                    }

                    float fNewHeight = rtLine.MaxFontSize * m_oPDFRichText.DefaultLeadingRatio * fPreviousLineHeightRatio;
                    totalHeight += fNewHeight;
                }

                // Might need to add a bit of height to account for final char font size
                if (i == this.m_oWordWrappedLines.Count - 1)
                {
                    // fix (correct) for Heights if required (this needs to be refined to MaxAscent - MinDescent)
                    // Adding | -(rtLine.BBoxY / 1000) = (MaxBBoxY - BBoxY) / 1000 \ to fHeight calc.
                    totalHeight += (-rtLine.MinBBoxY / 1000f) * rtLine.MaxFontSize;
                }

            }
        }

        /// <summary>
        /// Centres the block so the first baseline sits offset below its top; e.g. height 50, total
        /// 24.5 and offset 9 give 12.75 + 9 = 21.75, which becomes 28.25 when not inverted.
        /// </summary>
        public float MiddleYOffsetCalculation(float offset, float totalHeight)
        {
            float yOffset = (this.m_rRectangleF.Height - totalHeight) / 2F + offset;
            if (!InvertYAxis)
            {
                yOffset = this.m_rRectangleF.Height - yOffset;
            }
            return yOffset;
        }

        /// <summary>
        /// Puts the block's bottom on the inner bottom edge; e.g. border 2, total 24.5 and offset 9
        /// put the first baseline at 17.5 above the bottom, and inverted it becomes Height minus
        /// that.
        /// </summary>
        public float BottomYOffsetCalculation(float offset, float borderOffset, float totalHeight)
        {
            float yOffset = borderOffset + totalHeight - offset;
            if (InvertYAxis)
            {
                yOffset = this.m_rRectangleF.Height - (borderOffset + totalHeight - offset);
            }
            return yOffset;
        }

        /// <summary>
        /// A method for non-visually trimming excess RTChars from wordwrapped lines.
        /// </summary>
        /// <remarks>Thread safety: (unknown) internally this protects some basic calculations with a lock</remarks>
        /// <returns></returns>
        public bool TrimExtraText()
        {
            // Deletes characters from the end, first to respect MaxLength, then under DoNotScroll
            // until the last line fits. Each DoNotScroll deletion is followed by a full rewrap.
            // DoTextChanged fires once with the original count, and the result tells whether
            // anything was removed.
            lock (m_oSyncRoot)
            {
                int count = this.m_oPDFRichText.Count;
                bool rtValue = false;
                // Honor MaxChars before anything else
                int mlMaxChars = this.m_oPDFRichText.MaxLength;
                if (mlMaxChars > 0)
                {
                    while (this.m_oPDFRichText.Count > mlMaxChars)
                    {
                        this.m_oPDFRichText.Delete(this.m_oPDFRichText.Count - 1, false, true);
                        rtValue = true;
                    }
                }

                if (m_oPDFRichText.DoNotScroll == true)
                {
                    // Trim Chars if Required
                    // Get BorderWidth
                    float fBorderWidth = 0;
                    switch (this.m_eDisplayMode)
                    {
                        case DisplayModeEnu.FreeText:	/* FreeText */
                            fBorderWidth = GetFreeTextBorderWidth();
                            break;
                        case DisplayModeEnu.LeaderLine:	/* LeaderLine */
                            fBorderWidth = 0;
                            break;
                        case DisplayModeEnu.Editor:	/* Edit Control */
                            fBorderWidth = 2;
                            break;
                        case DisplayModeEnu.FormField:	/* Form Field */
                            fBorderWidth = Math.Max(2, this.m_oPDFRichText.Host.BorderWidth * 2);
                            break;
                        case DisplayModeEnu.XFAField:	/* XFA Field */
                            fBorderWidth = this.m_oPDFRichText.Host.BorderWidth*2;
                            break;
                    }

                    while (true)
                    {
                        this.WordWrap();

                        int iCount = this.m_oWordWrappedLines.Count;
                        // An empty layout cannot be trimmed further.
                        if (iCount == 0)
                            break;

                        RTLine rtLine = this.m_oWordWrappedLines[iCount - 1];
                        float fWidthNoWhitespace = rtLine.GetTotalWidth(false);
                        float fCurrHeight = rtLine.Location.Y;
                        // The space left under the last baseline; not inverted, that is its Y
                        // minus the border, and a negative value means it dropped below the inner
                        // area.
                        float fHeight = this.InvertYAxis == true ? m_rRectangleF.Height - fBorderWidth * 2 - fCurrHeight : fCurrHeight - fBorderWidth;
                        // A single line is exempt from the height test but must still fit the
                        // inner width without its trailing whitespace.
                        if ((fHeight >= 0 || m_oWordWrappedLines.Count <= 1) && fWidthNoWhitespace <= m_rRectangleF.Width - fBorderWidth * 2)
                            break;
                        this.m_oPDFRichText.Delete(this.m_oPDFRichText.Count - 1, false, true);
                        rtValue = true;
                    }
                }

                if (rtValue == true)
                    this.m_oPDFRichText.DoTextChanged(this.m_oPDFRichText.Count, this.m_oPDFRichText.Count, count);

                return rtValue;
            }
        }

        /// <summary>
        /// A method for non-visually trimming excess RTChars from wordwrapped lines.
        /// </summary>
        /// <remarks>Thread safety: (unknown) internally this protects some basic calculations with a lock</remarks>
        /// <returns></returns>
        public bool TrimToHeight()
        {
            // Same deletion rules as TrimExtraText, but the DoNotScroll test uses the span from
            // the first to the last baseline plus the first line's font size against the full
            // height, and the width of the first line; e.g. first Y 90, last Y 20 and size 12 need
            // 82, so a height of 80 deletes one more character.
            lock (m_oSyncRoot)
            {
                int count = this.m_oPDFRichText.Count;
                bool rtValue = false;
                // Honor MaxChars before anything else
                int mlMaxChars = this.m_oPDFRichText.MaxLength;
                if (mlMaxChars > 0)
                {
                    while (this.m_oPDFRichText.Count > mlMaxChars)
                    {
                        this.m_oPDFRichText.Delete(this.m_oPDFRichText.Count - 1, false, true);
                        rtValue = true;
                    }
                }

                if (m_oPDFRichText.DoNotScroll == true)
                {
                    // Trim Chars if Required
                    // Get BorderWidth
                    float fBorderWidth = 0;
                    switch (this.m_eDisplayMode)
                    {
                        case DisplayModeEnu.FreeText:	/* FreeText */
                            fBorderWidth = GetFreeTextBorderWidth();
                            break;
                        case DisplayModeEnu.LeaderLine:	/* LeaderLine */
                            fBorderWidth = 0;
                            break;
                        case DisplayModeEnu.Editor:	/* Edit Control */
                            fBorderWidth = 2;
                            break;
                        case DisplayModeEnu.FormField:	/* Form Field */
                            fBorderWidth = Math.Max(2, this.m_oPDFRichText.Host.BorderWidth * 2);
                            break;
                        case DisplayModeEnu.XFAField:	/* XFA Field */
                            fBorderWidth = this.m_oPDFRichText.Host.BorderWidth*2;
                            break;
                    }

                    while (true)
                    {
                        this.WordWrap();

                        int iCount = this.m_oWordWrappedLines.Count;
                        if (iCount == 0)
                            break;

                        RTLine rtFirstLine = this.m_oWordWrappedLines[0];
                        float fLineWidth = rtFirstLine.GetWidth(false);
                        float fCurrHeight = this.m_oWordWrappedLines[0].Location.Y - this.m_oWordWrappedLines[iCount - 1].Location.Y;
                        float fHeight = m_rRectangleF.Height - (fCurrHeight + rtFirstLine.MaxFontSize);

                        if ((fHeight >= 0 || m_oWordWrappedLines.Count <= 1) && fLineWidth <= m_rRectangleF.Width - fBorderWidth * 2)
                            break;
                        this.m_oPDFRichText.Delete(this.m_oPDFRichText.Count - 1, false, true);
                        rtValue = true;
                    }
                }

                if (rtValue == true)
                {
                    // Up to the last three characters become '.', as many as remain after
                    // trimming.
                    this.m_oPDFRichText.DoTextChanged(this.m_oPDFRichText.Count, this.m_oPDFRichText.Count, count);
                    for (int iDot = Math.Max(0, this.m_oPDFRichText.Count - 3); iDot < this.m_oPDFRichText.Count; iDot++)
                        this.m_oPDFRichText[iDot].Char = '.';
                }

                return rtValue;
            }
        }

        /// <summary>
        /// Normal mode with no selection or disabled styling.
        /// </summary>
        public void Render()
        {
            this.Render(RenderModeEnu.Normal);
        }

        /// <summary>
        /// Identity by default; a subclass can map a font item to the one it can actually draw, and
        /// layout and rendering pass the body, line and section fonts through it.
        /// </summary>
        protected virtual AFontItem ProcessLoadFontItem(AFontItem pFontItem)
        {
            return pFontItem;
        }

        /// <summary>
        /// Wraps first if no lines exist, and does nothing when the rectangle stays empty or there
        /// are no lines. Drawing state starts from the first character of the first line; each line
        /// is drawn carrying that state forward, and decorations are stroked after EndText.
        /// </summary>
        public virtual void Render(RenderModeEnu pRenderMode)
        {
            lock (m_oSyncRoot)
            {
                // Return if Word Wrapped Lines is Null
                if (this.m_oWordWrappedLines == null)
                    this.WordWrap();
                if (this.m_oWordWrappedLines == null)
                    return;
                if (this.m_oWordWrappedLines.Count == 0)
                    return;

                // Begin Text
                this.BeginText();

                // Set up vars
                RTLine firstLine = this.m_oWordWrappedLines[0];
                float fLastLineWidth = firstLine.GetWidth(true);

                BBColor rtColor = firstLine[0].Parent.Color;
                this.SetFillColor(rtColor);
                AFontItem rtFontItem = ProcessLoadFontItem(firstLine[0].Parent.FontItem);
                // An autosize value overrides every element's adjusted size for the whole render.
                float fFontSize = this.m_fAutoFontSize != null ? this.m_fAutoFontSize.Value : firstLine[0].Parent.AdjustedFontSize;
                bool bForceBold = firstLine[0].Parent.ForceBold;
                bool bForceItalic = firstLine[0].Parent.ForceItalic;
                // Forced bold sets the stroke color to the fill color before SetFont.
                if (bForceBold)
                    this.SetStrokeColor(rtColor);
                this.SetFont(rtFontItem, fFontSize, bForceBold, bForceItalic);
                bool bUnderline = firstLine[0].Parent.Underline;
                bool bLineThrough = firstLine[0].Parent.LineThrough;
                List<TextDecorationItem> textDecorationItems = new List<TextDecorationItem>();
                float fTextRise = 0;
                bool rightToLeft = m_oPDFRichText.RightToLeft;
                // Font, color, decoration flags and rise pass by reference across lines, so state
                // is changed only when a later character differs.
                for (int i = 0; i < m_oWordWrappedLines.Count; i++)
                {
                    RTLine rtLine = this.m_oWordWrappedLines[i];
                    ProcessLineRender(rtLine, rightToLeft, ref rtFontItem, ref fFontSize, ref bForceBold, ref bForceItalic, ref rtColor, ref bUnderline, ref bLineThrough, ref textDecorationItems, ref fTextRise);
                }

                // End Text
                this.EndText();

                // Stroke width and color start from the first decoration, and the color is reset
                // only when the next item's ARGB value differs.
                if (textDecorationItems.Count > 0)
                {
                    float fLineWidth = textDecorationItems[0].Width;
                    SetLineWidth(fLineWidth);
                    BBColor rtSrokeColor = textDecorationItems[0].Color;
                    SetStrokeColor(rtSrokeColor);
                    foreach (TextDecorationItem textDecorationItem in textDecorationItems)
                    {
                        if (rtSrokeColor.ToArgb() != textDecorationItem.Color.ToArgb())
                        {
                            rtSrokeColor = textDecorationItem.Color;
                            SetStrokeColor(rtSrokeColor);
                        }
                        if (!BBMath.Equals(fLastLineWidth, textDecorationItem.Width))
                        {
                            fLineWidth = textDecorationItem.Width;
                            SetLineWidth(fLineWidth);
                        }
                        this.DrawLine(textDecorationItem.Point1, textDecorationItem.Point2);
                    }
                }
            }
        }

        /// <summary>
        /// Batches consecutive characters that share a rendering font into one ShowText call,
        /// flushing a run whenever a new section starts or the line's last character is reached,
        /// and queues an underline or line-through for each flushed run. Comb fields instead draw
        /// each character at its cached position.
        /// </summary>
        private void ProcessLineRender(RTLine pLine, bool pRightToLeft, ref AFontItem pFontItem, ref float pFontSize, ref bool pForceBold, ref bool pForceItalic, ref BBColor pColor, ref bool pUnderline, ref bool pLineThrough, ref List<TextDecorationItem> pTextDecorationItems, ref float pTextRise)
        {
            StringBuilder sb = new StringBuilder();
            bool bLastWasWhitespace = false;
            int iCount = pLine.Count;

            float fCurrentLength = 0;
            BBPointF rX = pLine.Location;
            // Runs start at the line's X from wrapping and advance by the widths of what has been
            // drawn.
            float fX = rX.X; // TT-15908: assign initial x coordinate value from the line location
            float fYy = rX.Y;

            // Render each char
            for (int i = 0; i < iCount; i++)
            {
                RTChar rtChar = pLine[i];

                // Special Case for Comb
                if (m_oPDFRichText.Comb == true)
                {
                    // Each comb character is drawn alone at the position PostProcessLineWordWrap
                    // cached.
                    char[] cChar = new char[] { rtChar.Char };

                    // Process New Line with fHeight and Font
                    BBPointF rNewPoint = this.GetCharacterPosition(rtChar);
                    this.ProcessShowText(pFontItem, new string(cChar), rNewPoint.X, rNewPoint.Y, pRightToLeft);
                    continue;
                }

                // Check for differences w/ AdjustFontSize support
                bool bNewSection = rtChar.CharType == RTChar.CharTypeEnu.Unique || !ReferenceEquals(rtChar.RenderingFont, pFontItem);
                // A section starts at a character of type Unique or when its rendering font
                // differs from the current one by reference.
                bool bFinalChar = (i == iCount - 1);
                if (bFinalChar == true)
                {
                    // A trailing space or line return is marked so it is not appended and drawn.
                    switch (rtChar.Char)
                    {
                        case '\r':
                        case ' ':
                            bLastWasWhitespace = true;
                            break;
                        default:
                            break;
                    }
                }

                if (bNewSection || bFinalChar)
                {
                    // A final character that also starts a section takes two passes: the first
                    // flushes the run so far and switches state, and the second draws the final
                    // character alone in the new state. Any other case takes one pass, which
                    // flushes the run and, for a final character, appends it first.
                    int iTime = 1;
                    if (bFinalChar)
                        iTime = (bNewSection ? 2 : 1);
                    for (int iSubIndex = (iTime - 1); iSubIndex >= 0; iSubIndex--)
                    {
                        // Push New Char into StringBuilder
                        if (bFinalChar && iSubIndex == 0 && bLastWasWhitespace == false)
                        {
                            sb.Append(rtChar.Char);
                            fCurrentLength += GetCharWidth(rtChar);
                        }

                        // Render Current Substring
                        if (sb.Length > 0)
                        {
                            ProcessShowText(pFontItem, sb.ToString(), fX, fYy, pRightToLeft);

                            // Reset Current StringBuilder
                            sb.Length = 0;
                        }

                        // Render Underline
                        if (fCurrentLength > 0)
                        {
                            // Text rise doubles the size used for the underline. The offset is the
                            // font's UnderlinePosition times that size, and the thickness is 5
                            // percent of it; e.g. size 10 gives 0.5.
                            float fUnderlineSize = pFontSize;
                            if (pUnderline == true)
                            {
                                // Create Underline Line
                                if (!BBMath.IsZero(pTextRise))
                                {
                                    fUnderlineSize *= 2;
                                }
                                float fUnderlineOffSet = pFontItem.Font.UnderlinePosition * fUnderlineSize;
                                float fUnderlineYPosition = fYy - (InvertYAxis ? fUnderlineOffSet : -fUnderlineOffSet);
                                BBPointF rUnderlineStart = new BBPointF(fX, fUnderlineYPosition);
                                BBPointF rUnderlineEnd = new BBPointF(fX + fCurrentLength, fUnderlineYPosition);
                                pTextDecorationItems.Add(new TextDecorationItem(rUnderlineStart,
                                                                                    rUnderlineEnd,
                                                                                    pColor,
                                                                                    fUnderlineSize * 0.05f));
                            }

                            // The strike line sits at the text rise plus a third of the font size
                            // above the baseline; e.g. size 12 with no rise gives 4, and it shares
                            // the underline's thickness.
                            if (pLineThrough == true)
                            {
                                // Create Line Through Line
                                float fLineThroughOffset = pTextRise + pFontSize/3.0f;
                                float fLineThroughYPosition = fYy - (InvertYAxis ? fLineThroughOffset : -fLineThroughOffset);
                                BBPointF rLineThroughStart = new BBPointF(fX, fLineThroughYPosition);
                                BBPointF rLineThroughEnd = new BBPointF(fX + fCurrentLength, fLineThroughYPosition);
                                pTextDecorationItems.Add(new TextDecorationItem(rLineThroughStart,
                                                                                    rLineThroughEnd,
                                                                                    pColor,
                                                                                    fUnderlineSize * 0.05f));
                            }
                        }
                        // Move Pointer back to correct position
                        // pointer based on width, rather than manhattan distance
                        fX += fCurrentLength;
                        // The next run starts where this one ended, because fX moves by the
                        // measured run width.
                        fCurrentLength = 0;

                        // TT-18001: check if s = 1: we should not process the last char twice for ' ' or '\r'
                        // Check for New Section
                        if (bFinalChar && bNewSection && iSubIndex == 1)
                        {
                            // Set Color
                            this.ProcessNewSection(rtChar, ref pFontItem, ref pFontSize, ref pForceBold, ref pForceItalic, ref pColor, ref pUnderline, ref pLineThrough, ref pTextRise);
                        }
                    }
                }
                // The new section's state is applied before its first character joins the next
                // run.
                if (bNewSection)
                {
                    // Set Color
                    this.ProcessNewSection(rtChar, ref pFontItem, ref pFontSize, ref pForceBold, ref pForceItalic, ref pColor, ref pUnderline, ref pLineThrough, ref pTextRise);
                }
                sb.Append(rtChar.Char);
                fCurrentLength += this.GetCharWidth(rtChar);
            }
        }

        /// <summary>
        /// Updates each piece of drawing state only when it differs: fill color by ARGB, font when
        /// the item, size, bold or italic change, and text rise when the value changes. Underline
        /// and line-through flags are always copied from the character's element.
        /// </summary>
        private void ProcessNewSection(RTChar pChar, ref AFontItem pFontItem, ref float pFontSize, ref bool pForceBold, ref bool pForceItalic, ref BBColor pColor, ref bool pUnderline, ref bool pLineThrough, ref float pTextRise)
        {
            // Set Color
            BBColor rtColor = pChar.Parent.Color;
            if (rtColor.ToArgb() != pColor.ToArgb())
            {
                pColor = rtColor;
                this.SetFillColor(pColor);
            }

            // Set TextRise
            AFontItem rtFont = ProcessLoadFontItem(pChar.RenderingFont);
            float fFontSize = this.m_fAutoFontSize != null ? this.m_fAutoFontSize.Value : pChar.Parent.AdjustedFontSize;
            bool bForceBold = pChar.Parent.ForceBold;
            bool bForceItalic = pChar.Parent.ForceItalic;
            if (!ReferenceEquals(rtFont, pFontItem) || fFontSize != pFontSize || bForceBold != pForceBold || bForceItalic != pForceItalic)
            {
                pFontItem = rtFont;
                pFontSize = fFontSize;
                pForceBold = bForceBold;
                pForceItalic = bForceItalic;

                if (pForceBold)
                    this.SetStrokeColor(pColor);
                this.SetFont(pFontItem, pFontSize, pForceBold, pForceItalic);
            }

            // Default for underline AND line through
            pUnderline = pChar.Parent.Underline;
            pLineThrough = pChar.Parent.LineThrough;
            float fTextRise = pChar.Parent.TextRise;
            if (fTextRise != pTextRise)
            {
                pTextRise = fTextRise;
                this.SetTextRise(pTextRise);
            }
        }

        #endregion

        #region TextDecorationItem Definition

        /// <summary>
        /// One decoration stroke from Point1 to Point2 with its color and thickness; Render
        /// collects these during text output and draws them after EndText.
        /// </summary>
        private class TextDecorationItem
        {
            private BBPointF m_oPoint1;
            private BBPointF m_oPoint2;
            private BBColor m_oColor;
            private float m_fWidth;

            public TextDecorationItem(BBPointF pPoint1, BBPointF pPoint2, BBColor pColor, float pWidth)
            {
                m_oPoint1 = pPoint1;
                m_oPoint2 = pPoint2;
                m_oColor = pColor;
                m_fWidth = pWidth;
            }

            public BBPointF Point1
            {
                get { return m_oPoint1; }
            }

            public BBPointF Point2
            {
                get { return m_oPoint2; }
            }

            public BBColor Color
            {
                get { return m_oColor; }
            }

            public float Width
            {
                get { return m_fWidth; }
            }
        }

        #endregion
    }
}
