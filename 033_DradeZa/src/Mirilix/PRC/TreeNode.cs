/*
 * A node of a Huffman code tree: leaves carry an Int16 value, and internal nodes carry only
 * children and the sum of their frequencies. CompareTo orders nodes by descending frequency, so
 * sorting a List puts the rarest nodes at the end, where HuffmanTree removes them. Equality and
 * hashing use only Value. CalculateCodes gives each leaf its code and depth in one walk and
 * returns the largest depth, and Print uses these to show each code as a bit string.
 */
using System;
using System.Linq;

namespace Mirilix.PRC
{
	class TreeNode : IComparable<TreeNode>, IEquatable<TreeNode>
	{
		private Boolean m_HasValue;
		private Int16 m_Value;
		private TreeNode m_Left;
		private TreeNode m_Right;
		private int m_Frequency;
		private UInt32 m_Code;
		private UInt32 m_Depth;
		public Boolean HasValue
		{
			get { return m_HasValue; }
			private set { m_HasValue = value; }
		}
		public Int16 Value
		{
			get { return m_Value; }
			private set { m_Value = value; }
		}
		public TreeNode Left
		{
			get { return m_Left; }
			set { m_Left = value; }
		}
		public TreeNode Right
		{
			get { return m_Right; }
			set { m_Right = value; }
		}
		public int Frequency
		{
			get { return m_Frequency; }
			private set { m_Frequency = value; }
		}
		public UInt32 Code
		{
			get { return m_Code; }
			private set { m_Code = value; }
		}
		public UInt32 Depth
		{
			get { return m_Depth; }
			private set { m_Depth = value; }
		}
		public TreeNode()
		{
			this.HasValue = false;
			this.Value = 0;
			this.Left = null;
			this.Right = null;
			this.Frequency = 0;
			this.Code = 0;
			this.Depth = 0;
		}
		public TreeNode(Int16 pValue)
		{
			this.HasValue = true;
			this.Value = pValue;
			this.Left = null;
			this.Right = null;
			this.Frequency = 1;
			this.Code = 0;
			this.Depth = 0;
		}
		public TreeNode(TreeNode pLeft, TreeNode pRight)
		{
			this.HasValue = false;
			this.Left = pLeft;
			this.Right = pRight;
			this.Frequency = 0;
			if (this.Left != null) this.Frequency += this.Left.Frequency;
			// A null child adds nothing, so a node with one child copies that child's frequency.
			if (this.Right != null) this.Frequency += this.Right.Frequency;
			this.Code = 0;
			this.Depth = 0;
		}
		public override bool Equals(object obj)
		{
			return this.Equals(obj as TreeNode);
		}
		public override int GetHashCode()
		{
			// Internal nodes all keep a Value of 0, so they share this hash and compare equal to
			// each other.
			return this.Value;
		}
		public bool Equals(TreeNode other)
		{
			return this.Value == other.Value;
		}
		public int CompareTo(TreeNode other)
		{
			// note that this is what really makes it a min heap
			return other.Frequency - this.Frequency;
		}
		internal void IncrementFrequency()
		{
			Frequency += 1;
		}
		internal UInt32 CalculateCodes(UInt32 pCode, UInt32 pDepth)
		{
			if (this.HasValue == true)
			{
				this.Code = pCode;
				this.Depth = pDepth;
				return this.Depth;
			}
			else
			{
				// Increase the depth
				pCode <<= 1;
				pDepth++;
				uint maxDepth = 0;
				if (this.Left != null) maxDepth = Math.Max(maxDepth, this.Left.CalculateCodes(pCode + 0, pDepth));
				if (this.Right != null) maxDepth = Math.Max(maxDepth, this.Right.CalculateCodes(pCode + 1, pDepth));
				return maxDepth;
			}

		}

		internal void Print(PRCReader pReader)
		{
			// print indented tree node
			if (HasValue == true)
			{
				var s = "Node{ Value: " + Value + "  \tCode: ";
				// Bits are printed from the most significant down; depth 3 with code 5 prints
				// "101", and depth 0 prints no bits.
				for (int i = (int)(this.Depth - 1); i >= 0; i--)
				{
					s += ((this.Code & (1 << i)) > 0 ? "1" : "0");
				}
				pReader.WriteString(s + " }");
			}
			else
			{
				if (Left != null) Left.Print(pReader);
				if (Right != null) Right.Print(pReader);
			}
		}
	}
}
