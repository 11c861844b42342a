/*
 * Decodes a JBIG2 table segment into a HuffTable that other segments fetch through Table.
 * DecodeData reads a flags byte and the table's low and high bounds. It then reads bit-packed
 * lines whose prefix and range field widths come from the flags, and ends with the lower range,
 * upper range and optional out-of-band lines.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DradeZa.PDFTypes.Filters.JBIG2.Decoders;
using DradeZa.PDFTypes.Filters.JBIG2.Decoders.Huffman;

namespace DradeZa.PDFTypes.Filters.JBIG2.Segments
{
    internal class SegmentTables : ASegment
    {

        /// <summary>
        /// Partial byte and its count of unread bits, passed by reference to every ReadBits call so
        /// bits carry over between calls.
        /// </summary>
        private byte m_byteIDHeufDecodingBuffer;
        private int m_iIDHeufDecodingBufferLength;

        private HuffTable m_oHuffTable;

        public SegmentTables(FilterJBIG2 pFilterJBIG2, JBIG2Stream pJBIG2Stream, SegmentHeader pSegmentHeader, bool pImmediate)
            : base(pFilterJBIG2, pJBIG2Stream, pSegmentHeader, pImmediate)
        {
            m_iIDHeufDecodingBufferLength = 0;
        }

        public HuffTable Table
        {
            get { return m_oHuffTable; }
        }

        protected override void DecodeData()
        {
            Int64 lDataStart = m_oJBIG2Stream.Position;
            // A negative header length leaves the end unknown, so the bound check in the loop is
            // skipped.
            bool bHasDataLength = m_oSegmentHeader.DataLength >= 0;
            Int64 lDataEnd = lDataStart + m_oSegmentHeader.DataLength;

            // read Code Table Flags
            byte bCodeTableFlags = m_oJBIG2Stream.ReadByte();

            // Bit 0 flags an out-of-band line, and bits 1-3 and 4-6 hold each field width minus
            // one; flags 0x23 give OOB 1, prefix width 2 and range width 3.
            int iHTOOB = bCodeTableFlags & 0x01;
            int iHTPS = ((bCodeTableFlags >> 1) & 0x07) + 1;
            int iHTRS = ((bCodeTableFlags >> 4) & 0x07) + 1;
            int iHTLow = m_oJBIG2Stream.ReadInt32();
            int iHTHigh = m_oJBIG2Stream.ReadInt32();

            #region Code Table Decoding
            int iRangeLength;
            int iPrefLen;
            int iRangeLow;

            List<HuffTable.HuffLine> oIniHuffTable = new List<HuffTable.HuffLine>();
            int iCurrentLow = iHTLow;

            int iIterations = 0;
            // Each line covers 2 to the power of its range length values; with low 0, high 10 and
            // range lengths 3 then 2, lines start at 0 and 8, and the loop stops at 12.
            while (iCurrentLow < iHTHigh)
            {
                // get next HT table line
                iPrefLen = ReadBits(iHTPS);
                iRangeLength = ReadBits(iHTRS);
                iRangeLow = iCurrentLow;
                if (bHasDataLength && m_oJBIG2Stream.Position > lDataEnd)
                {
                    throw new InvalidDataException("JBIG2 code table lines exceed the segment data length.");
                }
                iCurrentLow += 1 << iRangeLength;
                iIterations++;
                oIniHuffTable.Add(new HuffTable.HuffLine(iRangeLow, iPrefLen, iRangeLength, false, false));
            }

            // put low for lower range line
            iPrefLen = ReadBits(iHTPS);
            iRangeLength = 32;
            // The lower range line starts one below the table's low, has a 32-bit range length,
            // and is the only line built with the first flag set.
            iRangeLow = iHTLow - 1;
            iIterations++;
            oIniHuffTable.Add(new HuffTable.HuffLine(iRangeLow, iPrefLen, iRangeLength, true, false));

            // put high for upper range line
            iPrefLen = ReadBits(iHTPS);
            iRangeLength = 32;
            iRangeLow = iHTHigh;
            iIterations++;
            oIniHuffTable.Add(new HuffTable.HuffLine(iRangeLow, iPrefLen, iRangeLength, false, false));

            // get OOB
            if (iHTOOB == 1)
            {
                iPrefLen = ReadBits(iHTPS);
                iIterations++;
                // The out-of-band line has range low 0, no range bits and the last flag set.
                oIniHuffTable.Add(new HuffTable.HuffLine(0, iPrefLen, 0, false, true));
            }

            #endregion

            m_oHuffTable = new HuffTable(oIniHuffTable);
        }


        #region Huffman Decoder

        internal int ReadBits(int pcLen)
        {
            return DecoderHuffman.ReadBits(m_oJBIG2Stream, pcLen, ref m_byteIDHeufDecodingBuffer, ref m_iIDHeufDecodingBufferLength);
        }

        #endregion


    }
}
