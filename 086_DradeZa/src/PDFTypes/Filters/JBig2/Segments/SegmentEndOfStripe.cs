using DradeZa.PDFTypes.Filters.JBIG2.Segments;

namespace DradeZa.PDFTypes.Filters.JBIG2.Segments {
	class SegmentEndOfStripe : ASegment {
		private int m_iY;

		public SegmentEndOfStripe(FilterJBIG2 pFilterJBIG2, JBIG2Stream pJBIG2Stream, SegmentHeader pSegmentHeader, bool pImmediate)
			: base(pFilterJBIG2, pJBIG2Stream, pSegmentHeader, pImmediate) {
		}

		protected override void DecodeData() {
			m_iY = m_oJBIG2Stream.ReadInt32();

			// It's possible to destructively stripe the page, and send each
			// stripe as we decode it
			SegmentPageInformation pi = m_oFilterJBIG2.Pages[m_oSegmentHeader.Page];
			pi.CommitStripe(m_iY);
		}

		public int Y {
			get { return m_iY; }
		}
	}
}
