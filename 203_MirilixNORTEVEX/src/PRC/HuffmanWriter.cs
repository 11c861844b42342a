/*
 * Packs bits into bytes for Huffman-coded output. Bits enter a one-byte buffer from the right, so
 * the first bit of each byte ends up in its most significant position, and a full byte is written
 * only when the next bit arrives or on FlushBits. WriteBitsBackward sends a value least
 * significant bit first, and WriteBitsForward most significant bit first. WriteTree stores a
 * HuffmanTree's code table, and WriteTreeAndCharArray follows it with a byte count and each byte's
 * code, in the layout HuffmanReader reads.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Mirilix.NORTEVEX.PRC
{
    /// <summary>
    /// Binary writer using descending bit order. Constructed by Huffman Tree
    /// </summary>
    class HuffmanWriter
    {
        private BinaryWriter m_oBinaryWriter;

        //Buffered byte info
        private byte m_uByteBuffer;
        private int m_iBitsInBuffer;

        //Codec related information
        private readonly int BitsForValue;
        /// <summary>
        /// Free bits in the current byte: 8 when the buffer is empty, and 0 when a full byte is
        /// waiting to be written.
        /// </summary>
        public uint Remainder { get { return (uint)(8 - m_iBitsInBuffer); } }

        public HuffmanWriter(Stream pStream, int pValueBitLength)
        {
            m_oBinaryWriter = new BinaryWriter(pStream);
            m_uByteBuffer = 0;
            m_iBitsInBuffer = 0;

            BitsForValue = pValueBitLength;
        }

        #region Writing
        internal void FlushBits()
        {
            if (m_iBitsInBuffer > 0)
            {
                // A partial byte is left-aligned and padded with zeros at the low end. Example:
                // three buffered bits 1, 0, 1 are written as 10100000.
                m_oBinaryWriter.Write((byte)(m_uByteBuffer << (8 - m_iBitsInBuffer)));
                m_iBitsInBuffer = 0;
            }

            m_oBinaryWriter.Flush();
        }

        public void Close()
        {
            FlushBits();

            m_oBinaryWriter.Close();
        }

        /// <summary>
        /// Write backwards means that bits shifted in from the left.
        /// </summary>
        public void WriteBitsBackward(uint pValue, int pBitCount)
        {
            for (int i = 0; i < pBitCount; i++)
            {
                // A full byte is written lazily, just before the next bit, so after a call up to
                // eight bits can stay buffered until the next write or FlushBits.
                if (m_iBitsInBuffer == 8)
                {
                    m_oBinaryWriter.Write(m_uByteBuffer);
                    m_iBitsInBuffer = 0;
                    m_uByteBuffer = 0;
                }
                
                m_uByteBuffer <<= 1;
                uint pMask = (uint)1 << i;
                m_uByteBuffer |= (byte)((pValue & pMask) > 0 ? 1 : 0);
                m_iBitsInBuffer++;
            }
        }

        /// <summary>
        /// Write forward means that bits are shifted in from the right.
        /// </summary>
        public void WriteBitsForward(uint pValue, int pBitCount)
        {
            for (int i = pBitCount - 1; i >= 0; i--)
            {
                if (m_iBitsInBuffer == 8)
                {
                    m_oBinaryWriter.Write(m_uByteBuffer);
                    m_iBitsInBuffer = 0;
                    m_uByteBuffer = 0;
                }

                m_uByteBuffer <<= 1;
                uint pMask = (uint)1 << i;
                m_uByteBuffer |= (byte)((pValue & pMask) > 0 ? 1 : 0);
                m_iBitsInBuffer++;
            }
        }

        public void WriteSignedBits(short pSignedValue, int pBitCount)
        {
            for (int i = 0; i < pBitCount; i++)
            {
                short pMask = (short)(1 << i);
                // Each low bit of the two's complement value is written least significant first,
                // the layout that HuffmanReader.ReadBitsSigned decodes.
                this.WriteBitsBackward((uint)((pSignedValue & pMask) > 0 ? 1 : 0), 1);
            }
        }

        public void WriteTree (HuffmanTree pTree)
        {
            // Write out number of characters in dictionary
            WriteBitsBackward(pTree.LeafCount, BitsForValue + 1);

            // Write max code bit length (tree depth)
            WriteBitsBackward(pTree.MaxDepth, 8);

            // Write out Dictionary as table of <Value, Length, Code> entries
            Stack<TreeNode> pNodeStack = new Stack<TreeNode>();
            pNodeStack.Push(pTree.Root);

            while (pNodeStack.Count > 0)
            {
                TreeNode pNode = pNodeStack.Pop();
                if (pNode.HasValue) //.Leaf / value
                {
                    WriteSignedBits(pNode.Value, BitsForValue);
                    WriteBitsBackward(pNode.Depth, (int)pTree.MaxDepth);
                    WriteBitsBackward(pNode.Code, (int)pNode.Depth);
                }
                else
                {
                    // Left is pushed before Right, so the right subtree is popped and written
                    // first. The reader does not depend on leaf order, because each entry carries
                    // its own code.
                    if (pNode.Left != null)
                    {
                        pNodeStack.Push(pNode.Left);
                    }

                    if (pNode.Right != null)
                    {
                        pNodeStack.Push(pNode.Right);
                    }
                }
            }
        }

        public void WriteTreeAndCharArray(Byte[] pCharArray, HuffmanTree pTree)
        {
            //Write out Huffman dictionary
            this.WriteTree (pTree);

            // Write out number of encoded characters
            WriteBitsBackward((uint)pCharArray.Length, 32);

            for (int i = 0; i < pCharArray.Length; i++)
            {
                // The lookup needs a tree built from a byte array, since only that constructor
                // fills ValueDictionary, and every byte in the array must be a key in it. Codes go
                // out most significant bit first because HuffmanReader.ReadValue takes the top
                // code bit at the root.
                TreeNode pNode = pTree.ValueDictionary[pCharArray[i]];
                // Write char code
                WriteBitsForward (pNode.Code, (int) pNode.Depth);
            }
        }
        #endregion
    }
}
