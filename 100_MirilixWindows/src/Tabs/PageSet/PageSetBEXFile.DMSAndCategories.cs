/*
 * Handles the page set's own file when it lives in a document management system (DMS), and manages
 * its category data. Two paths reload the set. CheckForUpdateDMS reloads when the remote copy has
 * changed, and CheckSaveDMS saves pending edits. OnBeforeUndoDMSCheckout and
 * OnAfterUndoDMSCheckout bracket an undo of a checkout: the first closes and locks the matching
 * member document, and the second unlocks it. The category DataSet is loaded lazily from a
 * template file. The categorize-by and category-type properties mark the set dirty only when their
 * value actually changes. Member file names queued for batch check-in are kept once each in a
 * list.
 */
using Mirilix.Core.Utilities.IO;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.Documents;
using DradeZa.Util;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Dependencies;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace Mirilix.Windows.Tabs.PageSet
{
    public partial class PageSetBEXFile
    {
        public enum AddendumAction
        {
            Default,
            Highlight,
            Stack
        }

        public enum AddendumFieldType
        {
            FileName,
            PageLabel,
            SheetNumberRevisionNumber
        }

        public enum CategorizeBy
        {
            FileName,
            TagDrawingNumber
        }

        public enum CategoryType
        {
            None,
            Manual,
            Auto
        }

        private delegate void CheckTempFileCallback(PageSetDocument pPageSetDocument);

        private delegate void DelayedActivatePageSetItemCallback();

        public enum PageSortBy
        {
            PageLabelOnly,
            FileNamePageLabel,
            FileNamePageIndex
        }

        public enum PageSortType
        {
            AlphaNumericDescending,
            AlphaNumericAscending,
            NumericDescending,
            NumericAscending
        }

        public enum PreviousRevisionAction
        {
            Default,
            Hide,
            GrayOut,
            CrossOut,
            Show
        }

        public enum RevisionFilter
        {
            Auto,
            Wildcard,
            Off
        }

        public enum SetsBatchMatchType
        {
            CompareDocuments,
            OverlayPages,
            SlipSheet,
            None
        }

        internal bool IsOpen(string pFileName)
        {
            return this.m_sFileName.Equals(pFileName, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Stops at the first member whose file name matches, ignoring case, and returns that
        /// member's open state. Returns false when no member matches.
        /// </summary>
        internal bool IsDocumentOpened(string pFileName)
        {
            foreach (PageSetDocument pageSetDocument in this.m_oPageSetDocumentList)
            {
                if (pFileName.Equals(pageSetDocument.FileName, StringComparison.OrdinalIgnoreCase))
                {
                    return pageSetDocument.IsDocumentOpened();
                }
            }
            return false;
        }

        /// <summary>
        /// Saves only if the set has unsaved edits, has a DMS document, the argument is not null
        /// and no DMS refresh is in progress. The remote paths must then match exactly, because
        /// string.Equals is ordinal and case-sensitive.
        /// </summary>
        public void CheckSaveDMS(Mirilix.Windows.DMS.ADMSDocument pDMSDocument)
        {
            if (!m_bIsDirty || m_oDMSDocument == null || pDMSDocument == null || m_bDMSRefresh)
            {
                return;
            }
            if (string.Equals(m_oDMSDocument.RemoteFilePath, pDMSDocument.RemoteFilePath))
            {
                SaveAs(m_sFileName, m_oDMSDocument, null);
            }
        }

        /// <summary>
        /// Refreshes the DMS status first. With reload allowed, it passes the set's own DMS
        /// document to the overload, so the path comparison there always matches. Without reload,
        /// it only reports the CRC tracker's answer and reloads nothing.
        /// </summary>
        public bool CheckForUpdateDMS(bool pAllowReload)
        {
            if (m_oDMSDocument != null)
            {
                m_oDMSDocument.CheckForUpdate();
            }
            if (pAllowReload)
            {
                return CheckForUpdateDMS(m_oDMSDocument, false);
            }
            return m_oFileCRCInfo != null && m_oFileCRCInfo.CheckUpdated(false);
        }

        public bool CheckForUpdateDMS(Mirilix.Windows.DMS.ADMSDocument pDMSDocument, bool pUndoAction)
        {
            if (m_oDMSDocument == null || pDMSDocument == null || m_bDMSRefresh)
            {
                return false;
            }
            // Reloads in two cases: the file changed on the server while the set is clean and this
            // is not an undo, or this is an undo and the set has unsaved edits, which the reload
            // then discards.
            if (string.Equals(m_oDMSDocument.RemoteFilePath, pDMSDocument.RemoteFilePath) && ((m_oFileCRCInfo != null && m_oFileCRCInfo.CheckUpdated(true) && !m_bIsDirty && !pUndoAction) || (m_bIsDirty && pUndoAction)))
            {
                // The CRC tracker is captured before Close and assigned again after it, so the
                // same tracker stays in place whatever Close does to the field.
                Mirilix.Core.Utilities.IO.FileCRCInfo oFileCRCInfo = m_oFileCRCInfo;
                Close();
                m_oDMSDocument = pDMSDocument;
                m_oFileCRCInfo = oFileCRCInfo;
                ReadXML(pDMSDocument.LocalFileName);
                // Cleared after ReadXML so the freshly loaded state does not count as an edit.
                m_bIsDirty = false;
                if (!string.IsNullOrEmpty(m_sFileName))
                {
                    Redline.Core.DoPageSetOpened(this);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Closes the first open member whose file name equals the remote path (a case-sensitive
        /// ==) and blocks it from reopening. OnAfterUndoDMSCheckout must follow to set CanOpen back
        /// to true.
        /// </summary>
        public void OnBeforeUndoDMSCheckout(Mirilix.Windows.DMS.ADMSDocument pDMSDocument)
        {
            foreach (PageSetDocument pageSetDocument in m_oPageSetDocumentList)
            {
                if (pDMSDocument.RemoteFilePath == pageSetDocument.FileName && pageSetDocument.IsDocumentOpened())
                {
                    pageSetDocument.CloseIfNotActivated(false);
                    pageSetDocument.CanOpen = false;
                    break;
                }
            }
        }

        public void OnAfterUndoDMSCheckout(Mirilix.Windows.DMS.ADMSDocument pDMSDocument)
        {
            foreach (PageSetDocument pageSetDocument in m_oPageSetDocumentList)
            {
                if (pDMSDocument.RemoteFilePath == pageSetDocument.FileName)
                {
                    pageSetDocument.CanOpen = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Runs before edits are made. If the DMS copy is not editable, it refreshes it (reload
        /// allowed) and then tries a checkout. It shows an error and returns false only when the
        /// checkout fails, and returns true when there is no DMS document.
        /// </summary>
        private bool DoCheckForUpdateDMS()
        {
            if (m_oDMSDocument != null && !m_oDMSDocument.CanEdit(false))
            {
                CheckForUpdateDMS(true);
                if (!CheckOut())
                {
                    _messageManager.DoErrorMessage(string.Format(Mirilix.Core.Localization.CoreLoc.Translated.StrCannotCheckOutFileForEdits, Path.GetFileName(m_sFileName)));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Loads the data lazily from the template name plus ".xml". If the template name is empty,
        /// the field stays null and the next call tries again.
        /// </summary>
        public DataSet GetCategoryDataSet()
        {
            if (m_oCategoryDataSet == null)
            {
                string templateFileName = PageSetUtilities.GetTemplateFileName(m_sCategoryTemplateFile);
                if (!string.IsNullOrEmpty(templateFileName))
                {
                    templateFileName += ".xml";
                    m_oCategoryDataSet = PageSetUtilities.XmlFileToDataSet(templateFileName);
                }
            }
            return m_oCategoryDataSet;
        }

        /// <summary>
        /// Replaces any loaded category data with an empty structure. ClearDataSet instead forces
        /// the next GetCategoryDataSet call to reload from the template.
        /// </summary>
        public void BuildEmptyDataSet()
        {
            m_oCategoryDataSet = new DataSet();
            PageSetUtilities.BuildEmptyDataSet(m_oCategoryDataSet);
        }

        public void ClearDataSet()
        {
            m_oCategoryDataSet = null;
        }

        public bool HasCategoryDataSet()
        {
            return m_oCategoryDataSet != null;
        }

        public CategorizeBy CategoryBy
        {
            get => m_eCategorizeBy;
            set
            {
                if (m_eCategorizeBy != value)
                {
                    m_eCategorizeBy = value;
                    m_bIsDirty = true;
                }
            }
        }

        public CategoryType CatType
        {
            get => m_eCategoryType;
            set
            {
                if (m_eCategoryType != value)
                {
                    m_eCategoryType = value;
                    m_bIsDirty = true;
                }
            }
        }

        /// <summary>
        /// Only the upper bound is checked: an index at or past Count returns null.
        /// </summary>
        public PageSetDocument GetPageSetDocument(int pIndex)
        {
            if (m_oPageSetDocumentList.Count > pIndex)
            {
                return m_oPageSetDocumentList[pIndex];
            }
            return null;
        }

        /// <summary>
        /// Does nothing when categories are off, so any earlier saved states stay in place.
        /// </summary>
        public void SaveCategoryStates()
        {
            if (m_eCategoryType != CategoryType.None)
            {
                m_oCategoryStates = m_oCategoryItems;
            }
        }

        /// <summary>
        /// Without a previous category, the current item is applied without merging. Otherwise the
        /// previous item is merged in along with its category. Nothing happens if the current
        /// item's category is not found.
        /// </summary>
        private void UpdateCategoryItem(PageSetItem pCurrentPSI, PageSetItem pPreviousPSI, string pCategoryPrev)
        {
            bool pMerge = true;
            PageSetItem pItem = pPreviousPSI;
            if (string.IsNullOrEmpty(pCategoryPrev))
            {
                pItem = pCurrentPSI;
                pMerge = false;
            }
            CategoryItem pCategory = FindCategoryItem(pCurrentPSI.Category, m_oCategoryItems);
            if (pCategory != null)
            {
                CategoryItem pPrevious = FindCategoryItem(pCategoryPrev, m_oCategoryItems);
                pCategory.Update(pItem, pPrevious, pMerge);
            }
        }

        /// <summary>
        /// GetDocument returns null for any member whose cached flag is set, so resetting the flags
        /// lets members open again.
        /// </summary>
        private void ClearPSDCachedFlags()
        {
            if (m_oPageSetDocumentList == null)
            {
                return;
            }
            foreach (PageSetDocument item in m_oPageSetDocumentList)
            {
                item.m_bIsCached = false;
            }
        }

        public void AddBatchCheckinFile(string pFileName)
        {
            if (!m_oBatchCheckinList.Contains(pFileName))
            {
                m_oBatchCheckinList.Add(pFileName);
            }
        }

        public void RemoveBatchCheckinFile(string pFileName)
        {
            if (m_oBatchCheckinList.Contains(pFileName))
            {
                m_oBatchCheckinList.Remove(pFileName);
            }
        }

        public bool IsBatchCheckinFile(string pFileName)
        {
            return m_oBatchCheckinList.Contains(pFileName);
        }

        public bool FileHasCategories => m_bFileHasCategories;

        /// <summary>
        /// Always false while a batch match runs. Otherwise true when tags are pending deletion, or
        /// when fields are dirty and at least one item is not a category item.
        /// </summary>
        public bool ShouldDoTags
        {
            get
            {
                if (BatchMatchInProgress)
                {
                    return false;
                }
                bool pThisChanged = _tagFieldManager?.HasDirtyFields ?? false;
                bool pDeletedChanged = _tagFieldManager != null && TagFieldMgr.HasTagsToDelete;
                bool pPsMatches = PageSetItemList != null && PageSetItemList.Any((PageSetItem psi) => !psi.IsCategoryItem());
                return (pThisChanged & pPsMatches) || pDeletedChanged;
            }
        }

        /// <summary>
        /// True only for automatic categorization by tag drawing number.
        /// </summary>
        private bool ShouldCategorizeByTag()
        {
            if (m_eCategorizeBy == CategorizeBy.TagDrawingNumber)
            {
                return m_eCategoryType == CategoryType.Auto;
            }
            return false;
        }

        /// <summary>
        /// Leaves both ref arguments unchanged when the tag is null or tag categorization is off.
        /// Otherwise it overwrites both from the category data and copies the category onto the
        /// document.
        /// </summary>
        public void UpdateCategoryFromTag(string pTag, PageSetDocument pPageSetDocument, ref string pCategory, ref int pCategoryIndex)
        {
            if (pTag != null && ShouldCategorizeByTag())
            {
                DataSet categoryDataSet = GetCategoryDataSet();
                PageSetUtilities.GetCategoryAndIndex(pTag, categoryDataSet, out pCategory, out pCategoryIndex);
                pPageSetDocument.UpdateCategory(pCategory);
            }
        }

        public void UpdateCategoriesFromTags()
        {
            if (!ShouldCategorizeByTag())
            {
                return;
            }
            foreach (PageSetItem pageSetItem in m_oPageSetList)
            {
                pageSetItem.UpdateCategoryFromTag();
            }
        }
    }
}
