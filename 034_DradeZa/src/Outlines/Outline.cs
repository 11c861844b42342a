using System;
using System.Collections.Generic;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;

namespace DradeZa.Outlines
{
    /// <summary>
    /// A class that represents a PDF Outline.
    /// </summary>
    /// <seealso cref="DradeZa.Outlines.OutlineItem" />
    public class Outline
    {
        #region Standard Keys
        ///<summary>The Type key</summary>
        protected const string KEY_TYPE = "Type";
        ///<summary>The First key</summary>
        protected const string KEY_FIRST = "First";
        ///<summary>The Last key</summary>
        protected const string KEY_LAST = "Last";
        ///<summary>The Count key</summary>
        protected const string KEY_COUNT = "Count";
        ///<summary>The Outlines key</summary>
        protected const string KEY_OUTLINES = "Outlines";
        #endregion
        #region Data Members
        ///<summary>The base document</summary>
        protected Document m_oDoc;

        ///<summary>
        /// The PDF dictionary.  Do not edit the dictionary directly.
        ///</summary>
        internal PDFDictionary m_oDict;
        #endregion

        #region Contstructors + Parser

        internal Outline(Document pDoc, PDFXRefPtr pPtr)
        {
            m_oDoc = pDoc;
            m_oDict = pDoc.GetXRefItem(pPtr) as PDFDictionary;
        }

        internal Outline(Document pDoc, PDFDictionary pDict)
        {
            m_oDoc = pDoc;
            m_oDict = pDict;
        }

        internal Outline(Document pDoc)
        {
            m_oDoc = pDoc;
            m_oDict = new PDFDictionary();
            m_oDict[KEY_TYPE] = new PDFName(KEY_OUTLINES, false);
            m_oDoc.Add(m_oDict);
        }
        #endregion

        #region Properties
        internal PDFXRefPtr PDFXRefPtr
        {
            get { return m_oDict.PDFXRefPtr; }
        }

        internal PDFDictionary Dict
        {
            get { return m_oDict; }
        }
        internal Document Document { get { return m_oDoc; } }

        ///<summary>The first item of the outline</summary>
        public OutlineItem First
        {
            get
            {
                PDFDictionary oDict = m_oDoc.GetXRefItem(m_oDict[KEY_FIRST]) as PDFDictionary;
                if (oDict != null)
                    return new OutlineItem(m_oDoc, oDict);

                return null;
            }
            internal set
            {
                m_oDoc.Edit(m_oDict.PDFXRefPtr);
                if (value != null)
                {
                    m_oDict[KEY_FIRST] = value.m_oDict.PDFXRefPtr;
                }
                else
                {
                    m_oDict.Remove(KEY_FIRST);
                }
            }
        }

        ///<summary>The last item of the outline</summary>
        public OutlineItem Last
        {
            get
            {
                PDFDictionary oDict = m_oDoc.GetXRefItem(m_oDict[KEY_LAST]) as PDFDictionary;
                if (oDict != null)
                    return new OutlineItem(m_oDoc, oDict);

                return null;
            }
            internal set
            {
                m_oDoc.Edit(m_oDict.PDFXRefPtr);
                if (value != null)
                {
                    m_oDict[KEY_LAST] = value.m_oDict.PDFXRefPtr;
                }
                else
                {
                    m_oDict.Remove(KEY_LAST);
                }
            }
        }

        internal void DeleteAll()
        {
            OutlineItem f = Last;
            while (f != null)
            {
                OutlineItem prev = f.Prev;
                f.Delete();
                f = prev;
            }
        }

        ///<summary>The count of children items</summary>
        public int Count
        {
            get
            {
                PDFNumber numCount = m_oDict[KEY_COUNT] as PDFNumber;

                // A stored count is always used for items.  For root outlines it is used when
                // positive, or when it is 0 and there really are no children.
                if (numCount != null)
                {
                    if ((this is OutlineItem) || (numCount.ValueInt > 0)
                        || ((numCount.ValueInt == 0) && (First == null)))
                        return numCount.ValueInt;
                }

                // Otherwise the count is computed for the document's base outline only.
                if (this == m_oDoc.DocCatalog.Outline)
                {
                    int nFixed = 0;
                    UpdateBaseCountHelper(ref nFixed);
                    return nFixed;
                }
                return 0;
            }
            set
            {
                m_oDoc.Edit(m_oDict.PDFXRefPtr);
                m_oDict[KEY_COUNT] = new PDFNumberInt(value);
            }
        }

        internal void UpdateBaseCount()
        {
            int nCount = 0;
            UpdateBaseCountHelper(ref nCount);
            m_oDoc.Edit(m_oDict.PDFXRefPtr);
            if (nCount > 0)
            {
                m_oDict[KEY_COUNT] = new PDFNumberInt(nCount);
            }
            else
            {
                m_oDict.Remove(KEY_COUNT);
            }
        }

