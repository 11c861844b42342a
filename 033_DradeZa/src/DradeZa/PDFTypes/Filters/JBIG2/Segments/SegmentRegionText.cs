/*
 * Decodes a JBIG2 text region, in which symbol bitmaps from referenced symbol dictionaries are
 * placed into a region bitmap. After the base region header, it unpacks a 16-bit flag word, picks
 * Huffman tables when Huffman coding is on, and reads the refinement adaptive pixels and the
 * instance count. It then walks the referenced segments to build a count used as the symbol total.
 * Finally it prepares the arithmetic or Huffman decoder and passes everything to
 * DecoderTextRegion, whose bitmap CommitImage hands to the page.
 */
using System;
using System.Collections.Generic;
using DradeZa.PDFTypes.Filters.JBIG2.Decoders.Huffman;
using DradeZa.PDFTypes.Filters.JBIG2.Decoders.Region;
using DradeZa.Drawing;

namespace DradeZa.PDFTypes.Filters.JBIG2.Segments
{
	/// <summary>
	/// A text region segment.
	/// </summary>
    internal class SegmentRegionText : SegmentRegion
    {
		#region Ivars
		/// <summary>
		/// A value of 1 selects Huffman coding and 0 selects arithmetic coding. This choice drives
		/// both the table parsing and which decoder is prepared.
		/// </summary>
		int m_iHuffman;
		int m_iRefine;
        int m_iStripSize;
        DecoderTextRegion.RefCornerEnu m_eRefCorner;
        int m_iTransposed;
        /// <summary>
        /// This is the operator for drawing symbols into this region. It is distinct from the base
        /// m_eCombOp, which CommitImage uses to put the region on the page.
        /// </summary>
        internal Bimage.CombinationOperatorEnu m_eTextCombOp;
        int m_iDefaultPixel;
        /// <summary>
        /// A signed offset from the 5-bit field, in the range -16 to 15.
        /// </summary>
        int m_iDsOffset;
        int m_iRefinementTemplate;
        int m_iNumInstances;
        int m_iRefinementAT1X;
        int m_iRefinementAT1Y;
        int m_iRefinementAT2X;
        int m_iRefinementAT2Y;
		#endregion

        public SegmentRegionText(FilterJBIG2 pFilterJBIG2, JBIG2Stream pJBIG2Stream, SegmentHeader pSegmentHeader, bool pImmediate)
            : base(pFilterJBIG2, pJBIG2Stream, pSegmentHeader, pImmediate)
        { }

