/*
 * Holds a PDF document's cross-reference table as a list of PDFXRef entries indexed by
 * PDFXRefPtr.Index, and turns entries into objects on demand. Entries of type 'z' live inside
 * compressed object streams. For these, Position holds the list index of the container's own
 * entry, and parsed containers are cached in indirectStreams. The usual order is SetSize, then
 * SetData to load entries, which also records the file offsets of used entries.
 * SetXRefEndPositions then sorts those offsets so that each 'n' entry learns where its data ends.
 * Lookups go through GetObjItemData or GetObjItemDataChecked.
 */
namespace DradeZa {
  using DradeZa.PDFTypes;
  using DradeZa.PDFTypes.Extended;
  using System;
  using System.Collections.Generic;
  using System.IO;

  ///<summary>
  ///XRefList links PDFXRefs for a PDF Document.
  ///</summary>
  class XRefList {
    /// <summary>
    /// May be null; lookups then read from the Stream passed in instead of through the document.
    /// </summary>
    Document DOC;
    List<PDFXRef> xrefs;
    /// <summary>
    /// Starts true, and SetSize then replaces the list with fresh nulls. The list SetData sets it
    /// false, so later SetSize calls extend the list and keep its entries.
    /// </summary>
    bool bOrdered;
    /// <summary>
    /// File offsets of the non-free entries loaded through SetData or AddItemPosition. They are
    /// unsorted until SetXRefEndPositions runs.
    /// </summary>
    List<Int64> xrefsListFilePosition;
    /// <summary>
    /// Parsed object streams. GetObjStmObject keys them by the container's entry index, and
    /// AddObjectStreamCache keys them by the stream's GetPosition.
    /// </summary>
    Dictionary<long, PDFObjectStream> indirectStreams;
    /// <summary>
    /// The one shared stream that CreateObjStm hands out when no cached stream matches. Clear, and
    /// TryRemove when it drops that stream, reset it.
    /// </summary>
    PDFObjectStream indirectStream;

    ///<summary>
    /// Initializes a new instance of the XRefList class which is
    /// a linked list of PDFXRefs for a PDF Document.  
    ///</summary>
    public XRefList(Document pDoc) {
      DOC = pDoc;
      xrefs = null;
      bOrdered = true;
      xrefsListFilePosition = new List<Int64>();
      indirectStreams = new Dictionary<long, PDFObjectStream>();
      indirectStream = null;
    }

    //------------------------------------------------------------------------

    //
    // Internals
    //

    internal XRefList Clone(Document newDOC) {
      // Entries are deep-copied with CloneFull and null slots are kept. Offsets are copied, but
      // the object-stream caches are not, so the clone parses containers again on demand.
      XRefList newXRefLst = new XRefList(newDOC);
      newXRefLst.xrefs = new List<PDFXRef>();
      foreach (PDFXRef pXRef in xrefs) {
        if (pXRef != null)
          newXRefLst.xrefs.Add(pXRef.CloneFull() as PDFXRef);
        else
          newXRefLst.xrefs.Add(null);
      }
      newXRefLst.bOrdered = this.bOrdered;
      foreach (Int64 l in xrefsListFilePosition) {
        newXRefLst.xrefsListFilePosition.Add(l);
      }
      return newXRefLst;
    }

    internal List<PDFXRef> GetXREFs {
      get { return xrefs; }
    }

    internal int GetCount {
      get {
        // Zero until SetSize or Clone has created the list.
        if (xrefs != null)
          return xrefs.Count;
        return 0;
      }
    }

    public void AddItemPosition(Int64 pPos) {
      xrefsListFilePosition.Add(pPos);
    }

    public PDFXRef this[int index] {
      get {
        // An index out of range gives null rather than an exception.
        if (index >= 0 && index < xrefs.Count)
          return xrefs[index];
        return null;
      }
    }


    public void SetSize(int pSize) {
      // Never shrinks. With 10 entries, SetSize(8) does nothing. SetSize(12) while bOrdered is
      // true gives 12 empty slots and drops the old entries; once bOrdered is false, it appends 2
      // nulls and keeps them.
      if ((xrefs != null) && (xrefs.Count >= pSize))
        return;
      if (bOrdered) {
        xrefs = new List<PDFXRef>(pSize);
        for (int n = 0; n < pSize; n++)
          xrefs.Add(null);
      }
      else {
        for (int n = xrefs.Count; n < pSize; n++)
          xrefs.Add(null);
      }
    }

    //------------------------------------------------------------------------

