/*
 * Decodes values from a byte array produced by an adaptive arithmetic coder that keeps a 16-bit
 * interval in mMin and mMax. init packs the bytes into 32-bit words, and every value read goes
 * through Decode_DiffBit. That method peeks 16 code bits, asks the shared ContextManager which
 * symbol they fall in, narrows the interval and updates that context's frequencies, and only then
 * advances the bit position. Plain values are built from ReadU8 in context 0, while the
 * ReadCompressed methods use a per-context model and read a raw value when the escape symbol 0
 * comes out. The ContextManager must see the same symbols in the same order as the writer did, so
 * values must be read in exactly the order they were written.
 */
using System;
using System.Text;
using System.IO;
namespace Mirilix.Core.NORTEVEX.U3D.Blocks.Compression {
    public class BitStreamRead {
        private ContextManager mContextManager;
        /// <summary>
        /// Upper bound of the current code interval; it starts at 65535 and mMin at its default 0,
        /// so the first interval spans all 16-bit values.
        /// </summary>
        private uint mMax;
        private uint mMin;
        /// <summary>
        /// 16-bit code value peeked by Decode_DiffBit: one bit, then 15 more after skipping the
        /// pending bits counted in mBits.
        /// </summary>
        private uint mValue;
        /// <summary>
        /// Number of pending underflow bits recorded during renormalization; they are skipped on
        /// the next peek and consumed together with the next shift.
        /// </summary>
        private uint mBits;
        /// <summary>
        /// Input as 32-bit words in little-endian order; a final partial word holds the leftover
        /// bytes in its low bytes.
        /// </summary>
        private uint[] mData;
        private int mDataLength;
        /// <summary>
        /// Index of the word held in mNextBits; mCurrentBits holds the word after it, so a 15-bit
        /// read can span a word boundary.
        /// </summary>
        private uint mPointer;
        private uint mCurrentBits;
        private uint mNextBits;
        /// <summary>
        /// Bit offset inside mNextBits, consumed from the least significant bit upward and kept
        /// below 32 by the LoadBuffer calls.
        /// </summary>
        private int mBitsUsed;
        public BitStreamRead(byte[] data, ContextManager pContextManager) {
            this.mContextManager = pContextManager;
            this.mMax = 65535;
            init(data);
        }
        ~BitStreamRead() {
        }

        /// <summary>
        /// Packs the bytes four at a time with BinaryReader, which reads little-endian, and puts
        /// any remaining 1 to 3 bytes into the low bytes of one extra word.
        /// </summary>
        private void init(byte[] a) {
            using (BinaryReader tBr = new BinaryReader(new MemoryStream(a))) {
                // For 6 bytes, tIntArrayLength is 1 and tLeftOver 2, so mData gets two words, the
                // second holding bytes 4 and 5 in bits 0 to 15; an empty array gives mDataLength
                // 0, and both buffers then stay zero.
                int tLeftOver = a.Length % 4;
                int tIntArrayLength = a.Length / 4;
                mDataLength = tIntArrayLength + (tLeftOver > 0 ? 1 : 0);
                mData = new uint[mDataLength];
                for (int i = 0; i < tIntArrayLength; i++) {
                    mData[i] = tBr.ReadUInt32();
                }
                if (tLeftOver > 0) {
                    UInt32 tRtn = 0u;
                    for (int i = 0; i < tLeftOver; i++) {
                        tRtn += ((UInt32)tBr.ReadByte()) << (8 * i);
                    }
                    mData[tIntArrayLength] = tRtn;
                }
                tBr.Close();
            }
            // Reading starts at bit 0 of word 0, with both word buffers filled.
            mPointer = 0;
            mBitsUsed = 0;
            SeekPointer();
        }

        /// <summary>
        /// Decodes a symbol in context 0; the writer's coder stores each byte as its value plus
        /// one, so 1 is subtracted before the nibble mapping.
        /// </summary>
        public byte ReadU8() {
            UInt32 tSymbol = 0;
            Decode_DiffBit(0, out tSymbol);
            tSymbol--;
            // Applies the same Swap8 nibble mapping as BitStreamWrite.WriteU8: the mapped low
            // nibble goes to the high position and the mapped high nibble to the low one.
            tSymbol = (U3DConstants.Swap8[tSymbol & 15] << 4) | (U3DConstants.Swap8[tSymbol >> 4]);
            return (byte)tSymbol;
        }

