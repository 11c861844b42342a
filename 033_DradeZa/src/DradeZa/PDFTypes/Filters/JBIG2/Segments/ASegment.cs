/*
 * Reads one JBIG2 segment header from the stream, builds the matching segment object for its type,
 * and supports deferred decoding of that segment's data. When the filter's call mode is not
 * Immediate, Factory records where the data starts and decodes at once only the segments built
 * with the immediate flag. It then leaves the stream at the end of the segment's data so the next
 * header can be read. Decode later seeks back to the recorded position, lets the derived class
 * read its data in DecodeData, and restores the caller's position.
 */
using System;
using DradeZa.PDFTypes.Filters.JBIG2.Decoders;
using DradeZa.PDFTypes.Filters.JBIG2.Decoders.Huffman;
using DradeZa.PDFTypes.Filters.JBIG2.Decoders.Arithmetic;
using DradeZa.Util;

namespace DradeZa.PDFTypes.Filters.JBIG2.Segments
{
    internal abstract class ASegment
    {
        protected FilterJBIG2 m_oFilterJBIG2;
        protected JBIG2Stream m_oJBIG2Stream;
        protected SegmentHeader m_oSegmentHeader;
        protected Int64 m_lDecodeDataPosition;
        protected bool m_bDecoded;
        protected bool m_bImmediate;

        /// <summary>
        /// Segment number of the last table segment returned by GetNextUserDefinedHuffmanTable;
        /// starting at -1 lets any referred segment number of zero or more qualify on the first
        /// call.
        /// </summary>
        private int m_nLatestHTReferred = -1;

        #region Segment Factory

        internal static ASegment Factory(FilterJBIG2 pFilterJBIG2, JBIG2Stream pJBIG2Stream)
        {
            // Stays -1 when the header gives no positive data length, and then the finally block
            // does not reposition the stream.
            Int64 iSegmentEndPosition = -1;

            try
            {
                SegmentHeader oSegmentHeader = new SegmentHeader(pJBIG2Stream);
                if (oSegmentHeader.DataLength > 0)
                {
                    // The header has already been consumed, so this is the end of the segment's
                    // data; position 100 with DataLength 20 gives 120.
                    iSegmentEndPosition = pJBIG2Stream.Position + oSegmentHeader.DataLength;
                }

                ASegment oSegment = null;
                // Type numbers that share a case get the immediate flag true. An unlisted type is
                // reported and leaves the result null, yet its data is still skipped by the
                // finally block.
                switch (oSegmentHeader.Type)
                {
                    case 0:
                        oSegment = new SegmentSymbolDictionary(pFilterJBIG2, pJBIG2Stream, oSegmentHeader, false);
                        break;
                    case 4:
                        oSegment = new SegmentRegionText(pFilterJBIG2, pJBIG2Stream, oSegmentHeader, false);
                        break;
                    case 6:
                    case 7:
                        oSegment = new SegmentRegionText(pFilterJBIG2, pJBIG2Stream, oSegmentHeader, true);
                        break;
                    case 16:
                        oSegment = new SegmentPatternDictionary(pFilterJBIG2, pJBIG2Stream, oSegmentHeader, false);
                        break;
                    case 20:
                        oSegment = new SegmentRegionHalftone(pFilterJBIG2, pJBIG2Stream, oSegmentHeader, false);
                        break;
                    case 22:
                    case 23:
                        oSegment = new SegmentRegionHalftone(pFilterJBIG2, pJBIG2Stream, oSegmentHeader, true);
                        break;
                    case 36:
                        oSegment = new SegmentRegionGeneric(pFilterJBIG2, pJBIG2Stream, oSegmentHeader, false);
                        break;
                    case 38:
                    case 39:
                        oSegment = new SegmentRegionGeneric(pFilterJBIG2, pJBIG2Stream, oSegmentHeader, true);
                        break;
                    case 40:
                        oSegment = new SegmentRegionGenericRefinement(pFilterJBIG2, pJBIG2Stream, oSegmentHeader, false);
                        break;
                    case 42:
                    case 43:
                        oSegment = new SegmentRegionGenericRefinement(pFilterJBIG2, pJBIG2Stream, oSegmentHeader, true);
                        break;
                    case 48:
                        oSegment = new SegmentPageInformation(pFilterJBIG2, pJBIG2Stream, oSegmentHeader, true);
                        break;
                    case 49:
                        oSegment = new SegmentEndOfPage(pFilterJBIG2, pJBIG2Stream, oSegmentHeader, true);
                        break;
                    case 50:
                        oSegment = new SegmentEndOfStripe(pFilterJBIG2, pJBIG2Stream, oSegmentHeader, true);
                        break;
                    case 51:
                        oSegment = new SegmentEndOfFile(pFilterJBIG2, pJBIG2Stream, oSegmentHeader, true);
                        break;
                    case 53:
                        oSegment = new SegmentTables(pFilterJBIG2, pJBIG2Stream, oSegmentHeader, true);
                        break;
                    case 62:
                        oSegment = new SegmentExtension(pFilterJBIG2, pJBIG2Stream, oSegmentHeader, false);
                        break; 
                    default:
                        PDFUtil.Report.MsgSilent("JBIG2", "New Segment Type: " + oSegmentHeader.Type);
                        break;
                }

                // In Immediate call mode nothing is recorded or decoded here, and the stream is
                // not repositioned afterwards.
                if (pFilterJBIG2.CallDecode != JBIG2.Immediate && oSegment != null)
                {
                    // Mark the position for decode later
                    oSegment.SetDecodePosition();
                    if (oSegment.Immediate)
                    {
                        // Immediate segments get decoded now
                        oSegment.Decode();
                    }
                }

                // A type 38 segment whose header length is -1 takes its end from the generic
                // region object, so the finally block can still skip to the following header.
                if (oSegmentHeader.DataLength == -1 && oSegmentHeader.Type == 38)
                {
                    iSegmentEndPosition = ((SegmentRegionGeneric)oSegment).DataEndPosition;
                }

                return oSegment;
            }
            finally
            {
                // Runs even when decoding throws, so the stream is left at the end of this
                // segment's data whenever that end is known.
                if (pFilterJBIG2.CallDecode != JBIG2.Immediate && iSegmentEndPosition != -1 && pJBIG2Stream.Position != iSegmentEndPosition)
                {
                    pJBIG2Stream.Position = iSegmentEndPosition;
                }
            }
        }
        #endregion

