/*
 * Represents one glyph of a vertically written text command and places it in text space. It gets
 * its vertical position by adding up the spacing and vertical advance of every glyph before it in
 * the same command. Bounds and cursor points are built in text space and then mapped through the
 * command's TextMatrix.
 */
namespace DradeZa.Fonts.TextData
{
    using System.Drawing;
    
    using DradeZa.Fonts.TextData.TextCommand;
    using DradeZa.PDFTypes.Extended;
    using DradeZa.Util;
    
    public class PDFTextCharVertical : PDFTextChar
    {
        // Fields
        private float _Height;
        /// <summary>
        /// Vertical advance of this glyph. It is added to the OffsetY of each later glyph in the
        /// command, not to this glyph's own.
        /// </summary>
        private float _DeltaY;

        // Methods
        internal PDFTextCharVertical(APDFTextCommand pCommand, int pChar, float pDeltaX, float pDeltaY, float pSpacing, float pWidth, float pHeight) :
            base(pCommand, pChar, pDeltaX, pSpacing, pWidth)
        {
            this._DeltaY = pDeltaY;
            this._Height = pHeight;
        }

        // Properties
        public float Height
        {
            get
            {
                return this._Height;
            }
        }
        /// <summary>
        /// The horizontal position is just this glyph's own X delta. Unlike OffsetY, it is not
        /// added up over earlier glyphs.
        /// </summary>
        public override float OffsetX
        {
            get
            {
                return this.m_fDeltaX;
            }
        }
        public float OffsetY
        {
            get
            {
                float num = 0f;
                // Walks the Next chain from the command's first glyph until it reaches this one,
                // comparing references. The first glyph gets 0. With Spacing 1 and DeltaY 10 on
                // each glyph, the third glyph gets (1+10)+(1+10) = 22. Each call costs time in
                // proportion to the glyph's index, and this glyph must be reachable from Chars[0]
                // through Next.
                for (PDFTextCharVertical vertical = this.m_oCommand.Chars[0] as PDFTextCharVertical; (object)vertical != (object)this; vertical = vertical.Next as PDFTextCharVertical)
                {
                    num += vertical.Spacing + vertical._DeltaY;
                }
                return num;
            }
        }
        public float DeltaY
        {
            get
            {
                return this._DeltaY;
            }
        }
        public override PointF Location
        {
            get
            {
                return new PointF(this.OffsetX, this.OffsetY);
            }
        }

        // Overrides
        public override PointF[] GetBounds()
        {
            // The rectangle is the glyph's box in text space. Its four corners are then moved into
            // the command's space by TextMatrix.
            RectangleF rectf = new RectangleF(this.OffsetX, this.OffsetY, this.m_fWidth, this._Height);
            PointF[] pts = PDFRectangle.RectangleFToPointFArray(rectf);
            GraphicUtil.TransformPoints(this.m_oCommand.TextMatrix, pts);
            return pts;
        }

        // Overrides
        public override PointF[] GetCursor(bool pPhantom)
        {
            // A phantom cursor sits at the bottom edge (OffsetY + Height), otherwise at the top.
            // Either way it is a line across the glyph's width, listed from right to left.
            float num = pPhantom ? this._Height : 0f;
            float offsetX = this.OffsetX;
            float offsetY = this.OffsetY;
            PointF[] tfArray = new PointF[] { new PointF(offsetX + this.Width, offsetY + num), new PointF(offsetX, offsetY + num) };
            GraphicUtil.TransformPoints(this.m_oCommand.TextMatrix, tfArray);
            return tfArray;
        }
    }
}
