/*
 * Gives a block a bit-stream encoding for its payload. Every read and write primitive is
 * overridden, so the ParseData and WriteData calls in subclasses go through a BitStreamRead or
 * BitStreamWrite instead of the plain reader. ParseBlockData builds the reader over the raw
 * payload bytes, runs ParseData, then drops the reader. SerializeBlockData builds a new writer,
 * runs WriteData and returns the bytes. Each stream gets a new ContextManager, and static context
 * numbers are shifted by 1024 on both the read and write sides, so the two sides match.
 */
using System;
using System.IO;
using System.Text;
using Mirilix.U3D.Blocks.Compression;

namespace Mirilix.U3D.Blocks
{
    public class U3DBlockCompressed
        : U3DBlock
    {
        #region Fields

        /// <summary>
        /// This reader exists only while ParseData runs. At any other time it is null, and any Read
        /// call throws.
        /// </summary>
        private BitStreamRead m_oBitStreamRead = null;
        /// <summary>
        /// A new writer replaces this one on each SerializeBlockData call.
        /// </summary>
        private BitStreamWrite m_oBitStreamWrite = null;
        #endregion

        #region Constructors
        public U3DBlockCompressed(U3DFile pU3DFile, uint pType, IU3DReader pU3DReader) :
            base(pU3DFile, pType, pU3DReader)
        {
        }

        public U3DBlockCompressed(uint pType) :
            base(pType)
        {

        }
        #endregion

        #region PublicMethods

        /// <summary>
        /// Reads exactly m_iDataSize bytes from the outer reader and decodes them through the bit
        /// stream. A size of zero or less skips both the read and ParseData.
        /// </summary>
        protected override void ParseBlockData(IU3DReader pU3DReader)
        {
            if (m_iDataSize > 0)
            {
                byte[] pData = pU3DReader.ReadBytes(m_iDataSize);
                this.m_oBitStreamRead = new BitStreamRead(pData, new ContextManager());
                ParseData();
                m_oBitStreamRead = null;
            }
        }

        /// <summary>
        /// Each call starts from a fresh writer and context manager, so compression state from an
        /// earlier serialization is not carried over.
        /// </summary>
        protected override byte[] SerializeBlockData()
        {
            byte[] pDataBlock = null;

            MemoryStream stream = new MemoryStream();
            m_oBitStreamWrite = new BitStreamWrite(new ContextManager());
            WriteData();
            pDataBlock = m_oBitStreamWrite.GetDataBlock();
            return pDataBlock;
        }
        #endregion

        #region IU3DReader Members

        public override byte ReadU8()
        {
            return m_oBitStreamRead.ReadU8();
        }

        public override ushort ReadU16()
        {
            return m_oBitStreamRead.ReadU16();
        }

        public override uint ReadU32()
        {
            return m_oBitStreamRead.ReadU32();
        }

        public override ulong ReadU64()
        {
            return m_oBitStreamRead.ReadU64();
        }

        /// <summary>
        /// Signed reads reinterpret the unsigned bits, so 0xFFFF read as I16 gives -1. The signed
        /// writes below do the reverse cast.
        /// </summary>
        public override short ReadI16()
        {
            return (short)m_oBitStreamRead.ReadU16();
        }

        public override int ReadI32()
        {
            return (int)m_oBitStreamRead.ReadU32();
        }

        public override long ReadI64()
        {
            return (long)m_oBitStreamRead.ReadU64();
        }

        public override float ReadF32()
        {
            return m_oBitStreamRead.ReadF32();
        }

        public override double ReadF64()
        {
            return m_oBitStreamRead.ReadF64();
        }

        public override byte[] ReadBytes(int pCount)
        {
            return m_oBitStreamRead.ReadU8((uint)pCount);
        }

        /// <summary>
        /// A string is a u16 byte length followed by that many bytes. NUL characters at either end
        /// are trimmed, and a length of 0 returns an empty string without reading further.
        /// </summary>
        public override String ReadString()
        {
            ushort iLength = ReadU16();
            if (iLength > 0)
                return m_oBitStreamRead.ReadString(iLength).Trim('\0');
            else
                return string.Empty;
        }

        /// <summary>
        /// Works like ReadString but also returns the stored length. That length is taken before
        /// trimming, so it can exceed the length of the returned string.
        /// </summary>
        public override String ReadString(out ushort pLength)
        {
            pLength = ReadU16();
            if (pLength > 0)
                return m_oBitStreamRead.ReadString(pLength).Trim('\0');
            else
                return string.Empty;
        }

        public override byte ReadCompressedU8(U3DContexts pContext)
        {
            return m_oBitStreamRead.ReadCompressedU8((uint)pContext);
        }

        public override ushort ReadCompressedU16(U3DContexts pContext)
        {
            return m_oBitStreamRead.ReadCompressedU16((uint)pContext);
        }

        public override uint ReadCompressedU32(U3DContexts pContext)
        {
            return m_oBitStreamRead.ReadCompressedU32((uint)pContext);
        }

        /// <summary>
        /// Static contexts are shifted by 1024 before they reach the stream, so static context 3
        /// becomes 1027. The static writes apply the same shift.
        /// </summary>
        public override byte ReadCompressedStaticU8(uint pContext)
        {
            return m_oBitStreamRead.ReadCompressedU8(1024u + pContext);
        }

        public override ushort ReadCompressedStaticU16(uint pContext)
        {
            return m_oBitStreamRead.ReadCompressedU16(1024u + pContext);
        }

        public override uint ReadCompressedStaticU32(uint pContext)
        {
            return m_oBitStreamRead.ReadCompressedU32(1024u + pContext);
        }

        public override void AlignTo4Byte()
        {
            m_oBitStreamRead.AlignTo4Byte();
        }
        #endregion

        #region IU3DWriter Members

        public override void WriteU8(byte u8)
        {
            m_oBitStreamWrite.WriteU8(u8);
        }

        public override void WriteU16(ushort u16)
        {
            m_oBitStreamWrite.WriteU16(u16);
        }

        public override void WriteU32(uint u32)
        {
            m_oBitStreamWrite.WriteU32(u32);
        }

        public override void WriteU64(ulong u64)
        {
            m_oBitStreamWrite.WriteU64(u64);
        }

        /// <summary>
        /// Writes the two's-complement bits, so -1 goes out as 0xFFFF and ReadI16 turns it back
        /// into -1.
        /// </summary>
        public override void WriteI16(short i16)
        {
            m_oBitStreamWrite.WriteU16((ushort)i16);
        }

        public override void WriteI32(int i32)
        {
            m_oBitStreamWrite.WriteU32((uint)i32);
        }

        public override void WriteI64(long i64)
        {
            m_oBitStreamWrite.WriteU64((ulong)i64);
        }

        public override void WriteF32(float f32)
        {
            m_oBitStreamWrite.WriteF32(f32);
        }

        /// <summary>
        /// Doubles are written as their 64-bit pattern, matching ReadF64.
        /// </summary>
        public override void WriteF64(double f64)
        {
            m_oBitStreamWrite.WriteU64((ulong)BitConverter.DoubleToInt64Bits(f64));
        }

        /// <summary>
        /// The length prefix counts UTF-8 bytes, not characters: "é" writes a length of 2 and two
        /// bytes. Null and empty strings both write a length of 0 with no bytes, so both read back
        /// as an empty string.
        /// </summary>
        public override void WriteString(String inputString)
        {
            byte[] pString = null;
            ushort iStrlen = 0;

            if (!String.IsNullOrEmpty(inputString))
            {
                pString = UTF8Encoding.UTF8.GetBytes(inputString);

                if (pString != null)
                    iStrlen = (ushort)pString.Length;
            }

            m_oBitStreamWrite.WriteU16(iStrlen);

            if (iStrlen > 0)
                m_oBitStreamWrite.WriteString(pString);
        }

        public override void WriteCompressedU8(U3DContexts pContext, byte u8)
        {
            m_oBitStreamWrite.WriteCompressedU8((uint)pContext, u8);
        }

        public override void WriteCompressedU16(U3DContexts pContext, ushort u16)
        {
            m_oBitStreamWrite.WriteCompressedUl6((uint)pContext, u16);
        }

        public override void WriteCompressedU32(U3DContexts pContext, uint u32)
        {
            m_oBitStreamWrite.WriteCompressedU32((uint)pContext, u32);
        }

        public override void WriteCompressedStaticU8(uint pContext, byte u8)
        {
            m_oBitStreamWrite.WriteCompressedU8(1024u + pContext, u8);
        }

        public override void WriteCompressedStaticU16(uint pContext, ushort u16)
        {
            m_oBitStreamWrite.WriteCompressedUl6(1024u + pContext, u16);
        }

        public override void WriteCompressedStaticU32(uint pContext, uint u32)
        {
            m_oBitStreamWrite.WriteCompressedU32(1024u + pContext, u32);
        }

        /// <summary>
        /// Pads the output bit stream to a 4-byte boundary. This is the write-side counterpart of
        /// AlignTo4Byte.
        /// </summary>
        public override void WriteCompressedAlignTo4Byte()
        {
            m_oBitStreamWrite.AlignTo4Byte();
        }
        #endregion        
    }
}
