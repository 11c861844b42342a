/*
 * Decodes a bit-packed binary stream. One cursor, the BinaryReader plus a partly consumed byte
 * (uRemainder and iRemainderBits), feeds ReadBits, and nearly every other reader is built on it.
 * Those readers cover variable-length and fixed-width integers, strings, prefix-coded doubles, and
 * arrays stored either plainly or Huffman-coded behind a leading flag bit. Each read advances the
 * shared cursor with no lookahead, so calls must follow the stream's layout in order. The last
 * name and graphics context persist and are reused when a "same" bit is set. ReadDouble also
 * depends on a static code table being filled beforehand.
 */
using Mirilix.Core.NORTEVEX.PRC.Types.Double;
using Mirilix.Core.Utilities.IO;

using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace Mirilix.Core.NORTEVEX.PRC
{
    public partial class PRCReader
    {
        #region members, constructors, destructors, operators
        /// <summary>
        /// Owns the underlying stream: Close disposes this reader, and with it the stream it wraps,
        /// including the FileStream the path constructor opens.
        /// </summary>
        private BinaryReader m_oBinaryReader;

        /// <summary>
        /// ReadGraphicContext dereferences this to check the authoring version, so it must be set
        /// before any graphics context is read.
        /// </summary>
        public Content.FileStructure.PRCFileStructure CurrentFileStructure { get; set; }

        /// <summary>
        /// Carried over unchanged to readers made by CreatePRCReader.
        /// </summary>
        public int CurrentFileStructureIndex { get; set; }

        public PRCFile CurrentFile { get; set; }

        #endregion

        #region Constants

        /// <summary>
        /// Values of PRCCodageOfFrequentDoubleOrExponent.Type that ReadDouble compares against to
        /// decide whether a matched code is a complete value or only an exponent.
        /// </summary>
        internal const int VT_double = 0;
        internal const int VT_exponent = 1;

        #endregion


        #region constructor/destructors
        public PRCReader(Stream pStream)
        {
            // The incoming stream is passed through BBMemoryStream.ToBBMemoryStream before reading
            // rather than used directly.
            m_oBinaryReader = new BinaryReader(BBMemoryStream.ToBBMemoryStream(pStream), Encoding.UTF8);

            // Starting graphics context returned by ReadGraphicContext if the first one read says
            // "same graphics"; every constructor sets these same defaults.
            m_oCurrentGraphics = new Types.PRCGraphicsData();
            m_oCurrentGraphics.LayerIndex = -1;
            m_oCurrentGraphics.IndexOfLineStyle = -1;
            m_oCurrentGraphics.BehaviourBitField = 0xffff;
        }

        public PRCReader(string fileName)
        {
            // Opened read-only but shared for reading; the reader owns it and releases it in
            // Close.
            FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
            m_oBinaryReader = new BinaryReader(fs, Encoding.UTF8);

            m_oCurrentGraphics = new Types.PRCGraphicsData();
            m_oCurrentGraphics.LayerIndex = -1;
            m_oCurrentGraphics.IndexOfLineStyle = -1;
            m_oCurrentGraphics.BehaviourBitField = 0xffff;
        }

        public PRCReader(byte[] buffer)
        {
            MemoryStream ms = new MemoryStream(buffer);
            m_oBinaryReader = new BinaryReader(ms, Encoding.UTF8);

            m_oCurrentGraphics = new Types.PRCGraphicsData();
            m_oCurrentGraphics.LayerIndex = -1;
            m_oCurrentGraphics.IndexOfLineStyle = -1;
            m_oCurrentGraphics.BehaviourBitField = 0xffff;
        }
        #endregion

        #region Methods

        /// <summary>
        /// The spawned reader shares only the file context. Its bit cursor, current name and
        /// current graphics start fresh from the byte[] constructor, so a "same" bit inside the
        /// nested buffer cannot refer back to this reader's last name or graphics.
        /// </summary>
        public PRCReader CreatePRCReader(byte[] inputBuffer)
        {
            PRCReader spawnedReader = new PRCReader(inputBuffer);
            spawnedReader.CurrentFileStructure = CurrentFileStructure;
            spawnedReader.CurrentFileStructureIndex = CurrentFileStructureIndex;
            spawnedReader.CurrentFile = CurrentFile;

            return spawnedReader;
        }

        /// <summary>
        /// Reads straight from the BinaryReader and ignores the partial-byte state, so it is
        /// aligned only when no bits of the current byte are pending; ReadBytes and ReadUInt32
        /// behave the same way.
        /// </summary>
        public byte ReadByte()
        {
            return m_oBinaryReader.ReadByte();
        }

        public byte[] ReadBytes(int count)
        {
            return m_oBinaryReader.ReadBytes(count);
        }

        public uint ReadUInt32(string pName = null)
        {
            uint retInt = m_oBinaryReader.ReadUInt32();
            if (pName != null)
            {
                WriteString(pName + ": " + retInt.ToString());
            }
            return retInt;
        }

        public void Position(int position)
        {
            // Any buffered bits belong to the old position, so they are dropped.
            m_oBinaryReader.BaseStream.Position = (long)position;
            uRemainder = 0;

            //reset the remainder bytes since we set a new current byte.
            iRemainderBits = 8;
        }

        public void PositionToBit(int pBitPosition)
        {
            // Example: bit 13 gives byte 1 and bit 5; byte 1 is loaded and its first five bits are
            // discarded one at a time, after which GetBitPosition reports 13.
            int byteLocation = pBitPosition / 8;
            int bitLocation = pBitPosition % 8;

            Position(byteLocation);
            // Zero forces the next ReadBit to load the byte at the new position, which the skip
            // loop then consumes from.
            iRemainderBits = 0;

            for (int i = 0; i < bitLocation; i++)
            {
                ReadBit();
            }
        }

        public uint ReadUncompressedUnsignedInteger(string pName = null)
        {
            // Assembles four bytes least significant first through the bit reader, so unlike
            // ReadUInt32 it works when the cursor is not byte-aligned. Bytes 0x2C 0x01 0x00 0x00
            // give 300.
            uint retInt = (0);

            retInt |= (uint)ReadCharacter();
            retInt |= (uint)ReadCharacter() << 8;
            retInt |= (uint)ReadCharacter() << 16;
            retInt |= (uint)ReadCharacter() << 24;

            if (pName != null)
            {
                WriteString(pName + ": " + retInt.ToString());
            }

            return retInt;
        }

        //reads bits as MSB but copies to LSB order.  writes 0 to overflow bits.
        [DebuggerStepThrough]
        private byte ReadBits(int bits_count)
        {
            // iRemainderBits counts how many leading bits of uRemainder are already used, and
            // uRemainder keeps only the unused low bits. Zero means a new byte must be loaded; 8
            // means the byte is used up. Requests take at most 8 bits, so at most two passes are
            // needed: one that takes what is left of the current byte and one that takes the rest
            // from the next byte.
            byte retChar = 0;

            while (bits_count > 0)
            {
                // Zero means nothing is buffered, so a fresh byte is loaded. This throws
                // EndOfStreamException at the end of the stream.
                if (iRemainderBits == 0)
                {
                    uRemainder = m_oBinaryReader.ReadByte();
                }
                // The result is positive when the request needs more bits than remain, zero on an
                // exact fit, and negative when some bits are left over. Example: 3 bits used and 8
                // wanted gives 3, so the 5 remaining bits go to the top of the result and 3 more
                // come from the next byte.
                int lLeftCharBits = bits_count + iRemainderBits - 8;
                if (lLeftCharBits == 0) //just use what is left.
                {
                    retChar = uRemainder;
                    iRemainderBits = 0;
                    bits_count = 0;
                }
                else if (lLeftCharBits < 0) //uRemainder doesn't fill the whole byte.
                {
                    //shift everything right
                    retChar |= (byte)(uRemainder >> -lLeftCharBits);

                    //zero out the shifted amount.
                    uRemainder &= (byte)(0xff >> 8 + lLeftCharBits);
                    // The consumed count grows by the bits taken. At 8 the exact-fit or carry-over
                    // branch later resets it and loads a new byte.
                    iRemainderBits += bits_count;
                    bits_count = 0;
                }
                else //take the rest of the remainder to fill our needs.
                {
                    //shift everything left.
                    byte temp = (byte)(uRemainder << lLeftCharBits);
                    retChar |= temp;
                    // Only the bits that remained are subtracted. When iRemainderBits was 8,
                    // nothing is taken and the next pass loads a fresh byte with the full request
                    // intact.
                    bits_count -= (8 - iRemainderBits);
                    iRemainderBits = 0;
                }
            }
            return retChar;
        }

        /// <summary>
        /// One stream bit, returned as 0 or 1.
        /// </summary>
        [DebuggerStepThrough]
        public byte ReadBit()
        {
            return ReadBits(1);
        }

        [DebuggerStepThrough]
        public bool ReadBoolean(string pName = null)
        {
            uint retBool = (0);
            retBool = ReadBit();
            if (pName != null)
            {
                WriteString(pName + ": " + (retBool > 0 ? "true" : "false"));
            }

            return retBool == 0 ? false : true;
        }

        public byte ReadCharacter(string pName = null)
        {
            byte retChar = ReadBits(8);
            if (pName != null)
            {
                WriteString(pName + ": " + retChar.ToString());
            }

            return retChar;
        }

        public byte[] ReadCharacterArray(uint pBitCount, string pName = null)
        {
            // A one-bit flag in front of the array chooses between the Huffman and plain layouts.
            bool isCompressed = ReadBoolean();
            return ReadCharacterArrayCompressedOverride(pBitCount, isCompressed, pName);
        }

        public byte[] ReadCharacterArrayCompressedOverride(uint pBitCount, bool pIsCompressed, string pName = null)
        {
            byte[] returnArray = null;
            string nameBuilder = pName;
            if (pName != null)
            {
                nameBuilder += "{";
            }

            if (pIsCompressed)
            {
                // In the compressed layout, a count of 32-bit words holding the encoded bits comes
                // first; each byte is bit-reversed before decoding.
                uint wordCount = ReadUnsignedInteger();
                // Checked before allocating, so a word count larger than the remaining data raises
                // EndOfStreamException instead of creating an oversized buffer.
                EnsureAvailableBytes((ulong)wordCount * 4);
                uint length = wordCount * 4;
                byte[] preHuffmanArray = new byte[length];
                for (int i = 0; i < length; i++)
                {
                    preHuffmanArray[i] = ReverseBits(ReadCharacter());
                }
                returnArray = Huffman(preHuffmanArray, pBitCount);

                // A trailing bit count follows the encoded words. It must be read to keep the
                // cursor in step, but only the trace output uses it.
                uint numberOfBits = ReadUnsignedInteger();

                if (pName != null)
                {
                    nameBuilder += returnArray.Length.ToString() + "}[ ";
                    nameBuilder += "huffman " + numberOfBits.ToString() + " | ";
                    for (int i = 0; i < returnArray.Length; i++)
                    {
                        nameBuilder += returnArray[i].ToString() + " ";
                    }
                }
            }
            else
            {
                // Plain layout: a variable-length count followed by that many bytes, each read
                // through the bit cursor.
                uint length = ReadUnsignedInteger();
                if (pName != null)
                {
                    nameBuilder += length.ToString() + "}[";
                }

                EnsureAvailableBytes(length);
                returnArray = new byte[length];
                for (int i = 0; i < length; i++)
                {
                    returnArray[i] = ReadCharacter();
                    if (pName != null)
                    {
                        nameBuilder += returnArray[i].ToString() + " ";
                    }
                }
            }

            if (pName != null)
            {
                WriteString(nameBuilder + "]");
            }

            return returnArray;
        }

       /// <summary>
       /// Same two layouts as ReadCharacterArrayCompressedOverride, with the flag always read from
       /// the stream and 16-bit elements.
       /// </summary>
       public short[] ReadShortArray(uint pBitCount, string pName = null)
        {
            short[] returnArray = null;
            string nameBuilder = pName;
            if (pName != null)
            {
                nameBuilder += "{";
            }

            if (ReadBoolean())
            {
                uint wordCount = ReadUnsignedInteger();
                EnsureAvailableBytes((ulong)wordCount * 4);
                uint length = wordCount * 4;
                byte[] preHuffmanArray = new byte[length];
                for (int i = 0; i < length; i++)
                {
                    preHuffmanArray[i] = ReverseBits(ReadCharacter());
                }
                returnArray = HuffmanShort(preHuffmanArray, pBitCount);

                uint numberOfBits = ReadUnsignedInteger();

                if (pName != null)
                {
                    nameBuilder += returnArray.Length.ToString() + "}[ ";
                    nameBuilder += "huffman " + numberOfBits.ToString() + " | ";
                    for (int i = 0; i < returnArray.Length; i++)
                    {
                        nameBuilder += returnArray[i].ToString() + " ";
                    }
                }
            }
            else
            {
                uint length = ReadUnsignedInteger();
                if (pName != null)
                {
                    nameBuilder += length.ToString() + "}[";
                }

                // Each plain element takes two bytes, so twice the count is checked.
                EnsureAvailableBytes((ulong)length * 2);
                returnArray = new short[length];
                for (int i = 0; i < length; i++)
                {
                    byte lowerByte = ReadCharacter();
                    // Low byte first. 0x34 then 0x12 gives 0x1234, and 0xFF 0xFF gives -1 after
                    // the cast to short.
                    int combinedShort = ReadCharacter() << 8 | lowerByte;

                    returnArray[i] = (short)combinedShort;
                    if (pName != null)
                    {
                        nameBuilder += returnArray[i].ToString() + " ";
                    }
                }
            }

            if (pName != null)
            {
                WriteString(nameBuilder + "]");
            }

            return returnArray;
        }
        
        public float ReadFloatAsBytes(string pName = null)
        {
            // The four stream bytes are kept in stream order and passed to BitConverter, so they
            // are read in the platform's byte order.
            byte[] floatBytes = { ReadCharacter(), ReadCharacter(), ReadCharacter(), ReadCharacter() };
            float result = BitConverter.ToSingle(floatBytes, 0);

            if (pName != null)
            {
                WriteString(pName + ": " + result.ToString());
            }

            return result;
        }

        public string ReadString(string pName = null)
        {
            string retString = null;
            // A clear presence bit means null, which differs from the empty string returned when
            // the length is zero.
            if (ReadBoolean() == false)
            {
                if (pName != null)
                {
                    WriteString(pName + ": null");
                }
                return retString;
            }

            uint rawLength = ReadUnsignedInteger();
            // Guards the allocation against a length larger than the data left.
            EnsureAvailableBytes(rawLength);
            int length = (int)rawLength;
            byte[] pre_conversion_chars = new byte[length];

            for (int i = 0; i < length; i++)
            {
                pre_conversion_chars[i] = ReadCharacter();
            }

            using (BinaryReader temp_bin_reader = new BinaryReader(new MemoryStream(pre_conversion_chars)))
            {
                //strings may carry trailing null terminators, so trim them off.
                retString = (length > 0) ? new string(temp_bin_reader.ReadChars(length)).Trim('\0') : string.Empty;
            }

            if (pName != null)
            {
                WriteString(pName + ": " + retString);
            }

            return retString;
        }

        public double ReadDouble(string pName = null)
        {
            // Bytes of this double are filled in by index, starting from a table value and then
            // overwritten or copied as the following codes direct.
            PRCIEEE754_Double u_reader = new PRCIEEE754_Double();
            u_reader.d = 0.0;

            PRCCodageOfFrequentDoubleOrExponent cofde = new PRCCodageOfFrequentDoubleOrExponent();

            uint reference_bits = (0);

            // Builds a prefix code one bit at a time, up to 22 bits, and stops at the first bit
            // string with a table entry.
            for (int number_of_bits = 1; number_of_bits <= 0x16; number_of_bits++)
            {
                reference_bits <<= 1;
                reference_bits |= this.ReadBit();

                // Because an entry is keyed by both value and length, "01" and "1" are different
                // codes.
                cofde = this.getcofdoe(reference_bits, (short)number_of_bits);

                if (!cofde.IsEmpty())
                {
                    break;
                }
            }

            u_reader.d = cofde.u2uod.Value;

            // This 2-bit code with value 1 is complete by itself and, unlike the other table
            // values, is not followed by a sign bit.
            if (cofde.NumberOfBits == 2 && cofde.Bits == 1 && cofde.Type == VT_double)
            {
                if (pName != null)
                {
                    WriteString(pName + ": " + u_reader.d.ToString());
                }
                return u_reader.d;
            }

            byte double_sign = this.ReadBit();
            u_reader.Negative(double_sign);

            // A frequent double needs nothing after its sign. The exponent type instead continues
            // with a bit that says whether more bytes follow.
            if (cofde.Type == VT_double)
            {
                if (pName != null)
                {
                    WriteString(pName + ": " + u_reader.d.ToString());
                }
                return u_reader.d;
            }

            if (this.ReadBit() == 0)
            {
                if (pName != null)
                {
                    WriteString(pName + ": " + u_reader.d.ToString());
                }
                return u_reader.d;
            }

            byte frequent_byte = 0;//exponent orientation
            // Four bits, most significant first, are ORed into byte 6 on top of the exponent taken
            // from the table.
            for (int i = 0; i < 4; i++)
            {
                frequent_byte <<= 1;
                frequent_byte |= ReadBit();
            }
            u_reader.OrByte(0x06, frequent_byte);

            // Bytes 5 down to 0 are each either a literal byte (flag bit 1) or a 3-bit copy
            // instruction.
            for (int index = 5, mini = 0; index >= mini; index--)
            {
                if (this.ReadBit() != 0)
                {
                    byte lowerByteValue = ReadCharacter();
                    u_reader.SetByte(index, lowerByteValue);
                }
                else
                {
                    uint a1 = (0);
                    a1 |= (uint)ReadBit() << 2;
                    a1 |= (uint)ReadBit() << 1;
                    a1 |= this.ReadBit();

                    // Code 0 repeats the byte just above into this byte and every lower one,
                    // ending the loop.
                    if (a1 == 0)
                    {
                        byte input = u_reader.GetByteAt(index + 1);
                        for (; index >= mini; index--)
                        {
                            u_reader.SetByte(index, input);
                        }
                        break;
                    }
                    else if (a1 == 6)
                    {
                        byte input = u_reader.GetByteAt(index + 1);
                        mini++;
                        for (; index >= mini; index--)
                        {
                            u_reader.SetByte(index, input);
                        }

                        input = ReadCharacter();
                        u_reader.SetByte(index, input);

                        break;
                    }
                    else
                    {
                        // Any other code copies the byte a1 places higher. At index 4 with a1 = 2,
                        // byte 6 is copied into byte 4.
                        byte setByteTarget = u_reader.GetByteAt((int)(index + a1));
                        u_reader.SetByte(index, setByteTarget);
                    }
                }
            }

            if (pName != null)
            {
                WriteString(pName + ": " + u_reader.d.ToString());
            }

            return u_reader.d;
        }

        /// <summary>
        /// Sign bit, then a magnitude of pBitNumber - 1 bits, most significant first, scaled by the
        /// tolerance. With 4 bits, sign 1 and bits 101, the result is -5 × pTolerance; with 1 bit
        /// only a sign is read and the value is zero.
        /// </summary>
        public double ReadDoubleWithVariableBitNumber(double pTolerance, uint pBitNumber, string pName = null)
        {
            bool is_minus = ReadBoolean();
            uint result = (0);
            for (int compteur = 0; compteur < pBitNumber - 1; compteur++)
            {
                result += (uint)this.ReadBit() << (byte)(pBitNumber - 2 - compteur);
            }

            double final_resultat = (is_minus ? -1 : 1) * result * pTolerance;

            if (pName != null)
            {
                WriteString(pName + ": " + final_resultat.ToString());
            }

            return final_resultat;
        }

        public int ReadInteger(string pName = null)
        {
            // Each set continuation bit is followed by one byte, least significant first, and a
            // clear bit ends the value. Bits 1, 0x2C, 1, 0x01, 0 give 0x012C = 300.
            int retInt = 0;
            int bytes = 0;
            uint bit;

            while (true)
            {
                bit = ReadBits(1);
                if (bit == 0)
                {
                    break;
                }

                bit = ReadBits(8);
                retInt |= (int)bit << (8 * bytes);
                bytes++;
            }

            // The shift pair sign-extends from the top bit of the last byte read. One byte 0xFF
            // gives -1 and one byte 0x7F gives 127; with four bytes the shift is zero.
            retInt <<= (4 - bytes) * 8;
            retInt >>= (4 - bytes) * 8;

            if (pName != null)
            {
                WriteString(pName + ": " + retInt.ToString());
            }
            return retInt;
        }

        public int ReadIntegerWithVariableBitNumber(uint pBitNumber)
        {
            // A 1-bit width carries no sign and gives 0 or 1.
            if (pBitNumber == 1)
            {
                return ReadBoolean() ? 1 : 0;
            }
            else
            {
                bool _sign;
                uint _data;

                _sign = ReadBoolean();
                // Sign and magnitude: one sign bit and a magnitude of the remaining bits. Math.Max
                // keeps the magnitude at least 1 bit when the width is 0, so a set sign with a
                // zero magnitude still gives 0.
                _data = ReadUnsignedIntegerWithVariableBitNumber((uint)Math.Max(1, (int)pBitNumber - 1));

                if (_sign == false)
                {
                    return (int)_data;
                }

                return -(int)_data;
            }
        }
        
        public int[] ReadCompressedIntegerArray(string pName = null)
        {
            int[] returnArray = null;
            string nameBuilder = pName;
            if (pName != null)
            {
                nameBuilder += "{";
            }

            // Each element's width in bits comes first as a character array decoded with 6-bit
            // symbols; the values themselves follow in the same order.
            byte[] ctx = ReadCharacterArray(6);

            if (ctx == null)
            {
                throw new System.Exception("null character array returned to readcompressedintegerarray");
            }
            if (pName != null)
            {
                nameBuilder += ctx.Length.ToString() + "}[";
            }

            returnArray = new int[ctx.Length];

            for (int i = 0; i < ctx.Length; i++)
            {
                returnArray[i] = ReadIntegerWithVariableBitNumber(ctx[i]);
                if (pName != null)
                {
                    nameBuilder += returnArray[i].ToString() + " ";
                }
            }

            if (pName != null)
            {
                WriteString(nameBuilder + "]");
            }

            return returnArray;
        }

        public int[] ReadCompressedIndiceArray(string pName = null)
        {
            return ReadCompressedIndiceArrayCompressedOverride(ReadBoolean(), pName);
        }

        /// <summary>
        /// Widths are stored as signed byte deltas from the previous width, and each value is
        /// stored as a difference from the previous value. Example: width bytes [5, 0xFE, 1] give
        /// widths 5, 3 and 4, and values v0, v0 + d1 and v0 + d1 + d2.
        /// </summary>
        public int[] ReadCompressedIndiceArrayCompressedOverride(bool pIsCompressed, string pName = null)
        {
            int[] returnArray = null;
            string nameBuilder = pName;
            if (pName != null)
            {
                nameBuilder += "{";
            }

            byte[] ctx = ReadCharacterArrayCompressedOverride(6, pIsCompressed);

            if (pName != null)
            {
                nameBuilder += ctx.Length.ToString() + "}[";
            }

            returnArray = new int[ctx.Length];
            // An empty width array means no values follow, so nothing more is read.
            if (returnArray.Length == 0)
            {
                if (pName != null)
                {
                    WriteString(nameBuilder + "]");
                }
                return returnArray;
            }

            returnArray[0] = ReadIntegerWithVariableBitNumber(ctx[0]);
            if (pName != null)
            {
                nameBuilder += "(" + ctx[0].ToString() + ")" + returnArray[0].ToString() + " ";
            }

            byte previous = ctx[0];
            for (int i = 1; i < ctx.Length; i++)
            {
                int temp = ctx[i];
                if ((temp & 128) > 0) // signed bit is active
                {
                    // Sign-extends the delta so 0xFE counts as -2. The byte addition below wraps,
                    // so 5 + 0xFE gives 3.
                    temp = (temp << 24) >> 24;
                }
                previous += (byte)temp;
                returnArray[i] = ReadIntegerWithVariableBitNumber(previous) + returnArray[i - 1];
                if (pName != null)
                {
                    nameBuilder += "(" + previous.ToString() + ")" + returnArray[i].ToString() + " ";
                }
            }

            if (pName != null)
            {
                WriteString(nameBuilder + "]");
            }

            return returnArray;
        }

        public uint ReadUnsignedInteger(string pName = null)
        {
            // Uses the same continuation-bit layout as ReadInteger, without sign extension.
            uint retInt = 0;
            uint bit;
            int bytes = 0;

            while (true)
            {
                bit = ReadBits(1);
                if (bit == 0)
                {
                    break;
                }

                bit = ReadBits(8);
                retInt |= bit << (8 * bytes);
                bytes++;
            }
            if (pName != null)
            {
                WriteString(pName + ": " + retInt.ToString());
            }

            return retInt;
        }

        public uint ReadUnsignedIntegerWithVariableBitNumber(uint pBitNumber, string pName = null)
        {
            uint result = (0);

            // Reads pBitNumber bits, most significant first. With 5 bits, 10011 gives 19.
            for (ushort loop = 0; loop < pBitNumber; loop++)
            {
                if (ReadBit() > 0)
                {
                    ushort puissance = (ushort)pBitNumber;
                    puissance--;
                    puissance -= loop;

                    result += (uint)(1 << puissance);
                }
            }

            // A zero width still consumes one bit and returns 0.
            if (pBitNumber == 0)
            {
                ReadBit();
            }

            if (pName != null)
            {
                WriteString(pName + "(" + pBitNumber.ToString() + "): " + result.ToString());
            }

            return result;
        }

        public uint ReadNumberOfBitsThenUnsignedInteger(string pName = null)
        {
            // The width is stored in 5 bits, so it ranges from 0 to 31.
            uint number_of_bits = ReadUnsignedIntegerWithVariableBitNumber(5);

            return ReadUnsignedIntegerWithVariableBitNumber(number_of_bits, pName);
        }
        public uint ReadCompressedEntityType(string pName = null)
        {
            if (this.ReadBoolean())
            {
                // Short form: a 2-bit code, where 3 escapes to 2 more bits. Results are 0–2 or
                // 12–15, for example 3 followed by 01 gives 13. The long form is a plain 4-bit
                // value.
                uint result = this.ReadUnsignedIntegerWithVariableBitNumber(2);
                if (result == 3)
                {
                    uint remaining_bits = this.ReadUnsignedIntegerWithVariableBitNumber(2);
                    result = (result << 2) | remaining_bits;
                }

                if (pName != null)
                {
                    WriteString(pName + ": " + result.ToString());
                }

                return result;
            }

            return ReadUnsignedIntegerWithVariableBitNumber(4, pName);
        }

        public BBVector3 ReadPoint3DWithVariableBitNumber(double pTolerance, uint pBitNumber, string pName = null)
        {
            BBVector3 retPoint = new BBVector3();

            // All three coordinates use the same width and tolerance and are read X, Y, Z in
            // stream order.
            retPoint.X = ReadDoubleWithVariableBitNumber(pTolerance, pBitNumber);
            retPoint.Y = ReadDoubleWithVariableBitNumber(pTolerance, pBitNumber);
            retPoint.Z = ReadDoubleWithVariableBitNumber(pTolerance, pBitNumber);

            if (pName != null)
            {
                WriteString(pName + "(" + pBitNumber.ToString() + "): <" + retPoint.X.ToString() + ", " + retPoint.Y.ToString() + ", " + retPoint.Z.ToString() + ">");
            }

            return retPoint;
        }

        public BBVector3 ReadPoint3D(string pName = null)
        {
            BBVector3 retPoint = new BBVector3();

            retPoint.X = ReadDouble();
            retPoint.Y = ReadDouble();
            retPoint.Z = ReadDouble();

            if (pName != null)
            {
                WriteString(pName + ": <" + retPoint.X.ToString() + ", " + retPoint.Y.ToString() + ", " + retPoint.Z.ToString() + ">");
            }

            return retPoint;
        }

        public string ReadName()
        {
            // A set bit reuses the last name read by this reader, which starts as null. A clear
            // bit reads a new string that replaces it for later calls.
            bool same = ReadBoolean();

            if (!same)
            {
                m_sCurrentName = ReadString();
            }

            // Logged on every call, whether or not a name is given.
            WriteString("Name: " + m_sCurrentName);

            return m_sCurrentName;
        }

        //Returns same for convenience.  can be stateless if this is restructured a bit.
        public Types.PRCGraphicsData ReadGraphicContext()
        {
            if (!ReadBoolean("same graphics"))
            {
                // PRCGraphicsData.Read consumes the record through this reader; otherwise the
                // previous context, or the constructor defaults, is returned.
                m_oCurrentGraphics = Types.PRCGraphicsData.Read(this);
            }

            if (CurrentFileStructure.FileStructureHeader.AuthoringVersion == 15216 || CurrentFileStructure.FileStructureHeader.AuthoringVersion == 15083)
            {
                ReadBoolean("mystery bit"); // these authoring versions write an extra boolean at this point
            }

            return m_oCurrentGraphics;
        }
        #endregion

        #region Utility Functions

        private void EnsureAvailableBytes(ulong pByteCount)
        {
            // Compares the requested bytes, counted in bits, with the bytes left in the stream
            // plus iRemainderBits, and throws EndOfStreamException if the request is larger. The
            // array and string readers call it before allocating from a length read off the
            // stream.
            Stream stream = m_oBinaryReader.BaseStream;
            long remainingBits = (stream.Length - stream.Position) * 8 + iRemainderBits;
            if (remainingBits < 0 || pByteCount * 8 > (ulong)remainingBits)
            {
                throw new EndOfStreamException();
            }
        }

        public static byte ReverseBits(byte b)
        {
            // Reverses the bit order of one byte with a multiply-and-mask method. 0x01 becomes
            // 0x80, and 0x0B (00001011) becomes 0xD0 (11010000).
            return (byte)(((b * 0x802UL & 0x22110UL) | (b * 0x8020UL & 0x88440UL)) * 0x10101UL >> 16);
        }

        public byte[] Huffman(uint[] pUintArray, uint pNumberOfBits)
        {
            byte[] byteArray = new byte[pUintArray.Length * 4];

            for (int i = 0; i < pUintArray.Length; i++)
            {
                // Most significant byte first: 0x11223344 becomes 11 22 33 44.
                byteArray[4 * i] = (byte)((pUintArray[i] >> 24) & 0xFF);
                byteArray[4 * i + 1] = (byte)((pUintArray[i] >> 16) & 0xFF);
                byteArray[4 * i + 2] = (byte)((pUintArray[i] >> 8) & 0xFF);
                byteArray[4 * i + 3] = (byte)(pUintArray[i] & 0xFF);
            }

            return Huffman(byteArray, pNumberOfBits);
        }

        public byte[] Huffman(byte[] pBuffer, uint pNumberOfBits)
        {
            byte[] retArray = null;

            HuffmanReader huff = new HuffmanReader(pBuffer, pNumberOfBits);

            // The tree must be read before the 32-bit element count and the encoded values that
            // follow it.
            huff.ReadTree();
            // Passes this reader to the Huffman reader so the decoded tree can be traced;
            // HuffmanShort skips this step.
            huff.PrintTree(this);
            uint numberOfFinalNumbers = (huff.ReadBits((uint)32));
            retArray = huff.ReadEncodedValueArray(numberOfFinalNumbers);
            huff.Close();
            return retArray;
        }

        public short[] HuffmanShort(byte[] pBuffer, uint pNumberOfBits)
        {
            short[] retArray = null;

            HuffmanReader huff = new HuffmanReader(pBuffer, pNumberOfBits);

            huff.ReadTree();

            uint numberOfFinalNumbers = huff.ReadBits((uint)32);

            retArray = huff.ReadEncodedShortArray(numberOfFinalNumbers);

            huff.Close();
            return retArray;
        }

        public void Close()
        {
            if (m_oBinaryReader != null)
            {
                m_oBinaryReader.Dispose();
            }
        }

        #endregion

        #region Debugging and other
        public void Print(string pName, BBVector3 pValue)
        {
            WriteString(pName + "; " + pValue.ToString());
        }

        #endregion

        #region Internal depricated

        protected Types.PRCGraphicsData m_oCurrentGraphics;

        //incomming from other prc.
        protected int iRemainderBits;
        /// <summary>
        /// Holds the still-unread low bits of the current byte, while iRemainderBits counts how
        /// many of its bits were already used (0 means load a new byte, 8 means used up). Position,
        /// PositionToBit, ReadBits, GetBitPosition and EnsureAvailableBytes all depend on this
        /// pairing.
        /// </summary>
        protected byte uRemainder;
        /// <summary>
        /// Shared between ReadName calls so a "same" bit can repeat the previous name.
        /// </summary>
        protected string m_sCurrentName;

        internal const int NUMBEROFELEMENTINACOFDOE = 2077;

        /// <summary>
        /// Static and shared by all readers. ReadDouble searches it through getcofdoe, so it must
        /// be filled and sorted for PRCcofdeComparer first; Array.BinarySearch throws on a null
        /// array.
        /// </summary>
        internal static PRCCodageOfFrequentDoubleOrExponent[] acofdoeReader;

        protected PRCCodageOfFrequentDoubleOrExponent getcofdoe(uint Bits, Int16 NumberOfBits)
        {
            PRCCodageOfFrequentDoubleOrExponent EntryPoint = new PRCCodageOfFrequentDoubleOrExponent(0, NumberOfBits, Bits, new PRCDouble());
            // Several entries can share a Bits value with different lengths, so the search may
            // land on any of them. The loops rewind to the first entry with these Bits and then
            // step forward to the one whose length also matches.
            int index = Array.BinarySearch(acofdoeReader, EntryPoint, new PRCcofdeComparer());
            if ((index >= 0) && (index < acofdoeReader.Length))
            {
                while (index > 0 && acofdoeReader[index].Bits == acofdoeReader[index - 1].Bits)
                {
                    index--;
                }
                while (acofdoeReader[index].NumberOfBits != NumberOfBits && acofdoeReader[index].Bits == Bits)
                {
                    index++;
                }
                if (acofdoeReader[index].NumberOfBits == NumberOfBits && acofdoeReader[index].Bits == Bits)
                    return acofdoeReader[index];
            }

            // No match at this length is signalled by Type -1; ReadDouble treats that as "read
            // another bit".
            PRCCodageOfFrequentDoubleOrExponent ret_cofde = new PRCCodageOfFrequentDoubleOrExponent();
            ret_cofde.Type = -1;
            return ret_cofde;
        }

        #endregion

        #region Debug
        public void Indent(string pStructName)
        {
        }

        public void Dedent(string pStructName)
        {
        }

        public void WriteString(string message)
        {
            // Debug.WriteLine is dropped from non-debug builds, so trace output from named reads
            // appears only in debug builds.
            Debug.WriteLine(message);
        }

        public uint GetBitPosition()
        {
            // Zero buffered state means the cursor sits on a byte boundary. Otherwise the partly
            // used byte was already taken from the stream, so one byte is stepped back and the
            // used bits are added. Position 2 with 5 bits used gives 13, and right after
            // Position(p) the value 8 gives p × 8.
            if (iRemainderBits == 0)
                return (uint)(m_oBinaryReader.BaseStream.Position * 8);

            return (uint)((m_oBinaryReader.BaseStream.Position - 1) * 8 + iRemainderBits);
        }

        internal uint GetIndentation() { return 0; }
        internal void ResetIndentation(uint pIndentCount = 0)
        {
        }
        #endregion
    }
}
