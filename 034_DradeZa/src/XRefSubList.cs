using System.IO;
using DradeZa.Util;
using DradeZa.PDFTypes;
using System;
using System.Collections.Generic;
using System.Collections;

namespace DradeZa
{
    /// <summary>
    /// XRefSubList 
    /// </summary>
    internal class XRefSubList : IEnumerable<PDFXRef>
    {
        private int m_iStartIndex;
        private int m_iHeaderLendth;

        private List<PDFXRef> m_oXRefList;
        private XRefList m_oMasterXRefList;

        public static XRefSubList ParseStream(XRefList pXRefList, Stream pStream)
        {
            string szStartIndex = PDFObject.ReadWordWithWS(pStream);
            string szXRefCount = PDFObject.ReadWordWithWS(pStream);

            string xRefCount = (szStartIndex + szXRefCount).TrimStart();        // maybe more white space
            int iIndexOfTrailer = xRefCount.IndexOf("trailer");

            if (iIndexOfTrailer > -1) // end of xref table
            {
                return null;
            }

            return new XRefSubList(pXRefList, pStream, xRefCount);
        }

        /// <summary>
        /// Parse  x-ref  table
        /// </summary>
        /// <param name="pXRefList"></param>
        /// <param name="pStream"></param>
        /// <param name="pXRefCount"></param>
        private XRefSubList(XRefList pXRefList, Stream pStream, string pXRefCount)
        {
            m_oMasterXRefList = pXRefList;
            m_iStartIndex = -1;
            m_iHeaderLendth = pXRefCount.Length;

            string[] xRefCount = pXRefCount.Trim().Split(new char[] { ' ', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);

            int iSize = 0;

            m_iStartIndex = Int32.Parse(xRefCount[0]);

            if (xRefCount.Length > 1)
            {
                iSize = Int32.Parse(xRefCount[1]);
            }
            else
            {
                iSize = Int32.Parse(PDFObject.ReadLine(pStream).Split(' ')[0]);
            }

            // Each xref item takes 20 bytes, so the subsection cannot hold more items than the stream has room for.
            long lMaxItems = Int32.MaxValue / 20;

            if (pStream.CanSeek)
            {
                lMaxItems = Math.Min(lMaxItems, Math.Max(0L, pStream.Length - pStream.Position) / 20);
            }

            if (iSize > lMaxItems)
            {
                iSize = (int)lMaxItems;
            }

            m_oXRefList = new List<PDFXRef>(iSize);

            if (iSize > 0)
            {

                PDFBlockStream oStm = PDFObject.ReadBlock(pStream, 20 * iSize);

                // Size of xref item is 20 except for insignificant tailing spaces.
                // read a whole block and traverse the data for each xref item
                int iPosStart = 0;
                int iPosStartGen = 11;
                int iPosStartType = 17;

                for (int iItem = 0; iItem < iSize; ++iItem)
                {
                    int iOffset = 20 * iItem;
                    long lPosOffset = oStm.ToLong(iPosStart + iOffset, iPosStart + iOffset + 10);
                    uint iPositon = (uint)(lPosOffset > 0 ? lPosOffset : 0);

                    uint nGeneration = oStm.ToUint(iPosStartGen + iOffset, iPosStartGen + iOffset + 5);

                    // Some corrupted documents carry a generation number like 655351, which is not a valid generation number.
                    // As we don't know what originally this is, just change it to 
                    // valid generaion number 65535 without risk to other files
                    ushort iGeneration = (nGeneration > 0xffff) ? (ushort)0xffff : (ushort)nGeneration;
                    char iItemType = oStm.GetChar(iPosStartType + iOffset);

                    PDFXRef oXRefItem = new PDFXRef(m_iStartIndex + iItem, iPositon, iGeneration, iItemType);

                    if (0 == oXRefItem.Index && !oXRefItem.ItemFree)
                    {
                        // some bad PDFs might have garbage for xref item 0,
                        // e.g. a wrong offset for xref item 0:  0000000014 65535 n 
                        // It's safer to make it a free item since there's no near physical object shift around offset 15.
                        // 
                        oXRefItem = new PDFXRef(0, 0, 0xffff, 'f');
                    }

                    m_oXRefList.Add(oXRefItem);
                }
            }
        }

        public XRefSubList(XRefList pXRefList, List<PDFXRef> pSubItems)
        {
            m_oMasterXRefList = pXRefList;
            m_iStartIndex = 0;

            m_oXRefList = new List<PDFXRef>(pSubItems);

            if (m_oXRefList.Count > 0)
            {
                PDFXRef oXRef = null;
                int count = 0;

                while (count < m_oXRefList.Count && (oXRef = m_oXRefList[count]) == null)
                {
                    count++;
                }
                if (null != oXRef)
                {
                    m_iStartIndex = oXRef.Index - count;
                }
            }

            m_iHeaderLendth = m_iStartIndex.ToString().Length + 1 + (m_oXRefList.Count).ToString().Length + 1;
        }

        /// <summary>
        /// Only for TryAdd
        /// </summary>
        /// <param name="pXRefList"></param>
        /// <param name="pStartIndex"></param>
        public XRefSubList(XRefList pXRefList, int pStartIndex)
        {
            m_oMasterXRefList = pXRefList;
            m_oXRefList = new List<PDFXRef>();
            m_iStartIndex = pStartIndex;
            m_iHeaderLendth = m_iStartIndex.ToString().Length + 1 + (m_oXRefList.Count).ToString().Length + 1;
        }

        public int Start
        {
            get { return m_iStartIndex; }
        }

        public int Count
        {
            get { return m_oXRefList.Count; }
        }

        public int End
        {
            get { return m_iStartIndex + m_oXRefList.Count - 1; }
        }

        public List<PDFXRef> XRefArray
        {
            get { return m_oXRefList; }
        }

        /// <summary>
        /// Length of data that would be saved into the file during saving
        /// </summary>
        public int DataLength
        {
            get { return this.m_iHeaderLendth + m_oXRefList.Count * 20; }
        }

        public void SaveXRefTable(Stream pStrOut)
        {
            // no white space will contain is acceptable, but will lead to save slow if there's a lot of free xrefs
            // leads to comsuming 0.2 second for one free xref !
            // 
            Queue<PDFXRef> pXrefQueue = new Queue<PDFXRef>();

            for (int i = 0; i < m_oXRefList.Count; i++)
            {
                PDFXRef oItem = m_oXRefList[i];
                if (null != oItem)                                      // type 'z', not a significant subsection !
                {
                    switch (oItem.ItemType)
                    {
                        case 'z':
                            {
                                break;
                            }
                        case 'f':
                        case 'n':
                            {
                                pXrefQueue.Enqueue(oItem);
                                // continue loop ..
                                continue;
                            }  // there's something that needed to save
                    }
                }
                // write data in the xref queue out as subsection and clear the queue
                WriteXRefTable(pStrOut, pXrefQueue);
            }
            // save what's left, the enqueued ones in the previous loop
            WriteXRefTable(pStrOut, pXrefQueue);
        }

        private void WriteXRefTable(Stream pStrOut, Queue<PDFXRef> pXrefQueue)
        {
            if (pXrefQueue?.Count > 0)
            {
                PDFXRef firstOne = pXrefQueue.Peek();                          // write out the subsection

                PDFObject.WriteLine(pStrOut, firstOne.Index.ToString() + " " + pXrefQueue.Count.ToString());

                foreach (PDFXRef oXRef in pXrefQueue)
                {
                    if (null != oXRef)
                    {
                        oXRef.SaveXRefTable(pStrOut);
                    }
                    else
                    {
                        PDFXRef.SaveXRefTableDeleted(pStrOut);
                    }
                }
                pXrefQueue.Clear();
            }
        }

        internal int TryAdd(PDFXRef pXRef)
        {
            int bResult = 2;

            int index = pXRef.Index;

            if (index == m_iStartIndex - 1)
            {
                m_oXRefList.Insert(0, pXRef);
                m_iStartIndex -= 1;
                bResult = 1;
            }
            else if (index == m_iStartIndex + m_oXRefList.Count)
            {
                m_oXRefList.Add(pXRef);
                bResult = 1;
            }
            else if (index >= m_iStartIndex && index < m_iStartIndex + m_oXRefList.Count)
            {
                m_oXRefList[index - m_iStartIndex] = pXRef;
                bResult = 0;
            }
            else if (index < m_iStartIndex)
            {
                bResult = -1;
            }

            if (0 == bResult || 1 == bResult)
            {
                this.m_oMasterXRefList.SetData(index, pXRef);
            }

            return bResult;
        }


        internal XRefSubList TryRemove(PDFXRef pXRef, PDFXRef pXRefOld)
        {
            XRefSubList subnew = null;
            int index = pXRef.Index;

            if (index == m_iStartIndex)
            {
                m_oXRefList.RemoveAt(0);
                if (m_oXRefList.Count > 0)
                {
                    m_iStartIndex += 1;
                }
            }
            else if (index == m_iStartIndex + m_oXRefList.Count - 1)
            {
                m_oXRefList.RemoveAt(m_oXRefList.Count - 1);
            }
            else if (index > m_iStartIndex && index < m_iStartIndex + m_oXRefList.Count - 1)
            {
                // in the middle, we need break
                int i = index - m_iStartIndex;
                subnew = new XRefSubList(this.m_oMasterXRefList, index + 1);

                while (i + 1 < m_oXRefList.Count)
                {
                    subnew.TryAdd(m_oXRefList[i + 1]);
                    m_oXRefList.RemoveAt(i + 1);
                }

                m_oXRefList.RemoveAt(i);
            }
            else
            {
                return null;
            }
            this.m_oMasterXRefList.TryRemove(index, pXRefOld);
            return subnew;
        }

        internal int Contains(int pIndex)
        {
            if (pIndex >= m_iStartIndex && pIndex < m_iStartIndex + m_oXRefList.Count)
            {
                return 0;
            }

            if (pIndex < m_iStartIndex)
            {
                return -1;
            }

            return 2;
        }

        public IEnumerator<PDFXRef> GetEnumerator() { foreach (PDFXRef xref in m_oXRefList) yield return xref; }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        { foreach (PDFXRef xref in m_oXRefList) yield return xref; }

        internal void CheckZeroBased()
        {
            if (null != m_oXRefList && m_oXRefList.Count > 0)
            {
                PDFXRef xRef0 = m_oXRefList[0];
                if (xRef0.ItemFree && xRef0.Index == 1)
                {
                    this.m_iStartIndex = 0;
                    for (int i = 0; i < m_oXRefList.Count; ++i)
                    {
                        m_oXRefList[i].ReIndex(i);
                    }
                    PDFUtil.Report.Msg("XRefSubList", "Repair subxref table!");
                }
            }
        }
    }
}
