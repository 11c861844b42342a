/*
 * Creates hyperlinks from page text on the pages chosen in the page-range dialog, running inside a
 * modal progress dialog. Init wires ProgressPageProcess, ProgressCancel and ProgressClose to the
 * progress dialog's events. Pressing OK checks the selection, asks for confirmation when
 * TmpDocuments is not empty, and then shows the progress dialog. ProgressPageProcess opens one
 * transaction per document, calls the static ApplyCreateHyperlinksFromURLs for its pages, and
 * commits or cancels from the result. The static s_Cancelled flag, set by ProgressCancel, is what
 * the page loop checks to skip the remaining pages.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Fonts.TextData;
using DradeZa.Util;

namespace Mirilix.Redline.Dialogs.PagesManagement
{
    public partial class DialogCreateHyperlinks : DialogPageManBase
    {
        /// <summary>
        /// Created in Init with Abortable set to false, and disposed in CleanUp.
        /// </summary>
        private DialogProgress m_progressDialog;
        /// <summary>
        /// Holds the result for the last document processed; DoMarkupProcess reports the link count
        /// only when it is true.
        /// </summary>
        private bool m_Success;
        /// <summary>
        /// Fraction of the bar that each page advances; with 4 pages in total it is 0.25, so the
        /// third update shows 0.75.
        /// </summary>
        private float m_ProgressPageStep;
        private int m_ProgressPageValue;
        private Page m_DocPage;
        /// <summary>
        /// Accumulates over all documents in a run and is set to zero only in the constructor.
        /// </summary>
        private int m_CreatedLinksCount;
        /// <summary>
        /// Static so the static ApplyCreateHyperlinksFromURLs can read it; DoMarkupProcess resets
        /// it to false before each run.
        /// </summary>
        private static bool s_Cancelled;

        public DialogCreateHyperlinks()
        {
            InitializeComponent();
            m_CreatedLinksCount = 0;
        }

        internal override bool Init(Redline pRedline, Document pActiveDocument, int pActivePage, List<int> pSelectedPages)
        {
            if (!base.Init(pRedline, pActiveDocument, pActivePage, pSelectedPages))
            {
                CleanUp();
                return false;
            }

            m_progressDialog = new DialogProgress();
            m_progressDialog.Abortable = false;
            m_progressDialog.OnProgressProcess += new DialogProgress.ProgressProcess(ProgressPageProcess);
            m_progressDialog.OnProgressCancel += new DialogProgress.ProgressProcess(ProgressCancel);
            m_progressDialog.OnProgressClose += new DialogProgress.ProgressProcess(ProgressClose);

            return true;
        }

        protected override void CleanUp()
        {
            if (m_progressDialog != null) m_progressDialog.Dispose();

            base.CleanUp();
        }

        /// <summary>
        /// Removes event handlers from progress bar.
        /// </summary>
        private void ProgressClose()
        {
            // Removing newly built delegates works because delegates compare by target and method,
            // so these match the handlers added in Init.
            m_progressDialog.OnProgressProcess -= new DialogProgress.ProgressProcess(ProgressPageProcess);
            m_progressDialog.OnProgressCancel -= new DialogProgress.ProgressProcess(ProgressCancel);
            m_progressDialog.OnProgressClose -= new DialogProgress.ProgressProcess(ProgressClose);
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            DoMarkupProcess();
        }

        /// <summary>
        /// creates the hyperlinks on the selected pages
        /// </summary>
        private void DoMarkupProcess()
        {
            int totalPageCount = 0;
            // Sums the selected pages over all documents, both to size the progress step and to
            // reject an empty selection.
            foreach (PageRangeDocItem doc in DocItemList)
            {
                totalPageCount += doc.Pages.Count;
            }

            if (totalPageCount == 0)
            {
                new DialogMessage(m_oRedline, DialogMessage.DialogMessageEnum.Msg) { Statement = Properties.Resources.SelectPagesInTargetDocumentMessage }.ShowDialog(this);                
                // Resetting DialogResult to None keeps the dialog open so the user can change the
                // selection.
                DialogResult = DialogResult.None;
                return;
            }

            // When TmpDocuments holds any documents, the user must confirm with OK; any other
            // answer keeps the dialog open without changes.
            if (TmpDocuments.Count > 0 &&
                m_oRedline.DirtyWarningMsg.ShowDialog(
                    DialogMessage.DialogMessageEnum.Msg,
                    Properties.Resources.CreateHyperlinksFromURLsMultiModifyDocumentMessage,
                    "CreateHyperlinksFromURLsMuiltiModMsg",
                    true) != DialogResult.OK)
            {
                DialogResult = DialogResult.None;
                return;
            }

            m_progressDialog.Message = Properties.Resources.ApplyCreateHyperlinksProgressMessage;
            m_Success = false;
            m_ProgressPageStep = 1.0f / totalPageCount;
            m_ProgressPageValue = 0;
            s_Cancelled = false;

            // Modal, so this call returns only after the progress dialog closes; the work runs in
            // ProgressPageProcess through its OnProgressProcess event.
            m_progressDialog.ShowDialog(this);
            CleanUp();

            if (m_Success)
            {
                // Chooses the none, single or multiple message; for example, 5 links are formatted
                // into MultipleLinksCreatedMessage as "5".
                switch (m_CreatedLinksCount)
                {
                    case 0:
                        m_oRedline.DoMessage(Properties.Resources.NoLinksCreatedMessage);
                        break;
                    case 1:
                        m_oRedline.DoMessage(Properties.Resources.OneLinkCreatedMessage);
                        break;
                    default:
                        m_oRedline.DoMessage(String.Format(Properties.Resources.MultipleLinksCreatedMessage, m_CreatedLinksCount.ToString()));
                        break;
                }
            }

            m_oRedline.UpdateUI();
        }

        private void ProgressPageProcess()
        {
            m_DocPage = null;

            // Documents are handled in DocItemList order, and items with no selected pages are
            // skipped.
            foreach (PageRangeDocItem item in DocItemList)
            {
                if (item.Pages.Count == 0) continue;

                Document doc = item.Document;
                List<int> pages = item.Pages;
                bool isActiveDoc = doc == m_oRedline.ActiveDocument;
                int iLinksCreated;

                // The active document goes through the Redline transaction manager and other
                // documents through their own transaction methods; both are ended or cancelled in
                // the finally block below.
                if (isActiveDoc)
                {
                    m_oRedline.RedlineTransMgr.Begin(doc, Properties.Resources.CreateHyperlinksTransactionName, null);
                }
                else
                {
                    doc.TransactionStart(Properties.Resources.CreateHyperlinksTransactionName, DocTransRebuildEnum.RebuildUI, null);
                }

                try
                {
                    // Cleared before the call so that an exception escaping it leaves m_Success
                    // false, and the finally block then cancels the transaction.
                    m_Success = false;

                    m_Success = ApplyCreateHyperlinksFromURLs(m_oRedline, doc, new Redline.RedlineHandler(ProgressPageUpdate), pages, out iLinksCreated);
                    if (m_Success)
                    {
                        m_CreatedLinksCount += iLinksCreated;
                    }
                }
                finally
                {
                    if (isActiveDoc)
                    {
                        if (m_Success) m_oRedline.RedlineTransMgr.End(doc);
                        else m_oRedline.RedlineTransMgr.Cancel(doc);
                    }
                    else
                    {
                        if (m_Success) doc.TransactionEnd();
                        else doc.TransactionCancelInvoke(m_oRedline, true);
                    }
                }
                // Stops at the first failed document; documents processed before it keep their
                // ended transactions.
                if (!m_Success) return;
            }
        }

        /// <summary>
        /// Sets the static flag that the page loop checks and marks the run as unsuccessful.
        /// </summary>
        private void ProgressCancel()
        {
            if (m_DocPage != null) m_DocPage.AbortDrawing(true);
            s_Cancelled = true;
            m_Success = false;
        }

        private void ProgressPageUpdate()
        {
            m_ProgressPageValue++;
            // Computed from the count rather than added each time; for example, 3 of 10 pages
            // gives 0.3.
            m_progressDialog.Progress = m_ProgressPageValue * m_ProgressPageStep;
        }

        /// <summary>
        /// Displays each listed page for markup, reads its text data, and adds the CreateHyperlinks
        /// result to pCount. Pages are looked up in DocCatalog.Pages by the values in pPages.
        /// </summary>
        public static bool ApplyCreateHyperlinksFromURLs(Redline pRedline, Document pDoc, Redline.RedlineHandler pProgressPageUpdate, List<int> pPages, out int pCount)
        {
            pCount = 0;
            try
            {
                if (pDoc == null)
                {
                    return false;
                }

                for (int i = 0; i < pPages.Count; i++)
                {
                    // After cancellation the remaining pages are skipped without progress updates,
                    // and the method still returns true with the links counted so far.
                    if (!s_Cancelled)
                    {
                        Page page = pDoc.DocCatalog.Pages[pPages[i]];
                        pRedline.MarkupView.DisplayPageForMarkup(page);

                        // Recorded before TextData is read, so the page's text is unloaded
                        // afterwards only if it was not loaded before this pass.
                        bool wasTextLoaded = page.IsTextLoaded;
                        PDFTextData pdfTextData = page.TextData;

                        if (pdfTextData != null)
                        {
                            pCount += pdfTextData.CreateHyperlinks();

                            if (!wasTextLoaded) page.UnloadText();
                        }

                        // Called for every processed page, even one without text data, so the bar
                        // advances evenly across the selection.
                        pProgressPageUpdate();
                    }
                }
                // Clears the page shown for markup once the loop ends.
                pRedline.MarkupView.DisplayPageForMarkup(null);

                return true;
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
                // The message is also shown through DoErrorMessage, called via pRedline.Invoke;
                // pCount keeps the links counted before the failure.
                pRedline.Invoke(new Redline.RedlineHandlerString(pRedline.DoErrorMessage), e.Message);
                return false;
            }
        }
    }
}
