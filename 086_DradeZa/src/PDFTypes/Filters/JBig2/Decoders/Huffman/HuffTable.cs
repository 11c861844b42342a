/*
 * Builds Huffman code tables and a flat decoding lookup array from lists of table lines. Each line
 * gives a range start, a prefix length, a range bit length, a low-range flag and an out-of-band
 * flag. A table comes from a built-in line set chosen by number or enum, from a plain array of
 * prefix lengths, or from lines the caller supplies. Every constructor ends in AssignPrefixCodes,
 * which gives each line a canonical prefix code and then fills Lookup so that MaxLen bits map
 * straight to the matching line. The constructors that use built-in sets call BuildTable first,
 * because AssignPrefixCodes needs m_oLines filled.
 */
using System;
using System.Collections.Generic;

using Mirilix.Core.Utilities;

namespace DradeZa.PDFTypes.Filters.JBIG2.Decoders.Huffman
{
	/// <summary>
	/// The Huffman table.
	/// </summary>
	public class HuffTable
	{
		/// <summary>
		/// B1 to B15 select the built-in line sets in BuildTable. SymbolTable and UserDefined mark
		/// tables built from prefix lengths or from supplied lines, and BuildTable has no case for
		/// them.
		/// </summary>
		public enum HuffTableEnu
		{
			B0,
			B1,
			B2,
			B3,
			B4,
			B5,
			B6,
			B7,
			B8,
			B9,
			B10,
			B11,
			B12,
			B13,
			B14,
			B15,
			SymbolTable,
			UserDefined
		}

		/// <summary>
		/// Read only by BuildTable to pick a line set.
		/// </summary>
		private HuffTableEnu m_eHuffTable;
		/// <summary>
		/// The order of the lines matters: among lines of equal prefix length, the earlier line
		/// gets the lower code.
		/// </summary>
		private HuffLine[] m_oLines;
		/// <summary>
		/// Has 2^MaxLen entries; entry k holds the line whose code forms the top bits of k, and
		/// stays null where no code covers k.
		/// </summary>
		private HuffLine[] m_oLookup;
		/// <summary>
		/// The longest prefix length among all lines, capped at 30 by AssignPrefixCodes.
		/// </summary>
		private int m_iMaxLen;

		/// <summary>
		/// Constructor with the standard table.
		/// </summary>
		/// <param name="pTable"></param>
		public HuffTable(int pTable)
		{
			// Numbers 0 to 15 map to B0 to B15; any other number matches no case and leaves
			// m_eHuffTable at its default value, B0.
			switch (pTable)
			{
				case 0:
					m_eHuffTable = HuffTableEnu.B0;
					break;
				case 1:
					m_eHuffTable = HuffTableEnu.B1;
					break;
				case 2:
					m_eHuffTable = HuffTableEnu.B2;
					break;
				case 3:
					m_eHuffTable = HuffTableEnu.B3;
					break;
				case 4:
					m_eHuffTable = HuffTableEnu.B4;
					break;
				case 5:
					m_eHuffTable = HuffTableEnu.B5;
					break;
				case 6:
					m_eHuffTable = HuffTableEnu.B6;
					break;
				case 7:
					m_eHuffTable = HuffTableEnu.B7;
					break;
				case 8:
					m_eHuffTable = HuffTableEnu.B8;
					break;
				case 9:
					m_eHuffTable = HuffTableEnu.B9;
					break;
				case 10:
					m_eHuffTable = HuffTableEnu.B10;
					break;
				case 11:
					m_eHuffTable = HuffTableEnu.B11;
					break;
				case 12:
					m_eHuffTable = HuffTableEnu.B12;
					break;
				case 13:
					m_eHuffTable = HuffTableEnu.B13;
					break;
				case 14:
					m_eHuffTable = HuffTableEnu.B14;
					break;
				case 15:
					m_eHuffTable = HuffTableEnu.B15;
					break;
			}

			// BuildTable must run first, because AssignPrefixCodes reads m_oLines and only
			// BuildTable fills it on this path.
			BuildTable();
			AssignPrefixCodes();
		}

