using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DradeZa.PDFTypes;
using DradeZa.Util;

namespace DradeZa
{
	/// <summary>
	/// A PDF "XRef Sub Section"
	/// </summary>
	internal class XRefSubList : IEnumerable<PDFXRef>
	{
		int m_nStartIndex;			// 'x' in x yyy
		int m_nDataLen;				// Length in chars of the sub section heading
		List<PDFXRef> m_arrPDFXRef;		// List of objects defined in this sub section

		XRefList m_pXRefList;

		/// <summary>
		/// Create an XRefSubList from a PDFStream
		/// </summary>
		/// <param name="pXRefList"></param>
		/// <param name="pStream"></param>
		/// <returns></returns>
		public static XRefSubList ParseStream(XRefList pXRefList, Stream pStream)
		{
			// Reads one raw line; a heading whose count sits on the following line has its
			// count read by the constructor.
			string strLine1 = PDFObject.ReadRawLine(pStream);

			// If we reach "trailer" then we're done
			string strSubItemInst = strLine1.TrimStart();
			// Any occurrence of "trailer" ends the table, so a null return means no further
			// subsections.
			if (strSubItemInst.IndexOf("trailer") > -1)
			{
				return null;
			}

			return new XRefSubList(pXRefList, pStream, strSubItemInst);
		}

