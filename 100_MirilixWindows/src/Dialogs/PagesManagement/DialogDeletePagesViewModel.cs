/*
 * Backs the delete pages dialog, in which a page range view model selects pages of the current
 * document. OK stays disabled while the selection covers every page, and it re-evaluates whenever
 * the range changes. On OK, the range is validated and a document transaction is opened, then the
 * deletion runs on a background task while a modal progress dialog shows. An exception cancels the
 * transaction and reports the failed pages; per-page errors returned without an exception are
 * reported after the progress dialog closes. Cleanup and the base OK then run on the main thread
 * in both cases.
 */
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Collections;
using DradeZa;
using Mirilix.Revu.ViewModel.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Mirilix.Revu.ViewModel.Core.Progress;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows.DMS;
using static Mirilix.Windows.Revu;

namespace Mirilix.Windows.Dialogs.PagesManagement
{
    public class DialogDeletePagesViewModel : WindowViewModel
    {
        public PageRangeViewModel CurrentPageRangeViewModel { get; private set; }

        public DialogDeletePagesViewModel(Document pActiveDocument, int pActivePage, List<int> pSelectedPages, IWinDMSManager dmsManager)
        {
            // With no selection passed, the active page alone becomes the selection, so the range
            // view model always receives a list.
            if (pSelectedPages == null)
            {
                pSelectedPages = new List<int>();
                pSelectedPages.Add(pActivePage);
            }

            CurrentPageRangeViewModel = new PageRangeViewModel(true, pActiveDocument, pActivePage, pSelectedPages, RangeGroups.DefaultMinusAll, dmsManager);
            // Range changes re-query OnOkCanExecute, so the all-pages guard follows the current
            // selection.
            CurrentPageRangeViewModel.SelectedPageRangeChanged += OnSelectedPageRangeChanged;
        }

        public override string Title
        {
            get
            {
                return CoreLoc.Translated.StrDeletePages;
            }
        }

        protected override void OnOkExecute(object arg)
        {
            CurrentPageRangeViewModel.UpdateSelectedPagesTextLeaving(); // validate the UI
            // If validation or RunProcessInit fails, the method returns without calling base OK,
            // so the dialog stays open.
            if (!CurrentPageRangeViewModel.ValidateNonZeroPagesSingleDoc(Title))
            {
                return;
            }
            if (!CurrentPageRangeViewModel.RunProcessInit())
            {
                return;
            }

            var doc = CurrentPageRangeViewModel.CurrentDocItem.Document;

            // The transaction opens on the calling thread; inside the task it is either ended on
            // success or cancelled in the catch block.
            doc.TransactionStart(CoreLoc.Translated.StrDeletePages, DocTransRebuildEnum.Rebuild);

            // DeletePages assigns this list through its out parameter, and it stays this empty
            // list if the call throws before assigning it.
            var pagesWithError = new List<int>();
            var progressViewModel = new ProgressViewModel(CoreLoc.Translated.StrDeletePages);
            // Cancellation is turned off, so the progress dialog offers no way to stop the
            // deletion.
            progressViewModel.CanCancel = false;

            Task.Run(() =>
            {
                try
                {
                    // The task runs off the UI thread, so showing the dialog and every progress
                    // update below are marshalled with BeginInvoke.
                    MainThreadInvoker.BeginInvoke(() =>
                    {
                        DialogService.ShowModal(progressViewModel);
                    });

                    var pages = CurrentPageRangeViewModel.CurrentDocItem.Pages;

                    Application.DeletePages(doc, pages, out pagesWithError, false, false, false, progress =>
                        MainThreadInvoker.BeginInvoke(() =>
                        {
                            progressViewModel.Progress = progress;
                        }));

                    // Measurements that reference the "Page Index" column are updated before
                    // TransactionEnd, so they belong to the same transaction as the deletion.
                    MeasurementHelpers.UpdateMeasurementsThatReferenceColumn(doc, "Page Index");
                    
                    doc.TransactionEnd();
                }
                catch (Exception ex)
                {
                    
                    doc.TransactionCancel(true);
                    // revert the operation so we can report the failure reasons before stopping the document update
                    var fileName = Path.GetFileName(CurrentPageRangeViewModel.CurrentDocItem.Document.FileName);

                    PagesErrorHelpers.LogDeletePagesError(pagesWithError, ex, fileName, CurrentPageRangeViewModel.SelectedPageRange);
                    PagesErrorHelpers.ShowDeletePagesError(pagesWithError);
                    // Clearing the list after reporting stops the check below from reporting the
                    // same pages a second time.
                    pagesWithError.Clear();
                }
                finally
                {
                    // The progress dialog closes on success and on failure alike.
                    progressViewModel.CloseProgress();
                }

                // A non-empty list here means DeletePages finished but some pages failed; it is
                // logged with a null exception.
                if (!pagesWithError.IsNullOrEmpty())
                {
                    var fileName = Path.GetFileName(CurrentPageRangeViewModel.CurrentDocItem.Document.FileName);
                    PagesErrorHelpers.LogDeletePagesError(pagesWithError, null, fileName, CurrentPageRangeViewModel.SelectedPageRange);
                    PagesErrorHelpers.ShowDeletePagesError(pagesWithError);
                }

                // This runs after success or failure, so the dialog always closes once the task
                // ends.
                MainThreadInvoker.BeginInvoke(() =>
                {
                    CurrentPageRangeViewModel.CleanUp(PageRangeViewModel.DlgResult.OK);
                    base.OnOkExecute(arg);
                });
            });
        }

        protected override bool OnOkCanExecute(object arg)
        {
            var doc = CurrentPageRangeViewModel.CurrentDocItem.Document;

            // don't allow them to remove all pages in the document
            if (CurrentPageRangeViewModel.CurrentDocItem.Pages.Count >= doc.DocCatalog.Pages.Count)
            {
                return false;
            }
            return true;
        }

        protected override void OnCancelExecute(object arg)
        {
            CurrentPageRangeViewModel.CleanUp(PageRangeViewModel.DlgResult.Cancel);
            // RunProcessInit is called again after cleanup on cancel, and its result is ignored
            // here.
            CurrentPageRangeViewModel.RunProcessInit();
            base.OnCancelExecute(arg);
        }

        private void OnSelectedPageRangeChanged()
        {
            OkCommand.RaiseCanExecuteChanged();
        }
    }
}
