using System;
using System.Linq;
using System.Text;
using System.IO;

using Mirilix.NORTEVEX.U3D;
using Mirilix.NORTEVEX.U3D.Blocks.Compression;

namespace Mirilix.NORTEVEX.U3D.Blocks
{
    /// <summary>
    /// Block used for compressed U3D blocks
    /// Provides few functions to abstract dealing with compressed content vs uncompressed
    /// </summary>
    public class U3DBlockCompressed : U3DBlock
    {
        /// <summary>
        /// Used to read compressed fields
        /// </summary>
        private BitStreamRead m_oBitStreamRead = null;

        /// <summary>
        /// Used to write compressed fields
        /// </summary>
        private BitStreamWrite m_oBitStreamWrite = null;

        #region Constructor
        public U3DBlockCompressed(U3DFile pU3DFile, uint pType, IU3DReader pU3DReader) : base(pU3DFile, pType, pU3DReader)
        {
        }
        public U3DBlockCompressed(uint pType) : base(pType)
        {
        }
        #endregion


        #region ParseData and WriteData
        /// <summary>
        /// Setup the compressed bitstream reader
        /// </summary>
        /// <param name="pU3DReader">data stream (passed from block factory)</param>
        protected override void ParseBlockData(IU3DReader pU3DReader)
        {
            // A zero or negative size leaves the reader null and skips ParseData, so the block
            // keeps its default field values.
            if (m_iDataSize > 0)
            {
                // The whole payload is read up front so the bit reader decodes from memory and
                // cannot run past this block into the next one.
                byte[] bltData = pU3DReader.ReadBytes(m_iDataSize);
                // A fresh ContextManager per block means adaptive contexts start empty for every
                // block and never carry statistics over from another block.
                m_oBitStreamRead = new BitStreamRead(bltData, new ContextManager());
                ParseData();
                // Dropping the reader after parsing means any Read call made outside ParseData
                // fails on the null field instead of reading stale data.
                m_oBitStreamRead = null;
            }
        }

        /// <summary>
        /// Setup the compressed bitstream writer
        /// </summary>
        /// <returns>data to write to stream</returns>
        protected override byte[] SerializeBlockData()
        {
            byte[] oBlockData = null;
            // This stream is never written to; the returned bytes come only from the bit writer.
            MemoryStream oWriterStream = new MemoryStream();
            // A new writer and context manager on every call, so serializing twice yields the same
            // bytes and earlier writes do not leak into later calls.
            m_oBitStreamWrite = new BitStreamWrite(new ContextManager());
            WriteData();

            // Do not 4-byte align compressed data as we do not know size before compression has occurred and all bits are written
            oBlockData = m_oBitStreamWrite.GetDataBlock();

            // The result is not padded to a 4-byte boundary, so any alignment has to come from the
            // written fields themselves.
            return oBlockData;
        }
        #endregion

        
        #region Read Operators
        /// <summary>
        /// Read a unsigned byte (8 bit)
        /// </summary>
        public override byte ReadU8()
        {
            return m_oBitStreamRead.ReadU8();
        }

        /// <summary>
        /// Read a unsigned uint16_t (16 bit)
        /// </summary>
        public override UInt16 ReadU16()
        {
            return m_oBitStreamRead.ReadU16();
        }

        /// <summary>
        /// Read a unsigned uint32_t (32 bit)
        /// </summary>
        public override UInt32 ReadU32()
        {
            return m_oBitStreamRead.ReadU32();
        }

        /// <summary>
        /// Read a unsigned uint64_t (64 bit)
        /// </summary>
        public override UInt64 ReadU64()
        {
            return m_oBitStreamRead.ReadU64();
        }

        /// <summary>
        /// Read a signed int16_t (16 bit)
        /// </summary>
        public override Int16 ReadI16()
        {
            // The unsigned bits are reinterpreted in place, so 0xFFFF comes back as -1; the same
            // holds for the 32 and 64 bit reads below.
            return (Int16)m_oBitStreamRead.ReadU16();
        }

        /// <summary>
        /// Read a signed int32_t (32 bit)
        /// </summary>
        public override Int32 ReadI32()
        {
            return (Int32)m_oBitStreamRead.ReadU32();
        }

        /// <summary>
        /// Read a signed uint64_t (64 bit)
        /// </summary>
        public override Int64 ReadI64()
        {
            return (Int64)m_oBitStreamRead.ReadU64();
        }

