/*
 * Parses a JBIG2 page information segment and keeps the page bitmap that region segments paint
 * into. DecodeData reads the size, resolution, flag byte and stripe word, then stores this
 * instance under the segment's page number, where SegmentRegion.CommitImage finds it and calls
 * CombineRegion. The page bitmap is created lazily on first use, or taken over from a region that
 * covers the whole page. For a striped page of height -1, regions go into a stripe buffer, and
 * EndOfStripe ORs that buffer into a page bitmap grown to the stripe's end row.
 */
using DradeZa.Util;
using DradeZa.PDFTypes.Filters.JBIG2;

namespace DradeZa.PDFTypes.Filters.JBIG2.Segments
{
    /// <summary>
    /// A segment that doesn't directly store image data, but rather provides information used by other segments to
    /// decode and process image data.
    /// </summary>
    internal class SegmentPageInformation : ASegment
    {
        #region Ivars
        int m_iWidth;
        int m_iHeight;
        int m_iXRes;
        int m_iYRes;
        bool m_bLossless;
        bool m_bMayContainRefinements;
        int m_iDefaultPixelValue;
        Bimage.CombinationOperatorEnu m_eCombOp;
        bool m_bRequiresAuxBuffers;
        bool m_bPageCombOpOverriden;
        bool m_bPageStriped;
        int m_iMaxStripeSize;
        Bimage m_oImage;
        /// <summary>
        /// Used only by striped pages of height -1: regions are drawn at its row 0, and EndOfStripe
        /// places the whole buffer on the page at m_iStripeY.
        /// </summary>
        Bimage m_oStripeImage;
        int m_iStripeY;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new SegmentPageInformation segment instance.
        /// </summary>
        /// <param name="pFilterJBIG2">The JBIG2 filter instance that created this segment instance.</param>
        /// <param name="pJBIG2Stream">The stream from which data is to be read.</param>
        /// <param name="pSegmentHeader">The segment header that precedes the data stream to be read.</param>
        /// <param name="pImmediate">Indicates whether or not this segment finalizes its output.</param>
        public SegmentPageInformation(FilterJBIG2 pFilterJBIG2, JBIG2Stream pJBIG2Stream, SegmentHeader pSegmentHeader, bool pImmediate)
            : base(pFilterJBIG2, pJBIG2Stream, pSegmentHeader, pImmediate)
        { }
        #endregion

        #region ASegment Overrides
        /// <summary>
        /// Causes the segment to retrieve its data from the input stream, process it and store the results locally.
        /// </summary>
        protected override void DecodeData()
        {
            // The fields are read in the order width, height, x resolution, y resolution; a stored
            // height with all bits set ends up as -1.
            m_iWidth = (int)m_oJBIG2Stream.ReadInt32();
            m_iHeight = (int)m_oJBIG2Stream.ReadInt32();
            m_iXRes = (int)m_oJBIG2Stream.ReadInt32();
            m_iYRes = (int)m_oJBIG2Stream.ReadInt32();
            byte bitField = m_oJBIG2Stream.ReadByte();

            // Flag byte layout, traced on 0x1D (binary 11101): bit 0 = 1 gives lossless, bit 1 = 0
            // gives no refinements, bit 2 = 1 gives default pixel 1, bits 3-4 = 3 give XNOR, bit 5
            // = 0 gives no auxiliary buffers, and bit 6 = 0 means the operator is not overridden.
            m_bLossless = (bitField & 0x01) == 0x01;
            m_bMayContainRefinements = (bitField & 0x02) == 0x02;
            m_iDefaultPixelValue = (bitField >> 2) & 0x01;
            int iCombOp = (bitField >> 3) & 0x03;
            switch (iCombOp)
            {
                case 0: m_eCombOp = Bimage.CombinationOperatorEnu.OR;
                    break;
                case 1: m_eCombOp = Bimage.CombinationOperatorEnu.AND;
                    break;
                case 2: m_eCombOp = Bimage.CombinationOperatorEnu.XOR;
                    break;
                case 3: m_eCombOp = Bimage.CombinationOperatorEnu.XNOR;
                    break;
            }
            m_bRequiresAuxBuffers = ((bitField >> 5) & 0x01) == 0x01;
            m_bPageCombOpOverriden = ((bitField >> 6) & 0x01) == 0x01;

            // The 16-bit stripe word holds the striped flag in its top bit and the maximum stripe
            // height in its low 15 bits, so 0x8040 gives a striped page with at most 64 rows per
            // stripe.
            ushort iMaxStripeSize = (ushort)m_oJBIG2Stream.ReadInt16();
            m_bPageStriped = ((iMaxStripeSize & 0x8000) == 0x8000);
            m_iMaxStripeSize = (int)(iMaxStripeSize & 0x7FFF);

            m_bDecoded = true;

            // A stripe buffer is built only for a striped page of unknown height (-1). A striped
            // page whose height is known is painted straight into the full page bitmap.
            if (m_bPageStriped && m_iHeight == -1)
            {
                m_iStripeY = 0;
                m_oStripeImage = new Bimage(m_iWidth, m_iMaxStripeSize);
                if (m_iDefaultPixelValue != 0)
                {
                    m_oStripeImage.Clear(m_iDefaultPixelValue);
                }
            }

            m_oFilterJBIG2.ᐁ()[m_oSegmentHeader.Page] = this;
        }
        #endregion

