/*
 * Writes fixed-width integers and floats, byte arrays and strings one after another, and can pad
 * to a 4-byte boundary.
 */
using System;

namespace Mirilix.Core.NORTEVEX.U3D
{
    public interface IU3DWriter
    {
        void WriteU8(byte u8);
        void WriteU16(ushort u16);
        void WriteU32(uint u32);
        void WriteU64(ulong u64);
        void WriteI16(short i16);
        void WriteI32(int i32);
        void WriteI64(long i64);
        void WriteF32(float f32);
        void WriteF64(double f64);
        void WriteBytes(byte[] byteArray);
        /// <summary>
        /// Writes count bytes of byteArray, starting at index start.
        /// </summary>
        void WriteBytes(byte[] byteArray, Int32 start, Int32 count);
        void WriteString(string inputString);
        void WriteAlignTo4Byte();
    }
}
