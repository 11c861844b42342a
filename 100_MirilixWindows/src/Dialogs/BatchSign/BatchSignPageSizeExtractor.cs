/*
 * Groups the pages chosen for batch signing by page size, rebuilding the shared state model's
 * preview items while a progress dialog runs. ExtractPageSizes stores the document list, attaches
 * DoExtractPageSizes and ProgressCancel to the progress view model, runs it and detaches both.
 * DoExtractPageSizes puts each selected page into the preview group with the same width and
 * height, or opens a new group. It then copies signature, seal and date positions from an earlier
 * group whose pages all reappear. ExtractPageSizes reports false if the cancel flag is set.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.GUI;
using DradeZa;
using Mirilix.Framework.Support.Units;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Mirilix.Windows.Dialogs.BatchSign
{
    public class BatchSignPageSizeExtractor
    {
        private readonly IBatchSignStateModel _stateModel;
        private readonly UnitsManager _unitsManager;
        private IEnumerable<IPageRangeDocItem> _documents;
        /// <summary>
        /// Set by ProgressCancel and checked before each document and each page, so the loops stop
        /// early.
        /// </summary>
        private bool _bUserProgressCancel = false;
        public BatchSignPageSizeExtractor(IBatchSignStateModel pStateModel, UnitsManager pUnitsManager)
        {
            _stateModel = pStateModel;
            _unitsManager = pUnitsManager;
        }

        public bool ExtractPageSizes(ICollection<IPageRangeDocItem> documents)
        {
            _documents = documents;
            DialogProgressViewModel vmDialogProgress = new DialogProgressViewModel(Mirilix.Framework.Redline.Core.Container.Title, true);
            vmDialogProgress.OnProgressProcess += DoExtractPageSizes;
            vmDialogProgress.OnProgressCancel += ProgressCancel;
            vmDialogProgress.RunProgressTask();
            // Detaching the handlers after the task returns leaves the progress view model with no
            // references to this extractor.
            CleanUpProgress(vmDialogProgress);

            // A user cancel returns false whatever Result holds; otherwise only an OK result
            // counts as success.
            if (_bUserProgressCancel)
                return false;

            return vmDialogProgress.Result == Core.Utilities.GUI.BBDialogResult.OK;
        }

        private void DoExtractPageSizes(DialogProgressViewModel pDialogProgress)
        {
            Page page;
            var existingItems = new List<BatchSignPreviewItem>();
            // The old groups are copied before the shared list is cleared, so their positions can
            // still be matched afterwards.
            existingItems.AddRange(_stateModel.PreviewItems);
            _stateModel.PreviewItems.Clear();
            int i = 0;
            foreach (var iitemdoc in _documents)
            {
                if (_bUserProgressCancel)
                    break;
                // Progress is the share of documents already started: with four documents it reads
                // 0, 25, 50 and 75.
                pDialogProgress.Progress = (i++ * 100.0) / _documents.Count();
                pDialogProgress.Message = string.Format(CoreLoc.Translated.StrRead, Path.GetFileName(iitemdoc.Document.FileName));
                foreach (int pagenum in iitemdoc.Pages)
                {
                    if (_bUserProgressCancel)
                        break;
                    page = iitemdoc.Document.Pages[pagenum];
                    // Sizes are compared with exact float equality, so a 612 x 792 page and a
                    // 612.0001 x 792 page go into separate groups.
                    var existingItem = _stateModel.PreviewItems.FirstOrDefault(x => page.Width == x.PageWidth && page.Height == x.PageHeight);
                    if (existingItem != null)
                    {
                        existingItem.Pages.Add(page);
                    }
                    else
                    {
                        var pages = new List<Page>() { page };
                        _stateModel.PreviewItems.Add(new BatchSignPreviewItem(page.Width, page.Height, pages, _unitsManager));
                    }
                }
            }

            foreach (var previewItem in _stateModel.PreviewItems)
            {
                var existing = existingItems.FirstOrDefault(x => (previewItem.PageWidth == x.PageWidth && previewItem.PageHeight == x.PageHeight));
                //see if we have the exact same set that was there before, if so, there must have been coordinates set on this page. 
                var diff = existing?.Pages.Intersect(previewItem.Pages);
                // Positions are kept only when every page of the old group is in the new one. Old
                // {A,B} against new {A,B,C} intersects to 2 of 2 and keeps them. Old {A,B,C}
                // against new {A,B} gives 2 of 3 and leaves them unset.
                if (diff != null && diff.Count() == existing.Pages.Count)
                {
                    previewItem.SealPos = existing.SealPos;
                    previewItem.SignaturePos = existing.SignaturePos;
                    previewItem.DatePos = existing.DatePos;
                }
            }
        }

        private void CleanUpProgress(DialogProgressViewModel pDialogProgress)
        {
            pDialogProgress.OnProgressProcess -= DoExtractPageSizes;
            pDialogProgress.OnProgressCancel -= ProgressCancel;
        }

        private void ProgressCancel(DialogProgressViewModel pDialogProgress)
        {
            _bUserProgressCancel = true;
        }
    }
}
