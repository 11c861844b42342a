/*
 * Shared layout for text-like fields. Text is measured through a metrics helper, the content area
 * is sized from that measurement within the minimum and maximum sizes, and a field can break
 * across layout areas. Construction picks the plain or rich value node, Initialize measures once,
 * and setting the width measures again. GetValidSplit proposes a break height, then SetSplit
 * records which slice of the text this piece shows, as content offsets and as a character range;
 * AbsoluteH then reports that slice's height.
 */
using System;
using Mirilix.Core.XFA.DOMConfig;
using Mirilix.Core.XFA.DOMData;
using Mirilix.Core.XFA.DOMForm;
using Mirilix.Core.XFA.DOMHierarchy;
using Mirilix.Core.XFA.DOMLayout.Interfaces;

namespace Mirilix.Core.XFA.DOMLayout
{
    internal abstract class TextBaseFLC : FieldLayoutContent, IXFATextEditField
    {
        protected readonly Text _plainTextFDE;
        protected readonly ExData _richTextFDE;

        /// <summary>
        /// Measured text size in points, filled by SizeRichTextContent and read by ContentW and
        /// ContentH.
        /// </summary>
        protected Measurement _textH = Measurement.ZERO;
        protected Measurement _textW = Measurement.ZERO;
        /// <summary>
        /// Start and stop of the shown slice, measured from the top of the content below
        /// NaturalHeightTop.
        /// </summary>
        protected Measurement _textStartH = Measurement.ZERO;
        protected Measurement _textStopH = Measurement.ZERO;

        public Measurement TextStartH { get { return _textStartH; } }
        public Measurement TextStopH { get { return _textStopH; } }

        public abstract int CombCells { get; }

        public abstract ScrollPolicy HScrollPolicy { get; }
        public abstract bool MultiLine { get; }
        public abstract bool SupportsRichText { get; }

        bool _isSplitText = false;
        int _splitCharStart = 0;
        protected int _splitCharIndex = 0;
        /// <summary>
        /// -1 means no character range; IsSplit is true only once the stop index is positive.
        /// </summary>
        int _splitCharStop = -1;

        public override int SplitCharStart { get { return _splitCharStart; } }
        public override int SplitCharStop { get { return _splitCharStop; } }
        public override bool IsSplit { get { return _splitCharStop > 0; } }
        public int SplitCharIndex { get { return _splitCharIndex; } }

        public TextBaseFLC(Field pField) : base(pField)
        {
            // Column width growth starts equal to width growth; ContentW and the measuring step
            // also check it.
            _isColWGrowable = _isWGrowable;
            if (pField.Value != null)
            {
                // Each is null unless the value's child is of that type, and both are null when
                // there is no value.
                _plainTextFDE = pField.Value.OneOfChild as Text;
                _richTextFDE = pField.Value.OneOfChild as ExData;
            }
        }

        public override void Initialize()
        {
            base.Initialize();
            // Measuring reads AbsoluteW, AbsoluteH and the growth limits, so it follows base
            // initialisation.
            SizeRichTextContent();
        }

        protected override void SetKeepIntactDefaults()
        {
            // An unset intact rule becomes none, which is the only setting under which
            // GetValidSplit offers a break.
            if (_keep.intact == AreaConstraint.Default)
            {
                _keep.intact = AreaConstraint.none;
            }
        }

        public Measurement TextW { get { return _textW; } set { _textW = value; } }
        public Measurement TextH { get { return _textH; } set { _textH = value; } }

        public override Measurement AbsoluteH
        {
            get
            {
                if (_isSplitText)
                {
                    // Each piece counts only its own margins. A top piece with NaturalHeightTop 4
                    // and stop 50 is 54 high, a middle piece is just stop minus start, and the
                    // bottom piece adds the bottom margin to its slice.
                    if (_splitType == LayoutContentSplitType.SPLIT_TOP)
                    {
                        return NaturalHeightTop + _textStopH;
                    }
                    else if (_splitType == LayoutContentSplitType.SPLIT_MIDDLE)
                    {
                        return _textStopH - _textStartH;
                    }
                    else if (_splitType == LayoutContentSplitType.SPLIT_BOTTOM)
                    {
                        return NaturalHeightBottom + _textStopH - _textStartH;
                    }
                }
                // Unsplit content, or a split type other than these three, uses the base height.
                return base.AbsoluteH;
            }
            set
            {
                // Height is derived from the text and the split state, so it cannot be set.
                throw new InvalidOperationException();
            }
        }

