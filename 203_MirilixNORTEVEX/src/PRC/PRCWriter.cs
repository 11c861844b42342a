using System;
using System.IO;
using System.Text;
using Mirilix.NORTEVEX.PRC.Types;
using Mirilix.NORTEVEX.PRC.Types.Double;

namespace Mirilix.NORTEVEX.PRC
{
    /// <summary>
    /// This class implements a writer for PRC binary streams
    /// </summary>
    public class PRCWriter
    {
        /// <summary>
        /// Splits a double into its IEEE 754 sign bit, unbiased exponent and 52-bit mantissa, the
        /// parts the double encoding tests separately.
        /// </summary>
        private struct DoubleInfo
        {
            public bool IsNegative;
            public int Exponent;
            public ulong Mantissa;

            public DoubleInfo(double pValue)
            {
                byte[] data = BitConverter.GetBytes(pValue);
                ulong n = BitConverter.ToUInt64(data, 0);

                IsNegative = (n & 0x8000000000000000) != 0;
                // The 11 exponent bits are shifted down and the bias of 1023 removed, so 1.0 gives
                // 0 and 0.5 gives -1.
                Exponent = (int)((n & 0x7ff0000000000000) >> 52) - 0x3ff;
                Mantissa = n & 0x000fffffffffffff;
            }
        }

        private BinaryWriter m_BinaryWriter;
        /// <summary>
        /// Bits of the byte being assembled; they are written out only once all 8 are filled or on
        /// Flush.
        /// </summary>
        private uint m_CurrentByte;
        private int m_UsedBits;

        private string m_LastString;

        /// <summary>
        /// Returns the byte count of output written so far
        /// </summary>
        public uint ByteCount { get; private set; }

        private PRCGraphicsData m_LastGraphicsData = new PRCGraphicsData(-1, -1, 0xFFFF);

        /// <summary>
        /// Instantiate a new PRCWriter for the supplied Stream
        /// </summary>
        /// <param name="pStream"></param>
        public PRCWriter(Stream pStream)
        {
            m_BinaryWriter = new BinaryWriter(pStream, Encoding.UTF8);
            m_CurrentByte = 0;
            m_UsedBits = 0;
            ByteCount = 0;
        }

        internal void Flush()
        {
            // A partly filled byte is padded with zero low bits and emitted, so output always ends
            // on a byte boundary after Flush.
            if (m_UsedBits > 0)
            {
                m_BinaryWriter.Write((Byte)m_CurrentByte);
                ++ByteCount;
                m_UsedBits = 0;
                m_CurrentByte = 0;
            }
            m_BinaryWriter.Flush();
        }

        /// <summary>
        /// Close the PRCWriter instance
        /// </summary>
        public void Close()
        {
            Flush();
            m_BinaryWriter.Close();
        }

        /// <summary>
        /// Write the lowest <paramref name="pBitCount"/> bits of <paramref name="pValue"/>
        /// to the PRC document, most significant bit first.
        /// </summary>
        /// <param name="pValue"></param>
        /// <param name="pBitCount"></param>
        public void WriteBits(uint pValue, int pBitCount)
        {
            while (pBitCount > 0)
            {
                // Overflow is how many of the incoming bits do not fit in the current byte; zero
                // means they fill it exactly, negative means room is left over.
                int overflow = pBitCount + m_UsedBits - 8;
                if (overflow == 0)
                {
                    m_CurrentByte |= pValue;
                    m_UsedBits = 0;
                    pBitCount = 0;
                }
                else if (overflow < 0)
                {
                    // Shifts the bits up so they sit just after the bits already used, keeping
                    // MSB-first order. Example: 2 bits used, writing 3 bits gives overflow -3, so
                    // the value is shifted left by 3.
                    m_CurrentByte |= pValue << -overflow;
                    m_UsedBits += pBitCount;
                    pBitCount = 0;
                }
                else
                {
                    // Only the top bits that fit are placed now; they are removed from pValue and
                    // the loop writes the rest into the next byte.
                    uint high = pValue >> overflow;
                    m_CurrentByte |= high;
                    pValue -= high << overflow;
                    pBitCount -= 8 - m_UsedBits;
                    m_UsedBits = 0;
                }

                if (m_UsedBits == 0)
                {
                    m_BinaryWriter.Write((Byte)m_CurrentByte);
                    m_CurrentByte = 0;
                    ++ByteCount;
                }
            }
        }

