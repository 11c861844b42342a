/*
 * Keeps a document's cross-reference entries in a list indexed by object number and turns them
 * into objects on request. Entries arrive through SetSize and the SetData overloads, which also
 * record the byte offsets of in-use uncompressed entries so that Normalize can later give each one
 * an end offset. Lookups go through the GetObjItemData methods; entries of type 'z' live inside
 * object streams, which are parsed once, cached by container object number and read under a shared
 * lock. For writing, CompressPDFObject assigns objects to object streams and BuildObjectStreams
 * builds them, while XRefSubList edits feed back through SetData and TryRemove.
 */
using System.IO;
using DradeZa.Util;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using System.Collections.Generic;

namespace DradeZa
{
    /// <summary>
    /// Slots may be null, and the list itself stays null until SetSize or Clone creates it, which
    /// is why Count checks for null.
    /// </summary>
    internal class XRefList
    {
        private Document m_oDoc;
        private List<PDFXRef> m_oXRefArray;
        /// <summary>
        /// True until the first bulk SetData; while true, SetSize rebuilds the list instead of
        /// extending it.
        /// </summary>
        bool m_bVirgin;
        /// <summary>
        /// Byte offsets of in-use entries that are not of type 'z', kept in step by the bulk
        /// SetData and read by Normalize.
        /// </summary>
        HashSet<long> m_oObjPosSet;
        /// <summary>
        /// Parsed or newly created object streams, keyed by the object number of the stream's own
        /// entry; a 'z' entry stores that number in its Position.
        /// </summary>
        private Dictionary<long, PDFObjectStream> m_oObjStreams;
        /// <summary>
        /// Object stream that newly compressed objects are added to when they have no container
        /// yet; GetObjectStream creates it lazily.
        /// </summary>
        private PDFObjectStream m_oNewObjStream;
        // used for getting array of xrefs locked, in case that multiple thread access this xref list
        private object m_oSyncRoot;

        public XRefList(Document pDoc)
            : base()
        {
            this.m_oSyncRoot = new object();
            this.m_oDoc = pDoc;
            this.m_oXRefArray = null;
            this.m_bVirgin = true;
            this.m_oObjPosSet = new HashSet<long>();
            this.m_oObjStreams = new Dictionary<long, PDFObjectStream>();
            this.m_oNewObjStream = null;
        }

        /// <summary>
        /// The clone gets fully copied entries with null slots kept as null, the virgin flag and
        /// the offset set; parsed object streams and the pending new object stream are not carried
        /// over, so the clone parses containers again on demand.
        /// </summary>
        internal XRefList Clone(Document pClonedDoc)
        {
            XRefList oXRefList = new XRefList(pClonedDoc);

            oXRefList.m_oXRefArray = new List<PDFXRef>();

            foreach (PDFXRef oXRef in this.m_oXRefArray)
            {
                if (null != oXRef)
                {
                    oXRefList.m_oXRefArray.Add(oXRef.CloneFull() as PDFXRef);
                }
                else
                {
                    oXRefList.m_oXRefArray.Add(null);
                }
            }

            oXRefList.m_bVirgin = this.m_bVirgin;

            foreach (long nPos in this.m_oObjPosSet)
            {
                oXRefList.m_oObjPosSet.Add(nPos);
            }

            return oXRefList;
        }

        internal List<PDFXRef> XRefData
        {
            get { return m_oXRefArray; }
        }

        internal int Count
        {
            get
            {
                if (null != this.m_oXRefArray)
                {
                    return this.m_oXRefArray.Count;
                }

                return 0;
            }
        }

        /// <summary>
        /// Records an offset for Normalize without touching the entry list.
        /// </summary>
        public void AddItemPosition(long pPos)
        {
            m_oObjPosSet.Add(pPos);
        }


        public PDFXRef this[int index]
        {
            get
            {
                // An index at or beyond Count yields null instead of throwing.
                if (index < m_oXRefArray.Count)
                    return m_oXRefArray[index];
                return null;
            }
        }

        /// <summary>
        /// Set size 
        /// </summary>
        /// <param name="pSize"></param>
        public void SetSize(int pSize)
        {
            // The list only grows, so a smaller pSize leaves it as is. While still virgin the list
            // is recreated as pSize nulls, dropping any earlier entries; afterwards nulls are
            // appended up to pSize, e.g. Count 3 and pSize 5 adds two null slots.
            if ((null == m_oXRefArray) || (m_oXRefArray.Count < pSize))
            {
                if (m_bVirgin)
                {
                    m_oXRefArray = new List<PDFXRef>(pSize);

                    for (int i = 0; i < pSize; i++)
                    {
                        m_oXRefArray.Add(null);
                    }
                }
                else
                {
                    for (int i = m_oXRefArray.Count; i < pSize; i++)
                    {
                        m_oXRefArray.Add(null);
                    }
                }
            }
        }