		protected override void DecodeData()
		{
			base.DecodeData();

			// Flag word layout: bit 0 Huffman, bit 1 refinement, bits 2-3 strip size exponent,
			// bits 4-5 reference corner, bit 6 transposed, bits 7-8 operator, bit 9 default pixel,
			// bits 10-14 DS offset, bit 15 refinement template.
			short bitField = m_oJBIG2Stream.ReadInt16();

			m_iHuffman = bitField & 0x0001;
			m_iRefine = (bitField >> 1) & 0x0001;
            // The strip size is a power of two, so a field value of 2 gives 1 << 2 = 4.
            m_iStripSize = 1 << ((bitField >> 2) & 0x0003);

            int iReferenceDataLocation = (bitField >> 4) & 0x03;
            switch (iReferenceDataLocation)
            {
                case 0x00: m_eRefCorner = DecoderTextRegion.RefCornerEnu.BottomLeft;
                    break;
                case 0x01: m_eRefCorner = DecoderTextRegion.RefCornerEnu.TopLeft;
                    break;
                case 0x02: m_eRefCorner = DecoderTextRegion.RefCornerEnu.BottomRight;
                    break;
                case 0x03: m_eRefCorner = DecoderTextRegion.RefCornerEnu.TopRight;
                    break;
            }
            m_iTransposed = (bitField >> 6) & 0x01;

            int iCombOp = (bitField >> 7) & 0x03;
            switch (iCombOp)
            {
                case 0x00: m_eTextCombOp = Bimage.CombinationOperatorEnu.OR;
                    break;
                case 0x01: m_eTextCombOp = Bimage.CombinationOperatorEnu.AND;
                    break;
                case 0x02: m_eTextCombOp = Bimage.CombinationOperatorEnu.XOR;
                    break;
                case 0x03: m_eTextCombOp = Bimage.CombinationOperatorEnu.XNOR;
                    break;
            }

            m_iDefaultPixel = (bitField >> 9) & 0x01;
            m_iDsOffset = (bitField >> 10) & 0x1f;
            // The field is five-bit two's complement, so values 16-31 map to -16..-1. For example,
            // 30 gives 30 ^ 31 = 1, plus 1 is 2, and negated is -2.
            if (m_iDsOffset > 15)
            {
                m_iDsOffset ^= 0x1f;
                m_iDsOffset++;
                m_iDsOffset *= -1;
            }
            // bitField is a short, so the shift by 15 sign-extends a set top bit. The & 0x01 keeps
            // the result at 0 or 1.
            m_iRefinementTemplate = (bitField >> 15) & 0x01;

            HuffTable oHuffmanDS = null;
            HuffTable oHuffmanFS = null;
            HuffTable oHuffmanDT = null;
            HuffTable oHuffmanRDW = null;
            HuffTable oHuffmanRDH = null;
            HuffTable oHuffmanRDX = null;
            HuffTable oHuffmanRDY = null;
            HuffTable oHuffmanRSize = null;

            // Each two-bit selector picks a standard table, or a user-defined one when its value
            // is 3; the size selector has only one bit. A selector value with no matching case
            // leaves its table null.
            if (m_iHuffman == 0x01)
            {
                int iFlags = m_oJBIG2Stream.ReadInt16();

                int iFS = iFlags & 0x03;
                int iDS = (iFlags >> 2) & 0x03;
                int iDT = (iFlags >> 4) & 0x03;
                int iRefinementData = (iFlags >> 6) & 0x03;
                int iRefinementHeight = (iFlags >> 8) & 0x03;
                int iRefinementX = (iFlags >> 10) & 0x03;
                int iRefinementY = (iFlags >> 12) & 0x03;
                int iBitmapIdentifier = (iFlags >> 14) & 0x01;

                // Keep the switches in this order, because it fixes the order of the
                // GetNextUserDefinedHuffmanTable calls: FS, DS, DT, RDW, RDH, RDX, RDY, then size.
                switch (iFS)
                {
                    case 0x00: oHuffmanFS = new HuffTable(HuffTable.HuffTableEnu.B6);
                        break;
                    case 0x01: oHuffmanFS = new HuffTable(HuffTable.HuffTableEnu.B7);
                        break;
                    case 0x03: oHuffmanFS = GetNextUserDefinedHuffmanTable();
                        break;
                }
                switch (iDS)
                {
                    case 0x00: oHuffmanDS = new HuffTable(HuffTable.HuffTableEnu.B8);
                        break;
                    case 0x01: oHuffmanDS = new HuffTable(HuffTable.HuffTableEnu.B9);
                        break;
                    case 0x02: oHuffmanDS = new HuffTable(HuffTable.HuffTableEnu.B10);
                        break;
                    case 0x03: oHuffmanDS = GetNextUserDefinedHuffmanTable();
                        break;
                }
                switch (iDT)
                {
                    case 0x00: oHuffmanDT = new HuffTable(HuffTable.HuffTableEnu.B11);
                        break;
                    case 0x01: oHuffmanDT = new HuffTable(HuffTable.HuffTableEnu.B12);
                        break;
                    case 0x02: oHuffmanDT = new HuffTable(HuffTable.HuffTableEnu.B13);
                        break;
                    case 0x03: oHuffmanDT = GetNextUserDefinedHuffmanTable();
                        break;
                }
                switch (iRefinementData)
                {
                    case 0x00: oHuffmanRDW = new HuffTable(HuffTable.HuffTableEnu.B14);
                        break;
                    case 0x01: oHuffmanRDW = new HuffTable(HuffTable.HuffTableEnu.B15);
                        break;
                    case 0x03: oHuffmanRDW = GetNextUserDefinedHuffmanTable();
                        break;
                }
                switch (iRefinementHeight)
                {
                    case 0x00: oHuffmanRDH = new HuffTable(HuffTable.HuffTableEnu.B14);
                        break;
                    case 0x01: oHuffmanRDH = new HuffTable(HuffTable.HuffTableEnu.B15);
                        break;
                    case 0x03: oHuffmanRDH = GetNextUserDefinedHuffmanTable();
                        break;
                }
                switch (iRefinementX)
                {
                    case 0x00: oHuffmanRDX = new HuffTable(HuffTable.HuffTableEnu.B14);
                        break;
                    case 0x01: oHuffmanRDX = new HuffTable(HuffTable.HuffTableEnu.B15);
                        break;
                    case 0x03: oHuffmanRDX = GetNextUserDefinedHuffmanTable();
                        break;
                }
                switch (iRefinementY)
                {
                    case 0x00: oHuffmanRDY = new HuffTable(HuffTable.HuffTableEnu.B14);
                        break;
                    case 0x01: oHuffmanRDY = new HuffTable(HuffTable.HuffTableEnu.B15);
                        break;
                    case 0x03: oHuffmanRDY = GetNextUserDefinedHuffmanTable();
                        break;
                }
                switch (iBitmapIdentifier)
                {
                    case 0x00: oHuffmanRSize = new HuffTable(HuffTable.HuffTableEnu.B1);
                        break;
                    case 0x01: oHuffmanRSize = GetNextUserDefinedHuffmanTable();
                        break;
                }
            }

            m_iRefinementAT1X = 0;
            m_iRefinementAT1Y = 0;
            m_iRefinementAT2X = 0;
            m_iRefinementAT2Y = 0;
            // Refinement adaptive pixels are present only when refinement is on with template 0.
            // They are read as signed bytes and stay 0 otherwise.
            if (m_iRefine == 1 && m_iRefinementTemplate == 0)
            {
                m_iRefinementAT1X = (sbyte)m_oJBIG2Stream.ReadByte();
                m_iRefinementAT1Y = (sbyte)m_oJBIG2Stream.ReadByte();
                m_iRefinementAT2X = (sbyte)m_oJBIG2Stream.ReadByte();
                m_iRefinementAT2Y = (sbyte)m_oJBIG2Stream.ReadByte();
            }

            m_iNumInstances = m_oJBIG2Stream.ReadInt32();

            int iSymbolBitmap = 0;
            List<Bimage> aoInputSymbols = new List<Bimage>();
            // Referred-to segments that come back null, or that are not symbol dictionaries, add
            // nothing. Each symbol dictionary's return value is added to iSymbolBitmap, which
            // later serves as the symbol count.
            foreach (int iSymbolDict in m_oSegmentHeader.ReferredTo)
            {
                ASegment oANDSymbolDictionary;
                oANDSymbolDictionary = m_oFilterJBIG2.ᐁ(iSymbolDict);
                if (oANDSymbolDictionary != null)
                {
                    oANDSymbolDictionary.ᐂ();
                    SegmentSymbolDictionary oSymbolDictionary = oANDSymbolDictionary as SegmentSymbolDictionary;
                    if (oSymbolDictionary != null)
                    {
                        iSymbolBitmap += oSymbolDictionary.ᐁ(aoInputSymbols);
                    }
                }
            }

            // Arithmetic coding reinitialises the shared arithmetic decoder before the region
            // data; Huffman coding calls SyncStream on the Huffman decoder instead.
            if (m_iHuffman == 0x00)
            {
                m_oFilterJBIG2.DecoderArithmetic.ᐃ();
                m_oFilterJBIG2.DecoderArithmetic.InitDec();
            }
            else
            {
                m_oFilterJBIG2.DecoderHuffman.SyncStream();
            }

            HuffTable oHuffmanSymbolIDTable = null;
            // The symbol ID table is read only for Huffman coding; arithmetic coding passes null.
            if (m_iHuffman == 0x01)
            {
                oHuffmanSymbolIDTable = m_oFilterJBIG2.DecoderHuffman.DecodeSymbolIDTable(iSymbolBitmap);
            }

            // This is the number of bits needed to index a symbol. Ten symbols give ceil(log2 10)
            // = 4, eight give 3, and one symbol gives 0.
            int iHuffmanSymbolCodeLength = (int)Math.Ceiling(Math.Log(iSymbolBitmap, 2.0D));
            DecoderTextRegion oTextRegionDecoder = new DecoderTextRegion(m_oFilterJBIG2);
            // The text operator places symbols within the region. The refinement tables and
            // adaptive pixels are passed in every case, as nulls and zeros when Huffman coding or
            // refinement is off.
            m_oImage = oTextRegionDecoder.Decode(m_iHuffman, m_iRefine, m_iWidth, m_iHeight, m_iNumInstances, m_iStripSize,
                    iSymbolBitmap, oHuffmanSymbolIDTable, iHuffmanSymbolCodeLength, aoInputSymbols, m_iDefaultPixel, m_eTextCombOp, m_iTransposed, m_eRefCorner, m_iDsOffset, oHuffmanFS, oHuffmanDS, oHuffmanDT,
                    oHuffmanRDW, oHuffmanRDH, oHuffmanRDX, oHuffmanRDY, oHuffmanRSize, m_iRefinementTemplate, m_iRefinementAT1X, m_iRefinementAT1Y, m_iRefinementAT2X, m_iRefinementAT2Y);

            CommitImage();
        }
    }
}
