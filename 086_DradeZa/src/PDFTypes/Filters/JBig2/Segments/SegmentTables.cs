/*
 * Reads a user-defined Huffman table segment. A flag byte gives the out-of-band flag and the bit
 * widths of the prefix and range lengths. Two 32-bit values bound the range. Bit-packed lines
 * follow until the range is covered, then come the lower, upper and optional out-of-band lines.
 * The lines build m_oTable, which Table exposes and which is null until DecodeData runs.
 */
using DradeZa.PDFTypes.Filters.JBIG2.Decoders.Huffman;
using System.Collections.Generic;

namespace DradeZa.PDFTypes.Filters.JBIG2.Segments {
    internal class SegmentTables : ASegment {

        private byte m_iByte;
        private int m_iBitOffset;
        private HuffTable m_oTable;

        public SegmentTables(FilterJBIG2 pFilterJBIG2, JBIG2Stream pJBIG2Stream, SegmentHeader pSegmentHeader, bool pImmediate) : base(pFilterJBIG2, pJBIG2Stream, pSegmentHeader, pImmediate) {
            m_iBitOffset = 0;
        }

        public HuffTable Table {
            get {
                return m_oTable;
            }
        }

        #region ASegment overrides
        protected override void DecodeData() {
            byte bVal = m_oJBIG2Stream.ReadByte();
            int HTOOB = bVal & 0x01;
            int HTPS = ((bVal >> 1) & 0x07) + 1;
            int HTRS = (((bVal >> 4) & 0x07) + 1);
            int HTLowFlag = ((bVal >> 7) & 0x01);
            int HTLow = m_oJBIG2Stream.ReadInt32();
            int HTHigh = m_oJBIG2Stream.ReadInt32();
            int HTNTEMP = HTHigh - HTLow + 2 + HTOOB;
            int iPrev = 0;
            int iRangeLen = 0;
            int iRangeLow = 0;
            List<HuffTable.HuffLine> oLines = new List<HuffTable.HuffLine>();
            int iCurrentLow = HTLow;
            int iLineCounter = 0;
            
            // Each line covers 2^rangeLen values from the current low. Example: low 0, high 10,
            // range lengths 3 then 2 give lines starting at 0 and 8; low is then 12 and the loop
            // stops.
            while (iCurrentLow < HTHigh) {
                iPrev = this.ReadBits(HTPS);
                iRangeLen = this.ReadBits(HTRS);
                iRangeLow = iCurrentLow;
                iCurrentLow = iCurrentLow + (1 << iRangeLen);
                iLineCounter++;
                oLines.Add(new HuffTable.HuffLine(iRangeLow, iPrev, iRangeLen, false, false));
            }
            // The lower-range line starts at HTLow - 1 and is the only one passed true as the
            // fourth argument. The upper line starts at HTHigh, and both take 32 range bits.
            iPrev = this.ReadBits(HTPS);
            iRangeLen = 32;
            iRangeLow = HTLow - 1;
            iLineCounter++;
            oLines.Add(new HuffTable.HuffLine(iRangeLow, iPrev, iRangeLen, true, false));

            iPrev = this.ReadBits(HTPS);
            iRangeLen = 32;
            iRangeLow = HTHigh;
            iLineCounter++;
            oLines.Add(new HuffTable.HuffLine(iRangeLow, iPrev, iRangeLen, false, false));

            if (HTOOB == 1) {
                iPrev = this.ReadBits(HTPS);
                iLineCounter++;
                oLines.Add(new HuffTable.HuffLine(0, iPrev, 0, false, true));
            }
            m_oTable = new HuffTable(oLines);
        }
        #endregion //ASegment overrides

        /// <summary>
        /// m_iByte and m_iBitOffset carry over between calls, so each read continues where the last
        /// one stopped, even in mid-byte.
        /// </summary>
        internal int ReadBits(int pBitCount) {
            return DecoderHuffman.ReadBits(m_oJBIG2Stream, pBitCount, ref m_iByte, ref m_iBitOffset);
        }
    }
}
