/*
 * Decodes a symbol dictionary segment into a list of symbol bitmaps and an export flag per symbol.
 * DecodeData reads the flags, the Huffman tables or AT offsets, decodes referred dictionaries and
 * appends their exported symbols. It then decodes the new symbols height class by height class.
 * With Huffman coding and no refinement, each class is one collective bitmap cut up by width;
 * otherwise each symbol is decoded alone as a generic, refinement or text region. Run lengths of
 * alternating export flags then cover inherited and new symbols together, and AddExportedSymbols
 * uses them to hand exported symbols to text regions and later dictionaries.
 */
using System.Collections.Generic;
using DradeZa.PDFTypes.Filters.JBIG2.Decoders;
using DradeZa.PDFTypes.Filters.JBIG2.Decoders.Arithmetic;
using DradeZa.PDFTypes.Filters.JBIG2.Decoders.Huffman;
using DradeZa.PDFTypes.Filters.JBIG2.Decoders.Region;
using DradeZa.Util;
using System;

namespace DradeZa.PDFTypes.Filters.JBIG2.Segments {

    internal class SegmentSymbolDictionary : ASegment {

        /// <summary>
        /// m_iHuffman and m_iRefAgg are the 0/1 flags from bits 0 and 1. The four tables are set
        /// only when m_iHuffman is 1.
        /// </summary>
        private int m_iHuffman;
        private int m_iRefAgg;
        private HuffTable m_oHuffmanTableHeight;
        private HuffTable m_oHuffmanTableWidth;
        private HuffTable m_oHuffmanTableSize;
        private HuffTable m_oHuffmanTableAgg;
        /// <summary>
        /// The generic template and its AT offsets. Offsets 2 to 4 stay zero unless the template is
        /// 0 and arithmetic coding is used.
        /// </summary>
        private int m_iTemplateSD;
        private int m_iSdatx1;
        private int m_iSdaty1;
        private int m_iSdatx2;
        private int m_iSdaty2;
        private int m_iSdatx3;
        private int m_iSdaty3;
        private int m_iSdatx4;
        private int m_iSdaty4;
        private int m_iNumExportedSymbols;
        private int m_iNumNewSymbols;
        /// <summary>
        /// m_oSymbols holds the inherited symbols first, then new ones in decode order.
        /// m_bExportedSymbols has one flag for each entry, at the same index.
        /// </summary>
        private List<Bimage> m_oSymbols;
        private bool[] m_bExportedSymbols;
        private double m_dDecodeTime;

