/*
 * Rebuilds the page set list and its on-screen layout, and merges a new file list into the page
 * set. The file-list overload of RebuildPageSet records its inputs in fields. It runs a progress
 * dialog whose process handler opens the files through the DMS manager into a temporary document
 * list. It then swaps removed and added documents into m_oPageSetDocumentList and calls the layout
 * overload. That overload snapshots the old lists, refreshes and tags items, marks addenda and
 * previous revisions, sorts, positions every row, and copies per-item state from the old items.
 * The overlay, batch-match and cursor methods all read the sorted m_oPageSetList that this
 * produces.
 */
#region Namespace Declarations
using System;
using System.Data;

using System.Collections.Generic;
using System.Linq;

using System.Windows.Forms;

using Mirilix.Windows;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Dialogs;
using Mirilix.Core.Localization;
using DradeZa;
using DradeZa.Util;
#endregion

namespace Mirilix.Windows.Tabs.PageSet
{
    public partial class PageSetBEXFile
    {
        /// <summary>
        /// Snapshots the current lists, optionally rebuilds them, and restores the snapshot if the
        /// rebuild was cancelled. Otherwise it matches addenda, sorts, links previous revisions,
        /// lays out rows and copies old item state. Exceptions are reported rather than thrown, and
        /// the finally block always clears m_oRebuildPageSetThread.
        /// </summary>
        internal void RebuildPageSet(bool pUseProgressDialog = false, bool doTaggingOnNewFiles = true)
        {
            try
            {
                // Returning here still runs the finally block, so the rebuild thread reference is
                // cleared even when nothing was rebuilt.
                if (CheckIfBusy())
                { return; }
                // These are new lists holding the same item references. They keep the old
                // membership and order for three uses: restoring on cancel, measuring the old
                // height, and copying state onto matching new items.
                var oldPageSetList = m_oPageSetList == null ? null : new List<PageSetItem>(m_oPageSetList);
                var oldCategoryItems = m_oCategoryItems == null ? null : new List<CategoryItem>(m_oCategoryItems);
                // The old document count is used twice: to detect a shrinking document list right
                // after the rebuild, and to decide at the end whether a height change should set
                // the dirty flag.
                int oldCount = m_oPageSetDocumentList.Count;

                m_bRebuildPageSetListCancelled = false;
                if (m_bRebuildPageSetList)
                {
                    DoRebuildPageSetList(pUseProgressDialog);

                    // When the rebuild ended with fewer documents than before and was not
                    // cancelled, it runs once more, as the comment describes; a second shrink is
                    // accepted.
                    if (m_oPageSetDocumentList.Count < oldCount && !m_bRebuildPageSetListCancelled)
                    { // avoid a scenario where a file initially open becomes locked/denied and ends up getting removed from the pageSet
                        DoRebuildPageSetList(pUseProgressDialog);
                    }
                }

                // New items are those whose file name did not appear in the old list, so every
                // page of a newly added file counts as new.
                var newPageSetItems = GetNewPageSetItems(oldPageSetList);
                if (newPageSetItems != null && newPageSetItems.Any())
                {
                    // Marking tag fields dirty depends on doTaggingOnNewFiles, but DoTagging on
                    // the next lines depends only on ShouldDoTags.
                    if (TagFieldMgr != null & doTaggingOnNewFiles)
                    { TagFieldMgr.MarkFieldsAsDirty(); }
                    if (ShouldDoTags)
                    { DoTagging(newPageSetItems); }
                }

                // Only the item and category lists are restored here; the file-list overload
                // restores m_oPageSetDocumentList and the dirty flag itself when it sees this
                // flag.
                if (m_bRebuildPageSetListCancelled)
                {
                    m_oPageSetList = oldPageSetList;
                    m_oCategoryItems = oldCategoryItems;
                    return;
                }

                if (m_oPageSetList == null)
                { return; }

                // With an addendum key, each item is matched against the sort field, addendum
                // field and tag-sort setting; without one, every item loses its addendum status.
                if (m_oPageSetAddendumKey != null)
                {
                    for (int i = 0; i < m_oPageSetList.Count; ++i)
                    {
                        m_oPageSetAddendumKey.Match(SortBy, AddendumField, m_bSortByTag, m_oPageSetList[i]);
                    }
                }
                else
                {
                    for (int i = 0; i < m_oPageSetList.Count; ++i)
                    { m_oPageSetList[i].SetIsAddendum(false, string.Empty, string.Empty); }
                }

                // Stack membership is cleared before sorting because the layout loop sets it again
                // only for the pages it folds into a multi-page stack.
                foreach (var psi in m_oPageSetList)
                { psi.IsInMultiPageDocStack = false; }

                // List.Sort uses PageSetItem's own comparison, and the neighbour checks that
                // follow depend on this order.
                m_oPageSetList.Sort();

                // Links each item to its neighbour in sort order. In stack mode or with ascending
                // sorts, the earlier item is checked against the later one and the last item is
                // cleared. For example, in [A, B, C], A is checked against B, B against C, and C
                // is cleared. Highlight mode with a descending sort reverses this and clears the
                // first item. The final branch behaves like the first.
                for (int i = 0; i < m_oPageSetList.Count; ++i)
                {
                    var currentPSI = m_oPageSetList[i];
                    if (AddendumActionValue == AddendumAction.Stack || m_ePageSortType == PageSortType.AlphaNumericAscending || m_ePageSortType == PageSortType.NumericAscending)
                    {
                        if (i > 0)
                        { m_oPageSetList[i - 1].CheckPreviousRevision(currentPSI); }
                        if (i == m_oPageSetList.Count - 1)
                        { m_oPageSetList[i].SetPreviousRevision(false); }
                    }
                    else if (AddendumActionValue == AddendumAction.Highlight && (m_ePageSortType == PageSortType.AlphaNumericDescending || m_ePageSortType == PageSortType.NumericDescending))
                    {
                        if (i < m_oPageSetList.Count - 1)
                        { m_oPageSetList[i + 1].CheckPreviousRevision(currentPSI); }
                        if (i == 0)
                        { m_oPageSetList[i].SetPreviousRevision(false); }
                    }
                    else
                    {
                        if (i > 0)
                        { m_oPageSetList[i - 1].CheckPreviousRevision(currentPSI); }
                        if (i == m_oPageSetList.Count - 1)
                        { m_oPageSetList[i].SetPreviousRevision(false); }
                    }
                }
                // Layout runs only when a view exists. iNextTop is the running vertical position,
                // starting at SIDE_SPACING, and it is advanced by category headers, gaps and the
                // bottoms of finished items or stacks.
                if (m_oPageSetView != null)
                {
                    string sCurrentCategory = null;
                    // The old list's height is measured now so that a change in total height can
                    // mark the page set dirty after layout.
                    int iOldTotalHeight = GetTotalHeight(oldPageSetList);
                    int iNextTop = PageSetItem.SIDE_SPACING;
                    int iViewWidth = m_oPageSetView.Width;

                    // Narrow views are widened to MINIMUM_WIDTH so that every row box gets at
                    // least that width.
                    if (iViewWidth < MINIMUM_WIDTH)
                    { iViewWidth = MINIMUM_WIDTH; }

                    int iCategoryHeight = GetCategoryHeight();
                    bool bCollapsed = false;
                    PageSetItem psiLastVisible = null;
                    PageSetItem psiPrev = null;
                    bool bSpace = false;
                    List<PageSetItem> psiStackItems = new List<PageSetItem>();

                    int iPreviousRevCounter = 0;
                    for (int i = 0; i < m_oPageSetList.Count; ++i)
                    {
                        PageSetItem psi = m_oPageSetList[i];
                        // Category items are not laid out here; their boxes are set through
                        // UpdateCategoryItem when the first item of a category is reached.
                        if (psi.IsCategoryItem())
                        { continue; }

                        // While the cached list has entries, an item with a PageWidth of -1 and no
                        // Page is skipped entirely. It gets no position, does not become psiPrev
                        // and does not affect iNextTop.
                        if (m_oCachedPageSetList.Count > 0 && psi.PageWidth == -1f && psi.Page == null)
                        { continue; }

                        // bSpace decides whether a gap comes before this item. It is false when
                        // the item continues the previous shown item's file (compared ignoring
                        // case), unless stacking multi-page documents and the file has more than
                        // one item. For example, two pages of one file with stacking off sit
                        // flush. In stack mode a previous revision or addendum always gets a gap.
                        if (psiPrev != null && psiPrev.DocumentFileName.Equals(psi.DocumentFileName, StringComparison.OrdinalIgnoreCase) && (AddendumActionValue != AddendumAction.Stack || (!psi.IsPreviousRevision && !psi.IsAddendum)))
                        { bSpace = m_bStackMultiPageDocs ? GetPageSetItemCount(psi.DocumentFileName) > 1 : false; }
                        else
                        { bSpace = true; }

                        // On a category change a header height is added, except for a previous
                        // revision that is hidden outside stack mode. In thumbnail mode the header
                        // is always added, plus two border widths when the category being left was
                        // expanded. In list mode it is added only when the new category is
                        // expanded.
                        if (m_eCategoryType != CategoryType.None && psi.Category != sCurrentCategory)
                        {
                            var categoryItem = FindCategoryItem(psi.Category, m_oCategoryItems);
                            if (categoryItem != null)
                            { bCollapsed = categoryItem.m_bCollapsed; }

                            if (AddendumActionValue != AddendumAction.Stack && psi.IsPreviousRevision && PreviousRevisionActionValue == PreviousRevisionAction.Hide)
                            { }
                            else if (ShowPageThumbnails)
                            {
                                iNextTop += iCategoryHeight;
                                if (string.IsNullOrEmpty(sCurrentCategory))
                                { }
                                else
                                {
                                    CategoryItem oldCategoryItem = FindCategoryItem(sCurrentCategory, m_oCategoryItems);
                                    if (oldCategoryItem != null && !oldCategoryItem.m_bCollapsed)
                                    { iNextTop += 2 * PageSetItem.BORDER_WIDTH; }
                                }
                            }
                            else if (!bCollapsed)
                            { iNextTop += iCategoryHeight; }
                        }
                        else if (ShowPageThumbnails && bSpace)
                        { iNextTop += PageSetItem.SIDE_SPACING; }

                        // An item already placed inside a multi-page stack reuses the previous
                        // item's thumbnail top, so the stacked pages overlap instead of taking new
                        // rows.
                        int top = psi.IsInMultiPageDocStack && psiPrev != null ? psiPrev.ThumbnailBox.Top : iNextTop;
                        System.Drawing.Rectangle thumbnailBox = new System.Drawing.Rectangle(0, top, iViewWidth, 0);
                        thumbnailBox = psi.UpdatePosition(bSpace, thumbnailBox, ShowPageThumbnails);
                        // Every item under a collapsed category is hidden, and visibility is reset
                        // on each rebuild from the category's collapsed flag.
                        psi.m_bIsVisible = !bCollapsed;
                        
                        // The header is updated after the item is positioned, so it can use this
                        // item's and the previous item's boxes. A hidden previous revision does
                        // not claim the header, and sCurrentCategory stays unchanged so the next
                        // shown item triggers the header instead.
                        if (m_eCategoryType != CategoryType.None && psi.Category != sCurrentCategory)
                        {
                            if (AddendumActionValue != AddendumAction.Stack && psi.IsPreviousRevision && PreviousRevisionActionValue == PreviousRevisionAction.Hide)
                            { }
                            else
                            {
                                UpdateCategoryItem(psi, psiPrev, sCurrentCategory);
                                sCurrentCategory = (psi as PageSetItem).Category;
                            }
                        }

                        int iPageSetItemStackCount = 0;
                        bool bLast = false;
                        // Following a previous revision in thumbnail mode, the gap just added is
                        // taken back from both the item and iNextTop, so a revision sits against
                        // the item after it.
                        if (ShowPageThumbnails && bSpace && psiPrev != null && psiPrev.IsPreviousRevision)
                        {
                            psi.OffsetItem(-PageSetItem.SIDE_SPACING);
                            iNextTop -= PageSetItem.SIDE_SPACING;
                        }
                        // Exactly one of these branches applies. In stack mode, a shown previous
                        // revision is queued in psiStackItems for the next current item. The head
                        // of a multi-page file gathers its following pages, and the assignment in
                        // the condition keeps the file's item count. An item right after a
                        // multi-page stack only ends that stack. A single-item file, or any item
                        // when not stacking, takes the queued revisions as its stack.
                        if (psi.IsPreviousRevision && AddendumActionValue == AddendumAction.Stack && PreviousRevisionActionValue != PreviousRevisionAction.Hide)
                        { psiStackItems.Add(psi); }
                        else if (m_bStackMultiPageDocs && !psi.IsInMultiPageDocStack && (iPageSetItemStackCount = GetPageSetItemCount(psi.DocumentFileName)) > 1)
                        {
                            // Collection stops at the first item from another file or, when
                            // categorizing, another category. Each gathered page is flagged so
                            // that its own turn in the outer loop does not start a new stack.
                            for (int j = i + 1; j < m_oPageSetList.Count; ++j)
                            {
                                if ((m_eCategoryType != CategoryType.None && psi.Category != m_oPageSetList[j].Category) || !psi.DocumentFileName.Equals(m_oPageSetList[j].DocumentFileName, StringComparison.OrdinalIgnoreCase))
                                { break; }

                                psiStackItems.Add(m_oPageSetList[j]);
                                m_oPageSetList[j].IsInMultiPageDocStack = true;

                                // When the head's page index equals count minus one, every later
                                // item with the same SheetNumberTag is also pulled into the stack.
                                // This scan repeats for each page gathered.
                                if (psi.PageIndex == iPageSetItemStackCount - 1)
                                {
                                    for (int k = j + 1; k < m_oPageSetList.Count; ++k)
                                    {
                                        if (m_oPageSetList[k].SheetNumberTag == m_oPageSetList[j].SheetNumberTag)
                                        {
                                            psiStackItems.Add(m_oPageSetList[k]);
                                            m_oPageSetList[k].IsInMultiPageDocStack = true;
                                        }
                                    }
                                }
                            }

                            // The collected items are handed to the head item, and the shared list
                            // is cleared so that the next stack starts empty.
                            psi.AddStack(psiStackItems);
                            psi.PageSetStackIndex = -1;
                            psiStackItems.Clear();
                            bLast = true;
                        }
                        else if (m_bStackMultiPageDocs && !psi.IsInMultiPageDocStack && psiPrev != null && psiPrev.IsInMultiPageDocStack)
                        {
                            bLast = true;
                        }
                        else if (!m_bStackMultiPageDocs || (!psi.IsInMultiPageDocStack && GetPageSetItemCount(psi.DocumentFileName) == 1))
                        {
                            psi.AddStack(psiStackItems);
                            psiStackItems.Clear();
                            bLast = true;
                        }

                        // Make sure the empty space below a multiPageDocStack, or below a category item is included in the view.
                        if (bLast)
                        {
                            // After a finished item or stack, the next row starts one border below
                            // either the collapsed category header or the item's selection box. A
                            // zero bottom leaves iNextTop unchanged.
                            if (bCollapsed)
                            {
                                var currCategory = FindCategoryItem(psi.Category, m_oCategoryItems);
                                if (currCategory != null)
                                { iNextTop = currCategory.SelectionBox.Bottom + PageSetItem.BORDER_WIDTH; }
                            }
                            else if (psi.SelectionBox.Bottom != 0)
                            { iNextTop = psi.SelectionBox.Bottom + PageSetItem.BORDER_WIDTH; }
                        }
                        // In highlight mode, consecutive previous revisions are counted and the
                        // count is given to the next current item, which then resets it. For
                        // example, R1, R2, C gives C a RevisionCount of 2, while R1 and R2 each
                        // get 0.
                        if (AddendumActionValue == AddendumAction.Highlight)
                        {
                            if (psi.IsPreviousRevision)
                            {
                                iPreviousRevCounter++;
                                psi.RevisionCount = 0;
                            }
                            else
                            {
                                psi.RevisionCount = iPreviousRevCounter;
                                iPreviousRevCounter = 0;
                            }
                        }

                        // Handle the UI for list view
                        if (!ShowPageThumbnails && psiPrev != null)
                        {
                            // Avoid double drawing the page label for multiple consecutive revisions because it is longer than the space
                            // between pageLabel and fileName
                            if (!PageSetShowPageLabel && !PageSetShowSheetNumber)
                            {
                                if (psiPrev.SelectionBox.Bottom == psi.SelectionBox.Top)
                                {
                                    psiPrev.DrawPageLabel = true;
                                    psi.DrawPageLabel = true;
                                }
                            }
                            // In list view, when a previous revision sits directly above its newer
                            // item in highlight mode, only the newer item draws the file name.
                            if (psi.SelectionBox.Top == psiPrev.SelectionBox.Bottom && psiPrev.IsPreviousRevision && AddendumActionValue == AddendumAction.Highlight)
                            {
                                psiPrev.DrawFileName = false;
                                psi.DrawFileName = true;
                            }
                        }

                        // When this is the last item of a run of the same file, that file's
                        // document is closed unless it is activated; ClosePsdIfNotActivated does
                        // nothing unless closing is allowed.
                        if (i == m_oPageSetList.Count - 1 || m_oPageSetList[i + 1].IsCategoryItem() || !psi.DocumentFileName.Equals(m_oPageSetList[i + 1].DocumentFileName))
                        { ClosePsdIfNotActivated(psi); }

                        // Previous revisions hidden outside stack mode never become psiPrev, so
                        // the spacing, stacking and label checks compare against the last item
                        // that is actually shown.
                        if (AddendumActionValue != AddendumAction.Stack && psi.IsPreviousRevision && PreviousRevisionActionValue == PreviousRevisionAction.Hide)
                        { }
                        else
                        { psiPrev = m_oPageSetList[i]; }
                    }
                    // A height change marks the set dirty only when a previous height existed and
                    // the document count is unchanged from before the rebuild.
                    if (iOldTotalHeight > 0 && iOldTotalHeight != TotalHeight && m_oPageSetDocumentList.Count == oldCount)
                    { m_bIsDirty = true; }
                }
                // Each new item copies state from the first old item with the same page index and
                // file name, ignoring case. With batch matching on, a current addendum is marked
                // batch-matchable first and unmarked if it had an old counterpart, so only newly
                // appearing addenda stay marked.
                if (oldPageSetList != null && oldPageSetList.Count > 0 && m_oPageSetList != null && m_oPageSetList.Count > 0)
                {
                    foreach (PageSetItem psiNew in m_oPageSetList)
                    {
                        if (m_bCanBatchMatch == true && psiNew.IsAddendum == true && psiNew.IsPreviousRevision == false)
                        { psiNew.m_bCanBatchMatch = true; }

                        foreach (PageSetItem psiOld in oldPageSetList)
                        {
                            if (psiNew.PageIndex == psiOld.PageIndex && psiNew.DocumentFileName.Equals(psiOld.DocumentFileName, StringComparison.OrdinalIgnoreCase))
                            {
                                if (m_bCanBatchMatch == true)
                                { psiNew.m_bCanBatchMatch = false; }
                                psiNew.CopyState(psiOld);
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // Without an old list to compare against, every current addendum is
                    // batch-matchable when batch matching is on.
                    if (m_oPageSetList != null)
                    {
                        foreach (PageSetItem psiNew in m_oPageSetList)
                        {
                            if (m_bCanBatchMatch == true && psiNew.IsAddendum == true && psiNew.IsPreviousRevision == false)
                            { psiNew.m_bCanBatchMatch = true; }
                        }
                    }
                }

                // Redraw is requested only at the end of a rebuild that was not cancelled or cut
                // short; the early returns skip it.
                InvalidateView();
            }
            catch (Exception exception)
            {
                PDFUtil.Report.Err(exception);
            }
            finally
            {
                m_oRebuildPageSetThread = null;
            }
        }

        public bool HasNewPages => _newPages != null && _newPages.Any();

        /// <summary>
        /// Returns items whose non-empty file name is absent from the old list's names, and returns
        /// null when there is no current list. The HashSet uses the default string comparer, so
        /// names differing only in case count as different. For example, old {a.pdf} and new {a.pdf
        /// p1, b.pdf p1} give just b.pdf p1.
        /// </summary>
        private List<PageSetItem> GetNewPageSetItems(List<PageSetItem> oldPageSetList)
        {
            if (m_oPageSetList == null)
            { return null; }

            var setOfOldDocs = oldPageSetList != null ? new HashSet<string>(oldPageSetList.Where(psi => !string.IsNullOrEmpty(psi.DocumentFileName)).Select(psi => psi.DocumentFileName)) : new HashSet<string>();

            return m_oPageSetList.Where(psi => !string.IsNullOrEmpty(psi.DocumentFileName) && !setOfOldDocs.Contains(psi.DocumentFileName)).ToList();
        }

        /// <summary>
        /// A pair is added only when the preceding item is a previous revision, and both lists grow
        /// together so that the same index holds the new item and its old revision.
        /// </summary>
        private void UpdateBatchMatchLists(PageSetItem pPageSetItemPrev, PageSetItem pPageSetItem, List<PageSetItem> pCurrentRevPageSetItems, List<PageSetItem> pNewRevPageSetItems)
        {
            if (pPageSetItemPrev != null && pPageSetItemPrev.IsPreviousRevision == true)
            {
                pNewRevPageSetItems.Add(pPageSetItem);
                pCurrentRevPageSetItems.Add(pPageSetItemPrev);
            }
        }

        /// <summary>
        /// Adds one entry to each of the four lists together, and only when the item's document is
        /// available, so the lists stay parallel. The page index is looked up by page label. The
        /// layer name is the document label when addenda are matched by file, and otherwise the
        /// page label.
        /// </summary>
        private void GetOverlayDocumentAndPage(PageSetItem pPageSetItem, List<Document> pDocuments, List<Page> pPages, List<int> pPageIndices, List<string> pLayerNames)
        {
            Document document = pPageSetItem.GetDocument(false, false, int.MaxValue);
            if (document != null)
            {
                pDocuments.Add(document);
                pPages.Add(pPageSetItem.Page);
                int pageIndex = document.Pages.FindPageIndex(pPageSetItem.Page.PageLabel());
                pPageIndices.Add(pageIndex);
                if (m_eAddendumField == AddendumFieldType.Files)
                    pLayerNames.Add(pPageSetItem.DocumentLabel);
                else
                    pLayerNames.Add(pPageSetItem.PageLabel);
            }
        }

        /// <summary>
        /// Works only with exactly one selected item, and it must be a current addendum. It then
        /// walks backwards through the directly preceding previous revisions until eight documents
        /// are listed. The lists are reversed at the end, so [R1, R2, A] with A selected gives R1,
        /// R2, A: oldest first and the selected item last.
        /// </summary>
        public void GetOverlayDocumentsAndPages(List<Document> pDocuments, List<Page> pPages, List<int> pPageIndices, List<string> pLayerNames)
        {
            List<PageSetItem> list = GetSelectedPageSetItems();
            if (list.Count != 1)
                return;

            PageSetItem pSI = list[0];
            if (pSI.IsAddendum && !pSI.IsPreviousRevision)
            {
                GetOverlayDocumentAndPage(pSI, pDocuments, pPages, pPageIndices, pLayerNames);
                int val = m_oPageSetList.IndexOf(pSI);
                // The limit of eight counts every entry in pDocuments, including any the caller
                // passed in.
                while (val > 0 && pDocuments.Count < 8)
                {
                    var psi = m_oPageSetList[--val];
                    if (psi == null || !psi.IsPreviousRevision)
                        break;
                    GetOverlayDocumentAndPage(psi, pDocuments, pPages, pPageIndices, pLayerNames);
                }
            }
            // The reversal runs even when nothing was added, so any entries the caller passed in
            // are reversed as well.
            pDocuments.Reverse();
            pPages.Reverse();
            pPageIndices.Reverse();
            pLayerNames.Reverse();
        }

        /// <summary>
        /// Fills the two parallel lists of new items and the revisions they replace. With batch
        /// matching off, it uses the selected current addenda and asks GetPreviousPageSetItem for
        /// each item's predecessor. With it on, it walks the whole list and pairs each
        /// batch-matchable item with the item directly before it. psiPrev advances on every item,
        /// category items included.
        /// </summary>
        public void SetBatchMatchParameters(List<PageSetItem> pCurrentRevPageSetItems, List<PageSetItem> pNewRevPageSetItems)
        {
            PageSetItem psiPrev = null;
            if (m_bCanBatchMatch == false)
            {
                List<PageSetItem> listSelected = GetSelectedPageSetItems();
                foreach (PageSetItem psi in listSelected)
                {
                    if (psi.IsAddendum == true && psi.IsPreviousRevision == false)
                    {
                        psiPrev = GetPreviousPageSetItem(psi, false);
                        UpdateBatchMatchLists(psiPrev, psi, pCurrentRevPageSetItems, pNewRevPageSetItems);
                    }
                }
            }
            else
            {
                foreach (PageSetItem psi in m_oPageSetList)
                {
                    if (psi.m_bCanBatchMatch == true)
                    {
                        UpdateBatchMatchLists(psiPrev, psi, pCurrentRevPageSetItems, pNewRevPageSetItems);
                    }

                    psiPrev = psi;
                }
            }
        }

        /// <summary>
        /// Every document whose file name matches, ignoring case, is asked to close; nothing
        /// happens when closing documents is not allowed.
        /// </summary>
        private void ClosePsdIfNotActivated(PageSetItem pCurrentPSI)
        {
            if (m_bCanCloseDocuments)
            {
                foreach (PageSetDocument psd in m_oPageSetDocumentList)
                {
                    if (pCurrentPSI.DocumentFileName.Equals(psd.FileName, StringComparison.OrdinalIgnoreCase))
                    { psd.CloseIfNotActivated(); }
                }
            }
        }

        /// <summary>
        /// The file, category and grouping inputs are stored in fields because the progress handler
        /// reads them rather than taking parameters. Changes to category type, grouping or category
        /// data mark the page set dirty. After opening, documents missing from pFiles are closed
        /// and removed, newly opened ones are added, and the page set is rebuilt.
        /// </summary>
        internal void RebuildPageSet(List<string> pFiles, List<string> pCategories, int categoryType, int pCategorizeBy, DataSet pCategoryDataSet)
        {
            try
            {
                // The original dirty flag is kept so that it can be restored if the later rebuild
                // is cancelled.
                var isDirty = m_bIsDirty;
                m_oTempPageSetDocuments = new List<PageSetDocument>();
                m_sFilesToAdd = pFiles.ToArray();
                m_sCategories = pCategories.ToArray();

                // Each comparison runs only while the set is not yet dirty, but the new category
                // type and grouping are stored either way.
                if (m_bIsDirty == false)
                { m_bIsDirty = m_eCategoryType != (CategoryType)categoryType; }
                m_eCategoryType = (CategoryType)categoryType;

                if (m_bIsDirty == false)
                { m_bIsDirty = m_eCategorizeBy != (CategorizeBy)pCategorizeBy; }
                m_eCategorizeBy = (CategorizeBy)pCategorizeBy;

                List<string> oldCategories = null;
                // The old category names are read from the first table before the data set is
                // replaced, so that the new first table can be compared against them.
                if (m_oCategoryDataSet != null && m_oCategoryDataSet.Tables != null && m_oCategoryDataSet.Tables.Count > 0)
                { oldCategories = PageSetUtilities.CategoriesToList(m_oCategoryDataSet.Tables[0]); }

                m_oCategoryDataSet = pCategoryDataSet;
                if (m_bIsDirty == false && oldCategories != null && m_oCategoryDataSet != null && m_oCategoryDataSet.Tables != null && m_oCategoryDataSet.Tables.Count > 0)
                { m_bIsDirty = PageSetUtilities.IsCategoriesModified(m_oCategoryDataSet.Tables[0], oldCategories); }

                // The lines after this dialog read m_bAddCancelled and m_oTempPageSetDocuments,
                // which the process and cancel handlers set.
                m_oProgressDialog = new DialogProgressViewModel("", true, 0, 100);
                m_bAddCancelled = false;
                m_oProgressDialog.OnProgressProcess += RebuildPageSetProgress_OnProcess;
                m_oProgressDialog.OnProgressCancel += RebuildPageSetProgress_OnCancel;
                m_oProgressDialog.RunProgressTask(false);
                CleanUpProgressRebuildPageSet(m_oProgressDialog);
                m_oProgressDialog = null;

                // oldPageSetDocs is taken before any removal or addition, so that a cancelled
                // rebuild can put the document list back.
                if (m_bAddCancelled == false)
                {
                    List<PageSetDocument> oldPageSetDocs = GetPageSetDocuments();
                    List<PageSetDocument> removedDocs = new List<PageSetDocument>();

                    // pFiles.Contains uses exact string equality, so a path differing only in case
                    // is treated as removed.
                    foreach (var item in m_oPageSetDocumentList)
                    {
                        if (!pFiles.Contains(item.FileName))
                        { removedDocs.Add(item); }
                    }

                    // Removal runs in a second loop because removing from m_oPageSetDocumentList
                    // while enumerating it would throw.
                    foreach (var item in removedDocs)
                    {
                        item.CloseIfNotActivated(true);
                        m_oPageSetDocumentList.Remove(item);
                        m_bIsDirty = true;
                    }

                    foreach (var item in m_oTempPageSetDocuments)
                    {
                        m_oPageSetDocumentList.Add(item);
                        m_bIsDirty = true;
                    }
                    m_oTempPageSetDocuments.Clear();

                    RebuildPageSet(true);
                    if (m_bRebuildPageSetListCancelled)
                    {
                        m_oPageSetDocumentList = oldPageSetDocs;
                        m_bIsDirty = isDirty;
                    }

                    // DoPageSetUpdate runs only when something changed; a cancelled rebuild
                    // restores the earlier dirty flag first.
                    if (m_bIsDirty)
                    { Redline.Core.DoPageSetUpdate(this); }
                }
            }
            catch (Exception ex)
            { PDFUtil.Report.Err(ex); }
        }

        private void CleanUpProgressRebuildPageSet(DialogProgressViewModel pDialogProgress)
        { }

        /// <summary>
        /// Sets a flag that the process loop checks before each file and that the file-list
        /// overload checks before merging.
        /// </summary>
        private void RebuildPageSetProgress_OnCancel(DialogProgressViewModel pDialogProgress)
        {
            m_bAddCancelled = true;
        }

        /// <summary>
        /// Opens every requested file through the DMS manager in one call with list caching on,
        /// then walks the returned paths. A path not yet in the set becomes a new PageSetDocument
        /// in the temporary list; an existing path only gets its category updated. Progress is the
        /// count of paths done divided by the number of files requested, so the second of four
        /// gives 0.5.
        /// </summary>
        private void RebuildPageSetProgress_OnProcess(DialogProgressViewModel pDialogProgress)
        {
            try
            {
                int iListCount = 0;
                bool bWasDirty = m_bIsDirty;
                var setOfOldDirectories = new HashSet<string>();

                m_oProgressDialog.Message = CoreLoc.Translated.StrRequestionInformationFromServer;
                _dmsManager.SetListCachingFlag(true);
                _dmsManager.OpenMultipleDMSDocuments(new List<string>(m_sFilesToAdd), out List<string> outlist, out bool closeInactiveTasks, false, false, true, true);

                int iFilesDone = 0;
                foreach (string sFile in outlist)
                {
                    if (m_bAddCancelled == true)
                    { break; }

                    m_oProgressDialog.Progress = ++iFilesDone / (float)m_sFilesToAdd.Length;
                    if (m_oProgressDialog.Message != CoreLoc.Translated.StrPageSetOpening)
                    { m_oProgressDialog.Message = CoreLoc.Translated.StrPageSetOpening; }

                    // The category is taken by position, and iListCount advances for every path,
                    // existing ones included. Categories therefore line up with the order of the
                    // returned paths.
                    string sCategory = m_eCategoryType != CategoryType.None && m_sCategories.Length > 0 ? m_sCategories[iListCount] : string.Empty;
                    if (!ContainsFile(sFile))
                    {
                        m_oProgressDialog.SecondaryMessage = System.IO.Path.GetFileName(sFile);
                        // The first new document from a directory gets isSet false and later ones
                        // from the same directory get true. A directory is recorded only after a
                        // document was actually created.
                        var fileDirectory = _dmsManager.GetDirectory(sFile);
                        var isSet = setOfOldDirectories.Contains(fileDirectory);
                        var psd = PageSetDocument.FromFile(this, sFile, isSet, _messageManager, _dmsManager, sCategory);
                        if (psd != null)
                        {
                            if (!isSet)
                            { setOfOldDirectories.Add(fileDirectory); }
                            m_bIsDirty = true;
                            m_oTempPageSetDocuments.Add(psd);
                        }
                    }
                    else
                    { UpdateCategory(sFile, sCategory); }
                    iListCount++;
                }
                // On cancel, every document opened so far is closed and discarded, and the dirty
                // flag is restored to its value before opening.
                if (m_bAddCancelled == true)
                {
                    m_bIsDirty = bWasDirty;
                    foreach (var psd in m_oTempPageSetDocuments)
                    { psd.CloseIfNotActivated(true); }
                    m_oTempPageSetDocuments.Clear();
                }
            }
            catch (Exception ex)
            { PDFUtil.Report.Err(ex); }
            finally
            {
                // Runs even after an exception, undoing the caching that was switched on before
                // opening.
                _dmsManager.ClearMultipleDMSDocInformationCache();
                _dmsManager.SetListCachingFlag(false);
            }
        }

        /// <summary>
        /// Every page set document is told about the closed document and handles it on its own.
        /// </summary>
        internal void DocumentClosed(Document pDocument)
        {
            foreach (PageSetDocument psd in m_oPageSetDocumentList)
            { psd.DocumentClosed(pDocument); }
        }

        /// <summary>
        /// Returns false while an item activation is in progress, when there is no list, or when
        /// the item is not in the list. In stack mode the index moves forward past revisions,
        /// category items and hidden items to the item that fronts the stack. With bring-to-front,
        /// that item shows the requested one and the cursor stays put; otherwise the cursor moves.
        /// For example, with [R1, R2, A], requesting R1 without bring-to-front puts the cursor on
        /// A.
        /// </summary>
        internal bool SetCursorPageSetItem(PageSetItem pPageSetItem, bool pUpdateSelection, bool pBringStactedItemToFront)
        {
            if (m_iActivatePageSetItemCount != 0 || m_oPageSetList == null)
            { return false; }

            if (pPageSetItem != null)
            {
                int index = m_oPageSetList.IndexOf(pPageSetItem);
                if (index > -1)
                {
                    if (pUpdateSelection == true)
                    { ClearSelection(); }

                    if (pUpdateSelection == true && !pPageSetItem.IsCategoryItem() && pPageSetItem.m_bIsVisible)
                    { pPageSetItem.Selected = true; }

                    if (AddendumActionValue == AddendumAction.Stack)
                    {
                        if (pBringStactedItemToFront == true)
                        {
                            int tmpIndex = index;
                            while (tmpIndex < m_oPageSetList.Count - 1 && (m_oPageSetList[tmpIndex].IsPreviousRevision || (m_oPageSetList[tmpIndex].IsCategoryItem() || !m_oPageSetList[tmpIndex].m_bIsVisible)))
                            { ++tmpIndex; }
                            m_oPageSetList[tmpIndex].SetCurrentStackItem(pPageSetItem);
                        }
                        else
                        {
                            while (index < m_oPageSetList.Count - 1 && (m_oPageSetList[index].IsPreviousRevision || (m_oPageSetList[index].IsCategoryItem() || !m_oPageSetList[index].m_bIsVisible)))
                            { ++index; }
                        }
                    }

                    m_iCursorIndex = index;
                    // When a category item or hidden item is requested, the item at the final
                    // cursor index is selected in its place.
                    if (pPageSetItem.IsCategoryItem() || !pPageSetItem.m_bIsVisible)
                    { m_oPageSetList[index].Selected = true; }

                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Finds the item by page index and file name, ignoring case, and moves the cursor as the
        /// item-based overload does. When the loop variable is advanced in stack mode, the method
        /// returns straight after, so the scan never resumes from the changed index.
        /// </summary>
        internal bool SetCursorPageSetItem(string pFileName, int pPageIndex, bool pUpdateSelection, bool pBringStactedItemToFront)
        {
            if (m_iActivatePageSetItemCount != 0 || m_oPageSetList == null)
            { return false; }

            for (int i = 0; i < m_oPageSetList.Count; ++i)
            {
                if (pUpdateSelection == true)
                { ClearSelection(); }

                PageSetItem psi = m_oPageSetList[i];
                if (psi.PageIndex == pPageIndex && pFileName.Equals(psi.DocumentFileName, StringComparison.OrdinalIgnoreCase))
                {
                    if (pUpdateSelection == true)
                    { psi.Selected = true; }

                    if (AddendumActionValue == AddendumAction.Stack)
                    {
                        if (pBringStactedItemToFront == true)
                        {
                            int tmpIndex = i;
                            while (tmpIndex < m_oPageSetList.Count - 1 && (m_oPageSetList[tmpIndex].IsPreviousRevision || (m_oPageSetList[tmpIndex].IsCategoryItem() || !m_oPageSetList[tmpIndex].m_bIsVisible)))
                            { ++tmpIndex; }
                            m_oPageSetList[tmpIndex].SetCurrentStackItem(psi);
                        }
                        else
                        {
                            while (i < m_oPageSetList.Count - 1 && (m_oPageSetList[i].IsPreviousRevision || (m_oPageSetList[i].IsCategoryItem() || !m_oPageSetList[i].m_bIsVisible)))
                            { ++i; }
                        }
                    }

                    m_iCursorIndex = i;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Moves the cursor to an index, returning false without change when the index is out of
        /// range. In stack mode it moves forward when pStackDirectingInc is true and backward
        /// otherwise, skipping revisions, category items and hidden items. For example, index 3 on
        /// a revision with a current item at 4 ends at 4. If activation was asked for and the
        /// landing item is a category or hidden, the old index is restored and false returned.
        /// </summary>
        internal bool SetCursorPageSetItem(int pIndex, bool pActivateItem, bool pStackDirectingInc)
        {
            if (m_iActivatePageSetItemCount != 0 || m_oPageSetList == null)
            { return false; }

            if (pIndex >= 0 && pIndex < m_oPageSetList.Count)
            {
                int oldIndex = m_iCursorIndex;
                m_iCursorIndex = pIndex;
                if (AddendumActionValue == AddendumAction.Stack)
                {
                    if (pStackDirectingInc == true)
                    { while (m_iCursorIndex < m_oPageSetList.Count - 1 && (m_oPageSetList[m_iCursorIndex].IsPreviousRevision || (m_oPageSetList[m_iCursorIndex].IsCategoryItem() || !m_oPageSetList[m_iCursorIndex].m_bIsVisible))) { ++m_iCursorIndex; } }
                    else
                    { while (m_iCursorIndex > 0 && (m_oPageSetList[m_iCursorIndex].IsPreviousRevision || (m_oPageSetList[m_iCursorIndex].IsCategoryItem() || !m_oPageSetList[m_iCursorIndex].m_bIsVisible))) { --m_iCursorIndex; } }
                }

                // The front item's CurrentStackItem is activated, so in a stack the page currently
                // shown is opened rather than the stack's head.
                if (pActivateItem == true && !m_oPageSetList[m_iCursorIndex].IsCategoryItem() && m_oPageSetList[m_iCursorIndex].m_bIsVisible)
                { ActivatePageSetItem(Redline.Core.ActiveDocumentContext, m_oPageSetList[m_iCursorIndex].CurrentStackItem); }
                else if (pActivateItem == true)
                {
                    if (m_oPageSetList[m_iCursorIndex].IsCategoryItem() || !m_oPageSetList[m_iCursorIndex].m_bIsVisible)
                    { m_iCursorIndex = oldIndex; return false; }
                }
                return true;
            }
            return false;
        }
    }
}
