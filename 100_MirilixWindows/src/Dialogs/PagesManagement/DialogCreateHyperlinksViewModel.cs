/*
 * View model for the dialog that turns URL text on the selected pages into hyperlink annotations.
 * OnOkExecute validates the page range and starts the progress dialog, which calls
 * ProcessCreateHyperlinks. That method handles each document either as a batch annotation edit,
 * when it is the active document, or as a content transaction otherwise. A cancellation token,
 * created fresh for each run, stops the page loop. After the run the user is told how many links
 * were created and the affected views are refreshed.
 */
using DradeZa;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Core.Utilities.GraphicsUtil;
using System;
using DradeZa.Fonts;
using DradeZa.Util;
using System.Windows.Forms;
using DradeZa.Annotations;
using Mirilix.Revu.ViewModel.Core;
using System.Windows;
using System.Threading;
using Mirilix.Core.Utilities;
using Mirilix.Framework.Dialogs;

namespace Mirilix.Windows.Dialogs.PagesManagement
{
    using Redline = Mirilix.Framework.Redline;

    public class DialogCreateHyperlinksViewModel : WindowViewModel
    {
        private const string KEY_CREATE_HYPERLINKS_MULTI_MOD_MSG = "CreateHyperlinksFromURLsMuiltiModMsg";

        private DialogProgressViewModel m_oDialogProgress;
        private bool m_bSuccess = false;
        private float m_fFactor = 0.0f;
        private int m_iCounter = 0;
        /// <summary>
        /// Created in OnOkExecute just before the run. ProgressCancel and
        /// ApplyCreateHyperlinksFromURLs both rely on it existing.
        /// </summary>
        private CancellationTokenSource m_oCancellationTokenSource;

        public PageRangeViewModel CurrentPageRangeViewModel { get; private set; }

        public DialogCreateHyperlinksViewModel(Document pActiveDocument, int pActivePage, List<int> pSelectedPages, IShowMessage messageManager, Mirilix.Windows.DMS.IWinDMSManager dmsManager)
        {
            this.CurrentPageRangeViewModel = new PageRangeViewModel(true, pActiveDocument, pActivePage, pSelectedPages, 
                Mirilix.Types.Core.Enums.RangeGroups.Default, dmsManager);
            this.CurrentPageRangeViewModel.RequiresSave = true;

            this.m_oDialogProgress = new DialogProgressViewModel(CoreLoc.Translated.StrCreatingHyperlinks, true);
            this.m_oDialogProgress.OnProgressProcess += this.ProcessCreateHyperlinks;
            this.m_oDialogProgress.OnProgressCancel += this.OnProgressCancel;
            _messageManager = messageManager;
        }

        private void ProcessCreateHyperlinks(DialogProgressViewModel pDialogProgress)
        {
            this.ProcessCreateHyperlinks();
        }

        private void OnProgressCancel(DialogProgressViewModel pDialogProgress)
        {
            this.ProgressCancel();
        }

        private void CleanUpProgress(DialogProgressViewModel pDialogProgress)
        {
            pDialogProgress.OnProgressProcess -= this.ProcessCreateHyperlinks;
            pDialogProgress.OnProgressCancel -= this.OnProgressCancel;
        }

        public override string Title => CoreLoc.Translated.StrCreateHyperlinksFromURLs;

        /// <summary>
        /// Only counts from documents whose run succeeded are added. OnOkExecute reads the total to
        /// pick the summary message.
        /// </summary>
        private int m_iTotalProcessed = 0;
        /// <summary>
        /// Template link data passed to each page's CreateHyperlinks. It is static and filled by
        /// the window's constructor through TempLink.
        /// </summary>
        private static string s_sTempLink;
        private readonly IShowMessage _messageManager;

        private void ProcessCreateHyperlinks()
        {
            foreach (var pageRangeDocItem in this.CurrentPageRangeViewModel.DocItemList)
            {
                if (pageRangeDocItem.Pages.Count == 0)
                    continue;

                var document = pageRangeDocItem.Document;
                var pages = pageRangeDocItem.Pages;

                // The active document's changes go through the batch annotation manager, while
                // other documents use a plain transaction with a content rebuild. Each path is
                // then closed in the matching way in the finally block.
                var documentIsCurrentlyActive = document == Redline.Core.ActiveDocument;

                if (documentIsCurrentlyActive)
                {
                    Redline.Core.BatchAnnotationManager.Begin(document, CoreLoc.Translated.StrCreateHyperlinksFromURLs, null);
                }
                else
                {
                    document.TransactionStart(CoreLoc.Translated.StrCreateHyperlinksFromURLs, DocTransRebuildEnum.Content);
                }

                try
                {
                    // Reset first so that an unexpected failure leaves it false, which makes the
                    // finally block cancel the batch or transaction.
                    this.m_bSuccess = false;
                    this.m_bSuccess = ApplyCreateHyperlinksFromURLs(document, this.ProgressPageUpdate, pages, 
                        this.m_oCancellationTokenSource.Token, out var itemCount);

                    if (this.m_bSuccess)
                    {
                        this.m_iTotalProcessed += itemCount;
                    }
                }
                finally
                {  
                    if (documentIsCurrentlyActive)
                    {
                        if (m_bSuccess)
                            Redline.Core.BatchAnnotationManager.End(document);
                        else
                            Redline.Core.BatchAnnotationManager.Cancel(document);
                    }
                    else
                    {
                        if (this.m_bSuccess)
                        {
                            document.TransactionEnd();
                        }
                        else
                        {
                            document.TransactionCancelInvoke(Redline.Core.GetInvoker(), true);
                        }
                    }
                }

                // The first failed or cancelled document stops the loop, and any remaining
                // documents are not processed.
                if (!this.m_bSuccess)
                    break;
            }
        }

