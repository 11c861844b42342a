/*
 * Reads Huffman-coded JBIG2 data bit by bit, most significant bit first, from a JBIG2Stream. The
 * field currentByte holds the byte being read, and selectedBitCount counts how many of its low
 * bits are still unread. Decoding reads as many bits as the table's widest code (GetNrOfBits) and
 * uses that value to index the table's lines directly. It then hands back the bits beyond the
 * matched prefix through SkipBits. DecodeSymbolIDTable uses the same lookup to build a code-length
 * table from run codes, then realigns to a byte boundary.
 */
using DradeZa.PDFTypes;

namespace DradeZa.PDFTypes.Filters.JBIG2.Decoders.Huffman
{
    public class DecoderHuffman
    {
        private JBIG2Stream jbig2Stream;
        private byte currentByte;
        private int selectedBitCount;

        public DecoderHuffman(JBIG2Stream pJBIG2Stream)
        {
            this.jbig2Stream = pJBIG2Stream;
            this.selectedBitCount = 0;
        }

        public HuffTable DecodeSymbolIDTable(int pSBNumSyms)
        {
            int it = 0;

            // Thirty-five 4-bit lengths define the table used to decode the run codes that follow.
            int[] codeLenDecTable = new int[35];
            for (it = 0; it < 35; it++)
            {
                codeLenDecTable[it] = ReadBits(4);
            }

            HuffTable codeLenDectable = new HuffTable(codeLenDecTable);
            int[] codeLenghtTable = new int[pSBNumSyms];
            it = 0;
            int codeLenght = 0;

            while (it < pSBNumSyms)
            {
                int result = ReadBits(codeLenDectable.GetNrOfBits());
                HuffTable.HuffLine line = codeLenDectable.GetLine()[result];
                int bitLeft = codeLenDectable.GetNrOfBits() - line.PRefLen;
                SkipBits(bitLeft);

                // RangeLen serves as the run code here: values below 32 are literal lengths. 32
                // repeats the last literal length 3 to 6 times; 33 writes 3 to 10 zeros; 34 writes
                // 11 to 138 zeros. Example: code 32 followed by bits 10 repeats 5 times. Every run
                // stops at pSBNumSyms. codeLenght is still 0 if code 32 comes before any literal.
                int repeat = 0;
                switch (line.RangeLen)
                {
                    case 32:
                        repeat = ReadBits(2) + 3;
                        for (int itt = 0; itt < repeat && it < pSBNumSyms; itt++)
                        {
                            codeLenghtTable[it] = codeLenght;
                            it++;
                        }
                        break;
                    case 33:
                        repeat = ReadBits(3) + 3;
                        for (int itt = 0; itt < repeat && it < pSBNumSyms; itt++)
                        {
                            codeLenghtTable[it] = 0;
                            it++;
                        }
                        break;
                    case 34:
                        repeat = ReadBits(7) + 11;
                        for (int itt = 0; itt < repeat && it < pSBNumSyms; itt++)
                        {
                            codeLenghtTable[it] = 0;
                            it++;
                        }
                        break;
                    default:
                        codeLenght = line.RangeLen;
                        codeLenghtTable[it] = codeLenght;
                        it++;
                        break;
                }
            }

            // Drops the unread bits of the current byte, so the next read starts at a fresh byte.
            SyncStream();

            HuffTable symIDTable = new HuffTable(codeLenghtTable);
            return symIDTable;
        }

        public bool DecodeInt(HuffTable pTable, out int pValue)
        {
            pValue = 0;

            int result = ReadBits(pTable.GetNrOfBits());
            HuffTable.HuffLine line = pTable.GetLine()[result];
            int bitLeft = pTable.GetNrOfBits() - line.PRefLen;
            SkipBits(bitLeft);

            result = ReadBits(line.RangeLen);

            // LowVal lines count down from RangeLow, and the others count up from it.
            if (line.LowVal)
            {
                pValue = line.RangeLow - result;
            }
            else
            {
                pValue = line.RangeLow + result;
            }

            return line.OOB;
        }

        public void SyncStream()
        {
            this.selectedBitCount = 0;
        }

