/*
 * Packs bits into bytes for a BinaryWriter, filling each byte from its most significant end so
 * that HuffmanReader reads them back in the same order. WriteBitsBackward emits a value starting
 * at bit 0, matching ReadBits. WriteBitsForward starts at the highest bit, which is how data codes
 * are emitted for the decoder's root-to-leaf walk. WriteTree lays the tree out in the form
 * ReadTree expects, and WriteTreeAndCharArray adds a 32-bit length and the coded bytes. The last
 * partial byte reaches the stream only through Flush or Close.
 */
namespace Mirilix.PRC
{
    using System.Collections.Generic;
    using System.IO;

    internal class HuffmanWriter
    {
        private BinaryWriter m_Writer;
        /// <summary>
        /// Bits shift in from the right, and m_iBitCount (0 to 8) counts them. A full byte is
        /// written only when the next bit arrives, so the buffer may sit holding 8 bits.
        /// </summary>
        private byte m_uByteBuffer;
        private int m_iBitCount;
        private int m_iValueBitLength;

        public HuffmanWriter(Stream pStream, int pValueBitLength)
        {
            this.m_Writer = new BinaryWriter(pStream);
            this.m_uByteBuffer = 0;
            this.m_iBitCount = 0;
            this.m_iValueBitLength = pValueBitLength;
        }

        internal void Flush()
        {
            if (this.m_iBitCount > 0)
            {
                // Moves the pending bits to the top of the byte and pads the rest with zeros.
                // Example: 3 pending bits 101 are written as 10100000.
                this.m_Writer.Write((byte) (((int) this.m_uByteBuffer) << (8 - this.m_iBitCount)));
                this.m_iBitCount = 0;
            }
            this.m_Writer.Flush();
        }

        public void Close()
        {
            this.Flush();
            this.m_Writer.Close();
        }

        public uint Remainder
        {
            get
            {
                // Free bits in the current byte: 8 when it is empty, and 0 when it holds a full,
                // unwritten byte.
                return (uint) (8 - this.m_iBitCount);
            }
        }

        /// <summary>
        /// Example: value 5 with 3 bits writes 1, 0, 1, which ReadBits(3) turns back into 5. Bits
        /// at or above pBitCount are not written.
        /// </summary>
        public void WriteBitsBackward(uint pValue, int pBitCount)
        {
            for (int i = 0; i < pBitCount; i++)
            {
                if (this.m_iBitCount == 8)
                {
                    this.m_Writer.Write(this.m_uByteBuffer);
                    this.m_iBitCount = 0;
                    this.m_uByteBuffer = 0;
                }
                this.m_uByteBuffer = (byte) (this.m_uByteBuffer << 1);
                uint num2 = ((uint) 1) << i;
                this.m_uByteBuffer = (byte) (this.m_uByteBuffer | (((pValue & num2) > 0) ? 1 : 0));
                this.m_iBitCount++;
            }
        }

        /// <summary>
        /// Example: code 110 with 3 bits writes 1, 1, 0, which ReadValue follows as Right, Right,
        /// Left.
        /// </summary>
        public void WriteBitsForward(uint pValue, int pBitCount)
        {
            for (int i = pBitCount - 1; i >= 0; i--)
            {
                if (this.m_iBitCount == 8)
                {
                    this.m_Writer.Write(this.m_uByteBuffer);
                    this.m_iBitCount = 0;
                    this.m_uByteBuffer = 0;
                }
                this.m_uByteBuffer = (byte) (this.m_uByteBuffer << 1);
                uint num2 = ((uint) 1) << i;
                this.m_uByteBuffer = (byte) (this.m_uByteBuffer | (((pValue & num2) > 0) ? 1 : 0));
                this.m_iBitCount++;
            }
        }

        /// <summary>
        /// Writes the value's two's-complement bits one at a time from bit 0 up. Example: -2 with 4
        /// bits writes 0, 1, 1, 1, which ReadBitsSigned rebuilds as 1110 and sign-extends to -2.
        /// </summary>
        public void WriteSignedBits(short pSignedValue, int pBitCount)
        {
            for (int i = 0; i < pBitCount; i++)
            {
                short num2 = (short) (((short) 1) << i);
                this.WriteBitsBackward((uint) (((pSignedValue & num2) > 0) ? 1 : 0), 1);
            }
        }

        public void WriteTree(HuffmanTree pTree)
        {
            // These field widths (value width plus one for the leaf count, 8 for MaxDepth) must
            // match the ones ReadTree uses. Each leaf's depth is then written in MaxDepth bits.
            this.WriteBitsBackward(pTree.LeafCount, this.m_iValueBitLength + 1);
            this.WriteBitsBackward(pTree.MaxDepth, 8);
            Stack<TreeNode> stack = new Stack<TreeNode>();
            stack.Push(pTree.Root);
            while (stack.Count > 0)
            {
                TreeNode node = stack.Pop();
                if (node.HasValue)
                {
                    this.WriteSignedBits(node.Value, this.m_iValueBitLength);
                    this.WriteBitsBackward(node.Depth, (int) pTree.MaxDepth);
                    this.WriteBitsBackward(node.Code, (int) node.Depth);
                }
                else
                {
                    // Left is pushed before Right, so the right subtree is popped and written
                    // first, and the reader receives the leaves in that order.
                    if (node.Left != null)
                    {
                        stack.Push(node.Left);
                    }
                    if (node.Right != null)
                    {
                        stack.Push(node.Right);
                    }
                }
            }
        }

        public void WriteTreeAndCharArray(byte[] pCharArray, HuffmanTree pTree)
        {
            this.WriteTree(pTree);
            // The length is written in 32 bits, low bit first, to suit ReadBits(32). Nothing is
            // flushed here.
            this.WriteBitsBackward((uint) pCharArray.Length, 0x20);
            for (int i = 0; i < pCharArray.Length; i++)
            {
                TreeNode node = pTree.ValueDictionary[pCharArray[i]];
                this.WriteBitsForward(node.Code, (int) node.Depth);
            }
        }
    }
}