        public SegmentSymbolDictionary(FilterJBIG2 pFilterJBIG2, JBIG2Stream pJBIG2Stream, SegmentHeader pSegmentHeader, bool pImmediate) : base(pFilterJBIG2, pJBIG2Stream, pSegmentHeader, pImmediate) {
        }
        #region ASegment overrides
        protected override void DecodeData() {
            // Seeks to the stored data position first, so decoding does not depend on where other
            // segments left the stream.
            m_oJBIG2Stream.Position = m_lDecodeDataPosition;
            short sSegmentFlags = m_oJBIG2Stream.ReadInt16();
            m_iHuffman = sSegmentFlags & 0x0001;
            m_iRefAgg = (sSegmentFlags >> 1) & 0x0001;
            if (m_iHuffman == 1) {
                // ((f >> 2) & 1) + ((f >> 2) & 2) is bits 2-3 as a number: 0 gives B4, 1 gives B5,
                // 3 gives a user table, and 2 has no case and leaves the table null. The width
                // table uses the same pattern on bits 4-5.
                switch (((sSegmentFlags >> 2) & 0x0001) + ((sSegmentFlags >> 2) & 0x0002)) {
                    case 0:
                        m_oHuffmanTableHeight = new HuffTable(HuffTable.HuffTableEnu.B4);
                        break;
                    case 1:
                        m_oHuffmanTableHeight = new HuffTable(HuffTable.HuffTableEnu.B5);
                        break;
                    case 3:
                        // User tables are requested in the order height, width, size, aggregate,
                        // because GetNextUserDefinedHuffmanTable takes no argument naming the
                        // field.
                        m_oHuffmanTableHeight = GetNextUserDefinedHuffmanTable();
                        break;
                }
                switch (((sSegmentFlags >> 4) & 0x0001) + ((sSegmentFlags >> 4) & 0x0002)) {
                    case 0:
                        m_oHuffmanTableWidth = new HuffTable(HuffTable.HuffTableEnu.B2);
                        break;
                    case 1:
                        m_oHuffmanTableWidth = new HuffTable(HuffTable.HuffTableEnu.B3);
                        break;
                    case 3:
                        m_oHuffmanTableWidth = this.GetNextUserDefinedHuffmanTable();
                        break;
                }
                switch ((sSegmentFlags >> 6) & 0x0001) {
                    case 0:
                        m_oHuffmanTableSize = new HuffTable(HuffTable.HuffTableEnu.B1);
                        break;
                    case 1:
                        m_oHuffmanTableSize = GetNextUserDefinedHuffmanTable();
                        break;
                }
                switch ((sSegmentFlags >> 7) & 0x0001) {
                    case 0:
                        m_oHuffmanTableAgg = new HuffTable(HuffTable.HuffTableEnu.B1);
                        break;
                    case 1:
                        m_oHuffmanTableAgg = GetNextUserDefinedHuffmanTable();
                        break;
                }
            }
            // Bits 8 and 9 are only reported; nothing else in this code depends on them.
            int iBitmapCoding = (sSegmentFlags >> 8) & 0x0001;
            if (iBitmapCoding == 1) {
                PDFUtil.Report.MsgSilent("JBIG2", "Bitmap Coding Used");
            }
            int iBitmapCodingContext = (sSegmentFlags >> 9) & 0x0001;
            if (iBitmapCodingContext == 1) {
                PDFUtil.Report.MsgSilent("JBIG2", "Bitmap Coding Retained");
            }
            // The generic template is bits 10-11 (0 to 3), and the refinement template is bit 12.
            m_iTemplateSD = ((sSegmentFlags >> 10) & 0x0001) + ((sSegmentFlags >> 10) & 0x0002);
            int iRTemplate = (sSegmentFlags >> 12) & 0x0001;

            m_iSdatx1 = 0;
            m_iSdaty1 = 0;
            m_iSdatx2 = 0;
            m_iSdaty2 = 0;
            m_iSdatx3 = 0;
            m_iSdaty3 = 0;
            m_iSdatx4 = 0;
            m_iSdaty4 = 0;
            // AT offsets are read only in arithmetic mode: template 0 has four pairs, the others
            // one pair. The sbyte cast makes 0xFF equal -1.
            if (m_iHuffman == 0) {
                if (m_iTemplateSD == 0) {
                    m_iSdatx1 = (sbyte)m_oJBIG2Stream.ReadByte();
                    m_iSdaty1 = (sbyte)m_oJBIG2Stream.ReadByte();
                    m_iSdatx2 = (sbyte)m_oJBIG2Stream.ReadByte();
                    m_iSdaty2 = (sbyte)m_oJBIG2Stream.ReadByte();
                    m_iSdatx3 = (sbyte)m_oJBIG2Stream.ReadByte();
                    m_iSdaty3 = (sbyte)m_oJBIG2Stream.ReadByte();
                    m_iSdatx4 = (sbyte)m_oJBIG2Stream.ReadByte();
                    m_iSdaty4 = (sbyte)m_oJBIG2Stream.ReadByte();
                } else {
                    m_iSdatx1 = (sbyte)m_oJBIG2Stream.ReadByte();
                    m_iSdaty1 = (sbyte)m_oJBIG2Stream.ReadByte();
                }
            }
            //Refinement AT
            int iSdrattx1 = 0;
            int iSdratty1 = 0;
            int iSdratx2 = 0;
            int iSdraty2 = 0;
            // Refinement AT offsets are present only when aggregation is on and the refinement
            // template is 0.
            if (m_iRefAgg == 1 && iRTemplate == 0) {
                iSdrattx1 = (sbyte)m_oJBIG2Stream.ReadByte();
                iSdratty1 = (sbyte)m_oJBIG2Stream.ReadByte();
                iSdratx2 = (sbyte)m_oJBIG2Stream.ReadByte();
                iSdraty2 = (sbyte)m_oJBIG2Stream.ReadByte();
            }
            //Num Ex
            m_iNumExportedSymbols = m_oJBIG2Stream.ReadInt32();
            m_iNumNewSymbols = m_oJBIG2Stream.ReadInt32();
            // ReadInt32 is signed, so counts of 2^31 or more come out negative. They are rejected
            // before being used as array sizes and loop bounds.
            if (m_iNumExportedSymbols < 0 || m_iNumNewSymbols < 0) {
                throw new FormatException("JBIG2 symbol dictionary has an invalid symbol count.");
            }
            m_oSymbols = new List<Bimage>();
            // Referred symbol dictionaries are decoded if needed and add their exported symbols in
            // referral order. These inherited symbols take indices 0 to iTotalSymbols - 1.
            if (m_oSegmentHeader.ReferredTo != null) {
                for (int i = 0; i < m_oSegmentHeader.ReferredTo.Length; i++) {
                    int iReferredSegment = m_oSegmentHeader.ReferredTo[i];
                    SegmentSymbolDictionary oSymbolDictionary = m_oFilterJBIG2.GetSegment(iReferredSegment) as SegmentSymbolDictionary;
                    if (oSymbolDictionary != null) {
                        if (!oSymbolDictionary.Decoded) {
                            oSymbolDictionary.Decode();
                        }
                        oSymbolDictionary.AddExportedSymbols(m_oSymbols);
                    }
                }
            }
            int iTotalSymbols = m_oSymbols.Count;
            // Bits per symbol index over inherited and new symbols. Example: 3 inherited + 6 new =
            // 9, log2 9 ≈ 3.17, so 4 bits.
            int iSymbolMaxCodeLen = (int)Math.Ceiling(Math.Log((m_iNumNewSymbols + iTotalSymbols), 2));
            //Start of Decodes
            bool bNewHeight = true;
            int iWidth = 0;
            int iHeight = 0;
            int iCurWidth = 0;
            int iFirstSym = 0;
            int iHeightClass = 0;
            // The shared arithmetic decoder is reset only after the referred dictionaries are
            // decoded, since they reset and use it too.
            if (m_iHuffman == 0) {
                m_oFilterJBIG2.DecoderArithmetic.ClearAll();
                m_oFilterJBIG2.DecoderArithmetic.InitDec();
            } else {
                m_oFilterJBIG2.DecoderHuffman.SyncStream();
            }
            // One integer decoder serves every named context used below (IADH, IADW, IAAI, IARDX,
            // IARDY, IAEX), selected by string, on top of the shared arithmetic decoder.
            DecoderIntegerArithmetic oDecoderIADH = new DecoderIntegerArithmetic(m_oFilterJBIG2.DecoderArithmetic);
            DateTime time = System.DateTime.Now;
            bool bDecoded = false;
            // Huffman without aggregation: all symbols of a height class share one collective
            // bitmap. Their widths are kept in pWidths and summed until the class ends.
            if (m_iHuffman == 1 && m_iRefAgg == 0) {
                int iCollectiveWidth = 0;
                int[] pWidths = new int[m_iNumNewSymbols];
                for (int newSymbolNumberCounter = 0; newSymbolNumberCounter < m_iNumNewSymbols; newSymbolNumberCounter++) {
                    // bNewHeight is set false here and never back to true, so this branch reads
                    // only the first height delta. Later classes get theirs in the branch below.
                    if (bNewHeight) {
                        bDecoded = m_oFilterJBIG2.DecoderHuffman.DecodeInt(m_oHuffmanTableHeight, out iHeight);
                        iHeightClass += iHeight;
                        bNewHeight = false;
                        iCollectiveWidth = 0;
                        iFirstSym = 0;
                    }

                    bDecoded = m_oFilterJBIG2.DecoderHuffman.DecodeInt(m_oHuffmanTableWidth, out iWidth);
                    // A true result from DecodeInt ends the current height class. The finished
                    // class is decoded as one bitmap, then the next height delta and the first
                    // width of the new class are read for this symbol.
                    if (bDecoded) {
                        DecodeCollectiveBitmap(iCollectiveWidth, iHeightClass, iFirstSym, newSymbolNumberCounter, pWidths);
                        iFirstSym = newSymbolNumberCounter;
                        iCollectiveWidth = 0;
                        iCurWidth = 0;
                        bDecoded = m_oFilterJBIG2.DecoderHuffman.DecodeInt(m_oHuffmanTableHeight, out iHeight);
                        iHeightClass += iHeight;
                        bDecoded = m_oFilterJBIG2.DecoderHuffman.DecodeInt(m_oHuffmanTableWidth, out iWidth);
                        iCurWidth += iWidth;
                    } else {
                        // Widths are deltas within a class. Example: deltas 5 then 2 give widths 5
                        // and 7 and a collective width of 12.
                        iCurWidth += iWidth;
                    }
                    pWidths[newSymbolNumberCounter] = iCurWidth;
                    iCollectiveWidth += iCurWidth;
                }
                // After the last symbol one more width is read to close the final class. That
                // class's bitmap then covers symbols iFirstSym to m_iNumNewSymbols - 1.
                bDecoded = m_oFilterJBIG2.DecoderHuffman.DecodeInt(m_oHuffmanTableWidth, out iWidth);
                DecodeCollectiveBitmap(iCollectiveWidth, iHeightClass, iFirstSym, m_iNumNewSymbols, pWidths);
            } else {
                if (m_iHuffman == 1) {
                    PDFUtil.Report.MsgSilent("JBIG2", "Symbol Dictionary Huffman Aggregation");
                }
                // Each symbol is decoded alone here. DecodeAggInt takes integers from the Huffman
                // tables or the arithmetic contexts, and the height and width handling matches the
                // branch above.
                for (int newSymbolNumberCounter = 0; newSymbolNumberCounter < m_iNumNewSymbols; newSymbolNumberCounter++) {
                    if (bNewHeight) {
                        bDecoded = DecodeAggInt(oDecoderIADH, "IADH", m_oHuffmanTableHeight, out iHeight);
                        iHeightClass += iHeight;
                        bNewHeight = false;
                    }

                    bDecoded = DecodeAggInt(oDecoderIADH, "IADW", m_oHuffmanTableWidth, out iWidth);
                    if (bDecoded) {
                        bDecoded = DecodeAggInt(oDecoderIADH, "IADH", m_oHuffmanTableHeight, out iHeight);
                        iHeightClass += iHeight;
                        iCurWidth = 0;
                        bDecoded = DecodeAggInt(oDecoderIADH, "IADW", m_oHuffmanTableWidth, out iWidth);
                        iCurWidth += iWidth;
                    } else {
                        iCurWidth += iWidth;
                    }
                    if (m_iRefAgg == 0) {
                        // Without aggregation the symbol is a generic region of the current width
                        // and class height, using the dictionary's template and AT offsets.
                        DecoderGenericRegion oDecGenRegion = new DecoderGenericRegion(m_oFilterJBIG2);
                        Bimage oDrawnBitmap = oDecGenRegion.Decode(false, iCurWidth, iHeightClass, m_iTemplateSD, false, false, m_iSdatx1, m_iSdaty1, m_iSdatx2, m_iSdaty2, m_iSdatx3, m_iSdaty3, m_iSdatx4, m_iSdaty4);
                        m_oSymbols.Add(oDrawnBitmap);
                    } else {
                        int iNumberOfRefinementSymbols;
                        // The aggregate count decides between refining one existing symbol and
                        // decoding a text region made of several symbols.
                        bDecoded = DecodeAggInt(oDecoderIADH, "IAAI", m_oHuffmanTableAgg, out iNumberOfRefinementSymbols);
                        if (iNumberOfRefinementSymbols == 1) {
                            int iSymbolIndex;
                            oDecoderIADH.DecodeIntIAID(iSymbolMaxCodeLen, out iSymbolIndex);
                            // The index may point at an inherited symbol or at a new one already
                            // decoded. Anything outside m_oSymbols is rejected.
                            if (iSymbolIndex < 0 || iSymbolIndex >= m_oSymbols.Count) {
                                throw new FormatException("JBIG2 symbol dictionary refers to an unknown symbol.");
                            }
                            int iRDX;
                            bDecoded = oDecoderIADH.DecodeInt("IARDX", out iRDX);
                            int iRDY;
                            bDecoded = oDecoderIADH.DecodeInt("IARDY", out iRDY);
                            Bimage oRegionBitmap = m_oSymbols[iSymbolIndex];
                            DecoderGenericRefinementRegion oDecGenRefRegion = new DecoderGenericRefinementRegion(m_oFilterJBIG2.DecoderArithmetic);
                            Bimage oDrawnBitmap = oDecGenRefRegion.Decode(iCurWidth, iHeightClass, iRTemplate, oRegionBitmap, iRDX, iRDY, 0, iSdrattx1, iSdratty1, iSdratx2, iSdraty2);
                            m_oSymbols.Add(oDrawnBitmap);
                        } else {
                            DecoderTextRegion oDecTextRegion = new DecoderTextRegion(m_oFilterJBIG2);
                            // m_oSymbols.Count equals iTotalSymbols + newSymbolNumberCounter here,
                            // because each earlier iteration added exactly one symbol. The region
                            // uses refinement, strip size 1, the OR operator, the top-left corner
                            // and no Huffman tables.
                            Bimage oDrawnBitmap = oDecTextRegion.Decode(m_iHuffman, 1, iCurWidth, iHeightClass, iNumberOfRefinementSymbols, 1, (iTotalSymbols + newSymbolNumberCounter), null, iSymbolMaxCodeLen, m_oSymbols, 0, Bimage.CombinationOperatorEnu.OR, 0, DecoderTextRegion.RefCornerEnu.TopLeft, 0, null, null, null, null, null, null, null, null, iRTemplate, iSdrattx1, iSdratty1, iSdratx2, iSdraty2);
                            m_oSymbols.Add(oDrawnBitmap);
                        }
                    }
                }
                // Reads one more width after the last symbol to close the final height class.
                if (m_iNumNewSymbols > 0) {
                    bDecoded = DecodeAggInt(oDecoderIADH, "IADW", m_oHuffmanTableWidth, out iWidth);
                }
            }
            DateTime end = System.DateTime.Now;
            TimeSpan duration = end - time;
            // Wall-clock seconds spent decoding the symbols, not counting the export flags;
            // readable through DecodeTime.
            m_dDecodeTime = duration.TotalSeconds;
            int iExportedSymbolIndex = 0;
            int iCurExportFlag = 0;
            int iTotalSymbolCount = m_iNumNewSymbols + iTotalSymbols;
            // Every path must yield exactly one bitmap per new symbol, or the export flags would
            // not line up with m_oSymbols.
            if (iTotalSymbolCount != m_oSymbols.Count) {
                throw new FormatException("JBIG2 symbol dictionary symbol count does not match the decoded symbols.");
            }
            m_bExportedSymbols = new bool[iTotalSymbolCount];
            HuffTable oHuffmanB1 = null;
            if (m_iHuffman == 1) {
                oHuffmanB1 = new HuffTable(HuffTable.HuffTableEnu.B1);
            }
            // Export flags arrive as alternating run lengths, starting with "not exported", until
            // every symbol is covered. Example: 5 symbols with runs 2 and 3 leave indices 0-1
            // unexported and 2-4 exported; a leading run of 0 makes the first symbols exported.
            while (iExportedSymbolIndex < iTotalSymbolCount) {
                int iExportedRunLength = 0;
                if (m_iHuffman == 1) {
                    m_oFilterJBIG2.DecoderHuffman.DecodeInt(oHuffmanB1, out iExportedRunLength);
                } else {
                    oDecoderIADH.DecodeInt("IAEX", out iExportedRunLength);
                }
                // A run longer than the symbols left would write past m_bExportedSymbols.
                if (iExportedRunLength < 0 || iExportedRunLength > (iTotalSymbolCount - iExportedSymbolIndex)) {
                    throw new FormatException("JBIG2 symbol dictionary has an invalid export run length.");
                }
                for (int i = iExportedSymbolIndex; i < (iExportedSymbolIndex + iExportedRunLength); i++) {
                    m_bExportedSymbols[i] = iCurExportFlag == 1;
                }
                iExportedSymbolIndex += iExportedRunLength;
                iCurExportFlag = iCurExportFlag == 0 ? 1 : 0;
            }
        }
        #endregion //ASegment overrides

