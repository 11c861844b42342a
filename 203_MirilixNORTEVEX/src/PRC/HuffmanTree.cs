using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.NORTEVEX.PRC
{
    class TreeNode : IComparable<TreeNode>, IEquatable<TreeNode>
    {
        public bool HasValue { get; private set; }
        public short Value { get; private set; }

        // References to other nodes 
        public TreeNode Left { get; set; }
        public TreeNode Right { get; set; }

        // The number of times this node or any child nodes have been used (leafs and words only)
        public int Frequency { get; private set; }

        //Derived binary code (leafs and words only)
        public uint Code { get; private set; }

        //Derived code length (leafs and words only)
        public uint Depth { get; private set; }

        // No-value Constructor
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

        // Value / Leaf Constructor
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

        // Branching Node Constructor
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
            return this.Equals(obj as TreeNode);
        }

        public override int GetHashCode()
        {
            return this.Value;
        }

        public bool Equals(TreeNode other)
        {
            return this.Value == other.Value;
        }

        public int CompareTo(TreeNode other)
        {
            return other.Frequency - this.Frequency;
        }

        /// <summary>
        /// Increment the frequency of this node's 
        /// value in the tree (leafs only).
        /// </summary>
        internal void Grow()
        {
            Frequency += 1;
        }

        /// <summary>
        /// Recursively calculate the minimum binary code for each leaf in 
        /// the tree according to the Huffman algorithm
        /// </summary>
        internal uint SetCode(uint pCode, uint pDepth)
        {
            // Set code for value/leaf nodes    
            if (HasValue)
            {
                Code = pCode;
                Depth = pDepth;

                return Depth;
            }

            // Set code for branch
            pCode = pCode << 1;
            pDepth++;

            uint pMaxChildCodeLength = 0;
            if (Left != null)
            {
                pMaxChildCodeLength = Math.Max(pMaxChildCodeLength, Left.SetCode(pCode, pDepth));
            }
            if (Right != null)
            {
                pMaxChildCodeLength = Math.Max(pMaxChildCodeLength, Right.SetCode(pCode | 1, pDepth));
            }

            return pMaxChildCodeLength;
        }

        /// <summary>
        /// Write strings out for each value/leaf in the tree.
        /// Strings constructed from code and word.
        /// </summary>
        internal void AppendString(PRCReader pReader)
        {
            if (HasValue)
            {
                string pString = "Node{ Value: " + Value + "  \tCode: ";
                for (int iBit = (int)Depth - 1; iBit >= 0; iBit--)
                {
                    pString += ((Code & (1 << iBit)) > 0) ? "1" : "0";
                }
                pReader.WriteString(pString + " }");
                return;
            }
            if (Left != null)
            {
                Left.AppendString(pReader);
            }
            if (Right != null)
            {
                Right.AppendString(pReader);
            }
        }
    }

    class HuffmanTree
    {
        public TreeNode Root { get; private set; }
        public uint LeafCount { get; private set; }
        public uint MaxDepth { get; private set; }
        public Dictionary<short, TreeNode> ValueDictionary { get; private set; }

        /// <summary>
        /// Build binary tree out of value result array and coding length array
        /// </summary>
        public HuffmanTree(short[] pValues, int[] pCodeLengths, long[] pCodes)
        {
            LeafCount = (uint)pValues.Length;
            this.Root = new TreeNode();

            for (int i = 0; i < pValues.Length; i++)
            {
                TreeNode pNode = Root;

                // Pull current elements
                short pValue = pValues[i];
                int pCodeLength = pCodeLengths[i];
                long pCode = pCodes[i];

                // Go through code bits
                for (int j = 1; j < pCodeLength; j++)
                {
                    long bit = 1L << pCodeLength >> j;
                    if ((pCode & bit) > 0)
                    {
                        // Check for existing branch
                        if (pNode.Right is null)
                        {
                            pNode.Right = new TreeNode();
                        }

                        // Move to next node
                        pNode = pNode.Right;
                    }
                    else
                    {
                        // Check for existing branch
                        if (pNode.Left is null)
                        {
                            pNode.Left = new TreeNode();
                        }

                        // Move to next node
                        pNode = pNode.Left;
                    }
                }
                // Last bit
                // Create leaf node with Value
                if ((pCode & 1) > 0)
                {
                    pNode.Right = new TreeNode(pValue);
                }
                else
                {
                    pNode.Left = new TreeNode(pValue);
                }
            }

            MaxDepth = Root.SetCode(0, 0);
        }

        /// <summary>
        /// Build tree out of an array of values
        /// </summary>
        public HuffmanTree(Byte[] pValues)
        {
            ValueDictionary = new Dictionary<short, TreeNode>();
            foreach (var pByte in pValues)
            {
                if (ValueDictionary.ContainsKey(pByte))
                {
                    ValueDictionary[pByte].Grow();
                }
                else
                {
                    ValueDictionary.Add(pByte, new TreeNode(pByte));
                }
            }
            List<TreeNode> pNodeList = ValueDictionary.Values.ToList();
            pNodeList.Sort();
            LeafCount = (uint)pNodeList.Count;

            while (pNodeList.Count > 1)
            {
                TreeNode pNewNode = new TreeNode(pNodeList[pNodeList.Count - 1], pNodeList[pNodeList.Count - 2]);
                pNodeList.RemoveRange(pNodeList.Count - 2, 2);
                pNodeList.Add(pNewNode);
                pNodeList.Sort();
            }

            Root = new TreeNode(null, pNodeList[0]);
            MaxDepth = Root.SetCode(0, 0);

        }

        internal void AppendString(PRCReader pReader)
        {
            pReader.Indent("HuffmanTree");
            Root.AppendString(pReader);
            pReader.Dedent("HuffmanTree");
        }
    }
}
