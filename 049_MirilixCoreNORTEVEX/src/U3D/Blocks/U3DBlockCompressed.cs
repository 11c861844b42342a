/*
 * Routes every primitive read and write of a block through a bit stream with its own context
 * manager instead of the plain reader. On parse, ParseBlockData pulls the whole payload from the
 * outer reader, wraps it in a BitStreamRead, runs the subclass ParseData while that reader is set,
 * then drops it. On write, SerializeBlockData creates a BitStreamWrite, runs WriteData and returns
 * the collected bytes. The Read* and Write* overrides therefore only work inside those two calls.
 * The static-context variants add 1024 to the caller's context number, so static context 5 reaches
 * the stream as 1029, while the U3DContexts overloads pass the enum value unchanged.
 */
using System;
using System.Text;


using Mirilix.Core.NORTEVEX.U3D.Blocks.Compression;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks
{
    /// <summary>
    /// Base block for any blocks that require a parse in a compressed state.
    /// </summary>
    public class U3DBlockCompressed : U3DBlock
    {

        #region Private Variables
        /// <summary>
        /// Set only for the duration of ParseBlockData and cleared once ParseData returns; every
        /// Read* override depends on it being set.
        /// </summary>
        private BitStreamRead m_oBitStreamReader = null;
        /// <summary>
        /// Created fresh on each SerializeBlockData call and left assigned afterwards; every Write*
        /// override appends to it.
        /// </summary>
        private BitStreamWrite m_oBitStreamWriter = null;
        #endregion


        public U3DBlockCompressed(U3DFile pU3DFile, UInt32 pType, IU3DReader pU3DReader) 
            : base(pU3DFile, pType, pU3DReader)
        {

        }

        public U3DBlockCompressed(UInt32 pType)
            : base(pType)
        {

        }

        /// <summary>
        /// Parses the compressed block then does child class normal parse
        /// </summary>
        /// <param name="pU3DReader"></param>
        protected override void ParseBlockData(IU3DReader pU3DReader)
        {
            // A zero-size block reads nothing from the outer reader and ParseData is never called,
            // so subclass fields keep whatever the constructor set.
            if (m_iDataSize > 0)
            {
                // Read in the compressed buffer, then traverse ourselves
                Byte[] pDataBlock = pU3DReader.ReadBytes(m_iDataSize);
                // Each parse gets a new ContextManager, so compression context state begins fresh
                // for this block and is not shared with other blocks.
                m_oBitStreamReader = new BitStreamRead(pDataBlock, new ContextManager());


                // Then parse the block like normal
                this.ParseData();
                // The payload buffer is not kept after parsing, so the block cannot be parsed
                // again from it.
                m_oBitStreamReader = null;
            }
        }

        protected override byte[] SerializeBlockData()
        {
            // Then write the block like normal
            m_oBitStreamWriter = new BitStreamWrite(new ContextManager());
            // The subclass WriteData calls the Write* overrides below, and all of them append to
            // the writer created just above.
            this.WriteData();

            return m_oBitStreamWriter.GetDataBlock();
        }

        public override byte ReadU8()
        {
            return m_oBitStreamReader.ReadU8();
        }

        public override UInt16 ReadU16()
        {
            return m_oBitStreamReader.ReadU16();
        }

        public override UInt32 ReadU32()
        {
            return m_oBitStreamReader.ReadU32();
        }

        public override UInt64 ReadU64()
        {
            return m_oBitStreamReader.ReadU64();
        }

        public override Int16 ReadI16()
        {
            // Signed reads reinterpret the unsigned bits with an unchecked cast, so 0xFFFF read as
            // U16 becomes -1.
            return (Int16)m_oBitStreamReader.ReadU16();
        }

        public override Int32 ReadI32()
        {
            return (Int32)m_oBitStreamReader.ReadU32();
        }

        public override Int64 ReadI64()
        {
            return (Int64)m_oBitStreamReader.ReadU64();
        }

        public override float ReadF32()
        {
            return m_oBitStreamReader.ReadF32();
        }

        public override double ReadF64()
        {
            return m_oBitStreamReader.ReadF64();
        }

        public override byte[] ReadBytes(Int32 pCount)
        {
            return m_oBitStreamReader.ReadU8((UInt32)pCount);
        }

        public override string ReadString()
        {
            // Strings are a 16-bit length followed by that many characters; a zero length returns
            // the empty string without touching the character reader.
            UInt16 tempLength = this.ReadU16();
            if (tempLength > 0)
            {
                string tempString = this.m_oBitStreamReader.ReadChars(tempLength);
                // NUL characters are trimmed from both ends, so a padded name like "abc\0\0" comes
                // back as "abc".
                tempString = tempString.Trim(new char[1] { '\0' });
                return tempString;
            }
            return string.Empty;
        }

        public override string ReadString(out UInt16 pLength)
        {

            // Same as ReadString but also returns the stored length, which counts characters
            // before NUL trimming and so can exceed the returned string's length.
            pLength = this.ReadU16();
            if (pLength > 0)
            {
                string tempString = this.m_oBitStreamReader.ReadChars(pLength);

                tempString = tempString.Trim(new char[1] { '\0' });
                return tempString;
            }
            return string.Empty;
        }

        public override byte ReadCompressedU8(U3DContexts pContext)
        {
            return m_oBitStreamReader.ReadCompressedU8((UInt32)pContext);
        }

        public override UInt16 ReadCompressedU16(U3DContexts pContext)
        {
            return m_oBitStreamReader.ReadCompressedU16((UInt32)pContext);
        }

        public override UInt32 ReadCompressedU32(U3DContexts pContext)
        {
            return m_oBitStreamReader.ReadCompressedU32((UInt32)pContext);
        }

        public override byte ReadCompressedStaticU8(UInt32 pContext)
        {
            // The same 1024 offset is added in WriteCompressedStatic*, so the reader and the
            // writer must be given the same raw context number.
            return m_oBitStreamReader.ReadCompressedU8((UInt32)(1024u + pContext));
        }

        public override UInt16 ReadCompressedStaticU16(UInt32 pContext)
        {
            return m_oBitStreamReader.ReadCompressedU16((UInt32)(1024u + pContext));
        }

        public override UInt32 ReadCompressedStaticU32(UInt32 pContext)
        {
            return m_oBitStreamReader.ReadCompressedU32((UInt32)(1024u + pContext));
        }

        public override void AlignTo4Byte()
        {
            m_oBitStreamReader.AlignTo4Byte();
        }



        public override void WriteU8(Byte u8)
        {
            m_oBitStreamWriter.WriteU8(u8);
        }

        public override void WriteU16(UInt16 u16)
        {
            m_oBitStreamWriter.WriteU16(u16);
        }

        public override void WriteU32(UInt32 u32)
        {
            m_oBitStreamWriter.WriteU32(u32);
        }

        public override void WriteU64(UInt64 u64)
        {
            m_oBitStreamWriter.WriteU64(u64);
        }

        public override void WriteI16(Int16 i16)
        {
            m_oBitStreamWriter.WriteU16((UInt16)i16);
        }

        public override void WriteI32(Int32 i32)
        {
            m_oBitStreamWriter.WriteU32((UInt32)i32);
        }

        public override void WriteI64(Int64 i64)
        {
            m_oBitStreamWriter.WriteU64((UInt64)i64);
        }

        public override void WriteF32(float f32)
        {
            m_oBitStreamWriter.WriteF32(f32);
        }

        public override void WriteF64(double f64)
        {
            // Doubles are written as their raw 64-bit IEEE pattern through DoubleToInt64Bits,
            // whereas WriteF32 uses the stream's own float path.
            m_oBitStreamWriter.WriteU64((UInt64)BitConverter.DoubleToInt64Bits(f64));
        }

        public override void WriteString(string inputString)
        {
            byte[] tempBytes = null;
            UInt16 tempLength = 0;
            if (!string.IsNullOrEmpty(inputString))
            {
                // The length is the UTF-8 byte count, not the character count, so "é" writes a
                // length of 2; a string whose UTF-8 form exceeds 65535 bytes wraps in the UInt16
                // cast.
                tempBytes = System.Text.Encoding.UTF8.GetBytes(inputString);
                if (tempBytes != null)
                    tempLength = (UInt16)tempBytes.Length;
            }

            // Null and empty strings both write a zero length and no bytes, which ReadString turns
            // back into an empty string.
            m_oBitStreamWriter.WriteU16(tempLength);
            if (tempLength > 0)
                m_oBitStreamWriter.WriteBytes(tempBytes);
        }

        public override void WriteCompressedU8(U3DContexts pContext, Byte u8)
        {
            m_oBitStreamWriter.WriteCompressedU8((UInt32)pContext, u8);
        }

        public override void WriteCompressedU16(U3DContexts pContext, UInt16 u16)
        {
            m_oBitStreamWriter.WriteCompressedU16((UInt32)pContext, u16);
        }

        public override void WriteCompressedU32(U3DContexts pContext, UInt32 u32)
        {
            m_oBitStreamWriter.WriteCompressedU32((UInt32)pContext, u32);
        }

        public override void WriteCompressedStaticU8(UInt32 pContext, Byte u8)
        {
            m_oBitStreamWriter.WriteCompressedU8(1024u + pContext, u8);
        }

        public override void WriteCompressedStaticU16(UInt32 pContext, UInt16 u16)
        {
            m_oBitStreamWriter.WriteCompressedU16(1024u + pContext, u16);
        }

        public override void WriteCompressedStaticU32(UInt32 pContext, UInt32 u32)
        {
            m_oBitStreamWriter.WriteCompressedU32(1024u + pContext, u32);
        }

        public override void WriteCompressedAlignTo4Byte()
        {
            // Padding here must fall at the same point as the AlignTo4Byte call on the read side,
            // or later fields are read out of step.
            m_oBitStreamWriter.AlignTo4Byte();
        }
    }
}
