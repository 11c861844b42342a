using DradeZa.Fonts.TextData.TextCommand;
using Mirilix.Core.Graphics;
using DradeZa.Util;
using DradeZa.PDFTypes.Extended;

namespace DradeZa.Fonts.TextData
{
    /// <summary>
    /// Vertical-writing char. Its X offset comes from its own DeltaX, and Y advances along the
    /// chain by DeltaY and spacing.
    /// </summary>
    public class PDFTextCharVertical : PDFTextChar
    {
        private float m_fHeight;
        private float m_fDeltaY;

        internal PDFTextCharVertical(APDFTextCommand pCommand, CharCodeInfo pCharCodeInfo, float pDeltaX,
            float pDeltaY, float pSpacing, float pWidth, float pHeight)
            : base(pCommand, pCharCodeInfo, pDeltaX, pSpacing, pWidth)
        {
            m_fDeltaY = pDeltaY;
            m_fHeight = pHeight;
        }

        /// <summary>
        /// Height of char
        /// </summary>
        public float Height { get { return m_fHeight; } }

        #region Raw thing

        /// <summary>
        /// Current horizontal offset of this char.  This will change when the character is updated.
        /// </summary>
        public override float OffsetX
        {
            // A vertical char is not summed along the chain in X; each one keeps its own
            // horizontal displacement.
            get { return m_fDeltaX; }
        }

        /// <summary>
        /// Current vertical offset of this char.  This will change when the character is updated.
        /// </summary>
        public float OffsetY
        {
            get
            {
                var fOffset = 0f;

                // The walk has no null stop. A char that is not in its command's chain, or a
                // non-vertical char in the chain, ends in a null reference. Unlike the horizontal
                // case, this char's own spacing is not added.
                for (PDFTextCharVertical oCurrentChar = m_oCommand.Chars[0] as PDFTextCharVertical; !ReferenceEquals(oCurrentChar, this); oCurrentChar = oCurrentChar.Next as PDFTextCharVertical)
                {
                    fOffset += oCurrentChar.Spacing + oCurrentChar.m_fDeltaY;
                }

                return fOffset;
            }
        }

        /// <summary>
        /// Difference on y access local to char for next glyph position if there is no char spacing between individual chars
        /// </summary>
        public float DeltaY
        {
            get { return m_fDeltaY; }
        }

        /// <summary>
        /// Location of this char
        /// </summary>
        public override BBPointF Location
        {
            get
            {
                return new BBPointF(this.OffsetX, OffsetY);
            }
        }

        /// <summary>
        /// Location of this char's center
        /// </summary>
        public override BBPointF CenterLocation
        {
            // Width is added to X and Height to Y, matching the bounds.
            get { return new BBPointF(OffsetX + Width / 2f, OffsetY + m_fHeight / 2f); }
        }

        #endregion

        public override BBPointF[] GetBounds()
        {
            var oBound = PDFRectangle.RectangleFToPointFArray(
                new BBRectangleF(OffsetX, OffsetY, m_fWidth, Height));

            GraphicUtil.TransformPoints(m_oCommand.TextRenderMatrix, oBound);

            return oBound;
        }

        public override BBPointF[] GetCursor(bool pPhantom)
        {
            // Along the vertical advance a phantom cursor moves by the char's height, below the
            // char.
            var fPhantomWidth = pPhantom ? m_fHeight : 0f;
            var fOffsetX = OffsetX;
            var fOffsetY = OffsetY;

            BBPointF[] pCursor = new BBPointF[2];
            // The cursor line runs horizontally across the char's width at the current Y.
            pCursor[0] = new BBPointF(fOffsetX + Width, fOffsetY + fPhantomWidth);
            pCursor[1] = new BBPointF(fOffsetX, fOffsetY + fPhantomWidth);

            GraphicUtil.TransformPoints(m_oCommand.TextRenderMatrix, pCursor);

            return pCursor;
        }
    }
}