        /// <summary>
        /// Write one bit to the PRC document
        /// </summary>
        /// <param name="pBit"></param>
        public void WriteBit(uint pBit)
        {
            WriteBits(pBit, 1);
        }

        /// <summary>
        /// Write a byte to the PRC document
        /// </summary>
        /// <param name="pByte"></param>
        public void WriteByte(byte pByte)
        {
            WriteBits(pByte, 8);
        }

        /// <summary>
        /// Write several bytes to the PRC document
        /// </summary>
        /// <param name="pBytes"></param>
        public void WriteBytes(byte[] pBytes)
        {
            foreach (byte b in pBytes)
            {
                WriteByte(b);
            }
        }

        /// <summary>
        /// Write a single-precision float to the PRC document, as a sequence
        /// of 4 bytes.
        /// </summary>
        /// <param name="pValue"></param>
        public void WriteFloatAsBytes(float pValue)
        {
            byte[] bytes = BitConverter.GetBytes(pValue);
            WriteByte(bytes[0]);
            WriteByte(bytes[1]);
            WriteByte(bytes[2]);
            WriteByte(bytes[3]);
        }

        /// <summary>
        /// Write an uncompressed unsigned 32-bit integer
        /// </summary>
        /// <param name="pValue"></param>
        public void WriteUncompressedUnsignedInteger(UInt32 pValue)
        {
            WriteByte((byte)(pValue & 0xff));
            WriteByte((byte)((pValue >> 8) & 0xff));
            WriteByte((byte)((pValue >> 16) & 0xff));
            WriteByte((byte)((pValue >> 24) & 0xff));
        }

        /// <summary>
        /// Write an unsigned integer. <paramref name="pValue"/> must be an
        /// unsigned 32-bit integer.
        /// </summary>
        /// <param name="pValue"></param>
        public void WriteUnsignedInteger(uint pValue)
        {
            // Each chunk is a 1 flag bit followed by the low 8 bits, least significant chunk
            // first, and a 0 bit ends it. Example: 300 is written as 1,0x2C,1,0x01,0, which is 19
            // bits. Zero is only the single 0 bit.
            while (true)
            {
                if (pValue == 0U)
                {
                    WriteBits(0, 1);
                    break;
                }
                WriteBits(1, 1);
                WriteBits(pValue & 0xff, 8);
                pValue >>= 8;
            }
        }

        /// <summary>
        /// Write an unsigned integer using a variable number of bits.  The bits are
        /// written MSB --> LSB
        /// </summary>
        /// <param name="pValue"></param>
        /// <param name="pBitNumber"></param>
        public void WriteUnsignedIntegerWithVariableBitNumber(uint pValue, byte pBitNumber)
        { 
            for (byte i = 0; i < pBitNumber; ++i)
            {
                // Emits bits MSB first by testing against each power of two. Bits of the value
                // above pBitNumber are never cleared, so such a value writes all ones.
                if (pValue >= (1 << (pBitNumber - 1 - i)))
                {
                    WriteBit(1);
                    pValue -= (uint)(1 << (pBitNumber - 1 - i));
                }
                else
                {
                    WriteBit(0);
                }
            }
        }

        /// <summary>
        /// Same chunked layout as the unsigned form, but it stops only when the remaining value is
        /// pure sign extension (0 or -1) and the last chunk's top bit already carries that sign.
        /// Example: 128 needs a second 0x00 chunk, so it is written as 1,0x80,1,0x00,0.
        /// </summary>
        internal void WriteSignedInteger(int pValue)
        {
            if (pValue == 0)
            {
                WriteBit(0);
                return;
            }

            int value = pValue;
            while (true)
            {
                int i = value & 0xff;
                WriteBit(1);
                WriteBits((uint)i, 8);
                value >>= 8;
                if (value == 0)
                {
                    if ((i & 0x80) == 0)
                    {
                        break;
                    }
                }
                else if (value == -1)
                {
                    if ((i & 0x80) != 0)
                    {
                        break;
                    }
                }
            }
            WriteBit(0);
        }

