using DradeZa.PDFTypes;
using System;
using System.Collections;
using System.Collections.Generic;

namespace DradeZa.Flags
{
  /// <summary>
  /// Keeps items and array in step: items[i] is the i-th flag in array, so every insert or removal
  /// is done on both at matching indexes.
  /// </summary>
  public class BSIFlags : IEnumerable<BSIFlagItem>
  {
    private Document doc;
    private PDFArray array;
    private List<BSIFlagItem> items;

    internal BSIFlags(Document pDoc, PDFArray pArray)
    {
      doc = pDoc;
      array = pArray;
      load();
    }

    internal BSIFlags(Document pDoc)
    {
      doc = pDoc;
      array = new PDFArray();
      doc.OnNewMasterObject(array);
      load();
    }

    internal PDFXRefPtr XRefPtr
    {
      get
      {
        return array.XRefPtr;
      }
    }

    internal PDFArray Array
    {
      get
      {
        return array;
      }
    }

    internal void Edit()
    {
      doc.OnBeforeEditObj(XRefPtr);
    }

    public int Count
    {
      get
      {
        return items.Count;
      }
    }

    public BSIFlagItem this[int pIndex]
    {
      get
      {
        return items[pIndex];
      }
    }

    public void MoveFlag(BSIFlagItem pFlag, int pNewPosition)
    {
      int currentIndex = items.IndexOf(pFlag);
      if (currentIndex < 0)
      {
        return;
      }
      // The flag is removed before inserting, so a target past its old slot shifts down by one;
      // moving index 1 to position 4 in a list of five inserts at 3.
      if (currentIndex < pNewPosition)
      {
        pNewPosition--;
      }
      // Edit is only reached for a flag that is present; an unknown flag returns before the
      // document is marked as edited.
      Edit();
      items.RemoveAt(currentIndex);
      array.RemoveAt(arrayIndex(currentIndex));
      // Positions past the end are clamped, so any large value appends the flag as the last item.
      if (pNewPosition > items.Count)
      {
        pNewPosition = items.Count;
      }
      items.Insert(pNewPosition, pFlag);
      array.Insert(arrayIndex(pNewPosition), pFlag.XRefPtr);
    }

    /// <summary>
    /// Adds a new flag object to this collection.
    /// </summary>
    /// <remarks>
    /// <para>Where to insert a new flag is determined by the target page of the 
    /// new flag object; all flags are organize by page index. When targeting 
    /// a new page, the link object is inserted before any flags targeting pages 
    /// that come after it; inserted after any flags targeting previous pages; inserted after any
    /// flags targetting the same page.</para></remarks>
    /// <param name="pTitle">Text to display within the flag</param>
    /// <returns>The newly created <see cref="BSIFlagItem"/>.</returns>
    public BSIFlagItem Add(string pTitle, DradeZa.Actions.AAction pAction,
      System.Drawing.Color pColor, Outlines.OutlineItem.OutlineItemFlagEnu pStyle)
    {
      // A null title creates nothing and leaves the document unedited.
      if (pTitle == null)
      {
        return null;
      }
      Edit();
      BSIFlagItem i = new BSIFlagItem(doc, pTitle, pAction, pColor, pStyle);
      add(i);
      return i;
    }

    public BSIFlagItem Add(DradeZa.Annotations.AnnotationMarkup pMarkup)
    {
      Edit();
      BSIFlagItem i = new BSIFlagItem(doc, pMarkup);
      add(i);
      return i;
    }

    /// <summary>
    /// Appends at the end without page ordering, since it loads an existing pointer; returns null
    /// and edits nothing when the pointer does not resolve to a dictionary.
    /// </summary>
    internal BSIFlagItem add(PDFXRefPtr pPtr)
    {
      PDFDictionary dict = doc.ResolveDict(pPtr) as PDFDictionary;
      if (dict != null)
      {
        Edit();

        BSIFlagItem f = new BSIFlagItem(doc, dict);
        array.Add(f.XRefPtr);
        items.Add(f);
        return f;
      }
      return null;
    }

    private void add(BSIFlagItem pFlag)
    {
      int index = items.Count;

      // determine the location at which this new flag is to be placed within the context of 
      // the other flags as organized by the pages that they target
      Page target = pFlag.TargetPage;
      // Flags without a target page, and flags whose target is not before any other, go at the
      // end; otherwise the flag goes before the first flag on a later page, so after flags on the
      // same page. With flags on pages 1, 3, 5, a flag for page 3 lands at index 2.
      if (target != null)
      {
        for (int i = 0; i < items.Count; i++)
        {
          Page page = items[i].TargetPage;
          if ((page != null) && (target.Index < page.Index))
          {
            index = i;
            break;
          }
        }
      }

      // insert the new flag item to our collection and array
      if (index == items.Count)
      {
        array.Add(pFlag.XRefPtr);
        items.Add(pFlag);
      }
      else
      {
        array.Insert(arrayIndex(index), pFlag.XRefPtr);
        items.Insert(index, pFlag);
      }
    }

    public bool Delete(BSIFlagItem pFlag)
    {
      return Delete(pFlag, true);
    }

    public bool Delete(BSIFlagItem pFlag, bool pDeleteMarkup)
    {
      if (pFlag != null)
      {
        int index = items.IndexOf(pFlag);
        if (index >= 0)
        {
          Edit();
          array.RemoveAt(arrayIndex(index));
          items.RemoveAt(index);
          // The markup is removed from its page only when pDeleteMarkup is true; the flag itself
          // is removed either way.
          if (pFlag.Markup != null)
          {
            if (pDeleteMarkup)
            {
              pFlag.Markup.Page.DeleteAnnotation(pFlag.Markup);
            }
          }
          return true;
        }
      }
      return false;
    }

    // Load(): This is only to be called once from within a constructor.
    private void load()
    {
      items = new List<BSIFlagItem>();
      // Entries that do not resolve to a dictionary are skipped, so items can be shorter than
      // array; arrayIndex maps an item index to its array index.
      for (int i = 0; i < array.Length; i++)
      {
        PDFObject item = doc.ResolveObj(array[i]);
        PDFDictionary itemDictionary = item as PDFDictionary;

        if (itemDictionary != null)
        {
          BSIFlagItem flag = new BSIFlagItem(doc, itemDictionary);
          items.Add(flag);
        }
      }
    }

    private int arrayIndex(int pIndex)
    {
      for (int i = 0; i < array.Length; i++)
      {
        if (doc.ResolveObj(array[i]) is PDFDictionary && pIndex-- == 0)
        {
          return i;
        }
      }
      return array.Length;
    }

    public IEnumerator<BSIFlagItem> GetEnumerator()
    {
      for (int i = 0; i < items.Count; i++)
      {
        yield return items[i];
      }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      for (int i = 0; i < items.Count; i++)
      {
        yield return items[i];
      }
    }
  }
}
