/*
 * Decodes a text region segment. The base class reads its share of the header first. The code then
 * unpacks a 16-bit flag word, an optional second word that picks the Huffman tables, optional
 * refinement AT offsets and an instance count, reading each in stream order. Every referred
 * segment is then decoded, and the exported symbols of those that are symbol dictionaries are
 * gathered into one list. Finally the shared arithmetic decoder is reset or the Huffman decoder is
 * synced, and everything goes to DecoderTextRegion, whose bitmap becomes m_oRegionBitmap and is
 * passed on through CommitImage.
 */
using System.Collections.Generic;
using DradeZa.PDFTypes.Filters.JBIG2.Decoders;
using DradeZa.PDFTypes.Filters.JBIG2.Decoders.Region;
using DradeZa.PDFTypes.Filters.JBIG2.Decoders.Huffman;
using System;

namespace DradeZa.PDFTypes.Filters.JBIG2.Segments {

    internal class SegmentRegionText : SegmentRegion {

        /// <summary>
        /// Values unpacked from the region flag word. Each is 0 or 1 unless noted, and all of them
        /// are passed unchanged to DecoderTextRegion.Decode.
        /// </summary>
        private int m_iSBHuff;
        private int m_iSBRefine;
        private int m_iStripSize;
        private DecoderTextRegion.RefCornerEnu m_eRefCorner;
        private int m_iTransposed;
        internal Bimage.CombinationOperatorEnu m_eCombOp;
        private int m_iSBDefaultPixel;
        private int m_iSBDsOffset;
        private int m_iSBRTemplate;
        private int m_iSBNumInstances;
        private int m_iSBratx1;
        private int m_iSBraty1;
        private int m_iSBratx2;
        private int m_iSBraty2;
        public SegmentRegionText(FilterJBIG2 pFilterJBIG2, JBIG2Stream pJBIG2Stream, SegmentHeader pSegmentHeader, bool pImmediate) : base(pFilterJBIG2, pJBIG2Stream, pSegmentHeader, pImmediate) {
        }
        #region ASegment overrides
        protected override void DecodeData() {
            // The base class reads first, so the flag word below follows its fields in the stream.
            // m_iWidth and m_iHeight, used at the end, are not set in this class.
            base.DecodeData();
            short sRegionInfo = m_oJBIG2Stream.ReadInt16();
            // Flag word layout: bit 0 Huffman, bit 1 refinement, bits 2-3 strip size exponent,
            // bits 4-5 reference corner, bit 6 transposed, bits 7-8 combination operator, bit 9
            // default pixel, bits 10-14 DS offset, bit 15 refinement template.
            m_iSBHuff = sRegionInfo & 0x0001;
            m_iSBRefine = (sRegionInfo >> 1) & 0x0001;
            // The 2-bit exponent gives the strip size as a power of two: 0, 1, 2 and 3 give 1, 2,
            // 4 and 8.
            m_iStripSize = 1 << ((sRegionInfo >> 2) & 0x0003);
            switch ((sRegionInfo >> 4) & 0x0003) {
                case 0:
                    m_eRefCorner = DecoderTextRegion.RefCornerEnu.BottomLeft;
                    break;
                case 1:
                    m_eRefCorner = DecoderTextRegion.RefCornerEnu.TopLeft;
                    break;
                case 2:
                    m_eRefCorner = DecoderTextRegion.RefCornerEnu.BottomRight;
                    break;
                case 3:
                    m_eRefCorner = DecoderTextRegion.RefCornerEnu.TopRight;
                    break;
            }
            m_iTransposed = (sRegionInfo >> 6) & 0x0001;
            switch ((sRegionInfo >> 7) & 0x0003) {
                case 0:
                    m_eCombOp = Bimage.CombinationOperatorEnu.OR;
                    break;
                case 1:
                    m_eCombOp = Bimage.CombinationOperatorEnu.AND;
                    break;
                case 2:
                    m_eCombOp = Bimage.CombinationOperatorEnu.XOR;
                    break;
                case 3:
                    m_eCombOp = Bimage.CombinationOperatorEnu.XNOR;
                    break;
            }
            m_iSBDefaultPixel = (sRegionInfo >> 9) & 0x0001;
            // The 5-bit DS offset is two's complement, so values above 15 become negative.
            // Example: 0x1F gives 0x1F ^ 0x1F = 0, plus 1, negated to -1; 0x10 gives 15 + 1 = 16,
            // negated to -16.
            m_iSBDsOffset = ((sRegionInfo >> 10) & 0x001f);
            if (m_iSBDsOffset > 0x0f) {
                m_iSBDsOffset = m_iSBDsOffset ^ 0x1f;
                m_iSBDsOffset++;
                m_iSBDsOffset *= -1;
            }
            // sRegionInfo is a short, so the right shift by 15 sign-extends, but the mask still
            // leaves 0 or 1.
            m_iSBRTemplate = (sRegionInfo >> 15) & 0x0001;
            //Start of fields
            //Huffman Params
            HuffTable oHuffmanFS = null;
            HuffTable oHuffmanDS = null;
            HuffTable oHuffmanDT = null;
            HuffTable oHuffmanRDW = null;
            HuffTable oHuffmanRDH = null;
            HuffTable oHuffmanRDX = null;
            HuffTable oHuffmanRDY = null;
            HuffTable oHuffmanRSIZE = null;
            if (m_iSBHuff == 1) {
                // Second flag word: FS, DS, DT, RDW, RDH, RDX and RDY take two bits each from bit
                // 0 upward, then RSIZE takes bit 14. Selector 3, or 1 for RSIZE, picks a
                // user-defined table.
                short sHuffVal = m_oJBIG2Stream.ReadInt16();
                int fs = sHuffVal & 0x0003;
                int ds = (sHuffVal >> 2) & 0x0003;
                int dt = (sHuffVal >> 4) & 0x0003;
                int rdw = (sHuffVal >> 6) & 0x0003;
                int rdh = (sHuffVal >> 8) & 0x0003;
                int rdx = (sHuffVal >> 10) & 0x0003;
                int rdy = (sHuffVal >> 12) & 0x0003;
                int rsize = (sHuffVal >> 14) & 0x0001;
                // GetNextUserDefinedHuffmanTable takes no argument naming the field it serves. The
                // switches must therefore stay in the order FS, DS, DT, RDW, RDH, RDX, RDY, RSIZE
                // for each field to get its intended table.
                switch (fs) {
                    case 0:
                        oHuffmanFS = new HuffTable(HuffTable.HuffTableEnu.B6);
                        break;
                    case 1:
                        oHuffmanFS = new HuffTable(HuffTable.HuffTableEnu.B7);
                        break;
                    case 3:
                        oHuffmanFS = GetNextUserDefinedHuffmanTable();
                        break;
                }
                switch (ds) {
                    case 0:
                        oHuffmanDS = new HuffTable(HuffTable.HuffTableEnu.B8);
                        break;
                    case 1:
                        oHuffmanDS = new HuffTable(HuffTable.HuffTableEnu.B9);
                        break;
                    case 2:
                        oHuffmanDS = new HuffTable(HuffTable.HuffTableEnu.B10);
                        break;
                    case 3:
                        oHuffmanDS = GetNextUserDefinedHuffmanTable();
                        break;
                }
                switch (dt) {
                    case 0:
                        oHuffmanDT = new HuffTable(HuffTable.HuffTableEnu.B11);
                        break;
                    case 1:
                        oHuffmanDT = new HuffTable(HuffTable.HuffTableEnu.B12);
                        break;
                    case 2:
                        oHuffmanDT = new HuffTable(HuffTable.HuffTableEnu.B13);
                        break;
                    case 3:
                        oHuffmanDT = GetNextUserDefinedHuffmanTable();
                        break;
                }
                // The four refinement fields share one mapping: 0 gives B14, 1 gives B15, 3 gives
                // a user-defined table.
                switch (rdw) {
                    case 0:
                        oHuffmanRDW = new HuffTable(HuffTable.HuffTableEnu.B14);
                        break;
                    case 1:
                        oHuffmanRDW = new HuffTable(HuffTable.HuffTableEnu.B15);
                        break;
                    case 3:
                        oHuffmanRDW = GetNextUserDefinedHuffmanTable();
                        break;
                }
                switch (rdh) {
                    case 0:
                        oHuffmanRDH = new HuffTable(HuffTable.HuffTableEnu.B14);
                        break;
                    case 1:
                        oHuffmanRDH = new HuffTable(HuffTable.HuffTableEnu.B15);
                        break;
                    case 3:
                        oHuffmanRDH = GetNextUserDefinedHuffmanTable();
                        break;
                }
                switch (rdx) {
                    case 0:
                        oHuffmanRDX = new HuffTable(HuffTable.HuffTableEnu.B14);
                        break;
                    case 1:
                        oHuffmanRDX = new HuffTable(HuffTable.HuffTableEnu.B15);
                        break;
                    case 3:
                        oHuffmanRDX = GetNextUserDefinedHuffmanTable();
                        break;
                }
                switch (rdy) {
                    case 0:
                        oHuffmanRDY = new HuffTable(HuffTable.HuffTableEnu.B14);
                        break;
                    case 1:
                        oHuffmanRDY = new HuffTable(HuffTable.HuffTableEnu.B15);
                        break;
                    case 3:
                        oHuffmanRDY = GetNextUserDefinedHuffmanTable();
                        break;
                }
                switch (rsize) {
                    case 0:
                        oHuffmanRSIZE = new HuffTable(HuffTable.HuffTableEnu.B1);
                        break;
                    case 1:
                        oHuffmanRSIZE = GetNextUserDefinedHuffmanTable();
                        break;
                }
            }
            //Refinement AT
            m_iSBratx1 = 0;
            m_iSBraty1 = 0;
            m_iSBratx2 = 0;
            m_iSBraty2 = 0;

            if (m_iSBRefine == 1 && m_iSBRTemplate == 0) {
                // Casting through sbyte makes each byte a signed offset, so 0xFF reads as -1.
                m_iSBratx1 = (sbyte)m_oJBIG2Stream.ReadByte();
                m_iSBraty1 = (sbyte)m_oJBIG2Stream.ReadByte();
                m_iSBratx2 = (sbyte)m_oJBIG2Stream.ReadByte();
                m_iSBraty2 = (sbyte)m_oJBIG2Stream.ReadByte();
            }
            //Num Instances
            m_iSBNumInstances = m_oJBIG2Stream.ReadInt32();
            // iTotalDrawn counts the symbols gathered from referred dictionaries. oSymbols holds
            // them in referral order, each dictionary adding its exported symbols in index order,
            // and symbol IDs decoded in the region index into this list.
            int iTotalDrawn = 0;
            List<Bimage> oSymbols = new List<Bimage>();
            foreach (int iSegmentNumber in m_oSegmentHeader.ReferredTo) {
                ASegment oSegment = m_oFilterJBIG2.GetSegment(iSegmentNumber);
                if (oSegment != null) {
                    oSegment.Decode();
                    SegmentSymbolDictionary oDictionary = oSegment as SegmentSymbolDictionary;
                    if (oDictionary != null) {
                        iTotalDrawn += oDictionary.AddExportedSymbols(oSymbols);
                    }
                }
            }
            // This reset must come after the referred dictionaries are decoded, because they use
            // the same FilterJBIG2 arithmetic decoder and reset it themselves.
            if (m_iSBHuff == 0) {
                m_oFilterJBIG2.DecoderArithmetic.ClearAll();
                m_oFilterJBIG2.DecoderArithmetic.InitDec();
            } else {
                m_oFilterJBIG2.DecoderHuffman.SyncStream();
            }
            HuffTable oHuffmanSBsymcodes = null;
            if (m_iSBHuff == 1) {
                // In Huffman mode the symbol ID code table is read from the stream, sized by the
                // symbol count. In arithmetic mode it stays null.
                oHuffmanSBsymcodes = m_oFilterJBIG2.DecoderHuffman.DecodeSymbolIDTable(iTotalDrawn);
            }
            // Bits per symbol ID are ceil(log2(count)). Example: 5 symbols give log2 5 ≈ 2.32, so
            // 3 bits; a single symbol gives 0 bits.
            int iSBsymcodeLen = (int)Math.Ceiling(Math.Log((double)iTotalDrawn, 2));
            DecoderTextRegion oTextRegion = new DecoderTextRegion(m_oFilterJBIG2);
            // The arguments are positional and many share type int, so a swapped pair still
            // compiles. Keep them aligned with DecoderTextRegion.Decode's parameters.
            m_oRegionBitmap = oTextRegion.Decode(m_iSBHuff, m_iSBRefine, m_iWidth, m_iHeight, m_iSBNumInstances, m_iStripSize, iTotalDrawn, oHuffmanSBsymcodes, iSBsymcodeLen, oSymbols, m_iSBDefaultPixel, m_eCombOp, m_iTransposed, m_eRefCorner, m_iSBDsOffset, oHuffmanFS, oHuffmanDS, oHuffmanDT, oHuffmanRDW, oHuffmanRDH, oHuffmanRDX, oHuffmanRDY, oHuffmanRSIZE, m_iSBRTemplate, m_iSBratx1, m_iSBraty1, m_iSBratx2, m_iSBraty2);
            CommitImage();
        }
        #endregion //ASegment overrides
    }
}
