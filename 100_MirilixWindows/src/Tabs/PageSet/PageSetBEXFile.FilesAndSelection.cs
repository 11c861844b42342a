/*
 * Manages the page set's documents and page items: it adds DMS documents under a progress dialog
 * and rolls them back on cancel or error, removes items and drops categories left empty, paints
 * and hit-tests items, and keeps the selection and cursor. It also activates a page item by
 * finding or opening a document view, checks the set's own DMS document in and out, and runs
 * background threads for file updates and temp-file checks. Most methods share m_oPageSetList
 * (page and category items in display order), m_oPageSetDocumentList, m_oCategoryItems,
 * m_iCursorIndex, m_iLastSelectIndex and m_bIsDirty. AddFiles hands its input to the progress
 * callback through m_oDmsDocsToAdd, so that field must be set before the dialog runs.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Threading;
using System.Collections;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Security.Cryptography;

using Mirilix;
using Mirilix.Core.Localization;
using DradeZa.Annotations;
using DradeZa.Annotations.Interfaces;

using DradeZa.Fields.Interfaces;
using DradeZa.Fields.Enums;

using DradeZa.Layers;
using DradeZa.Util;
using DradeZa.Logs;
using Mirilix.Windows;
using Mirilix.Windows.View;
using Mirilix.Windows.Support;
using Mirilix.Windows.Forms;
using Mirilix.Windows.Views;
using Mirilix.Windows.Support.Search;
using Mirilix.Windows.Support.BatchBuild.Sources;
using Mirilix.Windows.Support.BatchBuild.Files;
using Mirilix.Windows.Support.BatchBuild.Files.Anno;
using Mirilix.Windows.Support.BatchBuild.Files.Markup;
using Mirilix.Windows.Support.BatchBuild.Files.Tools;
using Mirilix.Windows.Support.FileWatcher;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Dialogs.Printing;
using Mirilix.Windows.Dialogs.PagesManagement;
using Mirilix.Windows.Dialogs.Security;
using Mirilix.Windows.Controls;
using Mirilix.Windows.Uploads;

using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.FileChecksum;
using Mirilix.Core.UtilitiesWin;
using Mirilix.Core.UtilitiesWin.Localization;
using Mirilix.Core.UtilitiesWin.Controls;
using Mirilix.Core.UtilitiesWin.Open;
using Mirilix.Core.UtilitiesWin.Print;
using Mirilix.Core.UtilitiesWin.Printing;
using Mirilix.Core.UtilitiesWin.Sign;
using Mirilix.Core.UtilitiesWin.Util;
using Mirilix.Core.UtilitiesWin.Admin;
using Mirilix.Core.UtilitiesWin.Registry;
using Mirilix.Core.UtilitiesWin.Script;
using Mirilix.Core.UtilitiesWin.Extensions;

using Mirilix.Core.WinControls;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;

using Scripter = Mirilix.Windows.Singletons.Scripter;

namespace Mirilix.Windows.Tabs.PageSet
{
    public partial class PageSetBEXFile
    {
        #region PageSet Cloud Exchange API

        /// <summary>
        /// Returns false when DoCheckForUpdateDMS refuses, when the add was cancelled (by the user
        /// or by an error inside the progress callback), or on an exception. It returns true only
        /// after fields are marked dirty and the set is rebuilt. The cancel flag is read once
        /// RunProgressTask returns.
        /// </summary>
        public bool AddFiles(List<Mirilix.Windows.DMS.ADMSDocument> pDMSDocuments)
        {
            try
            {
                if (!DoCheckForUpdateDMS())
                {
                    return false;
                }
                // The progress callback reads the documents from this field, not from a parameter,
                // so it has to be set before the dialog runs.
                this.m_oDmsDocsToAdd = pDMSDocuments;
                this.m_oProgressDialog = new DialogProgressViewModel("", true, 0, 100);
                // Reset here so that a cancel left over from an earlier add does not stop this one
                // at its first document.
                this.m_bAddCancelled = false;
                // Both handlers are attached before the task runs. The cancel handler only raises
                // m_bAddCancelled, which the process loop checks before each document.
                this.m_oProgressDialog.OnProgressProcess += new DialogProgressViewModel.ProgressProcess(this.AddDMSDocsProgress_OnProcess);
                this.m_oProgressDialog.OnProgressCancel += new DialogProgressViewModel.ProgressProcess(this.AddDMSDocsProgress_OnCancel);
                this.m_oProgressDialog.RunProgressTask(false);
                this.CleanUpProgressAddDMSDocs(this.m_oProgressDialog);
                // AddDMSDocsProgress_OnProcess dereferences m_oProgressDialog for progress and
                // messages, so it may only run while this field is set.
                this.m_oProgressDialog = null;
                if (this.m_bAddCancelled)
                {
                    return false;
                }
                // Only an add that was not cancelled reaches this point. Marking the fields dirty
                // and rebuilding the set makes the new documents show up.
                TagFieldMgr.MarkFieldsAsDirty();
                this.RebuildAndUpdatePageSet();
                return true;
            }
            catch (System.Exception exception)
            {
                PDFUtil.Report.Err(exception);
            }
            return false;
        }
            
        private void CleanUpProgressAddDMSDocs(DialogProgressViewModel pDialogProgress)
        {
        }

        private void AddDMSDocsProgress_OnCancel(DialogProgressViewModel pDialogProgress)
        {
            this.m_bAddCancelled = true;
        }

        /// <summary>
        /// Takes a snapshot of the document list and the dirty flag first, then adds one
        /// PageSetDocument per requested DMS document. If the loop ends cancelled, through the user
        /// or any exception, it restores both, so a failed add leaves the set as it was before the
        /// call.
        /// </summary>
        private void AddDMSDocsProgress_OnProcess(DialogProgressViewModel pDialogProgress)
        {
            try
            {
                bool flag = this.m_bIsDirty;
                // GetPageSetDocuments returns a new list, so the Add calls below on
                // m_oPageSetDocumentList do not reach this snapshot.
                List<PageSetDocument> pageSetDocuments = this.GetPageSetDocuments();
                int num = 0;
                foreach (Mirilix.Windows.DMS.ADMSDocument mDMSDocsToAdd in this.m_oDmsDocsToAdd)
                {
                    if (this.m_bAddCancelled)
                    {
                        break;
                    }
                    try
                    {
                        DialogProgressViewModel dialogProgressViewModel = this.m_oProgressDialog;
                        // The counter goes up before the division, so for 4 documents progress
                        // reads 0.25, 0.5, 0.75 and then exactly 1.0 on the last one. Count cannot
                        // be zero inside the loop.
                        int num1 = num + 1;
                        num = num1;
                        dialogProgressViewModel.Progress = (float)num1 / (float)this.m_oDmsDocsToAdd.Count;
                        this.m_oProgressDialog.Message = string.Format("{0} {1}...", CoreLoc.Translated.StrOpening, Path.GetFileName(mDMSDocsToAdd.RemoteFilePathDisplay));
                        // A duplicate is found by its remote path, while the messages show the
                        // display path's file name.
                        if (this.ContainsFile(mDMSDocsToAdd.RemoteFilePath))
                        {
                            // The warning appears only when a single document was requested; in a
                            // multi-document add a duplicate is skipped with no message.
                            if (this.m_oDmsDocsToAdd.Count == 1)
                            {
                                StringBuilder stringBuilder = new StringBuilder();
                                stringBuilder.AppendFormat(CoreLoc.Translated.StrTheFileIsAlreadyInList, Path.GetFileName(mDMSDocsToAdd.RemoteFilePathDisplay));
                                DialogMessage dialogMessage = new DialogMessage(DialogMessage.DialogMessageEnum.Warn, stringBuilder.ToString());
                                dialogMessage.ShowDialog();
                            }
                        }
                        else
                        {
                            // A null result from FromDMS is skipped without cancelling the add.
                            PageSetDocument pageSetDocument = PageSetDocument.FromDMS(this, mDMSDocsToAdd, this._messageManager, this._dmsManager);
                            if (pageSetDocument != null)
                            {
                                // In Auto category mode the category comes from the file name
                                // matched against the category data set; only the category name is
                                // applied here, the index output is not.
                                if (this.m_eCategoryType == CategoryType.Auto)
                                {
                                    DataSet categoryDataSet = this.GetCategoryDataSet();
                                    int num2 = -1;
                                    string str = string.Empty;
                                    PageSetUtilities.GetCategoryAndIndex(mDMSDocsToAdd.FileNameOnly, categoryDataSet, out str, out num2);
                                    pageSetDocument.UpdateCategory(str);
                                }
                                this.m_oPageSetDocumentList.Add(pageSetDocument);
                            }
                        }
                    }
                    catch (DradeZa.PDFFileFormateException pDFFileFormateException)
                    {
                        // A file-format error cancels the whole add and also shows its message to
                        // the user. Any other error cancels and is only reported. In both cases
                        // the loop stops at the next document and the rollback below runs.
                        this.m_bAddCancelled = true;
                        PDFUtil.Report.Err(pDFFileFormateException);
                        this._messageManager.DoErrorMessage(pDFFileFormateException.Message);
                    }
                    catch (System.Exception exception1)
                    {
                        this.m_bAddCancelled = true;
                        PDFUtil.Report.Err(exception1);
                    }
                }
                if (this.m_bAddCancelled)
                {
                    // CloseIfNotActivated runs only on the documents added by this call, and then
                    // the snapshot list replaces the current one.
                    foreach (PageSetDocument pageSetDocument1 in this.m_oPageSetDocumentList)
                    {
                        if (!pageSetDocuments.Contains(pageSetDocument1))
                            pageSetDocument1.CloseIfNotActivated(true);
                    }
                    // Putting the snapshot back removes every document this call added, including
                    // those added before the failure.
                    this.m_oPageSetDocumentList = pageSetDocuments;
                    this.m_bIsDirty = flag;
                }
            }
            catch (System.Exception exception)
            {
                // An error outside the per-document handling also counts as a cancel, so AddFiles
                // returns false and does not rebuild.
                this.m_bAddCancelled = true;
                PDFUtil.Report.Err(exception);
            }
        }
        #endregion

        #region Remove File
        /// <summary>
        /// Removes the selected items and every other page item of the same documents, then drops
        /// any category that is left with no page items. Returns true when a set document was
        /// removed.
        /// </summary>
        internal bool RemoveFiles(List<PageSetItem> pSelectedDocuments)
        {
            // Set only when a selected item's file matches a document in m_oPageSetDocumentList.
            bool flag = false;
            List<PageSetItem> pageSetItems = new List<PageSetItem>();
            foreach (PageSetItem pSelectedDocument in pSelectedDocuments)
            {
                // A selected item listed twice is kept once, but the sibling pages added below are
                // not de-duplicated. List.Remove on an item already gone just returns false.
                if (!pageSetItems.Contains(pSelectedDocument))
                {
                    pageSetItems.Add(pSelectedDocument);
                }
                // The lookup ignores case. A second selected item from a document removed earlier
                // in this loop finds nothing and continues, because the first one already queued
                // all of that document's pages.
                PageSetDocument pageSetDocument = this.FindPageSetDocument(pSelectedDocument.DocumentFileName);
                if (pageSetDocument == null)
                {
                    continue;
                }
                pageSetItems.AddRange(
                    from p in this.m_oPageSetList
                    where (p != pSelectedDocument) & (p.DocumentFileName == pSelectedDocument.DocumentFileName)
                    select p);
                this.m_oPageSetDocumentList.Remove(pageSetDocument);
                // The document leaves the set list before its underlying file gets the chance to
                // close.
                pageSetDocument.CloseIfNotActivated(true);
                flag = true;
            }
            // Second pass: before an item is removed, the check looks for any other page item that
            // is still in the list with the same category. Since earlier items of this batch are
            // already gone, the last page removed from a category drops it. For example, with
            // pages x and y in category A, x is removed first while y remains; then y finds no
            // other page and A's category item goes from both lists.
            foreach (PageSetItem pageSetItem in pageSetItems)
            {
                // Category items in the selection are skipped here, so they stay unless the check
                // above empties their category.
                if (pageSetItem.IsCategoryItem())
                {
                    continue;
                }
                if (!(
                    from d in this.m_oPageSetList
                     where (d != pageSetItem) && !d.IsCategoryItem() && (d.Category == pageSetItem.Category)
                     select d).Any<PageSetItem>())
                {
                    CategoryItem categoryItem = FindCategoryItem(pageSetItem.Category, this.m_oCategoryItems);
                    if (categoryItem != null)
                    {
                        this.m_oCategoryItems.Remove(categoryItem);
                        this.m_oPageSetList.Remove(categoryItem);
                    }
                }
                this.m_oPageSetList.Remove(pageSetItem);
            }
            // The set is marked dirty, rebuilt and repainted even when nothing matched.
            this.m_bIsDirty = true;
            this.RebuildPageSet(false, true);
            this.m_oPageSetView.RefreshDisplay(true);
            this.m_oPageSetView.Invalidate();
            Redline.Core.DoPageSetUpdate(this);
            return flag;
        }
    
        /// <summary>
        /// Returns the first document whose FileName equals pFileName under an ordinal,
        /// case-insensitive comparison, or null when none matches.
        /// </summary>
        private PageSetDocument FindPageSetDocument(string pFileName)
        {
            foreach (PageSetDocument mPageSetDocumentList in this.m_oPageSetDocumentList)
            {
                if (string.Compare(mPageSetDocumentList.FileName, pFileName, System.StringComparison.OrdinalIgnoreCase) != 0)
                {
                    continue;
                }
                return mPageSetDocumentList;
            }
            return null;
        }
        #endregion


        #region Integrated Drawing Utilities
        public string DisplayFileName
        {
            get
            {
                // A set that has not been saved shows the localized new-set text followed by the
                // page set file extension.
                if (string.IsNullOrEmpty(this.m_sFileName))
                {
                    return string.Concat(CoreLoc.Translated.StrNewSet, CoreLoc.Regional.StrPageSetFileExt);
                }
                return Path.GetFileName(this.m_sFileName);
            }
        }

        /// <summary>
        /// Returns the lowest bottom edge of the drawn content plus SIDE_SPACING, or 0 for a null
        /// or empty list. Category items count by SelectionBox whatever their visibility; page
        /// items count by ThumbnailBox and only when visible. For example, bottoms of 120 and 340
        /// give 340 + SIDE_SPACING.
        /// </summary>
        private int GetTotalHeight(List<PageSetItem> pPageSetItems)
        {
            if ((pPageSetItems == null) || (pPageSetItems.Count == 0))
            {
                return 0;
            }
            int num = 0;
            foreach (PageSetItem pPageSetItem in pPageSetItems)
            {
                if (pPageSetItem.IsCategoryItem())
                {
                    if (pPageSetItem.SelectionBox.Bottom <= num)
                    {
                        continue;
                    }
                    num = pPageSetItem.SelectionBox.Bottom;
                }
                else
                {
                    if (!pPageSetItem.m_bIsVisible || pPageSetItem.ThumbnailBox.Bottom <= num)
                    {
                        continue;
                    }
                    num = pPageSetItem.ThumbnailBox.Bottom;
                }
            }
            return num + PageSetItem.SIDE_SPACING;
        }

        public int TotalHeight
        {
            get { return GetTotalHeight(this.m_oPageSetList); }
        }

        /// <summary>
        /// Paints each item that is shown and returns false as soon as drawing leaves an item
        /// dirty. In that case it marks the set dirty and stops painting the rest of the list.
        /// </summary>
        internal bool DrawPages(PaintEventArgs e, Font pFont, int pOffset)
        {
            bool flag = true;
            if (this.m_oPageSetList != null)
            {
                List<string> strs = new List<string>();
                for (int i = 0; i < this.m_oPageSetList.Count; i++)
                {
                    PageSetItem mOPageSetList = this.m_oPageSetList[i];
                    // In Stack addendum mode previous revisions are not painted, and when
                    // multi-page docs are stacked, members of a stack are not painted on their
                    // own.
                    if (!mOPageSetList.IsPreviousRevision || 
                        AddendumActionValue != AddendumAction.Stack)
                    {
                        if (!this.m_bStackMultiPageDocs || 
                            !mOPageSetList.IsInMultiPageDocStack)
                        {
                            if (mOPageSetList.m_bIsVisible)
                            {
                                // The cursor highlight is chosen by list position, so
                                // m_iCursorIndex must index m_oPageSetList.
                                bool flag1 = mOPageSetList.Draw(e, pFont, pOffset, this.m_iCursorIndex == i, this.ShowPageThumbnails);
                                if (mOPageSetList.IsDirty)
                                {
                                    this.m_bIsDirty = true;
                                    flag = false;
                                    break;
                                }
                                else if (flag1 && !mOPageSetList.IsCategoryItem())
                                {
                                    // Only page items whose Draw returned true record their file
                                    // as drawn.
                                    this.UpdateFilesDrawn(mOPageSetList, strs);
                                }
                            }
                        }
                    }
                }
                // Closing documents that were not drawn is skipped after an early break, because
                // strs would then miss files further down the list. It is also skipped while a
                // rebuild or background update thread exists, or while editing.
                if (((flag && this.m_oRebuildPageSetThread == null) && this.m_oUpdateFilesInBackgroundThread == null) && !this.m_bIsEditing)
                {
                    if (this.m_bCanCloseDocuments)
                    {
                        foreach (PageSetDocument mOPageSetDocumentList in this.m_oPageSetDocumentList)
                        {
                            // Both sides are lower-cased: strs holds lower-cased DocumentFileName
                            // values, and FileName is lower-cased here before the lookup.
                            if (!strs.Contains(mOPageSetDocumentList.FileName.ToLower()))
                            {
                                mOPageSetDocumentList.CloseIfNotActivated(false);
                            }
                        }
                    }
                }
            }
            return flag;
        }

        /// <summary>
        /// Every entry stays lower-case and unique, which the Contains check in DrawPages relies
        /// on.
        /// </summary>
        private void DoUpdateFilesDrawn(PageSetItem pPsi, List<string> pFilesDrawn)
        {
            string str = pPsi.DocumentFileName.ToLower();
            if (!pFilesDrawn.Contains(str))
            {
                pFilesDrawn.Add(str);
            }
        }

        /// <summary>
        /// Besides the item itself, records only the stack member at PageSetStackIndex, and only if
        /// it is visible. Its document's cache flag is cleared and the document is loaded. For a
        /// stack of 3 with index 1, only the second member is handled.
        /// </summary>
        private void UpdateFilesDrawn(PageSetItem pPsi, List<string> pFilesDrawn)
        {
            this.DoUpdateFilesDrawn(pPsi, pFilesDrawn);
            if (pPsi.PageSetStack != null)
            {
                int num = 0;
                foreach (PageSetItem mStack in pPsi.PageSetStack)
                {
                    if (mStack.m_bIsVisible && (pPsi.PageSetStackIndex == num))
                    {
                        PageSetDocument pageSetDocument = this.GetPageSetDocument(mStack.DocumentFileName);
                        if (pageSetDocument != null)
                        {
                            pageSetDocument.m_bIsCached = false;
                            mStack.GetDocument(true, false, int.MaxValue);
                            this.DoUpdateFilesDrawn(mStack, pFilesDrawn);
                        }
                    }
                    num++;
                }
            }
        }
        
        internal Font GetFont()
        {
            return this.m_oPageSetView.Font;
        }

        /// <summary>
        /// Stops at the first item whose stack arrows handle the point; later items are not
        /// checked.
        /// </summary>
        internal bool ClickDownArrows(Point pLocation)
        {
            if (this.m_oPageSetList == null)
            {
                return false;
            }
            foreach (PageSetItem mOPageSetList in this.m_oPageSetList)
            {
                if (!mOPageSetList.CheckPageSetStackArrows(pLocation))
                {
                    continue;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Resolves a mouse press to the item that should become current and updates cursor and
        /// anchor. A right-click on an already-selected item keeps the selection as it is.
        /// Otherwise every item's CheckPageBox runs, and the last non-null result wins. With
        /// stacking on, a document having more than one item is represented by the hit item itself.
        /// </summary>
        internal PageSetItem ClickDown(Point pLocation, bool pToggleSelect, bool pShiftDown, bool pRightClick)
        {
            if (this.m_oPageSetList == null)
            {
                return null;
            }
            Point point = pLocation;
            PageSetItem pageSetItem = null;
            foreach (PageSetItem mOPageSetList in this.m_oPageSetList)
            {
                // The first item that reports a hit wins, and the search stops there.
                pageSetItem = mOPageSetList.GetPageSetItem(point);
                if (pageSetItem != null)
                {
                    break;
                }
            }
            PageSetItem pageSetItem1 = null;
            if ((pageSetItem != null) && pageSetItem.Selected && pRightClick)
            {
                pageSetItem1 = pageSetItem;
            }
            else
            {
                foreach (PageSetItem item in this.m_oPageSetList)
                {
                    PageSetItem pageSetItem2 = item.CheckPageBox(point, pToggleSelect);
                    if (pageSetItem2 != null)
                    {
                        pageSetItem1 = pageSetItem2;
                    }
                }
                if ((this.StackMultiPageDocs && (pageSetItem != null)) && (this.GetPageSetItemCount(pageSetItem.DocumentFileName) > 1))
                {
                    pageSetItem1 = pageSetItem;
                }
            }
            int num = -1;
            if (pageSetItem1 != null)
            {
                num = this.m_oPageSetList.IndexOf(pageSetItem1);
            }
            // A shift-click selects every page item between the anchor and the click, both ends
            // included, whichever comes first. For example, anchor 2 and click 5 select indices 2
            // to 5, skipping category items. Without toggle the earlier selection is cleared
            // first.
            if (pShiftDown && (this.m_iLastSelectIndex != -1) && (num != -1))
            {
                if (!pToggleSelect)
                {
                    this.ClearSelection();
                }
                int mILastSelectIndex = Math.Min(num, this.m_iLastSelectIndex);
                int num1 = Math.Max(num, this.m_iLastSelectIndex);
                for (int i = mILastSelectIndex; i <= num1; i++)
                {
                    if (!this.m_oPageSetList[i].IsCategoryItem())
                    {
                        this.m_oPageSetList[i].Selected = true;
                    }
                }
            }
            else
            {
                // Without a shift range the cursor follows the click, and a click on nothing sets
                // it to -1.
                this.m_iCursorIndex = num;
            }
            if (pageSetItem1 != null)
            {
                // The anchor moves to the clicked item even after a shift range, so the next
                // shift-click measures from here.
                this.m_iLastSelectIndex = this.m_oPageSetList.IndexOf(pageSetItem1);
            }
            else
            {
                this.m_iLastSelectIndex = -1;
            }
            return pageSetItem1;
        }

        /// <summary>
        /// Returns the first visible page item whose SelectionBox contains the point. Previous
        /// revisions are skipped in Stack mode, matching DrawPages, which does not paint them then.
        /// </summary>
        internal PageSetItem CheckMouseHover(Point pLocation)
        {
            if (this.m_oPageSetList == null)
            {
                return null;
            }
            foreach (PageSetItem mOPageSetList in this.m_oPageSetList)
            {
                if ((AddendumActionValue == AddendumAction.Stack) 
                    && mOPageSetList.IsPreviousRevision)
                {
                    continue;
                }
                if (mOPageSetList.SelectionBox.Contains(pLocation) 
                    && !mOPageSetList.IsCategoryItem() 
                    && mOPageSetList.m_bIsVisible)
                {
                    return mOPageSetList;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns selected page items that are visible and not category items, in list order, and
        /// an empty list when there is no list.
        /// </summary>
        internal List<PageSetItem> GetSelectedPageSetItems()
        {
            List<PageSetItem> pageSetItems = new List<PageSetItem>();
            if (this.m_oPageSetList != null)
            {
                foreach (PageSetItem mOPageSetList in this.m_oPageSetList)
                {
                    if (!mOPageSetList.Selected 
                        || mOPageSetList.IsCategoryItem() 
                        || !mOPageSetList.m_bIsVisible)
                    {
                        continue;
                    }
                    pageSetItems.Add(mOPageSetList);
                }
            }
            return pageSetItems;
        }

        /// <summary>
        /// This count includes category items.
        /// </summary>
        internal int GetPageSetItemCount()
        {
            if (this.m_oPageSetList == null)
            {
                return 0;
            }
            return this.m_oPageSetList.Count;
        }

        /// <summary>
        /// Category items keep their current selection state; they are neither selected nor
        /// cleared.
        /// </summary>
        internal void SelectedAll()
        {
            if (this.m_oPageSetList != null)
            {
                foreach (PageSetItem mOPageSetList in this.m_oPageSetList)
                {
                    if (mOPageSetList.IsCategoryItem())
                    {
                        continue;
                    }
                    mOPageSetList.Selected = true;
                }
            }
        }

        /// <summary>
        /// Overwrites the selection of each page item: latest revisions become selected and
        /// previous revisions are deselected.
        /// </summary>
        public void SelectLatesetRevisions()
        {
            if (this.m_oPageSetList != null)
            {
                foreach (PageSetItem mOPageSetList in this.m_oPageSetList)
                {
                    if (mOPageSetList.IsCategoryItem())
                    {
                        continue;
                    }
                    mOPageSetList.Selected = !mOPageSetList.IsPreviousRevision;
                }
            }
        }

        /// <summary>
        /// The inverse of SelectLatesetRevisions: only previous revisions end up selected among
        /// page items.
        /// </summary>
        internal void SelectPreviousRevisions()
        {
            if (this.m_oPageSetList != null)
            {
                foreach (PageSetItem mOPageSetList in this.m_oPageSetList)
                {
                    if (mOPageSetList.IsCategoryItem())
                    {
                        continue;
                    }
                    mOPageSetList.Selected = mOPageSetList.IsPreviousRevision;
                }
            }
        }

        /// <summary>
        /// Clears category items too, and returns true only if at least one item was selected
        /// before.
        /// </summary>
        internal bool ClearSelection()
        {
            bool flag = false;
            if (this.m_oPageSetList != null)
            {
                foreach (PageSetItem mOPageSetList in this.m_oPageSetList)
                {
                    if (!mOPageSetList.Selected)
                    {
                        continue;
                    }
                    mOPageSetList.Selected = false;
                    flag = true;
                }
            }
            return flag;
        }

        /// <summary>
        /// Matches the item's file against the document's FullFileName using current-culture,
        /// case-insensitive comparison, and returns true if any matching item was deselected.
        /// </summary>
        internal bool ClearSelection(DradeZa.Document pDocument)
        {
            bool flag = false;
            if (this.m_oPageSetList != null)
            {
                foreach (PageSetItem mOPageSetList in this.m_oPageSetList)
                {
                    if (!mOPageSetList.DocumentFileName.Equals(pDocument.FullFileName, System.StringComparison.CurrentCultureIgnoreCase) 
                        || !mOPageSetList.Selected)
                    {
                        continue;
                    }
                    mOPageSetList.Selected = false;
                    flag = true;
                }
            }
            return flag;
        }
        #endregion

        #region Activate PageSetItem
        /// <summary>
        /// Retries the pending item. ActivatePageSetItem either clears the field or stores the item
        /// again if its document is still not ready.
        /// </summary>
        private void DelayedActivatePageSetItem()
        {
            if (this.m_pPageSetItemDelayedActivate != null)
            {
                this.ActivatePageSetItem(this.m_pPageSetItemDelayedActivate);
            }
        }

        /// <summary>
        /// While the background update thread exists and the item's document is not yet in
        /// m_oDocumentDictionary, the item is parked and false is returned. Only the latest such
        /// request is kept. Otherwise the item is activated against the current active document
        /// context.
        /// </summary>
        public bool ActivatePageSetItem(PageSetItem pPageSetItem)
        {
            if (pPageSetItem == null)
            {
                return false;
            }
            if ((this.m_oUpdateFilesInBackgroundThread != null) && !pPageSetItem.IsCategoryItem()
                && !this.m_oDocumentDictionary.Keys.Contains(pPageSetItem.DocumentFileName))
            {
                this.m_pPageSetItemDelayedActivate = pPageSetItem;
                return false;
            }
            else
            {
                this.m_pPageSetItemDelayedActivate = null;
                bool flag = false;
                if (this.m_oPageSetList != null)
                {
                    Mirilix.Windows.View.DocumentContext documentContext = Redline.Core.ActiveDocumentContext;
                    flag = this.ActivatePageSetItem(documentContext, pPageSetItem);
                }
                return flag;
            }
        }

        /// <summary>
        /// Single selection: everything else is cleared. Selecting a category item marks the set
        /// dirty. The cursor moves to the first list entry with the same file name and page index.
        /// </summary>
        private void UpdateSelection(PageSetItem pPageSetItem)
        {
            this.ClearSelection();
            pPageSetItem.Selected = true;
            if (pPageSetItem.IsCategoryItem())
            {
                this.m_bIsDirty = true;
            }
            this.m_oPageSetView.Invalidate();
            this.m_iCursorIndex = this.m_oPageSetList.FindIndex(
                (PageSetItem p) => (p.DocumentFileName == pPageSetItem.DocumentFileName) 
                        && (p.PageIndex == pPageSetItem.PageIndex));
        }
        /// <summary>
        /// Sets each other category's collapsed state to the opposite of the clicked category's
        /// current state; the clicked one is not changed here. For example, if the clicked category
        /// is expanded, all the others become collapsed.
        /// </summary>
        public void ShiftClickCategory(CategoryItem pClickedCategoryItem)
        {
            foreach (CategoryItem category in this.m_oCategoryItems)
            {
                if (category != pClickedCategoryItem) 
                {
                    category.IsCollapsed = !pClickedCategoryItem.IsCollapsed;
                }
            }
        }
        /// <summary>
        /// Recursive worker. A category item is just selected. A page shown in the given context
        /// gets that context activated if needed, its page set and fitted, and then it is selected.
        /// Otherwise the document's existing context is found, or the document is opened, and the
        /// call repeats with that context.
        /// </summary>
        private bool ActivatePageSetItem(Mirilix.Windows.View.DocumentContext pDocumentContext, PageSetItem pPageSetItem)
        {
            bool flag = false;
            try
            {
                // The counter tracks nesting, so InvalidateView in the finally block runs only
                // when the outermost call exits.
                m_iActivatePageSetItemCount++;
                if (pPageSetItem != null)
                {
                    DradeZa.Document document = pPageSetItem.GetDocument(false, false, int.MaxValue);
                    // A page whose document cannot be loaded returns false before scrolling; the
                    // finally block still lowers the counter.
                    if ((document == null) && !pPageSetItem.IsCategoryItem())
                    {
                        return false;
                    }
                    if (pPageSetItem.IsCategoryItem())
                    {
                        this.UpdateSelection(pPageSetItem);
                        flag = true;
                    }
                    else if ((pDocumentContext != null) && (document == pDocumentContext.Document))
                    {
                        if (pDocumentContext != Redline.Core.ActiveDocumentContext)
                        {
                            Redline.Core.ActivateDocumentContext(pDocumentContext, false);
                        }
                        // The page is changed and fitted only when it differs, so activating the
                        // page already on screen keeps the current zoom.
                        if (pDocumentContext.ActivePage.Index != pPageSetItem.PageIndex)
                        {
                            pDocumentContext.SetPage(pPageSetItem.PageIndex, true);
                            pDocumentContext.ForcePageVisible(ZoomFitEnu.Page);
                        }
                        this.UpdateSelection(pPageSetItem);
                        flag = true;
                    }
                    else
                    {
                        Mirilix.Windows.View.DocumentContext documentContext = Redline.Core.FindDocumentContext(document);
                        if (documentContext == null && !pPageSetItem.IsCategoryItem())
                        {
                            (document?.DMSDocument as Mirilix.Windows.DMS.ADMSDocument)?.RefreshCheckOutState();
                            try
                            {
                                // The flag is raised only while the new document opens, and the
                                // finally block restores it even if opening throws.
                                this.CanCloseDocumentsOnActivate = true;
                                Redline.Core.Documents.ActivateNewDocument(document, false);
                            }
                            finally
                            {
                                this.CanCloseDocumentsOnActivate = false;
                            }
                            // Opening is followed by a second lookup; if the document still has no
                            // context, activation gives up with false.
                            documentContext = Redline.Core.FindDocumentContext(document);
                            if (documentContext == null)
                            {
                                return false;
                            }
                        }
                        flag = this.ActivatePageSetItem(documentContext, pPageSetItem);
                    }
                }
                // Runs for categories and pages alike once activation did not return early.
                this.m_oPageSetView.ScrollToPageSetItem(pPageSetItem);
            }
            finally
            {
                this.m_iActivatePageSetItemCount--;
                if (this.m_iActivatePageSetItemCount == 0)
                {
                    this.InvalidateView();
                }
            }
            return flag;
        }

        #endregion PageSetItem

        #region DMS

        /// <summary>
        /// A set with no DMS document has nothing to check out and returns true. When the document
        /// is available, the result of the automated checkout is returned; otherwise it reports
        /// whether it can still be edited. m_bDMSRefresh stays raised only during the DMS calls and
        /// is cleared in the finally block, even on an exception, which returns false.
        /// </summary>
        internal bool CheckOut()
        {
            if (this.m_oDMSDocument != null)
            {
                try
                {
                    this.m_bDMSRefresh = true;
                    if (this.m_oDMSDocument.IsAvailable(true))
                    {
                        return this.m_oDMSDocument.AutomatedCheckout(-1);
                    }
                    return this.m_oDMSDocument.CanEdit(false);
                }
                catch (System.Exception exception)
                {
                    PDFUtil.Report.Err(exception);
                    return false;
                }
                finally
                {
                    this.m_bDMSRefresh = false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true with no DMS document. Otherwise it checks in only when CanCheckIn allows it
        /// and returns false when it doesn't or when an exception is reported. m_bDMSRefresh is
        /// raised only during the calls.
        /// </summary>
        internal bool CheckIn()
        {
            if (this.m_oDMSDocument != null)
            {
                try
                {
                    this.m_bDMSRefresh = true;
                    if (this.m_oDMSDocument.CanCheckIn(true))
                    {
                        return this.m_oDMSDocument.AutomatedCheckin(-1, null);
                    }
                    return false;
                }
                catch (System.Exception exception)
                {
                    PDFUtil.Report.Err(exception);
                    return false;
                }
                finally
                {
                    this.m_bDMSRefresh = false;
                }
            }
            return true;
        }

        /// <summary>
        /// Undoes the checkout only when the document could be checked in and the DMS is online.
        /// Otherwise it returns false, and true when the set has no DMS document.
        /// </summary>
        internal bool ReleaseCheckOut()
        {
            if (this.m_oDMSDocument != null)
            {
                try
                {
                    this.m_bDMSRefresh = true;
                    if (this.m_oDMSDocument.CanCheckIn(true) && !this.m_oDMSDocument.DMS.WorkingOffline)
                    {
                        return this.m_oDMSDocument.UndoCheckOut();
                    }
                    return false;
                }
                catch (System.Exception exception)
                {
                    PDFUtil.Report.Err(exception);
                    return false;
                }
                finally
                {
                    this.m_bDMSRefresh = false;
                }
            }
            return true;
        }

        #endregion

        #region Utilities

        /// <summary>
        /// The base folder under the system temp path, including the brand's product year; this
        /// getter does not create it.
        /// </summary>
        public string TempPathBase
        {
            get
            {
                return Path.Combine(Path.GetTempPath(), "Mirilix Software\\Revu\\" + UtilitiesFactory.Worker.GetBrand().ProductYear + "\\Sets");
            }
        }

        /// <summary>
        /// Gives each set its own folder under the same base, named from three hex parts: a hash of
        /// the set's folder, that folder's length, and a hash of the file name without extension.
        /// For example, a 20-character folder gives "14" as the middle part, and an unsaved set
        /// gives "0". The folder is created on first use.
        /// </summary>
        public string TempPath
        {
            get
            {
                string tempPath = Path.Combine(Path.GetTempPath(), "Mirilix Software\\Revu\\" + UtilitiesFactory.Worker.GetBrand().ProductYear + "\\Sets");
                string directoryName = string.IsNullOrEmpty(this.m_sFileName) ? string.Empty : Path.GetDirectoryName(this.m_sFileName);
                string sFileName = Path.GetFileNameWithoutExtension(this.m_sFileName);

                StringBuilder tempOut = new StringBuilder();
                tempOut.Append(tempPath);
                tempOut.Append(@"\");
                tempOut.Append(StringUtil.GetHashCode(directoryName).ToString("X"));
                tempOut.Append('-');
                tempOut.Append(directoryName.Length.ToString("X"));
                tempOut.Append('-');
                tempOut.Append(StringUtil.GetHashCode(sFileName).ToString("X"));
                tempPath = tempOut.ToString();
                if (!Directory.Exists(tempPath))
                {
                    Directory.CreateDirectory(tempPath);
                }
                return tempPath;
            }
        }

        internal bool CheckMouseOverState(Point pMouseLocation, int pOffset)
        {
            bool flag = false;
            if (this.m_oPageSetList != null)
            {
                // Point is a value type, so this shift of the mouse point by the scroll offset
                // into content coordinates does not change the caller's value.
                pMouseLocation.Offset(0, pOffset);
                foreach (PageSetItem mOPageSetList in this.m_oPageSetList)
                {
                    // The non-short-circuit | makes sure each item gets the point and can update
                    // its own hover state; the result is true if any item reported one.
                    flag = flag | mOPageSetList.CheckMouseOverState(pMouseLocation);
                }
            }
            return flag;
        }

        /// <summary>
        /// Returns false when there is no cursor item; otherwise the item decides whether the arrow
        /// was handled.
        /// </summary>
        internal bool CursorPageSetItemArrowLeft()
        {
            PageSetItem cursorPageSetItem = this.CursorPageSetItem;
            return ((cursorPageSetItem != null) && cursorPageSetItem.ArrowLeft());
        }

        internal bool CursorPageSetItemArrowRight()
        {
            PageSetItem cursorPageSetItem = this.CursorPageSetItem;
            return ((cursorPageSetItem != null) && cursorPageSetItem.ArrowRight());
        }

        /// <summary>
        /// Returns -1 when there is no list or the item is not in it.
        /// </summary>
        internal int IndexOf(PageSetItem pPageSetItem)
        {
            int num;
            if (this.m_oPageSetList != null)
            {
                num = this.m_oPageSetList.IndexOf(pPageSetItem);
            }
            else
            {
                num = -1;
            }
            return num;
        }

        /// <summary>
        /// The selection is copied first because each activation runs UpdateSelection, which clears
        /// it down to one item. The second loop selects the original items again.
        /// </summary>
        internal void ActivateSelectedPageSetItem()
        {
            List<PageSetItem> selectedPageSetItems = this.GetSelectedPageSetItems();
            foreach (PageSetItem selectedPageSetItem in selectedPageSetItems)
            {
                this.ActivatePageSetItem(selectedPageSetItem);
            }
            foreach (PageSetItem selectedPageSetItem in selectedPageSetItems)
            {
                selectedPageSetItem.Selected = true;
            }
        }

        /// <summary>
        /// Manual categories keep the user's order. Otherwise documents go by ascending
        /// CategoryIndex, then by FileName with a culture-sensitive, case-sensitive compare. For
        /// example, index 1 sorts before index 2 whatever the names.
        /// </summary>
        private void SortPageSetDocumentList()
        {
            if (this.m_eCategoryType == CategoryType.Manual)
            {
                return;
            }
            this.m_oPageSetDocumentList.Sort(delegate(PageSetDocument psd1, PageSetDocument psd2)
            {
                if (psd1.CategoryIndex < psd2.CategoryIndex)
                {
                    return -1;
                }
                else if (psd1.CategoryIndex > psd2.CategoryIndex)
                {
                    return 1;
                }
                return string.Compare(psd1.FileName, psd2.FileName);
            });
        }
        #endregion

        #region Threads

        internal bool IsBackgroundProcessAndRebuildRunning()
        {
            return this.m_bIsBackgroundProcessAndRebuildRunning;
        }

        /// <summary>
        /// Runs only for sets that have categories and when no update thread exists yet. The DMS
        /// manager stops closing unactivated documents, and the list is sorted before the thread
        /// starts. A non-null m_oUpdateFilesInBackgroundThread is what makes ActivatePageSetItem
        /// defer and DrawPages skip closing documents.
        /// </summary>
        internal void StartUpdateFilesInBackground()
        {
            if (!this.m_bFileHasCategories)
            {
                return;
            }
            if (this.m_oUpdateFilesInBackgroundThread == null)
            {
                this._dmsManager.CanDocUnactivatedClosed = false;
                this.SortPageSetDocumentList();
                this.m_oUpdateFilesInBackgroundThread = new Thread(new ThreadStart(this.UpdateFilesInBackground));
                this.m_oUpdateFilesInBackgroundThread.IsBackground = true;
                this.m_oUpdateFilesInBackgroundThread.Start();
            }
        }

        internal void TempFilesCheckEnable()
        {
            // Under the lock a request either raises the flag for a running checker, which reads
            // it under the same lock, or starts a new one, so a request is never lost between the
            // two.
            lock (this.m_oTempFilesLock)
            {
                this.m_bTempFilesCheck = true;
                if (this.m_oTempFilesThread == null)
                {
                    this.m_oTempFilesThread = new System.Threading.Thread(new System.Threading.ThreadStart(this.TempFileCheckThread));
                    this.m_oTempFilesThread.IsBackground = true;
                    this.m_oTempFilesThread.Start();
                }
            }
        }

        /// <summary>
        /// Clears the image caches of items whose file matches pFileName, ignoring case, and
        /// rebuilds the set; errors are reported and not rethrown.
        /// </summary>
        internal void TempFilesUpdated(string pFileName)
        {
            try
            {
                if (this.m_oPageSetList != null)
                {
                    for (int i = 0; i < this.m_oPageSetList.Count; i++)
                    {
                        if (pFileName.Equals(this.m_oPageSetList[i].DocumentFileName, System.StringComparison.OrdinalIgnoreCase))
                        {
                            this.m_oPageSetList[i].ImageCache.ClearContents(true);
                        }
                    }
                    this.RebuildPageSet(false, true);
                }
            }
            catch (System.Exception exception)
            {
                PDFUtil.Report.Err(exception);
            }
        }

        /// <summary>
        /// Checker loop: every 5 seconds, while not editing, it takes a pending request and checks
        /// each document's temp file. A change arms another check; no change and no new request
        /// unregisters the thread and ends it. For example, a request at 0 s finds a change at 5 s,
        /// finds none at 10 s, and the thread exits.
        /// </summary>
        private void TempFileCheckThread()
        {
            while (!this.m_bIsEditing)
            {
                try
                {
                    System.Threading.Thread.Sleep(5000);
                    lock (this.m_oTempFilesLock)
                    {
                        // Exits when no request is pending or when another thread has been
                        // registered in its place.
                        if (!this.m_bTempFilesCheck || this.m_oTempFilesThread != System.Threading.Thread.CurrentThread)
                        {
                            return;
                        }
                        this.m_bTempFilesCheck = false;
                    }
                    bool flag = false;
                    // A snapshot copy, so the documents can be checked outside the lock while the
                    // list changes.
                    List<PageSetDocument> pageSetDocuments = this.GetPageSetDocuments();
                    for (int i = 0; i < pageSetDocuments.Count; i++)
                    {
                        flag = flag | pageSetDocuments[i].CheckTempFile();
                    }
                    lock (this.m_oTempFilesLock)
                    {
                        if (this.m_oTempFilesThread != System.Threading.Thread.CurrentThread)
                        {
                            return;
                        }
                        if (flag)
                        {
                            this.m_bTempFilesCheck = true;
                        }
                        else if (!this.m_bTempFilesCheck)
                        {
                            // Clearing the field inside the lock lets the next
                            // TempFilesCheckEnable call start a new thread.
                            this.m_oTempFilesThread = null;
                            return;
                        }
                    }
                }
                catch (System.Exception exception)
                {
                    PDFUtil.Report.Err(exception);
                    lock (this.m_oTempFilesLock)
                    {
                        if (this.m_oTempFilesThread == System.Threading.Thread.CurrentThread)
                        {
                            // After an error the check is armed again so it retries on the next
                            // pass.
                            this.m_bTempFilesCheck = true;
                        }
                    }
                }
            }
            lock (this.m_oTempFilesLock)
            {
                // Unregisters only if still registered, so a newer thread keeps its place.
                if (this.m_oTempFilesThread == System.Threading.Thread.CurrentThread)
                {
                    this.m_oTempFilesThread = null;
                }
            }
        }
        #endregion

        /// <summary>
        /// Uses the selection, except when nothing is selected or the only selected item is the
        /// page already active in the active view; then the whole live list is returned, category
        /// items included.
        /// </summary>
        private List<PageSetItem> GetPageSetItemsForAddSet()
        {
            List<PageSetItem> selectedPageSetItems = this.GetSelectedPageSetItems();
            Mirilix.Windows.View.DocumentContext activeDocumentContext = Redline.Core.ActiveDocumentContext;
            if ((selectedPageSetItems == null) || (selectedPageSetItems.Count == 0)
                    || ((selectedPageSetItems.Count == 1) && (activeDocumentContext != null)
                    && (selectedPageSetItems[0].GetDocument(true, false, int.MaxValue) == activeDocumentContext.Document)
                    && (selectedPageSetItems[0].PageIndex == activeDocumentContext.ActivePageIndex)))
            {
                selectedPageSetItems = this.m_oPageSetList;
            }
            return selectedPageSetItems;
        }

        public List<PageRangeDocItem> GetPageRangeDocItems(bool pAllowTempDocument)
        {
            // With this flag down, DrawPages no longer closes documents that it did not draw.
            this.m_bCanCloseDocuments = false;
            List<PageRangeDocItem> pageRangeDocItems = new List<PageRangeDocItem>();
            List<PageSetItem> pageSetItemsForAddSet = this.GetPageSetItemsForAddSet();
            DradeZa.Document document = null;
            List<int> ints = null;
            if (pageSetItemsForAddSet != null)
            {
                foreach (PageSetItem mOPageSetList in pageSetItemsForAddSet)
                {
                    // Previous revisions are dropped only when they are set to be hidden.
                    if (mOPageSetList.IsPreviousRevision 
                            && (PreviousRevisionActionValue == PreviousRevisionAction.Hide))
                    {
                        continue;
                    }
                    if (mOPageSetList.IsCategoryItem())
                    {
                        continue;
                    }
                    PageSetDocument pageSetDocument = this.GetPageSetDocument(mOPageSetList.DocumentFileName);
                    if (pageSetDocument != null)
                    {
                        pageSetDocument.m_bIsCached = false;
                    }
                    DradeZa.Document document1 = mOPageSetList.GetDocument(pAllowTempDocument, false, int.MaxValue);
                    // Consecutive items with the same document are grouped into one range. For
                    // example, A p0, A p1, B p0, A p3 give A{0,1}, B{0}, A{3}. A document that
                    // comes back later gets a second entry.
                    if (document != document1)
                    {
                        // Pages whose document came back null are grouped but never added, because
                        // a null document is never written out.
                        if (document != null)
                        {
                            pageRangeDocItems.Add(new PageRangeDocItem(document, ints, -1, true));
                        }
                        document = document1;
                        ints = new List<int>();
                    }
                    // This is null only while the first items have no document, so their pages are
                    // skipped.
                    if (ints == null)
                    {
                        continue;
                    }
                    ints.Add(mOPageSetList.PageIndex);
                }
            }
            // Writes out the last group, which the loop leaves open.
            if ((document != null) && (ints != null))
            {
                pageRangeDocItems.Add(new PageRangeDocItem(document, ints, -1, true));
            }
            return pageRangeDocItems;
        }

        /// <summary>
        /// Lazily yields one file name per page item after the same filtering as
        /// GetPageRangeDocItems, so a file repeats once for each of its pages. The query runs each
        /// time the result is enumerated.
        /// </summary>
        public IEnumerable<string> GetPageSetItemsFilePaths()
        {
            return (from psi in this.GetPageSetItemsForAddSet()
                    where !psi.IsCategoryItem() && (!psi.IsPreviousRevision || !(PreviousRevisionActionValue == PreviousRevisionAction.Hide))
                    select GetPageSetDocument(psi.DocumentFileName).FileName);
        }

        /// <summary>
        /// Returns each non-category item that is not a previous revision from the whole list,
        /// whatever its selection or visibility.
        /// </summary>
        public List<PageSetItem> GetLatestRevisionsPageSetItems(bool pAllowTempDocument)
        {
            List<PageSetItem> pageSetItems = new List<PageSetItem>();
            if (this.m_oPageSetList != null)
            {
                pageSetItems.AddRange(
                    from psi in this.m_oPageSetList
                    where !psi.IsCategoryItem() && !psi.IsPreviousRevision
                    select psi);
            }
            return pageSetItems;
        }

        #region Page Arrangement
        /// <summary>
        /// pKey starts as the item's file name. With no addendum key the method returns false and
        /// that name stands; otherwise the addendum key decides and may set another key.
        /// </summary>
        public bool MatchToKey(PageSetItem pPageSetItem, out string pKey)
        {
            pKey = pPageSetItem.DocumentFileName;
            return this.m_oPageSetAddendumKey != null && this.m_oPageSetAddendumKey.MatchToKey(
                this.m_ePageSort,
                this.m_eAddendumField,
                this.m_bSortByTag,
                pPageSetItem,
                out pKey);
        }
        #endregion

        #region External Access

        /// <summary>
        /// An unsaved set returns the path unchanged. DMS paths (not ProjectWise) become relative
        /// to the set's remote URI only when the set is itself in DMS and hyperlinks are not
        /// absolute. For example, set at .../f/set and target .../f/sub/a give "sub/a". A local
        /// path becomes relative to the set's folder only for a set not in DMS; if that fails the
        /// path stays as given.
        /// </summary>
        internal string GetRelativePath(string pFileName)
        {
            if (!string.IsNullOrEmpty(this.m_sFileName))
            {
                if (_dmsManager.IsADMS(pFileName) && !Mirilix.Windows.DMS.DMSManager.IsProjectWise(pFileName))
                {
                    if ((this.m_oDMSDocument != null) && (this.m_oDMSDocument.DMS.HyperlinkMode != DMSHyperlinkModeEnu.Absolute))
                    {
                        Uri uri = new Uri(Mirilix.Windows.DMS.DMSManager.GetURI(this.m_oDMSDocument.RemoteFilePath));
                        pFileName = WebUtil.BBUrlDecode(uri.MakeRelativeUri(new Uri(Mirilix.Windows.DMS.DMSManager.GetURI(pFileName))).ToString(), true);
                    }
                }
                else
                {
                    if (this.m_oDMSDocument == null)
                    {
                        try
                        {
                            pFileName = Mirilix.Core.Utilities.Win32Util.GetRelativePath(Path.GetDirectoryName(this.m_sFileName), pFileName);
                        }
                        catch 
                        {
                        }
                    }
                }
            }
            return pFileName;
        }

        /// <summary>
        /// Always returns a new list, empty when there is none, so callers may enumerate it while
        /// the real list changes.
        /// </summary>
        public List<PageSetDocument> GetPageSetDocuments()
        {
            if (this.m_oPageSetDocumentList != null)
            {
                return new List<PageSetDocument>(this.m_oPageSetDocumentList);
            }
            return new List<PageSetDocument>();
        }

        /// <summary>
        /// One entry per set document, in list order, with its cache flag cleared before each load.
        /// </summary>
        public List<DradeZa.Document> GetDocuments(bool pAllowTemp)
        {
            List<DradeZa.Document> documents = new List<DradeZa.Document>();
            if (this.m_oPageSetDocumentList != null)
            {
                foreach (PageSetDocument mOPageSetDocumentList in this.m_oPageSetDocumentList)
                {
                    mOPageSetDocumentList.m_bIsCached = false;
                    documents.Add(mOPageSetDocumentList.GetDocument(pAllowTemp, false, int.MaxValue, true));
                }
            }
            return documents;
        }
        #endregion

        #region Batch Search
        /// <summary>
        /// Stores a clone so later changes to pData do not reach the set, and marks the set dirty
        /// so it gets saved.
        /// </summary>
        public void SetBatchSearchData(BatchSearchData pData)
        {
            this.m_oBatchSearchData = pData.Clone();
            this.m_bIsDirty = true;
        }
        /// <summary>
        /// Returns a clone, so callers cannot change the stored data, or null when none has been
        /// set.
        /// </summary>
        public BatchSearchData GetBatchSearchData()
        {
            if (this.m_oBatchSearchData != null)
            {
                return this.m_oBatchSearchData.Clone();
            }
            return null;
        }
        #endregion
    }
}