        /// <summary>
        /// Read 32-bit floating point number (single)
        /// </summary>
        public override float ReadF32()
        {
            return m_oBitStreamRead.ReadF32();
        }

        /// <summary>
        /// Read 64-bit floating point number (double)
        /// </summary>
        public override double ReadF64()
        {
            return m_oBitStreamRead.ReadF64();
        }

        /// <summary>
        /// Read the given number of bytes
        /// </summary>
        public override byte[] ReadBytes(int pCount)
        {
            // The count is cast to an unsigned value, so a negative count becomes a very large
            // request instead of being refused here.
            return m_oBitStreamRead.ReadU8((UInt32) pCount);
        }

        /// <summary>
        /// Read a string that starts with a length uint16_t
        /// </summary>
        public override string ReadString()
        {
            // The length is a raw 16-bit value, so a string can hold at most 65535 bytes.
            UInt16 ui16Length = ReadU16();
            if (ui16Length > 0)
            {
                string strData = m_oBitStreamRead.Read(ui16Length);
                // Trailing and leading NUL characters are stripped, so padded names compare equal
                // to their unpadded form.
                return strData.Trim(new char [] { '\0' });
            }
            // A zero length gives an empty string, never null.
            return string.Empty;
        }

        /// <summary>
        /// Read a string that starts with a length uint16_t
        /// </summary>
        public override string ReadString(out UInt16 pLength)
        {
            // Same as ReadString, but the raw length is handed back so callers can account for the
            // bytes used.
            pLength = ReadU16();
            if (pLength > 0)
            {
                string strData = m_oBitStreamRead.Read(pLength);
                return strData.Trim(new char[] { '\0' });
            }
            return string.Empty;
        }
        #endregion

        #region Public Compression Operators
        /// <summary>
        /// Read a U8 from the compressed stream
        /// </summary>
        public override byte ReadCompressedU8(U3DContexts pContext)
        {
            // The enum value is passed straight through as the context number, so adaptive context
            // IDs must stay below the static offset of 1024.
            return m_oBitStreamRead.ReadCompressedU8((UInt32)pContext);
        }

        /// <summary>
        /// Read a UI16 from the compressed stream
        /// </summary>
        public override UInt16 ReadCompressedU16(U3DContexts pContext)
        {
            return m_oBitStreamRead.ReadCompressedU16((UInt32)pContext);
        }

        /// <summary>
        /// Read a UI32 from the compressed stream
        /// </summary>
        public override UInt32 ReadCompressedU32(U3DContexts pContext)
        {
            return m_oBitStreamRead.ReadCompressedU32((UInt32)pContext);
        }

        /// <summary>
        /// Read a U8 from the compressed stream
        /// </summary>
        public override byte ReadCompressedStaticU8(uint pContext)
        {
            // Static contexts are numbered from 1024 upward, keeping them apart from the adaptive
            // ones; the same offset must be used when writing, e.g. static context 5 is context
            // 1029 on both sides.
            return m_oBitStreamRead.ReadCompressedU8(1024 + pContext);
        }

        /// <summary>
        /// Read a UI16 from the compressed stream
        /// </summary>
        public override UInt16 ReadCompressedStaticU16(uint pContext)
        {
            return m_oBitStreamRead.ReadCompressedU16(1024 + pContext);
        }

        /// <summary>
        /// Read a UI32 from the compressed stream
        /// </summary>
        public override UInt32 ReadCompressedStaticU32(uint pContext)
        {
            return m_oBitStreamRead.ReadCompressedU32(1024 + pContext);
        }
        
        /// <summary>
        /// Align a block by 4 bytes
        /// </summary>
        public override void AlignTo4Byte()
        {
            // Only affects the read side; the matching write call is WriteCompressedAlignTo4Byte.
            m_oBitStreamRead.AlignTo4Byte();
        }
        #endregion

        #region Write Operators
        /// <summary>
        /// Write a unsigned uint8_t (8 bit)
        /// </summary>
        public override void WriteU8(byte u8)
        {
            m_oBitStreamWrite.WriteU8(u8);
        }

        /// <summary>
        /// Write a unsigned uint16_t (16 bit)
        /// </summary>
        public override void WriteU16(UInt16 u16)
        {
            m_oBitStreamWrite.WriteU16(u16);
        }

        /// <summary>
        /// Write a unsigned uint32_t (32 bit)
        /// </summary>
        public override void WriteU32(UInt32 u32)
        {
            m_oBitStreamWrite.WriteU32(u32);
        }