        /// <summary>
        /// Write an signed integer that's using a variable number of bits.  The bits
        /// are written MSB-->LSB.
        /// </summary>
        /// <param name="pValue"></param>
        /// <param name="pBitNumber"></param>
        public void WriteIntegerWithVariableBitNumber(int pValue, byte pBitNumber)
        {
            // A sign bit and then the magnitude in pBitNumber-1 bits, so pBitNumber counts the
            // sign bit. Math.Abs throws OverflowException for int.MinValue.
            WriteBoolean(pValue < 0);
            WriteUnsignedIntegerWithVariableBitNumber((uint)Math.Abs(pValue), (byte)(pBitNumber - 1));
        }

        /// <summary>
        /// Gets the number of bits used to store an unsigned integer in the
        /// PRC format
        /// </summary>
        /// <param name="pValue"></param>
        /// <returns></returns>
        public byte GetNumberOfBitsUsedToStoreUnsignedInteger(uint pValue)
        {
            // Finds the smallest bit count whose all-ones mask holds the value. Examples: 0 and 1
            // give 1, 2 and 3 give 2, 4 gives 3. The result is never below 1.
            byte i = 1;
            uint cmp = 1;
            while (pValue > cmp)
            {
                cmp <<= 1;
                ++cmp;
                ++i;
            }
            return i;
        }

        /// <summary>
        /// Gets the number of bits used to store an (signed) integer in the PRC
        /// format.
        /// </summary>
        /// <param name="pValue"></param>
        /// <returns></returns>
        public byte GetNumberOfBitsUsedToStoreInteger(int pValue)
        {
            // One bit is added for the sign, and one more once the result goes past 2. Example: 0
            // and 1 give 2, 2 gives 4.
            byte i = (byte)(GetNumberOfBitsUsedToStoreUnsignedInteger((uint)Math.Abs(pValue)) + 1);
            if (i > 2)
                ++i;
            return i;
        }

        /// <summary>
        /// Write a character to the PRC document
        /// </summary>
        /// <param name="pChar"></param>
        public void WriteCharacter(char pChar)
        {
            // Only the low 8 bits of each UTF-16 char are written; higher bits are masked off and
            // lost.
            WriteBits(pChar & 0xFFu, 8);
        }

        /// <summary>
        /// Write a string to the document
        /// </summary>
        /// <param name="pString"></param>
        public void WriteString(String pString)
        {
            if (pString == null)
            {
                WriteBit(0);
                return;
            }
            WriteBit(1);
            // The length counts chars, so it matches the one byte written per char. A null string
            // differs from an empty one: null writes only the 0 bit, and empty writes 1 then a
            // zero length.
            WriteUnsignedInteger((uint)pString.Length);
            foreach (char ch in pString)
            {
                WriteCharacter(ch);
            }
        }

        /// <summary>
        /// Write a boolean to the document
        /// </summary>
        /// <param name="pBool"></param>
        internal void WriteBoolean(bool pBool)
        {
            WriteBit(pBool ? 1U : 0U);
        }

        /// <summary>
        /// Write a three-dimensional vector to the document
        /// </summary>
        /// <param name="pPoint"></param>
        internal void WriteECPoint(BBVector3 pPoint)
        {
            WriteDouble(pPoint.X);
            WriteDouble(pPoint.Y);
            WriteDouble(pPoint.Z);
        }

