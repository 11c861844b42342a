/*
 * Writes U3D primitive values to a BinaryWriter that the caller supplies, using the layout that
 * U3DBlockReader reads back. The methods are virtual so a subclass can change how individual
 * values are written. Strings are written as a byte-length prefix followed by UTF-8 bytes, and
 * padding keeps fields on 4-byte boundaries.
 */
using System;
using System.IO;
using System.Text;

namespace Mirilix.Core.NORTEVEX.U3D
{
    public class U3DBlockWriter : IU3DWriter
    {
        private BinaryWriter _writer;

        public U3DBlockWriter(BinaryWriter writer)
        {
            _writer = writer;
        }

        public virtual void WriteU8(byte u8)
        {
            _writer.Write(u8);
        }

        public virtual void WriteU16(ushort u16)
        {
            _writer.Write(u16);
        }

        public virtual void WriteU32(uint u32)
        {
            _writer.Write(u32);
        }

        public virtual void WriteU64(ulong u64)
        {
            _writer.Write(u64);
        }

        public virtual void WriteI16(short i16)
        {
            _writer.Write(i16);
        }

        public virtual void WriteI32(int i32)
        {
            _writer.Write(i32);
        }

        public virtual void WriteI64(long i64)
        {
            _writer.Write(i64);
        }

        public virtual void WriteF32(float f32)
        {
            _writer.Write(f32);
        }

        public virtual void WriteF64(double f64)
        {
            _writer.Write(f64);
        }

        public virtual void WriteBytes(byte[] byteArray)
        {
            _writer.Write(byteArray);
        }

        public virtual void WriteBytes(byte[] byteBuffer, int index, int count)
        {
            _writer.Write(byteBuffer, index, count);
        }

        public virtual void WriteString(string inputString)
        {
            ushort strLen = 0;
            byte[] strBuf = null;
            if (!String.IsNullOrEmpty(inputString))
            {
                // The prefix counts UTF-8 bytes, not characters. For example, "é" takes 2 bytes,
                // so the prefix is 2.
                strBuf = Encoding.UTF8.GetBytes(inputString);
                if (strBuf != null)
                {
                    strLen = (ushort)strBuf.Length;
                }                
            }

            // The U16 length is always written, and null or empty strings write only a zero
            // length.
            _writer.Write(strLen);
            if (strLen > 0)
            {
                _writer.Write(strBuf);
            }
        }

        public virtual void WriteAlignTo4Byte()
        {
            // Writes zero bytes up to the next multiple of 4. Example: position 13 gives mod 1, so
            // 3 zero bytes are added.
            int mod = (int)_writer.BaseStream.Position % 4;
            if (mod > 0)
            {
                byte[] toAlign = new byte[4 - mod];
                _writer.Write(toAlign);
            }
        }
    }
}