        /// <summary>
        /// Unlike GetObjItemData, this variant resolves object-stream containers through itself and
        /// applies the document's security transform to any entry not yet marked Decrypted; a null
        /// slot or an out-of-range index gives null.
        /// </summary>
        public PDFObject GetObjItemDataChecked(PDFXRefPtr pXRefPtr, Stream pStream)
        {
            PDFObject oPDFObject = null;

            if (pXRefPtr.Index < this.m_oXRefArray.Count)
            {
                PDFXRef oPDFXRef = this.m_oXRefArray[pXRefPtr.Index];

                if (null != oPDFXRef)
                {
                    // 'z' marks an object stored inside an object stream rather than at a file
                    // offset.
                    if (oPDFXRef.ItemType == 'z')
                    {
                        oPDFObject = GetObjItemStreamObjectChecked(oPDFXRef, pStream);
                    }
                    else if (null != m_oDoc)
                    {
                        oPDFObject = oPDFXRef.GetObject(m_oDoc);
                    }
                    else
                    {
                        oPDFObject = oPDFXRef.GetObject(pStream);      // need secure
                    }

                    if (false == oPDFXRef.Decrypted && null != this.m_oDoc && null != oPDFObject)
                    {
                        m_oDoc.DocSecurityTransform(oPDFXRef, oPDFObject);
                    }
                }
            }

            return oPDFObject;
        }

        /// <summary>
        /// With and without lock to save resource 
        /// </summary>
        /// <param name="pXRefPtr"></param>
        /// <param name="pStream"></param>
        /// <returns></returns>
        public PDFObject GetObjItemData(PDFXRefPtr pXRefPtr, Stream pStream)
        {
            // No security transform is applied here; a null slot and an out-of-range index both
            // give null.
            if (pXRefPtr.Index < this.m_oXRefArray.Count)
            {
                PDFXRef oPDFXRef = this.m_oXRefArray[pXRefPtr.Index];

                if (null != oPDFXRef)
                {
                    if (oPDFXRef.ItemType == 'z')
                    {
                        return GetObjItemStreamObject(oPDFXRef);
                    }
                    else if (null != m_oDoc)
                    {
                        return oPDFXRef.GetObject(m_oDoc);
                    }
                    else
                    {
                        return oPDFXRef.GetObject(pStream);      // need secure
                    }
                }

                return null;
            }

            return null;

        }

        /// <summary>
        /// With and without lock to save resource  
        /// </summary>
        /// <param name="pIndex"></param>
        /// <param name="pStream"></param>
        /// <returns></returns>
        public PDFObject GetObjItemData(int pIndex, Stream pStream)
        {
            if (pIndex < this.m_oXRefArray.Count)
            {
                PDFXRef oPDFXRef = this.m_oXRefArray[pIndex];

                if (null != oPDFXRef)
                {
                    if (oPDFXRef.ItemType == 'z')
                    {
                        return GetObjItemStreamObject(oPDFXRef);
                    }
                    else if (null != m_oDoc)
                    {
                        return oPDFXRef.GetObject(m_oDoc);
                    }
                    else
                    {
                        return oPDFXRef.GetObject(pStream);      // need secure
                    }
                }

                // In this overload an empty slot inside the range yields PDF_NULL while an index
                // past the end yields null, so callers can tell the two apart.
                return PDFNull.PDF_NULL;
            }

            return null;
        }

        private PDFObject GetObjItemStreamObject(PDFXRef pXRef)
        {
            // Lock every thing for XRefList to GetObjItemStreamObject since the data is in local data for collection like ObjStreams, compressed streams 
            // are all modifiable and has deadlock issue with mutex
            lock (this.m_oSyncRoot)
            {
                // Data already stored on the entry by an earlier call is returned directly.
                PDFObject oObject = pXRef.GetObject();

                if (null != oObject)   //if the pXRefData isn't null, return it
                {
                    return oObject;
                }

                // For a 'z' entry, Position holds the object number of its containing object
                // stream, not a byte offset.
                int index = (int)pXRef.Position;

                PDFObjectStream objStm = null;

                // The container is loaded and parsed only once and cached only if parsing
                // succeeds, so after a failed parse this call returns null and the next request
                // tries again.
                if (false == m_oObjStreams.ContainsKey(index) && -1 < index && index < m_oXRefArray.Count && null != m_oXRefArray[index])
                {
                    PDFXRef pXRefStmObj = m_oXRefArray[index];
                    PDFStream localObjStm = this.m_oDoc.GetXRefItem(pXRefStmObj) as PDFStream;
                    // Using cotr with pXRefStream as parameter will make objStm not secured
                    objStm = new PDFObjectStream(this.m_oDoc, localObjStm, pXRefStmObj.GetXRefPtr());

                    if (objStm.ParseCompressedStream())
                    {
                        this.m_oObjStreams[index] = objStm;
                    }
                }

                if (m_oObjStreams.TryGetValue(index, out objStm))
                {
                    oObject = objStm.GetObject(pXRef);
                    // Storing the object on the entry lets later calls return early at the check
                    // above.
                    pXRef.SetData(oObject);
                    return oObject;
                }
                return null;
            }
        }


