/*
 * Segment for the extension type, created for that header type but not decoded further.
 */
namespace DradeZa.PDFTypes.Filters.JBIG2.Segments {
	class SegmentExtension : ASegment {
		public SegmentExtension(FilterJBIG2 pFilterJBIG2, JBIG2Stream pJBIG2Stream, SegmentHeader pSegmentHeader, bool pImmediate)
			: base(pFilterJBIG2, pJBIG2Stream, pSegmentHeader, pImmediate) {
		}
	}
}