        /// <summary>
        /// Despite the name, this moves the read point backward. While the bits fit in the current
        /// byte, it raises the unread count. Otherwise it moves Position back by two and rereads,
        /// so the byte before the current one becomes current again. Example: 2 bits unread, 7
        /// given back: the byte before becomes current with (2 + 7) % 8 = 1 bit unread.
        /// </summary>
        internal void SkipBits(int pNrOfBits)
        {
            while (pNrOfBits > 0)
            {
                if (8 - selectedBitCount > pNrOfBits)
                {
                    selectedBitCount = selectedBitCount + pNrOfBits;
                    pNrOfBits = 0;
                }
                else if (pNrOfBits < 8)
                {
                    jbig2Stream.Position -= 2;
                    currentByte = jbig2Stream.ReadByte();
                    selectedBitCount = (selectedBitCount + pNrOfBits) % 8;
                    pNrOfBits = 0;
                }
                else
                {
                    jbig2Stream.Position -= 2;
                    currentByte = jbig2Stream.ReadByte();
                    pNrOfBits = pNrOfBits - 8;
                }
            }
        }

        /// <summary>
        /// Reads through the shared fields, so calls on one instance continue where the last one
        /// stopped.
        /// </summary>
        internal int ReadBits(int pNrOfBits)
        {
            return ReadBits(jbig2Stream, pNrOfBits, ref currentByte, ref selectedBitCount);
        }

        internal static int ReadBits(JBIG2Stream pJBIG2Stream, int pNrOfBits, ref byte pByte, ref int pSelectedBitCount)
        {
            int result = 0;
            //collect proper bits
            int usedBits = pNrOfBits;
            while (usedBits > 0)
            {
                if (pSelectedBitCount == 0)
                {
                    pByte = pJBIG2Stream.ReadByte();
                    pSelectedBitCount = 8;
                }

                // The request fits in the unread bits: shift them down to the bottom and mask off
                // the bits above.
                if (usedBits <= pSelectedBitCount)
                {
                    int shift = pSelectedBitCount - usedBits;
                    int selectedBits = pByte >> shift;

                    switch (usedBits)
                    {
                        case 1:
                            selectedBits &= 1;
                            break;
                        case 2:
                            selectedBits &= 3;
                            break;
                        case 3:
                            selectedBits &= 7;
                            break;
                        case 4:
                            selectedBits &= 15;
                            break;
                        case 5:
                            selectedBits &= 31;
                            break;
                        case 6:
                            selectedBits &= 63;
                            break;
                        case 7:
                            selectedBits &= 127;
                            break;
                        case 8:
                            selectedBits &= 255;
                            break;
                    }

                    result |= selectedBits;
                    pSelectedBitCount = pSelectedBitCount - usedBits;
                    usedBits = 0;
                }
                else
                {
                    // The request spans bytes: the remaining low bits become the high part of the
                    // result, and the next byte is loaded. Example: 3 bits left and 5 wanted gives
                    // those 3 bits shifted left by 2, then 2 bits from the new byte.
                    int selectedBits = 0;

                    switch (pSelectedBitCount)
                    {
                        case 1:
                            selectedBits = pByte & 1;
                            break;
                        case 2:
                            selectedBits = pByte & 3;
                            break;
                        case 3:
                            selectedBits = pByte & 7;
                            break;
                        case 4:
                            selectedBits = pByte & 15;
                            break;
                        case 5:
                            selectedBits = pByte & 31;
                            break;
                        case 6:
                            selectedBits = pByte & 63;
                            break;
                        case 7:
                            selectedBits = pByte & 127;
                            break;
                        case 8:
                            selectedBits = pByte & 255;
                            break;
                    }

                    result |= (selectedBits << (usedBits - pSelectedBitCount));
                    usedBits = usedBits - pSelectedBitCount;
                    pByte = pJBIG2Stream.ReadByte();
                    pSelectedBitCount = 8;

                    // For requests still over 8 bits, the whole new byte is taken, and the count
                    // is set to 0 so the loop fetches another byte.
                    if (usedBits > 8)
                    {
                        result |= (pByte << usedBits - 8);
                        usedBits = usedBits - 8;
                        pSelectedBitCount = 0;
                    }
                }
            }

            return result;
        }
    }
}
