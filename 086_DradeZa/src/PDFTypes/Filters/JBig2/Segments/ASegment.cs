using System;
using System.Linq;
using DradeZa.Properties;
using DradeZa.Util;
using DradeZa.PDFTypes.Filters.JBIG2.Decoders.Huffman;

namespace DradeZa.PDFTypes.Filters.JBIG2.Segments {
	/// <summary>
	/// ASegment is the base class for all JBIG2 segments. A JBIG2 segment is composed of a 
	/// header and optional segment data.  The segment data is decoded using <see cref="Decode"/>
	/// or when the segment is parsed from a stream.
	/// </summary>
	abstract class ASegment {
		private const int SEG_TYPE_SYMBOL_DICTIONARY = 0;
		private const int SEG_TYPE_INTERMEDIATE_TEXT_REGION = 4;
		private const int SEG_TYPE_IMMEDIATE_TEXT_REGION = 6;
		private const int SEG_TYPE_IMMEDIATE_LOSSLESS_TEXT_REGION = 7;
		private const int SEG_TYPE_PATTERN_DICTIONARY = 16;
		private const int SEG_TYPE_INTERMEDIATE_HALFTONE_REGION = 20;
		private const int SEG_TYPE_IMMEDIATE_HALFTONE_REGION = 22;
		private const int SEG_TYPE_IMMEDIATE_LOSSLESS_HALFTONE_REGION = 23;
		private const int SEG_TYPE_INTERMEDIATE_GENERIC_REGION = 36;
		private const int SEG_TYPE_IMMEDIATE_GENERIC_REGION = 38;
		private const int SEG_TYPE_IMMEDIATE_LOSSLESS_GENERIC_REGION = 39;
		private const int SEG_TYPE_INTERMEDIATE_GENERIC_REFINEMENT_REGION = 40;
		private const int SEG_TYPE_IMMEDIATE_GENERIC_REFINEMENT_REGION = 42;
		private const int SEG_TYPE_IMMEDIATE_LOSSLESS_GENERIC_REFINEMENT_REGION = 43;
		private const int SEG_TYPE_PAGE_INFORMATION = 48;
		private const int SEG_TYPE_END_OF_PAGE = 49;
		private const int SEG_TYPE_END_OF_STRIPE = 50;
		private const int SEG_TYPE_END_OF_FILE = 51;
		private const int SEG_TYPE_PROFILES = 52;
		private const int SEG_TYPE_TABLES = 53;
		private const int SEG_TYPE_EXTENSION = 62;

		protected FilterJBIG2 m_oFilterJBIG2;
		protected JBIG2Stream m_oJBIG2Stream;
		
		protected SegmentHeader m_oSegmentHeader;

		protected long m_lDecodeDataPosition;
		protected bool m_bDecoded;
		protected bool m_bImmediate;

		private int m_iLastUserHuffmanTable;

		/// <summary>
		/// Helper constructor, storing each input parameter
		/// </summary>
		/// <param name="pFilterJBIG2">Filter containing this segment.</param>
		/// <param name="pJBIG2Stream">Byte stream containing the segment data.</param>
		/// <param name="pSegmentHeader">Header data parsed from the stream.</param>
		/// <param name="pImmediate">True if the segment should be immediately decoded</param>
		protected ASegment(FilterJBIG2 pFilterJBIG2, JBIG2Stream pJBIG2Stream, SegmentHeader pSegmentHeader, bool pImmediate) {
			m_oFilterJBIG2 = pFilterJBIG2;
			m_oJBIG2Stream = pJBIG2Stream;
			m_oSegmentHeader = pSegmentHeader;
			m_bDecoded = false;
			m_bImmediate = pImmediate;
			m_iLastUserHuffmanTable = -1;
		}

