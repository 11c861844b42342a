using System;

namespace Mirilix.Core.NORTEVEX.U3D
{
    /// <summary>
    /// Unsigned integers stored in 1 to 4 little-endian bytes, as the right hemisphere block's
    /// encoded arrays write and read them. The block and its array encoders call these on
    /// IU3DWriter/IU3DReader, which declare no such members.
    /// </summary>
    public static class U3DByteCountExtensions
    {
        public static void WriteUIntWithByteCount(this IU3DWriter pWriter, uint pValue, int pByteCount)
        {
            pWriter.WriteBytes(BitConverter.GetBytes(pValue), 0, pByteCount);
        }

        public static uint ReadUIntFromBytes(this IU3DReader pReader, int pValueByteCount)
        {
            var temp = new byte[4];
            pReader.ReadBytes(pValueByteCount).CopyTo(temp, 0);
            return BitConverter.ToUInt32(temp, 0);
        }
    }
}