        /// <summary>
        /// In Huffman mode the integer comes from the given table, otherwise from the named
        /// arithmetic context; the argument for the other mode is ignored.
        /// </summary>
        private bool DecodeAggInt(DecoderIntegerArithmetic pDecoder, string pName, HuffTable pTable, out int pValue) {
            if (m_iHuffman == 1) {
                return m_oFilterJBIG2.DecoderHuffman.DecodeInt(pTable, out pValue);
            }
            return pDecoder.DecodeInt(pName, out pValue);
        }

        /// <summary>
        /// Reads one height class stored as a single bitmap and cuts it into symbols. The size
        /// value is the data's byte length, and 0 means raw rows follow.
        /// </summary>
        private void DecodeCollectiveBitmap(int pTotalWidth, int pHeight, int pFirstSym, int pCurrentSym, int[] pWidths) {
            int iBitmapType = 0;
            bool bDecoded = m_oFilterJBIG2.DecoderHuffman.DecodeInt(m_oHuffmanTableSize, out iBitmapType);
            m_oFilterJBIG2.DecoderHuffman.SyncStream();
            // lColPos marks the end of the encoded data. The stream is moved there afterwards no
            // matter how many bytes the generic decoder used.
            long lColPos = m_oJBIG2Stream.Position + iBitmapType;
            Bimage oCollectiveBitmap = null;
            if (iBitmapType == 0) {
                oCollectiveBitmap = new Bimage(pTotalWidth, pHeight);
                // Raw rows are padded to whole bytes. Example: width 12 gives 1 + 1 = 2 bytes per
                // row.
                int iStride = (pTotalWidth / 8) + (((pTotalWidth % 8) == 0) ? 0 : 1);
                for (int y = 0; y < pHeight; y++) {
                    for (int x = 0; x < iStride; x++) {
                        byte b = m_oJBIG2Stream.ReadByte();
                        oCollectiveBitmap.ImageBuffer[((y * iStride) + x)] = b;
                    }
                }
            } else {
                DecoderGenericRegion oGenericRegion = new DecoderGenericRegion(m_oFilterJBIG2);
                oCollectiveBitmap = oGenericRegion.Decode(true, pTotalWidth, pHeight, 0, false, false, 0, 0, 0, 0, 0, 0, 0, 0);
                m_oJBIG2Stream.Position = lColPos;
            }
            int iWidthIndex = 0;
            // Symbols are cut from left to right at running offsets. Example: widths 5 and 7 give
            // sub-images at x 0 and x 5.
            for (int symbolCounter = pFirstSym; symbolCounter < pCurrentSym; symbolCounter++) {
                Bimage oSymbol = (oCollectiveBitmap.SubImage(iWidthIndex, 0, pWidths[symbolCounter], pHeight));
                iWidthIndex += pWidths[symbolCounter];
                m_oSymbols.Add(oSymbol);
            }
        }

        /// <summary>
        /// Appends the exported symbols in index order and returns how many. m_bExportedSymbols is
        /// set only in DecodeData, so the dictionary must be decoded first.
        /// </summary>
        internal int AddExportedSymbols(List<Bimage> pSymbols) {
            int iReturnCount = 0;
            for (int i = 0; i < m_bExportedSymbols.Length; i++) {
                if (m_bExportedSymbols[i]) {
                    iReturnCount++;
                    pSymbols.Add(m_oSymbols[i]);
                }
            }
            return iReturnCount;
        }

        #region Properties
        /// <summary>
        /// Returns the list itself, so callers see, and can change, the dictionary's symbols,
        /// inherited ones included.
        /// </summary>
        internal List<Bimage> Symbols {
            get {
                return m_oSymbols;
            }
        }
        internal double DecodeTime {
            get {
                return m_dDecodeTime;
            }
        }
        #endregion //Properties
    }
}