        private PDFObject GetObjItemStreamObjectChecked(PDFXRef pXRef, Stream pBufStream)
        {

            lock (this.m_oSyncRoot)
            {
                PDFObject oObject = pXRef.GetObject();

                if (null != oObject)   //if the pXRefData isn't null, return it
                {
                    return oObject;
                }

                int index = (int)pXRef.Position;
                PDFObjectStream objStm = null;

                if (false == this.m_oObjStreams.ContainsKey(index) && -1 < index && index < this.m_oXRefArray.Count && null != this.m_oXRefArray[index])
                {
                    PDFXRefPtr pXRefStmObjPtr = m_oXRefArray[index].GetXRefPtr();
                    // The container is fetched through GetObjItemDataChecked, so it gets the
                    // security transform too; if that re-enters this method on the same thread,
                    // the nested lock does not block, as Monitor locks are reentrant.
                    PDFStream localObjStm = this.GetObjItemDataChecked(pXRefStmObjPtr, pBufStream) as PDFStream;
                    // Using cotr with pXRefStream as parameter will make objStm not secured
                    objStm = new PDFObjectStream(this.m_oDoc, localObjStm, pXRefStmObjPtr);

                    if (objStm.ParseCompressedStream())
                    {
                        this.m_oObjStreams[index] = objStm;
                    }
                }

                if (this.m_oObjStreams.TryGetValue(index, out objStm))
                {
                    oObject = objStm.GetObject(pXRef);
                    pXRef.SetData(oObject);
                    return oObject;
                }
                return null;
            }
        }


        /// <summary>
        /// Only used by PDFEngine.dll
        /// It's not reliable since deleted items may have position 0 
        /// </summary>
        /// <param name="pPosition"></param>
        /// <returns></returns>
        internal PDFXRef GetXRefItemByPos(long pPosition)
        {
            // Linear scan that returns the first entry with that offset.
            foreach (PDFXRef oXRef in m_oXRefArray)
            {
                if (null != oXRef && oXRef.Position == pPosition)
                {
                    return oXRef;
                }
            }

            return null;
        }

        /// <summary>
        /// Release object data of one xref by its pointer
        /// </summary>
        /// <param name="pPDFXRefPtr"></param>
        internal void ReleaseObjItemData(PDFXRefPtr pPDFXRefPtr)
        {
            if (null != pPDFXRefPtr && pPDFXRefPtr.Index < m_oXRefArray.Count)
            {
                PDFXRef oPDFXRef = this.m_oXRefArray[pPDFXRefPtr.Index];

                if (null != oPDFXRef && oPDFXRef.ItemType == 'n')  // make sure this is referred to an object instead of object stream .
                {
                    oPDFXRef.ReleaseObjectData();
                }
            }
        }