    ///<summary>
    /// Returns a Primitive Object (for internal use only) from a PDFXRef and resolves the PDFXRef in the Document.
    ///</summary>
    public PDFObject GetObjItemDataChecked(PDFXRefPtr pXRefPtr, Stream pStream) {
      // Works like GetObjItemData but reads containers through the supplied file stream. The
      // document then resolves the entry, only when a document exists, the entry is unresolved and
      // an object came back.
      PDFObject pDFObject = null;
      if (pXRefPtr.Index >= 0 && pXRefPtr.Index < xrefs.Count) {
        PDFXRef pPDFXRef = xrefs[pXRefPtr.Index];
        if (pPDFXRef != null) {
          if (pPDFXRef.ItemType == 'z') //Compressed Stream Object
            pDFObject = GetObjStmObject(pPDFXRef, pStream);
          else {
            if (DOC != null)
              pDFObject = pPDFXRef.GetObject(DOC);
            else
              pDFObject = pPDFXRef.GetObject(pStream);
          }
          if (!pPDFXRef.IsResolved() && DOC != null && pDFObject != null) {
            DOC.ResolvePDFXRef(pPDFXRef, pDFObject);
          }
        }
      }
      return pDFObject;
    }

    public PDFObject GetObjItemData(PDFXRefPtr pXRefPtr, Stream pStream) {
      // An index out of range or an empty slot gives null.
      if (pXRefPtr.Index >= 0 && pXRefPtr.Index < xrefs.Count) {
        PDFXRef pPDFXRef = xrefs[pXRefPtr.Index];
        if (pPDFXRef != null) {
          if (pPDFXRef.ItemType == 'z') //Compressed Stream Object
            return GetObjStmObject(pPDFXRef);
          if (DOC != null)
            return pPDFXRef.GetObject(DOC);
          else
            return pPDFXRef.GetObject(pStream);
        }
      }
      return null;
    }
    public PDFObject GetObjItemData(int pIndex, Stream pStream) {
      // Unlike the pointer overload, an empty slot inside the range gives PDFNull and only an
      // index out of range gives null.
      if (pIndex >= 0 && pIndex < xrefs.Count) {
        PDFXRef pPDFXRef = xrefs[pIndex];
        if (pPDFXRef != null) {
          if (pPDFXRef.ItemType == 'z') //Compressed Stream Object
            return GetObjStmObject(pPDFXRef);
          if (DOC != null)
            return pPDFXRef.GetObject(DOC);
          else
            return pPDFXRef.GetObject(pStream);
        }
        else
          return PDFNull.PDF_NULL; //See PDF DOM
      }
      return null;
    }
    private PDFObject GetObjStmObject(PDFXRef pXRef) {
      //Is it cached:
      PDFObject pDFObject = pXRef.GetObject();
      // An entry that already holds its object is returned with no stream work.
      if (pDFObject != null)
        return pDFObject;

      // For a 'z' entry, Position is the list index of the entry for its containing stream.
      int index = (int)pXRef.Position;
      PDFObjectStream currObjectStream = null;

      //Create it
      if (!indirectStreams.ContainsKey(index) && index > -1 && index < xrefs.Count && xrefs[index] != null) {
        PDFXRef pXRefStm = xrefs[index];
        PDFStream pdfStrm = DOC.GetIndirectObject(pXRefStm) as PDFStream;

        currObjectStream = new PDFObjectStream(DOC, pdfStrm, pXRefStm.GetXRefPtr());
        if (currObjectStream.Parse())
          indirectStreams[index] = currObjectStream;
      }

      if (indirectStreams.TryGetValue(index, out currObjectStream)) {
        pDFObject = currObjectStream.GetObject(pXRef);
        // Stores the object on the entry, so later calls return it through the cache check above.
        pXRef.SetObject(pDFObject);
        return pDFObject;
      }

      return null; //indirectStream decode failed
    }
    private PDFObject GetObjStmObject(PDFXRef pXRef, Stream pDocStream) {
      //Is it cached:
      PDFObject pDFObject = pXRef.GetObject();
      if (pDFObject != null)
        return pDFObject;

      int index = (int)pXRef.Position;
      PDFObjectStream currObjectStream = null;

      //Create it
      if (!indirectStreams.ContainsKey(index) && index > -1 && index < xrefs.Count && xrefs[index] != null) {
        PDFXRef pXRefStm = xrefs[index];
        PDFXRefPtr pPDFXRefPtr = pXRefStm.GetXRefPtr();
        // Loads the container through GetObjItemDataChecked and the given file stream, which also
        // resolves the container entry in the document.
        PDFStream pdfStrm = GetObjItemDataChecked(pPDFXRefPtr, pDocStream) as PDFStream;

        currObjectStream = new PDFObjectStream(DOC, pdfStrm, pPDFXRefPtr);
        if (currObjectStream.Parse())
          indirectStreams[index] = currObjectStream;
      }

      if (indirectStreams.TryGetValue(index, out currObjectStream)) {
        pDFObject = currObjectStream.GetObject(pXRef);
        pXRef.SetObject(pDFObject);
        return pDFObject;
      }

      return null; //indirectStream decode failed
    }