        /// <summary>
        /// Write a unsigned uint64_t (64 bit)
        /// </summary>
        public override void WriteU64(UInt64 u64)
        {
            m_oBitStreamWrite.WriteU64(u64);
        }

        /// <summary>
        /// Write a signed int16_t (16 bit)
        /// </summary>
        public override void WriteI16(Int16 i16)
        {
            // Written as the raw two's complement bits so ReadI16 restores the same value, e.g. -1
            // is written as 0xFFFF.
            m_oBitStreamWrite.WriteU16((UInt16)i16);
        }

        /// <summary>
        /// Write a signed uint32_t (32 bit)
        /// </summary>
        public override void WriteI32(Int32 i32)
        {
            m_oBitStreamWrite.WriteU32((UInt32)i32);
        }

        /// <summary>
        /// Write a signed uint64_t (64 bit)
        /// </summary>
        public override void WriteI64(Int64 i64)
        {
            m_oBitStreamWrite.WriteU64((UInt64)i64);
        }

        /// <summary>
        /// Write 32-bit floating point number (single)
        /// </summary>
        public override void WriteF32(float f32)
        {
            m_oBitStreamWrite.WriteF32(f32);
        }

        /// <summary>
        /// Write 64-bit floating point number (double)
        /// </summary>
        public override void WriteF64(double f64)
        {
            m_oBitStreamWrite.WriteU64((UInt64)BitConverter.DoubleToInt64Bits(f64));
        }

        /// <summary>
        /// Write a string that starts with a length uint16_t
        /// </summary>
        public override void WriteString(string inputString)
        {
            byte[] bltOutputData = null;
            UInt16 u16Length = 0;

            // Null and empty both end up as a zero length with no payload, and read back as an
            // empty string.
            if (!string.IsNullOrEmpty(inputString))
            {
                bltOutputData = Encoding.UTF8.GetBytes(inputString);
                if (bltOutputData != null)
                {
                    // The length counts UTF-8 bytes, not characters; a string over 65535 bytes is
                    // truncated by the cast while all its bytes are still written.
                    u16Length = (UInt16)bltOutputData.Length;
                }
            }

            m_oBitStreamWrite.WriteU16(u16Length);
            if (u16Length > 0)
            {
                m_oBitStreamWrite.Write(bltOutputData);
            }
        }
        #endregion

        #region Compression Public Operators
        /// <summary>
        /// Write a U8 to the compression stream
        /// </summary>
        public override void WriteCompressedU8(U3DContexts pContext, byte u8) 
        {
            m_oBitStreamWrite.WriteCompressedU8((UInt32)pContext, u8);
        }

        /// <summary>
        /// Write a UI16 to the compression stream
        /// </summary>
        public override void WriteCompressedU16(U3DContexts pContext, UInt16 u16) 
        {
            m_oBitStreamWrite.WriteCompressedUl6((UInt32)pContext, u16);
        }

        /// <summary>
        /// Write a UI32 to the compression stream
        /// </summary>
        public override void WriteCompressedU32(U3DContexts pContext, UInt32 u32)
        {
            m_oBitStreamWrite.WriteCompressedU32((UInt32)pContext, u32);
        }

        /// <summary>
        /// Write a U8 to the compressed stream
        /// </summary>
        public override void WriteCompressedStaticU8(uint pContext, byte u8) 
        {
            // Uses the same 1024 offset as ReadCompressedStaticU8 so both sides pick the same
            // context.
            m_oBitStreamWrite.WriteCompressedU8(1024 + pContext, u8);
        }

        /// <summary>
        /// Write a UI16 to the compressed stream
        /// </summary>
        public override void WriteCompressedStaticU16(uint pContext, UInt16 u16) 
        {
            m_oBitStreamWrite.WriteCompressedUl6(1024 + pContext, u16);
        }

        /// <summary>
        /// Write a UI32 to the compressed stream
        /// </summary>
        public override void WriteCompressedStaticU32(uint pContext, UInt32 u32)
        {
            m_oBitStreamWrite.WriteCompressedU32(1024 + pContext, u32);
        }

        /// <summary>
        /// Align a block by 4 bytes
        /// </summary>
        public override void WriteCompressedAlignTo4Byte()
        {
            // Pads the written bit stream to a 4-byte boundary; must sit at the same point as
            // AlignTo4Byte does during parsing.
            m_oBitStreamWrite.AlignTo4Byte();
        }
        #endregion
    }
}
