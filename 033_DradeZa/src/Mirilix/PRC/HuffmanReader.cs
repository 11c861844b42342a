/*
 * Decodes a bit stream held in a byte array, taking each byte's bits from the most significant end
 * while ReadBits places the first bit read at bit 0 of its result. ReadTree must run first. It
 * reads a leaf count, a code-length field width and then a value, a code length and a code for
 * every leaf, and builds a HuffmanTree from them. ReadValue and the array readers then walk that
 * tree one bit per branch. All reads share the byte buffer and bit counter, so calls must follow
 * the order in which HuffmanWriter wrote the data.
 */
namespace Mirilix.PRC
{
    using System.IO;
    using System.Text;

    internal class HuffmanReader
    {
        private BinaryReader m_Reader;
        /// <summary>
        /// Number of unread bits left in m_uByteBuffer, from 0 to 8. A value of zero makes the next
        /// read load a fresh byte, which is why a new reader starts empty.
        /// </summary>
        protected int m_iBitsLeft;
        /// <summary>
        /// Holds the current byte, shifted so that the next unread bit is always bit 7.
        /// </summary>
        protected byte m_uByteBuffer;
        /// <summary>
        /// Bit width of each leaf value in the tree. The leaf count field is one bit wider, and
        /// ReadBitsSigned sign-extends only when this width is above 2.
        /// </summary>
        private int m_iValueBitCount;
        private HuffmanTree m_Tree;

        public HuffmanReader(byte[] pBuffer, uint pNumberBitsForValue)
        {
            MemoryStream input = new MemoryStream(pBuffer);
            this.m_Reader = new BinaryReader(input, Encoding.UTF8);
            this.m_iValueBitCount = (int) pNumberBitsForValue;
        }

        /// <summary>
        /// Writes every bit of the whole buffer, from its start, as a 0 or 1 character. It then
        /// restores the stream position, byte buffer and bit counter so decoding resumes exactly
        /// where it stopped.
        /// </summary>
        internal void DumpBits(string pFileName)
        {
            StreamWriter writer = new StreamWriter(pFileName);
            long position = this.m_Reader.BaseStream.Position;
            byte savedBuffer = this.m_uByteBuffer;
            int savedBitsLeft = this.m_iBitsLeft;
            // Zeroing the counter makes the first ReadBits load byte 0 instead of reusing the
            // buffered byte.
            this.m_iBitsLeft = 0;
            this.m_Reader.BaseStream.Seek(0L, SeekOrigin.Begin);
            for (int i = 0; i < (this.m_Reader.BaseStream.Length * 8L); i++)
            {
                writer.Write(this.ReadBits(1) == 0 ? "0" : "1");
            }
            writer.Close();
            this.m_Reader.BaseStream.Seek(position, SeekOrigin.Begin);
            this.m_uByteBuffer = savedBuffer;
            this.m_iBitsLeft = savedBitsLeft;
        }

        public void Close()
        {
            this.m_Reader.Close();
        }

        /// <summary>
        /// Example: with the next byte 0xA0 (10100000) and bits_count 3, the bits read are 1, 0, 1,
        /// giving 1 + 0*2 + 1*4 = 5. Reading past the end of the buffer makes BinaryReader.ReadByte
        /// throw EndOfStreamException.
        /// </summary>
        public uint ReadBits(int bits_count)
        {
            uint num = 0;
            for (int i = 0; i < bits_count; i++)
            {
                if (this.m_iBitsLeft == 0)
                {
                    this.m_uByteBuffer = this.m_Reader.ReadByte();
                    this.m_iBitsLeft = 8;
                }
                num |= (uint) ((this.m_uByteBuffer >> 7) << i);
                this.m_uByteBuffer = (byte) (this.m_uByteBuffer << 1);
                this.m_iBitsLeft--;
            }
            return num;
        }