    //------------------------------------------------------------------------

    //
    // XRef Item 
    //

    internal PDFXRef GetPDFXRef(Int64 pPos) {
      // A linear scan that returns the first entry, in index order, whose Position matches, or
      // null.
      foreach (PDFXRef pPDFXRef in xrefs) {
        if (pPDFXRef != null && pPDFXRef.Position == pPos)
          return pPDFXRef;
      }
      return null;
    }

    internal void ReleasePDFXRefPtr(PDFXRefPtr pXRefPtr) {
      if (pXRefPtr != null && pXRefPtr.Index >= 0 && pXRefPtr.Index < xrefs.Count) {
        PDFXRef pPDFXRef = xrefs[pXRefPtr.Index];
        // Only entries of type 'n' release their pointer; other types and empty slots are left
        // alone.
        if (pPDFXRef != null && pPDFXRef.ItemType == 'n')
          pPDFXRef.ReleasePDFXRefPtr();
      }
    }

    public void TryRemove(int pIndex, PDFXRef pOldPDFXRef) {
      // Puts pOldPDFXRef back at pIndex, then fixes the object-stream caches based on the entry it
      // displaced. A displaced 'z' entry makes its container re-resolve; restoring a 'z' over an
      // 'f' does the same through the restored entry's container. Otherwise, a cached container
      // keyed by the displaced entry's Index is dropped and emptied.
      if (pIndex < xrefs.Count) {
        PDFXRef pPDFXRef = xrefs[pIndex];
        xrefs[pIndex] = pOldPDFXRef;
        if (pPDFXRef != null) {
          if (pPDFXRef.ItemType == 'z') {
            PDFObjectStream objstm = null;
            if (indirectStreams.TryGetValue(pPDFXRef.Position, out objstm)) {
              objstm.ResoveObject(pPDFXRef, pOldPDFXRef);
              return;
            }
          }
          else if (pPDFXRef.ItemType == 'f' && pOldPDFXRef != null && pOldPDFXRef.ItemType == 'z') {
            PDFObjectStream objstm = null;
            if (indirectStreams.TryGetValue(pOldPDFXRef.Position, out objstm)) {
              objstm.ResoveObject(pPDFXRef, pOldPDFXRef);
              return;
            }
          }
          else 
            if (indirectStreams.ContainsKey(pPDFXRef.Index)) {
              PDFObjectStream objstm = null;
              if (indirectStreams.TryGetValue(pPDFXRef.Index, out objstm)) {
                indirectStreams.Remove(pPDFXRef.Index);
              }
              // Empties the parsed objects of the dropped container, after it has left the cache.
              objstm.ClearObjects();
              if (indirectStream == objstm)
                indirectStream = null;
            }
        }

      }
      else if (pIndex == xrefs.Count) {
        // One past the end appends, but only a non-null entry; any index further out throws.
        if (pOldPDFXRef != null) //xrefs only removed for fixing errors from errorsdemo.pdf
          xrefs.Add(pOldPDFXRef);
      }
      else {
        throw new IndexOutOfRangeException();
      }

    }
    public void SetData(int pIndex, PDFXRef pPDFXRef) {
      // Fills any gap with free entries. Example: with 5 entries, SetData(7, x) adds free entries
      // at 5 and 6, then x at 7.
      if (pIndex < xrefs.Count) {
        xrefs[pIndex] = pPDFXRef;
      }
      else if (pIndex == xrefs.Count)
        xrefs.Add(pPDFXRef);
      else {
        for (; pIndex > xrefs.Count; ) {
          xrefs.Add(PDFXRef.GetFreeXRef());
        }
        xrefs.Add(pPDFXRef);
      }
    }
    public void SetData(int pStart, List<PDFXRef> pData, bool pClonePDFXRef) { //bootstrap setting of PDFXRef,not precaution taken for mixing setting of PDFXRef up
      // Does nothing until SetSize has created the list, and grows it when the block runs past the
      // end.
      if (pData != null && pData.Count > 0 && xrefs != null) {
        if (pStart + pData.Count > xrefs.Count) {
          SetSize(pStart + pData.Count);
        }
        int len = pData.Count;

        /*
         * load up file positions of fixed xref items
         * free items are 0 and have invalid file positions
         * start is at 1 if first item is 65535
         */
        int start = pData[0].Generation == 65535 ? 1 : 0;
        // When the first entry has generation 65535 it is skipped; free entries add no offset.
        for (int n = start; n < len; n++) {
          if (!pData[n].ItemFree) //skip if 0 or EOF unnamed item
            xrefsListFilePosition.Add(pData[n].Position);
        }
        // From here on, SetSize extends the list instead of replacing it.
        bOrdered = false;
        if (pClonePDFXRef) {
          // With cloning, each entry is copied with CloneNoData and null slots stay null.
          foreach (PDFXRef pPDFXRef in pData) {
            xrefs[pStart++] = pPDFXRef != null ? pPDFXRef.CloneNoData() : null;
          }
        }
        else {
          foreach (PDFXRef pPDFXRef in pData) {
            xrefs[pStart++] = pPDFXRef;
          }
        }
      }
    }