		/// <summary>
		/// Parse the Cross-Reference Table section from a stream
		/// </summary>
		/// <param name="pXRefList"></param>
		/// <param name="pStream"></param>
		/// <param name="pXRefCount"></param>
		private XRefSubList(XRefList pXRefList, Stream pStream, string pXRefCount)
		{
			m_pXRefList = pXRefList;
			m_nStartIndex = -1;

			// Heading length is kept so DataLength can add it to the 20 bytes per entry.
			m_nDataLen = pXRefCount.Length;

			// The sub list opening tag may be shorter then the actual XRefData
			// (i.e. it may be on a different line)
			string[] arrXRefSubSec = pXRefCount.Trim().Split(new char[] { ' ', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
			int nCount = 0;
			m_nStartIndex = int.Parse(arrXRefSubSec[0]);
			if (arrXRefSubSec.Length > 1)
			{
				nCount = int.Parse(arrXRefSubSec[1]);
			}
			else
			{
				// The heading held only the start index, so the count is taken from the next line.
				string strNext = PDFObject.ReadLine(pStream);
				string[] arrXRefSubSec2 = strNext.Split(new char[] { ' ' });
				nCount = int.Parse(arrXRefSubSec2[0]);
			}

			// Each entry occupies 20 bytes, so the stream bounds how many entries can follow
			int nCapacity = 0;
			if (pStream.CanSeek)
			{
				// Caps the preallocation by the bytes left in the stream, so a huge or negative
				// count cannot reserve a huge list; with 200 bytes left at most 10 entries are
				// reserved.
				long lMaxEntries = Math.Max(0L, (pStream.Length - pStream.Position) / 20);
				nCapacity = (int)Math.Min((long)Math.Max(nCount, 0), lMaxEntries);
			}

			m_arrPDFXRef = new List<PDFXRef>(nCapacity);

			// The loop still runs nCount times; the capacity only sizes the initial list.
			for (int i = 0; i < nCount; i++)
			{
				string strLine = PDFObject.ReadLine(pStream, 20); // "0000000016 00000 n\x0d\x0a"

				// Columns are fixed: offset in 0-9, generation in 11-15, status flag at 17.
				long lTest = long.Parse(strLine.Substring(0, 10));
				// Negative offsets are stored as zero rather than wrapping to a large unsigned
				// value.
				uint uOffset = (uint)(lTest > 0 ? lTest : 0);
				uint uGen = uint.Parse(strLine.Substring(11, 5));
				// Generations above 65535 are clamped to 65535 to fit a ushort.
				ushort usGen = (uGen > (uint)0xFFFF) ? (ushort)0xFFFF : (ushort)uGen;

				char cStat = strLine[17];

				PDFXRef pXRef = new PDFXRef(((int)m_nStartIndex + i), uOffset, usGen, cStat); // PDF_uint32 pdf_object_num, PDF_uint32 pdf_ref_offset, uint16 us_gen_num, char pc_status
				m_arrPDFXRef.Add(pXRef);
			}
		}

		public XRefSubList(XRefList pXRefList, List<PDFXRef> pSubItems)
		{
			m_pXRefList = pXRefList;
			m_arrPDFXRef = new List<PDFXRef>(pSubItems);

			m_nStartIndex = 0;
			if (m_arrPDFXRef.Count > 0)
			{
				m_nStartIndex = m_arrPDFXRef[0].Index;
			}
			// Heading length is start digits, a space, count digits and a line break; start 12
			// with 3 entries gives 2+1+1+1 = 5.
			m_nDataLen = m_nStartIndex.ToString().Length + 1 + m_arrPDFXRef.Count.ToString().Length + 1;
		}

		public XRefSubList(XRefList pXRefList, int pStartIndex)
		{
			m_pXRefList = pXRefList;
			m_arrPDFXRef = new List<PDFXRef>();

			m_nStartIndex = pStartIndex;
			m_nDataLen = m_nStartIndex.ToString().Length + 1 + m_arrPDFXRef.Count.ToString().Length + 1;
		}

		#region Properties
		/// <summary>
		/// Get the array index of the first item in the sub section
		/// </summary>
		public int Start
		{
			get { return m_nStartIndex; }
		}

		/// <summary>
		/// Get the sub section item count
		/// </summary>
		public int Count
		{
			get
			{
				return m_arrPDFXRef.Count;
			}
		}

		/// <summary>
		/// The array index of the last item in the sub section
		/// </summary>
		public int End
		{
			get { return m_nStartIndex + m_arrPDFXRef.Count - 1; }
		}

		/// <summary>
		/// Get the array of XRef Items
		/// </summary>
		public List<PDFXRef> XRefArray
		{
			get { return m_arrPDFXRef; }
		}

		public int DataLength
		{
			// Total bytes written: heading plus 20 bytes per entry.
			get { return m_nDataLen + m_arrPDFXRef.Count * 20; }
		}
		#endregion

		public void SaveXRefTable(Stream pStrOut)
		{
			//
			// Construct the sub list header using the start of the object
			// indices and the count.
			//
			StringBuilder strBldr = new StringBuilder();
			strBldr.Append(m_nStartIndex.ToString());
			strBldr.Append(' ');
			strBldr.Append(m_arrPDFXRef.Count);

			// Write the header
			PDFObject.WriteLine(pStrOut, strBldr.ToString());
			
			//
			// Write the XRef table entries
			//
			foreach (PDFXRef pXRef in m_arrPDFXRef)
			{
				if (pXRef != null)
				{
					pXRef.SaveXRefTable(pStrOut);
				}
				else
				{
					// A null slot is written as a free entry so the entry count still matches the
					// heading.
					PDFXRef.WriteFreeHeadItem(pStrOut);
				}
			}
		}

		//
		// -1 == not inserted, index lies before this subsection
		// 0 == inserted in place of null
		// 1 == inserted in prepend/append
		// 2 == not inserted, index lies beyond this subsection
		//
		internal int PutItem(PDFXRef pItem)
		{
			int nRet = 2;

			int nIndex = pItem.Index;

			// Only indices adjacent to or inside the range are accepted, keeping the subsection
			// contiguous.
			if (nIndex == m_nStartIndex - 1)
			{
				// If the object index is one less than the first index
				// insert the new at the head
				m_arrPDFXRef.Insert(0, pItem);
				// Prepending shifts the first index down so each entry stays at Start plus its
				// position.
				m_nStartIndex--;
				nRet = 1;
			}
			else if (nIndex == m_nStartIndex + m_arrPDFXRef.Count)
			{
				// If the object index is one greater than the last, add it to the end
				m_arrPDFXRef.Add(pItem);
				nRet = 1;
			}
			else if (nIndex >= m_nStartIndex && nIndex < m_nStartIndex + m_arrPDFXRef.Count)
			{
				// if the object index is somewhere inside the range, just overwrite it
				m_arrPDFXRef[(int)nIndex - m_nStartIndex] = pItem;
				nRet = 0;
			}
			else if (nIndex < m_nStartIndex)
			{
				// Indicate not inserted because object index is out of range of this sub section
				nRet = -1;
			}

			// The parent list is updated only when the item was actually stored here.
			if (nRet == 0 || nRet == 1)
			{
				// set the xref data pointer to the parent
				m_pXRefList.SetData(nIndex, pItem);
			}

			return nRet;
		}

		/// <summary>
		/// Remove an item from our list; returns the new subsection split off to remove it, if any
		/// </summary>
		/// <param name="pItemToRemove"></param>
		/// <param name="pSearchXRef"></param>
		internal XRefSubList RemoveItem(PDFXRef pItemToRemove, PDFXRef pSearchXRef)
		{
			XRefSubList pParent = null;
			int nIndex = pItemToRemove.Index;
			if (nIndex == this.m_nStartIndex)
			{
				// item to be removed is at the start, just remove it
				m_arrPDFXRef.RemoveAt(0);
				// The start index is kept when the list becomes empty, so an empty subsection
				// reports End as Start minus one.
				if (m_arrPDFXRef.Count > 0)
				{
					m_nStartIndex++;
				}
			}
			else if (nIndex == this.m_nStartIndex + m_arrPDFXRef.Count - 1)
			{
				// item to be removed is at the end, just remove it
				m_arrPDFXRef.RemoveAt(m_arrPDFXRef.Count - 1);
			}
			else if (nIndex > m_nStartIndex && nIndex < m_nStartIndex + m_arrPDFXRef.Count - 1)
			{
				// item to be removed is in the middle, we need to split the data
				int nMidIndex = nIndex - m_nStartIndex;

				// First construct offset table of elements to be split, they form
				// the start of our new xref subsection
				pParent = new XRefSubList(m_pXRefList, nIndex + 1);

				// Populate new sub section from here
				while (nMidIndex + 1 < m_arrPDFXRef.Count)
				{
					pParent.PutItem(m_arrPDFXRef[nMidIndex + 1]);
					m_arrPDFXRef.RemoveAt(nMidIndex + 1);
				}
				pParent.m_nDataLen = pParent.m_nStartIndex.ToString().Length + 1 + pParent.m_arrPDFXRef.Count.ToString().Length + 1;

				// remove middle item (do this last because otherwise the removeat in the above loop messes up our indexes)
				m_arrPDFXRef.RemoveAt(nMidIndex);
			}
			else
			{
				// item to be removed is not in this subsection, we shouldn't have searched this subsection
				return null;
			}

			// The parent is told of the removal only after this subsection changed; the not-found
			// branch returns before it.
			m_pXRefList.TryRemove(nIndex, pSearchXRef);
			return pParent;
		}

		/// <summary>
		/// Determine where a given index resides within this objectlist; <0 left of us, ==0 us, >0 right of us
		/// </summary>
		/// <param name="nIndex"></param>
		/// <returns></returns>
		internal int FindIndex(int nIndex)
		{
			// Returns 2, not 1, for indices above the range, matching PutItem's "beyond" code.
			if (nIndex >= this.m_nStartIndex && nIndex < this.m_nStartIndex + m_arrPDFXRef.Count)
			{
				// in range
				return 0;
			}
			else if (nIndex < this.m_nStartIndex)
			{
				// out of range, too low
				return -1;
			}
			else
			{
				// out of range, too high
				return 2;
			}
		}

		#region IEnumerable Members

		public IEnumerator<PDFXRef> GetEnumerator()
		{
			foreach (PDFXRef pItem in m_arrPDFXRef)
			{
				yield return pItem;
			}
		}

		#endregion

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			foreach (PDFXRef pItem in m_arrPDFXRef)
			{
				yield return pItem;
			}
		}

		#endregion

		#region restore_ordering

		internal void RepairSubList()
		{
			if (m_arrPDFXRef == null || m_arrPDFXRef.Count <= 0)
			{
				return;
			}

			PDFXRef pFirstOne = m_arrPDFXRef[0];
			// Repair runs only when the first entry is free and numbered 1, which is taken as a
			// table numbered one too high; entries are then renumbered from 0.
			if (!pFirstOne.ItemFree || pFirstOne.Index != 1)
			{
				return;
			}

			m_nStartIndex = 0;
			for (int i = 0; i < m_arrPDFXRef.Count; i++)
			{
				m_arrPDFXRef[i].SetIndex(i);
			}

			PDFUtil.Report.MsgSilent("XRefSubList", "Repair subxref table!");
		}

		#endregion // restore_ordering
	}
}
