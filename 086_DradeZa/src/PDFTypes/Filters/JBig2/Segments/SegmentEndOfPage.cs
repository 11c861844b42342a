/*
 * Segment for the end-of-page type; it carries no data, so decoding reads nothing.
 */
namespace DradeZa.PDFTypes.Filters.JBIG2.Segments {
	class SegmentEndOfPage : ASegment {
		public SegmentEndOfPage(FilterJBIG2 pFilterJBIG2, JBIG2Stream pJBIG2Stream, SegmentHeader pSegmentHeader, bool pImmediate)
			: base(pFilterJBIG2, pJBIG2Stream, pSegmentHeader, pImmediate) {
			// no data to parse
		}
	}
}