        /// <summary>
        /// Write a double value to the PRC stream
        /// </summary>
        /// <param name="pValue"></param>
        internal void WriteDouble(double pValue)
        {
            // The value is first matched to an entry of the shared frequent-double table. The
            // entry's code is written MSB first, then the sign, then, if needed, the mantissa
            // bytes packed against bytes already written.
            PRCIEEE754_Double n = new PRCIEEE754_Double();
            n.d = pValue;
            DoubleInfo info = new DoubleInfo(pValue);
            PRCCodageOfFrequentDoubleOrExponent tmp = new PRCCodageOfFrequentDoubleOrExponent();
            tmp.u2uod.Value = pValue;
            // Returns the first table entry with the same exponent. The writer does not check for
            // -1; a value with no such entry fails on the index.
            int sdeIndex = getIndexBestCompIntervall(tmp);
            
            // Type 0 entries stand for exact frequent values. The scan moves past them until one
            // equals |pValue| or a non-Type-0 entry is reached, which then supplies the exponent
            // code.
            while (PRCReader.PRCcofde[sdeIndex].Type == 0)
            {
                if (Math.Abs(pValue) == PRCReader.PRCcofde[sdeIndex].u2uod.Value)
                {
                    break;
                }
                ++sdeIndex;
            }
            var sde = PRCReader.PRCcofde[sdeIndex];
            for (int i = 1 << (sde.NumberOfBits - 1); i >= 1; i >>= 1)
            {
                WriteBit((sde.Bits & i) != 0 ? 1U : 0U);
            }

            // Zero is coded by its table entry alone, with no sign bit.
            if (pValue == 0d)
            {
                return;
            }

            WriteBit(info.IsNegative ? 1U : 0U);
            // An exact frequent value needs nothing past its sign.
            if (sde.Type == 0)
            {
                return;
            }

            // A zero mantissa, such as a power of two, is flagged with one 0 bit and no mantissa
            // bytes.
            if (info.Mantissa == 0)
            {
                WriteBit(0);
                return;
            }

            WriteBit(1);
            // The low 4 bits of b6 are the top 4 mantissa bits next to the exponent. The rest of
            // the mantissa follows as bytes 5 down to 0.
            WriteBits(n.b6 & 15U, 4);
            int index2 = 5;
            int index1 = index2;
            int index0 = 0;

            int tmp_index = index0;
            bool needExtra = (n.GetByteAt(tmp_index) != n.GetByteAt(tmp_index + 1));
            byte b = n.GetByteAt(0);
            ++tmp_index;
            // Skips a run of equal low bytes; when the run from byte 1 upward is longer than one,
            // the loop below stops before it and the tail is written as a short code.
            while (n.GetByteAt(tmp_index) == n.GetByteAt(tmp_index + 1))
            {
                ++tmp_index;
            }
            int byteIndex;

            for (; index1 >= tmp_index; --index1)
            {
                if (index1 != index2)
                {
                    // A byte equal to one already written in this value is coded as a 0 bit and a
                    // 3-bit back-reference instead of 9 bits.
                    byteIndex = n.SearchByte(n.GetByteAt(index1), index1 + 1, index2 - index1);
                    if (byteIndex != -1)
                    {
                        WriteBit(0);
                        WriteBits((uint)byteIndex, 3);
                        continue;
                    }
                }
                WriteBit(1);
                WriteByte(n.GetByteAt(index1));
            }

            // The remaining low bytes repeat, so a 3-bit code stands for them: 6 when byte 0
            // differs and must follow as 8 bits, 0 when it does not.
            if (index0 + 1 < tmp_index)
            {
                if (needExtra)
                {
                    WriteBit(0);
                    WriteBits(6, 3);
                    WriteBits(b, 8);
                    return;
                }
                WriteBit(0);
                WriteBits(0, 3);
                return;
            }

            if ((byteIndex = n.SearchByte(n.GetByteAt(index1), index1 + 1, index2 - index1)) != -1)
            {
                WriteBit(0);
                WriteBits((uint)byteIndex, 3);
                return;
            }

            WriteBit(1);
            WriteBits(n.GetByteAt(index1), 8);
        }


        private int getExponentOfDouble(double pVal)
        {
            byte[] data = BitConverter.GetBytes(pVal);
            ulong n = BitConverter.ToUInt64(data, 0);
            int result = (int)((n & 0x7ff0000000000000) >> 52) - 0x3ff;
            return result;
        }