        public int ReadBitsSigned(int bits_count)
        {
            int num = 0;
            for (int i = 0; i < bits_count; i++)
            {
                if (this.m_iBitsLeft == 0)
                {
                    this.m_uByteBuffer = this.m_Reader.ReadByte();
                    this.m_iBitsLeft = 8;
                }
                num |= (this.m_uByteBuffer >> 7) << i;
                this.m_uByteBuffer = (byte) (this.m_uByteBuffer << 1);
                this.m_iBitsLeft--;
            }
            // When the top bit of the bits_count bits is set, shifting it up to bit 31 and
            // arithmetically back fills the upper bits with ones. Example: bits_count 4 and raw
            // 1110 (14) shift left by 28 and back, giving -2.
            if ((this.m_iValueBitCount > 2) && ((num >> (bits_count - 1)) > 0))
            {
                int num3 = 0x20 - bits_count;
                num = num << num3;
                num = num >> num3;
            }
            return num;
        }

        private long RemainingBits()
        {
            // Example: a 10-byte buffer positioned at 4 with 3 buffered bits leaves 6 * 8 + 3 = 51
            // bits.
            return ((this.m_Reader.BaseStream.Length - this.m_Reader.BaseStream.Position) * 8L) + this.m_iBitsLeft;
        }

        public void ReadTree()
        {
            // The leaf count is one bit wider than a value. The next field, count, is the width in
            // bits of each leaf's code length.
            uint num = this.ReadBits(this.m_iValueBitCount + 1);
            uint count = this.ReadBits(8);
            long bitsPerLeaf = this.m_iValueBitCount + (long) count;
            // Every leaf takes at least bitsPerLeaf bits. A leaf count above remaining bits /
            // bitsPerLeaf therefore cannot be satisfied, and it is rejected before the arrays are
            // allocated.
            if ((bitsPerLeaf > 0L) && (num > (this.RemainingBits() / bitsPerLeaf)))
            {
                throw new InvalidDataException("Huffman tree leaf count exceeds the available data.");
            }
            short[] values = new short[num];
            int[] numArray2 = new int[num];
            long[] numArray3 = new long[num];
            for (long i = 0L; i < num; i++)
            {
                values[i] = (short) this.ReadBitsSigned(this.m_iValueBitCount);
                numArray2[i] = (int) this.ReadBits((int) count);
                // A code cannot be longer than the bits still unread. The code itself is read next
                // with exactly that many bits.
                if ((numArray2[i] < 0) || (numArray2[i] > this.RemainingBits()))
                {
                    throw new InvalidDataException("Huffman code length exceeds the available data.");
                }
                numArray3[i] = (long) this.ReadBits(numArray2[i]);
            }
            this.m_Tree = new HuffmanTree(values, numArray2, numArray3);
        }

        public byte[] ReadEncodedValueArray(uint pCount)
        {
            // When the root is an inner node, each value costs at least one bit, so more values
            // than remaining bits cannot be decoded. A leaf root consumes no bits, so no bound
            // applies in that case.
            if ((this.m_Tree != null) && (this.m_Tree.Root != null) && !this.m_Tree.Root.HasValue && (pCount > this.RemainingBits()))
            {
                throw new InvalidDataException("Encoded value count exceeds the available data.");
            }
            byte[] buffer = new byte[pCount];
            for (long i = 0L; i < pCount; i++)
            {
                // The cast keeps only the low 8 bits of each decoded value.
                buffer[i] = (byte) this.ReadValue();
            }
            return buffer;
        }

        /// <summary>
        /// Starts at the root and takes one bit per step, going Right on 1 and Left on 0, until it
        /// reaches a node with a value. Requires ReadTree to have set m_Tree.
        /// </summary>
        public short ReadValue()
        {
            TreeNode root = this.m_Tree.Root;
            while (!root.HasValue)
            {
                if (this.ReadBits(1) > 0)
                {
                    root = root.Right;
                }
                else
                {
                    root = root.Left;
                }
            }
            return root.Value;
        }

        internal short[] ReadValueArray(uint pCount)
        {
            if ((this.m_Tree != null) && (this.m_Tree.Root != null) && !this.m_Tree.Root.HasValue && (pCount > this.RemainingBits()))
            {
                throw new InvalidDataException("Encoded value count exceeds the available data.");
            }
            short[] numArray = new short[pCount];
            for (long i = 0L; i < pCount; i++)
            {
                numArray[i] = this.ReadValue();
            }
            return numArray;
        }

        /// <summary>
        /// Hands a PRCReader to the tree built by ReadTree(). m_Tree is set only there, so that
        /// call must come first.
        /// </summary>
        internal void ReadTree(PRCReader pReader)
        {
            this.m_Tree.Read(pReader);
        }
    }
}