        public override Measurement AbsoluteW
        {
            get
            {
                return base.AbsoluteW;
            }
            set
            {
                base.AbsoluteW = value;
                // A new width changes line wrapping, so the text is measured again.
                SizeRichTextContent();
            }
        }

        public override Measurement ContentH
        {
            get
            {
                if (_isHGrowable)
                {
                    // Growable height is text height plus inner margins, clamped so that with the
                    // outer margins it stays within the maximum and then the minimum. For example,
                    // text 30, inner 4, outer 10 and maximum 40 give 44 > 40, so the result is 30.
                    // The minimum is checked last, so it wins when the two conflict.
                    Measurement temp = _textH + InnerNaturalHeight;
                    if (temp + NaturalHeight > _maxH)
                    {
                        temp = _maxH - NaturalHeight;
                    }
                    if (temp + NaturalHeight < _minH)
                    {
                        temp = _minH - NaturalHeight;
                    }
                    return temp;
                }
                else
                {
                    // Fixed height leaves the set height less the outer margins.
                    return _h - NaturalHeight;
                }
            }
        }

        public override Measurement ContentW
        {
            get
            {
                // Width grows from the text only when both width and column width may grow; the
                // clamping matches ContentH.
                if (_isWGrowable && _isColWGrowable)
                {
                    Measurement temp = _textW + InnerNaturalWidth;
                    if (temp + NaturalWidth > _maxW)
                    {
                        temp = _maxW - NaturalWidth;
                    }
                    if (temp + NaturalWidth < _minW)
                    {
                        temp = _minW - NaturalWidth;
                    }
                    return temp;
                }
                else
                {
                    return _w - NaturalWidth;
                }
            }
        }

        /// <summary>
        /// Returns zero when no split is allowed, the break falls in the top margins or no text
        /// metrics helper is set, full height when all fits, and stops before the bottom margin
        /// when only margins would remain; otherwise a line break from text metrics.
        /// </summary>
        public override Measurement GetValidSplit(Measurement startHeight)
        {
            if (_keep.intact == AreaConstraint.none)
            {
                // A break at or above the top margins would leave none of the text in the first
                // piece.
                if (startHeight <= NaturalHeightTop + InnerNaturalHeightTop)
                {
                    return Measurement.ZERO;
                }
                if (startHeight >= AbsoluteH)
                {
                    return AbsoluteH;
                }
                // For example, height 100 with bottom margins 3 + 2 and a start of 97 returns 100
                // - 3 = 97.
                if (startHeight >= AbsoluteH - (NaturalHeightBottom + InnerNaturalHeightBottom))
                {
                    return AbsoluteH - NaturalHeightBottom;
                }
                if (_richTextMetricsHelper == null)
                {
                    return Measurement.ZERO;
                }
                int splitCharIndex = 0;
                // The helper receives the width inside both margin sets, plus the content height
                // and the start height, each less the inner margins. It returns the line break in
                // points; its character index is not used here.
                float split = _richTextMetricsHelper.FindSplitPoint(this,
                    AbsoluteW.ValueInPoints - NaturalWidth.ValueInPoints - InnerNaturalWidth.ValueInPoints,
                    ContentH.ValueInPoints - InnerNaturalHeight.ValueInPoints,
                    startHeight.ValueInPoints - InnerNaturalHeight.ValueInPoints,
                    out splitCharIndex);

                return new Measurement(split, MeasurementUnits.pt);
            }
            return Measurement.ZERO;
        }