		/// <summary>
		/// Constructor with the a standard table specified.
		/// </summary>
		/// <param name="pHuffTableEnu"></param>
		public HuffTable(HuffTableEnu pHuffTableEnu)
		{
			m_eHuffTable = pHuffTableEnu;

			BuildTable();
			AssignPrefixCodes();
		}

		/// <summary>
		/// Constructor from a list of prefix lengths.
		/// </summary>
		/// <param name="pPrefLen"></param>
		public HuffTable(int[] pPrefLen)
		{
			// Makes one line per entry, with RangeLow 0 and the entry's index i stored as
			// RangeLen, so the lines keep the order of pPrefLen; BuildTable is not called because
			// the lines already exist.
			m_eHuffTable = HuffTableEnu.SymbolTable;
			int l = pPrefLen.Length;
			m_oLines = new HuffLine[l];
			// An entry of 0 gives a line that AssignPrefixCodes treats as unused: it gets no code
			// and no lookup entries.
			for (int i = 0; i < l; i++)
			{
				m_oLines[i] = new HuffLine(0, pPrefLen[i], i, false, false);
			}

			AssignPrefixCodes();
		}

		/// <summary>
		/// Constructor for a user defined huffman table.
		/// </summary>
		/// <param name="pLines"></param>
		internal HuffTable(List<HuffLine> pLines)
		{
			m_eHuffTable = HuffTableEnu.UserDefined;
			// ToArray copies the list's references, so the Code values set by AssignPrefixCodes
			// land on the same HuffLine objects the caller's list holds.
			m_oLines = pLines.ToArray();

			AssignPrefixCodes();
		}
		/// <summary>
		/// Gets the table lines.
		/// </summary>
		internal HuffLine[] Lines
		{
			// Returns the internal array itself, so a caller's changes to it affect this table.
			get { return m_oLines; }
		}
		/// <summary>
		/// Gets the maximum code length.
		/// </summary>
		internal int MaxLen
		{
			get { return m_iMaxLen; }
		}
		/// <summary>
		/// Gets a lookup array of lines for decoding. The index will be the next MaxLen bits of the unencoded huffman code.
		/// </summary>
		internal HuffLine[] Lookup
		{
			get { return m_oLookup; }
		}