        /// <summary>
        /// Puts pOldPDFXRef, or null, into slot pIndex and then keeps object streams consistent
        /// with the entry being replaced. An index equal to Count appends a non-null pOldPDFXRef;
        /// an index beyond Count throws IndexOutOfRangeException.
        /// </summary>
        public void TryRemove(int pIndex, PDFXRef pOldPDFXRef)
        {
            if (pIndex < m_oXRefArray.Count)
            {
                PDFXRef pXRef = m_oXRefArray[pIndex];
                m_oXRefArray[pIndex] = pOldPDFXRef;
                if (pXRef != null)
                {
                    // A replaced compressed entry is also taken out of its container stream.
                    if (pXRef.ItemType == 'z')
                    {
                        PDFObjectStream stream = null;
                        if (m_oObjStreams.TryGetValue(pXRef.Position, out stream))
                        {
                            stream.TryRemove(pXRef, pOldPDFXRef);
                        }
                    }
                    else if (pXRef.ItemType == 'f' && pOldPDFXRef != null &&
                        pOldPDFXRef.ItemType == 'z')
                    {
                        // When a free entry gives way to a compressed one, the container of the
                        // restored entry is told about the swap as well.
                        PDFObjectStream stream = null;
                        if (m_oObjStreams.TryGetValue(pOldPDFXRef.Position, out stream))
                        {
                            stream.TryRemove(pXRef, pOldPDFXRef);
                        }
                    }
                    else if (m_oObjStreams.ContainsKey(pXRef.Index))
                    {
                        // The replaced entry was itself an object stream container, so the stream
                        // is dropped from the cache and deleted, and it stops receiving new
                        // objects if it was the current one.
                        PDFObjectStream stream = null;
                        if (m_oObjStreams.TryGetValue(pXRef.Index, out stream))
                        {
                            m_oObjStreams.Remove(pXRef.Index);
                        }
                        stream.DeleteThySelf();
                        if (m_oNewObjStream == stream)
                        {
                            m_oNewObjStream = null;
                        }
                    }
                }
            }
            else if (pIndex == m_oXRefArray.Count)
            {
                if (null != pOldPDFXRef)
                {
                    m_oXRefArray.Add(pOldPDFXRef);
                }
            }
            else
            {
                throw new System.IndexOutOfRangeException();
            }
        }

        /// <summary>
        /// Set data
        /// </summary>
        /// <param name="pIndex"></param>
        /// <param name="pPDFXRef"></param>
        public void SetData(int pIndex, PDFXRef pPDFXRef)
        {
            // Past the end, the gap is padded with free entries, not nulls: with Count 5 and
            // pIndex 8, free entries go to 5, 6 and 7 and the item to 8.
            if (pIndex < m_oXRefArray.Count)
            {
                m_oXRefArray[pIndex] = pPDFXRef;
            }
            else if (m_oXRefArray.Count == pIndex)
            {
                m_oXRefArray.Add(pPDFXRef);
            }
            else
            {
                while (pIndex > m_oXRefArray.Count)
                {
                    m_oXRefArray.Add(PDFXRef.GetFreeXRef());
                }
                m_oXRefArray.Add(pPDFXRef);
            }
        }

        public void SetData(int pStart, List<PDFXRef> pData, bool pClonePDFXRef)
        {
            // Nothing happens when pData is null or empty or the list has not been created.
            if (null != pData && 0 < pData.Count && null != m_oXRefArray)
            {
                if (pStart + pData.Count > m_oXRefArray.Count)
                {
                    // SetSize runs before m_bVirgin is cleared, so the first bulk load that needs
                    // more room starts from a fresh list of nulls.
                    SetSize(pStart + pData.Count);
                }

                m_bVirgin = false;

                foreach (PDFXRef oXRef in pData)
                {
                    // The replaced entry's offset leaves the set and the new entry's offset joins
                    // it, keeping Normalize's offsets in step; free and 'z' entries have no offset
                    // of their own.
                    PDFXRef old = m_oXRefArray[pStart];
                    if (oXRef != null && pClonePDFXRef)
                    {
                        m_oXRefArray[pStart++] = oXRef.CloneNoData();
                    }
                    else
                    {
                        m_oXRefArray[pStart++] = oXRef;
                    }
                    if (old != null && !old.ItemFree && old.ItemType != 'z')
                    {
                        m_oObjPosSet.Remove(old.Position);
                    }

                    if (oXRef != null && !oXRef.ItemFree && oXRef.ItemType != 'z')
                    {
                        m_oObjPosSet.Add(oXRef.Position);
                    }
                }
            }
        }

