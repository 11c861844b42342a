namespace Mirilix.Core.XFA.DOMLayout
{
    using Mirilix.Core.XFA.DOMConfig;
    using Mirilix.Core.XFA.DOMHierarchy;
    using System;

    /// <summary>
    /// Text draw content that measures its text through the rich text helper and can be split
    /// across pages by character range.
    /// </summary>
    internal class TextEditDLC : DrawLayoutContent, Interfaces.IXFATextEditDraw
    {
        protected readonly TextEdit _textEditFDE;
        protected readonly Text _plainTextFDE;
        protected readonly ExData _richTextFDE;

        private bool _isSplitText;
        private int _splitCharStart;
        protected int _splitCharIndex;

        protected Measurement _textH = 0f;
        protected Measurement _textW = 0f;

        protected Measurement _textStartH = 0f;
        protected Measurement _textStopH = 0f;

        public Measurement TextStartH => _textStartH;
        public Measurement TextStopH => _textStopH;

        private int _splitCharStop = -1;
        private int _displayCharStop = -1;

        public override int SplitCharStart => _splitCharStart;
        /// <summary>
        /// After sizing has clipped the text, the stop is the start plus the displayed count; for
        /// example, a start of 40 and 25 shown chars give 65. Otherwise it falls back to the stop
        /// from SetSplit.
        /// </summary>
        public override int SplitCharStop => _displayCharStop > 0 ? _splitCharStart + _displayCharStop : _splitCharStop;
        public override bool IsSplit => _splitCharStop > 0;
        public int SplitCharIndex => _splitCharIndex;

        public TextEditDLC(Draw pDraw) : base(pDraw)
        {
            // Column growth copies the width growth flag as set by the base constructor, so it
            // must run after base(pDraw).
            _isColWGrowable = _isWGrowable;

            if (pDraw.Ui != null)
                _textEditFDE = pDraw.Ui.OneOfChild as TextEdit;

            // A missing text edit UI is replaced by a default one so the field properties below
            // never see null.
            if (_textEditFDE == null)
                _textEditFDE = new TextEdit();

            if (pDraw.Value != null)
            {
                _plainTextFDE = pDraw.Value.OneOfChild as Text;
                _richTextFDE = pDraw.Value.OneOfChild as ExData;
            }
        }

        public override void Initialize()
        {
            base.Initialize();

            // we need to size the content in case we are rich text
            // this will allow the content to be available to a child container that will be sized based on our natural sizes
            SizeRichTextContent();
        }

        #region Interfaces.IXFALogicalCaptionPresenceGeometry

        public Measurement TextW
        {
            get => _textW;
            set => _textW = value;
        }

        public Measurement TextH
        {
            get => _textH;
            set => _textH = value;
        }

        /**
         * @brief 
         *   the sizing of the input text box is significantly different that what would be expected of a container.
         *   in input text boxes we are less concerned with the size of the input box and more interested in the totla 
         *   text size since we have to react to enter, paste, etc and our containers will have to be expanded or 
         *   shrunk to match. the height of the text element is basically just as many lines of text at 10pt that 
         *   will be appropriate for the space once we know how many lines we actually have to draw we will return 
         *   that height. the exception is when we are splitting  the text, then we need to know how much vertical 
         *   space relative to the line was required to ensure that the apropriate number of lines were displayed
         */
        public override Measurement AbsoluteH
        {
            get
            {
                // Split heights are relative to the content: the top piece adds the top margin,
                // the bottom piece adds the bottom margin, and a middle piece is only its own text
                // band.
                if (_isSplitText)
                {
                    if (_splitType == LayoutContentSplitType.SPLIT_TOP)
                        return NaturalHeightTop + _textStopH;
                    else if (_splitType == LayoutContentSplitType.SPLIT_MIDDLE)
                        return _textStopH - _textStartH;
                    else if (_splitType == LayoutContentSplitType.SPLIT_BOTTOM)
                        return (NaturalHeightBottom + _textStopH) - _textStartH;
                }

                return base.AbsoluteH;
            }

            // The height is always derived, so setting it throws.
            set => throw new InvalidOperationException();
        }

        public override Measurement AbsoluteW
        {
            get => base.AbsoluteW;

            set
            {
                // Text is measured again only when the width really changes, because each measure
                // reflows all the text.
                if (base.AbsoluteW != value)
                {
                    base.AbsoluteW = value;
                    SizeRichTextContent();
                }
            }
        }

        public override Measurement RotatedW
        {
            get => base.RotatedW;

            set
            {
                if (base.RotatedW != value)
                {
                    base.RotatedW = value;
                    SizeRichTextContent();
                }
            }
        }

        public override Measurement ContentH
        {
            // the number of lines of text * the height of each line
            get
            {
                if (_isHGrowable)
                {
                    Measurement result = _textH + InnerNaturalHeight;

                    // The grown height is clamped so that content plus margins stays within min
                    // and max; for example, with a max of 100, margins of 10 and 120 of text, the
                    // content is 90.
                    if (result + NaturalHeight > _maxH)
                        result = ((float)_maxH - (float)NaturalHeight);
                    else if (result + NaturalHeight < _minH)
                        result = ((float)_minH - (float)NaturalHeight);

                    return result;
                }
                else return (float)_h - (float)NaturalHeight;
            }
        }

        public override Measurement ContentW
        {
            get
            {
                if (_isWGrowable)
                {
                    Measurement result = _textW + InnerNaturalWidth;

                    if (result + NaturalWidth > _maxW)
                        result = ((float)_maxW - (float)NaturalWidth);

                    if (result + NaturalWidth < _minW)
                        result = ((float)_minW - (float)NaturalWidth);

                    return result;
                }
                else return (float)_w - (float)NaturalWidth;
            }
        }

        #endregion Interfaces.IXFALogicalCaptionPresenceGeometry
        #region Interfaces.IXFALogicalKeepTraits

        public override Measurement GetValidSplit(Measurement startHeight)
        {
            // Only content whose keep intact is none may split; any other keep value returns 0,
            // meaning no split here.
            if (_keep.intact == AreaConstraint.none)
            {
                // we are neither splititng at all nor splitting to the caption
                if (startHeight <= NaturalHeightTop + InnerNaturalHeightTop)
                    return 0;
                
                if (startHeight >= AbsoluteH)
                    return AbsoluteH;
                
                if (startHeight >= AbsoluteH - (NaturalHeightBottom + InnerNaturalHeightBottom))
                    return AbsoluteH - NaturalHeightBottom;

                if (_richTextMetricsHelper == null)
                    return 0;

                return new Measurement(_richTextMetricsHelper.FindSplitPoint(this,
                                                                             AbsoluteW.ValueInPoints - NaturalWidth.ValueInPoints - InnerNaturalWidth.ValueInPoints,
                                                                             ContentH.ValueInPoints - InnerNaturalHeight.ValueInPoints,
                                                                             startHeight.ValueInPoints - InnerNaturalHeight.ValueInPoints,
                                                                             out _),
                                       MeasurementUnits.pt);
            }
            
            return 0f;
        }

        public override void SetSplit(Measurement pStartH, Measurement pStopH)
        {
            float width = NaturalWidth + InnerNaturalWidth.ValueInPoints;
            float innerTopHeight = 0f;
            
            // The start and stop heights choose the piece: a zero start is the top, stops on both
            // sides are the middle, and a stop at or past the full height is the bottom. A call
            // that covers the whole element leaves the split state unchanged.
            if (pStartH == 0f && pStopH < AbsoluteH)
            {
                _textStartH = 0;
                _textStopH = pStopH - NaturalHeightTop;
                _splitType = LayoutContentSplitType.SPLIT_TOP;
                innerTopHeight += InnerNaturalHeightTop.ValueInPoints;
                _isSplitText = true;
            }
            else if (pStartH > 0f && pStopH < AbsoluteH)
            {
                // Pieces after the first start at the top of their new region.
                RelativeY = 0;
                _textStartH = pStartH - NaturalHeightTop;
                _textStopH = pStopH - NaturalHeightTop;
                _splitType = LayoutContentSplitType.SPLIT_MIDDLE;
                _isSplitText = true;
            }
            else if (pStartH > 0f && pStopH >= AbsoluteH)
            {
                RelativeY = 0;
                _textStartH = pStartH - NaturalHeightTop;
                _textStopH = ContentH;
                _splitType = LayoutContentSplitType.SPLIT_BOTTOM;
                innerTopHeight += InnerNaturalHeightBottom.ValueInPoints;
                _isSplitText = true;
            }

            if (_isSplitText)
            {
                // Both heights are turned into character offsets with the same width and height,
                // so the start and stop index into the same reflowed text.
                _richTextMetricsHelper.FindSplitPoint(this,
                                                      (AbsoluteW.ValueInPoints - width),
                                                      (ContentH.ValueInPoints - innerTopHeight),
                                                      (_textStartH.ValueInPoints - innerTopHeight),
                                                      out int lSplitCharStart);

                _richTextMetricsHelper.FindSplitPoint(this,
                                                      (AbsoluteW.ValueInPoints - width),
                                                      (ContentH.ValueInPoints - innerTopHeight),
                                                      (_textStopH.ValueInPoints - innerTopHeight),
                                                      out int lSplitCharStop);

                _splitCharStart = lSplitCharStart;
                _splitCharStop = lSplitCharStop;

                // A stop of zero or less means no offset was found, and it is stored as -1 so
                // SplitCharStop uses _splitCharStop instead.
                _displayCharStop = lSplitCharStop > 0 ? lSplitCharStop - lSplitCharStart : -1;
            }
        }

        #endregion Interfaces.IXFALogicalKeepTraits

        #region Interfaces.IXFALogicalRichTextContent

        protected void SizeRichTextContent()
        {
            if (_richTextMetricsHelper != null)
            {
                // since we don't maintain the size of our parent containers in our own containers
                // we need to look at the sizes they were their natural size and remove that
                // then compare the inner to that to determine if everything fits in the outer
                float width = AbsoluteW.ValueInPoints;
                float height = AbsoluteH.ValueInPoints;
                float width2 = width;

                // Growable sizes are measured against the maximum size, so the natural text size
                // is not cut down by the current box.
                if (_isColWGrowable)
                    width2 = _maxW.ValueInPoints;

                width2 = width2 - NaturalWidth.ValueInPoints - InnerNaturalWidth.ValueInPoints;

                float height2 = height;
                if (_isHGrowable)
                    height2 = _maxH.ValueInPoints;

                height2 = height2 - NaturalHeight.ValueInPoints - InnerNaturalHeight.ValueInPoints;

                _richTextMetricsHelper.SizeRichTextContent(this, width2, height2, out width, out height, out int charStop);

                TextW = new Measurement(width, MeasurementUnits.pt);
                TextH = new Measurement(height, MeasurementUnits.pt);

                // A count of zero or less means all the text fit, and it is stored as -1.
                _displayCharStop = (charStop > 0) ? charStop : -1;
            }
        }

        public override float TextWPts => _textW.ValueInPoints;
        public override float TextHPts => _textH.ValueInPoints;
        #endregion Interfaces.IXFALogicalRichTextContent

        #region Interfaces.IXFATextEditField

        public override FieldType FieldType => FieldType.PrimitiveText;

        public ScrollPolicy HScrollPolicy => _textEditFDE.hScrollPolicy;
        public bool MultiLine => _textEditFDE.multiLine == BinaryValue._1;
        public int CombCells => _textEditFDE.Comb == null ? 0 : _textEditFDE.Comb.numberOfCells;
        public int MaxChars
        {
            get
            {
                if (_plainTextFDE != null)
                    return _plainTextFDE.maxChars;
                else if (_richTextFDE != null)
                    return _richTextFDE.maxLength;
                else
                    return -1;
            }
        }

        /// <summary>
        /// Rich text layout applies only to exData whose content type is text/html; other exData is
        /// treated as plain text.
        /// </summary>
        public override bool IsRichText => _richTextFDE != null && _richTextFDE.contentType == "text/html";

        #endregion Interfaces.IXFATextEditField
    }
}
