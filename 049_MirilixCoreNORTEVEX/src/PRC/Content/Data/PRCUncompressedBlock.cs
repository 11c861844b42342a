namespace Mirilix.Core.NORTEVEX.PRC.Content.Data
{
    /// <summary>
    ///     <para>The ## UncompressedBlock  class represents a set of PRC entities in an
    ///     instance of the PRCGraphicsContent class.
    ///     </para>
    /// </summary>
    public class PRCUncompressedBlock
    {
        protected byte[] m_BlockBytes;
        protected uint m_uiBlockSize;

        /// <summary>
        ///     Initializes a new instance of the <see cref="PRCUncompressedBlock" /> class.
        /// </summary>
        public PRCUncompressedBlock()
        {
            m_uiBlockSize = 0;
            m_BlockBytes = null;
        }

        public uint BlockSize
        {
            get { return m_uiBlockSize; }
            set { m_uiBlockSize = value; }
        }

        public byte[] BlockBytes
        {
            get { return m_BlockBytes; }
            set { m_BlockBytes = value; }
        }

        /// <summary>
        ///     Read the UncompressedBlock from a BitStream
        /// </summary>
        /// <param name="prcReader"> The PRCReader</param>
        /// <returns> A new UncompressedBlock</returns>
        public static PRCUncompressedBlock Read(PRCReader prcReader)
        {
            prcReader.Indent("UncompressedBlock");
            PRCUncompressedBlock block = new PRCUncompressedBlock();

            block.BlockSize = prcReader.ReadUncompressedUnsignedInteger("BlockSize");
            block.BlockBytes = prcReader.ReadBytes((int) block.BlockSize);
            prcReader.Dedent("UncompressedBlock");

            return block;
        }

        /// <summary>
        ///     Write the UncompressedBlock to a BitStream
        /// </summary>
        /// <param name="pWriter">The PRCWriter</param>
        public void Write(PRCWriter pWriter)
        {
            pWriter.WriteUncompressedUnsignedInteger((uint) m_BlockBytes.Length);
            pWriter.WriteBytes(BlockBytes);
        }
    }
}