		/// <summary>
		/// Parses a JBIG2 segment from the given stream of bytes.  Appropriate segment decoders
		/// can use data contained in previous segments, accessed via <see cref="FilterJBIG2"/>.
		/// </summary>
		/// <param name="pStream">The stream of JBIG2 bytes containing the segment header and 
		/// segment data.  <see cref="JBIG2Stream"/> has an abstraction layer to make the stream 
		/// seekable.</param>
		/// <param name="pFilterJBIG2">The <see cref="FilterJBIG2"/> filter containing the byte stream.</param>
		/// <returns>An decoded JBIG2 segment of any of the passed in types.</returns>
		internal static ASegment FromJBIG2Stream(FilterJBIG2 pFilterJBIG2, JBIG2Stream pJBIG2Stream) {
			// Jump out of the data segment after parsing.
			long lPositionNext = -1;
			try {
				SegmentHeader hdr = new SegmentHeader(pJBIG2Stream);
				if(hdr.DataLength > 0) {
					lPositionNext = pJBIG2Stream.Position + hdr.DataLength;
				}

				ASegment seg = null;
				switch(hdr.Type) {
				case SEG_TYPE_SYMBOL_DICTIONARY:
					seg = new SegmentSymbolDictionary(pFilterJBIG2, pJBIG2Stream, hdr, false);
					break;
				case SEG_TYPE_INTERMEDIATE_TEXT_REGION:
					seg = new SegmentRegionText(pFilterJBIG2, pJBIG2Stream, hdr, false);
					break;
				case SEG_TYPE_IMMEDIATE_TEXT_REGION:
				case SEG_TYPE_IMMEDIATE_LOSSLESS_TEXT_REGION:
					seg = new SegmentRegionText(pFilterJBIG2, pJBIG2Stream, hdr, true);
					break;
				case SEG_TYPE_PATTERN_DICTIONARY:
					seg = new SegmentPatternDictionary(pFilterJBIG2, pJBIG2Stream, hdr, false);
					break;
				case SEG_TYPE_INTERMEDIATE_HALFTONE_REGION:
					seg = new SegmentRegionHalftone(pFilterJBIG2, pJBIG2Stream, hdr, false);
					break;
				case SEG_TYPE_IMMEDIATE_HALFTONE_REGION:
				case SEG_TYPE_IMMEDIATE_LOSSLESS_HALFTONE_REGION:
					seg = new SegmentRegionHalftone(pFilterJBIG2, pJBIG2Stream, hdr, true);
					break;
				case SEG_TYPE_INTERMEDIATE_GENERIC_REGION:
					seg = new SegmentRegionGeneric(pFilterJBIG2, pJBIG2Stream, hdr, false);
					break;
				case SEG_TYPE_IMMEDIATE_GENERIC_REGION:
				case SEG_TYPE_IMMEDIATE_LOSSLESS_GENERIC_REGION:
					seg = new SegmentRegionGeneric(pFilterJBIG2, pJBIG2Stream, hdr, true);
					break;
				case SEG_TYPE_INTERMEDIATE_GENERIC_REFINEMENT_REGION:
					seg = new SegmentRegionGenericRefinement(pFilterJBIG2, pJBIG2Stream, hdr, false);
					break;
				case SEG_TYPE_IMMEDIATE_GENERIC_REFINEMENT_REGION:
				case SEG_TYPE_IMMEDIATE_LOSSLESS_GENERIC_REFINEMENT_REGION:
					seg = new SegmentRegionGenericRefinement(pFilterJBIG2, pJBIG2Stream, hdr, true);
					break;
				case SEG_TYPE_PAGE_INFORMATION:
					seg = new SegmentPageInformation(pFilterJBIG2, pJBIG2Stream, hdr, true);
					break;
				case SEG_TYPE_END_OF_PAGE:
					seg = new SegmentEndOfPage(pFilterJBIG2, pJBIG2Stream, hdr, true);
					break;
				case SEG_TYPE_END_OF_STRIPE:
					seg = new SegmentEndOfStripe(pFilterJBIG2, pJBIG2Stream, hdr, true);
					break;
				case SEG_TYPE_END_OF_FILE:
					seg = new SegmentEndOfFile(pFilterJBIG2, pJBIG2Stream, hdr, true);
					break;
				case SEG_TYPE_TABLES:
					seg = new SegmentTables(pFilterJBIG2, pJBIG2Stream, hdr, true);
					break;
				case SEG_TYPE_EXTENSION:
					seg = new SegmentExtension(pFilterJBIG2, pJBIG2Stream, hdr, false);
					break;
				default:
					// For other types, we don't do anything and skip the data
					PDFUtil.Report.MsgSilent("JBIG2", "New Segment Type: " + hdr.Type.ToString());
					break;
				}

				if(pFilterJBIG2.FileOrganization != FilterJBIG2.JBIG2FileOrganization.RandomAccess && seg != null) {
					// Each segment is decoded when it is read from the stream
					//  (immediately).
					seg.StoreDecodeDataPosition();
					if(seg.Immediate) {
						seg.Decode();
					}
				}

				// An immediate generic region with unknown data length
				// reports where its data ends.
				if(hdr.DataLength == -1 && hdr.Type == SEG_TYPE_IMMEDIATE_GENERIC_REGION) {
					lPositionNext = (seg as SegmentRegionGeneric).DataEndPosition;
				}

				return seg;
			}
			finally {
				// Seek the stream to the end of the segment
				if(pFilterJBIG2.FileOrganization != FilterJBIG2.JBIG2FileOrganization.RandomAccess && lPositionNext != -1 &&
							pJBIG2Stream.Position != lPositionNext) {
					pJBIG2Stream.Position = lPositionNext;
				}
			}
		}

