/*
 * Answers lookups, counts and navigation over a page set's ordered item list (m_oPageSetList) and
 * its document list (m_oPageSetDocumentList), and opens a .bex set. Many lookups take a
 * pGetLatestRevision flag: after finding a match they walk forward past items flagged
 * IsPreviousRevision, so the later item stands in for the earlier one. In Stack addendum mode,
 * previous revisions are also skipped for viewport hit-testing and the cursor. Opening a .bex
 * closes the current set, reads its XML under a progress dialog, rebuilds the set, then raises the
 * opened event. A cancel from that dialog clears m_sFileName, and the rest of the open sequence
 * checks that field.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.IO;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.Tags;
using DradeZa.Util;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Dock;

namespace Mirilix.Windows.Tabs.PageSet
{
    public partial class PageSetBEXFile
    {
        /// <summary>
        /// Finds the first item in list order whose thumbnail bottom lies below pTopPosition, i.e.
        /// the topmost item at least partly in view. In Stack mode previous revisions are skipped
        /// because they are not laid out as separate thumbnails. Returns null when the list is null
        /// or no item reaches that far.
        /// </summary>
        public PageSetItem? PageSetItemTopVisible(int pTopPosition)
        {
            if (m_oPageSetList == null) return null;
            if (AddendumActionValue == AddendumAction.Stack)
            {
                for (int i = 0; i < m_oPageSetList.Count; ++i)
                {
                    if (!m_oPageSetList[i].IsPreviousRevision)
                    {
                        if (m_oPageSetList[i].ThumbnailBox.Bottom > pTopPosition)
                        {
                            return m_oPageSetList[i];
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < m_oPageSetList.Count; ++i)
                {
                    if (m_oPageSetList[i].ThumbnailBox.Bottom > pTopPosition)
                    {
                        return m_oPageSetList[i];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Mirror of PageSetItemTopVisible: scans from the end for the last item whose thumbnail
        /// top lies above pBottomPosition. Previous revisions are skipped only in Stack mode, and
        /// null comes back when nothing qualifies.
        /// </summary>
        public PageSetItem? PageSetItemBottomVisible(int pBottomPosition)
        {
            if (m_oPageSetList == null) return null;
            if (AddendumActionValue == AddendumAction.Stack)
            {
                for (int i = m_oPageSetList.Count - 1; i >= 0; --i)
                {
                    if (!m_oPageSetList[i].IsPreviousRevision)
                    {
                        if (m_oPageSetList[i].ThumbnailBox.Top < pBottomPosition)
                        {
                            return m_oPageSetList[i];
                        }
                    }
                }
            }
            else
            {
                for (int i = m_oPageSetList.Count - 1; i >= 0; --i)
                {
                    if (m_oPageSetList[i].ThumbnailBox.Top < pBottomPosition)
                    {
                        return m_oPageSetList[i];
                    }
                }
            }
            return null;
        }

        internal List<PageSetItem> PageSetItemList => m_oPageSetList;

        /// <summary>
        /// Returns a new list holding the same item references, so callers can change the returned
        /// list without touching m_oPageSetList. A null internal list yields an empty list, not
        /// null.
        /// </summary>
        internal List<PageSetItem>? GetPageSetItemList()
        {
            List<PageSetItem> oItems = new List<PageSetItem>();
            if (m_oPageSetList != null)
            {
                for (int i = 0; i < m_oPageSetList.Count; ++i)
                {
                    oItems.Add(m_oPageSetList[i]);
                }
            }
            return oItems;
        }

        internal List<PageSetItem>? GetPageSetItemList(Document pDocument)
        {
            return GetPageSetItemList(pDocument.FullFileName);
        }

        /// <summary>
        /// Matches DocumentFileName against the full path ignoring case. Returns null when the set
        /// has no items at all, but an empty list when items exist and none belong to that file, so
        /// callers can tell the two cases apart.
        /// </summary>
        private List<PageSetItem>? GetPageSetItemList(string pFullFileName)
        {
            if (m_oPageSetList != null && m_oPageSetList.Count > 0)
            {
                List<PageSetItem> oItems = new List<PageSetItem>();
                foreach (PageSetItem oPageSetItem in m_oPageSetList)
                {
                    if (oPageSetItem.DocumentFileName.Equals(pFullFileName, StringComparison.OrdinalIgnoreCase))
                    {
                        oItems.Add(oPageSetItem);
                    }
                }
                return oItems;
            }

            return null;
        }

        /// <summary>
        /// Builds the list of items to draw between two vertical positions. An item must be flagged
        /// visible and overlap the range (bottom below the top edge, top above the bottom edge). It
        /// is dropped when multi-page docs are stacked and it sits inside such a stack, or when it
        /// is a previous revision in Stack mode. When an item owns a stack and its stack index is
        /// in range, the selected stack entry is added instead of the item. Returns null for a null
        /// or empty list.
        /// </summary>
        internal List<PageSetItem>? GetVisiblePageSetItems(int pTopPosition, int pBottomPosition)
        {
            if (m_oPageSetList != null && m_oPageSetList.Count > 0)
            {
                List<PageSetItem> oItems = new List<PageSetItem>();
                for (int i = 0; i < m_oPageSetList.Count; ++i)
                {
                    PageSetItem oPageSetItem = m_oPageSetList[i];
                    if (oPageSetItem.m_bIsVisible)
                    {
                        if (oPageSetItem.ThumbnailBox.Bottom > pTopPosition)
                        {
                            if (oPageSetItem.ThumbnailBox.Top < pBottomPosition)
                            {
                                if (!oPageSetItem.PageSetBEXFile.StackMultiPageDocs || !oPageSetItem.IsInMultiPageDocStack)
                                {
                                    if (!oPageSetItem.IsPreviousRevision || oPageSetItem.PageSetBEXFile.AddendumActionValue != AddendumAction.Stack)
                                    {
                                        if (oPageSetItem.PageSetStack != null && oPageSetItem.PageSetStack.Count > 0 &&
                                            oPageSetItem.PageSetStackIndex < oPageSetItem.PageSetStack.Count && oPageSetItem.PageSetStackIndex >= 0)
                                        {
                                            oItems.Add(oPageSetItem.PageSetStack[oPageSetItem.PageSetStackIndex]);
                                        }
                                        else
                                        {
                                            oItems.Add(oPageSetItem);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                return oItems;
            }

            return null;
        }

        /// <summary>
        /// With pIncludePastRevisions, starts from the total and subtracts category items unless
        /// they are wanted. Otherwise counts only current revisions, and only non-category ones
        /// unless pIncludeCategoryItems is set. Example: items [A(prev), A, Cat, B] give 2 by
        /// default, 3 with categories, and 3 with past revisions but without categories. The
        /// past-revisions branch reads m_oPageSetList without a null check.
        /// </summary>
        public int GetPageSetItemCount(bool pIncludePastRevisions = false, bool pIncludeCategoryItems = false)
        {
            int iCount = 0;

            if (pIncludePastRevisions)
            {
                iCount = m_oPageSetList.Count;

                foreach (PageSetItem oPageSetItem in m_oPageSetList)
                {
                    if (oPageSetItem.IsCategoryItem() && !pIncludeCategoryItems)
                    {
                        iCount--;
                    }
                }
            }
            else
            {
                foreach (PageSetItem oPageSetItem in m_oPageSetList)
                {
                    if (!oPageSetItem.IsPreviousRevision && (!oPageSetItem.IsCategoryItem() || pIncludeCategoryItems))
                    {
                        iCount++;
                    }
                }
            }
            return iCount;
        }

        /// <summary>
        /// Matches on page index plus one of three file identities: the local full path when the
        /// page's document has no DMS document, the DMS remote path when it does, or the stored
        /// FileName of a set document whose FileName equals the page document's FileName. All
        /// comparisons ignore case.
        /// </summary>
        public PageSetItem? GetPageSetItem(Page pPage, bool pGetLatestRevision = true)
        {
            if (pPage != null && m_oPageSetList != null && m_oPageSetList.Count > 0)
            {
                string tempFile = "";

                // Looks up the stored spelling of the file name so an item recorded under that
                // name still matches when the page's full or remote path differs.
                foreach (PageSetDocument oDoc in m_oPageSetDocumentList)
                {
                    if (oDoc.FileName.Equals(pPage.Document.FileName, StringComparison.OrdinalIgnoreCase))
                    {
                        tempFile = oDoc.FileName;
                        break;
                    }
                }

                for (int i = 0; i < m_oPageSetList.Count; ++i)
                {
                    PageSetItem oPageSetItem = m_oPageSetList[i];

                    if (oPageSetItem.PageIndex == pPage.Index)
                    {
                        if ((pPage.Document.DMSDocument == null && oPageSetItem.DocumentFileName.Equals(pPage.Document.FullFileName, StringComparison.OrdinalIgnoreCase)) ||
                        (pPage.Document.DMSDocument != null && oPageSetItem.DocumentFileName.Equals(pPage.Document.DMSDocument.RemoteFilePath, StringComparison.OrdinalIgnoreCase)) ||
                        (tempFile != "" && oPageSetItem.DocumentFileName.Equals(tempFile, StringComparison.OrdinalIgnoreCase)))
                        {
                            if (pGetLatestRevision)
                            {
                                // Walks forward from the match while it is a previous revision,
                                // stopping at the last element, so a trailing previous revision is
                                // returned as is.
                                int iPSIIndex = m_oPageSetList.IndexOf(oPageSetItem);
                                while (oPageSetItem.IsPreviousRevision && iPSIIndex < m_oPageSetList.Count - 1)
                                {
                                    oPageSetItem = m_oPageSetList[++iPSIIndex];
                                }
                            }

                            return oPageSetItem;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Clamps out-of-range indexes instead of failing: -3 becomes 0, and an index of 10 on a
        /// 4-item list becomes 3. With the latest-revision flag it moves forward to the first
        /// current revision and returns null if only previous revisions remain from that point.
        /// </summary>
        internal PageSetItem? GetPageSetItem(int pIndex, bool pGetLatestRevision = true)
        {
            if (m_oPageSetList.Count == 0)
            {
                return null;
            }
            if (pIndex < 0)
            {
                pIndex = 0;
            }
            if (pIndex >= m_oPageSetList.Count)
            {
                pIndex = m_oPageSetList.Count - 1;
            }
            PageSetItem oPSI = m_oPageSetList[pIndex];
            if (pGetLatestRevision)
            {
                while (oPSI.IsPreviousRevision && ++pIndex < m_oPageSetList.Count)
                {
                    oPSI = m_oPageSetList[pIndex];
                }
                if (oPSI.IsPreviousRevision)
                {
                    return null;
                }
            }
            return oPSI;
        }

        /// <summary>
        /// Resolves a page label in two stages. A label not wrapped in parentheses is first
        /// compared exactly, case-sensitively, against each item's PageLabel. If that finds
        /// nothing, or the label is parenthesized, the first run of digits in the label is read as
        /// a one-based page number.
        /// </summary>
        public PageSetItem? GetPageSetItem(string pPageLabel, bool pGetLatestRevision = true)
        {
            PageSetItem? oPSFound = null;
            pPageLabel = pPageLabel.Trim();
            if (!pPageLabel.StartsWith("(") || !pPageLabel.EndsWith(")"))
            {
                foreach (PageSetItem oPageSetItem in m_oPageSetList)
                {
                    string? pageLabel = oPageSetItem.PageLabel;
                    if (pageLabel == null || !(pageLabel == pPageLabel))
                    {
                        continue;
                    }
                    oPSFound = oPageSetItem;
                    if (pGetLatestRevision)
                    {
                        int iPSIindex = m_oPageSetList.IndexOf(oPageSetItem);
                        // Unlike GetPageSetItem(int), this walk returns the last item visited even
                        // if it is still a previous revision.
                        while (oPSFound.IsPreviousRevision && ++iPSIindex < m_oPageSetList.Count)
                        {
                            oPSFound = m_oPageSetList[iPSIindex];
                        }
                    }
                    return oPSFound;
                }
            }

            StringBuilder oSB = new StringBuilder();
            bool bDigitFound = false;
            // Keeps only the first contiguous run of digits: "(12)" gives "12", and "A-3b4" gives
            // "3", because the loop stops at the first non-digit after the run starts.
            foreach (char c in pPageLabel)
            {
                if (char.IsDigit(c) && !bDigitFound)
                {
                    bDigitFound = true;
                    oSB.Append(c);
                }
                else if (bDigitFound)
                {
                    if (!char.IsDigit(c))
                    {
                        break;
                    }
                    oSB.Append(c);
                }
            }
            int iPageLabelAsPageNumber = -1;
            // Converts the one-based number to a zero-based index; a label with no digits fails to
            // parse and leaves -1, so null is returned.
            if (int.TryParse(oSB.ToString(), out iPageLabelAsPageNumber))
            {
                iPageLabelAsPageNumber -= 1;
            }
            else
            {
                iPageLabelAsPageNumber = -1;
            }
            if (iPageLabelAsPageNumber >= 0)
            {
                if (pGetLatestRevision)
                {
                    int i = 0;
                    int iRealPageIndex = -1;
                    // Counts only current revisions, so the index refers to visible pages.
                    // Example: items [A(prev), A, B] with label "2" give target 1; A(prev) leaves
                    // the counter at -1, A makes it 0, B makes it 1 and is returned.
                    while (i < m_oPageSetList.Count)
                    {
                        PageSetItem oPageSetItem2 = m_oPageSetList[i];
                        if (!oPageSetItem2.IsPreviousRevision)
                        {
                            iRealPageIndex++;
                        }
                        if (iRealPageIndex == iPageLabelAsPageNumber)
                        {
                            return oPageSetItem2;
                        }

                        i++;
                    }
                }
                else if (iPageLabelAsPageNumber < m_oPageSetList.Count)
                {
                    return m_oPageSetList[iPageLabelAsPageNumber];
                }
            }
            return null;
        }

        /// <summary>
        /// Lets callers search another list through pPageSetList instead of the set's own. The file
        /// name comparison here is exact and case-sensitive, unlike most lookups in this class. The
        /// revision walk runs over that same list.
        /// </summary>
        public PageSetItem? GetPageSetItem(string pDocumentFileName, int pPageIndex, bool pGetLatestRevision = true, List<PageSetItem>? pPageSetList = null)
        {
            List<PageSetItem> oPSL = m_oPageSetList;

            if (pPageSetList != null)
            {
                oPSL = pPageSetList;
            }

            if (oPSL == null)
            {
                return null;
            }

            PageSetItem? oPSFound = null;

            foreach (PageSetItem oPageSetItem in oPSL)
            {
                if (oPageSetItem.DocumentFileName == pDocumentFileName && oPageSetItem.PageIndex == pPageIndex)
                {
                    oPSFound = oPageSetItem;
                    break;
                }
            }

            if (oPSFound != null && pGetLatestRevision)
            {
                int iPSIindex = oPSL.IndexOf(oPSFound);

                while (oPSFound.IsPreviousRevision && ++iPSIindex < oPSL.Count)
                {
                    oPSFound = oPSL[iPSIindex];
                }
            }
            return oPSFound;
        }

        /// <summary>
        /// Accepts either the stored file name or the name without extension, compared with
        /// current-culture case-insensitive rules after trimming the input. Only the first matching
        /// item is used, with an optional forward walk to a later revision.
        /// </summary>
        public PageSetItem? GetPageSetItemForFileName(string pDocumentFileName, bool pGetLatestRevision = true)
        {
            PageSetItem? oPSFound = null;

            pDocumentFileName = pDocumentFileName.Trim();

            foreach (PageSetItem oPageSetItem in m_oPageSetList)
            {
                string pageSetItemDocumentFileName = oPageSetItem.DocumentFileName;
                string pageSetItemDocumentFileNameWithoutExtension = Path.GetFileNameWithoutExtension(pageSetItemDocumentFileName).Trim();
                if (pageSetItemDocumentFileName != null && (pageSetItemDocumentFileName.Equals(pDocumentFileName, StringComparison.CurrentCultureIgnoreCase) ||
                                                            pageSetItemDocumentFileNameWithoutExtension.Equals(pDocumentFileName, StringComparison.CurrentCultureIgnoreCase)))
                {
                    oPSFound = oPageSetItem;

                    if (!pGetLatestRevision)
                    {
                        break;
                    }

                    int iPSIindex = m_oPageSetList.IndexOf(oPageSetItem);

                    while (oPSFound.IsPreviousRevision && ++iPSIindex < m_oPageSetList.Count)
                    {
                        oPSFound = m_oPageSetList[iPSIindex];
                    }
                    break;
                }
            }

            return oPSFound;
        }

        /// <summary>
        /// Returns null when the current item is null, is not in the list or is the last item.
        /// Otherwise it steps one position and, if asked, keeps going past previous revisions,
        /// returning null when none but previous revisions follow.
        /// </summary>
        internal PageSetItem? GetNextPageSetItem(PageSetItem? pCurrentItem, bool pGetLatestRevision = true)
        {
            int i = pCurrentItem != null ? m_oPageSetList.IndexOf(pCurrentItem) : -1;
            if (i >= 0 && ++i < m_oPageSetList.Count)
            {
                PageSetItem? oCurrent = m_oPageSetList[i];

                if (pGetLatestRevision)
                {
                    while (oCurrent.IsPreviousRevision && ++i < m_oPageSetList.Count)
                    {
                        oCurrent = m_oPageSetList[i];
                    }
                    if (oCurrent.IsPreviousRevision)
                    {
                        return null;
                    }
                }
                return oCurrent;
            }
            return null;
        }

        /// <summary>
        /// Steps backward from the current item and, with the flag set, keeps walking backward past
        /// previous revisions. Returns null for a null, unlisted or first item, or when only
        /// previous revisions lie before it.
        /// </summary>
        internal PageSetItem? GetPreviousPageSetItem(PageSetItem? pCurrentItem, bool pGetLatestRevision = true)
        {
            int i = pCurrentItem != null ? m_oPageSetList.IndexOf(pCurrentItem) : -1;
            if (i <= 0)
            {
                return null;
            }

            PageSetItem oCurrent = m_oPageSetList[--i];

            if (pGetLatestRevision)
            {
                while (oCurrent.IsPreviousRevision && --i >= 0)
                {
                    oCurrent = m_oPageSetList[i];
                }
                if (oCurrent.IsPreviousRevision)
                {
                    return null;
                }
            }
            return oCurrent;
        }

        internal PageSetItem? GetFirstPageSetItem(bool pGetLatestRevision = true)
        {
            if (m_oPageSetList.Count > 0)
            {
                // iCount always points one past oCurrent, so the loop stops once the last element
                // has been examined.
                int iCount = 1;
                PageSetItem oCurrent = m_oPageSetList[0];

                if (pGetLatestRevision)
                {
                    while (oCurrent.IsPreviousRevision && iCount < m_oPageSetList.Count)
                    {
                        oCurrent = m_oPageSetList[iCount++];
                    }
                    if (oCurrent.IsPreviousRevision)
                    {
                        return null;
                    }
                }
                return oCurrent;
            }
            return null;
        }

        /// <summary>
        /// Returns the raw last element without any revision handling, so it can be a previous
        /// revision.
        /// </summary>
        internal PageSetItem? GetLastPageSetItem()
        {
            if (m_oPageSetList.Count > 0)
            {
                int i = m_oPageSetList.Count - 1;
                return m_oPageSetList[i];
            }
            return null;
        }

        /// <summary>
        /// Gives the position of pPsi counting only current, non-category items before it. If pPsi
        /// is not in the list, the loop runs to the end and the result is the count of all such
        /// items.
        /// </summary>
        public int GetItemIndexIgnorePastRevisionsAndCategories(PageSetItem pPsi)
        {
            int iIndex = 0;

            foreach (PageSetItem oPageSetItem in m_oPageSetList)
            {
                if (oPageSetItem == pPsi)
                {
                    break;
                }

                if (!oPageSetItem.IsPreviousRevision && !oPageSetItem.IsCategoryItem())
                {
                    iIndex++;
                }
            }
            return iIndex;
        }

        /// <summary>
        /// Reads the cached item list, not m_oPageSetList, and matches file names exactly.
        /// </summary>
        private List<PageSetItem> GetCachedPageSetItems(string pDocumentFileName)
        {
            List<PageSetItem> retList = new List<PageSetItem>();
            foreach (PageSetItem item in m_oCachedPageSetList)
            {
                if (item.DocumentFileName == pDocumentFileName)
                {
                    retList.Add(item);
                }
            }
            return retList;
        }

        /// <summary>
        /// Case-sensitive exact match, unlike ContainsFile, which ignores case on the document
        /// list.
        /// </summary>
        public bool HasPageSetItem(string pFileName)
        {
            bool hasPSI = false;
            foreach (PageSetItem item in m_oPageSetList)
            {
                if (item.DocumentFileName == pFileName)
                {
                    hasPSI = true;
                    break;
                }
            }
            return hasPSI;
        }

        public int GetPageSetItemCount(string pFileName)
        {
            int iPageSetItemCount = 0;
            foreach (PageSetItem item in m_oPageSetList)
            {
                if (item.DocumentFileName == pFileName)
                {
                    iPageSetItemCount++;
                }
            }
            return iPageSetItemCount;
        }

        /// <summary>
        /// Resolves m_iCursorIndex to an item; an out-of-range cursor gives null. In Stack mode it
        /// moves forward past previous revisions to the newest one, stopping at the last element.
        /// </summary>
        public PageSetItem? CursorPageSetItem
        {
            get
            {
                if (m_oPageSetList != null && m_iCursorIndex >= 0 && m_iCursorIndex < m_oPageSetList.Count)
                {
                    int i = m_iCursorIndex;
                    if (AddendumActionValue == AddendumAction.Stack)
                    {
                        while (i < m_oPageSetList.Count - 1 && m_oPageSetList[i].IsPreviousRevision)
                        {
                            i++;
                        }
                    }
                    return m_oPageSetList[i];
                }
                return null;
            }
        }

        /// <summary>
        /// Same cursor resolution, but in Stack mode returns the selected entry of that item's
        /// stack rather than the item itself.
        /// </summary>
        public PageSetItem CursorPageSetItemInStack
        {
            get
            {
                if (m_oPageSetList != null && m_iCursorIndex >= 0 && m_iCursorIndex < m_oPageSetList.Count)
                {
                    int i = m_iCursorIndex;
                    if (AddendumActionValue == AddendumAction.Stack)
                    {
                        while (i < m_oPageSetList.Count - 1 && m_oPageSetList[i].IsPreviousRevision)
                        {
                            i++;
                        }
                        return m_oPageSetList[i].CurrentStackItem;
                    }
                    return m_oPageSetList[i];
                }
                return null;
            }
        }

        public bool ContainsFile(string pFileName)
        {
            foreach (PageSetDocument oPSD in m_oPageSetDocumentList)
            {
                if (pFileName.Equals(oPSD.FileName, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Applies the category to every document with that name, not just the first. The set is
        /// marked dirty only when a document reports that its category changed.
        /// </summary>
        private void UpdateCategory(string pFileName, string pCategory)
        {
            foreach (PageSetDocument oPSD in m_oPageSetDocumentList)
            {
                if (pFileName.Equals(oPSD.FileName, StringComparison.OrdinalIgnoreCase))
                {
                    if (oPSD.UpdateCategory(pCategory))
                    {
                        m_bIsDirty = true;
                    }
                }
            }
        }

        /// <summary>
        /// Compares by reference the passed document with the one resolved from each stored file
        /// name, so a different object for the same file does not count.
        /// </summary>
        public bool ContainsDocument(Document pDocument)
        {
            if (pDocument != null)
            {
                foreach (PageSetDocument oPSD in m_oPageSetDocumentList)
                {
                    Document oDoc = Redline.Core.Documents.GetActiveAndInactiveDocument(oPSD.FileName);
                    if (pDocument == oDoc)
                    {

                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Flags each matching document, by exact name, as dirty so it is rebuilt later; nothing is
        /// rebuilt here.
        /// </summary>
        public void ShouldRebuildPageSetList(string pFileName)
        {
            foreach (PageSetDocument temp in m_oPageSetDocumentList)
            {
                if (temp.FileName == pFileName)
                {
                    temp.IsDirty = true;
                }
            }
        }

        internal bool ContainsStudioProjectDocument()
        {
            // If the DMS document is part of a project, it's a project document.
            if (m_oDMSDocument != null && DMSManager.IsStudioProject(m_oDMSDocument.RemoteFilePath))
            {
                return true;
            }

            // Check to see if the contents of the BEX file is from a project.
            foreach (PageSetDocument oPSD in m_oPageSetDocumentList)
            {
                if (oPSD.IsStudioProjectDocument())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Tries a case-insensitive match on the stored name first. When DMSManager classifies the
        /// requested name through IsProjectWise, it also compares against each stored name after
        /// CleanseFilenameForLookup.
        /// </summary>
        internal PageSetDocument? GetPageSetDocument(string pFileName)
        {
            bool isProjectWise = DMSManager.IsProjectWise(pFileName);
            foreach (PageSetDocument document in m_oPageSetDocumentList)
            {
                if (pFileName.Equals(document.FileName, StringComparison.OrdinalIgnoreCase))
                {
                    return document;
                }

                if (isProjectWise)
                {
                    string filename = PDFFactory.Worker.CleanseFilenameForLookup(document.FileName);
                    if (pFileName.Equals(filename, StringComparison.OrdinalIgnoreCase))
                    {
                        return document;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Activates an embedded document.
        /// </summary>
        /// <param name="pFileName">file path to document</param>
        /// <param name="pHide">only get the document without activating its page set item</param>
        /// <returns>document</returns>
        public Document? ActivateDocument(string pFileName, bool pHide = false)
        {
            Document? oDoc = null;
            foreach (PageSetItem oPSI in m_oPageSetList)
            {
                if (oPSI.DocumentFileName.Equals(pFileName, StringComparison.OrdinalIgnoreCase))
                {
                    if (!pHide)
                    {
                        // DisableOpenInPlace is set on the Sets tab only while the item is
                        // activated, then cleared, so that activation runs with open-in-place
                        // turned off.
                        DockTabPageSet? tabSet = Redline.Core.DockTabs["Sets"] as DockTabPageSet;
                        if (tabSet != null)
                        {
                            tabSet.DisableOpenInPlace = true;
                        }

                        oDoc = oPSI.GetDocument();
                        ActivatePageSetItem(oPSI);

                        if (tabSet != null)
                        {
                            tabSet.DisableOpenInPlace = false;
                        }
                        break;
                    }

                    // With pHide, the document is fetched but its page set item is not activated.
                    oDoc = oPSI.GetDocument();
                    break;
                }
            }

            return oDoc;
        }

        /// <summary>
        /// Stops at the first document whose stored name matches, ignoring case. Only if none
        /// matches and pCheckURI is set does a second pass compare the name with each document's
        /// DMS URI. An empty or null name gives null.
        /// </summary>
        public Document? GetDocument(string pFileName, bool pAllowTemp, bool pCheckURI, bool pIgnoreCacheFlag = false, int pFlags = int.MaxValue)
        {
            if (!string.IsNullOrEmpty(pFileName))
            {
                foreach (PageSetDocument document in m_oPageSetDocumentList)
                {
                    if (pFileName.Equals(document.FileName, StringComparison.OrdinalIgnoreCase))
                    {
                        return document.GetDocument(pAllowTemp, pIgnoreCacheFlag, pFlags);
                    }
                }

                if (pCheckURI)
                {
                    foreach (PageSetDocument document in m_oPageSetDocumentList)
                    {
                        if (pFileName.Equals(DMSManager.GetURI(document.FileName), StringComparison.OrdinalIgnoreCase))
                        {
                            return document.GetDocument(pAllowTemp, pIgnoreCacheFlag, pFlags);
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Loads the document allowing temporary files and skipping the URI pass. A page comes back
        /// only when the document is not busy, closing or closed and the index is within its page
        /// count.
        /// </summary>
        internal Page? GetPage(string pFileName, int pPageIndex, bool pIgnoreCacheFlag = false)
        {
            Document? oDoc = GetDocument(pFileName, true, false, pIgnoreCacheFlag);

            if (oDoc != null && pPageIndex >= 0 && !oDoc.IsBusy && !oDoc.IsClosing && !oDoc.IsClosed && pPageIndex < oDoc.DocCatalog!.Pages!.Count)
            {
                return oDoc.DocCatalog.Pages![pPageIndex];
            }
            return null;
        }

        /// <summary>
        /// Lets the first project connection prompt to switch the configured project for the set's studio project documents.
        /// </summary>
        private void PromptToSwitchProject()
        {
            // Get project connections only
            List<ADMSConfig>? projectConfigs = _dmsManager.ADMSConfigs.Except(_dmsManager.ADMSConfigsNoProjects)?.ToList();
            if (projectConfigs == null || projectConfigs.FirstOrDefault() == null)
            {
                return;
            }
            // Only the first project connection is asked. The loop stops after the first studio
            // project document for which that prompt returns true, so the user is prompted at most
            // once to switch.
            foreach (PageSetDocument document in m_oPageSetDocumentList)
            {
                if (document.IsStudioProjectDocument() && projectConfigs.FirstOrDefault()!.DMS!.PromptToSwitchProject(document.FileName))
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Dispatches on the lower-cased extension. A .pdf is added to the current set and the
        /// method returns false, because no set was opened. A .bex replaces the current set. Any
        /// other file releases an unmodified DMS checkout and shows a not-a-BEX error.
        /// </summary>
        public bool Open(string pFileName, ADMSDocument? pDMSDocument)
        {
            string sExt = Path.GetExtension(pFileName).ToLower();

            if (sExt == ".pdf")
            {
                if (pDMSDocument == null)
                {
                    AddFiles(new string[] { pFileName });
                }
                else
                {
                    AddFiles(new List<ADMSDocument>(1) { pDMSDocument });
                }
                return false;
            }

            if (sExt == ".bex")
            {
                // The previous set is closed before any new state is assigned, so its documents
                // and DMS document are released first.
                Close();

                m_oDMSDocument = pDMSDocument;
                if (m_oDMSDocument != null && m_oDMSDocument.CanCheckIn(false))
                {
                    // An unmodified checkout of the .bex is released at once when the DMS document
                    // can be checked in.
                    m_oDMSDocument.AutomatedReleaseCheckoutNotModified(-1);
                }
                try
                {
                    // Failures while showing the Sets tab are ignored so they cannot stop the set
                    // from loading.
                    DockTabPageSet? tabSet = Redline.Core.DockTabs["Sets"] as DockTabPageSet;
                    if (tabSet != null && !tabSet.IsShown)
                    {
                        tabSet.ShowTab(DockSideEnu.Left, true);
                    }
                }
                catch
                {
                }
                bool bOpened = ReadXML(pFileName);
                // Reads m_sFileName, not pFileName, because ReadXML clears that field when the
                // open is cancelled.
                m_oFileCRCInfo = new FileCRCInfo(m_sFileName, false);

                PromptToSwitchProject();

                if (!string.IsNullOrEmpty(m_sFileName))
                {
                    Redline.Core.DoPageSetOpened(this);
                }

                // Background file updates start only after a successful open, when the file has
                // categories and updates are allowed.
                if (bOpened && m_bFileHasCategories && m_bCanUpdateFilesInBackground)
                {
                    StartUpdateFilesInBackground();
                }

                return bOpened;
            }

            if (pDMSDocument != null && pDMSDocument.CanCheckIn(false))
            {
                pDMSDocument.AutomatedReleaseCheckoutNotModified(-1);
            }
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(CoreLoc.Translated.StrErrorNotABEXFile, Path.GetFileName(pFileName));
            DialogMessage diagError = new DialogMessage(DialogMessage.DialogMessageEnum.Err, sb.ToString());
            diagError.ShowDialog();
            return false;
        }

        public bool Open(string pFileName)
        {
            return Open(pFileName, null);
        }

        private bool ReadXML()
        {
            return ReadXML(m_sFileName);
        }

        /// <summary>
        /// Returns true exactly when m_sFileName is still non-empty at the end, so a cancelled open
        /// returns false even though no exception occurred. Exceptions are reported and do not
        /// reach the caller.
        /// </summary>
        private bool ReadXML(string pFileName)
        {
            try
            {
                m_sFileName = pFileName;

                if (!string.IsNullOrEmpty(pFileName) && File.Exists(pFileName))
                {
                    // The file's last write time in UTC is stored as the time of the last rebuild.
                    m_oLastRebuildPageSetListTime = File.GetLastWriteTimeUtc(pFileName);
                }

                // The process handler does the reading, and the cancel handler clears m_sFileName,
                // which the steps below check.
                m_oProgressDialog = new DialogProgressViewModel("", true, 0, 100);
                m_oProgressDialog.Message = CoreLoc.Translated.StrOpening + " " + Path.GetFileNameWithoutExtension(pFileName) + "...";
                m_bOpenCancelled = false;
                m_oProgressDialog.OnProgressProcess += OpenSetProgress_OnProcess;
                m_oProgressDialog.OnProgressCancel += OpenSetProgress_OnCancel;
                m_oProgressDialog.RunProgressTask(false);

                CleanUpProgressOpenSet(m_oProgressDialog);
                m_oProgressDialog = null;

                if (m_sFileName != "")
                {
                    // Document closing is turned off while the set is rebuilt and the update event
                    // fires, then restored to its earlier value.
                    bool bTemp = m_bCanCloseDocuments;
                    m_bCanCloseDocuments = false;
                    RebuildPageSet(true, false);
                    Redline.Core.DoPageSetUpdate(this);
                    m_bCanCloseDocuments = bTemp;
                }

                if (m_bVersionError && m_oPageSetView != null)
                {
                    // The version warning is queued to the view with BeginInvoke instead of being
                    // shown in this call.
                    m_oPageSetView.BeginInvoke(new Handler(m_oPageSetView.ShowVersionWarning));
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }

            if (m_sFileName != "")
            {
                return true;
            }
            return false;
        }

        private void CleanUpProgressOpenSet(DialogProgressViewModel pDialogProgress)
        {
        }

        /// <summary>
        /// Clearing m_sFileName is what stops ReadXML from rebuilding and makes it and Open report
        /// failure.
        /// </summary>
        private void OpenSetProgress_OnCancel(DialogProgressViewModel pDialogProgress)
        {
            m_sFileName = "";
            m_bOpenCancelled = true;
        }

    }
}
