/*
 * Drives a page replacement from a dialog. The constructor opens the replacement file, checks that
 * it permits assembly and loads the content-only preference; any failure is recorded in the
 * descriptor's InitError. Once the two page-range lists are filled, ExecuteReplacePages validates
 * them and runs DocumentPageReplacer on a background task whose progress flows into
 * ProgressViewModel. The cancel command cancels the shared token. On success without cancellation,
 * the task closes the opened file, saves the preference and marks the dialog finished.
 */
using Mirilix.Core.Application.DocumentManipulation;
using Mirilix.Core.Application.ViewModel;
using Mirilix.Core.Framework.DocumentView;
using DradeZa;
using static DradeZa.APreferences;
using DradeZa.Util;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Mirilix.Core.Application
{
    public class ReplacePagesViewModel : BaseViewModel
    {
        /// <summary>
        /// The result of construction and of validation; None means the replacement can go ahead.
        /// </summary>
        public enum ReplacePagesErrorEnu
        {
            None,
            InvalidPageRange,
            ReplaceContentPagesDontMatch,
            InvalidDocSecurity,
            UnableToOpenDocument
        }

        private ReplacePagesDescriptor _descriptor;

        /// <summary>
        /// Read from and written back to a stored preference; when true, validation also demands
        /// equal page counts.
        /// </summary>
        public bool ReplacePageContentOnly { get; set; }

        public Document CurrentDoc { get; private set; }

        /// <summary>
        /// ValidatePages reads only the first and last entries, as zero-based indices into
        /// CurrentDoc; entries between them aren't checked.
        /// </summary>
        public List<int> CurrentDocPageRange { get; set; }

        public Document NewDoc { get; private set; }

        public List<int> NewDocPageRange { get; set; }

        public ProgressDialogViewModel ProgressViewModel { get; set; }

        /// <summary>
        /// Shared by the progress dialog's cancel command and the background replacement.
        /// </summary>
        public CancellationTokenSource CancellationTokenSource { get; private set; }

        public Task ReplacePagesTask { get; private set; }

        public ReplacePagesViewModel(ReplacePagesDescriptor pDescriptor)
        {
            _descriptor = pDescriptor;
            CurrentDocPageRange = new List<int>();
            NewDocPageRange = new List<int>();
            ProgressViewModel = new ProgressDialogViewModel
            {
                CancelPressedProgressDialogCommand = new Mirilix.Core.Framework.RelayCommand(CancelReplacePages, (object obj) => true, CommandManager),
                Message = Properties.Resources.StrReplacePages
            };
            CancellationTokenSource = new CancellationTokenSource();
            CurrentDoc = _descriptor.ActiveDocument;
            try
            {
                // When opening fails, the constructor returns early, leaving NewDoc null and the
                // preference unread.
                NewDoc = _descriptor.Documents.Open(_descriptor.FileToReplaceWith, true, out var _);
            }
            catch (Exception pException)
            {
                PDFUtil.Report.Err(pException);
                pDescriptor.InitError = ReplacePagesErrorEnu.UnableToOpenDocument;
                return;
            }
            // A secured file must permit assembly; otherwise the error is recorded and the
            // preference isn't loaded.
            if (NewDoc.SecurityEnabled && !NewDoc.DocSecurityFlags.CanAssembleDocument)
            {
                pDescriptor.InitError = ReplacePagesErrorEnu.InvalidDocSecurity;
            }
            else
            {
                ReadPreferences();
            }
        }

        private void ReadPreferences()
        {
            ReplacePageContentOnly = Keg.DocReplacePagesContentOnly;
        }

        private void WritePreferences()
        {
            Keg.DocReplacePagesContentOnly = ReplacePageContentOnly;
        }

        public ReplacePagesErrorEnu ExecuteReplacePages()
        {
            ReplacePagesErrorEnu replacePagesErrorEnu = ValidatePages();
            if (replacePagesErrorEnu != ReplacePagesErrorEnu.None)
            {
                return replacePagesErrorEnu;
            }
            DocumentPageReplacer replacer = new DocumentPageReplacer(_descriptor.PagesChangedAction, _descriptor.GetDocumentContextFunction, CancellationTokenSource.Token, ReplacePagesProgressCallback);
            // Returns before the work finishes. If the replacement fails or is cancelled, NewDoc
            // stays open, the preference isn't written and Finished stays false.
            ReplacePagesTask = Task.Run(delegate
            {
                // shouldProtectTags is left at its default of false, so this path never carries
                // tags over.
                bool pagesReplaced = replacer.ReplacePages(CurrentDoc, CurrentDocPageRange, NewDoc, NewDocPageRange, ReplacePageContentOnly, 100002);
                if (pagesReplaced && !CancellationTokenSource.IsCancellationRequested)
                {
                    _descriptor.Documents.Close(NewDoc, false);
                    WritePreferences();
                    ProgressViewModel.Finished = true;
                }
            });
            return ReplacePagesErrorEnu.None;
        }

        /// <summary>
        /// Runs on the background task's thread, setting the message and then the progress.
        /// </summary>
        private void ReplacePagesProgressCallback(float pProgress, string pMessage)
        {
            ProgressViewModel.Message = pMessage;
            ProgressViewModel.Increment = pProgress;
        }

        private void CancelReplacePages(object sender)
        {
            CancellationTokenSource.Cancel();
        }

        /// <summary>
        /// Example: CurrentDocPageRange [2, 3, 4] in a 10-page document and NewDocPageRange [0, 1]
        /// pass the bounds and order checks. In content-only mode, 3 against 2 pages gives
        /// ReplaceContentPagesDontMatch. An empty list yields -1, which fails the bounds check as
        /// InvalidPageRange.
        /// </summary>
        public ReplacePagesErrorEnu ValidatePages()
        {
            bool isValid = true;
            int currentFirstPage = (AreTherePagesToAdd(CurrentDocPageRange) ? CurrentDocPageRange[0] : (-1));
            int currentLastPage = (AreTherePagesToAdd(CurrentDocPageRange) ? CurrentDocPageRange[CurrentDocPageRange.Count - 1] : (-1));
            int newFirstPage = (AreTherePagesToAdd(NewDocPageRange) ? NewDocPageRange[0] : (-1));
            int newLastPage = (AreTherePagesToAdd(NewDocPageRange) ? NewDocPageRange[NewDocPageRange.Count - 1] : (-1));
            isValid &= IsRangeWithinBounds(currentFirstPage, currentLastPage, CurrentDoc.Pages.Count) && IsRangeWithinBounds(newFirstPage, newLastPage, NewDoc.Pages.Count);
            isValid &= ValidPageRange(currentFirstPage, currentLastPage) && ValidPageRange(newFirstPage, newLastPage);
            if (!isValid)
            {
                return ReplacePagesErrorEnu.InvalidPageRange;
            }
            isValid &= CheckPageCountEqualIfReplacingPageContent();
            if (!isValid)
            {
                return ReplacePagesErrorEnu.ReplaceContentPagesDontMatch;
            }
            return ReplacePagesErrorEnu.None;
        }

        /// <summary>
        /// A negative first index, including an empty list's -1, fails. The first index's upper
        /// bound follows from ValidPageRange, since first &lt;= last &lt; count.
        /// </summary>
        private bool IsRangeWithinBounds(int pFirst, int pLast, int pNumPages)
        {
            if (pFirst >= 0)
            {
                return pLast < pNumPages;
            }
            return false;
        }

        private bool ValidPageRange(int pFirst, int pLast)
        {
            return pFirst <= pLast;
        }

        private bool AreTherePagesToAdd(List<int> pPageList)
        {
            return pPageList.Count > 0;
        }

        private bool CheckPageCountEqualIfReplacingPageContent()
        {
            if (ReplacePageContentOnly)
            {
                return CurrentDocPageRange.Count == NewDocPageRange.Count;
            }
            return true;
        }
    }
}
