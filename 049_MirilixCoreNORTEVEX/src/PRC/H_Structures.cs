/*
 * Builds binary prefix-code trees and decodes values from a packed bit stream with them. A
 * HuffmanTree is built either from a table of values, code lengths and codes, or from byte counts
 * by repeatedly merging the two rarest nodes. Either way, one walk of the finished tree then
 * stores each leaf's code and depth. HuffmanReader reads bits through a one-byte buffer that all
 * its read methods share. ReadTree must run first, because it loads the code table and builds the
 * tree that ReadValue and the array readers follow bit by bit.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Mirilix.Core.NORTEVEX.PRC
{
    /// <summary>
    /// A node is a leaf when HasValue is true; otherwise it is an inner node whose Left branch
    /// means a 0 bit and whose Right branch means a 1 bit. Equality and hash use only Value, so
    /// every inner node (Value 0) equals a leaf holding 0.
    /// </summary>
    internal class TreeNode : IComparable<TreeNode>, IEquatable<TreeNode>
    {
        public bool HasValue { get; private set; }
        public short Value { get; private set; }
        public TreeNode Left { get; set; }
        public TreeNode Right { get; set; }
        public int Frequency { get; private set; }
        /// <summary>
        /// GetDepthAndSetCodes sets Code and Depth on leaves, and Code keeps the first branch taken
        /// in the highest of its Depth low bits.
        /// </summary>
        public uint Code { get; private set; }
        public uint Depth { get; private set; }

        public TreeNode()
        {
            HasValue = false;
            Value = 0;
            Left = null;
            Right = null;
            Frequency = 0;
            Code = 0;
            Depth = 0;
        }

        public TreeNode(short pValue)
        {
            HasValue = true;
            Value = pValue;
            Left = null;
            Right = null;
            Frequency = 1;
            Code = 0;
            Depth = 0;
        }

        public TreeNode(TreeNode pLeft, TreeNode pRight)
        {
            HasValue = false;
            Left = pLeft;
            Right = pRight;
            Frequency = 0;
            if (Left != null)
            {
                Frequency += Left.Frequency;
            }
            if (Right != null)
            {
                Frequency += Right.Frequency;
            }
            Code = 0;
            Depth = 0;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as TreeNode);
        }

        public override int GetHashCode()
        {
            return Value;
        }

        public bool Equals(TreeNode other)
        {
            return Value == other.Value;
        }

        /// <summary>
        /// The order is reversed, so sorting puts the highest Frequency first and the rarest nodes
        /// last.
        /// </summary>
        public int CompareTo(TreeNode other)
        {
            return other.Frequency - Frequency;
        }

        internal void IncrementFrequency()
        {
            ++Frequency;
        }

        /// <summary>
        /// Each step down shifts the code left and appends 0 for Left or 1 for Right, and the
        /// greatest leaf depth is returned. For example, a leaf reached by Right then Left gets
        /// Code 0b10 and Depth 2. An inner node with no children returns 0.
        /// </summary>
        internal uint GetDepthAndSetCodes(uint pCode, uint pCodeLength)
        {
            if (HasValue)
            {
                Code = pCode;
                Depth = pCodeLength;
                return Depth;
            }
            pCode <<= 1;
            ++pCodeLength;
            uint Accumulator = 0;
            if (Left != null)
            {
                Accumulator = Math.Max(Accumulator, Left.GetDepthAndSetCodes(pCode, pCodeLength));
            }
            if (Right != null)
            {
                Accumulator = Math.Max(Accumulator, Right.GetDepthAndSetCodes(pCode | 1, pCodeLength));
            }
            return Accumulator;
        }

        internal void Print(PRCReader pRCReader)
        {
            if (HasValue)
            {
                // Bits print from the highest down, so Code 0b10 with Depth 2 prints as 10. Inner
                // nodes print nothing and recurse left, then right.
                string printRep = "Node{ Value: " + Value + "  \tCode: ";
                for (int i = (int)Depth - 1; i >= 0; --i)
                {
                    printRep += ((Code & (1 << i)) > 0) ? "1" : "0";
                }
                pRCReader.WriteString(printRep + " }");
            }
            else
            {
                if (Left != null)
                {
                    Left.Print(pRCReader);
                }
                if (Right != null)
                {
                    Right.Print(pRCReader);
                }
            }
        }
    }

    internal class HuffmanTree
    {
        public TreeNode Root { get; private set; }
        public uint LeafCount { get; private set; }
        public uint MaxDepth { get; private set; }

        public Dictionary<short, TreeNode> ValueDictionary { get; private set; }

        /// <summary>
        /// This is aim for creating the tree from the bits being read in 
        /// </summary>
        public HuffmanTree(short[] pValues, int[] pCodeLengths, long[] pCodes)
        {
            LeafCount = (uint)pValues.Length;
            Root = new TreeNode();

            for (int i = 0; i < pValues.Length; ++i)
            {
                TreeNode Parent = Root;
                short Value = pValues[i];
                int CodeLength = pCodeLengths[i];
                long Code = pCodes[i];
                // The code is walked from its most significant bit, one branch per bit except the
                // last, and inner nodes are created as needed. For CodeLength 3 and Code 0b101 the
                // masks are 4 then 2, giving Right then Left, and bit 0 makes the leaf a Right
                // child. With CodeLength 0 or 1 the leaf hangs directly under Root.
                for (int j = 1; j < CodeLength; ++j)
                {
                    long Mask = 1L << CodeLength >> j;

                    if ((Code & Mask) > 0)
                    {
                        if (Parent.Right == null)
                        {
                            Parent.Right = new TreeNode();
                        }
                        Parent = Parent.Right;
                    }
                    else
                    {
                        if (Parent.Left == null)
                        {
                            Parent.Left = new TreeNode();
                        }
                        Parent = Parent.Left;
                    }
                }
                // The leaf overwrites any child already there, so a later entry on the same path
                // replaces the earlier node.
                if ((Code & 1) > 0)
                {
                    Parent.Right = new TreeNode(Value);
                }
                else
                {
                    Parent.Left = new TreeNode(Value);
                }
            }
            // For an entry with CodeLength 3 and Code 0b101 the leaf ends with Depth 3 and Code
            // 0b101, because both are recomputed from its position.
            MaxDepth = Root.GetDepthAndSetCodes(0, 0);
        }

        public HuffmanTree(byte[] pValues)
        {
            ValueDictionary = new Dictionary<short, TreeNode>();


            foreach (byte lVal in pValues)
            {
                if (ValueDictionary.ContainsKey(lVal))
                {
                    ValueDictionary[lVal].IncrementFrequency();
                }
                else
                {
                    ValueDictionary.Add(lVal, new TreeNode(lVal));
                }
            }
            var ValueQueue = ValueDictionary.Values.ToList();
            ValueQueue.Sort();
            LeafCount = (uint)ValueQueue.Count;


            // Each pass replaces the two rarest nodes with a parent holding their summed
            // Frequency, with the rarest as Left, and re-sorts until one node remains. With counts
            // A=3, B=1, C=1, B and C first merge into a node of 2, which then merges with A.
            // List.Sort is not stable, so among equal counts the merge order is not fixed by the
            // counts alone.
            while (ValueQueue.Count > 1)
            {
                TreeNode NewNode = new TreeNode(ValueQueue[ValueQueue.Count - 1], ValueQueue[ValueQueue.Count - 2]);
                ValueQueue.RemoveRange(ValueQueue.Count - 2, 2);
                ValueQueue.Add(NewNode);
                ValueQueue.Sort();
            }
            // The finished tree becomes the Right child of an extra root, so every code starts
            // with a 1 bit and a single distinct byte gets the one-bit code 1. With empty input,
            // Root has no children and MaxDepth is 0.
            Root = new TreeNode(null, ValueQueue.Count > 0 ? ValueQueue[0] : null);
            MaxDepth = Root.GetDepthAndSetCodes(0, 0);
        }

        internal void Print(PRCReader pRCReader)
        {
            pRCReader.Indent("HuffmanTree");
            Root.Print(pRCReader);
            pRCReader.Dedent("HuffmanTree");
        }
    }

    /// <summary>
    /// This is the actual reading section.
    /// This class assumes all headers has been read in.
    /// 
    /// SO we assume we are currently reading a continous stream of data.
    /// Unlike u3d there seems to much more reading in and out of the bit stream
    /// </summary>
    internal class HuffmanReader
    {
        private BinaryReader m_oBinaryReader;

        #region Reading Bits 

        /// <summary>
        /// m_iBitsLeft counts the unread bits in m_uByteBuffer. That byte is shifted left after
        /// each bit, so the next unread bit is always bit 7.
        /// </summary>
        protected int m_iBitsLeft;
        protected byte m_uByteBuffer;

        #endregion

        /// <summary>
        /// This is the width of each table value. The entry count is read one bit wider, and
        /// ReadBitsSigned sign-extends only when this width exceeds 2.
        /// </summary>
        int m_iValueBitLength;


        HuffmanTree m_oTree;

        public HuffmanReader(byte[] pBuffer, uint pNumberBitsForValue)
        {
            MemoryStream memoryStream = new MemoryStream(pBuffer);
            m_oBinaryReader = new BinaryReader(memoryStream, System.Text.Encoding.UTF8);
            m_iValueBitLength = (int)pNumberBitsForValue;

        }

        /// <summary> Reads the given number of bits, least significant first,
        /// and sign-extends the value.
        /// </summary>
        public int ReadBitsSigned(int bits_count)
        {
            // For example, reading byte 0b1010_0000 with bits_count 4 gives bits 1, 0, 1, 0 stored
            // from bit 0 upward, so iValue is 5 and its top bit is clear.
            int iValue = 0;
            for (int i = 0; i < bits_count; ++i)
            {
                if (m_iBitsLeft == 0)
                {
                    m_uByteBuffer = m_oBinaryReader.ReadByte();
                    m_iBitsLeft = 8;
                }
                iValue |= (m_uByteBuffer >> 7) << i;
                m_uByteBuffer <<= 1;
                m_iBitsLeft--;
            }

            // Control the sign
            // sign extension Affecting the 32 bits version here,
            // 32 bits is not compatible with c# long =64 bits version.
            if (m_iValueBitLength > 2 && (iValue >> (bits_count - 1)) > 0)  // a sign exist
            {
                // Shifting left and then arithmetically right copies the highest read bit into all
                // bits above it. For example, 4 bits forming 10 become 10 << 28 >> 28, which is
                // -6.
                int leftShft = 32 - bits_count;
                iValue = iValue << leftShft;
                iValue = iValue >> leftShft;
            }

            return iValue;
        }

        /// <summary>
        /// Reads the given number of bits. Each bit is taken from the most significant
        /// end of the current byte and stored from the least significant end of the value.
        /// </summary>
        public uint ReadBits(int bits_count)
        {
            uint uValue = 0;
            for (int i = 0; i < bits_count; ++i)
            {
                if (0 == m_iBitsLeft)
                {
                    m_uByteBuffer = m_oBinaryReader.ReadByte();
                    m_iBitsLeft = 8;
                }
                uValue |= ((uint)(m_uByteBuffer >> 7) << i);
                m_uByteBuffer <<= 1;
                m_iBitsLeft--;
            }
            return uValue;
        }

        /// <summary>
        /// For the close we presume we are done reading.
        /// </summary>
        public void Close()
        {
            m_oBinaryReader.Dispose();
        }

        /// <summary>
        /// Reads the code table and builds the tree from it.
        /// </summary>
        public void ReadTree()
        {
            // The table holds the entry count, then an 8-bit width for each code-length field,
            // then for each entry a signed value, its code length and the code bits.
            uint length = ReadBits(m_iValueBitLength + 1);
            uint bitCountLength = ReadBits(8);

            long entryBits = (long)m_iValueBitLength + bitCountLength;
            // Each entry takes at least the value width plus the length-field width. A count whose
            // minimum size exceeds the unread bits is therefore rejected before allocation, with
            // the product computed in long. With width 8 and a 5-bit length field that minimum is
            // 13 bits per entry, and the code bits come on top.
            if (entryBits > 0 && length * entryBits > RemainingBits())
            {
                throw new InvalidDataException("Huffman code table is larger than the remaining data.");
            }

            var codeValues = new short[length];
            var codeBitLengths = new int[length];
            var codes = new long[length];
            for (int i = 0; i < length; ++i)
            {
                codeValues[i] = (short)ReadBitsSigned(m_iValueBitLength);
                uint codeBitLength = ReadBits((int)bitCountLength);
                if (codeBitLength > 32)
                {
                    throw new InvalidDataException("Huffman code length is out of range.");
                }
                codeBitLengths[i] = (int)codeBitLength;
                codes[i] = ReadBits(codeBitLengths[i]);
            }

            m_oTree = new HuffmanTree(codeValues, codeBitLengths, codes);
        }

        /// <summary>
        /// The result is the unread stream bytes times 8, plus the bits still waiting in the byte
        /// buffer.
        /// </summary>
        private long RemainingBits()
        {
            Stream stream = m_oBinaryReader.BaseStream;
            return (stream.Length - stream.Position) * 8 + m_iBitsLeft;
        }

        /// <summary>
        /// Decoding follows one bit per branch from Root, going right on 1 and left on 0, until it
        /// reaches a leaf. A missing branch means the bits read match no code.
        /// </summary>
        public short ReadValue()
        {
            TreeNode node = m_oTree.Root;

            while (!node.HasValue)
            {
                if (ReadBits(1) > 0)
                {
                    node = node.Right;
                }
                else
                {
                    node = node.Left;
                }
                if (node == null)
                {
                    throw new InvalidDataException("Huffman code does not match any value.");
                }
            }
            return node.Value;
        }

        /// <summary>
        /// Only the low 8 bits of each decoded value are kept, and pCount 0 returns an empty array
        /// without reading.
        /// </summary>
        public byte[] ReadEncodedValueArray(uint pCount)
        {
            byte[] uArray = new byte[pCount];
            for (int i = 0; i < pCount; ++i)
            {
                uArray[i] = (byte) ReadValue();
            }

            return uArray;
        }

        internal short[] ReadEncodedShortArray(uint pCount)
        {
            short[] uArray = new short[pCount];
            for (int i = 0; i < pCount; ++i)
            {
                uArray[i] = (short) ReadValue();
            }

            return uArray;
        }

        internal void PrintTree(PRCReader pRCReader)
        {
            m_oTree.Print(pRCReader);
        }
    }
}
