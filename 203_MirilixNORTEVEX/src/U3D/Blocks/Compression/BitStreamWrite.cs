/*
 * Encodes values into a growing array of 32-bit words with the adaptive arithmetic coder that
 * BitStreamRead decodes, keeping a 16-bit interval in mMin and mMax and using the shared
 * ContextManager's frequency tables. Plain writes go byte by byte through context 0 via WriteU8.
 * The compressed writes code one symbol per context and add an escape plus a raw value the first
 * time a value appears. Bits are written least significant first into mCurrentBits and moved into
 * mData word by word by LoadBuffer, and GetDataBlock ends the stream after the last write.
 */
using System;
using System.Text;
using System.IO;
namespace Mirilix.NORTEVEX.U3D.Blocks.Compression {
    public class BitStreamWrite {
        private ContextManager mContextManager;
        private uint mMax;
        private uint mMin;
        private uint mBits;
        /// <summary>
        /// Set by any compressed write; GetDataBlock then appends a raw zero U32 before aligning.
        /// </summary>
        private bool mCompressed = false;
        private UInt32[] mData;
        /// <summary>
        /// Initial capacity of mData in words, and the step by which LoadBuffer grows it.
        /// </summary>
        private int mLength = 9208;
        private int mPointer;
        /// <summary>
        /// Word being filled at mPointer; mNextBits holds the word after it.
        /// </summary>
        private uint mCurrentBits;
        private uint mNextBits;
        private int mBitsUsed;
        public BitStreamWrite(ContextManager pContextManager) {
            this.mContextManager = pContextManager;
            this.mMax = 65535;
            mData = new UInt32[mLength];
            mCompressed = false;
        }
        ~BitStreamWrite() {
        }

        /// <summary>
        /// Applies the same Swap8 nibble mapping that BitStreamRead.ReadU8 applies and codes the
        /// result in context 0; the escape flag from Encode_DiffBit is not used here.
        /// </summary>
        public void WriteU8(byte uValue) {
            bool tNew = false;
            uint tValue = uValue;
            tValue = (U3DConstants.Swap8[tValue & 15] << 4) | (U3DConstants.Swap8[tValue >> 4]);
            Encode_DiffBit(0, tValue, out tNew);
        }

        /// <summary>
        /// Low byte first: 0x1234 is written as 0x34 then 0x12, the order ReadU16 reads.
        /// </summary>
        public void WriteU16(UInt16 uValue) {
            WriteU8((byte)(0x00FF & uValue));
            WriteU8((byte)(0x00FF & (uValue >> 8)));
        }

        public void WriteU32(uint uValue) {
            WriteU16((ushort)(0x0000FFFF & uValue));
            WriteU16((ushort)(0x0000FFFF & (uValue >> 16)));
        }

        public void WriteU64(ulong uValue) {
            WriteU32((uint)(0x00000000FFFFFFFF & uValue));
            WriteU32((uint)(0x00000000FFFFFFFF & (uValue >> 32)));
        }

        /// <summary>
        /// Writes the two's complement bits unchanged, so -1 goes out as 0xFFFFFFFF.
        /// </summary>
        public void Writel32(int iValue) {
            WriteU32((uint)iValue);
        }

        /// <summary>
        /// Writes the IEEE single bit pattern as a U32.
        /// </summary>
        public void WriteF32(float fValue) {
            UInt32 tValue = System.BitConverter.ToUInt32(System.BitConverter.GetBytes(fValue), 0);
            WriteU32(tValue);
        }

        /// <summary>
        /// Contexts 1 to 17406 code the value adaptively, and all others write it raw. When
        /// Encode_DiffBit reports an escape, the raw value follows and value + 1 is registered, in
        /// the same order that ReadCompressedU32 reads them.
        /// </summary>
        public void WriteCompressedU32(uint context, uint uValue) {
            mCompressed = true;
            bool tNew = false;
            if (0 != context && 17407u > context) {
                Encode_DiffBit(context, uValue, out tNew);
                if (tNew) {
                    this.WriteU32(uValue);
                    mContextManager.AddSymbol(context, uValue + 1u);
                }
            } else {
                WriteU32(uValue);
            }
        }