		/// <summary>
		/// Called to store the position of the decode data, for deferred decoding of segments.  
		/// This is the position after the segment header.
		/// </summary>
		private void StoreDecodeDataPosition() {
			m_lDecodeDataPosition = m_oJBIG2Stream.Position;
		}

		/// <summary>
		/// Called to store the position of the decode data, for use in massaging the position
		/// of the stream when creating segments.  This position is not necessarily the actual
		/// decode position.
		/// </summary>
		internal void StoreDecodeDataPosition(long pPosition) {
			m_lDecodeDataPosition = pPosition;
		}

		/// <summary>
		/// All segments have a header. This is the parsed header.  
		/// </summary>
		internal SegmentHeader SegmentHeader {
			get { return m_oSegmentHeader; }
		}

		/// <summary>
		/// Called to decode the segment data.  Necessary if the segment data was defered.
		/// Use <see cref="Decode"/> to avoid duplicate parsing.
		/// </summary>
		internal void Decode() {
			if(m_bDecoded) {
				return;
			}

			// Store the current position in the stream, and return to
			// that position once we're done
			long lCurPos = m_oJBIG2Stream.Position;
			m_oJBIG2Stream.Position = m_lDecodeDataPosition;
			try {
				DecodeData();
			}
			finally {
				// Reset to the current stream position
				m_oJBIG2Stream.Position = lCurPos;
				m_bDecoded = true;
			}
		}

		/// <summary>
		/// Implemented by base classes to decode segment data from <see cref="JBIG2Stream"/>.
		/// </summary>
		protected virtual void DecodeData() {
			//Nothing to do by default
		}

		/// <summary>
		/// True if this segment has been decoded.
		/// </summary>
		public bool Decoded {
			get { return m_bDecoded; }
		}

		public bool Immediate {
			get { return m_bImmediate; }
		}

		protected HuffTable GetNextUserDefinedHuffmanTable() {
			if(m_oSegmentHeader.ReferredTo == null) {
				return null;
			}

			foreach(int i in m_oSegmentHeader.ReferredTo) {
				if(i > m_iLastUserHuffmanTable) {
					ASegment s = m_oFilterJBIG2.GetSegment(i);
					SegmentTables t = s as SegmentTables;
					if(t != null) {
						m_iLastUserHuffmanTable = i;
						return t.Table;
					}
				}
			}

			return null;
		}

		public override string ToString() {
			return m_oSegmentHeader.Number.ToString();
		}
	}
}