    //------------------------------------------------------------------------

    //
    // Cross reference table caching
    //
    /*
     * Motivation:
     * PDFXRef.DataExists() spends an unwarrented amount of time searching for the PDFXRef objects
     * end file position if looking for each xref object that is not there this is extremely slow
     * for some files.  So we cache the end positions in PDFXRef to speed 
     * PDFXRef.DataExists().
     * 
     * The sorted xrefsListFilePosition is searched with a binary search, so the following
     * position of an xref can be looked up directly after its last occurrence.
     */
    internal void SetXRefEndPositions() {
      // sort items;
      xrefsListFilePosition.Sort();

      // Example: sorted offsets 100, 250 and 400. An entry at 250 is found at index 1, so its
      // EndPosition is 399. An entry at 300 is not found: ~BinarySearch is 2, minus 1 gives 1, so
      // its EndPosition is also 399. An entry at 400 has no later offset, so its EndPosition is
      // left unchanged.
      int len = 0;
      int end = 0;
      int count = xrefsListFilePosition.Count;

      // cache end postions for regular objects
      len = xrefs.Count;
      for (int n = 0; n < len; n++) {
        PDFXRef pPDFXRef = xrefs[n];
        if (pPDFXRef != null && pPDFXRef.ItemType == 'n') {
          end = xrefsListFilePosition.BinarySearch(pPDFXRef.Position);
          if (end < 0) {
            end = ~end - 1;
          }
          else {
            // For repeated offsets, this moves to the last equal value, so the end comes from the
            // next different offset.
            while (end + 1 < count && xrefsListFilePosition[end + 1] == pPDFXRef.Position)
              end++;
          }
          if (end + 1 < xrefsListFilePosition.Count)
            pPDFXRef.EndPosition = (int)xrefsListFilePosition[end + 1] - 1;
        }
      }
      
    }

    private PDFObjectStream CreateObjStm(PDFXRef pPDFXRef) {
      long xrefPos = pPDFXRef.Position;
      PDFObjectStream objectStream = null;
      // A cached stream keyed by the entry's Position wins. Otherwise one shared stream is created
      // once, registered under its own position, and reused.
      if (this.indirectStreams.TryGetValue(xrefPos, out objectStream))
        return objectStream;
      if (this.indirectStream == null) {
        this.indirectStream = new PDFObjectStream(this.DOC);
        this.AddObjectStreamCache(this.indirectStream);
      }
      return this.indirectStream;
    }

    internal void SetObjStmNumInCache(PDFXRef pXRef) {
      // Only entries that PDFObjectStream.IsObjectStream accepts are given a stream.
      if (PDFObjectStream.IsObjectStream(this.DOC, pXRef)) {
        PDFObjectStream objectStream = this.CreateObjStm(pXRef);
        objectStream.SetObjStmNumInCache(pXRef);
      }
    }

    internal void SetWriting(bool write) {
      // Passes the flag to every cached stream; the shared one is included once it has been
      // registered.
      foreach (PDFObjectStream objectStream in this.indirectStreams.Values)
        objectStream.SetWriting(write);
    }

    internal void AddObjectStreamCache(PDFObjectStream objectStream) {
      int pos = objectStream.GetPosition();
      // The first stream registered at a position stays; later ones at that position are ignored.
      if (!this.indirectStreams.ContainsKey(pos))
        this.indirectStreams[pos] = objectStream;
    }

    internal void Clear(bool indirectObjects) {
      // The entries themselves stay. Only the shared stream, optionally the stream cache, and the
      // offset list are cleared.
      this.indirectStream = null;
      if (indirectObjects && this.indirectStreams != null)
        this.indirectStreams.Clear();
      if (this.xrefsListFilePosition != null)
        this.xrefsListFilePosition.Clear();
    }
   }
}
