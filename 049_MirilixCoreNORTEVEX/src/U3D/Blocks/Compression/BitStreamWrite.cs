using System;
using System.IO;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks.Compression
{
    /// <summary>
    /// Writes values through a 16-bit arithmetic coder into a growable uint buffer. Within each
    /// word, bits are placed from the least significant bit upward.
    /// </summary>
    public class BitStreamWrite
    {
        private ContextManager m_oContextManager;
        
        private uint m_iHigh;
        /// <summary>
        /// The coder interval is [m_iLow, m_iHigh] within 16 bits. m_iUnderflow counts pending bits
        /// that are emitted only after the next settled bit.
        /// </summary>
        private uint m_iLow;
        private uint m_iUnderflow;
        private bool m_bCompressed;

        // Write stream
        private uint[] m_oData;
        private int DataSizelncrement = 9208;	// The initial buffer size
        private int m_iDataPosition;
        /// <summary>
        /// The current word and the one after it are kept outside m_oData. They are stored only in
        /// IncrementPosition and GetDataBlock.
        /// </summary>
        private uint m_iDataLocal;
        private uint m_iDataLocalNext;
        private int m_iDataBitOffset;

        public BitStreamWrite(ContextManager pContextManager)
        {
            m_oContextManager = pContextManager;

            // The interval starts as the full 16-bit range 0 to 0xFFFF.
            m_iHigh = 0xFFFF;

            m_oData = new uint[DataSizelncrement];
            m_bCompressed = false;
        }

        ~BitStreamWrite()
        {
        }

        //*************************************************************************
        // Method Name : WriteU8
        ///<summary> To write an unsigned 8-bit value ( a byte ) to the 
        /// stream buffer
        ///</summary>
        //*************************************************************************
        public void WriteU8(byte uValue)
        {
            bool uEscaped = false;
            uint symbol;

            symbol = uValue;
            // Reverses the bit order of the byte. Each nibble is reversed through Swap8 and the
            // two nibbles swap places, e.g. 0x01 becomes 0x80. It is then coded in static context
            // 0.
            symbol = ((U3DConstants.Swap8[(symbol & 0x0F)] << 4) | (U3DConstants.Swap8[symbol >> 4]));

            WriteSymbol(0, symbol, out uEscaped);
        }

        //*************************************************************************
        // Method Name : WriteU16
        ///<summary> To write an unsigned 16-bit value to the stream buffer
        ///</summary>
        //*************************************************************************
        public void WriteU16(ushort uValue)
        {
            // Little-endian: the low byte is written first. WriteU32 and WriteU64 follow the same
            // order.
            WriteU8((byte)(0xFF & uValue));		//lower bytes
            WriteU8((byte)(0xFF & (uValue >> 8)));	//higher bytes
        }

        //*************************************************************************
        // Method Name : WriteU32
        ///<summary> To write a 32-bit unsigned value to the stream buffer
        ///</summary>
        //*************************************************************************
        public void WriteU32(uint uValue)
        {
            WriteU16((ushort)(0xFFFF & uValue));
            WriteU16((ushort)(0xFFFF & (uValue >> 16)));
        }

        //*************************************************************************
        // Method Name : WriteU64
        ///<summary> To write an unsigned 64-bit value to the stream buffer
        ///</summary>
        //*************************************************************************
        public void WriteU64(ulong uValue)
        {
            WriteU32((uint)(0xFFFFFFFF & uValue));
            WriteU32((uint)(0xFFFFFFFF & (uValue >> 32)));
        }

        //*************************************************************************
        // Method Name : Writel32
        ///<summary> To write a 32-bit signed value to the stream buffer
        ///</summary>
        //*************************************************************************
        public void Writel32(int iValue)
        {
            // The cast keeps the two's complement bits unchanged.
            WriteU32((uint)iValue);
        }

        //*************************************************************************
        // Method Name : WriteF32
        ///<summary> To write a float value to the stream buffer
        ///</summary>
        //*************************************************************************
        public void WriteF32(float fValue)
        {
            // Writes the raw IEEE bits. BitConverter uses the machine byte order, so GetBytes and
            // ToUInt32 round-trip exactly.
            uint u32Value = BitConverter.ToUInt32(BitConverter.GetBytes(fValue), 0);
            WriteU32(u32Value);
        }

        //*************************************************************************
        // Method Name : WriteCompressedU32
        ///<summary> To write a compressed unsinged 32-bit value to the buffer
        ///<remarks>This is context based compression, if no contexts exists or the values are too large
        //           it escapes</remarks>
        ///</summary>
        //*************************************************************************
        public void WriteCompressedU32(uint context, uint uValue)
        {
            // Marks the stream so GetDataBlock adds the closing bytes.
            m_bCompressed = true;
            bool uEscaped = false;
            const uint u16MaxContext = 17407;														/// The maximum of the contexts
            // 17407 equals U3DConstants.MaxRange. Contexts 1 to 1024 are adaptive, and contexts
            // 1025 to 17406 are static with context - 1024 symbols. Context 0 or anything from
            // 17407 up is written uncompressed.
            if (0 != context && context < u16MaxContext)
            {
                WriteSymbol(context, (uint)uValue, out uEscaped);
                // An escape means the value had no slot in the context. The raw value follows. It
                // is then added as value + 1, because symbol 0 is the escape, so its next
                // occurrence is coded directly.
                if (uEscaped)
                {
                    WriteU32(uValue);
                    m_oContextManager.AddSymbol(context, (uint)(uValue + 1));
                }
            }
            else
            {
                WriteU32(uValue);
            }
        }

        //*************************************************************************
        // Method Name : WriteCompressedU16
        ///<summary> To write a compressed unsigned 16-bit value to the buffer
        ///<remarks>This is context based compression, if no contexts exists or the values are too large
        //           it escapes</remarks>
        ///</summary>
        //*************************************************************************
        public void WriteCompressedU16(uint context, ushort uValue)
        {
            m_bCompressed = true;
            bool uEscaped = false;
            const uint u16MaxContext = 17407;
            if (0 != context && context < u16MaxContext)
            {
                WriteSymbol(context, (uint)uValue, out uEscaped);
                if (uEscaped)
                {
                    WriteU16(uValue);
                    m_oContextManager.AddSymbol(context, (uint)(uValue + 1));
                }
            }
            else
            {
                WriteU16(uValue);
            }
        }

        //*************************************************************************
        // Method Name : WriteCompressedU8
        ///<summary> To write a compressed unsigned 8-bit byte to the buffer 
        ///<remarks>This is context based compression, if no contexts exists or the values are too large
        //           it escapes</remarks>
        ///</summary>
        //*************************************************************************
        public void WriteCompressedU8(uint context, byte uValue)
        {
            m_bCompressed = true;
            {
                bool uEscaped = false;
                const uint u16MaxContext = 17407;														/// The maximum of the contexts
                if (0 != context && context < u16MaxContext)
                {
                    WriteSymbol(context, (uint)uValue, out uEscaped);
                    if (uEscaped)
                    {
                        WriteU8(uValue);
                        m_oContextManager.AddSymbol(context, (uint)(uValue + 1));
                    }
                }
                else
                {
                    WriteU8(uValue);
                }
            }
        }

        //*************************************************************************
        // Method Name : GetDataBlock
        ///<summary> To get the data buffer that has been written 
        ///</summary>
        //*************************************************************************
        public byte[] GetDataBlock()
        {
            if (m_bCompressed)
            {
                // Codes four more zero bytes so the coder pushes the settled bits of the last real
                // symbols into the buffer.
                WriteU32(0);
            }
            AlignToByte();

            // Counts whole words plus the complete bytes of the current word after alignment. For
            // example, position 3 with offset 16 gives 12 + 2 = 14 bytes.
            int iWriteSize = (m_iDataPosition * 4) + (int)(m_iDataBitOffset >> 3);
            // The two words held outside the array must be stored before the array is copied.
            m_oData[m_iDataPosition] = m_iDataLocal;
            m_oData[m_iDataPosition + 1] = m_iDataLocalNext;

            byte[] nData = new byte[iWriteSize];
            BinaryWriter nBindaryWrite = new BinaryWriter(new MemoryStream(nData));

            // BinaryWriter writes each uint little-endian, so the first bit written ends up in the
            // lowest bit of the first byte.
            uint actualIter = (uint)iWriteSize / 4;
            for (int iLoop = 0; iLoop < actualIter; iLoop++)
            {
                nBindaryWrite.Write(m_oData[iLoop]);
            }

            // the bytes of the last, partly filled word
            int iRemaining = iWriteSize - (int)actualIter * 4;
            if (iRemaining > 0)
            {
                byte[] lastBytes = BitConverter.GetBytes(m_oData[actualIter]);
                nBindaryWrite.Write(lastBytes, 0, iRemaining);
            }
            nBindaryWrite.Dispose();
            return nData;
        }

        //*************************************************************************
        // Method Name : AlignToByte
        ///<summary> To align the bit offset to a byte 
        ///</summary>
        //*************************************************************************
        public void AlignToByte()
        {
            int iBitOffset = (m_iDataPosition << 5) + m_iDataBitOffset;
            // Counts the padding bits up to the next multiple of 8, e.g. offset 13 needs 3. An
            // aligned offset needs 0.
            iBitOffset = (8 - (iBitOffset & 7)) & 7;
            m_iDataBitOffset += iBitOffset;
            if (32 <= m_iDataBitOffset)
            {
                m_iDataBitOffset -= 32;
                IncrementPosition();
            }
        }

        //*************************************************************************
        // Method Name : AlignTo4Byte
        ///<summary> To align the bit offset to a 4-byte boundry
        ///</summary>
        //*************************************************************************
        public void AlignTo4Byte()
        {
            // Moves to the next word whenever any bit of the current one is used. The unused bits
            // are skipped, not written.
            if (0 < m_iDataBitOffset)
            {
                m_iDataBitOffset = 0;
                IncrementPosition();
            }
        }

        //*************************************************************************
        // Method Name : WriteSymbol
        ///<summary> To write a symbol to the stream
        ///<remarks>This does the binary encoding</remarks>
        ///</summary>
        //*************************************************************************
        private void WriteSymbol(uint context, uint symbol, out bool rEscape)
        {
            // Symbol 0 is reserved for the escape, so value v is coded as symbol v + 1.
            symbol++;	// shifting to get 0 escape
            rEscape = false;

            const uint uBufferSize = 1024;

            // Only contexts 1 to 1024 use adaptive tables. Context 0 and larger contexts use the
            // static ranges.
            bool fContextValid = context <= uBufferSize && context != 0;
            // Calculating the ranges to update the stream
            uint uTotalFrequency = m_oContextManager.GetTotalSymbolFrequency(fContextValid, context);
            uint uCumulativeFrequency = m_oContextManager.GetCumulativeSymbolFrequency(fContextValid, context, symbol);
            uint uSymbolFrequency = m_oContextManager.GetSymbolFrequency(fContextValid, context, symbol);

            // A frequency of 0 means the symbol is unseen in this adaptive context. The escape
            // symbol 0 is coded in its place.
            if (uSymbolFrequency == 0)
            {
                symbol = 0;
                uCumulativeFrequency = m_oContextManager.GetCumulativeSymbolFrequency(fContextValid, context, symbol);
                uSymbolFrequency = m_oContextManager.GetSymbolFrequency(fContextValid, context, symbol);
            }

            if (symbol == 0)
            {
                rEscape = true;
            }

            // Narrows the interval to the symbol's share of the total. For example, with low 0,
            // high 0xFFFF, total 4, cumulative 1 and frequency 2, low becomes 16384 and high
            // becomes 49151.
            uint uRange = m_iHigh - m_iLow + 1;
            m_iHigh = m_iLow + (uRange * (uCumulativeFrequency + uSymbolFrequency) / uTotalFrequency) - 1;
            m_iLow += (uRange * uCumulativeFrequency) / uTotalFrequency;

            // The table is updated only after coding with the old frequencies. The same order must
            // hold when decoding, or the two tables drift apart.
            m_oContextManager.AddSymbol(context, symbol);

            // Scalling the range
            uint u16MSBLow = m_iLow >> 15;
            // 15 is important because 15 bits needed
            while ((((m_iHigh & U3DConstants.HalfMask) == (m_iLow & U3DConstants.HalfMask))))
            {
                u16MSBLow = m_iLow >> 15;
                WriteBit(u16MSBLow);

                // erasing MSB since it is out of the range
                m_iHigh &= ~U3DConstants.HalfMask;
                m_iHigh <<= 1;
                m_iHigh |= 1;

                m_iLow &= ~U3DConstants.HalfMask;
                m_iLow <<= 1;

                // Bits deferred by the underflow step are resolved now as the opposite of the bit
                // just emitted.
                while (0 < m_iUnderflow)
                {
                    WriteBit((~u16MSBLow) & 0x01);
                    m_iUnderflow--;
                }
                
            }

            // Underflow test
            while ((0 == (m_iHigh & U3DConstants.QuarterMask)) && (U3DConstants.QuarterMask == (m_iLow & U3DConstants.QuarterMask)))
            {
                m_iHigh &= ~U3DConstants.HalfMask;
                m_iHigh <<= 1;
                // Setting the top bit again after the shift keeps high above the middle, while low
                // stays below it.
                m_iHigh |= U3DConstants.HalfMask;
                m_iHigh |= 1;

                m_iLow &= ~U3DConstants.HalfMask;
                m_iLow <<= 1;
                m_iLow &= ~U3DConstants.HalfMask;

                m_iUnderflow++;
            }
        }

        //*************************************************************************
        // Method Name : WriteBit
        ///<summary> To write a bit to the buffer
        ///</summary>
        //*************************************************************************
        private void WriteBit(uint bit)
        {
            uint uBitMask = 0x01;	// mask to get one bit

            bit &= uBitMask;

            // Erasing the bit where the offset is
            m_iDataLocal &= ~(uBitMask << m_iDataBitOffset);
            // Any old bit at this offset is cleared first, because the word may hold leftover bits
            // from the buffer.
            m_iDataLocal |= bit << m_iDataBitOffset;

            // incrementing the offset by one
            m_iDataBitOffset++;

            // if the boundry is over, i.e. at 32th, the new block of 4-byte (32 bit) is allocated and incremented the pointer
            if (32 <= m_iDataBitOffset)
            {
                m_iDataBitOffset -= 32;
                IncrementPosition();
            }

        }

        //*************************************************************************
        // Method Name : IncrementPosition
        ///<summary> To increment the postion for the buffer to write to
        ///<remarks>This increments the position in the buffer and allocates more 
        //          space if required</remarks>
        ///</summary>
        //*************************************************************************
        private void IncrementPosition()
        {
            m_iDataPosition++;

            // Keeps room for index m_iDataPosition + 1, which is read as the next word below. The
            // growth step doubles each time until it reaches 100,000,000.
            if (m_iDataPosition + 2 > m_oData.Length)
            {

                AllocateDataBuffer(m_iDataPosition + 2 + DataSizelncrement);
                if (DataSizelncrement < 100000000)
                {
                    DataSizelncrement *= 2;
                }
            }

            // Stores the finished word, moves the next one into place and preloads the word after
            // it.
            m_oData[m_iDataPosition - 1] = m_iDataLocal;
            m_iDataLocal = m_iDataLocalNext;
            m_iDataLocalNext = m_oData[m_iDataPosition + 1];
        }

        //*************************************************************************
        // Method Name : AllocateDataBuffer
        ///<summary> To allocate data buffer
        ///</summary>
        //*************************************************************************
        private void AllocateDataBuffer(int size)
        {
            if (null != m_oData)
            {
                uint[] pTempData = m_oData;
                m_oData = new uint[size];
                // copying
                Buffer.BlockCopy(pTempData, 0, m_oData, 0, pTempData.Length * sizeof(uint));
            }
            else
            {
                m_oData = new uint[size];
            }
        }

        #region  Folowwing are custom logic to merege arrays into this huffman
        
        /// <summary>
        /// Each byte goes through WriteU8, so it is coded in static context 0 and never adaptively.
        /// </summary>
        internal void WriteBytes(byte[] byteArray)
        {
            if (byteArray != null)
            {
                foreach (byte lByte in byteArray)
                {
                    WriteU8(lByte);
                }
            }
        }

        #endregion
    }
}