        /// <summary>
        /// 优化
        /// 给每个 PDFXref 最终的结束位置
        /// </summary>
        internal void Normalize()
        {
            // Offsets are grouped into 2048-byte buckets (shift 11) to narrow the search for each
            // entry's place in the sorted offset list.
            int nOffset = 11;
            List<long> oPosList = new List<long>(this.m_oObjPosSet);

            oPosList.Sort();

            int nCount = 0;
            int nIndex = 0;

            // nMax is one more than the bucket of the largest offset, so bitsarr has one slot per
            // bucket.
            long nMax = (oPosList[oPosList.Count - 1] >> nOffset) + 1;

            int[] bitsarr = new int[nMax];


            nCount = oPosList.Count;

            // bitsarr[b] ends up as the first index in the sorted list whose bucket is b or
            // higher; for offsets 15, 900 and 3000 the buckets are 0, 0 and 1, giving bitsarr =
            // [0, 2].
            for (int i = 0; i < nCount; i++)
            {
                long nUpper = oPosList[i] >> nOffset;

                // fill with index
                if (nUpper >= nIndex)
                {
                    do
                    {
                        bitsarr[nIndex++] = i;

                    } while (nUpper >= nIndex);
                }
            }

            nCount = m_oXRefArray.Count;

            for (int i = 0; i < nCount; i++)
            {
                PDFXRef oItem = m_oXRefArray[i];

                if (oItem != null && oItem.ItemType == 'n')
                {
                    // The first index of the next bucket is an upper bound, so LastIndexOf
                    // searches backwards from there; for 900 it starts at index 2 and finds 900 at
                    // index 1.
                    long nUpper = (oItem.Position >> nOffset) + 1;


                    // probably the last upper bucket, use the last saved index
                    if (nUpper < nMax)
                    {
                        nIndex = bitsarr[nUpper];
                        nIndex = oPosList.LastIndexOf(oItem.Position, nIndex);
                    }
                    else
                    {
                        // An entry in the highest bucket has no next bucket, so the whole list is
                        // searched.
                        nIndex = oPosList.LastIndexOf(oItem.Position);
                    }

                    if (nIndex < 0)
                    {
                        // If the offset is absent, the complement of BinarySearch's insertion
                        // point, minus one, picks the largest offset below it.
                        nIndex = ~oPosList.BinarySearch(oItem.Position) - 1;
                    }

                    // EndPosition is one byte before the next known offset, 2999 for the entry at
                    // 900; the entry with the largest offset keeps its EndPosition unchanged.
                    if (nIndex + 1 < oPosList.Count)
                        oItem.EndPosition = (int)oPosList[nIndex + 1] - 1;
                }
            }
        }

        /// <summary>
        /// Touch any compress object stream xrefs.  
        /// Call when xrefs are written to a doc
        /// </summary>
        internal void TouchedCompressedObjStreamXRefs()
        {
            if (this.m_oObjStreams != null && this.m_oObjStreams.Count > 0)
            {
                // Keys are container object numbers, so the line below flags each container's own
                // entry as Touched.
                foreach (long key in m_oObjStreams.Keys)
                {
                    this.XRefData[((int)key)].Touched = true;
                }
            }
        }

        //
        // GetObjectStream
        //    This method looks up the containing object stream of a specific object.
        //    If there's no result, it uses the current new object stream, creating it if needed.
        //
        private PDFObjectStream GetObjectStream(PDFXRef pXRef)
        {
            // Once an object is decided for compressing, it won't change, so we could cache
            // the containing object stream
            long key = pXRef.Position;

            PDFObjectStream objstm = null;
            // Because a 'z' entry's Position is its container's object number, an already
            // compressed object goes back to the same stream.
            if (m_oObjStreams.TryGetValue(key, out objstm))
            {
                return objstm;
            }

            // Otherwise the shared new stream is used, created and registered the first time it is
            // needed.
            if (m_oNewObjStream == null)
            {
                m_oNewObjStream = new PDFObjectStream(this.m_oDoc);
                AddObjectStream(m_oNewObjStream);
            }

            return m_oNewObjStream;
        }



        internal void CompressPDFObject(PDFXRef pXRef)
        {
            // Objects that IsCompressable rejects are left uncompressed.
            if (PDFObjectStream.IsCompressable(this.m_oDoc, pXRef))
            {
                PDFObjectStream pdfObjStm = this.GetObjectStream(pXRef);
                if (null != pdfObjStm)
                {
                    pdfObjStm.AddXRef(pXRef);
                }
            }
        }

        internal void BuildObjectStreams(bool pForceRebuild)
        {
            foreach (PDFObjectStream objstm in m_oObjStreams.Values)
            {
                objstm.BuildCompressedStream(pForceRebuild);
            }
        }

        internal void AddObjectStream(PDFObjectStream pObjectStream)
        {
            int key = pObjectStream.Key;
            // The first stream registered under a key is kept; later ones with the same key are
            // ignored.
            if (!m_oObjStreams.ContainsKey(key))
            {
                m_oObjStreams[key] = pObjectStream;
            }
        }

        internal void ResetObjectStreams(bool pResetCompressedStreams)
        {
            // The current new stream and the offset set are always dropped, but the cache of
            // parsed streams only when pResetCompressedStreams is true.
            this.m_oNewObjStream = null;

            if (true == pResetCompressedStreams && null != this.m_oObjStreams)
                this.m_oObjStreams.Clear();

            if (null != this.m_oObjPosSet)
            {
                this.m_oObjPosSet.Clear();
            }
            // Don't release old object streams, whose info is still being used by producing doc
        }

        
        internal void ClearObjPosList()
        {
            if (null != this.m_oObjPosSet)
            {
                this.m_oObjPosSet.Clear();
            }
        }
    }
}
