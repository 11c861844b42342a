/*
 * Reads a user data block as a bit count followed by that many bits, keeping only the count; the
 * bits are consumed and discarded so the stream position moves past the block. Write reproduces
 * the length as the count followed by that many zero bits, so a rewritten block keeps its size but
 * not its original bit contents.
 */
namespace Mirilix.Core.NORTEVEX.PRC.Types
{
    public class PRCUserData
    {

        #region Properties

        protected uint m_uiBitCount;

        public uint BitCount { get { return m_uiBitCount; } }

        #endregion

        public PRCUserData() { }

        public static PRCUserData Read(PRCReader prcReader)
        {
            prcReader.Indent("UserData");
            PRCUserData currentType = new PRCUserData();
            currentType.m_uiBitCount = prcReader.ReadUnsignedInteger("BitCount");
            int count = (int)currentType.m_uiBitCount;
            for (int i = 0; i < count; i++)
            {
                prcReader.ReadBit();
            }
            prcReader.Dedent("UserData");
            return currentType;
        }
        internal void Write(PRCWriter pWriter)
        {
            pWriter.WriteUnsignedInteger(m_uiBitCount);
            if (m_uiBitCount > 0)
            {
                pWriter.WriteBits(0u, (int)m_uiBitCount);
            }
        }
    }
}
