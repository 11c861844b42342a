using System;
using DradeZa.Actions;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using Mirilix.Core.Graphics;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Interfaces;

namespace DradeZa.Outlines
{
    /// <summary>
    /// The OutlineItem class represents a single OutlineItem inside the Outline collection.
    /// </summary>
    public class OutlineItem : Outline, IBookmarkVisual
    {
        #region Standard Keys
        ///<summary>The outline item title key</summary>
        internal const string KEY_TITLE = "Title";
        ///<summary>The parent key</summary>
        internal const string KEY_PARENT = "Parent";
        ///<summary>The previous node key</summary>
        internal const string KEY_PREV = "Prev";
        ///<summary>The next node key</summary>
        internal const string KEY_NEXT = "Next";
        ///<summary>The destinations key</summary>
        internal const string KEY_DEST = "Dest";
        ///<summary>The dictionary key</summary>
        internal const string KEY_A = "A";
        ///<summary>The structure element key</summary>
        internal const string KEY_SE = "SE";
        ///<summary>The color key</summary>
        internal const string KEY_C = "C";
        ///<summary>The flags key</summary>
        internal const string KEY_F = "F";
        #endregion
        #region Data Members
        /// <summary>
        /// Private variable that stores destination information
        /// </summary>
        private DradeZa.Actions.Destination m_oDestination;
        /// <summary>
        /// Private variable aht stores action information
        /// </summary>
        private DradeZa.Actions.AAction m_oAction;
        #endregion
        #region Constructors + Parser
        internal OutlineItem(Document pDoc, PDFXRefPtr pPtr)
            : base(pDoc, pPtr)
        {
            m_oDestination = null;
            m_oAction = null;
        }

