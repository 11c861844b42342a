/*
 * Packs values into a byte stream bit by bit. Each bit is shifted into a one-byte buffer from the
 * low end, and the buffer is written out once it holds eight bits and another bit arrives.
 * WriteTreeAndCharArray writes a tree section, then a 32-bit length, then the code for each input
 * byte. Close must be called so that Flush writes the last partial byte.
 */
using System.IO;
using System.Collections.Generic;

namespace Mirilix.Core.NORTEVEX.PRC
{
	class HuffmanWriter
	{
		private BinaryWriter m_oBinaryWriter = null;
		private byte m_uRemainder = 0;
		/// <summary>
		/// Number of bits held in m_uRemainder, from 0 to 8. A full byte stays buffered until the
		/// next bit arrives or Flush writes it.
		/// </summary>
		private int m_iRemainderBits = 0;
		private int m_iValueBitLength;

		// Constructors
		public HuffmanWriter(Stream pStream, int pValueBitLength)
		{
			m_oBinaryWriter = new BinaryWriter(pStream);
			m_uRemainder = 0;
			m_iRemainderBits = 0;
			m_iValueBitLength = pValueBitLength;
		}

		// Properties
		public uint Remainder
		{
			get
			{
				// Free bit slots left in the current byte, which is 0 right after the eighth bit.
				return (uint)(8 - m_iRemainderBits);
			}
		}

		// Methods
		internal void Flush()
		{
			if (m_iRemainderBits > 0)
			{
				// Left-aligns the partial byte with zero padding, so three pending bits 101 become
				// 10100000.
				m_oBinaryWriter.Write((byte)(m_uRemainder << (8 - m_iRemainderBits)));
				m_iRemainderBits = 0;
			}
			m_oBinaryWriter.Flush();
		}

		public void Close()
		{
			this.Flush();
			m_oBinaryWriter.Dispose();
		}

		/// <summary>
		/// Writes the low pBitCount bits least significant first, so 6 with count 3 gives 0, 1, 1.
		/// </summary>
		public void WriteBitsBackward(uint pValue, int pBitCount)
		{
			for (int i = 0; i < pBitCount; ++i)
			{
				if (m_iRemainderBits == 8)
				{
					m_oBinaryWriter.Write(m_uRemainder);
					m_iRemainderBits = 0;
					m_uRemainder = 0;
				}

				m_uRemainder <<= 1;

				uint mask = (uint)(1 << i);

				// Read bit from value.
				m_uRemainder |= (byte)((pValue & mask) > 0 ? 1 : 0);

				// Increment the number of bits processed.
				++m_iRemainderBits;
			}
		}

		/// <summary>
		/// Writes most significant first, so 6 with count 3 gives 1, 1, 0.
		/// </summary>
		public void WriteBitsForward(uint pValue, int pBitCount)
		{
			for (int i = pBitCount - 1; i >= 0; --i)
			{
				if (m_iRemainderBits == 8)
				{
					m_oBinaryWriter.Write(m_uRemainder);
					m_iRemainderBits = 0;
					m_uRemainder = 0;
				}

				m_uRemainder <<= 1;

				uint mask = (uint)(1 << i);

				// Read bit from value.
				m_uRemainder |= (byte)((pValue & mask) > 0 ? 1 : 0);

				// Increment the number of bits processed.
				++m_iRemainderBits;
			}
		}

		public void WriteSignedBits(short pSignedValue, int pBitCount)
		{
			short mask = 0;

			for (int i = 0; i < pBitCount; ++i)
			{
				// Create mask.
				mask = (short)(1 << i);

				WriteBitsBackward((uint)(((pSignedValue & mask) > 0) ? 1 : 0), 1);
			}
		}

		public void WriteTree(HuffmanTree pTree)
		{
			WriteBitsBackward(pTree.LeafCount, m_iValueBitLength + 1); // Value is the number of leaves.

			WriteBitsBackward(pTree.MaxDepth, 8); // Always assume 8 bits of tree depth

			Stack<TreeNode> pStack = new Stack<TreeNode>();

			pStack.Push(pTree.Root);

			// Depth-first walk: Right is pushed after Left, so it is popped first and
			// right-subtree leaves come out first.
			while (pStack.Count > 0)
			{
				TreeNode pNode = pStack.Pop();

				if (pNode.HasValue)
				{
					WriteSignedBits(pNode.Value, m_iValueBitLength);

					WriteBitsBackward(pNode.Depth
									  , (int)pTree.MaxDepth
									  );

					WriteBitsBackward(pNode.Code, (int)pNode.Depth);
				}
				else
				{
					if (pNode.Left != null) pStack.Push(pNode.Left);
					if (pNode.Right != null) pStack.Push(pNode.Right);
				}
			}
		}

		public void WriteTreeAndCharArray(byte[] pCharArray, HuffmanTree pTree)
		{
			WriteTree(pTree);

			WriteBitsBackward((uint)pCharArray.Length, 32);

			for (int i = 0; i < pCharArray.Length; ++i)
			{
				TreeNode pNode = pTree.ValueDictionary[(short)pCharArray[i]];
				// Data codes go most significant bit first, while codes in the tree section go
				// least significant bit first.
				WriteBitsForward(pNode.Code, (int)pNode.Depth);
			}
		}
	}
}
