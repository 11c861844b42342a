using DradeZa.PDFTypes.Filters.JBIG2;

namespace DradeZa.PDFTypes.Filters.JBIG2.Segments
{
    /// <summary>
    /// Class SegmentEndOfFile.
    /// </summary>
    internal class SegmentEndOfFile : ASegment
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SegmentEndOfFile"/> class.
        /// </summary>
        /// <param name="pFilterJBIG2">The p filter jbig2.</param>
        /// <param name="pJBIG2Stream">The p jbig2 stream.</param>
        /// <param name="pSegmentHeader">The p segment header.</param>
        /// <param name="pImmediate">if set to <c>true</c> [p immediate].</param>
        public SegmentEndOfFile(FilterJBIG2 pFilterJBIG2, JBIG2Stream pJBIG2Stream, SegmentHeader pSegmentHeader, bool pImmediate)
            : base(pFilterJBIG2, pJBIG2Stream, pSegmentHeader, pImmediate)
        {
        }
    }
}