        internal OutlineItem(Document pDoc, PDFDictionary pDict)
            : base(pDoc, pDict)
        {
            m_oDestination = null;
            m_oAction = null;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Title of outline item, returns null if not set.  This is a required field - all outline items need titles.
        /// Any carriage returns are converted to spaces when the title is requested.  This not done when the title is
        /// saved, so saving a title containing carriage returns will result bookmark file that can't be read.
        /// </summary>
        public string Title
        {
            get
            {
                PDFString pStr = m_oDoc.GetXRefItem(m_oDict[KEY_TITLE]) as PDFString;
                if (pStr != null)
                {
                    PDFTextString tStr = new PDFTextString(pStr);
                    string s = tStr.Value;
                    if (!string.IsNullOrEmpty(s))
                    {
                        // Carriage returns can come from broken bookmark files because old versions didn't limit them
                        s = s.Replace('\r', ' ');
                    }
                    return s;
                }
                return null;
            }
            set
            {
                m_oDoc.Edit(m_oDict.PDFXRefPtr);
                PDFTextString tStr = new PDFTextString(value);
                m_oDict[KEY_TITLE] = tStr.Encode();
            }
        }

        /// <summary>
        /// Color of the outline item.  Optional, returns null if not set.
        /// </summary>
        public BBColor? Color
        {
            get
            {
                PDFArray da = m_oDoc.GetXRefItem(m_oDict[KEY_C]) as PDFArray;
                if (da != null)
                {
                    // No Alpha channel for outline items.
                    return BBColor.FromArgb(
                        (int)((da[0] as PDFNumber).ValueFloat * 0xff),
                        (int)((da[1] as PDFNumber).ValueFloat * 0xff),
                        (int)((da[2] as PDFNumber).ValueFloat * 0xff));
                }
                return null;
            }
            set
            {
                m_oDoc.Edit(m_oDict.PDFXRefPtr);
                if (value != null)
                {
                    BBColor color = value.Value;

                    PDFArray da = new PDFArray();
                    da.Add(new PDFNumberFloat(color.R / 255F));
                    da.Add(new PDFNumberFloat(color.G / 255F));
                    da.Add(new PDFNumberFloat(color.B / 255F));
                    m_oDict[KEY_C] = da;
                }
                else
                {
                    m_oDict.Remove(KEY_C);
                }
            }
        }

        /// <summary>
        /// Flags for the outline item.  Items can either be italic, bold, or both.
        /// </summary>
        public OutlineItemFlagEnu Flags
        {
            get
            {
                PDFNumber pnF = m_oDoc.GetXRefItem(m_oDict[KEY_F]) as PDFNumber;
                OutlineItemFlagEnu flags = OutlineItemFlagEnu.Regular;
                if (pnF != null)
                {
                    // Values outside 0 to 3 read back as None, and so do values from setting an
                    // unlisted enum member, because the setter ignores them.
                    switch (pnF.ValueInt)
                    {
                        case 0:
                            break;
                        case 1:
                            flags = OutlineItemFlagEnu.Italic;
                            break;
                        case 2:
                            flags = OutlineItemFlagEnu.Bold;
                            break;
                        case 3:
                            flags = OutlineItemFlagEnu.Bold | OutlineItemFlagEnu.Italic;
                            break;
                    }
                }
                return flags;
            }
            set
            {
                m_oDoc.Edit(m_oDict.PDFXRefPtr);
                switch (value)
                {
                    case OutlineItemFlagEnu.Regular:
                        m_oDict.Remove(KEY_F);
                        break;
                    case OutlineItemFlagEnu.Italic:
                        m_oDict[KEY_F] = new PDFNumberInt(0x01);
                        break;
                    case OutlineItemFlagEnu.Bold:
                        m_oDict[KEY_F] = new PDFNumberInt(0x02);
                        break;
                    case OutlineItemFlagEnu.ItalicBold:
                        m_oDict[KEY_F] = new PDFNumberInt(0x03);
                        break;
                }
            }
        }

        ///<summary>The next outline item</summary>
        public OutlineItem Next
        {
            get
            {
                PDFObject pObj = m_oDict[KEY_NEXT];
                PDFXRefPtr pPtr = pObj as PDFXRefPtr;
                // A Next entry that points back at this item would make every forward walk loop
                // forever, so it is treated as the end of the list.
                if (pPtr != null && pPtr.Equals(PDFXRefPtr))
                {
                    return null;
                }
                PDFDictionary oDict = m_oDoc.GetXRefItem(pObj) as PDFDictionary;
                if (oDict != null)
                    return new OutlineItem(m_oDoc, oDict);

                return null;
            }
            internal set
            {
                m_oDoc.Edit(m_oDict.PDFXRefPtr);
                if (value != null)
                {
                    m_oDict[KEY_NEXT] = value.m_oDict.PDFXRefPtr;
                }
                else
                {
                    m_oDict.Remove(KEY_NEXT);
                }
            }
        }

        ///<summary>The previous outline item</summary>
        public OutlineItem Prev
        {
            get
            {
                PDFDictionary oDict = m_oDoc.GetXRefItem(m_oDict[KEY_PREV]) as PDFDictionary;
                if (oDict != null)
                    return new OutlineItem(m_oDoc, oDict);

                return null;
            }
            internal set
            {
                m_oDoc.Edit(m_oDict.PDFXRefPtr);
                if (value != null)
                {
                    m_oDict[KEY_PREV] = value.m_oDict.PDFXRefPtr;
                }
                else
                {
                    m_oDict.Remove(KEY_PREV);
                }
            }
        }

        ///<summary>The parent outline item</summary>
        public OutlineItem Parent
        {
            get
            {
                PDFDictionary oDict = m_oDoc.GetXRefItem(m_oDict[KEY_PARENT]) as PDFDictionary;
                if (oDict != null)
                    return new OutlineItem(m_oDoc, oDict);

                return null;
            }
        }

        ///<summary>The destination</summary>
        public Destination Destination
        {
            get
            {
                // The destination is cached after the first read; the Action setter and CopyAction
                // clear this cache because they remove the Dest entry.
                if (m_oDestination != null)
                {
                    return m_oDestination;
                }
                PDFObject oObj = m_oDoc.GetXRefItem(m_oDict[KEY_DEST]);
                if (oObj != null)
                {
                    m_oDestination = Destination.FromPDFObject(m_oDoc, oObj);
                    return m_oDestination;
                }
                return null;
            }
        }

        /// <summary>
        /// Gets or sets the AAction for the Outline Item
        /// Note: If the action is a Dest type, the new AAction will be added as an 'A' entry in the outline item,
        /// and the Dest entry will be removed
        /// </summary>
        public Actions.AAction Action
        {
            get
            {
                if (m_oAction != null)
                {
                    return m_oAction;
                }
                PDFDictionary oDict = m_oDoc.GetXRefItem(m_oDict[KEY_A]) as PDFDictionary;
                if (oDict == null)
                {
                    return null;
                }
                else
                {
                    m_oAction = AAction.FromObject(m_oDoc, oDict);
                    return m_oAction;
                }
            }
            set
            {
                m_oDoc.Edit(m_oDict.PDFXRefPtr);
                // An item holds either a Dest or an A entry, so setting an action always drops any
                // direct destination.
                m_oDict.Remove(KEY_DEST);
                if (value != null)
                    m_oDict[KEY_A] = value.PDFXRefPtr;
                else
                    m_oDict.Remove(KEY_A);
                m_oAction = value;
                m_oDestination = null;
            }
        }

        /// <summary>
        /// Returns the target page, or null if it does not have one
        /// </summary>
        public Page TargetPage
        {
            get
            {
                // A direct destination is checked first; a GoTo action is used only when there is
                // no Dest entry.
                Destination pDest = Destination;
                if (pDest != null)
                {
                    return pDest.Page;
                }

                ActionGoTo pGoto = Action as ActionGoTo;
                if (pGoto != null)
                {
                    pDest = pGoto.Destination;
                    if (pDest != null)
                    {
                        return pDest.Page;
                    }
                }
                return null;
            }
        }
        
        ///<summary>Gets the index of the object in the document's xref table</summary>
        ///<value>The object's cross-reference index, or a negative value if it isn't present</value>
        public int Index
        {
            get
            {
                // Items with no cross-reference pointer report -1, and the cycle guards treat such
                // items as never visited.
                PDFXRefPtr ptr = m_oDict.PDFXRefPtr;
                if (ptr == null)
                    return -1;
                return ptr.Index;
            }
        }
        #endregion
        #region Content Modification
        /// <summary>
        /// Immediately replaces the associated action with a copy of the provided action.
        /// Does NOT subclass the action, will simple copy the new action and place the copy 
        /// in as a new action for the outline.
        /// </summary>
        /// <param name="pAction">The fully qualified AAction to copy from.</param>
        public void CopyAction(AAction pAction)
        {
            // Only the cloned dictionary is linked, so the action given as the argument is never
            // shared with this item.
            PDFDictionary aDict = pAction.m_oDict;
            if (aDict != null)
            {
                m_oDoc.Edit(m_oDict.PDFXRefPtr);
                m_oDict.Remove(KEY_DEST);

                //Make a copy of the dictionary underlying AAction
                aDict = aDict.Clone() as PDFDictionary;
                m_oDoc.Add(aDict);

                //Save the AAction to the base OutlineItem and update
                m_oDict[KEY_A] = aDict.PDFXRefPtr;
                m_oAction = AAction.FromObject(m_oDoc, aDict);
                m_oDestination = null;
            }
        }

        /// <summary>
        /// Deletes the outline and all its children
        /// </summary>
        public void Delete()
        {
            Delete(false);
        }

        /// <summary>
        /// This item's own Next and Prev are left in place, and callers that move items clear them
        /// afterwards.
        /// </summary>
        internal void Delete(bool pLight)
        {
            OutlineItem oPrev = Prev;
            OutlineItem oNext = Next;
            OutlineItem oParent = Parent;

            if (oPrev != null)
            {
                oPrev.Next = oNext;
            }
            if (oNext != null)
            {
                oNext.Prev = oPrev;
            }
            // The parent is dereferenced without a null check, so this requires a Parent entry;
            // the unlinking above is done first so siblings stay connected even if the parent's
            // First/Last match neither.
            if (m_oDict.PDFXRefPtr.Equals(oParent.m_oDict[KEY_FIRST] as PDFXRefPtr))
            {
                oParent.First = oNext;
            }
            if (m_oDict.PDFXRefPtr.Equals(oParent.m_oDict[KEY_LAST] as PDFXRefPtr))
            {
                oParent.Last = oPrev;
            }

            // A negative count means a closed item; its magnitude is the visible child total, so
            // one is removed by moving toward zero either way. Example: 4 becomes 3, and -4
            // becomes -3.
            int nCount = oParent.Count;
            if (nCount > 0)
            {
                oParent.Count = nCount - 1;
            }
            else
            {
                oParent.Count = nCount + 1;
            }
            int nDeleted = 0;
            // A light delete only unlinks the item and keeps its objects in the document, so a
            // move can re-insert the same dictionary with its children still attached.
            if (!pLight)
            {
                this.DeletePtr(ref nDeleted);
                m_oDoc.DocCatalog.Outline.UpdateBaseCount();
            }
        }

        private void DeletePtr(ref int pDeleteCount)
        {
            ++pDeleteCount;
            // The object is deleted before its children are walked; the children stay reachable
            // through this dictionary's First and Last values.
            m_oDoc.Delete(m_oDict.PDFXRefPtr);
            this.DeleteChildren(ref pDeleteCount);
        }

        private void DeleteChildren(ref int pDeleteCount)
        {
            if (First == null)
            {
                return;
            }
            OutlineItem oPrev;
            // Children are walked from Last backward, and Prev is read before each deletion so the
            // walk continues after the item is removed.
            OutlineItem oItem = Last;
            while (oItem != null)
            {
                oPrev = oItem.Prev;
                oItem.DeletePtr(ref pDeleteCount);
                oItem = oPrev;
            }
        }

        /// <summary>
        /// Copies the current outline.
        /// </summary>
        /// <returns>A copied Outline (<see cref="OutlineItem"/>) object.</returns>
        internal OutlineItem Copy()
        {
            // The clone keeps the old Next, Prev, First and Last pointers; the caller's linking
            // and the First/Last assignments below are what replace them for the copy.
            PDFDictionary oDict = m_oDict.Clone() as PDFDictionary;

            // Copy the action dictionary as well
            PDFDictionary aDict = m_oDoc.GetXRefItem(m_oDict[KEY_A]) as PDFDictionary;
            if (aDict != null)
            {
                aDict = aDict.Clone() as PDFDictionary;
                m_oDoc.Add(aDict);
                oDict[KEY_A] = aDict.PDFXRefPtr;
            }

            // Pointers to kids and sibings will override this pointers.
            m_oDoc.Add(oDict);
            OutlineItem oOutline = new OutlineItem(m_oDoc, oDict.PDFXRefPtr);

            OutlineItem pCurrent = First;
            if (pCurrent != null)
            {
                // Children are copied recursively and chained in their original order, so the copy
                // gets an independent subtree with its own object ids.
                OutlineItem pList = pCurrent.Copy();
                pList.m_oDict[KEY_PARENT] = oDict.PDFXRefPtr;
                oOutline.First = pList;
                pCurrent = pCurrent.Next;
                while (pCurrent != null)
                {
                    OutlineItem pNode = pCurrent.Copy();
                    pNode.m_oDict[KEY_PARENT] = oDict.PDFXRefPtr;
                    pList.Next = pNode;
                    pNode.Prev = pList;
                    pList = pNode;
                    pCurrent = pCurrent.Next;
                }
                oOutline.Last = pList;
            }
            return oOutline;
        }

        internal OutlineItem AddSiblingRepurpose(PDFDictionary pDict, string pTitle, Actions.AAction pAction, bool pBefore)
        {
            m_oDoc.Edit(pDict.PDFXRefPtr);
            return AddSibling(pDict, pTitle, pAction, pBefore);
        }

        /// <summary>
        /// Creates a new Outline Item (<see cref="OutlineItem"/>) and adds it as a sibling.
        /// </summary>
        /// <param name="pTitle">Title of the new sibling.</param>
        /// <param name="pAction">Action to be done when sibling is selected.</param>
        /// <param name="pBefore">True if sibling should be inserted before item; <c>false</c> otherwise.</param>
        /// <returns>Outline item that was created.</returns>
        public OutlineItem AddSibling(string pTitle, Actions.AAction pAction, bool pBefore)
        {
            PDFDictionary oDict = new PDFDictionary();
            m_oDoc.Add(oDict).GetXRefPtr();
            return AddSibling(oDict, pTitle, pAction, pBefore);
        }

        /// <summary>
        /// Adds an outline item as a sibling.  Make a copy by using the dictionary of another
        /// outline item.
        /// </summary>
        /// <param name="pOutline">Outline item to copy.</param>
        /// <param name="pBefore">True if sibling should be inserted before item; <c>false</c> otherwise.</param>
        /// <param name="pCopy"><c>true</c> to copy (this will update the object ids to be unique); <c>false</c> to move</param>
        /// <returns>Outline item that was created.</returns>
        public OutlineItem AddSibling(OutlineItem pOutline, bool pBefore, bool pCopy)
        {
            if (pCopy)
            {
                pOutline = pOutline.Copy();
            }
            else
            {
                pOutline.Delete(true);
            }
            // Sibling links are cleared before insertion so no link left over from the old
            // position survives into the new one.
            pOutline.Next = null;
            pOutline.Prev = null;
            OutlineItem oai = AddSibling(pOutline.Dict, pOutline.Title, pOutline.Action, pBefore);
            this.m_oDoc.DocCatalog.Outline.UpdateBaseCount();
            return oai;
        }

        private OutlineItem AddSibling(PDFDictionary pDict, string pTitle, Actions.AAction pAction, bool pBefore)
        {
            OutlineItem oNext = Next;
            OutlineItem oPrev = Prev;
            OutlineItem oParent = Parent;

            PDFTextString tStr = new PDFTextString(pTitle);
            pDict[KEY_TITLE] = tStr.Encode();
            if (pBefore)
            {
                // For an insert before this item the new dictionary takes this item as Next and
                // the old Prev as Prev; after an insert it is the other way round. The neighbours
                // are read before any link changes.
                pDict[KEY_NEXT] = m_oDict.PDFXRefPtr;
                if (oPrev != null)
                    pDict[KEY_PREV] = oPrev.PDFXRefPtr;
            }
            else
            {
                pDict[KEY_PREV] = m_oDict.PDFXRefPtr;
                if (oNext != null)
                    pDict[KEY_NEXT] = oNext.PDFXRefPtr;
            }
            pDict[KEY_PARENT] = oParent.PDFXRefPtr;
            if (pAction != null)
            {
                if (pAction.PDFXRefPtr != null)
                {
                    pDict[KEY_A] = pAction.PDFXRefPtr;
                }
                else
                {
                    pDict[KEY_A] = pAction.m_oDict;
                }
            }
            PDFXRefPtr oRef = pDict.PDFXRefPtr;
            OutlineItem oOutline = new OutlineItem(m_oDoc, oRef);

            if (pBefore)
            {
                Prev = oOutline;
                if (oPrev != null)
                {
                    oPrev.Next = oOutline;
                }
            }
            else
            {
                Next = oOutline;
                if (oNext != null)
                {
                    oNext.Prev = oOutline;
                }
            }
            if (pBefore)
            {
                // The parent's First or Last only moves when this item sits at the end of the list
                // where the new sibling goes.
                if (m_oDict.PDFXRefPtr.Equals(oParent.m_oDict[KEY_FIRST] as PDFXRefPtr))
                {
                    oParent.First = oOutline;
                }
            }
            else //After Insert
            {
                if (m_oDict.PDFXRefPtr.Equals(oParent.m_oDict[KEY_LAST] as PDFXRefPtr))
                {
                    oParent.Last = oOutline;
                }
            }

            // The sign of the parent count is kept so an open parent stays open and a closed one
            // stays closed. Example: 2 becomes 3, and -2 becomes -3.
            int nCount = oParent.Count;
            if (nCount >= 0)
            {
                oParent.Count = nCount + 1;
            }
            else
            {
                oParent.Count = nCount - 1;
            }
            // The base count covers every descendant, so any insertion anywhere in the tree
            // changes it and it has to be recomputed here.
            this.m_oDoc.DocCatalog.Outline.UpdateBaseCount();
            return oOutline; ;
        }
        #endregion
    }
}
