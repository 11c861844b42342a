using DradeZa.PDFTypes.Filters.JBIG2.Decoders.Region;

namespace DradeZa.PDFTypes.Filters.JBIG2.Segments
{
    /// <summary>
    /// A segment containing a collection of small images to be referred to by other segment instances.
    /// </summary>
    internal class SegmentPatternDictionary : ASegment
    {
        #region Ivars
        Bimage[] m_aoPatterns;
        int m_iNumPatterns;
        int m_iPatternWidth;
        private int m_iPatternHeight;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new SegmentPatternDictionary segment instance.
        /// </summary>
        /// <param name="pFilterJBIG2">The JBIG2 filter instance that created this segment instance.</param>
        /// <param name="pJBIG2Stream">The stream from which data is to be read.</param>
        /// <param name="pSegmentHeader">The segment header that precedes the data stream to be read.</param>
        /// <param name="pImmediate">Indicates whether or not this segment finalizes its output.</param>
        public SegmentPatternDictionary(FilterJBIG2 pFilterJBIG2, JBIG2Stream pJBIG2Stream, SegmentHeader pSegmentHeader, bool pImmediate)
            : base(pFilterJBIG2, pJBIG2Stream, pSegmentHeader, pImmediate)
        { }
        #endregion

        #region ASegment Overrides
        /// <summary>
        /// Causes the segment to retrieve its data from the input stream, process it and store the results locally.
        /// </summary>
        protected override void DecodeData()
        {
            byte bitField = m_oJBIG2Stream.ReadByte();

            bool bMMR = (bitField & 0x01) == 0x01;
            int iTemplate = (bitField >> 1) & 0x03;
            m_iPatternWidth = m_oJBIG2Stream.ReadByte();
            m_iPatternHeight = m_oJBIG2Stream.ReadByte();
            m_iNumPatterns = m_oJBIG2Stream.ReadInt32() + 1;

            if (!bMMR)
            {
                m_oFilterJBIG2.DecoderArithmetic.ᐃ();
                m_oFilterJBIG2.DecoderArithmetic.InitDec();
            }

            DecoderGenericRegion oDecoder = new DecoderGenericRegion(m_oFilterJBIG2);

            Bimage oImage;
            // Page 83: If HDMMR is 1, MMR decoding is performed together with a skip over HDPW bits after every 
            // row of the image, only the bits that are not overwritten by the skip process are stored
            // in HDBS as a pattern.
            oImage = oDecoder.Decode(bMMR, m_iNumPatterns * m_iPatternWidth, m_iPatternHeight, iTemplate, false, false, -m_iPatternWidth, 0, -3, -1, 2, -2, -2, -2);
            m_aoPatterns = new Bimage[m_iNumPatterns];
            for (int iIndex = 0; iIndex < m_iNumPatterns; iIndex++)
            {
                m_aoPatterns[iIndex] = oImage.SubImage(iIndex * m_iPatternWidth, 0, m_iPatternWidth, m_iPatternHeight);
            }
        }
        #endregion

        #region Properties
        internal Bimage[] Patterns
        {
            get { return m_aoPatterns; }
        }
        public int NumPatterns
        {
            get { return m_iNumPatterns; }
        }
        public int PatternWidth
        {
            get { return m_iPatternWidth; }
        }
        public int PatternHeight
        {
            get { return m_iPatternHeight; }
        }
        #endregion
    }
}