        private void UpdateBaseCountHelper(ref int count)
        {
            UpdateBaseCountHelper(ref count, new HashSet<int>());
        }

        private void UpdateBaseCountHelper(ref int count, HashSet<int> pVisited)
        {
            OutlineItem f = Last;
            while (f != null)
            {
                int nIndex = f.Index;
                if (nIndex >= 0 && !pVisited.Add(nIndex))
                    break;
                count++;
                OutlineItem prev = f.Prev;
                if (f.Count > 0)
                    f.UpdateBaseCountHelper(ref count, pVisited);
                f = prev;
            }
        }

        #endregion

        #region Content Modification
        internal OutlineItem AddChildRepurpose(PDFDictionary pDict, string pTitle, Actions.AAction pAction)
        {
            m_oDoc.Edit(pDict.PDFXRefPtr);
            return AddChild(pDict, pTitle, pAction);
        }

        /// <summary>
        /// Creates and adds a child item.
        /// Create and associate an action with the outline if desired.
        /// </summary>
        /// <param name="pTitle">Outline Item Title.</param>
        /// <param name="pAction">Outline Action.</param>
        /// <returns>Outline Item (<see cref="OutlineItem"/>).</returns>
        public OutlineItem AddChild(string pTitle, Actions.AAction pAction)
        {
            PDFDictionary oDict = new PDFDictionary();
            m_oDoc.Add(oDict).GetXRefPtr();
            return AddChild(oDict, pTitle, pAction);
        }

        /// <summary>
        /// Adds a copy of of a child item
        /// </summary>
        /// <param name="pOutline">Item to copy.</param>
        /// <param name="pCopy"><c>true</c> to copy (this will update the object ids to be unique); <c>false</c> to move</param>
        public OutlineItem AddChild(OutlineItem pOutline, bool pCopy)
        {
            if (pCopy)
            {
                pOutline = pOutline.Copy();
            }
            else
            {
                pOutline.Delete(true);
            }
            pOutline.Next = null;
            pOutline.Prev = null;


            OutlineItem oai = AddChild(pOutline.Dict, pOutline.Title, pOutline.Action, false);
            m_oDoc.DocCatalog.Outline.UpdateBaseCount();
            return oai;
        }

        /// <summary>
        /// Creates and adds a child item.
        /// </summary>
        /// <param name="pDict">Outline dictionary.</param>        
        /// <param name="pTitle">Outline Item Title.</param>
        /// <param name="pAction">Outline Action.</param>
        /// <returns>Outline Item (<see cref="OutlineItem"/>).</returns>
        private OutlineItem AddChild(PDFDictionary pDict, string pTitle, Actions.AAction pAction)
        {
            return AddChild(pDict, pTitle, pAction, true);
        }

        /// <summary>
        /// Creates and adds a child item.
        /// </summary>
        /// <param name="pDict">Outline dictionary.</param>        
        /// <param name="pTitle">Outline Item Title.</param>
        /// <param name="pAction">Outline Action.</param>
        /// <returns>Outline Item (<see cref="OutlineItem"/>).</returns>
        private OutlineItem AddChild(PDFDictionary pDict, string pTitle, Actions.AAction pAction, bool pUpdateBaseCount)
        {
            OutlineItem oLast = Last;

            PDFTextString tStr = new PDFTextString(pTitle);
            pDict["Title"] = tStr.Encode();
            pDict["Parent"] = m_oDict.PDFXRefPtr;
			if(pAction != null)
			{
                if (pAction.PDFXRefPtr != null)
                {
					pDict["A"] = pAction.PDFXRefPtr;
                }
                else
                {
                    pDict["A"] = pAction.m_oDict;
                }
			}
			if(oLast != null)
			{			
                pDict["Prev"] = oLast.PDFXRefPtr;
			}
            PDFXRefPtr oRef = pDict.PDFXRefPtr;
            OutlineItem oOutline = new OutlineItem(m_oDoc, oRef);

            if (oLast != null)
            {
                oLast.Next = oOutline;
            }
            if (First == null)
            {
                First = oOutline;
            }
            Last = oOutline;
            int nCount = 0;
            PDFNumber pdfNum = m_oDict[KEY_COUNT] as PDFNumber;
            if (pdfNum != null)
            {
                nCount = pdfNum.ValueInt;
            }
            if (nCount >= 0)
            {
                Count = nCount + 1;
            }
            else
            {
                Count = nCount - 1;
            }
            if (pUpdateBaseCount && (m_oDoc.DocCatalog.Outline.m_oDict != m_oDict))
            {
                m_oDoc.DocCatalog.Outline.UpdateBaseCount();
            }
            return oOutline;
        }