        /// <summary>
        /// Reads pCount bytes one after another; a count of 0 returns an empty array.
        /// </summary>
        public byte[] ReadU8(UInt32 pCount) {
            byte[] tBytes = new byte[pCount];
            for (int i = 0; i < (UInt32)pCount; i++) {
                tBytes[i] = this.ReadU8();
            }
            return tBytes;
        }

        /// <summary>
        /// Little-endian: the first byte is the low byte, so 0x34 followed by 0x12 gives 0x1234.
        /// </summary>
        public UInt16 ReadU16() {
            UInt16 tRtn = 0;

            byte tByte1 = ReadU8();
            byte tByte2 = ReadU8();
            tRtn = tByte1;
            tRtn |= (UInt16)(tByte2 << 8);
            return tRtn;
        }

        /// <summary>
        /// The low 16 bits come first, in the order the writer's WriteU32 emits them.
        /// </summary>
        public uint ReadU32() {
            uint tRtn = 0;
            UInt16 tWord1 = this.ReadU16();
            UInt16 tWord2 = this.ReadU16();
            tRtn = tWord1;
            tRtn |= (uint)(tWord2 << 16);
            return tRtn;
        }

        /// <summary>
        /// The low 32 bits come first; casting to ulong before the shift keeps the high word from
        /// being lost.
        /// </summary>
        public UInt64 ReadU64() {
            uint tWord1 = ReadU32();
            uint tWord2 = ReadU32();
            ulong tRtn = tWord1;
            tRtn |= (ulong)((ulong)tWord2 << 32);
            return tRtn; ;
        }

        /// <summary>
        /// Same bit layout as ReadU32, reinterpreted as signed, so a stored 0xFFFFFFFF reads back
        /// as -1.
        /// </summary>
        public Int32 ReadI32() {
            Int32 tRtn = 0;
            uint tWord1 = this.ReadU16();
            uint tWord2 = this.ReadU16();
            tRtn = (Int32)(tWord1 | (tWord2 << 16));
            return tRtn;
        }

        /// <summary>
        /// Collects the four decoded bytes in stream order and lets BitConverter reinterpret them
        /// as an IEEE single; the round trip through UInt32 and GetBytes leaves the bytes
        /// unchanged.
        /// </summary>
        public float ReadF32() {
            Byte[] tByteArray = new Byte[4];
            tByteArray[0] = ReadU8();
            tByteArray[1] = ReadU8();
            tByteArray[2] = ReadU8();
            tByteArray[3] = ReadU8();
            UInt32 tValue = System.BitConverter.ToUInt32(tByteArray, 0);
            float tReturnValue = System.BitConverter.ToSingle(System.BitConverter.GetBytes(tValue), 0);
            return tReturnValue;
        }

        /// <summary>
        /// Same as ReadF32, with eight bytes and an IEEE double.
        /// </summary>
        public double ReadF64() {
            Byte[] tByteArray = new Byte[8];
            tByteArray[0] = ReadU8();
            tByteArray[1] = ReadU8();
            tByteArray[2] = ReadU8();
            tByteArray[3] = ReadU8();
            tByteArray[4] = ReadU8();
            tByteArray[5] = ReadU8();
            tByteArray[6] = ReadU8();
            tByteArray[7] = ReadU8();
            UInt64 tValue = System.BitConverter.ToUInt64(tByteArray, 0);
            double tReturnValue = System.BitConverter.ToDouble(System.BitConverter.GetBytes(tValue), 0);
            return tReturnValue;
        }

        /// <summary>
        /// Reads count bytes and decodes them as UTF-8, so the string can hold fewer than count
        /// characters.
        /// </summary>
        internal string ReadChars(UInt16 count) {
            byte[] tBytes = ReadU8(count);
            string tString = System.Text.Encoding.UTF8.GetString(tBytes);
            return tString;
        }

