/*
 * Reads bit fields most significant first from a JBIG2Stream and decodes Huffman-coded values
 * against HuffTable lookups. A decode reads MaxLen bits, looks up the matching line, then PutBits
 * returns the bits past that line's prefix length before the payload is read. ReadBits and PutBits
 * share the current byte and the count of unread bits in it. SyncStream drops any partial byte.
 */
using System;
using System.Linq;

namespace DradeZa.PDFTypes.Filters.JBIG2.Decoders.Huffman
{
    public class DecoderHuffman
    {
        /// <summary>
        /// Masks that keep the low 1 to 8 bits of a byte.
        /// </summary>
        private const Byte SHIFTMASK1 = 0x01;
        private const Byte SHIFTMASK2 = 0x03;
        private const Byte SHIFTMASK3 = 0x07;
        private const Byte SHIFTMASK4 = 0x0F;
        private const Byte SHIFTMASK5 = 0x1F;
        private const Byte SHIFTMASK6 = 0x3F;
        private const Byte SHIFTMASK7 = 0x7F;
        private const Byte SHIFTMASK8 = 0xFF;

        private JBIG2Stream m_oJBIG2Stream;
        /// <summary>
        /// m_iByte is the byte being consumed. In ReadBits and PutBits, m_iBitOffset acts as the
        /// number of its bits still unread: 0 makes the next read fetch a new byte.
        /// </summary>
        private Byte m_iByte;
        //The offset ranges from a value of 0 (the next bit to read is the MSB) to 7)
        private Int32 m_iBitOffset;

        /// <param name="pJBIG2Stream"></param>
        public DecoderHuffman(JBIG2Stream pJBIG2Stream)
        {
            m_oJBIG2Stream = pJBIG2Stream;
            m_iBitOffset = 0;
        }

        /// <summary>
        /// 6.4.1 Symbol ID Huffman table decoding
        /// </summary>
        /// <param name="pSBNumSyms"></param>
        /// <returns></returns>
        public HuffTable DecodeSymbolIDTable(Int32 pSBNumSyms)
        {
            // Builds a table from pSBNumSyms code lengths. The lengths are themselves coded with a
            // table built from 35 four-bit values read first.
            Int32 iPrevRangeLength;
            Int32 iCurRangeLength;

            Int32 iRun;

            Int32 iIndex = 0;

            Int32[] iCodeLengths = new Int32[35];
            iIndex = 0;
            while (iIndex < 35)
            {
                iCodeLengths[iIndex] = ReadBits(4);
                iIndex++;
            }

            HuffTable oCodeLengthsTable = new HuffTable(iCodeLengths);

            Int32[] iSymbolIds = new Int32[pSBNumSyms];
            iIndex = 0;
            iPrevRangeLength = 0;
            while (iIndex < pSBNumSyms)
            {
                // Reads MaxLen bits to index the lookup, then returns the ones past the matched
                // prefix length so the next read starts right after the prefix.
                Int32 codeLengthPrefixFlag = ReadBits(oCodeLengthsTable.MaxLen);

                HuffTable.HuffLine curLookupVal = oCodeLengthsTable.Lookup[codeLengthPrefixFlag];

                Int32 bits = oCodeLengthsTable.MaxLen - curLookupVal.PRefLen;
                PutBits(bits);
                // RangeLen 32 repeats the last literal length 3-6 times, 33 writes 3-10 zeros and
                // 34 writes 11-138 zeros. Runs stop at pSBNumSyms, and a 32 before any literal
                // repeats 0.
                switch (curLookupVal.RangeLen)
                {
                    case 32:
                        iRun = ReadBits(2) + 3;
                        for (Int32 j = 0; j < iRun && iIndex < pSBNumSyms; ++j)
                        {
                            iSymbolIds[iIndex] = iPrevRangeLength;
                            iIndex++;
                        }
                        break;
                    case 33:
                        iRun = ReadBits(3) + 3;
                        for (Int32 j = 0; j < iRun && iIndex < pSBNumSyms; ++j)
                        {
                            iSymbolIds[iIndex] = 0;
                            iIndex++;
                        }
                        break;
                    case 34:
                        iRun = ReadBits(7) + 11;
                        for (Int32 j = 0; j < iRun && iIndex < pSBNumSyms; ++j)
                        {
                            iSymbolIds[iIndex] = 0;
                            iIndex++;
                        }
                        break;
                    default:
                        iCurRangeLength = curLookupVal.RangeLen;
                        iSymbolIds[iIndex] = iCurRangeLength;
                        iIndex++;
                        iPrevRangeLength = iCurRangeLength;
                        break;
                }
            }

            // Whatever is left of the current byte is dropped, so the next read starts on a fresh
            // byte.
            SyncStream();

            return new HuffTable(iSymbolIds);
        }

        /// <summary>
        /// 6.4.5.14 d) Decoding a value
        /// </summary>
        /// <param name="pTable"></param>
        /// <param name="pValue"></param>
        /// <returns>True if OOB decoded, false otherwise</returns>
        public bool DecodeInt(HuffTable pTable, out Int32 pValue)
        {
            pValue = 0;
            // The next MaxLen bits index Lookup directly, so they must be readable even when the
            // actual code is shorter.
            Int32 prefix = ReadBits(pTable.MaxLen);
            HuffTable.HuffLine curLookupVal = pTable.Lookup[prefix];
           
            Int32 bits = pTable.MaxLen - curLookupVal.PRefLen;
            PutBits(bits);

            prefix = ReadBits(curLookupVal.RangeLen);

            // For example, a line with RangeLow 10 and RangeLen 2 read with payload 11 gives 13,
            // or 7 if LowVal is set. pValue is computed even when OOB is returned.
            if (curLookupVal.LowVal)
            {
                pValue = curLookupVal.RangeLow - prefix;
            }
            else
            {
                pValue = curLookupVal.RangeLow + prefix;
            }

            return curLookupVal.OOB;
        }