        private int getIndexBestCompIntervall(PRCCodageOfFrequentDoubleOrExponent pVal)
        {
            var exp = getExponentOfDouble(pVal.u2uod.Value);
            // The bound 2077 must stay equal to the size of PRCReader.PRCcofde, or the scan reads
            // past the table or misses entries.
            for (int i = 0; i < 2077; ++i)
            {
                PRCCodageOfFrequentDoubleOrExponent cod = PRCReader.PRCcofde[i];
                if (getExponentOfDouble(cod.u2uod.Value) == exp)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Write a string to the PRC document.  We'll choose whether or not to
        /// compress the string based on the last string we wrote.
        /// </summary>
        /// <param name="pString"></param>
        internal void WriteCompressedString(string pString)
        {
            // Repeating the previous string costs one bit. m_LastString begins null, so a first
            // null string is written as a repeat.
            if (pString == m_LastString)
            {
                WriteBoolean(true);
            }
            else
            {
                WriteBoolean(false);
                WriteString(pString);
                m_LastString = pString;
            }
        }

        /// <summary>
        /// Write some graphics data to the PRC document.  It will be compressed
        /// if possible.
        /// </summary>
        /// <param name="pGraphicsData"></param>
        internal void WriteGraphicsData(PRCGraphicsData pGraphicsData)
        {
            // Uses the == of PRCGraphicsData, which is not shown. The starting sentinel keeps the
            // first real record from being written as a repeat.
            if (pGraphicsData == m_LastGraphicsData)
            {
                WriteBoolean(true);
                return;
            }

            m_LastGraphicsData = pGraphicsData;
            WriteBoolean(false);
            pGraphicsData.Write(this);
        }

        /// <summary>
        /// Generate a Huffman tree for the provided values and write them.
        /// </summary>
        /// <param name="pValues"></param>
        internal void CompressAndWriteIntegers(int[] pValues)
        {
            // The bit width of each value goes first as a 6-bit Huffman-coded byte array, then
            // each value in exactly that width; both arrays must agree.
            byte[] arr = new byte[pValues.Length];
            for (int i = 0; i < pValues.Length; ++i)
                arr[i] = GetNumberOfBitsUsedToStoreInteger(pValues[i]);
            CompressAndWriteUnsignedChars(arr, 6U);

            for (int i = 0; i < pValues.Length; ++i)
                WriteIntegerWithVariableBitNumber(pValues[i], arr[i]);
        }

        /// <summary>
        /// Generate a Huffman tree for the provided values and then write both
        /// the values and the tree.
        /// </summary>
        /// <param name="pValues"></param>
        /// <param name="pBitNumber"></param>
        internal void CompressAndWriteUnsignedChars(byte[] pValues, uint pBitNumber)
        {
            // Arrays of 5 or fewer entries are never compressed; the flag bit tells the reader
            // which layout follows.
            bool compressed = pValues.Length > 5;
            WriteBoolean(compressed);
            CompressAndWriteUnsignedChars(pValues, pBitNumber, compressed);
        }

        /// <summary>
        /// Write the supplied bytes.  If <paramref name="pCompress"/> is true,
        /// they will be compressed.
        /// </summary>
        /// <param name="pValues"></param>
        /// <param name="pBitNumber"></param>
        /// <param name="pCompress"></param>
        internal void CompressAndWriteUnsignedChars(byte[] pValues, uint pBitNumber, bool pCompress)
        {
            if (pCompress)
            {
                uint remainder;
                MemoryStream stream = EncodeValues(pValues, pBitNumber, out remainder);

                byte[] data = stream.ToArray();
                // The encoded length is given in 32-bit words, rounded up. Example: 9 bytes gives
                // 3.
                uint buffLen = (uint)data.Length / 4;
                if (data.Length % 4 > 0)
                    ++buffLen;
                WriteUnsignedInteger(buffLen);

                for (int i = 0; i < data.Length; ++i)
                    WriteByte(PRCReader.ReverseBits(data[i]));

                // Adds the padding bits to the count of unused bits; with a length already a
                // multiple of 4 nothing is added. The final value written tells the reader how many
                // bits of the last word are valid.
                remainder += (uint)((((4 - (data.Length % 4)) % 4) * 8));
                // Pads with zero bytes to the next 32-bit word; no padding when the length is
                // already a multiple of 4.
                for (int i = data.Length % 4; i > 0 && i < 4; ++i)
                    WriteByte(0);

                WriteUnsignedInteger(32 - remainder);
            }
            else
            {
                WriteUnsignedInteger((uint)pValues.Length);
                WriteBytes(pValues);
            }
        }

        /// <summary>
        /// Write a series of shorts.  They are flagged as compressed when there
        /// are more than five of them.
        /// </summary>
        /// <param name="pValues"></param>
        /// <param name="pBitNumber"></param>
        internal void CompressAndWriteUnsignedShorts(short[] pValues, uint pBitNumber)
        {
            bool compressed = pValues.Length > 5;
            WriteBoolean(compressed);
            CompressAndWriteUnsignedShorts(pValues, pBitNumber, compressed);
        }


        /// <summary>
        /// Write a series of shorts uncompressed.  Compression of short integers
        /// is not supported.
        /// </summary>
        /// <param name="pValues"></param>
        /// <param name="pBitNumber"></param>
        /// <param name="pCompress"></param>
        internal void CompressAndWriteUnsignedShorts(short[] pValues, uint pBitNumber, bool pCompress)
        {
            if (pCompress)
            {
                // Callers must keep short arrays at 5 entries or fewer, or pass false, because
                // pCompress true always throws.
                throw new NotSupportedException();
            }

            WriteUnsignedInteger((uint)pValues.Length);
            for (int i = 0; i < pValues.Length; ++i)
            {
                WriteByte((byte)(pValues[i] & 0xff));
                // Each short is written as two bytes, low byte first.
                WriteByte((byte)((pValues[i] & 0xff00) >> 8));
            }
        }

        /// <summary>
        /// Compress and write unsigned integers
        /// </summary>
        /// <param name="pValues"></param>
        internal void CompressAndWriteUnsignedIntegers(int[] pValues)
        {
            bool compressed = pValues.Length > 5;
            WriteBoolean(compressed);
            CompressAndWriteUnsignedIntegers(pValues, compressed);
        }

        /// <summary>
        /// Write a series of unsigned integers to the PRC document and optionally
        /// compress them using Huffman encoding.
        /// </summary>
        /// <param name="pValues"></param>
        /// <param name="pCompress"></param>
        internal void CompressAndWriteUnsignedIntegers(int[] pValues, bool pCompress)
        {
            // The first value is stored directly. Each later value is stored as its difference
            // from the previous one, and arr holds the change in bit width from step to step, so
            // small steady increments encode well.
            byte[] arr = new byte[pValues.Length];
            if (pValues.Length > 0)
            {
                arr[0] = (byte)(GetNumberOfBitsUsedToStoreUnsignedInteger((uint)Math.Abs(pValues[0])) + 1);
                if (pValues[0] == 0)
                {
                    // A zero first value takes one bit and no sign bit.
                    arr[0] = 1;
                }
                byte n = arr[0];
                for (int i = 1; i < pValues.Length; ++i)
                {
                    int tmpValue = (pValues[i] - pValues[i - 1]);
                    int n3 = GetNumberOfBitsUsedToStoreUnsignedInteger((uint)Math.Abs(tmpValue)) + 1;
                    // A negative width change wraps into a byte here. It is sign-extended again
                    // below to get back the running width.
                    arr[i] = (byte)(n3 - n);
                    n = (byte)n3;
                }
            }
            CompressAndWriteUnsignedChars(arr, 6U, pCompress);

            if (pValues.Length > 0)
            {
                if (arr[0] == 1)
                {
                    // A width of 1 only occurs for zero, so the unsigned form writes a single 0
                    // bit.
                    WriteUnsignedIntegerWithVariableBitNumber((uint)pValues[0], arr[0]);
                }
                else
                {
                    WriteIntegerWithVariableBitNumber(pValues[0], arr[0]);
                }

                byte n = arr[0];
                for (int i = 1; i < pValues.Length; ++i)
                {
                    int tmp = arr[i];
                    if ((tmp & 0x80) > 0)
                    {
                        // Sign-extends the stored width change, so 0xFF means a width one smaller
                        // than the previous one.
                        tmp = tmp << 24 >> 24;
                    }

                    n = (byte)(n + tmp);
                    int tmpValue = pValues[i] - pValues[i - 1];
                    WriteIntegerWithVariableBitNumber(tmpValue, n);
                }
            }
        }

        private MemoryStream EncodeValues(byte[] pValues, uint pBitNumber, out uint pRemainder)
        {
            HuffmanTree tree = new HuffmanTree(pValues);
            // The starting capacity is only a hint; the MemoryStream grows as needed.
            MemoryStream stream = new MemoryStream(((pValues.Length % 4) * 4) + 4);
            HuffmanWriter writer = new HuffmanWriter(stream, (int)pBitNumber);
            writer.WriteTreeAndCharArray(pValues, tree);
            // Remainder is read before Close, because Close may change or flush the writer's
            // state.
            pRemainder = writer.Remainder;
            writer.Close();
            return stream;
        }
    }
}
