/*
 * Wraps a length-prefixed run of raw bytes: the length uses the reader's uncompressed integer form
 * and the bytes follow unchanged. Read sets both BlockSize and BlockBytes from the stream, while
 * Write derives the length from BlockBytes alone.
 */
namespace Mirilix.NORTEVEX.PRC.Content.Data
{
    public class PRCUncompressedBlock
    {
        protected uint m_uiBlockSize;
        protected byte[] m_BlockBytes;

        public uint BlockSize
        {
            get
            {
                return m_uiBlockSize;
            }

            set
            {
                m_uiBlockSize = value;
            }
        }

        public byte[] BlockBytes
        {
            get
            {
                return m_BlockBytes;
            }

            set
            {
                m_BlockBytes = value;
            }
        }

        public PRCUncompressedBlock()
        {
            m_uiBlockSize = 0;
            m_BlockBytes = null;
        }

        public static PRCUncompressedBlock Read(PRCReader prcReader)
        {
            prcReader.Indent("UncompressedBlock");
            PRCUncompressedBlock result = new PRCUncompressedBlock();

            // The size uses the uncompressed integer reader, so it is read in a different form
            // from the compressed values used by the other records here.
            result.BlockSize = prcReader.ReadUncompressedUnsignedInteger("BlockSize");
            result.BlockBytes = prcReader.ReadBytes((int)result.BlockSize);
            prcReader.Dedent("UncompressedBlock");
            return result;
        }

        public void Write(PRCWriter pWriter)
        {
            // The prefix is taken from the byte array's length, not BlockSize, so changing
            // BlockSize alone has no effect on output; BlockBytes must be set before Write.
            pWriter.WriteUncompressedUnsignedInteger((uint)m_BlockBytes.Length);
            pWriter.WriteBytes(BlockBytes);
        }
    }
}