		/// <summary>
		/// Builds the lookup table so that the decoder can retrieve lines easily.
		/// </summary>
		private void AssignPrefixCodes()
		{
			int curCode;

			int l = m_oLines.Length;

			//Establish the number of lines of each prefix length
			int[] lengths = new int[256];
			m_iMaxLen = 0;
			foreach (HuffLine line in m_oLines)
			{
				// Lengths outside 0 to 255 would index past the counts array, so they are rejected
				// before counting.
				if (line.PRefLen < 0 || line.PRefLen >= lengths.Length)
				{
					throw new InvalidOperationException("Invalid Huffman prefix length: " + line.PRefLen);
				}

				lengths[line.PRefLen]++;

				//Establish the maximum code length.
				if (line.PRefLen > m_iMaxLen)
				{
					m_iMaxLen = line.PRefLen;
				}
			}

			//The lookup table is indexed by an int built from MaxLen bits.
			if (m_iMaxLen > 30)
			{
				// 1 << 31 would overflow int, so MaxLen stops at 30 to keep the lookup size
				// positive; even 30 still means an array of 2^30 entries.
				throw new InvalidOperationException("Huffman prefix length too large for lookup table: " + m_iMaxLen);
			}

			//Create the lookup table.
			int x = 1 << m_iMaxLen;
			// Canonical assignment: the first code of length i is the first code of length i-1
			// plus the count of that length, shifted left one bit, and lines of length i then take
			// consecutive codes in array order. For the B1 lengths 1, 2, 3, 0, 3, MaxLen is 3 and
			// the codes come out as 0 (0), 2 (10), 6 (110), none, and 7 (111).
			int i = 1;
			int[] startNumbers = new int[m_iMaxLen + 1];
			// Zero-length lines are counted in lengths[0] but must not use code space, so that
			// count is cleared before it feeds startNumbers[1].
			lengths[0] = 0;
			while (i <= m_iMaxLen)
			{
				//Figure out the first code value in this prefix length
				startNumbers[i] = ((startNumbers[i - 1] + lengths[i - 1]) << 1);
				curCode = startNumbers[i];
				// Scans every line for each length, so the cost is MaxLen times the number of
				// lines.
				for (int j = 0; j < l; j++)
				{
					if (m_oLines[j].PRefLen == i)
					{
						m_oLines[j].Code = curCode;
						curCode++;
					}
				}
				i++;
			}

			//Now create a lookup table
			m_oLookup = new HuffLine[x];
			for (int cnt = 0; cnt < m_oLines.Length; cnt++)
			{
				HuffLine line = m_oLines[cnt];
				// Zero-length lines keep Code 0 from the HuffLine constructor and get no lookup
				// entries, so no index leads to them.
				if (line.PRefLen == 0)
				{
					continue;
				}

				// A code of length len covers every MaxLen-bit index whose top len bits equal it:
				// 2^(MaxLen - len) indices starting at Code shifted left by MaxLen - len. In the
				// B1 example, code 0 of length 1 fills indices 0 to 3, and code 2 of length 2
				// fills 4 and 5 (100, 101).
				int flip1 = m_iMaxLen - line.PRefLen;
				int flip = 1 << flip1;
				// A code that reaches 1 << len means the lengths ask for more codes than that
				// length can hold; for example, three lines of length 1 get codes 0, 1 and 2, and
				// 2 does not fit in one bit. The check also keeps k inside the array; lengths that
				// leave gaps instead leave some entries null.
				if (line.Code < 0 || line.Code >= (1 << line.PRefLen))
				{
					throw new InvalidOperationException("Huffman prefix lengths do not form a valid code table.");
				}

				for (int j = 0; j < flip; j++)
				{
					int k = (line.Code << flip1) | j;
					m_oLookup[k] = line;
				}
			}
		}
		/// <summary>
		/// Builds the standard huffman tables.
		/// </summary>
		private void BuildTable()
		{
			#region Build Tables

			// Each entry gives range start, prefix length, range bit length, low-range flag and
			// out-of-band flag, in the order the HuffLine constructor takes them. Only B1 to B15
			// have cases; any other value leaves m_oLines as it was.
			switch (m_eHuffTable)
			{
				// A prefix length of 0, as in the fourth B1 line, gives a line with no code that
				// Lookup never returns.
				case HuffTableEnu.B1:
					m_oLines = new HuffLine[]{
					new HuffLine(0, 1, 4, false, false),
					new HuffLine(16,2, 8, false, false),
					new HuffLine(272, 3, 16, false, false),
					new HuffLine(-1, 0, 32, true, false),
					new HuffLine(65808, 3, 32, false, false)
					}; break;
				case HuffTableEnu.B2:
					m_oLines = new HuffLine[]{
					new HuffLine(0, 1, 0, false, false),
					new HuffLine(1, 2, 0, false, false),
					new HuffLine(2, 3, 0, false, false),
					new HuffLine(3, 4, 3, false, false),
					new HuffLine(11, 5, 6, false, false),
					new HuffLine(-1, 0, 6, true, false),
					new HuffLine(75, 6, 32, false, false),
					new HuffLine(0, 6, 0, false, true)
					}; break;
				case HuffTableEnu.B3:
					m_oLines = new HuffLine[]{
					new HuffLine(-256, 8, 8, false, false),
					new HuffLine(0, 1, 0, false, false),
					new HuffLine(1, 2, 0, false, false),
					new HuffLine(2, 3, 0, false, false),
					new HuffLine(3, 4, 3, false, false),
					new HuffLine(11, 5, 6, false, false),
					new HuffLine(-257, 8, 32, true, false),
					new HuffLine(75, 7, 32, false, false),
					new HuffLine(0, 6, 0, false, true)
					}; break;
				case HuffTableEnu.B4:
					m_oLines = new HuffLine[]{
					new HuffLine(1, 1, 0, false, false),
					new HuffLine(2, 2, 0, false, false),
					new HuffLine(3, 3, 0, false, false),
					new HuffLine(4, 4, 3, false, false),
					new HuffLine(12, 5, 6, false, false),
					new HuffLine(-1, 0, 32, true, false),
					new HuffLine(76, 5, 32, false, false)
					}; break;
				case HuffTableEnu.B5:
					m_oLines = new HuffLine[]{
					new HuffLine(-255, 7, 8, false, false),
					new HuffLine(1, 1, 0, false, false),
					new HuffLine(2, 2, 0, false, false),
					new HuffLine(3, 3, 0, false, false),
					new HuffLine(4, 4, 3, false, false),
					new HuffLine(12, 5, 6, false, false),
					new HuffLine(-256, 7, 32, true, false),
					new HuffLine(76, 6, 32, false, false)
					}; break;
				case HuffTableEnu.B6:
					m_oLines = new HuffLine[]{
					new HuffLine(-2048, 5, 10, false, false),
					new HuffLine(-1024, 4, 9, false, false),
					new HuffLine(-512, 4, 8, false, false),
					new HuffLine(-256, 4, 7, false, false),
					new HuffLine(-128, 5, 6, false, false),
					new HuffLine(-64, 5, 5, false, false),
					new HuffLine(-32, 4, 5, false, false),
					new HuffLine(0, 2, 7, false, false),
					new HuffLine(128, 3, 7, false, false),
					new HuffLine(256, 3, 8, false, false),
					new HuffLine(512, 4, 9, false, false),
					new HuffLine(1024, 4, 10, false, false),
					new HuffLine(-2049, 6, 32, true, false),
					new HuffLine(2048, 6, 32, false, false)
					}; break;
				case HuffTableEnu.B7:
					m_oLines = new HuffLine[]{
					new HuffLine(-1024, 4, 9, false, false),
					new HuffLine(-512, 3, 8, false, false),
					new HuffLine(-256, 4, 7, false, false),
					new HuffLine(-128, 5, 6, false, false),
					new HuffLine(-64, 5, 5, false, false),
					new HuffLine(-32, 4, 5, false, false),
					new HuffLine(0, 4, 5, false, false),
					new HuffLine(32, 5, 5, false, false),
					new HuffLine(64, 5, 6, false, false),
					new HuffLine(128, 4, 7, false, false),
					new HuffLine(256, 3, 8, false, false),
					new HuffLine(512, 3, 9, false, false),
					new HuffLine(1024, 3, 10, false, false),
					new HuffLine(-1025, 5, 32, true, false),
					new HuffLine(2048, 5, 32, false, false)
					}; break;
				case HuffTableEnu.B8:
					m_oLines = new HuffLine[]{
					new HuffLine(-15, 8, 3, false, false),
					new HuffLine(-7, 9, 1, false, false),
					new HuffLine(-5, 8, 1, false, false),
					new HuffLine(-3, 9, 0, false, false),
					new HuffLine(-2, 7, 0, false, false),
					new HuffLine(-1, 4, 0, false, false),
					new HuffLine(0, 2, 1, false, false),
					new HuffLine(2, 5, 0, false, false),
					new HuffLine(3, 6, 0, false, false),
					new HuffLine(4, 3, 4, false, false),
					new HuffLine(20, 6, 1, false, false),
					new HuffLine(22, 4, 4, false, false),
					new HuffLine(38, 4, 5, false, false),
					new HuffLine(70, 5, 6, false, false),
					new HuffLine(134, 5, 7, false, false),
					new HuffLine(262, 6, 7, false, false),
					new HuffLine(390, 7, 8, false, false),
					new HuffLine(646, 6, 10, false, false),
					new HuffLine(-16, 9, 32, true, false),
					new HuffLine(1670, 9, 32, false, false),
					new HuffLine(0, 2, 0, false, true)
					}; break;
				case HuffTableEnu.B9:
					m_oLines = new HuffLine[]{
					new HuffLine(-31, 8, 4, false, false),
					new HuffLine(-15, 9, 2, false, false),
					new HuffLine(-11, 8, 2, false, false),
					new HuffLine(-7, 9, 1, false, false),
					new HuffLine(-5, 7, 1, false, false),
					new HuffLine(-3, 4, 1, false, false),
					new HuffLine(-1, 3, 1, false, false),
					new HuffLine(1, 3, 1, false, false),
					new HuffLine(3, 5, 1, false, false),
					new HuffLine(5, 6, 1, false, false),
					new HuffLine(7, 3, 5, false, false),
					new HuffLine(39, 6, 2, false, false),
					new HuffLine(43, 4, 5, false, false),
					new HuffLine(75, 4, 6, false, false),
					new HuffLine(139, 5, 7, false, false),
					new HuffLine(267, 5, 8, false, false),
					new HuffLine(523, 6, 8, false, false),
					new HuffLine(779, 7, 9, false, false),
					new HuffLine(1291, 6, 11, false, false),
					new HuffLine(-32, 9, 32, true, false),
					new HuffLine(3339, 9, 32, false, false),
					new HuffLine(0, 2, 0, false, true)
					}; break;
				case HuffTableEnu.B10:
					m_oLines = new HuffLine[]{
					new HuffLine(-21, 7, 4, false, false),
					new HuffLine(-5, 8, 0, false, false),
					new HuffLine(-4, 7, 0, false, false),
					new HuffLine(-3, 5, 0, false, false),
					new HuffLine(-2, 2, 2, false, false),
					new HuffLine(2, 5, 0, false, false),
					new HuffLine(3, 6, 0, false, false),
					new HuffLine(4, 7, 0, false, false),
					new HuffLine(5, 8, 0, false, false),
					new HuffLine(6, 2, 6, false, false),
					new HuffLine(70, 5, 5, false, false),
					new HuffLine(102, 6, 5, false, false),
					new HuffLine(134, 6, 6, false, false),
					new HuffLine(198, 6, 7, false, false),
					new HuffLine(326, 6, 8, false, false),
					new HuffLine(582, 6, 9, false, false),
					new HuffLine(1094, 6, 10, false, false),
					new HuffLine(2118, 7, 11, false, false),
					new HuffLine(-22, 8, 32, true, false),
					new HuffLine(4166, 8, 32, false, false),
					new HuffLine(0, 2, 0, false, true)
					}; break;
				case HuffTableEnu.B11:
					m_oLines = new HuffLine[]{
					new HuffLine(1, 1, 0, false, false),
					new HuffLine(2, 2, 1, false, false),
					new HuffLine(4, 4, 0, false, false),
					new HuffLine(5, 4, 1, false, false),
					new HuffLine(7, 5, 1, false, false),
					new HuffLine(9, 5, 2, false, false),
					new HuffLine(13, 6, 2, false, false),
					new HuffLine(17, 7, 2, false, false),
					new HuffLine(21, 7, 3, false, false),
					new HuffLine(29, 7, 4, false, false),
					new HuffLine(45, 7, 5, false, false),
					new HuffLine(77, 7, 6, false, false),
					new HuffLine(-1, 0, 32, true, false),
					new HuffLine(141, 7, 32, false, false)
					}; break;
				case HuffTableEnu.B12:
					m_oLines = new HuffLine[]{
					new HuffLine(1, 1, 0, false, false),
					new HuffLine(2, 2, 0, false, false),
					new HuffLine(3, 3, 1, false, false),
					new HuffLine(5, 5, 0, false, false),
					new HuffLine(6, 5, 1, false, false),
					new HuffLine(8, 6, 1, false, false),
					new HuffLine(10, 7, 0, false, false),
					new HuffLine(11, 7, 1, false, false),
					new HuffLine(13, 7, 2, false, false),
					new HuffLine(17, 7, 3, false, false),
					new HuffLine(25, 7, 4, false, false),
					new HuffLine(41, 8, 5, false, false),
					new HuffLine(-1, 0, 32, true, false),
					new HuffLine(73, 8, 32, false, false)
					}; break;
				case HuffTableEnu.B13:
					m_oLines = new HuffLine[]{
					new HuffLine(1, 1, 0, false, false),
					new HuffLine(2, 3, 0, false, false),
					new HuffLine(3, 4, 0, false, false),
					new HuffLine(4, 5, 0, false, false),
					new HuffLine(5, 4, 1, false, false),
					new HuffLine(7, 3, 3, false, false),
					new HuffLine(15, 6, 1, false, false),
					new HuffLine(17, 6, 2, false, false),
					new HuffLine(21, 6, 3, false, false),
					new HuffLine(29, 6, 4, false, false),
					new HuffLine(45, 6, 5, false, false),
					new HuffLine(77, 7, 6, false, false),
					new HuffLine(-1, 0, 32, true, false),
					new HuffLine(141, 7, 32, false, false)
					}; break;
				case HuffTableEnu.B14:
					m_oLines = new HuffLine[]{
					new HuffLine(-2, 3, 0, false, false),
					new HuffLine(-1, 3, 0, false, false),
					new HuffLine(0, 1, 0, false, false),
					new HuffLine(1, 3, 0, false, false),
					new HuffLine(2, 3, 0, false, false),
					new HuffLine(-1, 0, 32, true, false),
					new HuffLine(-1, 0, 32, false, false)
					}; break;
				case HuffTableEnu.B15:
					m_oLines = new HuffLine[]{
					new HuffLine(-24, 7, 4, false, false),
					new HuffLine(-8, 6, 2, false, false),
					new HuffLine(-4, 5, 1, false, false),
					new HuffLine(-2, 4, 0, false, false),
					new HuffLine(-1, 3, 0, false, false),
					new HuffLine(0, 1, 0, false, false),
					new HuffLine(1, 3, 0, false, false),
					new HuffLine(2, 4, 0, false, false),
					new HuffLine(3, 5, 1, false, false),
					new HuffLine(5, 6, 2, false, false),
					new HuffLine(9, 7, 4, false, false),
					new HuffLine(-25, 7, 32, true, false),
					new HuffLine(25, 7, 32, false, false)
					}; break;
			}
			#endregion
		}

