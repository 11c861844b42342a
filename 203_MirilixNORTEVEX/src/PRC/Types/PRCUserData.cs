/*
 * Reads a user data block as a bit count followed by that many bits, keeping only the count. Write
 * emits the same count followed by that many zero bits, so the block length carries through a
 * round trip while the bits themselves are written as zeros.
 */
namespace Mirilix.NORTEVEX.PRC.Types
{
    public class PRCUserData
    {
        protected uint m_uiBitCount;
        public uint BitCount { get { return m_uiBitCount; } }

        public PRCUserData()
        {
        }

        public static PRCUserData Read(PRCReader prcReader)
        {
            prcReader.Indent("UserData");

            var result = new PRCUserData();
            result.m_uiBitCount = prcReader.ReadUnsignedInteger("BitCount");

            // Each pass consumes one bit, so a BitCount of 12 reads 12 bits.
            var bytes = (int)result.m_uiBitCount;
            for (var i = 0; i < bytes; ++i)
            {
                prcReader.ReadBit();
            }

            prcReader.Dedent("UserData");
            return result;

        }

        internal void Write(PRCWriter pWriter)
        {
            pWriter.WriteUnsignedInteger(m_uiBitCount);

            if (m_uiBitCount > 0)
            {
                pWriter.WriteBits(0x00U, (int)m_uiBitCount);
            }
        }
    }
}
