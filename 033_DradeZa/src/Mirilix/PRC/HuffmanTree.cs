using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.PRC
{
	class HuffmanTree
	{
		private TreeNode m_Root;
		private UInt32 m_LeafCount;
		private UInt32 m_MaxDepth;
		private Dictionary<short, TreeNode> m_ValueDictionary;
		public TreeNode Root
		{
			get { return m_Root; }
			private set { m_Root = value; }
		}
		public UInt32 LeafCount
		{
			get { return m_LeafCount; }
			private set { m_LeafCount = value; }
		}
		public UInt32 MaxDepth
		{
			get { return m_MaxDepth; }
			private set { m_MaxDepth = value; }
		}
		public Dictionary<short, TreeNode> ValueDictionary
		{
			get { return m_ValueDictionary; }
			private set { m_ValueDictionary = value; }
		}
		public HuffmanTree(Int16[] pValues, Int32[] pCodeLengths, Int64[] pCodes)
		{
			this.LeafCount = (uint)pValues.Length;
			this.Root = new TreeNode();

			// We will create a tree off of all of the values and their codes
			for (int i = 0; i < pValues.Length; i++)
			{
				TreeNode node = Root;
				Int16 v = pValues[i];
				int len = pCodeLengths[i];
				long code = pCodes[i];
				for (int j = 1; j < len; j++)
				{
					long temp = (1L << len) >> j;
					if ((code & temp) > 0)
					{
						// read a 1
						if (node.Right == null) node.Right = new TreeNode();
						node = node.Right;
					}
					else
					{
						// read a 0
						if (node.Left == null) node.Left = new TreeNode();
						node = node.Left;
					}
				}
				if ((code & 0x01) > 0)
				{
					node.Right = new TreeNode(v);
				}
				else
				{
					node.Left = new TreeNode(v);
				}
				
			}

			// Walk the tree to calculate info about the tree
			this.MaxDepth = Root.CalculateCodes(0, 0);
		}

		public HuffmanTree(Byte[] pValues)
		{
			// Count how many unique values we have and count the frequency of each value
			this.ValueDictionary = new Dictionary<short, TreeNode>();
			foreach (byte s in pValues)
			{
				if (ValueDictionary.ContainsKey(s))
				{
					ValueDictionary[s].IncrementFrequency();
				}
				else
				{
					ValueDictionary.Add(s, new TreeNode(s));
				}
			}

			// note that "D(u)" is the level (or depth) of the node u in the tree 
			var pq = ValueDictionary.Values.ToList();
			pq.Sort();
			this.LeafCount = (uint)pq.Count;
			while(pq.Count > 1)
			{
				// pop off the two smallest nodes
				TreeNode internalNode = new TreeNode(pq[pq.Count - 1], pq[pq.Count - 2]);
				pq.RemoveRange(pq.Count - 2, 2);
				pq.Add(internalNode);
				// re-sort
				pq.Sort();
			}

			this.Root = new TreeNode(null, pq[0]);	// a bit anti-climatic but we're all done
			this.MaxDepth = Root.CalculateCodes(0, 0);
		}
		internal void Print(PRCReader pReader)
		{
			pReader.Indent("HuffmanTree");
			Root.Print(pReader);
			pReader.Dedent("HuffmanTree");
		}
	}
}
