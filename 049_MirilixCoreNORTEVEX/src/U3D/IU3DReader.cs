/*
 * Reads U3D values in sequence: fixed-width unsigned, signed and floating-point numbers, raw
 * bytes, strings, and 4-byte alignment.
 */
namespace Mirilix.Core.NORTEVEX.U3D
{
    public interface IU3DReader
    {
        byte ReadU8();

        ushort ReadU16();

        uint ReadU32();

        ulong ReadU64();

        short ReadI16();

        int ReadI32();

        long ReadI64();

        float ReadF32();

        double ReadF64();

        byte[] ReadBytes(int pCount);

        string ReadString();

        /// <summary>
        /// Overload that also returns the string's length through pLength.
        /// </summary>
        string ReadString(out ushort pLength);

        void AlignTo4Byte();
    }
}