        protected ASegment(FilterJBIG2 pFilterJBIG2, JBIG2Stream pJBIG2Stream, SegmentHeader pSegmentHeader, bool pImmediate)
        {
            m_oFilterJBIG2 = pFilterJBIG2;
            m_oJBIG2Stream = pJBIG2Stream;
            m_oSegmentHeader = pSegmentHeader;
            m_bDecoded = false;
            m_bImmediate = pImmediate;
        }

        /// <summary>
        /// Save the stream position for later decoding
        /// </summary>
        private void SetDecodePosition()
        {
            // Factory calls this right after the header is read, so the recorded position is the
            // first byte of the segment's data.
            m_lDecodeDataPosition = m_oJBIG2Stream.Position;
        }

        /// <summary>
        /// Points decoding at an explicit stream offset instead of the position recorded by
        /// Factory.
        /// </summary>
        internal void SetDecodePosition(Int64 lPosition)
        {
            m_lDecodeDataPosition = lPosition;
        }

        internal SegmentHeader SegmentHeader
        {
            get { return m_oSegmentHeader; }
        }

        /// <summary>
        /// Backtrack to save position and set at beginning of image data for this segment and let the derived class handle the decoding of the
        /// actual data
        /// </summary>
        internal void Decode()
        {
            // Decoding runs at most once per segment.
            if (m_bDecoded)
            {
                // Already decoded
                return;
            }

            // The caller's position is saved and restored, so decoding a segment out of order does
            // not disturb sequential header reading.
            Int64 currentPosition = m_oJBIG2Stream.Position;
            m_oJBIG2Stream.Position = m_lDecodeDataPosition;
            try
            {
                DecodeData();
            }
            finally
            {
                m_oJBIG2Stream.Position = currentPosition;
                // Set in finally, so a segment whose DecodeData throws is still marked decoded and
                // later calls return without retrying.
                m_bDecoded = true;
            }
        }

        #region Virtual Functions
        /// <summary>
        /// The base reads nothing; derived classes read their data starting at the recorded
        /// position.
        /// </summary>
        protected virtual void DecodeData()
        {
        }
        #endregion

        #region Properties
        public bool Decoded
        {
            get { return m_bDecoded; }
        }

        public bool Immediate
        {
            get { return m_bImmediate; }
        }
        #endregion

        #region User Defined Huffman Tables

        /// <summary>
        /// Returns the table of the first referred-to segment, in header order, that is a table
        /// segment and whose number exceeds the last one handed out; returns null if none is left.
        /// With referred segments 3, 5 and 9, where only 3 and 9 are table segments, successive
        /// calls return 3's table, then 9's, then null.
        /// </summary>
        protected HuffTable GetNextUserDefinedHuffmanTable()
        {
            HuffTable oHuffTable = null;

            // Note: not sure these need to be reterieved in a sepecific order
            if (m_oSegmentHeader.ReferredTo != null)
            {
                foreach (int iReferredTo in m_oSegmentHeader.ReferredTo)
                {
                    if (iReferredTo > m_nLatestHTReferred)
                    {
                        SegmentTables oSegmentTables = m_oFilterJBIG2.GetSegment(iReferredTo) as SegmentTables;
                        if (oSegmentTables != null)
                        {
                            m_nLatestHTReferred = iReferredTo;
                            oHuffTable = oSegmentTables.Table;
                            break;
                        }
                    }
                }
            }

            return oHuffTable;
        }
        #endregion


        public override string ToString()
        {
            return m_oSegmentHeader.Number.ToString();
        }

    }
}
