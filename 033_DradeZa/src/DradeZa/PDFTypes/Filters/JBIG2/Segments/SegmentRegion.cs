using DradeZa.PDFTypes.Filters.JBIG2.Decoders.Huffman;

namespace DradeZa.PDFTypes.Filters.JBIG2.Segments
{
    /// <summary>
    /// A base class for region segments.
    /// </summary>
    internal class SegmentRegion : ASegment
    {
        #region Ivars
        internal Bimage m_oImage;
        protected int m_iWidth;
        protected int m_iHeight;
        protected int m_iX;
        protected int m_iY;
        internal Bimage.CombinationOperatorEnu m_eCombOp;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the segment type.
        /// </summary>
        /// <param name="pFilterJBIG2">The JBIG2 filter instance that created this segment instance.</param>
        /// <param name="pJBIG2Stream">The stream from which data is to be read.</param>
        /// <param name="pSegmentHeader">The segment header that precedes the data stream to be read.</param>
        /// <param name="pImmediate">Whether or not this segment begins painting itself to the page immediately.</param>
        public SegmentRegion(FilterJBIG2 pFilterJBIG2, JBIG2Stream pJBIG2Stream, SegmentHeader pSegmentHeader, bool pImmediate)
            : base(pFilterJBIG2, pJBIG2Stream, pSegmentHeader, pImmediate)
        { }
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
        public int X
        {
            get { return m_iX; }
        }
        public int Y
        {
            get { return m_iY; }
        }
        internal Bimage.CombinationOperatorEnu CombOp
        {
            get { return m_eCombOp; }
        }
        internal Bimage Image
        {
            get { return m_oImage; }
        }
        #endregion

        #region Methods
        protected void CommitImage()
        {
            if (m_bImmediate)
            {
                SegmentPageInformation oPageInfo = m_oFilterJBIG2.ᐁ()[m_oSegmentHeader.Page];
                oPageInfo.CombineRegion(m_oImage, m_iX, m_iY, m_eCombOp);
                ClearImage();
            }
        }

        protected override void DecodeData()
        {
            m_bDecoded = true;

            m_iWidth = m_oJBIG2Stream.ReadInt32();
            m_iHeight = m_oJBIG2Stream.ReadInt32();
            m_iX = m_oJBIG2Stream.ReadInt32();
            m_iY = m_oJBIG2Stream.ReadInt32();
            byte bitField = m_oJBIG2Stream.ReadByte();

            int iCombOp = bitField & 0x07;
            switch (iCombOp)
            {
                case 0x00: m_eCombOp = Bimage.CombinationOperatorEnu.OR;
                    break;
                case 0x01: m_eCombOp = Bimage.CombinationOperatorEnu.AND;
                    break;
                case 0x02: m_eCombOp = Bimage.CombinationOperatorEnu.XOR;
                    break;
                case 0x03: m_eCombOp = Bimage.CombinationOperatorEnu.XNOR;
                    break;
                case 0x04: m_eCombOp = Bimage.CombinationOperatorEnu.REPLACE;
                    break;
            }
        }
        #endregion

        #region Internal Methods
        internal void ClearImage()
        {
            m_oImage = null;
        }
        #endregion
    }
}