        /// <summary>
        /// Contexts 1 to 17406 use the adaptive model; 0 and anything from 17407 up are read as a
        /// raw ReadU32. A decoded symbol s other than 0 stands for the value s - 1. Symbol 0 is the
        /// escape for a value this context has not seen yet: the value follows raw, and value + 1
        /// is added to the context so that it can be coded directly next time. For example, the
        /// first 7 in context 5 arrives as escape plus raw 7 and registers 8, and a later 7 decodes
        /// as symbol 8.
        /// </summary>
        public uint ReadCompressedU32(uint context) {
            uint tRtn = 0;

            if (0 != context && 17407u > context) {
                Decode_DiffBit(context, out tRtn);
                if (0 != tRtn) {
                    return (UInt32)tRtn - 1;
                }
                uint tValue = ReadU32();
                mContextManager.AddSymbol(context, tValue + 1);
                return tValue;
            }
            return ReadU32();
        }

        /// <summary>
        /// Same scheme as ReadCompressedU32, with a raw 16-bit fallback.
        /// </summary>
        public UInt16 ReadCompressedU16(uint context) {
            UInt32 tRtn = 0;

            if (0 != context && 17407u > context) {
                Decode_DiffBit(context, out tRtn);
                if (0 != tRtn) {
                    return (UInt16)(tRtn - 1);
                }
                ushort tValue = ReadU16();
                mContextManager.AddSymbol(context, tValue + 1u);
                return tValue;
            }
            return this.ReadU16();
        }

        /// <summary>
        /// Same scheme as ReadCompressedU32, with a raw 8-bit fallback.
        /// </summary>
        public byte ReadCompressedU8(uint context) {
            UInt32 tRtn = 0;

            if (0 != context && 17407u > context) {
                Decode_DiffBit(context, out tRtn);
                if (0 != tRtn) {
                    return (byte)(tRtn - 1u);
                }
                byte tValue = ReadU8();
                mContextManager.AddSymbol(context, tValue + 1u);
                return tValue;
            }
            return ReadU8();
        }

