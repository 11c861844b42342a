/*
 * Represents one entry of a PDF outline tree and exposes its title, colour, style flags, sibling
 * and parent links, destination and action as views over the entries of its dictionary. Structural
 * edits keep several things in step: the doubly linked sibling chain, the parent's First, Last and
 * Count, and the root's recount. Unlink detaches an item and can delete its objects, DeepCopy
 * duplicates a subtree, and AddSibling inserts next to this item much as the base AddChild appends
 * under it. The destination and action are cached per wrapper after their first read, and the
 * methods that change the action reset both caches.
 */
using DradeZa.Actions;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using System;
using System.Collections.Generic;
using System.Drawing;
namespace DradeZa.Outlines
{
    public class OutlineItem : Outline
    {
        /// <summary>
        /// The member order gives Regular 0, Italic 1, Bold 2 and ItalicBold 3, the same numbers
        /// Flags stores in the F entry.
        /// </summary>
        public enum OutlineItemFlagEnu
        {
            Regular,
            Italic,
            Bold,
            ItalicBold
        }
        /// <summary>
        /// Caches filled on the first read of Destination and Action. Each wrapper has its own, so
        /// once a value is cached here, changes made through another wrapper are not seen.
        /// </summary>
        private Destination m_oDestination;
        private AAction m_oAction;
        public string Title
        {
            get
            {
                // Decodes the stored string through PDFTextString and turns carriage returns into
                // spaces; an entry that is missing or not a string gives null.
                PDFString x = this.m_oDoc.ovo(this.m_oDict["Title"]) as PDFString;
                if (x != null)
                {
                    PDFTextString pDFTextString = new PDFTextString(x);
                    string text = pDFTextString.Value;
                    if (!string.IsNullOrEmpty(text))
                    {
                        text = text.Replace('\r', ' ');
                    }
                    return text;
                }
                return null;
            }
            set
            {
                this.m_oDoc.ᐁ(this.m_oDict.ᐂ());
                PDFTextString pDFTextString = new PDFTextString(value);
                this.m_oDict["Title"] = pDFTextString.Encode();
            }
        }
        public Color? Color
        {
            get
            {
                // C holds red, green and blue as numbers from 0 to 1; each is scaled by 255 and
                // truncated, so 0.5 becomes 127 and 1 becomes 255. The first three entries are
                // read as numbers.
                PDFArray pDFArray = this.m_oDoc.ovo(this.m_oDict["C"]) as PDFArray;
                if (pDFArray != null)
                {
                    return new Color?(System.Drawing.Color.FromArgb((int)((double)((pDFArray[0] as PDFNumber).ValueFloat * 255f)), (int)((double)((pDFArray[1] as PDFNumber).ValueFloat * 255f)), (int)((double)((pDFArray[2] as PDFNumber).ValueFloat * 255f))));
                }
                return null;
            }
            // Each channel is stored divided by 255, so a red of 255 is stored as 1; null removes
            // C.
            set
            {
                this.m_oDoc.ᐁ(this.m_oDict.ᐂ());
                if (value.HasValue)
                {
                    Color value2 = value.Value;
                    PDFArray pDFArray = new PDFArray();
                    pDFArray.Add(new PDFNumber((float)value2.R / 255f));
                    pDFArray.Add(new PDFNumber((float)value2.G / 255f));
                    pDFArray.Add(new PDFNumber((float)value2.B / 255f));
                    this.m_oDict["C"] = pDFArray;
                    return;
                }
                this.m_oDict.Remove("C");
            }
        }
        public OutlineItem.OutlineItemFlagEnu Flags
        {
            get
            {
                // Values 1, 2 and 3 map to Italic, Bold and ItalicBold; a missing entry or any
                // other number reads as Regular.
                PDFNumber pDFNumber = this.m_oDoc.ovo(this.m_oDict["F"]) as PDFNumber;
                OutlineItem.OutlineItemFlagEnu result = OutlineItem.OutlineItemFlagEnu.Regular;
                if (pDFNumber != null)
                {
                    switch (pDFNumber.ValueInt)
                    {
                        case 1:
                            result = OutlineItem.OutlineItemFlagEnu.Italic;
                            break;
                        case 2:
                            result = OutlineItem.OutlineItemFlagEnu.Bold;
                            break;
                        case 3:
                            result = OutlineItem.OutlineItemFlagEnu.ItalicBold;
                            break;
                    }
                }
                return result;
            }
            set
            {
                this.m_oDoc.ᐁ(this.m_oDict.ᐂ());
                // Regular removes F rather than storing 0.
                switch (value)
                {
                    case OutlineItem.OutlineItemFlagEnu.Regular:
                        {
                            this.m_oDict.Remove("F");
                            break;
                        }
                    case OutlineItem.OutlineItemFlagEnu.Italic:
                        {
                            this.m_oDict["F"] = new PDFNumber(1);
                            break;
                        }
                    case OutlineItem.OutlineItemFlagEnu.Bold:
                        {
                            this.m_oDict["F"] = new PDFNumber(2);
                            break;
                        }
                    case OutlineItem.OutlineItemFlagEnu.ItalicBold:
                        {
                            this.m_oDict["F"] = new PDFNumber(3);
                            break;
                        }
                }
            }
        }
        public OutlineItem Next
        {
            get
            {
                // A Next that refers back to this same item reads as null, so forward walks cannot
                // spin on a self-link.
                PDFObject pDFObject = this.m_oDict["Next"];
                PDFXRefPtr obj = pDFObject as PDFXRefPtr;
                if (obj != null && obj.Equals(this.GetReference()))
                {
                    return null;
                }
                PDFDictionary pDFDictionary = this.m_oDoc.ovo(pDFObject) as PDFDictionary;
                if (pDFDictionary != null)
                {
                    return new OutlineItem(this.m_oDoc, pDFDictionary);
                }
                return null;
            }
            // Only this item's Next entry changes; the other item's Prev and the parent's Last are
            // left to the caller.
            internal set
            {
                this.m_oDoc.ᐁ(this.m_oDict.ᐂ());
                if (value != null)
                {
                    this.m_oDict["Next"] = value.m_oDict.ᐂ();
                    return;
                }
                this.m_oDict.Remove("Next");
            }
        }
        public OutlineItem Prev
        {
            get
            {
                PDFDictionary pDFDictionary = this.m_oDoc.ovo(this.m_oDict["Prev"]) as PDFDictionary;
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
                    this.m_oDict["Prev"] = value.m_oDict.ᐂ();
                    return;
                }
                this.m_oDict.Remove("Prev");
            }
        }
        public OutlineItem Parent
        {
            // The parent may be the root outline dictionary; it is still wrapped as an OutlineItem
            // so its First, Last and Count can be used. Null when Parent is missing or does not
            // resolve to a dictionary.
            get
            {
                PDFDictionary pDFDictionary = this.m_oDoc.ovo(this.m_oDict["Parent"]) as PDFDictionary;
                if (pDFDictionary != null)
                {
                    return new OutlineItem(this.m_oDoc, pDFDictionary);
                }
                return null;
            }
        }
        public Destination Destination
        {
            // Returns the cached destination when present, otherwise builds one from the resolved
            // Dest entry and caches it; a missing Dest gives null and nothing is cached.
            get
            {
                if (this.m_oDestination != null)
                {
                    return this.m_oDestination;
                }
                PDFObject pDFObject = this.m_oDoc.ovo(this.m_oDict["Dest"]);
                if (pDFObject != null)
                {
                    this.m_oDestination = Destination.ᐁ(this.m_oDoc, pDFObject);
                    return this.m_oDestination;
                }
                return null;
            }
        }
        public AAction Action
        {
            // Only a dictionary under A produces an action, and the action built from it is
            // cached.
            get
            {
                if (this.m_oAction != null)
                {
                    return this.m_oAction;
                }
                PDFDictionary pDFDictionary = this.m_oDoc.ovo(this.m_oDict["A"]) as PDFDictionary;
                if (pDFDictionary == null)
                {
                    return null;
                }
                this.m_oAction = AAction.ᐁ(this.m_oDoc, pDFDictionary);
                return this.m_oAction;
            }
            // Dest is removed, so from here on the target comes only from the action; the
            // destination cache is cleared to match, and the given action is cached as is.
            set
            {
                this.m_oDoc.ᐁ(this.m_oDict.ᐂ());
                this.m_oDict.Remove("Dest");
                if (value != null)
                {
                    this.m_oDict["A"] = value.ᐁ();
                }
                else
                {
                    this.m_oDict.Remove("A");
                }
                this.m_oAction = value;
                this.m_oDestination = null;
            }
        }
        public Page TargetPage
        {
            // A direct Dest takes precedence, and a GoTo action's destination is used only when
            // there is none; other action kinds, or no action, give null. ReorderForMovedPages
            // relies on this page.
            get
            {
                Destination destination = this.Destination;
                if (destination != null)
                {
                    return destination.Page;
                }
                ActionGoTo actionGoTo = this.Action as ActionGoTo;
                if (actionGoTo != null)
                {
                    destination = actionGoTo.Destination;
                    if (destination != null)
                    {
                        return destination.Page;
                    }
                }
                return null;
            }
        }
        /// <summary>
        /// Clones the action's dictionary so this item gets its own action object, registers the
        /// clone with the document and points A at it. When pAction.bka is null nothing changes,
        /// not even Dest.
        /// </summary>
        public void CopyAction(AAction pAction)
        {
            PDFDictionary pDFDictionary = pAction.bka;
            if (pDFDictionary != null)
            {
                this.m_oDoc.ᐁ(this.m_oDict.ᐂ());
                this.m_oDict.Remove("Dest");
                pDFDictionary = (pDFDictionary.Clone() as PDFDictionary);
                this.m_oDoc.ᐂ(pDFDictionary);
                this.m_oDict["A"] = pDFDictionary.ᐂ();
                this.m_oAction = AAction.ᐁ(this.m_oDoc, pDFDictionary);
                this.m_oDestination = null;
            }
        }
        internal OutlineItem(Document pDoc, PDFXRefPtr pPtr)
            : base(pDoc, pPtr)
        {
            this.m_oDestination = null;
            this.m_oAction = null;
        }
        internal OutlineItem(Document pDoc, PDFDictionary pDict)
            : base(pDoc, pDict)
        {
            this.m_oDestination = null;
            this.m_oAction = null;
        }
        /// <summary>
        /// Removes the item from its parent's chain, deletes its objects and those of all its
        /// descendants, then recounts the root.
        /// </summary>
        public void Delete()
        {
            this.Unlink(false);
        }
        /// <summary>
        /// With a set to true the item is only detached: its neighbours and the parent's First,
        /// Last and Count are updated, while this item's own Prev, Next and Parent entries are left
        /// for AddChild or AddSibling to clear or overwrite. With a false the objects are deleted
        /// as well.
        /// </summary>
        internal void Unlink(bool a)
        {
            OutlineItem prev = this.Prev;
            OutlineItem next = this.Next;
            OutlineItem parent = this.Parent;
            // Neighbours are joined first; removing B from A, B, C makes A.Next point at C and
            // C.Prev point at A.
            if (prev != null)
            {
                prev.Next = next;
            }
            if (next != null)
            {
                next.Prev = prev;
            }
            // The parent's First and Last move only when they pointed at this item; removing the
            // only child removes both entries.
            if (this.m_oDict.ᐂ().Equals(parent.m_oDict["First"] as PDFXRefPtr))
            {
                parent.First = next;
            }
            if (this.m_oDict.ᐂ().Equals(parent.m_oDict["Last"] as PDFXRefPtr))
            {
                parent.Last = prev;
            }
            // The magnitude of Count shrinks while its sign is kept: 3 becomes 2 and -3 becomes
            // -2.
            int count = parent.Count;
            if (count > 0)
            {
                parent.Count = count - 1;
            }
            else
            {
                parent.Count = count + 1;
            }
            int num = 0;
            // The root is recounted here only after a deletion; callers that merely detach recount
            // once after reinserting.
            if (!a)
            {
                this.DeleteObjects(ref num);
                this.m_oDoc.DocCatalog.Outline.UpdateCount();
            }
        }
        /// <summary>
        /// Same check as Outline.IsListed, which is private there and so cannot be reached from
        /// here.
        /// </summary>
        private static bool IsListed(List<PDFXRefPtr> a, OutlineItem b)
        {
            PDFXRefPtr reference = b.GetReference();
            return a.Exists(x => x.Equals(reference));
        }
        private void DeleteObjects(ref int a)
        {
            this.DeleteObjects(ref a, new List<PDFXRefPtr>());
        }
        /// <summary>
        /// Marks this item visited, counts it in a, calls ovk on its reference and then handles its
        /// children; the shared list keeps a cycle from recursing forever.
        /// </summary>
        private void DeleteObjects(ref int a, List<PDFXRefPtr> b)
        {
            b.Add(this.GetReference());
            a++;
            this.m_oDoc.ovk(this.m_oDict.ᐂ());
            this.DeleteChildObjects(ref a, b);
        }
        private void DeleteChildObjects(ref int a)
        {
            this.DeleteChildObjects(ref a, new List<PDFXRefPtr>());
        }
        /// <summary>
        /// Walks the children from Last back through Prev, reading Prev before each deletion; an
        /// item already visited ends the walk.
        /// </summary>
        private void DeleteChildObjects(ref int a, List<PDFXRefPtr> b)
        {
            if (this.First == null)
            {
                return;
            }
            OutlineItem outlineItem = this.Last;
            while (outlineItem != null && !OutlineItem.IsListed(b, outlineItem))
            {
                OutlineItem prev = outlineItem.Prev;
                outlineItem.DeleteObjects(ref a, b);
                outlineItem = prev;
            }
        }
        internal OutlineItem DeepCopy()
        {
            return this.DeepCopy(new List<PDFXRefPtr>());
        }
        /// <summary>
        /// Clones this dictionary and, when A resolves to a dictionary, clones that as well so the
        /// copy has its own action; both clones are registered with the document. Children are
        /// copied recursively, each given the new dictionary as Parent and chained through Next and
        /// Prev, and First and Last point at the first and last copies. The top copy's Parent, Prev
        /// and Next are not set here; AddChild and AddSibling clear or overwrite them. The visited
        /// list stops a repeated or cyclic chain from being copied twice.
        /// </summary>
        private OutlineItem DeepCopy(List<PDFXRefPtr> a)
        {
            a.Add(this.GetReference());
            PDFDictionary pDFDictionary = this.m_oDict.Clone() as PDFDictionary;
            PDFDictionary pDFDictionary2 = this.m_oDoc.ovo(this.m_oDict["A"]) as PDFDictionary;
            if (pDFDictionary2 != null)
            {
                pDFDictionary2 = (pDFDictionary2.Clone() as PDFDictionary);
                this.m_oDoc.ᐂ(pDFDictionary2);
                pDFDictionary["A"] = pDFDictionary2.ᐂ();
            }
            this.m_oDoc.ᐂ(pDFDictionary);
            OutlineItem outlineItem = new OutlineItem(this.m_oDoc, pDFDictionary.ᐂ());
            OutlineItem first = this.First;
            if (first != null && !OutlineItem.IsListed(a, first))
            {
                OutlineItem outlineItem2 = first.DeepCopy(a);
                outlineItem2.m_oDict["Parent"] = pDFDictionary.ᐂ();
                outlineItem.First = outlineItem2;
                for (first = first.Next; first != null && !OutlineItem.IsListed(a, first); first = first.Next)
                {
                    OutlineItem outlineItem3 = first.DeepCopy(a);
                    outlineItem3.m_oDict["Parent"] = pDFDictionary.ᐂ();
                    outlineItem2.Next = outlineItem3;
                    outlineItem3.Prev = outlineItem2;
                    outlineItem2 = outlineItem3;
                }
                outlineItem.Last = outlineItem2;
            }
            return outlineItem;
        }
        /// <summary>
        /// Takes an existing dictionary; the document call on its reference comes before
        /// InsertSibling fills in the entries.
        /// </summary>
        internal OutlineItem AddSibling(PDFDictionary a, string b, AAction c, bool d)
        {
            this.m_oDoc.ᐁ(a.ᐂ());
            return this.InsertSibling(a, b, c, d);
        }
        /// <summary>
        /// pBefore places the new item before this one, otherwise after it.
        /// </summary>
        public OutlineItem AddSibling(string pTitle, AAction pAction, bool pBefore)
        {
            PDFDictionary pDFDictionary = new PDFDictionary();
            this.m_oDoc.ᐂ(pDFDictionary).GetXRefPtr();
            return this.InsertSibling(pDFDictionary, pTitle, pAction, pBefore);
        }
        /// <summary>
        /// Uses the same detach-or-copy steps as AddChild with an item: old links are cleared,
        /// title and action are read and written back, and the root is recounted at the end.
        /// </summary>
        public OutlineItem AddSibling(OutlineItem pOutline, bool pBefore, bool pCopy)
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
            OutlineItem result = this.InsertSibling(pOutline.GetDictionary(), pOutline.Title, pOutline.Action, pBefore);
            this.m_oDoc.DocCatalog.Outline.UpdateCount();
            return result;
        }
        /// <summary>
        /// Example with siblings A, B, C, when B inserts before itself: the new item gets Next B
        /// and Prev A, then B.Prev and A.Next are pointed at it. Inserting after B instead gives it
        /// Prev B and Next C, then B.Next and C.Prev are pointed at it. The new item's Parent is
        /// set to this item's parent.
        /// </summary>
        private OutlineItem InsertSibling(PDFDictionary a, string b, AAction c, bool d)
        {
            OutlineItem next = this.Next;
            OutlineItem prev = this.Prev;
            OutlineItem parent = this.Parent;
            PDFTextString value = new PDFTextString(b);
            a["Title"] = value.Encode();
            if (d)
            {
                a["Next"] = this.m_oDict.ᐂ();
                if (prev != null)
                {
                    a["Prev"] = prev.GetReference();
                }
            }
            else
            {
                a["Prev"] = this.m_oDict.ᐂ();
                if (next != null)
                {
                    a["Next"] = next.GetReference();
                }
            }
            a["Parent"] = parent.GetReference();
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
            PDFXRefPtr pPtr = a.ᐂ();
            OutlineItem outlineItem = new OutlineItem(this.m_oDoc, pPtr);
            if (d)
            {
                this.Prev = outlineItem;
                if (prev != null)
                {
                    prev.Next = outlineItem;
                }
            }
            else
            {
                this.Next = outlineItem;
                if (next != null)
                {
                    next.Prev = outlineItem;
                }
            }
            // The parent's First moves only when inserting before its first child, and Last only
            // when inserting after its last child.
            if (d)
            {
                if (this.m_oDict.ᐂ().Equals(parent.m_oDict["First"] as PDFXRefPtr))
                {
                    parent.First = outlineItem;
                }
            }
            else if (this.m_oDict.ᐂ().Equals(parent.m_oDict["Last"] as PDFXRefPtr))
            {
                parent.Last = outlineItem;
            }
            // The parent's Count grows in magnitude with its sign kept, as in InsertLast, and the
            // root is then recounted in every case.
            int count = parent.Count;
            if (count >= 0)
            {
                parent.Count = count + 1;
            }
            else
            {
                parent.Count = count - 1;
            }
            this.m_oDoc.DocCatalog.Outline.UpdateCount();
            return outlineItem;
        }
    }
}
