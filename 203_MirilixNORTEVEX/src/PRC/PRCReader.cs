/*
 * Decodes PRC binary data as an MSB-first bit stream over a BinaryReader, which can be built from
 * a Stream, a file path or a byte array. Every bit-level read goes through ReadHiddenBits, which
 * keeps the partly consumed byte in uRemainder and the count of its consumed bits in
 * iRemainderBits; Position, PositionToBit and GetBitPosition set and report that pair. On top of
 * it sit variable-length integers, fixed-width signed and unsigned fields, tolerance-scaled
 * doubles, table-driven compressed doubles, strings, and byte, short and index arrays that are
 * either raw or Huffman-packed. ReadName and ReadGraphicContext keep the last name and graphics
 * record so later entries can reuse them, so every read must follow the stream's order.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using Mirilix.NORTEVEX.PRC.Content.FileStructure;

using Mirilix.NORTEVEX.PRC.Interfaces;
using Mirilix.NORTEVEX.PRC.Types;
using Mirilix.NORTEVEX.PRC.Utilities;

using Mirilix.Core.Utilities.IO;

using Mirilix.NORTEVEX.PRC.Types.Double;

namespace Mirilix.NORTEVEX.PRC
{
    public partial class PRCReader
    {
        /// <summary>
        /// Underlying byte reader; bit reads pull whole bytes from it one at a time through
        /// ReadHiddenBits.
        /// </summary>
        private System.IO.BinaryReader m_s;
        
        /// <summary>
        /// Last name read by ReadName, returned again when an entry flags reuse; null until the
        /// first name is read.
        /// </summary>
        protected string m_sCurrentName;
        /// <summary>
        /// Graphics record that ReadGraphicContext returns when an entry reuses the previous one.
        /// </summary>
        protected PRCGraphicsData m_oCurrentGraphics;

        /// <summary>
        /// Number of high bits of uRemainder already consumed. With 0, the next bit read loads a
        /// fresh byte. Position sets 8, which ReadHiddenBits treats as a used-up byte, so it also
        /// moves on to the next byte.
        /// </summary>
        protected int iRemainderBits;
        /// <summary>
        /// Current byte with its consumed high bits masked to zero, so its value holds only the
        /// unread low bits.
        /// </summary>
        protected byte uRemainder;

        /// <summary>
        /// CreatePRCReader copies this and the next two properties into child readers.
        /// </summary>
        public PRCFileStructure CurrentFileStructure { get; set; }
        public int CurrentFileStructureIndex { get; set; }

        public PRCFile CurrentFile { get; set; }

        public PRCReader(Stream pStream)
        {
            m_s = new System.IO.BinaryReader(pStream.ToBBMemoryStream());
            m_oCurrentGraphics = new PRCGraphicsData();

            // These defaults are what ReadGraphicContext returns if the first graphics entry says
            // to reuse the previous one.
            m_oCurrentGraphics.LayerIndex = -1;
            m_oCurrentGraphics.IndexOfLineStyle = -1;
            m_oCurrentGraphics.BehaviourBitField = 65535;
        }

        public PRCReader(string fileName)
        {
            // FileShare.Read lets other readers open the same file; Close releases it through the
            // BinaryReader.
            var fileStream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
            m_s = new System.IO.BinaryReader(fileStream);

            m_oCurrentGraphics = new PRCGraphicsData();
            m_oCurrentGraphics.LayerIndex = -1;
            m_oCurrentGraphics.IndexOfLineStyle = -1;
            m_oCurrentGraphics.BehaviourBitField = 65535;
        }

        public PRCReader(byte[] buffer)
        {
            var memoryStream = new System.IO.MemoryStream(buffer);
            m_s = new System.IO.BinaryReader(memoryStream);
            m_oCurrentGraphics = new PRCGraphicsData();

            m_oCurrentGraphics.LayerIndex = -1;
            m_oCurrentGraphics.IndexOfLineStyle = -1;
            m_oCurrentGraphics.BehaviourBitField = 65535;
        }

        //This function set a new internal buffer, create a new Reader with it and conserve the File Structure 
        public PRCReader CreatePRCReader(byte[] inputBuffer)
        {
            // Only the three file-structure properties carry over. The child starts at bit 0 of
            // inputBuffer with a null current name and default graphics.
            return new PRCReader(inputBuffer)
            {
                CurrentFileStructure = CurrentFileStructure,
                CurrentFileStructureIndex = CurrentFileStructureIndex,
                CurrentFile = CurrentFile
            };


        }

        public byte ReadByte()
        {
            // Reads straight from the stream and ignores the bit state. After a partial-byte bit
            // read it returns the byte after the partly read one, and the pending bits stay for
            // the next bit read.
            return m_s.ReadByte();
        }

        public byte[] ReadBytes(int count)
        {
            return m_s.ReadBytes(count);
        }

        public uint ReadUInt32(string pName = null)
        {
            // Byte-aligned and little-endian through BinaryReader, with the same disregard for
            // pending bits as ReadByte.
            var i = m_s.ReadUInt32();

            if (pName != null)
            {
                WriteString(pName + ": " + i);
            }

            return i;
        }

        public void Position(int position)
        {
            // Setting 8 consumed bits with an empty remainder makes the next bit read skip
            // straight to a fresh byte at the new position.
            m_s.BaseStream.Position = position;
            uRemainder = 0;
            iRemainderBits = 8;
        }

        public void PositionToBit(int pBitPosition)
        {
            // Example: bit 13 gives byte 1 and 5 bits to skip; after the loop GetBitPosition
            // returns (2 - 1) * 8 + 5 = 13.
            var bytePosition = pBitPosition / 8;
            var remainderPosition = pBitPosition % 8;

            this.Position(bytePosition);
            iRemainderBits = 0;

            // Discarding the leading bits leaves iRemainderBits equal to remainderPosition, so the
            // next read starts at the requested bit.
            for (int l_iIndex = 0; l_iIndex < remainderPosition; l_iIndex++)
             {
             	this.ReadBit();
             }
        }


        public uint ReadUncompressedUnsignedInteger(string pName = null)
        {
            uint l_uiReturnValue = 0;

            // Four 8-bit reads through the bit reader, least significant byte first, so this works
            // at any bit offset, unlike ReadUInt32. Bytes 0x01 0x02 0x00 0x00 give 513.
            l_uiReturnValue |= ReadCharacter();
            l_uiReturnValue |= (uint)ReadCharacter() << 8;
            l_uiReturnValue |= (uint)ReadCharacter() << 16;
            l_uiReturnValue |= (uint)ReadCharacter() << 24;

            if (pName != null)
            {
                WriteString(pName + ": " + l_uiReturnValue);
            }

            return l_uiReturnValue;
        }

        [System.Diagnostics.DebuggerStepThrough]
        private byte ReadHiddenBits(int pNumberOfBits)
        {
            byte l_uiReturnValue = 0;

            while (pNumberOfBits > 0)
            {
                // Zero consumed bits means nothing is pending, so the next byte is loaded.
                if (iRemainderBits == 0)
                {
                    uRemainder = this.m_s.ReadByte();
                }

                // This is negative when the request ends before the byte does, zero when it ends
                // exactly on the byte boundary, and positive by the number of bits that spill into
                // the next byte.
                int l_uhiDifference = pNumberOfBits + iRemainderBits - 8;

                if (l_uhiDifference == 0)
                {
                    //So we grab the whole byte because it all fits
                    l_uiReturnValue = uRemainder;
                    iRemainderBits = 0;
                    pNumberOfBits = 0;
                }
                else if (l_uhiDifference < 0)
                {
                    //The requested bits end inside the current byte
                    l_uiReturnValue |= (byte)(uRemainder >> -l_uhiDifference);
                    // Clears the bits just returned so uRemainder holds only unread bits. Example:
                    // a fresh byte 0xB4 and 3 bits give a difference of -5 and a result of 0xB4 >>
                    // 5 = 5. The mask 255 >> 3 = 0x1F leaves 0x14, and the consumed count becomes
                    // 3.
                    uRemainder &= (byte)(255 >> (8 + l_uhiDifference));
                    iRemainderBits += pNumberOfBits;
                    pNumberOfBits = 0;
                }
                else
                {
                    //The requested bits run past the current byte, so another pass is needed
                    var l_uiOffset = (byte)(uRemainder << l_uhiDifference);
                    l_uiReturnValue |= l_uiOffset;
                    pNumberOfBits -= 8 - iRemainderBits;
                    iRemainderBits = 0;
                }
            }

            return l_uiReturnValue;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public byte ReadBit()
        {
            return this.ReadHiddenBits(1);
        }

        [System.Diagnostics.DebuggerStepThrough]
        public bool ReadBoolean(string pName = null)
        {
            uint l_ulReturnValue = 0;

            l_ulReturnValue = this.ReadBit();

            if (pName != null)
            {
                WriteString(pName + ": " + (l_ulReturnValue == 0 ? "false" : "true"));
            }

            if (l_ulReturnValue == 0)
            {
                return false;
            }

            return true;
        }




        public byte ReadCharacter(string pName = null)
        {
            byte l_uiReturnedValue = ReadHiddenBits(8);

            if (pName != null)
            {
                WriteString(pName + ": " + l_uiReturnedValue);
            }

            return l_uiReturnedValue;
        }

        public byte[] ReadCharacterArray(uint pBitCount, string pName = null)
        {
            // The first bit says whether the array is Huffman-packed.
            return this.ReadCharacterArrayCompressedOverride(pBitCount, this.ReadBoolean(), pName);
        }

        public byte[] ReadCharacterArrayCompressedOverride(uint pBitCount, bool pIsCompressed, string pName = null)
        {
            byte[] returnValue = null;

            string l_sValueToLog = pName;
            if (pName != null)
            {
                l_sValueToLog += "{";
            }

            if (pIsCompressed)
            {
                // Compressed layout: a count of 32-bit words, then count * 4 bytes read through
                // the bit reader, then one more unsigned integer. The check throws
                // EndOfStreamException before allocation when the count claims more data than
                // remains.
                var l_uiHuffmanWordCount = this.ReadUnsignedInteger();
                EnsureBitsAvailable((ulong)l_uiHuffmanWordCount * 32);
                var l_uiHuffmanArrayLength = l_uiHuffmanWordCount * 4;

                //Huffman Decode Section
                byte[] l_uiHuffmanEncodedValuesArray = new byte[l_uiHuffmanArrayLength];
                for (int l_iIndex = 0; l_iIndex < l_uiHuffmanArrayLength; l_iIndex++)
                {
                    // Each byte's bit order is reversed before the decoder sees it, so 0x01
                    // becomes 0x80.
                    l_uiHuffmanEncodedValuesArray[l_iIndex] = PRCReader.ReverseBits(this.ReadCharacter());
                }

                returnValue = Huffman(l_uiHuffmanEncodedValuesArray, pBitCount);



                // Consumed so the next read starts after it; its value only goes into the log
                // text.
                var l_uiOctStreamByte = this.ReadUnsignedInteger();
                if (pName != null)
                {
                    l_sValueToLog += returnValue.Length + "}[ " + "huffman " + l_uiOctStreamByte + " | ";
                    for (int l_iIndex = 0; l_iIndex < returnValue.Length; l_iIndex++)
                    {
                        l_sValueToLog += returnValue[l_iIndex] + " ";
                    }
                }
            }
            else
            {
                // Raw layout: a byte count, then that many 8-bit reads; a count of 0 gives an
                // empty array.
                var l_uiLength = this.ReadUnsignedInteger();
                if (pName != null)
                {
                    l_sValueToLog += l_uiLength + "}[";
                }

                // Checked before allocating, so a length beyond the remaining bits throws
                // EndOfStreamException instead of allocating.
                EnsureBitsAvailable((ulong)l_uiLength * 8);
                returnValue = new byte[l_uiLength];
                for (int l_iIndex = 0; l_iIndex < l_uiLength; l_iIndex++)
                {
                    returnValue[l_iIndex] = this.ReadCharacter();
                    if (pName != null)
                    {
                        l_sValueToLog += returnValue[l_iIndex] + " ";
                    }
                }
            }

            if (pName != null)
            {
                WriteString(l_sValueToLog + "]");
            }

            return returnValue;
        }

        public short[] ReadShortArray(uint pBitCount, string pName = null)
        {
            short[] returnValue = null;

            string l_sValueToLog = pName;
            if (pName != null)
            {
                l_sValueToLog += "{";
            }

            // Uses the same two layouts as ReadCharacterArrayCompressedOverride, with HuffmanShort
            // in place of Huffman and two bytes per raw element.
            bool l_bIsCompressed = this.ReadBoolean();
            if (l_bIsCompressed)
            {
                var l_uiHuffmanWordCount = (uint)this.ReadUnsignedInteger();
                EnsureBitsAvailable((ulong)l_uiHuffmanWordCount * 32);
                var l_uiHuffmanArrayLength = l_uiHuffmanWordCount * 4;

                //Huffman Decode Section
                byte[] l_uiHuffmanEncodedValuesArray = new byte[l_uiHuffmanArrayLength];
                for (int l_iIndex = 0; l_iIndex < l_uiHuffmanArrayLength; l_iIndex++)
                {
                    l_uiHuffmanEncodedValuesArray[l_iIndex] = PRCReader.ReverseBits(this.ReadCharacter());
                }

                returnValue = HuffmanShort(l_uiHuffmanEncodedValuesArray, pBitCount);



                var l_uiOctStreamByte = this.ReadUnsignedInteger();
                if (pName != null)
                {
                    l_sValueToLog += returnValue.Length + "}[ " + "huffman " + l_uiOctStreamByte + " | ";
                    for (int l_iIndex = 0; l_iIndex < returnValue.Length; l_iIndex++)
                    {
                        l_sValueToLog += returnValue[l_iIndex] + " ";
                    }
                }
            }
            else
            {
                var l_uiLength = this.ReadUnsignedInteger();
                if (pName != null)
                {
                    l_sValueToLog += l_uiLength + "}[";
                }

                EnsureBitsAvailable((ulong)l_uiLength * 16);
                returnValue = new short[l_uiLength];
                for (int l_iIndex = 0; l_iIndex < l_uiLength; l_iIndex++)
                {
                    byte l_ucByte1 = this.ReadCharacter();
                    byte l_ucByte2 = this.ReadCharacter();

                    // Little-endian pair: bytes 0xFE then 0xFF give 0xFFFE, which the short cast
                    // turns into -2.
                    int value = (l_ucByte2 << 8) | l_ucByte1;

                    returnValue[l_iIndex] = (short)value;


                    if (pName != null)
                    {
                        l_sValueToLog += returnValue[l_iIndex] + " ";
                    }
                }
            }

            if (pName != null)
            {
                WriteString(l_sValueToLog + "]");
            }

            return returnValue;
        }

        public float ReadFloatAsBytes(string pName = null)
        {
            // The four bytes go to BitConverter in read order, and BitConverter interprets them in
            // the machine's byte order.
            var l_fReturnValue = BitConverter.ToSingle(new byte[] { this.ReadCharacter(), this.ReadCharacter(), this.ReadCharacter(), this.ReadCharacter() }, 0);

            if (pName != null)
            {
                WriteString(pName + ": " + l_fReturnValue);
            }

            return l_fReturnValue;
        }

        public string ReadString(string pName = null)
        {
            // A 0 bit means null; a 1 bit is followed by the length and then that many bytes.
            var l_bIsNull = this.ReadBoolean();

            if (l_bIsNull == false)
            {
                if (pName != null)
                {
                    WriteString(pName + ": " + "null");
                }
                return null;
            }

            string l_sReturnValue = null;
            StringBuilder l_oStringBuilder = new StringBuilder();
            var l_uiLength = (int)this.ReadUnsignedInteger();

            for (int l_iIndex = 0; l_iIndex < l_uiLength; l_iIndex++)
            {
                // Each byte becomes the char with the same code, 0 to 255, with no multi-byte
                // decoding.
                char l_cValue = (char)this.ReadCharacter();
                l_oStringBuilder.Append(l_cValue);
            }

            l_sReturnValue = l_oStringBuilder.ToString();

            if (pName != null)
            {
                WriteString(pName + ": " + l_sReturnValue);
            }

            return l_sReturnValue;
        }



        public double ReadDouble(string pName = null)
        {



            // A prefix code of 1 to 22 bits picks an entry in cofde_Default_Double, and that
            // entry's value is the starting point. Apart from one 2-bit code, a sign bit follows.
            // Entries of type 0 are complete; otherwise one more bit says whether more bytes
            // follow. If they do, 4 bits go into byte 6, then bytes 5 down to 0 each come as a
            // literal or as a copy of a higher byte.
            PRCIEEE754_Double l_ucp = new PRCIEEE754_Double();
            l_ucp.d = 0;

            PRCCodageOfFrequentDoubleOrExponent l_oTempcofde = new PRCCodageOfFrequentDoubleOrExponent();

            uint l_oBits = 0;

            // Bits accumulate MSB first, and after each one the code so far is looked up together
            // with its length; the first hit ends the loop.
            for (var l_iBitsCount = 1; l_iBitsCount <= 22; l_iBitsCount++)
            {
                l_oBits <<= 1;
                l_oBits |= this.ReadBit();

                l_oTempcofde = getcofdoe(l_oBits, (short)l_iBitsCount);
                if (l_oTempcofde.IsEmpty() == false)
                {
                    break;
                }
            }

            l_ucp.d = l_oTempcofde.u2uod.Value;
            // This one code returns the table value as is, with no sign bit read.
            if (l_oTempcofde.NumberOfBits == 2 && l_oTempcofde.Bits == 1 && l_oTempcofde.Type == 0)
            {
                if (pName != null)
                {
                    WriteString(pName + ": " + l_ucp.d);
                }

                return l_ucp.d;
            }

            byte l_ucByteToWrite = this.ReadBit();
            l_ucp.Negative(l_ucByteToWrite);

            if (l_oTempcofde.Type == 0)
            {
                if (pName != null)
                {
                    WriteString(pName + ": " + l_ucp.d);
                }
                return l_ucp.d;
            }

            // A 0 bit here ends the number with the table value and its sign.
            if (this.ReadBit() == 0)
            {
                if (pName != null)
                {
                    WriteString(pName + ": " + l_ucp.d);
                }
                return l_ucp.d;
            }


            byte l_ucPreviousByte = 0;
            for (int i = 0; i < 4; i++)
            {
                l_ucPreviousByte <<= 1;
                l_ucPreviousByte |= this.ReadBit();
            }
            l_ucp.OrByte(6, l_ucPreviousByte);

            for (int j = 0, i = 5; i >= j; i--)
            {
                // A 1 bit is followed by a literal 8-bit value for byte i.
                if (this.ReadBit() != 0)
                {
                    var l_ucByte = this.ReadCharacter();
                    l_ucp.SetByte(i, l_ucByte);
                    continue;
                }

                // A 0 bit is followed by a 3-bit code, MSB first, that says how byte i, and
                // possibly the rest, are filled.
                uint encode = 0;
                encode |= (uint)ReadBit() << 2;
                encode |= (uint)ReadBit() << 1;
                encode |= (uint)ReadBit();

                byte l_ucByteToUse;
                // Code 0 repeats byte i + 1 into byte i and every lower byte down to 0, then ends
                // the loop. Example: at i = 3, bytes 3, 2, 1 and 0 all become byte 4.
                if (encode == 0)
                {
                    l_ucByteToUse = l_ucp.GetByteAt(i + 1);
                    for (; i >= j; i--)
                    {
                        l_ucp.SetByte(i, l_ucByteToUse);
                    }
                    break;
                }
                else if (encode == 6)
                {

                    // Code 6 repeats byte i + 1 into bytes i down to 1, then reads a literal for
                    // byte 0. Raising j stops the fill one byte early and leaves i at 0 for the
                    // literal.
                    l_ucByteToUse = l_ucp.GetByteAt(i + 1);
                    j++;

                    for (; i >= j; i--)
                    {
                        l_ucp.SetByte(i, l_ucByteToUse);
                    }

                    l_ucByteToUse = this.ReadCharacter();
                    l_ucp.SetByte(i, l_ucByteToUse);
                    break;
                }
                else
                {
                    // Any other code copies the byte that many positions higher and moves on to
                    // the next lower byte; for example, code 2 at i = 3 copies byte 5.
                    l_ucByteToUse = l_ucp.GetByteAt(i + (int)encode);
                    l_ucp.SetByte(i, l_ucByteToUse);
                }
            }

            if (pName != null)
            {
                WriteString(pName + ": " + l_ucp.d);
            }

            return l_ucp.d;
        }

        public double ReadDoubleWithVariableBitNumber(double pTolerance, uint pBitNumber, string pName = null)
        {
            // A sign bit comes first, then pBitNumber - 1 magnitude bits, MSB first, scaled by
            // pTolerance. Example: pBitNumber 4, tolerance 0.01 and bits 1 then 101 give -5 * 0.01
            // = -0.05.
            bool l_bIsNegative = this.ReadBoolean();

            uint l_uiParameterValue = 0;
            for (int l_iIndex = 0; l_iIndex < pBitNumber - 1; l_iIndex++)
            {
                uint l_uiBitValue = this.ReadBit();
                l_uiParameterValue += l_uiBitValue << (Byte)(pBitNumber - 2 - l_iIndex);
            }

            double l_fReturnValue = (l_bIsNegative ? -1 : 1) * l_uiParameterValue * pTolerance;

            if (pName != null)
            {
                WriteString(pName + ": " + l_fReturnValue);
            }

            return l_fReturnValue;
        }

        public int ReadInteger(string pName = null)
        {
            int l_iReturnValue = 0;
            int l_iIndex = 0;
            uint l_uiTempByte = 0;
            // Each 1 bit is followed by a byte, least significant first; a 0 bit ends the value.
            do
            {
                l_uiTempByte = this.ReadHiddenBits(1);
                if (l_uiTempByte == 0)
                {
                    break;
                }
                l_uiTempByte = this.ReadHiddenBits(8);
                l_iReturnValue |= (int)l_uiTempByte << 8 * l_iIndex;
                l_iIndex++;
            } while (true);

            // Sign-extends from the top bit of the last byte read. Example: 1, 0xFF, 0 reads one
            // byte, so 0xFF shifts left 24 and arithmetically back, giving -1. With no bytes the
            // value is 0.
            l_iReturnValue <<= (4 - l_iIndex) * 8;
            l_iReturnValue >>= (4 - l_iIndex) * 8;

            if (pName != null)
            {
                WriteString(pName + ": " + l_iReturnValue);
            }

            return l_iReturnValue;
        }

        public int ReadIntegerWithVariableBitNumber(uint pBitNumber)
        {
            // Width 1 carries no sign bit and yields 0 or 1.
            if (pBitNumber == 1)
            {
                if (!this.ReadBoolean())
                {
                    return 0;
                }

                return 1;
            }

            bool l_bIsNegative = this.ReadBoolean();
            // A sign bit follows, then a magnitude of pBitNumber - 1 bits; Math.Max turns width 0
            // into one magnitude bit. Example: width 4 and bits 1 011 give -3.
            var l_uiNumber = this.ReadUnsignedIntegerWithVariableBitNumber((uint)Math.Max(1, (int)pBitNumber - 1));

            return l_bIsNegative == false ? (int)l_uiNumber : -(int)l_uiNumber;
        }

        public int[] ReadCompressedIntegerArray(string pName = null)
        {
            int[] returnValue = null;

            string l_sValueToLog = pName;
            if (pName != null)
            {
                l_sValueToLog += "{";
            }

            // Per-element bit widths come first as a character array, with 6 passed as the Huffman
            // bit count; each element is then read with its own width.
            byte[] l_uiNumberOfBits = this.ReadCharacterArray(6);

            if (l_uiNumberOfBits == null)
            {
                throw new Exception("null character array returned to readcompressedintegerarray");
            }

            if (pName != null)
            {
                l_sValueToLog += l_uiNumberOfBits.Length + "}[";
            }

            returnValue = new int[l_uiNumberOfBits.Length];
            for (int l_iIndex = 0; l_iIndex < l_uiNumberOfBits.Length; l_iIndex++)
            {
                returnValue[l_iIndex] = this.ReadIntegerWithVariableBitNumber(l_uiNumberOfBits[l_iIndex]);
                if (pName != null)
                {
                    l_sValueToLog += returnValue[l_iIndex] + " ";
                }
            }

            if (pName != null)
            {
                WriteString(l_sValueToLog + "]");
            }

            return returnValue;
        }

        public int[] ReadCompressedIndiceArray(string pName = null)
        {
            return this.ReadCompressedIndiceArrayCompressedOverride(this.ReadBoolean(), pName);
        }

        public int[] ReadCompressedIndiceArrayCompressedOverride(bool pIsCompressed, string pName = null)
        {
            int[] returnValue = null;

            string l_sValueToLog = pName;
            if (pName != null)
            {
                l_sValueToLog += "{";
            }

            // The widths array uses the caller's compression flag. The first width is absolute,
            // and later entries are signed-byte deltas on the running width. Each value read is a
            // delta on the previous element.
            byte[] m_aiIndiceSizeArray = ReadCharacterArrayCompressedOverride(6, pIsCompressed);

            if (pName != null)
            {
                l_sValueToLog += m_aiIndiceSizeArray.Length + "}[";
            }

            returnValue = new int[m_aiIndiceSizeArray.Length];

            // An empty widths array gives an empty result with no further reads.
            if (returnValue.Length == 0)
            {
                if (pName != null)
                {
                    WriteString(l_sValueToLog + "]");
                }

                return returnValue;
            }

            returnValue[0] = ReadIntegerWithVariableBitNumber(m_aiIndiceSizeArray[0]);
            if (pName != null)
            {
                l_sValueToLog += "(" + m_aiIndiceSizeArray[0] + ")" + returnValue[0] + " ";
            }

            byte l_iProgressive = m_aiIndiceSizeArray[0];
            for (int l_iIndex = 1; l_iIndex < m_aiIndiceSizeArray.Length; l_iIndex++)
            {
                int l_iValueToAdd = m_aiIndiceSizeArray[l_iIndex];

                // Bytes 0x80 and above become negative deltas; for example, 0xFE becomes -2.
                if ((l_iValueToAdd & 0x80) > 0)
                {
                    l_iValueToAdd = ((int)l_iValueToAdd << 24) >> 24;
                }

                // The running width is kept in a byte, so the sum wraps modulo 256. Example:
                // widths 5, 1, 0xFE with values read 10, 3, -2 use widths 5, 6, 4 and give 10, 13,
                // 11.
                l_iProgressive = (byte)(l_iProgressive + l_iValueToAdd);
                returnValue[l_iIndex] = ReadIntegerWithVariableBitNumber(l_iProgressive) + returnValue[l_iIndex - 1];
                if (pName != null)
                {
                    l_sValueToLog += "(" + l_iProgressive + ")" + (returnValue[l_iIndex]) + " ";
                }
            }

            if (pName != null)
            {
                WriteString(l_sValueToLog + "]");
            }

            return returnValue;
        }

        public uint ReadUnsignedInteger(string pName = null)
        {
            uint l_uiReturnValue = 0;
            uint l_uiTempByte = 0;
            int l_iIndex = 0;

            // Same byte-per-flag layout as ReadInteger, without sign extension; zero is a single 0
            // bit. Example: 1, 0x2C, 1, 0x01, 0 gives 0x012C = 300.
            do
            {
                l_uiTempByte = this.ReadHiddenBits(1);
                if (l_uiTempByte == 0)
                {
                    break;
                }
                l_uiTempByte = this.ReadHiddenBits(8);
                l_uiReturnValue |= l_uiTempByte << 8 * l_iIndex;
                l_iIndex++;
            } while (true);

            if (pName != null)
            {
                WriteString(pName + ": " + l_uiReturnValue);
            }

            return l_uiReturnValue;
        }

        public uint ReadUnsignedIntegerWithVariableBitNumber(uint pBitNumber, string pName = null)
        {
            uint l_uiReturnValue = 0;

            // MSB first: loop step k adds 2^(pBitNumber - 1 - k) when its bit is set. Example:
            // width 5 and bits 10011 give 19.
            for (ushort l_iIndex = 0; l_iIndex < pBitNumber; l_iIndex++)
            {
                byte l_ucBit = ReadBit();

                if (l_ucBit > 0)
                {
                    ushort l_sValueToAdd = (ushort)pBitNumber;
                    l_sValueToAdd -= 1;
                    l_sValueToAdd -= l_iIndex;

                    l_uiReturnValue += ((uint)1 << l_sValueToAdd);
                }
            }

            // A width of 0 still consumes one bit and returns 0.
            if (pBitNumber == 0)
            {
                ReadBit();
            }

            if (pName != null)
            {
                WriteString(pName + "(" + pBitNumber + "): " + l_uiReturnValue);
            }

            return l_uiReturnValue;
        }

        public uint ReadNumberOfBitsThenUnsignedInteger(string pName = null)
        {
            // The 5-bit width ranges from 0 to 31, and a width of 0 falls under the one-bit rule
            // of ReadUnsignedIntegerWithVariableBitNumber.
            uint l_uiNumberOfBits = ReadUnsignedIntegerWithVariableBitNumber(5);
            return ReadUnsignedIntegerWithVariableBitNumber(l_uiNumberOfBits, pName);
        }

        public uint ReadCompressedEntityType(string pName = null)
        {
            // A 1 bit selects the short form of 2 bits, where 3 is an escape followed by 2 more
            // bits, giving 0 to 2 or 12 to 15. Example: 1, 11, 01 gives 3 << 2 | 1 = 13. A 0 bit
            // is followed by a plain 4-bit value.
            if (ReadBoolean())
            {
                uint uiEntityType = ReadUnsignedIntegerWithVariableBitNumber(2);

                if (uiEntityType == 3)
                {
                    uiEntityType = uiEntityType << 2 | ReadUnsignedIntegerWithVariableBitNumber(2);
                }

                if (pName != null)
                {
                    WriteString(pName + ": " + uiEntityType);
                }

                return uiEntityType;
            }
            else
                return ReadUnsignedIntegerWithVariableBitNumber(4, pName);
        }

        public BBVector3 ReadPoint3DWithVariableBitNumber(double pTolerance, uint pBitNumber, string pName = null)
        {
            BBVector3 l_oReturnValue = new BBVector3();
            // X, Y and Z share one tolerance and width and are read in that order.
            l_oReturnValue.X = ReadDoubleWithVariableBitNumber(pTolerance, pBitNumber);
            l_oReturnValue.Y = ReadDoubleWithVariableBitNumber(pTolerance, pBitNumber);
            l_oReturnValue.Z = ReadDoubleWithVariableBitNumber(pTolerance, pBitNumber);

            if (pName != null)
            {
                WriteString(pName + "(" + pBitNumber + "): <" + l_oReturnValue.X + ", " + l_oReturnValue.Y + ", " + l_oReturnValue.Z + ">");
            }

            return l_oReturnValue;
        }

        public BBVector3 ReadPoint3D(string pName = null)
        {
            BBVector3 l_oReturnValue = new BBVector3();
            l_oReturnValue.X = ReadDouble();
            l_oReturnValue.Y = ReadDouble();
            l_oReturnValue.Z = ReadDouble();

            if (pName != null)
            {
                WriteString(pName + ": " + "<" + l_oReturnValue.X + ", " + l_oReturnValue.Y + ", " + l_oReturnValue.Z + ">");
            }

            return l_oReturnValue;
        }

        public String ReadName()
        {
            // A 0 bit reads a new name and keeps it; a 1 bit returns the last name kept, which is
            // null if none has been read yet.
            bool reuseName = ReadBoolean();

            if (reuseName == false)
            {
                m_sCurrentName = ReadString();
            }


            WriteString("Name: " + m_sCurrentName);

            return m_sCurrentName;
        }

        public PRCGraphicsData ReadGraphicContext()
        {
            // A 0 bit reads a new graphics record that replaces the kept one; a 1 bit returns the
            // kept record. The same object is returned until it is replaced, so changes made to it
            // show up in later reuses.
            bool l_bReusePrevious = ReadBoolean("same graphics");

            if (l_bReusePrevious == false)
            {
                m_oCurrentGraphics = PRCGraphicsData.Read(this);
            }

            return m_oCurrentGraphics;
        }

        public static byte ReverseBits(byte b)
        {
            // Reverses the 8 bits of b with multiplies and masks on 64-bit values. The products
            // spread copies of the bits, the masks keep each bit at its mirrored place, and the
            // last multiply and shift gather them into one byte. Example: 0x01 gives 0x80, and
            // 0x0B gives 0xD0.
            return (byte)(((b * 0x802LU & 0x22110LU) | (b * 0x8020LU & 0x88440LU)) * 0x10101LU >> 16);
        }

        public byte[] Huffman(uint[] pUintArray, uint pNumberOfBits)
        {
            // Each word is split into 4 bytes, most significant first, and then decoded as a byte
            // buffer.
            byte[] l_ucBytesToRead = new byte[pUintArray.Length * 4];

            for (var l_iIndex = 0; l_iIndex < pUintArray.Length; l_iIndex++)
            {
                l_ucBytesToRead[4 * l_iIndex] = (byte)((pUintArray[l_iIndex] >> 24) & 0xff);
                l_ucBytesToRead[4 * l_iIndex + 1] = (byte)((pUintArray[l_iIndex] >> 16) & 0xff);
                l_ucBytesToRead[4 * l_iIndex + 2] = (byte)((pUintArray[l_iIndex] >> 8) & 0xff);
                l_ucBytesToRead[4 * l_iIndex + 3] = (byte)((pUintArray[l_iIndex] >> 0) & 0xff);
            }

            return Huffman(l_ucBytesToRead, pNumberOfBits);
        }

        public byte[] Huffman(byte[] pBuffer, uint pNumberOfBits)
        {
            byte[] returnValue = null;

            // The decoder calls run in a fixed order: the tree, then ReadUnsignedValue with this
            // reader, then a 32-bit count of values, then the values. HuffmanShort makes the same
            // calls without ReadUnsignedValue.
            HuffmanReader l_oHuffmanTreeReader = new HuffmanReader(pBuffer, pNumberOfBits);

            l_oHuffmanTreeReader.ReadTree();
            l_oHuffmanTreeReader.ReadUnsignedValue(this);

            uint l_uiNumberOfEncodedValues = l_oHuffmanTreeReader.ReadBits(32);
            returnValue = l_oHuffmanTreeReader.ReadEncodedValueArray(l_uiNumberOfEncodedValues);

            l_oHuffmanTreeReader.Close();

            return returnValue;
        }

        public short[] HuffmanShort(byte[] pBuffer, uint pNumberOfBits)
        {
            short[] returnValue = null;

            HuffmanReader l_oHuffmanTreeReader = new HuffmanReader(pBuffer, pNumberOfBits);

            l_oHuffmanTreeReader.ReadTree();
            uint l_uiNumberOfEncodedValues = l_oHuffmanTreeReader.ReadBits(32);
            returnValue = l_oHuffmanTreeReader.ReadEncodedValueShortArray(l_uiNumberOfEncodedValues);

            l_oHuffmanTreeReader.Close();

            return returnValue;
        }

        public void Close()
        {
            // Closing the BinaryReader also closes its stream, including a file opened by the path
            // constructor.
            if (m_s != null)
            {
                m_s.Close();
            }
        }

        public void Print(string pName, BBVector3 pValue)
        {
            this.WriteString(pName + "; " + pValue.ToString());
        }

        /// <summary>
        /// Shared lookup table for ReadDouble. It must be filled and sorted in PRCcofdeComparer
        /// order before any ReadDouble call, since getcofdoe binary-searches it.
        /// </summary>
        internal static PRCCodageOfFrequentDoubleOrExponent[] cofde_Default_Double;

        /// <summary>
        /// Returns the table entry whose code equals Bits with exactly NumberOfBits length, or an
        /// entry with Type -1 when there is none.
        /// </summary>
        protected PRCCodageOfFrequentDoubleOrExponent getcofdoe(uint Bits, Int16 NumberOfBits)
        {
            PRCCodageOfFrequentDoubleOrExponent l_oTempDoubleCofde = new PRCCodageOfFrequentDoubleOrExponent(0, (Int16)NumberOfBits, Bits, new PRCDouble());
            var l_iIndex = -1;

            // The binary search may land on any entry with the same Bits, so the code walks back
            // to the first such entry, then forward to the one whose NumberOfBits also matches.
            var l_iSearchResults = Array.BinarySearch(cofde_Default_Double, l_oTempDoubleCofde, new PRCcofdeComparer());

            //Binary Search requires the structure to be sorted in order to work!
            if (l_iSearchResults >= 0 && l_iSearchResults < cofde_Default_Double.Length)
            {
                //Search backwards first
                for (l_iIndex = l_iSearchResults; l_iIndex > 0 && cofde_Default_Double[l_iIndex].Bits == cofde_Default_Double[l_iIndex - 1].Bits; l_iIndex--) { }

                //Search forwards second
                for (; l_iIndex < cofde_Default_Double.Length && cofde_Default_Double[l_iIndex].NumberOfBits != NumberOfBits && cofde_Default_Double[l_iIndex].Bits == Bits; l_iIndex++) { }

                //Return the correct value
                if (cofde_Default_Double[l_iIndex].NumberOfBits == NumberOfBits && cofde_Default_Double[l_iIndex].Bits == Bits)
                {
                    return cofde_Default_Double[l_iIndex];
                }
            }

            return new PRCCodageOfFrequentDoubleOrExponent() { Type = -1 }; 
        }

        public void Indent(string pStructName)
        {
        }

        public void Dedent(string pStructName)
        {
        }

        public void WriteString(string message)
        {
        }

        internal void WriteObjectId(string pName)
        {
        }

        internal uint GetObjectId()
        {
            return 0;
        }

        internal void WriteObjectId(uint objectId = 0)
        {
        }

        private void EnsureBitsAvailable(ulong pBitCount)
        {
            // Bits used so far are counted the same way as in GetBitPosition. Example: a 10-byte
            // stream at position 3 with 2 bits consumed has 80 - 18 = 62 bits left.
            long l_lPosition = this.m_s.BaseStream.Position;
            long l_lConsumedBits = iRemainderBits == 0 ? l_lPosition * 8 : (l_lPosition - 1) * 8 + iRemainderBits;
            long l_lAvailableBits = this.m_s.BaseStream.Length * 8 - l_lConsumedBits;

            if (l_lAvailableBits < 0 || pBitCount > (ulong)l_lAvailableBits)
            {
                throw new EndOfStreamException();
            }
        }

        public uint GetBitPosition()
        {
            // With no pending bits the position is byte-aligned. Otherwise the current byte was
            // already read, so one byte is taken off and its consumed bits are added. Position's
            // state of 8 consumed bits gives the same result as the byte-aligned case.
            if (iRemainderBits == 0)
            {
                return (uint)(this.m_s.BaseStream.Position * 8);
            }

            return (uint)((this.m_s.BaseStream.Position - 1) * 8) + (uint)iRemainderBits;
        }
    }
}
