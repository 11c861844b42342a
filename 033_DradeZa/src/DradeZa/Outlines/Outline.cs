/*
 * Wraps a PDF outline dictionary and keeps its child items as a doubly linked list, reached
 * through First and Last and chained through each child's Prev and Next entries, with a Count
 * entry beside them. Every accessor reads or writes entries of the dictionary held in m_oDict.
 * Navigation builds fresh OutlineItem wrappers rather than returning stored objects, so a wrapper
 * sees changes made through another wrapper over the same dictionary. Insertion goes through
 * InsertLast, which links the new dictionary and adjusts this level's Count; unless told not to,
 * or unless this is the root, it then asks the catalog's root outline to recount. Each walk over a
 * sibling chain carries a list of visited references, so a cyclic or repeated chain ends instead
 * of looping.
 */
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using System;
using System.Collections.Generic;
namespace DradeZa.Outlines
{
    /// <summary>
    /// Base of OutlineItem; an instance made with the document-only constructor is a new root
    /// dictionary typed Outlines.
    /// </summary>
    public class Outline
    {
        /// <summary>
        /// Document used to resolve entries and to register new dictionaries; it is passed on to
        /// every wrapper built from this one.
        /// </summary>
        protected Document m_oDoc;
        /// <summary>
        /// Backing dictionary; two wrappers over the same dictionary stay in step because neither
        /// keeps copies of its entries.
        /// </summary>
        internal PDFDictionary m_oDict;
        protected const string KEY_TYPE = "Type";
        protected const string KEY_FIRST = "First";
        protected const string KEY_LAST = "Last";
        protected const string KEY_COUNT = "Count";
        protected const string KEY_OUTLINES = "Outlines";
        /// <summary>
        /// Resolves the reference through the document; if the result is not a dictionary, m_oDict
        /// ends up null.
        /// </summary>
        internal Outline(Document pDoc, PDFXRefPtr pPtr)
        {
            this.m_oDoc = pDoc;
            this.m_oDict = (this.m_oDoc.ovl(pPtr) as PDFDictionary);
        }
        internal Outline(Document pDoc, PDFDictionary pDict)
        {
            this.m_oDoc = pDoc;
            this.m_oDict = pDict;
        }
        /// <summary>
        /// Creates a fresh dictionary typed Outlines and hands it to the document before any
        /// children are added.
        /// </summary>
        internal Outline(Document pDoc)
        {
            this.m_oDoc = pDoc;
            this.m_oDict = new PDFDictionary();
            this.m_oDict["Type"] = new PDFName("Outlines", false);
            this.m_oDoc.ᐂ(this.m_oDict);
        }
        /// <summary>
        /// The PDFXRefPtr taken from the dictionary; values of this kind are stored in First, Last,
        /// Prev, Next and Parent entries and compared in the visited lists.
        /// </summary>
        internal PDFXRefPtr GetReference()
        {
            return this.m_oDict.ᐂ();
        }
        internal PDFDictionary GetDictionary()
        {
            return this.m_oDict;
        }
        public OutlineItem First
        {
            get
            {
                // Null when the entry is missing or does not resolve to a dictionary; each call
                // builds a new wrapper.
                PDFDictionary pDFDictionary = this.m_oDoc.ovo(this.m_oDict["First"]) as PDFDictionary;
                if (pDFDictionary != null)
                {
                    return new OutlineItem(this.m_oDoc, pDFDictionary);
                }
                return null;
            }
            // Stores the reference of the given item's dictionary, or removes the entry for null;
            // Prev and Next links of the items are not touched, so callers keep them consistent.
            internal set
            {
                this.m_oDoc.ᐁ(this.m_oDict.ᐂ());
                if (value != null)
                {
                    this.m_oDict["First"] = value.m_oDict.ᐂ();
                    return;
                }
                this.m_oDict.Remove("First");
            }
        }
        public OutlineItem Last
        {
            // Backward walks such as DeleteChildren and CountDescendants start from this value.
            get
            {
                PDFDictionary pDFDictionary = this.m_oDoc.ovo(this.m_oDict["Last"]) as PDFDictionary;
                if (pDFDictionary != null)
                {
                    return new OutlineItem(this.m_oDoc, pDFDictionary);
                }
                return null;
            }
            internal set
            {
                this.m_oDoc.ᐁ(this.m_oDict.ᐂ());
                if (value != null)
                {
                    this.m_oDict["Last"] = value.m_oDict.ᐂ();
                    return;
                }
                this.m_oDict.Remove("Last");
            }
        }
        /// <summary>
        /// Linear search by reference equality; this is the cycle guard used in every chain walk
        /// below.
        /// </summary>
        private static bool IsListed(List<PDFXRefPtr> a, OutlineItem b)
        {
            PDFXRefPtr reference = b.GetReference();
            return a.Exists(x => x.Equals(reference));
        }
        /// <summary>
        /// Deletes children from last to first. Prev is read before Delete because Delete relinks
        /// the chain, lowers this outline's Count and removes the item's objects.
        /// </summary>
        internal void DeleteChildren()
        {
            List<PDFXRefPtr> visited = new List<PDFXRefPtr>();
            OutlineItem outlineItem = this.Last;
            while (outlineItem != null && !Outline.IsListed(visited, outlineItem))
            {
                visited.Add(outlineItem.GetReference());
                OutlineItem prev = outlineItem.Prev;
                outlineItem.Delete();
                outlineItem = prev;
            }
        }
        public int Count
        {
            // A stored Count is returned as is, sign included. Without one, the catalog's root
            // outline counts its open descendants on the spot, and any other outline reports 0.
            get
            {
                PDFNumber pDFNumber = this.m_oDict["Count"] as PDFNumber;
                if (pDFNumber != null)
                {
                    return pDFNumber.ValueInt;
                }
                if (this == this.m_oDoc.DocCatalog.Outline)
                {
                    int result = 0;
                    this.CountDescendants(ref result);
                    return result;
                }
                return 0;
            }
            // Writes the value unchecked; the callers in these files keep the sign when they
            // adjust it.
            set
            {
                this.m_oDoc.ᐁ(this.m_oDict.ᐂ());
                this.m_oDict["Count"] = new PDFNumber(value);
            }
        }
        /// <summary>
        /// Stores the recomputed total only when it is positive; a total of 0 removes the entry, so
        /// the getter falls back to counting for the root and to 0 for other outlines.
        /// </summary>
        internal void UpdateCount()
        {
            int num = 0;
            this.CountDescendants(ref num);
            this.m_oDoc.ᐁ(this.m_oDict.ᐂ());
            if (num > 0)
            {
                this.m_oDict["Count"] = new PDFNumber(num);
                return;
            }
            this.m_oDict.Remove("Count");
        }
        private void CountDescendants(ref int a)
        {
            this.CountDescendants(ref a, new List<PDFXRefPtr>());
        }
        /// <summary>
        /// Walks this level from Last back through Prev, counts each item once and descends only
        /// into items whose Count is positive. Example: two children, the first holding two
        /// grandchildren with Count 2, gives 4; with Count -2 on that child its grandchildren are
        /// skipped and the total is 2. The visited list is shared across the whole recursion.
        /// </summary>
        private void CountDescendants(ref int a, List<PDFXRefPtr> b)
        {
            OutlineItem outlineItem = this.Last;
            while (outlineItem != null && !Outline.IsListed(b, outlineItem))
            {
                b.Add(outlineItem.GetReference());
                a++;
                OutlineItem prev = outlineItem.Prev;
                if (outlineItem.Count > 0)
                {
                    outlineItem.CountDescendants(ref a, b);
                }
                outlineItem = prev;
            }
        }
        /// <summary>
        /// Takes an existing dictionary; the document call on its reference comes before InsertLast
        /// fills in Title, Parent, A and Prev.
        /// </summary>
        internal OutlineItem AddChild(PDFDictionary a, string b, DradeZa.Actions.AAction c)
        {
            this.m_oDoc.ᐁ(a.ᐂ());
            return this.InsertLast(a, b, c);
        }
        /// <summary>
        /// Builds an empty dictionary and hands it to the document before InsertLast links it as
        /// the new last child.
        /// </summary>
        public OutlineItem AddChild(string pTitle, DradeZa.Actions.AAction pAction)
        {
            PDFDictionary pDFDictionary = new PDFDictionary();
            this.m_oDoc.ᐂ(pDFDictionary).GetXRefPtr();
            return this.InsertLast(pDFDictionary, pTitle, pAction);
        }
        /// <summary>
        /// With pCopy the subtree is duplicated and the original stays where it is; otherwise the
        /// item is detached without deleting its objects. Its old Next and Prev are cleared so
        /// InsertLast sees a free item. InsertLast skips its own recount, and the root is recounted
        /// once at the end. Title and Action are read from the item and written back, so carriage
        /// returns in the title become spaces.
        /// </summary>
        public OutlineItem AddChild(OutlineItem pOutline, bool pCopy)
        {
            if (pCopy)
            {
                pOutline = pOutline.DeepCopy();
            }
            else
            {
                pOutline.Unlink(true);
            }
            pOutline.Next = null;
            pOutline.Prev = null;
            OutlineItem result = this.InsertLast(pOutline.GetDictionary(), pOutline.Title, pOutline.Action, false);
            this.m_oDoc.DocCatalog.Outline.UpdateCount();
            return result;
        }
        private OutlineItem InsertLast(PDFDictionary a, string b, DradeZa.Actions.AAction c)
        {
            return this.InsertLast(a, b, c, true);
        }
        /// <summary>
        /// d decides whether an insert under a non-root outline triggers a root recount.
        /// </summary>
        private OutlineItem InsertLast(PDFDictionary a, string b, DradeZa.Actions.AAction c, bool d)
        {
            // The old last child is captured before any link changes, because it becomes the new
            // item's Prev.
            OutlineItem last = this.Last;
            PDFTextString value = new PDFTextString(b);
            a["Title"] = value.Encode();
            a["Parent"] = this.m_oDict.ᐂ();
            // Without an action, any A entry already in the dictionary is left as it is.
            if (c != null)
            {
                if (c.ᐁ() != null)
                {
                    a["A"] = c.ᐁ();
                }
                else
                {
                    a["A"] = c.bka;
                }
            }
            // In an empty list there is no Prev, and the new item becomes both First and Last
            // below.
            if (last != null)
            {
                a["Prev"] = last.GetReference();
            }
            PDFXRefPtr pPtr = a.ᐂ();
            OutlineItem outlineItem = new OutlineItem(this.m_oDoc, pPtr);
            if (last != null)
            {
                last.Next = outlineItem;
            }
            // First is set only when the list was empty; a non-empty list keeps its first child.
            if (this.First == null)
            {
                this.First = outlineItem;
            }
            this.Last = outlineItem;
            // The magnitude of Count grows by one while its sign is kept: 3 becomes 4, -3 becomes
            // -4, and a missing entry counts as 0 and becomes 1.
            int num = 0;
            PDFNumber pDFNumber = this.m_oDict["Count"] as PDFNumber;
            if (pDFNumber != null)
            {
                num = pDFNumber.ValueInt;
            }
            if (num >= 0)
            {
                this.Count = num + 1;
            }
            else
            {
                this.Count = num - 1;
            }
            // The root is recognised by comparing dictionary references. For the root itself, the
            // Count just written already includes the new leaf, so no recount runs.
            if (d)
            {
                PDFDictionary rootDict = this.m_oDoc.DocCatalog.Outline.m_oDict;
                if (rootDict != this.m_oDict)
                {
                    this.m_oDoc.DocCatalog.Outline.UpdateCount();
                }
            }
            return outlineItem;
        }
        /// <summary>
        /// a is a page index threshold and b holds page indices whose outline items are grouped
        /// together; one visited list is threaded through the whole tree so each item is reordered
        /// at most once.
        /// </summary>
        internal void ReorderForMovedPages(int a, List<int> b)
        {
            this.ReorderForMovedPages(a, b, new List<PDFXRefPtr>());
        }
        private void ReorderForMovedPages(int a, List<int> b, List<PDFXRefPtr> c)
        {
            int num = 0;
            this.CountDescendants(ref num);
            // With at most one child and no grandchildren there is nothing to reorder, and the
            // recursion into subtrees is skipped as well.
            if (Math.Abs(num) <= 1 && (this.Last == null || this.Last.First == null))
            {
                return;
            }
            // The anchor is the first child, in list order, whose target page index is at least a;
            // the moved items are grouped around it.
            OutlineItem outlineItem = null;
            OutlineItem outlineItem2 = this.First;
            List<PDFXRefPtr> visited = new List<PDFXRefPtr>();
            while (outlineItem2 != null && !Outline.IsListed(visited, outlineItem2))
            {
                visited.Add(outlineItem2.GetReference());
                Page targetPage = outlineItem2.TargetPage;
                if (targetPage != null && targetPage.Index >= a)
                {
                    outlineItem = outlineItem2;
                    break;
                }
                outlineItem2 = outlineItem2.Next;
            }
            // The second pass collects, in order, every child whose target page index is in b and
            // unlinks it from the chain, except the anchor, which stays in place as the splice
            // point.
            List<OutlineItem> list = new List<OutlineItem>();
            HashSet<int> hashSet = new HashSet<int>(b);
            outlineItem2 = this.First;
            visited = new List<PDFXRefPtr>();
            while (outlineItem2 != null && !Outline.IsListed(visited, outlineItem2))
            {
                visited.Add(outlineItem2.GetReference());
                Page targetPage = outlineItem2.TargetPage;
                if (targetPage != null && hashSet.Contains(targetPage.Index))
                {
                    list.Add(outlineItem2);
                    if (outlineItem == null || outlineItem.GetReference().CompareTo(outlineItem2.GetReference()) != 0)
                    {
                        OutlineItem prev = outlineItem2.Prev;
                        OutlineItem next = outlineItem2.Next;
                        if (prev != null)
                        {
                            prev.Next = next;
                        }
                        else
                        {
                            this.First = next;
                        }
                        if (next != null)
                        {
                            next.Prev = prev;
                        }
                        else
                        {
                            this.Last = prev;
                        }
                    }
                }
                outlineItem2 = outlineItem2.Next;
            }
            // Example: children target pages 0, 3 and 1, with a = 2 and b = [1]. The page 3 item
            // is the anchor; the page 1 item is unlinked, and because the anchor is not in the
            // list it is inserted before the anchor, giving 0, 1, 3.
            int count = list.Count;
            if (count > 0)
            {
                if (outlineItem != null)
                {
                    // When the anchor is itself the first moved item it stays put, and the
                    // remaining moved items follow it, ahead of its former Next.
                    if (outlineItem.GetReference().CompareTo(list[0].GetReference()) == 0)
                    {
                        if (count > 1)
                        {
                            OutlineItem next2 = outlineItem.Next;
                            list[count - 1].Next = next2;
                            if (next2 == null)
                            {
                                this.Last = list[count - 1];
                            }
                            else
                            {
                                next2.Prev = list[count - 1];
                            }
                        }
                    }
                    else
                    {
                        // Otherwise the block takes the anchor's place after the anchor's Prev. If
                        // the anchor is also in the list it ends up inside the block, and the
                        // block ends before the anchor's old Next; if not, the anchor follows the
                        // block.
                        OutlineItem prev2 = outlineItem.Prev;
                        list[0].Prev = prev2;
                        if (prev2 != null)
                        {
                            prev2.Next = list[0];
                        }
                        else
                        {
                            this.First = list[0];
                        }
                        if (list.Exists(x => x.GetReference().CompareTo(outlineItem.GetReference()) == 0))
                        {
                            OutlineItem next3 = outlineItem.Next;
                            list[count - 1].Next = next3;
                            if (next3 == null)
                            {
                                this.Last = list[count - 1];
                            }
                            else
                            {
                                next3.Prev = list[count - 1];
                            }
                        }
                        else
                        {
                            outlineItem.Prev = list[count - 1];
                            list[count - 1].Next = outlineItem;
                        }
                    }
                }
                else
                {
                    // Without an anchor the moved items go to the end, after whatever Last
                    // remains. If every child was moved, the unlinking cleared First, and it is
                    // set back to the first moved item.
                    OutlineItem first = this.First;
                    if (first == null)
                    {
                        this.First = list[0];
                    }
                    OutlineItem last = this.Last;
                    list[0].Prev = last;
                    if (last != null)
                    {
                        last.Next = list[0];
                    }
                    this.Last = list[count - 1];
                    list[count - 1].Next = null;
                }
                // Chains the moved items in their original relative order; this also repairs the
                // links into and out of the anchor when the anchor is in the list.
                for (int i = 0; i < count - 1; i++)
                {
                    list[i].Next = list[i + 1];
                    list[i + 1].Prev = list[i];
                }
            }
            // Recurses into every child in the new order; the shared list c stops any item from
            // being processed twice.
            OutlineItem outlineItem3 = this.First;
            while (outlineItem3 != null && !Outline.IsListed(c, outlineItem3))
            {
                c.Add(outlineItem3.GetReference());
                outlineItem3.ReorderForMovedPages(a, b, c);
                outlineItem3 = outlineItem3.Next;
            }
        }
    }
}