        /// <summary>
        /// Same scheme as WriteCompressedU32, with a raw 16-bit value.
        /// </summary>
        public void WriteCompressedUl6(uint context, UInt16 uValue) {
            mCompressed = true;
            bool tNew = false;

            if (0 != context && 17407u > context) {
                Encode_DiffBit(context, uValue, out tNew);
                if (tNew) {
                    this.WriteU16(uValue);
                    mContextManager.AddSymbol(context, uValue + 1u);
                }
            } else {
                this.WriteU16(uValue);
            }
        }

        /// <summary>
        /// Same scheme as WriteCompressedU32, with a raw 8-bit value.
        /// </summary>
        public void WriteCompressedU8(uint context, byte uValue) {
            mCompressed = true;
            bool tNew = false;

            if (0 != context && 17407u > context) {
                this.Encode_DiffBit(context, uValue, out tNew);
                if (tNew) {
                    this.WriteU8(uValue);
                    mContextManager.AddSymbol(context, uValue + 1u);
                }
            } else {
                WriteU8(uValue);
            }
        }

        public byte[] GetDataBlock() {
            if (mCompressed) {
                this.WriteU32(0);
            }
            AlignToByte();
            // Byte length after alignment: four per completed word plus the whole bytes of the
            // current one, so mPointer 2 and mBitsUsed 16 give 10.
            uint tTotalBytesInData = (UInt32)((mPointer << 2) + (mBitsUsed >> 3));
            // Stores the partly filled word and the one after it so that the loops below can read
            // them from mData.
            mData[mPointer] = mCurrentBits;
            mData[mPointer + 1] = mNextBits;
            byte[] tByteArray = new byte[tTotalBytesInData];
            BinaryWriter tBW = new BinaryWriter(new MemoryStream(tByteArray));
            uint tGoodOldBlocks = tTotalBytesInData / 4;
            for (int i = 0; i < (UInt32)tGoodOldBlocks; i++) {
                tBW.Write(mData[i]);
            }
            // The trailing bytes of the partial word go out low byte first, matching how
            // BitStreamRead.init packs leftover bytes.
            for (int i = 0; i < (int)(tTotalBytesInData % 4); i++) {
                tBW.Write((byte)(mData[tGoodOldBlocks] >> (8 * i)));
            }
            tBW.Close();
            return tByteArray;
        }

        /// <summary>
        /// A null array adds nothing; otherwise each byte goes through WriteU8.
        /// </summary>
        internal void AddToDataBlock(byte[] pBytes) {
            if (pBytes == null) {
                return;
            }
            foreach (var item in pBytes) {
                WriteU8(item);
            }
        }

        /// <summary>
        /// Pads to a byte boundary by skipping (8 - (position &amp; 7)) &amp; 7 bits. At bit
        /// position 37 this gives 3 bits of padding to reach 40, and at a multiple of 8 it gives 0.
        /// The skipped bits are not written.
        /// </summary>
        public void AlignToByte() {
            int tValue = (mPointer << 5) + mBitsUsed;
            tValue = 8 - (tValue & 7) & 7;
            mBitsUsed += tValue;
            if (mBitsUsed >= 32) {
                mBitsUsed -= 32;
                this.LoadBuffer();
            }
        }

        public void AlignTo4Byte() {
            if (mBitsUsed > 0) {
                mBitsUsed = 0;
                LoadBuffer();
            }
        }