        #region Properties
        public int Width
        {
            get { return m_iWidth; }
        }
        public int Height
        {
            get { return m_iHeight; }
        }
        public int XRes
        {
            get { return m_iXRes; }
        }
        public int YRes
        {
            get { return m_iYRes; }
        }
        public bool Lossless
        {
            get { return m_bLossless; }
        }
        public bool MayContainRefinements
        {
            get { return m_bMayContainRefinements; }
        }
        public int DefaultPixelValue
        {
            get { return m_iDefaultPixelValue; }
        }
        internal Bimage.CombinationOperatorEnu CombOp
        {
            get { return m_eCombOp; }
        }
        public bool RequiresAuxBuffers
        {
            get { return m_bRequiresAuxBuffers; }
        }
        public bool PageCombOpOverriden
        {
            get { return m_bPageCombOpOverriden; }
        }
        public bool PageStriped
        {
            get { return m_bPageStriped; }
        }
        public int MaxStripeSize
        {
            get { return m_iMaxStripeSize; }
        }
        public Bimage Image
        {
            get
            {
                return GetImage();
            }
        }
        private Bimage GetImage()
        {
            if (m_oImage == null)
            {
                m_oImage = new Bimage(m_iWidth, m_iHeight);
                if (m_iDefaultPixelValue != 0)
                {
                    m_oImage.Clear(m_iDefaultPixelValue);
                }
            }

            return m_oImage;
        }
        #endregion

        #region Methods
        internal void CombineRegion(Bimage pBimage, int x, int y, Bimage.CombinationOperatorEnu pEnum)
        {
            if (m_bPageStriped && m_iHeight == -1)
            {
                m_iStripeY = y;
                m_oStripeImage.DrawBimage(pBimage, x, 0, pEnum);
                return;
            }

            // Shortcut for an empty page: with no bitmap yet and default pixel 0, the page is all
            // zeros. Because 0 OR a, 0 XOR a and REPLACE all yield a, a region that exactly covers
            // the page at (0,0) becomes the page bitmap itself. AND and XNOR would give zeros or
            // the inverse, so those operators fall through and draw normally.
            if (m_oImage == null && m_iDefaultPixelValue == 0 && x == 0 && y == 0 && pBimage.Width == m_iWidth && pBimage.Height == m_iHeight)
            {
                switch (pEnum)
                {
                    case Bimage.CombinationOperatorEnu.OR:
                    case Bimage.CombinationOperatorEnu.XOR:
                    case Bimage.CombinationOperatorEnu.REPLACE:
                        m_oImage = pBimage;
                        return;
                }
            }

            Bimage oImage = GetImage();
            oImage.DrawBimage(pBimage, x, y, pEnum, true);
        }

        /// <summary>
        /// Closes a stripe on a page of height -1 by resizing the page bitmap to iStripeEnd + 1
        /// rows and ORing the stripe buffer in at the remembered stripe row. Pages whose height is
        /// known are left untouched.
        /// </summary>
        internal void EndOfStripe(int iStripeEnd)
        {
            if (m_iHeight == -1)
            {
                if (m_oImage == null)
                {
                    m_oImage = new Bimage(m_iWidth, iStripeEnd + 1);
                }
                else
                {
                    // Growing copies the old bitmap into a new one with OR. For example, with 64
                    // rows painted and iStripeEnd 127, the new bitmap has 128 rows and its first
                    // 64 hold the old content.
                    Bimage oImage = new Bimage(m_iWidth, iStripeEnd + 1);
                    oImage.DrawBimage(m_oImage, 0, 0, Bimage.CombinationOperatorEnu.OR);
                    m_oImage = oImage;
                }

                m_oImage.DrawBimage(m_oStripeImage, 0, m_iStripeY, Bimage.CombinationOperatorEnu.OR);
                // The buffer is reset to the default pixel so that the next stripe starts blank.
                m_oStripeImage.Clear(m_iDefaultPixelValue);
            }
        }
        #endregion
    }
}
