/*
 * Keeps the column definitions of a PDF document as a PDF array of dictionaries stored at a
 * cross-reference pointer, plus a list of the non-deleted items sorted by `DisplayOrder`. Array
 * positions (an item's `RealIndex`) and list positions can differ, because deleted entries stay in
 * the array while `Parse` leaves them out of the list. Loading from XML or from another instance
 * rewrites the array and then calls `Parse` to rebuild the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DradeZa.PDFTypes;
using System.Xml;
using System.Xml.Linq;

namespace DradeZa.Columns
{
  public class BSIColumns : IEnumerable<BSIColumnItem>
  {
    public const string KEY_USERDEFINEDCOLUMNS_HEADER = "MirilixUserDefinedColumns";

    PDFXRefPtr m_oXRefPtr;
    Document m_oDoc;
    PDFArray m_oArray;

    List<BSIColumnItem> m_oItems;

    //// Reads from a file
    internal BSIColumns(Document pDoc, PDFXRefPtr pXRefPtr)
    {
      m_oDoc = pDoc;
      m_oXRefPtr = pXRefPtr;
      m_oArray = m_oDoc.GetXRefItem(m_oXRefPtr) as PDFArray;
      Parse();
    }

    //// Writes to a file
    internal BSIColumns(Document pDoc)
    {
      m_oDoc = pDoc;
      m_oArray = new PDFArray();
      PDFXRef oXRef = m_oDoc.Add(m_oArray);
      m_oXRefPtr = oXRef.GetXRefPtr();
      Parse();
    }

    public void SaveToXml(XmlWriter pXmlTextWriter)
    {
      // Walks the raw array rather than the sorted list and does not check `Deleted` itself.
      for(int i = 0; i < m_oArray.Length; ++i)
      {
        PDFDictionary oDict = m_oArray[i] as PDFDictionary;
        if (oDict != null)
        {
          BSIColumnItem oItem = BSIColumnItem.FromDictionary(this, oDict, i);
          pXmlTextWriter.WriteStartElement("NORLANIAColumnItem");
          oItem.SaveToXml(pXmlTextWriter);
          pXmlTextWriter.WriteEndElement();
        }
      }
    }

    public void LoadFromXml(XElement pXel)
    {
      Edit();
      // Removing index 0 once per original length empties the array.
      for (int i = 0, iLength = m_oArray.Length; i < iLength; ++i)
        m_oArray.RemoveAt(0);

      foreach (XElement oItemEl in pXel.Elements("NORLANIAColumnItem"))
      {
        BSIColumnItem oItem = BSIColumnItem.FromXElement(this, oItemEl);
        m_oArray.Add(oItem.Dict);
      }
      Parse();
    }

    public void LoadFromExisting(BSIColumns pExisting)
    {
      Edit();
      // Clear out this one
      for (int i = 0, iLength = m_oArray.Length; i < iLength; ++i)
        m_oArray.RemoveAt(0);

      // Entries are cloned so the two instances do not share objects.
      for (int i = 0; i < pExisting.m_oArray.Length; ++i)
      {
        PDFObject o = pExisting.m_oArray[i];
        m_oArray.Add(o.Clone());
      }

      Dictionary<PDFXRefPtr, PDFObject> oMap = new Dictionary<PDFXRefPtr, PDFObject>();
      // Collects the indirect objects that the cloned entries point to in the source document.
      PDFObject.GetPtrBasedObjects(pExisting.Document, m_oArray, oMap, false);

      List<PDFXRefPtr> oPtrs = new List<PDFXRefPtr>(oMap.Keys);
      foreach (PDFXRefPtr eXRefPtr in oPtrs)
      {
        // Each referenced object is copied into this document, or a PDF null is used when it could
        // not be resolved, and the map then points the old pointer at the new entry, e.g. source
        // object 12 becomes whatever number this document assigns.
        PDFObject oObj = oMap[eXRefPtr];
        if (oObj != null)
          oObj = oObj.Clone();
        else
          oObj = PDFNull.PDF_NULL;

        PDFXRef oXRef = m_oDoc.Add(oObj);
        oMap[eXRefPtr] = oXRef;
      }

      // Rewrites the pointers inside the cloned entries so they refer to the copies in this
      // document.
      PDFObject.RemapPointers(oMap, m_oArray);
      Parse();
    }

    private void Parse()
    {
      m_oItems = new List<BSIColumnItem>();
      for (int i = 0; i < m_oArray.Length; ++i)
      {
        PDFDictionary oColDict = m_oArray[i] as PDFDictionary;
        if (oColDict != null)
        {
          BSIColumnItem oItem = BSIColumnItem.FromDictionary(this, oColDict, i);
          if (!oItem.Deleted)
            m_oItems.Add(oItem);
        }
      }
      SortColumnItems();
    }

    public void SortColumnItems()
    {
      m_oItems.Sort(CompareNORLANIAColumnItems);
    }

    private int CompareNORLANIAColumnItems(BSIColumnItem x, BSIColumnItem y)
    {
      return x.DisplayOrder.CompareTo(y.DisplayOrder);
    }

    internal PDFXRefPtr PDFXRefPtr
    {
      get { return m_oXRefPtr; }
    }

    internal void Edit()
    {
      m_oDoc.Edit(m_oXRefPtr);
    }

    internal Document Document
    {
      get { return m_oDoc; }
    }

    public int Count
    {
      get { return m_oItems.Count; }
    }

    internal int RealCount
    {
      get { return m_oArray.Length; }
    }

    public BSIColumnItem this[int pIndex]
    {
      get { return m_oItems[pIndex]; }
    }

    public void SetData(BSIColumnItem pColumnItem, Dictionary<string, string> pData)
    {
      Edit();

      // `pData` must contain a "Subtype" key, or the dictionary indexer throws.
      if (pData["Subtype"] == pColumnItem.Subtype)
      {
        pColumnItem.SetData(pData);
      }
      else
      {
        // A changed subtype needs a new item built for the same array slot, which replaces both
        // the array entry and the list entry.
        int iIndex = pColumnItem.RealIndex;
        BSIColumnItem oNewItem = BSIColumnItem.FromData(this, pData, iIndex);

        m_oArray[iIndex] = oNewItem.Dict;
        int iItemIndex = m_oItems.IndexOf(pColumnItem);
        if (iItemIndex >= 0)
          m_oItems[iItemIndex] = oNewItem;
      }
    }

    public BSIColumnItem Add(Dictionary<string, string> pData)
    {
      Edit();
      // The new item's real index is the array length before the add, e.g. 3 for a three-entry
      // array; it is appended to the list without re-sorting.
      BSIColumnItem oItem = BSIColumnItem.FromData(this, pData, m_oArray.Length);
      m_oArray.Add(oItem.Dict);
      m_oItems.Add(oItem);
      return oItem;
    }

    public void Delete(BSIColumnItem pItem)
    {
      // The entry stays in the array with its deleted flag set; only the list drops it.
      pItem.Deleted = true;
      m_oItems.Remove(pItem);
      Reindex();
    }

    private void Reindex()
    {
      // Renumbers the remaining items 0, 1, 2…: display orders 0, 1, 2 with the middle one deleted
      // become 0, 1.
      for (int i = 0, iLength = m_oItems.Count; i < iLength; ++i)
      {
        if (i != m_oItems[i].DisplayOrder)
          m_oItems[i].DisplayOrder = i;
      }
    }

    public IEnumerator<BSIColumnItem> GetEnumerator()
    {
      for (int i = 0; i < m_oItems.Count; ++i)
        yield return m_oItems[i];
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      for (int i = 0; i < m_oItems.Count; ++i)
        yield return m_oItems[i];
    }

    /// <summary>
    /// Compares only the visible items, position by position, on `RealIndex` and `Name`; other
    /// column data is not checked.
    /// </summary>
    public bool CompareData(BSIColumns pColumns)
    {
      if (Count != pColumns.Count)
        return false;

      for (int i = 0; i < Count; ++i)
      {
        BSIColumnItem oBase = this[i];
        BSIColumnItem oOther = pColumns[i];
        if (oBase.RealIndex != oOther.RealIndex)
          return false;

        if (oBase.Name != oOther.Name)
          return false;
      }
      return true;
    }
  }
}
