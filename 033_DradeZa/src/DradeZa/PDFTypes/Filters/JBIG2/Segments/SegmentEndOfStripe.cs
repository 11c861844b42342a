using DradeZa.PDFTypes.Filters.JBIG2;
using DradeZa.PDFTypes.Filters.JBIG2.JBIG2Page;

namespace DradeZa.PDFTypes.Filters.JBIG2.Segments
{
    /// <summary>
    /// Class SegmentEndOfStripe.
    /// </summary>
    internal class SegmentEndOfStripe : ASegment
    {
        /// <summary>
        /// The m i y line
        /// </summary>
        private int m_iYLine;
        /// <summary>
        /// Initializes a new instance of the <see cref="SegmentEndOfStripe"/> class.
        /// </summary>
        /// <param name="pFilterJBIG2">The p filter jbig2.</param>
        /// <param name="pJBIG2Stream">The p jbig2 stream.</param>
        /// <param name="pSegmentHeader">The p segment header.</param>
        /// <param name="pImmediate">if set to <c>true</c> [p immediate].</param>
        public SegmentEndOfStripe(FilterJBIG2 pFilterJBIG2, JBIG2Stream pJBIG2Stream, SegmentHeader pSegmentHeader, bool pImmediate)
            : base(pFilterJBIG2, pJBIG2Stream, pSegmentHeader, pImmediate)
        {
        }

        /// <summary>
        /// Decodes the data.
        /// </summary>
        protected override void DecodeData()
        {
            m_iYLine = m_oJBIG2Stream.ReadInt32();
            SegmentPageInformation oSegmentPageInformation = m_oFilterJBIG2.PageInformationSegments[m_oSegmentHeader.Page];
            oSegmentPageInformation.Height = m_iYLine;
        }

        /// <summary>
        /// Gets the Y.
        /// </summary>
        /// <value>The Y.</value>
        public int Y
        {
            get
            {
                return m_iYLine;
            }
        }
    }
}
