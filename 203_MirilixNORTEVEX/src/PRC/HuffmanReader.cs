/*
 * Decodes bit-packed, Huffman-coded values from a byte buffer. ReadBits takes bits from the most
 * significant end of each byte and puts the first bit read into bit 0 of the result;
 * ReadBitsSigned does the same and then sign-extends. ReadTree must run first: it reads the code
 * table into a HuffmanTree, which ReadValue then walks one bit at a time for each value. The array
 * methods repeat ReadValue for a count. One buffered byte and its count of unread bits carry over
 * between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Mirilix.NORTEVEX.PRC
{
    /// <summary>
    /// Inverse binary writer using descending bit order. Constructed by Huffman Tree
    /// </summary>
    class HuffmanReader
    {
        private BinaryReader m_binaryReader;
        public HuffmanReader(byte[] pBuffer, uint pNumberBitsForValue)
        {
            MemoryStream stream = new MemoryStream(pBuffer);
            m_binaryReader = new BinaryReader(stream, Encoding.UTF8);
            BitsForValue = (int)pNumberBitsForValue;
        }

        internal void AppendString(string pPath)
        {
            var pStreamWriter = new StreamWriter(pPath);
            // Position, bit count and buffered byte are saved and restored, so dumping the whole
            // buffer leaves the decoding position where it was.
            var origPosition = m_binaryReader.BaseStream.Position;
            var origBitsLeft = m_iBitsLeft;
            var origByteBuffer = m_uByteBuffer;
            m_iBitsLeft = 0;
            m_binaryReader.BaseStream.Seek(0, SeekOrigin.Begin);

            for (int i = 0; i < (m_binaryReader.BaseStream.Length * 8); i++)
            {
                pStreamWriter.Write((ReadBits(1) == 0) ? "0" : "1");
            }

            pStreamWriter.Close();
            m_binaryReader.BaseStream.Seek(origPosition, SeekOrigin.Begin); ;
            m_iBitsLeft = origBitsLeft;
            m_uByteBuffer = origByteBuffer;
        }

        protected int m_iBitsLeft = 0;
        protected byte m_uByteBuffer;

        private int BitsForValue;

        private HuffmanTree tree;

        public int ReadBitsSigned(int bits_count)
        {
            int sig_value = 0;

            for (int i = 0; i < bits_count; i++)
            {
                if (m_iBitsLeft == 0)
                {
                    m_uByteBuffer = m_binaryReader.ReadByte();
                    m_iBitsLeft = 8;
                }

                // The top bit of the buffered byte goes to bit i, then the byte shifts left to
                // expose the next bit.
                sig_value |= (m_uByteBuffer >> 7) << i;
                m_uByteBuffer <<= 1;
                --m_iBitsLeft;
            }

            // Needed to sign extend
            if (BitsForValue > 2 && sig_value >> (bits_count - 1) > 0)
            {
                // Sign extension applies only when BitsForValue exceeds 2 and the highest bit read
                // is set. Example: 4 bits read as 1, 0, 1, 1 give 13 (1101); shifting left and
                // then right by 28 yields -3.
                int shift_val = (32 - bits_count);
                sig_value <<= shift_val;
                sig_value >>= shift_val;
            }

            return sig_value;

        }
        public uint ReadBits(int bits_count)
        {
            uint value = 0;

            for (int i = 0; i < bits_count; i++)
            {
                if (m_iBitsLeft == 0)
                {
                    m_uByteBuffer = m_binaryReader.ReadByte();
                    m_iBitsLeft = 8;
                }

                value |= (uint)((m_uByteBuffer >> 7) << i);
                m_uByteBuffer <<= 1;
                --m_iBitsLeft;
            }

            return value;
        }

        public void Close()
        {
            m_binaryReader.Close();
        }

        public void ReadTree()
        {
            // The table is the leaf count in BitsForValue + 1 bits and the maximum code length in
            // 8 bits. Each leaf then follows as a signed value, its code length in max-length bits
            // and its code in that many bits, the order HuffmanWriter.WriteTree uses.
            uint pLeafCount = ReadBits(BitsForValue + 1);
            uint pMaxDepth = ReadBits(8);

            var pValues = new List<short>();
            var pLengths = new List<int>();
            var pCodes = new List<long>();

            for (uint i = 0; i < pLeafCount; i++)
            {
                pValues.Add((short)ReadBitsSigned(BitsForValue));
                int pLength = (int)ReadBits((int)pMaxDepth);
                pLengths.Add(pLength);
                pCodes.Add(ReadBits(pLength));
            }

            tree = new HuffmanTree(pValues.ToArray(), pLengths.ToArray(), pCodes.ToArray());

        }

        public short ReadValue()
        {
            TreeNode pNode = tree.Root;

            while (!pNode.HasValue)
            {
                // A 1 bit goes right and a 0 bit goes left until a leaf is reached; the first bit
                // read is the top bit of that leaf's code.
                if (ReadBits(1) > 0)
                {
                    pNode = pNode.Right;
                }
                else
                {
                    pNode = pNode.Left;
                }
            }

            return pNode.Value;
        }

        public Byte[] ReadEncodedValueArray(uint pCount)
        {
            Byte[] pValues = new byte[pCount];
            for (int i = 0; i < pCount; i++)
            {
                // Each decoded short is truncated to its low byte.
                pValues[i] = (byte)ReadValue();
            }

            return pValues;
        }

        internal short[] GetValues(uint pCount)
        {
            short[] pValues = new short[pCount];
            for (int i = 0; i < pCount; i++)
            {
                pValues[i] = this.ReadValue();
            }
            return pValues;
        }

        internal void AppendString(PRCReader pReader)
        {
            tree.AppendString(pReader);
        }
    }
}