        #region Private Methods
        /// <summary>
        /// Moves to the start of the next word when some bits of the current one have been read; at
        /// offset 0 it does nothing.
        /// </summary>
        public void AlignTo4Byte() {
            if (mBitsUsed > 0) {
                mBitsUsed = 0;
                LoadBuffer();
            }
        }
        /// <summary>
        /// Decodes one symbol in context a and returns it in b. The position is saved first because
        /// the 16 code bits are only peeked. After the interval is narrowed and renormalized, the
        /// stream advances by exactly the number of bits shifted out, which keeps the reader in
        /// step with the encoder's output.
        /// </summary>
        private void Decode_DiffBit(uint a, out uint b) {
            UInt32 tSavedPointer = (UInt32)((mPointer << 5) + this.mBitsUsed);
            // The first code bit is taken directly. The mBits pending bits after it are skipped,
            // because the encoder writes them as inverses of that bit. Then 15 more bits complete
            // the value.
            this.Decode_Bit(out this.mValue);
            mBitsUsed += (int)this.mBits;
            while (mBitsUsed >= 32) {
                mBitsUsed -= 32;
                this.LoadBuffer();
            }
            UInt32 tBits = 0;
            this.Decode_15Bit(out tBits);
            mValue = (mValue << 15) | tBits;
            // Restores the saved position, so the peeked bits are consumed only through
            // tShiftCount below.
            this.SeekPointer((UInt32)tSavedPointer);
            // Contexts 1 to 1024 are passed to the ContextManager with this flag set; context 0
            // and higher contexts are passed without it.
            bool tIsBinary = a <= 1024 && a != 0;
            uint tTotalSymFreq = mContextManager.GetTotalSymbolFrequency(tIsBinary, a);
            uint tRange = mMax + 1u - mMin;
            // Maps the code value onto the cumulative-frequency scale. With mMin 0, mMax 65535, a
            // total of 2 and mValue 0x8000: ((0x8001 * 2) - 1) / 65536 = 1.
            uint tScaledValue = (uint)((((uint)(mValue - mMin + 1u) * (uint)(tTotalSymFreq)) - 1) / tRange);
            uint tSymbol = mContextManager.GetSymbolFromFrequency(tIsBinary, a, tScaledValue);
            uint tCurrentSymbolCumFreq = mContextManager.GetCumulativeSymbolFrequency(tIsBinary, a, tSymbol);
            uint tSymbolFreq = mContextManager.GetSymbolFrequency(tIsBinary, a, tSymbol);
            uint tOldMin = mMin;
            uint tOldMax = mMax;
            int tShiftCount = 0;
            // New interval bounds for the chosen symbol, computed from the old mMin and tRange the
            // same way the encoder computes them.
            tOldMax = tOldMin - 1 + (tRange * (tCurrentSymbolCumFreq + tSymbolFreq)) / tTotalSymFreq;
            tOldMin += (tRange * tCurrentSymbolCumFreq) / tTotalSymFreq;
            // The model is updated after the interval is computed, as the encoder does, so the
            // next symbol is decoded with the updated frequencies.
            mContextManager.AddSymbol(a, tSymbol);
            // Compares bits 12 to 15 of both bounds so that up to four equal leading bits are
            // shifted out at once. A mask of 1 means the top three bits agree, 2 or 3 the top two,
            // 4 to 7 only the top one, and 8 or more means no shift. Example: mMin 0x3000 and mMax
            // 0x3FFF both give 3, so the mask is 0, and after a shift of 4 the bounds become
            // 0x0000 and 0xFFFF.
            UInt32 tDifferenceMask = (tOldMin >> 12) ^ (tOldMax >> 12);
            switch (tDifferenceMask & 0x0F) {
                case 0x0:
                tOldMin = ((tOldMin & 0x0FFF) << 4);
                tOldMax = ((tOldMax & 0x0FFF) << 4) | 0x0F;
                tShiftCount = 4;
                break;

                case 0x01:
                tOldMin = ((tOldMin & 0x1FFF) << 3);
                tOldMax = ((tOldMax & 0x1FFF) << 3) | 0x07;
                tShiftCount = 3;
                break;

                case 0x02:
                case 0x03:
                tOldMin = ((tOldMin & 0x3FFF) << 2);
                tOldMax = ((tOldMax & 0x3FFF) << 2) | 0x03;
                tShiftCount = 2;
                break;


                case 0x04:
                case 0x05:
                case 0x06:
                case 0x07:
                tOldMin = (tOldMin & 0x7FFF) << 1;
                tOldMax = ((tOldMax & 0x7FFF) << 1) | 0x0001;
                tShiftCount = 1;
                break;
                default:
                tOldMin = tOldMin & 0xFFFF;
                tOldMax = tOldMax & 0xFFFF;
                break;
            }
            UInt32 tMask = (uint)0x8000 & tOldMin;
            UInt32 tMaskTwo = (uint)0x8000 & tOldMax;
            // Keeps shifting while bit 15 is equal in both bounds; each shift fills mMax from the
            // bottom with a 1 and mMin with a 0.
            while ((tMask | tMaskTwo) == 0 || (tMask == 0x8000 && tMaskTwo == 0x8000)) {
                tOldMin = ((tOldMin & 0x7FFF) << 1);
                tOldMax = ((tOldMax & 0x7FFF) << 1) | 0x0001;
                tMask = (uint)0x8000 & tOldMin;
                tMaskTwo = (uint)0x8000 & tOldMax;
                tShiftCount++;
            }
            uint tMinTopBit = tMask;
            uint tMaxTopBit = tMaskTwo;
            // When any bit was shifted out, the pending underflow bits follow it in the stream, so
            // they are consumed as well and the count is cleared.
            if (0 < tShiftCount) {
                tShiftCount += (int)mBits;
                mBits = 0;
            }
            tMask = 0x4000 & tOldMin;
            tMaskTwo = 0x4000 & tOldMax;
            uint tBitsOutstanding = 0;
            // Underflow: while bit 14 is set in mMin and clear in mMax, that bit is dropped from
            // both and counted in mBits. Those stream bits are skipped on the next peek instead of
            // being consumed now.
            while (tMask == 0x4000 && tMaskTwo == 0) {
                tOldMin &= 0x3FFF;
                tOldMax &= 0x3FFF;
                tOldMin += tOldMin;
                tOldMax += tOldMax;
                tOldMax |= 0x0001;
                tMask = (uint)0x4000 & tOldMin;
                tMaskTwo = (uint)0x4000 & tOldMax;
                tBitsOutstanding++;
            }
            mBits += tBitsOutstanding;
            // Puts back bit 15 of each bound, which the underflow loop masked off.
            tOldMin |= tMinTopBit;
            tOldMax |= tMaxTopBit;
            mMin = tOldMin;
            mMax = tOldMax;
            // Advances the stream by the bits shifted out plus any pending bits consumed above.
            mBitsUsed += tShiftCount;
            while (mBitsUsed >= 32) {
                mBitsUsed -= 32;
                this.LoadBuffer();
            }
            b = tSymbol;
        }