        internal void RebuildOutlineItemDestinations()
        {
            RebuildOutlineItemDestinations(new HashSet<int>());
        }

        private void RebuildOutlineItemDestinations(HashSet<int> pVisited)
        {
            for (OutlineItem oi = First; oi != null; oi = oi.Next)
            {
                int nIndex = oi.Index;
                if (nIndex >= 0 && !pVisited.Add(nIndex))
                    break;
                if (oi.Action is Actions.ActionGoTo)
                {
                    Actions.ActionGoTo ag = (Actions.ActionGoTo)oi.Action;
                    PDFArray da = ag.Destination.GetPDFArray();
                    if (da.Length > 0 && da[0] is PDFNumber)
                    {
                        ag.EditRaw(ag.Destination.Page, true, ag.Destination.DesintationType, ag.Destination.Params);
                    }
                }
                oi.RebuildOutlineItemDestinations(pVisited);
            }
        }

        internal void MoveOutlineBasedOnPageIndices(int pTarget, List<int> pPages)
        {
            int count = 0;
            this.UpdateBaseCountHelper(ref count);
            if (Math.Abs(count) <= 1 && (Last == null || Last.First == null))
            {
                return;
            }

            OutlineItem oAnchor = null;
            OutlineItem oCurrent = First;
            while (oCurrent != null)
            {
                Page pTarget_ = oCurrent.TargetPage;
                if (pTarget_ != null && pTarget_.Index >= pTarget)
                {
                    oAnchor = oCurrent;
                    break;
                }
                oCurrent = oCurrent.Next;
            }

            List<OutlineItem> oMoved = new List<OutlineItem>();
            HashSet<int> oPageMap = new HashSet<int>(pPages);
            oCurrent = First;
            while (oCurrent != null)
            {
                Page pTargetPage = oCurrent.TargetPage;
                if (pTargetPage != null && oPageMap.Contains(pTargetPage.Index))
                {
                    oMoved.Add(oCurrent);
                    if (oAnchor == null || oAnchor.PDFXRefPtr.CompareTo(oCurrent.PDFXRefPtr) != 0)
                    {
                        OutlineItem oPrev = oCurrent.Prev;
                        OutlineItem oNext = oCurrent.Next;
                        if (oPrev != null)
                        {
                            oPrev.Next = oNext;
                        }
                        else
                        {
                            First = oNext;
                        }
                        if (oNext != null)
                        {
                            oNext.Prev = oPrev;
                        }
                        else
                        {
                            Last = oPrev;
                        }
                    }
                }
                oCurrent = oCurrent.Next;
            }

            if (oMoved.Count > 0)
            {
                if (oAnchor != null)
                {
                    if (oAnchor.PDFXRefPtr.CompareTo(oMoved[0].PDFXRefPtr) != 0)
                    {
                        OutlineItem oPrev = oAnchor.Prev;
                        oMoved[0].Prev = oPrev;
                        if (oPrev != null)
                        {
                            oPrev.Next = oMoved[0];
                        }
                        else
                        {
                            First = oMoved[0];
                        }
                    }
                    // When the anchor is one of the moved items, the run takes its place in the
                    // chain; otherwise the run goes in front of the anchor.
                    if (oMoved.Exists(x => x.PDFXRefPtr.CompareTo(oAnchor.PDFXRefPtr) == 0))
                    {
                        if (oMoved.Count > 1)
                        {
                            OutlineItem oNext = oAnchor.Next;
                            oMoved[oMoved.Count - 1].Next = oNext;
                            if (oNext == null)
                            {
                                Last = oMoved[oMoved.Count - 1];
                            }
                            else
                            {
                                oNext.Prev = oMoved[oMoved.Count - 1];
                            }
                        }
                    }
                    else
                    {
                        oAnchor.Prev = oMoved[oMoved.Count - 1];
                        oMoved[oMoved.Count - 1].Next = oAnchor;
                    }
                }
                else
                {
                    if (First == null)
                    {
                        First = oMoved[0];
                    }
                    OutlineItem oLast = Last;
                    oMoved[0].Prev = oLast;
                    if (oLast != null)
                    {
                        oLast.Next = oMoved[0];
                    }
                    Last = oMoved[oMoved.Count - 1];
                    oMoved[oMoved.Count - 1].Next = null;
                }

                for (int i = 0; i < oMoved.Count - 1; i++)
                {
                    oMoved[i].Next = oMoved[i + 1];
                    oMoved[i + 1].Prev = oMoved[i];
                }
            }

            oCurrent = First;
            while (oCurrent != null)
            {
                oCurrent.MoveOutlineBasedOnPageIndices(pTarget, pPages);
                oCurrent = oCurrent.Next;
            }
        }

        #endregion
    }
}