        /// <summary>
        /// Codes symbol b + 1 in context a, so the value 0 becomes symbol 1 and symbol 0 is the
        /// escape. If the context has no frequency for the symbol, the escape is coded instead and
        /// c is set so the caller writes the raw value. The interval update mirrors
        /// BitStreamRead.Decode_DiffBit.
        /// </summary>
        private void Encode_DiffBit(UInt32 a, UInt32 b, out bool c) {
            b++;
            c = false;
            bool tIsBinary = a <= 1024 && a != 0;
            uint tTotalSymFreq = mContextManager.GetTotalSymbolFrequency(tIsBinary, a);
            UInt32 tCumulativeSymFreq = mContextManager.GetCumulativeSymbolFrequency(tIsBinary, a, b);
            UInt32 tSymbolFreq = mContextManager.GetSymbolFrequency(tIsBinary, a, b);
            if (tSymbolFreq == 0x00000000) {
                b = 0;
                tCumulativeSymFreq = mContextManager.GetCumulativeSymbolFrequency(tIsBinary, a, b);
                tSymbolFreq = mContextManager.GetSymbolFrequency(tIsBinary, a, b);
            }
            if (b == 0) {
                c = true;
            }
            uint tRange = mMax - mMin + 1u;
            mMax = (mMin + (tRange * (tCumulativeSymFreq + tSymbolFreq)) / tTotalSymFreq) - 1;
            mMin += (tRange * tCumulativeSymFreq) / tTotalSymFreq;
            // The model is updated after coding, in the same order as the decoder.
            mContextManager.AddSymbol(a, b);
            UInt32 tBit = mMin >> 15;
            // While bit 15 agrees in both bounds it is final: it is emitted, both bounds shift
            // left (mMax takes a 1 at the bottom), and each pending underflow bit is then emitted
            // as its inverse.
            while ((mMax & 0x00008000) == (mMin & 0x00008000)) {
                tBit = mMin >> 15;
                Encode_Bit(tBit);
                mMax &= 0xFFFF7FFF;
                mMax <<= 1;
                mMax |= 0x0001;
                mMin &= 0xFFFF7FFF;
                mMin <<= 1;
                while (0 < mBits) {
                    Encode_Bit(~tBit & 0x0001);
                    mBits--;
                }
            }
            // Underflow: while bit 14 is set in mMin and clear in mMax, bit 14 is removed and bit
            // 15 kept. mBits counts one more bit whose value is settled by the next bit emitted.
            while (0x0000 == (mMax & 0x00004000) && 0x00004000 == (mMin & 0x00004000)) {
                mMax &= 0xFFFF7FFF;
                mMax <<= 1;
                mMax |= 0x00008000;
                mMax |= 0x00000001;
                mMin &= 0xFFFF7FFF;
                mMin <<= 1;
                mMin &= 0xFFFF7FFF;
                mBits++;
            }
        }

        /// <summary>
        /// Clears and then sets the bit at mBitsUsed, so whatever was already there is overwritten.
        /// </summary>
        private void Encode_Bit(UInt32 uValue) {
            uint tTempOne = 0x0001;
            uValue &= tTempOne;
            mCurrentBits &= ~(tTempOne << mBitsUsed);
            mCurrentBits |= (uValue << mBitsUsed);
            ++mBitsUsed;
            if (mBitsUsed >= 32) {
                mBitsUsed -= 32;
                this.LoadBuffer();
            }
        }

        /// <summary>
        /// Grows mData when fewer than two words remain past mPointer. The new size is mPointer + 2
        /// + mLength, and mLength keeps doubling until it reaches 100000000. Starting from 9208,
        /// reaching mPointer 9207 gives 18417 words.
        /// </summary>
        private void LoadBuffer() {
            ++mPointer;
            if (mPointer + 2 > mData.Length) {
                this.AddBytes((int)(mPointer + 2 + mLength));
                if (mLength < 100000000) {
                    mLength *= 2;
                }
            }

            // Stores the finished word, shifts the following word into mCurrentBits and loads the
            // one after that.
            mData[mPointer - 1] = mCurrentBits;
            mCurrentBits = mNextBits;
            mNextBits = mData[mPointer + 1];
        }

        /// <summary>
        /// Copies the old words into the new array; BlockCopy counts bytes, hence n.Length * 4.
        /// </summary>
        private void AddBytes(int length) {
            if (mData != null) {
                UInt32[] n = mData;
                mData = new UInt32[length];
                System.Buffer.BlockCopy(n, 0, mData, 0, n.Length * 4);
            } else {
                mData = new UInt32[length];
            }
        }
    }
}