		/// <summary>
		/// One table row: the constructor values are read-only, and only Code changes, set by
		/// AssignPrefixCodes after all lines exist.
		/// </summary>
		internal class HuffLine
		{
			private int m_iRangeLow;
			private int m_iPRefLen;
			private int m_iRangeLen;
			private bool m_bOOB;
			private bool m_bLowVal;
			private int m_iCode;

			/// <summary>
			/// The parameter order puts pLowVal before pOOB, which matters when reading the table
			/// literals above.
			/// </summary>
			public HuffLine(int pRangeLow, int pPRefLen, int pRangeLen, bool pLowVal, bool pOOB)
			{
				m_iRangeLow = pRangeLow;
				m_iPRefLen = pPRefLen;
				m_iRangeLen = pRangeLen;
				m_bLowVal = pLowVal;
				m_bOOB = pOOB;
				m_iCode = 0;
			}
			public int RangeLow
			{
				get
				{
					return m_iRangeLow;
				}
			}
			public int PRefLen
			{
				get
				{
					return m_iPRefLen;
				}
			}
			public int RangeLen
			{
				get { return m_iRangeLen; }
			}
			public bool LowVal
			{
				get { return m_bLowVal; }
			}
			public bool OOB
			{
				get { return m_bOOB; }
			}
			public int Code
			{
				get { return m_iCode; }

				set { m_iCode = value; }
			}

			/// <summary>
			/// Prints Code in binary without leading zeros, so code 2 of length 3 shows as 10, not
			/// 010.
			/// </summary>
			public override string ToString()
			{
				return Convert.ToString(m_iCode, 2);
			}
		}
	}
}