        /// <summary>
        /// Takes the bit at offset mBitsUsed of the current word, least significant first.
        /// </summary>
        private void Decode_Bit(out uint value) {
            value = mNextBits >> (int)mBitsUsed;
            value &= 0x0001;
            ++mBitsUsed;
            if (mBitsUsed >= 32) {
                mBitsUsed -= 32;
                this.LoadBuffer();
            }
        }

        /// <summary>
        /// Reads 15 bits starting at mBitsUsed. Above offset 17, fewer than 15 bits remain in
        /// mNextBits, so the low bits of mCurrentBits are placed above them.
        /// </summary>
        private void Decode_15Bit(out uint b) {
            b = mNextBits >> (int)mBitsUsed;

            if (mBitsUsed > 17) {
                b = b | (mCurrentBits << (int)(32 - mBitsUsed));
            }
            // Doubling moves the 15 bits to bits 1 to 15. The four nibbles of that 16-bit value
            // then swap positions end for end, each mapped through Swap8.
            b = b + b;
            b = U3DConstants.Swap8[(b >> 12) & 0xF] | U3DConstants.Swap8[(b >> 8) & 0xF] << 4 |
                      U3DConstants.Swap8[(b >> 4) & 0xF] << 8 | U3DConstants.Swap8[b & 0xF] << 12;
            mBitsUsed += 15;
            if (mBitsUsed >= 32) {
                mBitsUsed -= 32;
                this.LoadBuffer();
            }
        }

        /// <summary>
        /// Advances one word. At the last word the following buffer reads as 0, and past the end
        /// both buffers are 0, so reads beyond the data yield zero bits.
        /// </summary>
        private void LoadBuffer() {
            ++mPointer;
            uint tCurrentPointer = mPointer + 1;
            if (mDataLength > tCurrentPointer) {
                mNextBits = mData[mPointer];
                mCurrentBits = mData[tCurrentPointer];
            } else {
                if (mDataLength > mPointer) {
                    mNextBits = mData[mPointer];
                    mCurrentBits = 0;
                } else {
                    mNextBits = 0;
                    mCurrentBits = 0;
                }
            }
        }

        /// <summary>
        /// a is an absolute bit position: 70 becomes word 2, bit offset 6.
        /// </summary>
        private void SeekPointer(uint a) {
            mPointer = a >> 5;
            mBitsUsed = (int)a & 31;
            SeekPointer();
        }

        /// <summary>
        /// Refills both buffers for mPointer without moving it, with the same end-of-data handling
        /// as LoadBuffer.
        /// </summary>
        private void SeekPointer() {
            uint tCurrentPointer = mPointer + 1;
            if (mDataLength > tCurrentPointer) {
                mNextBits = mData[mPointer];
                mCurrentBits = mData[tCurrentPointer];
            } else {
                if (mDataLength > mPointer) {
                    this.mNextBits = mData[mPointer];
                    this.mCurrentBits = 0;
                } else {
                    this.mNextBits = 0;
                    this.mCurrentBits = 0;
                }
            }
        }
        #endregion

    }
}
