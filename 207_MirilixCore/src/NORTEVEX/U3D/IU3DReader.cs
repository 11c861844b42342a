/*
 * Reads fixed-width integers and floats, byte runs and strings one after another, and can skip
 * ahead to 4-byte alignment.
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
        /// Also hands back the string's length as a ushort.
        /// </summary>
        string ReadString(out ushort pLength);
        void AlignTo4Byte();
    }
}