        public override void SetSplit(Measurement pStartH, Measurement pStopH)
        {
            float widthConsumed = NaturalWidth.ValueInPoints + InnerNaturalWidth.ValueInPoints;
            float topHeightOffset = 0;

            // A piece that starts at the top and ends before the full height is the top piece. Its
            // offsets drop the top margins so they refer to the content.
            if (pStartH == Measurement.ZERO && pStopH < AbsoluteH)
            {
                _textStartH = Measurement.ZERO;
                _textStopH = pStopH - NaturalHeightTop;
                _splitType = LayoutContentSplitType.SPLIT_TOP;
                topHeightOffset = InnerNaturalHeightTop.ValueInPoints;
                _isSplitText = true;
            }
            else if (pStartH > Measurement.ZERO && pStopH < AbsoluteH)
            {
                RelativeY = Measurement.ZERO;
                _textStartH = pStartH - NaturalHeightTop;
                _textStopH = pStopH - NaturalHeightTop;
                _splitType = LayoutContentSplitType.SPLIT_MIDDLE;
                _isSplitText = true;
            }
            else if (pStartH > Measurement.ZERO && pStopH >= AbsoluteH)
            {
                RelativeY = Measurement.ZERO;
                _textStartH = pStartH - NaturalHeightTop;
                _textStopH = ContentH;
                _splitType = LayoutContentSplitType.SPLIT_BOTTOM;
                topHeightOffset = InnerNaturalHeightBottom.ValueInPoints;
                _isSplitText = true;
            }

            // Whether set by this call or earlier, the split maps the slice's start and stop
            // offsets to character indices with two helper calls. Each offset is reduced by the
            // inner margin of that piece, which is zero for a middle piece.
            if (_isSplitText)
            {
                int _splitCharLocal;
                _richTextMetricsHelper.FindSplitPoint(this, AbsoluteW.ValueInPoints - widthConsumed, ContentH.ValueInPoints - topHeightOffset, _textStartH.ValueInPoints - topHeightOffset, out _splitCharLocal);

                int splitCharStop;
                _richTextMetricsHelper.FindSplitPoint(this, AbsoluteW.ValueInPoints - widthConsumed, ContentH.ValueInPoints - topHeightOffset, _textStopH.ValueInPoints - topHeightOffset, out splitCharStop);

                _splitCharStart = _splitCharLocal;
                _splitCharStop = splitCharStop;
            }
        }

        protected void SizeRichTextContent()
        {
            if (_richTextMetricsHelper != null)
            {
                // Measure richtext and then apply it to the FDE object as needed for layout
                float text_w = AbsoluteW.ValueInPoints;
                float text_h = AbsoluteH.ValueInPoints;
                int charactersConsumed;

                // Available width is the current width, or the maximum width when the column may
                // grow, less the outer and inner margins.
                float wLessBorders = text_w;
                if (_isColWGrowable)
                {
                    wLessBorders = _maxW.ValueInPoints;
                }

                wLessBorders -= NaturalWidth.ValueInPoints;
                wLessBorders -= InnerNaturalWidth.ValueInPoints;

                // Multi-line text gets the current height, or the maximum height when growable,
                // less both margin sets; a 10 point single-line font gets 12 points.
                float hLessBorders = text_h;
                if (MultiLine)
                {
                    if (_isHGrowable)
                    {
                        hLessBorders = _maxH.ValueInPoints;
                    }
                    hLessBorders -= NaturalHeight.ValueInPoints;
                    hLessBorders -= InnerNaturalHeight.ValueInPoints;
                }
                else
                {
                    hLessBorders = Font.SizePts + 2; // single-line fields get room for one line of the field font
                }

                _richTextMetricsHelper.SizeRichTextContent(this, wLessBorders,
                hLessBorders,
                out text_w,
                out text_h,
                out charactersConsumed);

                TextW = new Measurement(text_w, MeasurementUnits.pt);
                TextH = new Measurement(text_h, MeasurementUnits.pt);

                // When the helper reports consumed characters, the field is marked split over
                // characters 0 up to that count, so IsSplit becomes true.
                if (charactersConsumed > 0)
                {
                    _isSplitText = true;
                    _splitCharStart = 0;
                    _splitCharStop = charactersConsumed;
                }
            }
        }

        public override float TextWPts { get { return _textW.ValueInPoints; } }

        public override float TextHPts { get { return _textH.ValueInPoints; } }

        public int MaxChars
        {
            get
            {
                if (_plainTextFDE != null)
                {
                    return _plainTextFDE.maxChars;
                }
                else if (_richTextFDE != null)
                {
                    return _richTextFDE.maxLength;
                }
                // -1 when the value holds neither plain nor rich text.
                return -1;
            }
        }

        public string InputValue
        {
            get
            {
                return _fieldFDE.FormattedUIValue;
            }
        }

        public string RichTextValue
        {
            get
            {
                // Empty or whitespace rich text is reported as null.
                if (!string.IsNullOrWhiteSpace(_fieldFDE.RichText))
                {
                    return _fieldFDE.RichText;
                }
                return null;
            }
        }

        public bool IsKeyPressAllowed(string pValue)
        {
            return _fieldFDE.IsKeyPressAllowed(pValue);
        }

        public override bool IsRichText
        {
            get
            {
                // Requires an ExData value that reports itself as rich text.
                return _richTextFDE != null && _richTextFDE.IsRichText;
            }
        }

        protected override float FIELD_MIN_HEIGHT_PTS
        {
            get { return 12f; }
        }

        protected override float FIELD_MIN_WIDTH_PTS
        {
            get { return 12f; }
        }
    }
}
