using System.Collections.Generic;
using System.IO;
using System.Linq;

using DradeZa;

using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Framework.Printing;
using Mirilix.Revu.ViewModel.Core;

namespace Mirilix.Windows.Dialogs.PagesManagement
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// Scans pages and inserts them into a document before or after the first page, the last page
    /// or a page the user names; the scan and insert run under a progress dialog.
    /// </summary>
    public class InsertFromScannerViewModel : WindowViewModel
    {
        /// <summary>
        /// Lets the progress handler skip progress raised by other operations.
        /// </summary>
        private static readonly int ProgressId = UniqueID.Get();

        private Document _document;
        private int _pageNumber;
        private bool _insertFirst;
        private bool _insertLast;
        private bool _insertAtPage;
        private bool _insertBefore;
        private int _insertIndex;
        private bool _inserted;
        private DialogProgressViewModel _progress;

        public override string Title => CoreLoc.Translated.StrInsertPagesFromScanner;

        /// <summary>
        /// Picks the document and the page the choice starts on: a negative index starts on the
        /// first page, one past the last page on the last page.
        /// </summary>
        public bool Init(Document pDocument, int pPageIndex)
        {
            if (pDocument == null)
            {
                return false;
            }

            _document = pDocument;
            int pageCount = PageCount;
            if (pPageIndex < 0)
            {
                _insertFirst = true;
                _pageNumber = 1;
            }
            else if (pPageIndex >= pageCount)
            {
                _insertLast = true;
                _pageNumber = pageCount;
            }
            else
            {
                _insertAtPage = true;
                _pageNumber = pPageIndex + 1;
            }

            _insertBefore = false;
            return true;
        }

        public int PageCount => _document?.DocCatalog.Pages.Count ?? 0;

        public string PagesOf => CoreLoc.Translated.StrOf + " " + PageCount;

        public string LocationTitle => string.Format(CoreLoc.Translated.StrInto, Path.GetFileName(_document?.FileName ?? string.Empty));

        public IReadOnlyList<string> Locations { get; } = new List<string> { CoreLoc.Translated.StrAfter, CoreLoc.Translated.StrBefore };

        /// <summary>
        /// 0 inserts after the chosen page, 1 before it.
        /// </summary>
        public int SelectedLocationIndex
        {
            get { return _insertBefore ? 1 : 0; }
            set
            {
                _insertBefore = value >= 1;
                RaisePropertyChanged(nameof(SelectedLocationIndex));
            }
        }

        public bool InsertFirst
        {
            get { return _insertFirst; }
            set { SetPosition(ref _insertFirst, value, nameof(InsertFirst)); }
        }

        public bool InsertLast
        {
            get { return _insertLast; }
            set { SetPosition(ref _insertLast, value, nameof(InsertLast)); }
        }

        public bool InsertAtPage
        {
            get { return _insertAtPage; }
            set { SetPosition(ref _insertAtPage, value, nameof(InsertAtPage)); }
        }

        /// <summary>
        /// The page (from 1) the pages go before or after; a number outside the document keeps
        /// the previous one.
        /// </summary>
        public int PageNumber
        {
            get { return _pageNumber; }
            set
            {
                if (value > 0 && value <= PageCount)
                {
                    _pageNumber = value;
                }
                RaisePropertyChanged(nameof(PageNumber));
            }
        }

        protected override void OnOkExecute(object arg)
        {
            int pageNumber = _insertFirst ? 1 : _insertLast ? PageCount : _pageNumber;
            _insertIndex = _insertBefore ? pageNumber - 1 : pageNumber;
            _inserted = false;

            _progress = new DialogProgressViewModel(CoreLoc.Translated.StrInsertPagesFromScanner, true, 0, 100);
            _progress.Message = CoreLoc.Translated.StrInsertingPages;
            _progress.OnProgressProcess += ScanAndInsert;
            _progress.OnProgressCancel += ProgressCancel;
            Redline.Core.Documents.OnProgressDoc += DocumentProgress;
            try
            {
                _progress.RunProgressTask(false);
            }
            finally
            {
                Redline.Core.Documents.OnProgressDoc -= DocumentProgress;
                _progress.OnProgressProcess -= ScanAndInsert;
                _progress.OnProgressCancel -= ProgressCancel;
                _progress = null;
            }

            if (_inserted)
            {
                Redline.Core.ActiveDocumentContext?.SetPage(_insertIndex, true);
                base.OnOkExecute(arg);
            }
            else
            {
                RequestClose(BBDialogResult.Cancel);
            }

            _document = null;
        }

        private void SetPosition(ref bool pField, bool pValue, string pName)
        {
            if (pField != pValue)
            {
                pField = pValue;
                RaisePropertyChanged(pName);
            }
        }

        /// <summary>
        /// One transaction, ended only when the scanned pages were inserted; a scan that gives no
        /// document, a position outside the document or a throw cancels it.
        /// </summary>
        private void ScanAndInsert(DialogProgressViewModel pDialogProgress)
        {
            Document document = _document;
            document.TransactionStart(CoreLoc.Translated.StrInsertPagesFromScanner, DocTransRebuildEnum.DocTransRebuildPages, null);
            try
            {
                _inserted = false;
                Document scanned = ScanToPDF.ScanWait(false);
                if (scanned != null)
                {
                    if (_insertIndex >= 0 && _insertIndex <= document.DocCatalog.Pages.Count)
                    {
                        List<int> pages = Enumerable.Range(0, scanned.DocCatalog.Pages.Count).ToList();
                        _inserted = document.DocCatalog.Pages.Insert(_insertIndex, scanned, pages, false, false, false, false, false, ProgressId);
                    }
                    scanned.Documents.Close(scanned, false);
                }
            }
            finally
            {
                if (_inserted)
                {
                    document.TransactionEnd();
                }
                else
                {
                    document.TransactionCancelInvoke(Redline.Core.GetInvoker(), true);
                }
            }
        }

        private void ProgressCancel(DialogProgressViewModel pDialogProgress)
        {
            _inserted = false;
        }

        private void DocumentProgress(Document pDocument, float pProgress, int pProgressID)
        {
            if (pProgressID == ProgressId && _progress != null)
            {
                _progress.Progress = pProgress;
            }
        }
    }
}
