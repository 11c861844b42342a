/*
 * Reads and writes a user-data block made of a bit count followed by that many bits. Read consumes
 * the bits one at a time and keeps only the count. Write therefore has no bit values and emits the
 * count followed by that many zero bits.
 */
namespace Mirilix.PRC.Types
{
    public class PRCUserData
    {
        /* XML
        <prcUserData BitCount="" />
        */
        #region fields
        /// <summary>
        /// The count of following bits.
        /// </summary>
        protected uint m_uiBitCount;
        #endregion

        #region properties
        public uint BitCount
        {
            get
            {
                return this.m_uiBitCount;
            }
        }
        #endregion

        #region constructors
        /// <summary>
        /// BitCount has no setter, so a new instance keeps a count of 0 until Read sets the field.
        /// </summary>
        public PRCUserData()
        {
        }
        #endregion

        #region operations

        #region static operations
        public static PRCUserData Read(PRCReader prcReader)
        {
            prcReader.Indent("UserData");

            PRCUserData oRCUserData = new PRCUserData();
            oRCUserData.m_uiBitCount = prcReader.ReadUnsignedInteger("BitCount");

            // Each bit is read and discarded only to move the reader past the block.
            for (int i = 0, iBitCount = (int)oRCUserData.m_uiBitCount; i < iBitCount; i++)
            {
                prcReader.ReadBit();
            }

            prcReader.Dedent("UserData");
            return oRCUserData;
        }
        #endregion

        #region non-satic operations
        internal void Write(PRCWriter prcWriter)
        {
            prcWriter.WriteUnsignedInteger(this.m_uiBitCount);
            // A count of 0 writes only the count, with no call that writes bits.
            if (this.m_uiBitCount > 0)
                prcWriter.WriteBits(0, (int)this.m_uiBitCount);
        }
        #endregion

        #endregion
    }
}
