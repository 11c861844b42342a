/*
 * Writes the same primitive kinds IU3DReader reads, plus byte arrays, strings and alignment.
 */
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
        /// Writes count bytes of byteArray beginning at index start, not the whole array.
        /// </summary>
        void WriteBytes(byte[] byteArray, int start, int count);

        void WriteString(string inputString);

        /// <summary>
        /// Counterpart to the reader's AlignTo4Byte.
        /// </summary>
        void WriteAlignTo4Byte();
    }
}
