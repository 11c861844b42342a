/*
 * Brings the page set's documents up to date and rebuilds its list of page and category items. A
 * background pass walks a snapshot of the document file names. For DMS files it opens each one,
 * stores it in m_oDocumentDictionary, and corrects stored page sizes. For local files it copies
 * each one to a temp file. When that pass ends without a cancelled login, a rebuild is queued on
 * the invoker. The rebuild first calls UpdatePageSetItems to drop stale items and fix categories.
 * It then recreates items for each document that needs it, from the loaded document or from cached
 * items. The m_bIsBackgroundProcessAndRebuildRunning flag stays set from the start of the pass
 * until that rebuild finishes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Mirilix.Core.Localization;
using DradeZa;
using DradeZa.Documents;
using DradeZa.Tags;
using DradeZa.Util;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.DMS;

namespace Mirilix.Windows.Tabs.PageSet
{
    public partial class PageSetBEXFile
    {
        #region Background Thread

        /// <summary>
        /// Returns true only when a copy to the temp folder was attempted. When temp downloads are
        /// disabled, a file that already has an entry in m_oDocumentDictionary is skipped at once,
        /// since the entry means it was already handled.
        /// </summary>
        public bool BuildTempFile(string pFileName)
        {
            bool bFilesCopied = false;
            if (!CanDownloadTempFiles && m_oDocumentDictionary.Keys.Contains(pFileName))
                return false;

            try
            {
                // A missing source file is neither copied nor recorded, so the method returns
                // false and later calls will try it again.
                if (File.Exists(pFileName))
                {
                    string sNewFileName = PageSetUtilities.TempFileName(pFileName);
                    sNewFileName = Path.Combine(TempPath, sNewFileName);

                    // The temp copy is refreshed only when ShouldBuildTempFile says so. If it says
                    // no, the method still records the file and returns false.
                    if (PageSetUtilities.ShouldBuildTempFile(pFileName, sNewFileName))
                    {
                        // The flag is set before File.Copy, so a copy that throws still makes the
                        // method return true.
                        bFilesCopied = true;
                        // m_sCopyDestFile names the file being written only while the copy runs.
                        // The finally block clears it on every path.
                        m_sCopyDestFile = sNewFileName;
                        File.Copy(pFileName, sNewFileName, true);
                    }

                    // The entry is recorded with no document whether or not a copy was made, so
                    // the early return above can recognise the file later.
                    m_oDocumentDictionary[pFileName] = null;
                }
            }
            catch (Exception)
            {
                // On any failure, CheckTempFile is queued asynchronously on the invoker for the
                // matching page set document. Nothing is queued when no such document exists.
                var psd = FindPageSetDocument(pFileName);
                if (psd != null)
                {
                    var parameters = new object[] { psd };
                    Redline.Core.GetInvoker().BeginInvoke(new CheckTempFileCallback(CheckTempFile), parameters);
                }
            }
            finally
            {
                m_sCopyDestFile = string.Empty;
            }
            return bFilesCopied;
        }

        #endregion

        /// <summary>
        /// Returns false when the counts differ. Otherwise it compares values at the same index
        /// within a tolerance of 0.003. For example, 612.002 against 612.000 differs by 0.002 and
        /// matches, while 612.004 against 612.000 does not.
        /// </summary>
        private static bool CompareFloatLists(List<float> plist, List<float> pList2)
        {
            if (plist.Count != pList2.Count)
                return false;

            bool matches = true;
            for (int i = 0; i < plist.Count; i++)
            {
                // Account for floating point errors, within .001mm of page dimensions should be fine
                if (Math.Abs(plist[i] - pList2[i]) > 0.003f)
                {
                    matches = false;
                    break;
                }
            }

            return matches;
        }

        /// <summary>
        /// Returns true when no page set items are stored for the file, so a file with no stored
        /// items never triggers a rebuild. Otherwise the page count must match.
        /// </summary>
        public bool PagesMatch(PDF.Document pDoc, string pFullFileName)
        {
            List<PageSetItem> plist = GetPageSetItemList(pFullFileName);
            if (plist == null || plist.Count == 0)
                return true;

            List<float> psetListWidths = new List<float>();
            List<float> psetListHeights = new List<float>();

            foreach (var psi in plist)
            {
                psetListWidths.Add(psi.PageWidth);
                psetListHeights.Add(psi.PageHeight);
            }

            List<float> docListWidths = new List<float>();
            List<float> docListHeights = new List<float>();
            foreach (PDF.Page p in pDoc.DocCatalog.Pages)
            {
                docListWidths.Add(p.Width);
                docListHeights.Add(p.Height);
            }

            // Widths and heights are sorted and compared as separate sorted lists. Page order and
            // the pairing of each width with its height are therefore ignored. Stored pages
            // 612×792 and 842×595 match document pages 842×792 and 612×595, because both give
            // widths {612, 842} and heights {595, 792}.
            if (psetListWidths.Count != docListWidths.Count || psetListHeights.Count != docListHeights.Count)
                return false;

            docListWidths.Sort();
            psetListWidths.Sort();

            if (!CompareFloatLists(docListWidths, psetListWidths))
                return false;

            docListHeights.Sort();
            psetListHeights.Sort();

            return CompareFloatLists(docListHeights, psetListHeights);
        }

        /// <summary>
        /// Opens a DMS document read-only in the background and caches it under its remote path. It
        /// sets pRebuildPageSet when the document could not be opened, was written in the last 30
        /// seconds, or its page sizes no longer match. pRebuildPageSet is passed by ref and is only
        /// ever set to true here, so a true value from an earlier file is kept.
        /// </summary>
        private void LoadDMSDocument(string pFileName, bool pIsSharePoint, out bool pCanceledLogin, ref bool pRebuildPageSet)
        {
            pCanceledLogin = false;
            // A file that already has a dictionary entry is not opened again.
            if (m_oDocumentDictionary.Keys.Contains(pFileName))
                return;

            DocumentOpenResultEnu openResult;
            ADMSDocument dmsDoc = _dmsManager.OpenDMSDocument("/dmsreadonly:" + pFileName, false, false, true, out openResult, pIsSharePoint, true, int.MaxValue);
            // A null result caused by a cancelled login is reported through pCanceledLogin, not as
            // a rebuild. The manager's flag is reset so the next open does not look cancelled.
            if (dmsDoc == null && _dmsManager.CancelledLogin)
            {
                pCanceledLogin = true;
                _dmsManager.CancelledLogin = false;
                return;
            }

            if (dmsDoc == null)
            {
                pRebuildPageSet = true;
                return;
            }

            TimeSpan fileAge = DateTime.UtcNow - File.GetLastWriteTimeUtc(dmsDoc.LocalFileName);
            // A local copy written less than 30 seconds ago forces a rebuild. The same flag is
            // stored with the document in the dictionary.
            bool bRecentlyModified = fileAge.TotalSeconds < 30;
            if (bRecentlyModified)
                pRebuildPageSet = true;

            PDF.Document doc = Redline.Core.Documents.Open(dmsDoc.LocalFileName, true, out openResult, false, dmsDoc, null, default(CancellationToken), true, false);
            if (doc != null)
            {
                m_oDocumentDictionary[dmsDoc.RemoteFilePath] = new Tuple<PDF.Document, bool>(doc, bRecentlyModified);

                List<PageSetItem> plist = GetPageSetItemList(dmsDoc.RemoteFilePath);
                if (plist != null)
                {
                    // Pages are paired by index up to the shorter of the two counts. Sizes are
                    // compared after rounding to three decimals. Any stored item that differs gets
                    // the document's size, and the page set is marked Dirty.
                    for (int i = 0; i < doc.DocCatalog.Pages.Count && i < plist.Count; i++)
                    {
                        PageSetItem psi = plist[i];
                        PDF.Page p = doc.DocCatalog.Pages[i];
                        if (Math.Round((double)psi.PageWidth, 3) != Math.Round((double)p.Width, 3) ||
                            Math.Round((double)psi.PageHeight, 3) != Math.Round((double)p.Height, 3))
                        {
                            psi.UpdateDimensions(p.Width, p.Height);
                            Dirty = true;
                        }
                    }
                }

                // The full size check runs only when no rebuild has been requested yet.
                if (!pRebuildPageSet)
                    pRebuildPageSet = !PagesMatch(doc, doc.FullFileName);

                // Closing runs synchronously through the invoker, so the document is closed before
                // the background loop moves on.
                if (m_bCanCloseDocuments)
                    Redline.Core.GetInvoker().Invoke(new HandlerString(CloseIfNotActivated), new object[] { pFileName });
            }
        }

        /// <summary>
        /// Closes a page set document's PDF only if the document allows closing and no document
        /// context shows it. The DMS document is released before the PDF is closed.
        /// </summary>
        private void CloseIfNotActivated(string pFileName)
        {
            PageSetDocument psd = GetPageSetDocument(pFileName);
            if (psd == null || !psd.CanClose)
                return;

            PDF.Document doc = psd.GetDocument(false, false, int.MaxValue, true);
            // If no document is returned and the entry is marked cached, the cached mark is
            // cleared and the document is fetched again with the first argument true.
            if (doc == null && psd.m_bIsCached)
            {
                psd.m_bIsCached = false;
                doc = psd.GetDocument(true, false, int.MaxValue, true);
            }

            if (doc != null && Redline.Core.FindDocumentContext(doc) == null)
            {
                ADMSDocument dmsDoc = doc.DMSDocument as ADMSDocument;
                if (dmsDoc != null)
                    dmsDoc.CloseDMSDocument();

                Redline.Core.Documents.Close(doc, false, false, false);
            }
        }

        /// <summary>
        /// Tests bit pos of i. For example, IsBitSet(5, 2) is true because 5 is 101 in binary and 1
        /// &lt;&lt; 2 is 100.
        /// </summary>
        private bool IsBitSet(int i, int pos)
        {
            return (i & (1 << pos)) != 0;
        }

        /// <summary>
        /// Clears one bit in place. For example, a value of 7 with index 1 becomes 7 &amp; ~2 = 5.
        /// </summary>
        private void ClearBit(ref int pValue, int pBitIndex)
        {
            int mask = 1 << pBitIndex;
            pValue = pValue & ~mask;
        }

        /// <summary>
        /// Queues a new category item for the page's category only when categorisation is on and
        /// the category is neither shown yet nor already queued. The new item copies its collapsed
        /// state from the saved states, so categories that are rebuilt keep how the user left them.
        /// </summary>
        private void UpdateCategoryItemsToAdd(PageSetItem pPageSetItem, List<CategoryItem> pCategoryItemsToAdd)
        {
            if (m_eCategoryType != CategoryType.None && FindCategoryItem(pPageSetItem.Category, m_oCategoryItems) == null &&
                FindCategoryItem(pPageSetItem.Category, pCategoryItemsToAdd) == null)
            {
                var catItem = new CategoryItem(this, pPageSetItem.Category, pPageSetItem.CategoryIndex);

                var foundItem = FindCategoryItem(pPageSetItem.Category, m_oCategoryStates);
                if (foundItem != null)
                    catItem.m_bCollapsed = foundItem.m_bCollapsed;

                pCategoryItemsToAdd.Add(catItem);
            }
        }

        /// <summary>
        /// Makes the list agree with the current documents and categories. It first collects stale
        /// items, then removes them, then appends new category items at the end of the list.
        /// m_oPageSetList is not changed during the first loop, which enumerates it;
        /// m_oCategoryItems and the working lists are updated there instead.
        /// </summary>
        public void UpdatePageSetItems()
        {
            List<PageSetItem> categoryItemsToRemove = new List<PageSetItem>();
            List<CategoryItem> categoryItemsToAdd = new List<CategoryItem>();
            List<CategoryItem> oldCategoryItemsToAdd = new List<CategoryItem>();

            foreach (var psi in m_oPageSetList)
            {
                if (psi.IsCategoryItem())
                {
                    bool bRemoveCategoryItem = true;

                    // Without tag categorisation, a category item survives if any document has
                    // that category. With tag categorisation, it survives if any page item has
                    // that category.
                    if (!ShouldCategorizeByTag())
                    {
                        foreach (var psd in m_oPageSetDocumentList)
                        {
                            if (psd.Category == psi.Category)
                            {
                                bRemoveCategoryItem = false;
                                break;
                            }
                        }
                    }
                    else
                    {
                        foreach (var psiSearch in m_oPageSetList)
                        {
                            if (!psiSearch.IsCategoryItem() && psiSearch.Category == psi.Category)
                            {
                                bRemoveCategoryItem = false;
                                break;
                            }
                        }
                    }

                    if (bRemoveCategoryItem)
                    {
                        categoryItemsToRemove.Add(psi);
                        m_oCategoryItems.Remove((CategoryItem)psi);
                    }
                }
                else
                {
                    PageSetDocument psd = GetPageSetDocument(psi.DocumentFileName);

                    // A page item whose document is no longer in the set is queued for removal.
                    // Its category is checked in the loop below.
                    if (psd == null)
                        categoryItemsToRemove.Add(psi);
                    else if (m_eCategoryType != CategoryType.None)
                    {
                        // With tag categorisation, the category is recomputed from tags every
                        // time. Otherwise it is only copied from the document when the document's
                        // category or index differs.
                        if (psi.Category != psd.Category || psi.CategoryIndex != psd.CategoryIndex || ShouldCategorizeByTag())
                        {
                            var oldCategory = psi.Category;

                            if (!ShouldCategorizeByTag())
                            { 
                                psi.Category = psd.Category;
                                psi.CategoryIndex = psd.CategoryIndex;
                            }
                            else
                            {
                                psi.UpdateCategoryFromTag();
                            }

                            // A category item is queued when the page changed category, or when
                            // its category has no item yet.
                            if (oldCategory != psi.Category || FindCategoryItem(psi.Category, m_oCategoryItems) == null)
                            {
                                UpdateCategoryItemsToAdd(psi, categoryItemsToAdd);

                                // This check runs after psi.Category has been updated, so psi no
                                // longer counts toward the old category. If no other page uses the
                                // old category, its item is queued for removal.
                                bool bRemoveOldCategory = !m_oPageSetList.Any(x => !x.IsCategoryItem() && x.Category == oldCategory);
                                if (bRemoveOldCategory)
                                {
                                    CategoryItem catItem = FindCategoryItem(oldCategory, m_oCategoryItems);
                                    if (catItem != null)
                                    {
                                        oldCategoryItemsToAdd.Add(catItem);
                                        m_oCategoryItems.Remove(catItem);
                                    }
                                }
                            }
                        }
                        else if (FindCategoryItem(psi.Category, m_oCategoryItems) == null)
                        {
                            UpdateCategoryItemsToAdd(psi, categoryItemsToAdd);
                        }
                    }
                }
            }

            foreach (var psi in categoryItemsToRemove)
            {
                if (!psi.IsCategoryItem())
                {
                    // A page removed because its document is gone is still in the list here, so
                    // queued pages are not counted. Its category item is dropped only if no other
                    // page item uses that category.
                    bool bRemoveCategoryItem = !m_oPageSetList.Any(x => !x.IsCategoryItem() && x.Category == psi.Category && !categoryItemsToRemove.Contains(x));
                    if (bRemoveCategoryItem)
                    {
                        CategoryItem catItem = FindCategoryItem(psi.Category, m_oCategoryItems);
                        if (catItem != null)
                        {
                            oldCategoryItemsToAdd.Add(catItem);
                            m_oCategoryItems.Remove(catItem);
                        }
                    }
                }
            }

            // Category items queued by either loop join the removal list. Page items and category
            // items are then removed in one pass.
            categoryItemsToRemove.AddRange(oldCategoryItemsToAdd);

            foreach (PageSetItem psi in categoryItemsToRemove)
            {
                if (!psi.IsCategoryItem()) // Just double-checking here, I don't want to do heavy logic in this loop
                {
                    // The index is read before psi is removed, so neighbouring items are still at
                    // their positions.
                    int nIdx = m_oPageSetList.IndexOf(psi);

                    // Look for a Previous revision
                    int nTempIdx = nIdx - 1;
                    // Walks backwards over the unbroken run of previous-revision items that belong
                    // to psi. Each of their documents is marked dirty. The walk stops at a
                    // category item or at the first item that does not qualify.
                    while (nTempIdx >= 0 && !m_oPageSetList[nTempIdx].IsCategoryItem() &&
                           m_oPageSetList[nTempIdx].IsPreviousRevision &&
                           m_oPageSetList[nTempIdx].CheckPreviousRevision(psi, false))
                    {
                        PageSetDocument psd = GetPageSetDocument(m_oPageSetList[nTempIdx].DocumentFileName);
                        if (psd != null)
                            psd.IsDirty = true;

                        --nTempIdx;
                    }

                    // Look for an Addendum
                    nTempIdx = nIdx + 1;
                    // Walks forwards over the unbroken run of addendum items for which psi is the
                    // previous revision, marking their documents dirty in the same way.
                    while (nTempIdx < m_oPageSetList.Count && !m_oPageSetList[nTempIdx].IsCategoryItem() && m_oPageSetList[nTempIdx].IsAddendum &&
                           psi.CheckPreviousRevision(m_oPageSetList[nTempIdx], false))
                    {
                        PageSetDocument psd = GetPageSetDocument(m_oPageSetList[nTempIdx].DocumentFileName);
                        if (psd != null)
                            psd.IsDirty = true;

                        ++nTempIdx;
                    }
                }

                m_oPageSetList.Remove(psi);
            }

            foreach (CategoryItem catItem in categoryItemsToAdd)
            {
                m_oPageSetList.Add(catItem);
                m_oCategoryItems.Add(catItem);
            }
        }

        #region Update Files In Background Thread

        /// <summary>
        /// Runs on the background thread. For each file in a snapshot of the document names, it
        /// loads DMS documents or builds temp copies for local files. Before each file, a pending
        /// delayed activation is served first: its file is loaded, then DelayedActivatePageSetItem
        /// is invoked synchronously.
        /// </summary>
        public void UpdateFilesInBackground()
        {
            try
            {
                m_bCanceledLogin = false;

                m_bIsBackgroundProcessAndRebuildRunning = true;

                int nCounter = 0;
                int nStudioFileCounter = 0;

                bool bBuildTempFile = false;

                // The names are copied first so the loop does not enumerate m_oPageSetDocumentList
                // while other code may change it.
                List<string> filenames = new List<string>();

                foreach (var psd in m_oPageSetDocumentList)
                {
                    filenames.Add(psd.FileName);
                }

                foreach (string s in filenames)
                {
                    // A null thread field stops the pass between files. The finally block still
                    // runs, including the queued rebuild unless a login was cancelled.
                    if(m_oUpdateFilesInBackgroundThread == null)
                        return;

                    if (_dmsManager.IsADMS(s))
                    {
                        bool isSharePoint = DMSManager.IsSharePoint(s);

                        try
                        {
                            if (m_pPageSetItemDelayedActivate != null)
                            {
                                LoadDMSDocument(m_pPageSetItemDelayedActivate.DocumentFileName, isSharePoint, out m_bCanceledLogin, ref bBuildTempFile);

                                // A cancelled login ends the whole pass at once. The finally block
                                // then skips the rebuild.
                                if(m_bCanceledLogin)
                                    return;

                                Redline.Core.GetInvoker().Invoke(new DelayedActivatePageSetItemCallback(DelayedActivatePageSetItem));
                            }

                            LoadDMSDocument(s, isSharePoint, out m_bCanceledLogin, ref bBuildTempFile);

                            if(m_bCanceledLogin)
                                return;

                            if (DMSManager.IsStudioProject(s))
                            {
                                nStudioFileCounter++;

                                // Every 50th Studio project file triggers an asynchronous refresh
                                // of the Studio panel. For example, this happens after files 50
                                // and 100.
                                if (nStudioFileCounter % 50 == 0)
                                    Redline.Core.GetInvoker().BeginInvoke(new Handler(Redline.Core.DoRefreshStudioPanel));
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure on one DMS file is reported and the loop continues with
                            // the next file.
                            DradeZa.Util.PDFUtil.Report.Err(ex);
                        }
                    }
                    else
                    {
                        if (m_pPageSetItemDelayedActivate != null)
                        {
                            if (BuildTempFile(m_pPageSetItemDelayedActivate.DocumentFileName))
                                bBuildTempFile = true;

                            Redline.Core.GetInvoker().Invoke(new DelayedActivatePageSetItemCallback(DelayedActivatePageSetItem));
                        }

                        BuildTempFile(s);
                    }

                    ++nCounter;

                    // The view is invalidated once, after the fifth file, so the early results
                    // appear before the pass finishes.
                    if (nCounter == 5)
                        InvalidateView();
                }
            }
            finally
            {
                EndUpdateFilesInBackground();

                // The rebuild is queued asynchronously, and PostBackgroundProcess clears the
                // running flag when it finishes. After a cancelled login no rebuild runs, so the
                // flag is cleared here instead.
                if(!m_bCanceledLogin)
                    Redline.Core.GetInvoker().BeginInvoke(new Handler(PostBackgroundProcess));
                else
                    m_bIsBackgroundProcessAndRebuildRunning = false;
            }
        }

        /// <summary>
        /// The finally block clears the running flag even if the rebuild throws.
        /// </summary>
        private void PostBackgroundProcess()
        {
            try
            {
                RebuildPageSet(false, true);
            }
            finally
            {
                m_bIsBackgroundProcessAndRebuildRunning = false;
            }
        }

        private void ShowFileNotFoundError(string pFileName)
        {
            string message = string.Format(CoreLoc.Translated.StrSetCouldNotFindFile, _dmsManager.GetDisplayFilePath(pFileName));
            // The translated text may contain the literal characters \r\n. They are turned into a
            // real line break before the message is shown.
            message = message.Replace("\\r\\n", "\r\n");

            _messageManager.DoErrorMessage(message);
        }

        #endregion // Update Files In Background Thread

        #region Rebuild PageSet List

        /// <summary>
        /// Does nothing while another progress dialog is in progress. Otherwise it resets
        /// pCancelled, attaches the work and cancel handlers, and runs the task. The field is
        /// cleared once RunProgressTask returns, so a later call can create a new dialog. An
        /// exception is reported and the dialog field is left as it was.
        /// </summary>
        private void DoProgressDialog(ref bool pCancelled, DialogProgressViewModel.ProgressProcess pProgressProcess,
            DialogProgressViewModel.ProgressProcess pProgressCancel)
        {
            if (m_oProgressDialog != null && m_oProgressDialog.IsInProgress)
                return;

            try
            {
                m_oProgressDialog = new DialogProgressViewModel("", false, 0.0, 100.0);

                pCancelled = false;

                m_oProgressDialog.OnProgressProcess += pProgressProcess;
                m_oProgressDialog.OnProgressCancel += pProgressCancel;

                m_oProgressDialog.RunProgressTask(false);
                
                m_oProgressDialog = null;
            }
            catch (Exception ex)
            {
                DradeZa.Util.PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// A progress dialog is used only when one is requested and none exists. Otherwise the
        /// rebuild runs directly with a null dialog, which skips all progress updates.
        /// </summary>
        private void DoRebuildPageSetList(bool pUseProgressDialog)
        {
            if (m_oProgressDialog == null && pUseProgressDialog)
                DoProgressDialog(ref m_bRebuildPageSetListCancelled, RebuildPageSetList, RebuildPageSetList_OnCancel);
            else
                RebuildPageSetList(null);
        }

        /// <summary>
        /// Only sets the flag. RebuildPageSetList checks it before each document and stops at the
        /// next one.
        /// </summary>
        private void RebuildPageSetList_OnCancel(DialogProgressViewModel pDialogProgress)
        {
            m_bRebuildPageSetListCancelled = true;
        }

        /// <summary>
        /// Recreates the items of each document that needs a rebuild since the last rebuild time.
        /// Stale items and emptied categories are removed first, then new items are added from the
        /// loaded document or from the cached items. Documents that could not be found are removed
        /// only if the rebuild was not cancelled.
        /// </summary>
        private void RebuildPageSetList(DialogProgressViewModel pDialogProgress)
        {
            string sCategoryName = null;

            // The count is taken before a null list is replaced, so a first run reports zero.
            var previousListCount = m_oPageSetList == null ? 0 : m_oPageSetList.Count;

            if (m_oPageSetList == null)
                m_oPageSetList = new List<PageSetItem>();

            // Category states are saved only when none exist, so the collapsed states restored by
            // UpdateCategoryItemsToAdd come from the first snapshot.
            if (m_oCategoryStates == null || m_oCategoryStates.Count == 0)
                SaveCategoryStates();

            if (m_oCategoryItems == null)
                m_oCategoryItems = new List<CategoryItem>();

            List<string> oCoordinateList = new List<string>();
            List<PageSetDocument> docsRemoveList = new List<PageSetDocument>();
            List<PageSetItem> pageSetItemsToRemove = new List<PageSetItem>();

            // Every bit starts set. After the first document reported as not found, bit 0 is
            // cleared, and the changed value goes to every later GetDocument call.
            int nFileNotFoundBit = int.MaxValue;

            int nCounter = 0;

            UpdatePageSetItems();

            foreach (PageSetDocument psd in m_oPageSetDocumentList)
            {
                if (m_bRebuildPageSetListCancelled)
                    break;

                if (pDialogProgress != null)
                {
                    // The progress is the fraction of documents handled so far. For example, the
                    // third of four documents gives 0.75.
                    m_oProgressDialog.Progress = (float) ++nCounter / m_oPageSetDocumentList.Count;

                    if (m_oProgressDialog.Message != CoreLoc.Translated.StrPageSetUpdating)
                        m_oProgressDialog.Message = CoreLoc.Translated.StrPageSetUpdating;

                    m_oProgressDialog.SecondaryMessage = Path.GetFileName(psd.FileName);
                }

                if (psd.ShouldRebuildPageSetList(m_oLastRebuildPageSetListTime))
                {
                    pageSetItemsToRemove.Clear();
                    foreach (var psi in m_oPageSetList)
                    {
                        if (psi.DocumentFileName == psd.FileName)
                        {
                            pageSetItemsToRemove.Add(psi);

                            // If the last item in this category, remove the category
                            bool bRemoveCategory = !m_oPageSetList.Any(x =>
                                !x.IsCategoryItem() && x.Category == psi.Category && !pageSetItemsToRemove.Contains(x));
                            if (bRemoveCategory)
                            {
                                CategoryItem catItem = FindCategoryItem(psi.Category, m_oCategoryItems);
                                if (catItem != null)
                                {
                                    pageSetItemsToRemove.Add(catItem);
                                    m_oCategoryItems.Remove(catItem);
                                }
                            }
                        }
                    }

                    foreach (var psi in pageSetItemsToRemove)
                    {
                        m_oPageSetList.Remove(psi);
                    }

                    PDF.Document doc = psd.GetDocument(true, false, nFileNotFoundBit, false);
                    if (psd.IsFileNotFound && this.IsBitSet(nFileNotFoundBit, 0))
                        this.ClearBit(ref nFileNotFoundBit, 0);

                    if (doc != null)
                    {
                        foreach (PDF.Page p in doc.DocCatalog.Pages)
                        {
                            PageSetItem psetNew = new PageSetItem(this, psd, p, -1, null, null, null, -1, -1.0f, -1.0f,
                                null);
                            AddPageSetItem(psetNew, oCoordinateList, ref sCategoryName);
                        }
                    }
                    else
                    {
                        // A document that cannot be loaded and has no cache gets an error message.
                        // It is queued for removal and marks the page set dirty.
                        if (!psd.m_bIsCached)
                        {
                            ShowFileNotFoundError(psd.FileName);
                            docsRemoveList.Add(psd);
                            this.m_bIsDirty = true;
                        }
                        else if (doc == null && psd.m_bIsCached)
                        {
                            // A cached document that cannot be loaded is rebuilt from its cached
                            // items. The page index, label, file name, category, size and tags are
                            // copied from them, with no page object.
                            foreach (PageSetItem psi in GetCachedPageSetItems(psd.FileName))
                            {
                                PageSetItem psetNew = new PageSetItem(this, psd, null, psi.PageIndex,
                                    psi.ForcedPageLabel, psi.DocumentFileName, psi.Category, psi.CategoryIndex,
                                    psi.PageWidth, psi.PageHeight, psi.Tags);

                                AddPageSetItem(psetNew, oCoordinateList, ref sCategoryName);
                            }
                        }
                    }

                    if(m_bCanCloseDocuments)
                        psd.CloseIfNotActivated(false);
                }
            }

            // When cancelled, documents are not removed and the rebuild time is not advanced, so
            // the next rebuild checks the same documents again.
            if(m_bRebuildPageSetListCancelled)
                return;

            foreach (PageSetDocument docRemove in docsRemoveList)
            {
                m_oPageSetDocumentList.Remove(docRemove);
            }

            // The timestamp stays at DateTime.MinValue after a first rebuild that started from an
            // empty list. It advances on every later rebuild.
            if (m_oLastRebuildPageSetListTime != DateTime.MinValue || previousListCount != 0)
                m_oLastRebuildPageSetListTime = DateTime.UtcNow;
        }

        #endregion // Rebuild PageSet List
    }
}