        #region SyncStream
        public void SyncStream()
        {
            // The next ReadBits call fetches a new byte, discarding any bits left in the current
            // one.
            m_iBitOffset = 0;
        }
        #endregion

        #region PutBits (7.2.5)
        internal void PutBits(Int32 pBitCount)
        {
            // If the bits fit back into the current byte, only the unread count grows, for example
            // from 3 to 7 when putting back 4. Otherwise the previous byte is reloaded: with 6
            // unread and 3 returned, it becomes current with (6+3)%8 = 1 unread bit. Eight or more
            // returned bits step back a whole byte each time.
            while (pBitCount > 0)
            {
                if ((8 - m_iBitOffset) > pBitCount)
                {
                    m_iBitOffset = m_iBitOffset + pBitCount;
                    pBitCount = 0;
                }
                else if (pBitCount < 8)
                {
                    // Stepping back two and reading one leaves the stream one byte earlier than
                    // before, with that byte loaded.
                    m_oJBIG2Stream.Position -= 2;
                    m_iByte = m_oJBIG2Stream.ReadByte();
                    m_iBitOffset = (m_iBitOffset + pBitCount) % 8;
                    pBitCount = 0;
                }
                else
                {
                    m_oJBIG2Stream.Position -= 2;
                    m_iByte = m_oJBIG2Stream.ReadByte();
                    pBitCount -= 8;
                }
            }
        }
        #endregion

        #region ReadBits
        internal Int32 ReadBits(Int32 pBitCount) 
        {
            // The instance version passes its own byte and counter by reference so the static
            // reader advances them.
            return ReadBits(m_oJBIG2Stream, pBitCount, ref m_iByte, ref m_iBitOffset);
        }

        /// <summary>
        /// 6.2.5.7 Figure 32
        /// </summary>
        /// <param name="pStream"></param>
        /// <param name="pBitCount"></param>
        /// <param name="pByte"></param>
        /// <param name="pBitOffset"></param>
        /// <returns></returns>
        internal static Int32 ReadBits(JBIG2Stream pStream, Int32 pBitCount, ref Byte pByte, ref Int32 pBitOffset) 
        {
            // Collects bits most significant first. For example, with 3 unread bits 101, reading 5
            // takes them as 10100, loads the next byte, say 0xC0, and takes its top two bits 11,
            // giving 10111 = 23 with 6 bits left unread.
            Int32 iPrefix = 0;
            Int32 iBitsLeft = pBitCount;

            while (iBitsLeft > 0)
            {
                if (pBitOffset == 0)
                {
                    pByte = pStream.ReadByte();
                    pBitOffset = 8;
                }

                // The request fits in what is left, so the wanted bits are shifted down to the
                // bottom and masked. iBitsLeft is at most 8 here, so every case has a mask.
                if (iBitsLeft <= pBitOffset)
                {
                    Int32 iShift = pBitOffset - iBitsLeft;
                    Int32 iTemp = pByte >> iShift;
                    switch (iBitsLeft)
                    {
                        case 1:
                            iTemp &= SHIFTMASK1;
                            break;
                        case 2:
                            iTemp &= SHIFTMASK2;
                            break;
                        case 3:
                            iTemp &= SHIFTMASK3;
                            break;
                        case 4:
                            iTemp &= SHIFTMASK4;
                            break;
                        case 5:
                            iTemp &= SHIFTMASK5;
                            break;
                        case 6:
                            iTemp &= SHIFTMASK6;
                            break;
                        case 7:
                            iTemp &= SHIFTMASK7;
                            break;
                        case 8:
                            iTemp &= SHIFTMASK8;
                            break;
                    }

                    iPrefix = (iPrefix | iTemp);

                    pBitOffset = pBitOffset - iBitsLeft;
                    iBitsLeft = 0;
                }
                else
                {
                    Int32 iTemp;
                    switch (pBitOffset)
                    {
                        case 1:
                            iTemp = pByte & SHIFTMASK1;
                            break;
                        case 2:
                            iTemp = pByte & SHIFTMASK2;
                            break;
                        case 3:
                            iTemp = pByte & SHIFTMASK3;
                            break;
                        case 4:
                            iTemp = pByte & SHIFTMASK4;
                            break;
                        case 5:
                            iTemp = pByte & SHIFTMASK5;
                            break;
                        case 6:
                            iTemp = pByte & SHIFTMASK6;
                            break;
                        case 7:
                            iTemp = pByte & SHIFTMASK7;
                            break;
                        case 8:
                            iTemp = pByte & SHIFTMASK8;
                            break;
                        default:
                            iTemp = 0;
                            break;
                    }

                    // The remaining bits of the current byte go above the bits still to come, then
                    // a fresh byte is loaded.
                    iPrefix = iPrefix | (iTemp << (iBitsLeft - pBitOffset));
                    iBitsLeft = iBitsLeft - pBitOffset;
                    pByte = pStream.ReadByte();
                    pBitOffset = 8;

                    // More than 8 bits still needed: the whole new byte is taken at once, and the
                    // offset is set to 0 so the next pass loads another byte.
                    if (iBitsLeft > 8)
                    {
                        iPrefix = iPrefix | (pByte << (iBitsLeft - 8));
                        iBitsLeft = iBitsLeft - 8;
                        pBitOffset = 0; //I deviate from standard implementation here, the next time Readbits is called, we should read new byte.
                    }
                }
            }

            return iPrefix;
        }
        #endregion
    }
}