        /// <summary>
        /// Returns false for a null document, on cancellation, or when an exception occurs. In that
        /// last case the error is reported, shown to the user and swallowed. pCount sums the links
        /// created on every visited page.
        /// </summary>
        private bool ApplyCreateHyperlinksFromURLs(Document pDoc, Handler pProgressPageUpdate, List<int> pPages, CancellationToken cancel, out int pCount)
        {
            pCount = 0;
            try
            {
                if (pDoc == null)
                    return false;

                for (int pageIndex = 0; pageIndex < pPages.Count; pageIndex++)
                {
                    if (cancel.IsCancellationRequested)
                        break;

                    Page page = pDoc.DocCatalog.Pages[pPages[pageIndex]];

                    // Protects the page's text while it is read. Both exit paths clear the
                    // protection by passing null.
                    Redline.Core.PageManager.ProtectTextPage(page);

                    // Remembered so that text loaded only for this pass is unloaded again, while
                    // text that was already loaded stays in memory.
                    bool textWasLoaded = page.IsTextLoaded;

                    var textData = page.TextData;

                    if (textData != null)
                    {
                        pCount += textData.CreateHyperlinks(s_sTempLink);

                        if (!textWasLoaded)
                            page.UnloadText();
                    }

                    pProgressPageUpdate();
                }

                Redline.Core.PageManager.ProtectTextPage(null);

                return !cancel.IsCancellationRequested;
            }
            catch (Exception ex)
            {
                Redline.Core.PageManager.ProtectTextPage(null);
                DradeZa.Util.PDFUtil.Report.Err(ex);
                _messageManager.DoErrorMessage(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Progress moves from 0 to 1 over all pages of all documents. For 10 pages each call adds
        /// 0.1.
        /// </summary>
        private void ProgressPageUpdate()
        {
            this.m_iCounter++;
            this.m_oDialogProgress.Progress = this.m_iCounter * this.m_fFactor;
        }

        public static string TempLink
        {
            set { s_sTempLink = value; }
        }

        #region UI methods

        /// <summary>
        /// Signals the token checked before each page. m_bSuccess is cleared so the document in
        /// progress is rolled back.
        /// </summary>
        public void ProgressCancel()
        {
            this.m_oCancellationTokenSource.Cancel();
            this.m_bSuccess = false;
        }

        #endregion

        #region RunProcess
        /// <summary>
        /// Total number of selected pages across every document in the range. It is recomputed on
        /// each read.
        /// </summary>
        public int PageCount
        {
            get
            {
                int pageCount = 0;

                foreach (var pageRangeDocItem in this.CurrentPageRangeViewModel.DocItemList)
                {
                    pageCount += pageRangeDocItem.Pages.Count;
                }

                return pageCount;
            }
        }

        #endregion

        /// <summary>
        /// Validation, the optional confirmation for temporary documents, and initialization each
        /// abort without closing the dialog. Once processing has run, the dialog closes even if the
        /// run failed or was cancelled.
        /// </summary>
        protected override void OnOkExecute(object arg)
        {
            if (!CurrentPageRangeViewModel.ValidateNonZeroPagesSingleDoc(Title))
                return;

            if (CurrentPageRangeViewModel.TmpDocuments.Count > 0
                && Redline.Core.DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.OK_Cancel, DialogMessage.DialogMessageEnum.Msg, CoreLoc.Translated.StrAreYouSureModAndSave, KEY_CREATE_HYPERLINKS_MULTI_MOD_MSG) != DialogResult.OK)
                return;

            if (!CurrentPageRangeViewModel.RunProcessInit())
                return;

            // Prepare for process run
            this.m_bSuccess = false;
            // Uses the total of every document's pages, so the progress reaches 1 only after the
            // last page of the last document.
            this.m_fFactor = 1.0f / this.PageCount;
            this.m_iCounter = 0;
            this.m_oCancellationTokenSource = new CancellationTokenSource();

            this.m_oDialogProgress.RunProgressTask(progressOnly: false);
            var documents = this.CurrentPageRangeViewModel.DocItemList.Select(prdi => prdi.Document);

            this.CleanUpProgress(this.m_oDialogProgress);
            this.CurrentPageRangeViewModel.CleanUp(PageRangeViewModel.DlgResult.OK);

            if (this.m_bSuccess)
            {
                // Shown only after a successful run. The total picks the message: none, exactly
                // one, or a formatted count such as 3.
                switch (this.m_iTotalProcessed)
                {
                    case 0: _messageManager.DoMessage(CoreLoc.Translated.StrNoHyperlinksWereFound); break;
                    case 1: _messageManager.DoMessage(CoreLoc.Translated.StrOneHyperlinkWasFound); break;
                    default: _messageManager.DoMessage(string.Format(CoreLoc.Translated.StrNHyperlinksWereCreated, this.m_iTotalProcessed.ToString())); break;
                }
            }

            ((IRefreshView)Redline.Core).DoViewRefresh(documents, Mirilix.Core.Utilities.GraphicsUtil.RefreshFlags.RefreshAndLayout);

            base.OnOkExecute(arg);
        }
    }
}
