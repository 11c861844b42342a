/*
 * Manages one of two linked file lists for a dual batch operation, with a second instance as its
 * sibling. SetSiblingViewModel links one instance to another in one direction, so each side needs
 * its own call before sibling-aware checks reach across. DocumentAlreadyAdded looks for the
 * document in this list, then in the sibling's list, then for a file-name clash in this list.
 * SaveBatch writes this list and the sibling's list into one batch file. LoadBatch reads a batch
 * file and hands each valid document to this instance, to the sibling or to both, with
 * notifications suspended on both sides while it works.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Mirilix;
using Mirilix.Core.Utilities.Eventing;
using DradeZa;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows.Support;
using Mirilix.Windows.Support.DocumentManagement;
using Mirilix.Windows.DMS;

namespace Mirilix.Windows.Dialogs.PagesManagement
{
    /// <summary>
    /// Add files or documents to the included docs member for batch operations
    /// </summary>

    public class DualFileSelectorViewModel : FileSelectorViewModel
    {
        /// <summary>
        /// The base batch load and save options are turned off; batches go through SaveDualBatch
        /// and LoadDualBatch instead.
        /// </summary>
        public DualFileSelectorViewModel(PageRangeFlags pAllowedPageRanges, BatchOperationEnu pBatchOperation, IWinDMSManager dmsManager, string pWindowTitle = "", Documents pTempDocuments = null, bool pEditFiles = true) :
            base(null, 0, null, pAllowedPageRanges, pBatchOperation, dmsManager, pWindowTitle, pTempDocuments, null, pEditFiles, wpfBasedUI: false, allowRestrictedTasks: false)
        {
            ShowLoadBatch = false;
            ShowSaveBatch = false;
        }

        /// <summary>
        /// Set only through SetSiblingViewModel; while it is null, the sibling steps in
        /// DocumentAlreadyAdded, SaveBatch, LoadBatch's notification calls and the command refresh
        /// are skipped.
        /// </summary>
        public DualFileSelectorViewModel SiblingViewModel
        {
            get; private set;
        }
                
        /// <summary>
        /// The sibling's duplicate check reads this list, so a change here is pushed to the
        /// sibling's AddOpenFilesCommand so it can re-query its can-execute test.
        /// </summary>
        protected override void DocItems_CollectionChanged(object pSender, System.Collections.Specialized.NotifyCollectionChangedEventArgs pEvent)
        {
            base.DocItems_CollectionChanged(pSender, pEvent);

            if ((pEvent.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
                    || (pEvent.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
                    || (pEvent.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset))
            {
                this.SiblingViewModel?.AddOpenFilesCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Sets only this side's link; the other instance needs its own call to see this one.
        /// </summary>
        public void SetSiblingViewModel(DualFileSelectorViewModel pSiblingViewModel)
        {
            this.SiblingViewModel = pSiblingViewModel;

        }
        
        /// <summary>
        /// Example: this list holds C:\a\plan.pdf and D:\b\plan.pdf is offered; the first two
        /// checks find no match, the third matches "plan.pdf" by name only and returns true with
        /// pShowSameFilenameError true.
        /// </summary>
        internal override bool DocumentAlreadyAdded(Document pDoc, out bool pShowSameFilenameError)
        {
            pShowSameFilenameError = false;
            bool alreadyAdded = false;

            // First check revised file collection
            foreach (PageRangeDocItemWPF item in this.DocItems)
            {
                // A match is the same Document object or the same LocalFileName ignoring case.
                if (item.Document == pDoc || 0 == String.Compare(item.FileName, pDoc.LocalFileName, true))
                {
                    alreadyAdded = true;
                    break;
                }
            }

            // Now check the new revised collection if we haven't found this doc
            if (!alreadyAdded)
            {
                // A null sibling or list makes the lifted comparison false, so this check is
                // skipped.
                if (this.SiblingViewModel?.DocItems?.Count > 0)
                {
                    foreach (PageRangeDocItemWPF item in SiblingViewModel.DocItems)
                    {
                        if (item.Document == pDoc || 0 == String.Compare(item.FileName, pDoc.LocalFileName, true))
                        {
                            alreadyAdded = true;
                            break;
                        }
                    }
                }
            }

            // Now see if this doc is in the same directory and shares the same filename as another
            // doc in the collection already. This is important as our batch operations require 
            // us to release all files before starting the operation. If two files are really the same
            // file it'll cause some confusing results.
            if (!alreadyAdded)
            {
                // Only this list is searched for a name clash, never the sibling's; the directory
                // is ignored and case does not matter.
                foreach (PageRangeDocItemWPF item in DocItems)
                {
                    if (0 == String.Compare(item.ShortFileName, Path.GetFileName(pDoc.LocalFileName), true))
                    {
                        alreadyAdded = true;
                        pShowSameFilenameError = true;
                        break;
                    }
                }
            }
            
            return alreadyAdded;
        }

        protected override void DisplayDuplicateFileAddError()
        {
            // LoadBatch shows this at most once per load, after all items have been processed.
            this.DialogService.ShowAlert(this._windowTitle, Core.Localization.CoreLoc.Translated.ErrStrBatchMatchDuplicateFilename,
                                                AlertButtons.Ok, AlertIcons.Warning);
        }

        /// <summary>
        /// Saves the *.rbb file in file access.  Must be public because we're doing dual selector
        /// as a separate path because HTML5 requires the call to SaveFileAccess be directly called
        /// from a UI event.
        /// </summary>
        /// <returns></returns>
        public async Task SaveDualBatch()
        {
            await this.SaveBatchFileAccess();
        }
        
        protected override bool SaveBatch(string pFilename)
        {
            List<IPageRangeDocItem> revisionItems = new List<IPageRangeDocItem>(this.DocItems.Count);
            List<IPageRangeDocItem> newRevisionItems = new List<IPageRangeDocItem>();

            revisionItems.AddRange(this.DocItems);
            if (this.SiblingViewModel?.DocItems?.Count > 0)
            {
                newRevisionItems.AddRange(this.SiblingViewModel.DocItems);
            }

            // The sibling's items go in first as the new revision items and this list's items
            // second; with no sibling the first list is empty.
            return Support.BatchFileHelper.SaveBatch(pFilename, newRevisionItems, revisionItems);
        }


        /// <summary>
        /// Loads a batch (*.rbb) file in File Access
        /// </summary>
        /// <returns></returns>
        public async Task LoadDualBatch()
        {
            await this.LoadBatchFileAccess();
        }

        protected override void LoadBatch(string pFilename)
        {
            // NewItems records only the items added to this side, never those handed to the
            // sibling.
            this.NewItems.Clear();
            Support.BatchFileContents pBatchFileContents = Support.BatchFileHelper.DeserializeBatchFile(pFilename, this._messageManager);
            Support.DocumentManagement.SelectedFiles selectedFiles = LoadDocsFromBatch(pBatchFileContents, true, true);
            bool foundMatch = false;
            // Both sides are suspended together, and the finally block resumes both even if an
            // item throws.
            this.SuspendNotification();
            this.SiblingViewModel?.SuspendNotification();

            try
            {
                bool dupeAlreadyAdded;

                foreach (Document validFile in selectedFiles.ValidFiles)
                {
                    // Batch entries are matched to the valid files by exact, case-sensitive file
                    // name; a file listed under both current and new revisions is offered to both
                    // sides.
                    BatchFileItem revItem = pBatchFileContents.CurrentRevisionItems.FirstOrDefault(x => x.Filename.Equals(validFile.FileName));
                    if (revItem != null)
                    {
                        // If this file is already in the list then skip otherwise add it!
                        if (!DocumentAlreadyAdded(validFile, out dupeAlreadyAdded))
                        {
                            PageRangeDocItemWPF pItem = CreatePageRangeItemFromBatchItem(validFile, revItem);
                            pItem.PropertyChanged += FileSelectorViewModel_PropertyChanged;
                            this.NewItems?.Add(pItem);
                            AddToCollection(pItem);
                        }
                        else
                        {
                            // Only a file-name clash sets foundMatch; exact duplicates are skipped
                            // without a message.
                            foundMatch |= dupeAlreadyAdded;
                        }
                    }

                    BatchFileItem newItem = pBatchFileContents.NewRevisionItems.FirstOrDefault(x => x.Filename.Equals(validFile.FileName));
                    if (newItem != null)
                    {
                        // If this file is already in the list then skip otherwise add it!
                        if (!this.SiblingViewModel.DocumentAlreadyAdded(validFile, out dupeAlreadyAdded))
                        {
                            PageRangeDocItemWPF pItem = CreatePageRangeItemFromBatchItem(validFile, newItem);
                            pItem.PropertyChanged += FileSelectorViewModel_PropertyChanged;
                            // The handler attached is this instance's, even for items placed in
                            // the sibling.
                            this.SiblingViewModel?.AddToCollection(pItem);
                        }
                        else
                        {
                            foundMatch |= dupeAlreadyAdded;
                        }
                    }
                }

                if (foundMatch)
                {
                    DisplayDuplicateFileAddError();
                }
            }
            finally
            {
                this.ResumeNotification();
                this.SiblingViewModel?.ResumeNotification();
            }

            // Runs after notifications have resumed on both sides.
            AddSkippedHelper(selectedFiles);
        }

        /// <summary>
        /// Gathers every item with no pages from both lists, each mapped to the same message, and
        /// shows a summary when there is any. The result is true when no such item exists or when
        /// the user continues and both lists still have an item with pages.
        /// </summary>
        public override bool CheckAndDisplayZeroPageFiles()
        {
            Dictionary<string, string> filesWithNoPages = new Dictionary<string, string>();

            foreach (IPageRangeDocItem item in DocItems)
            {
                if (item.Pages.Count == 0)
                {
                    filesWithNoPages.Add(item.FileName, Core.Localization.CoreLoc.Translated.StrThereAreNoPagesToOperate);
                }
            }

            foreach (IPageRangeDocItem item in this.SiblingViewModel.DocItems)
            {
                if (item.Pages.Count == 0)
                {
                    filesWithNoPages.Add(item.FileName, Core.Localization.CoreLoc.Translated.StrThereAreNoPagesToOperate);
                }
            }

            if (filesWithNoPages.Count > 0)
            {
                // Example: this list has two items, one with pages, and the sibling has one item
                // with no pages; canContinue is false, so the summary is shown and the method
                // returns false whatever the user picks.
                bool canContinue = DocItems.Any((docItem) => docItem.Pages.Any()) && 
                                   SiblingViewModel.DocItems.Any((docItem) => docItem.Pages.Any());
                DialogBatchErrorSummaryViewModel dialogbatchErrSummaryViewModel = new DialogBatchErrorSummaryViewModel(filesWithNoPages, this._windowTitle, false, this._dmsManager, canContinue);

                if (this.DialogService.ShowModal(dialogbatchErrSummaryViewModel) == Core.Utilities.GUI.BBDialogResult.Cancel || !canContinue)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
