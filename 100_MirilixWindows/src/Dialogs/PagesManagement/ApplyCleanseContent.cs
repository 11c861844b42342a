using System;
using System.Collections.Generic;
using System.Threading;
using DradeZa;
using DradeZa.PDFGraphics.Cleanse;
using DradeZa.Util;

namespace Mirilix.Windows.Dialogs.PagesManagement
{
    /// <summary>
    /// Cleanses the content of some pages of a document (the repair of the cleanse-content
    /// dialog). The caller holds the document's transaction and ends or cancels it by the result.
    /// </summary>
    public static class ApplyCleanseContent
    {
        /// <summary>
        /// Each page is cleansed with pPDFCleanseOptions and its findings go to pReport; a page
        /// whose content needed no change counts as done. A cancel stops before the next page and
        /// returns false with no message; a failure returns false with its message in
        /// pFailureMessage. withLM and withOC are accepted and not acted upon: the options say what
        /// is cleansed.
        /// </summary>
        public static bool ApplyCleansePages(Document pDoc, List<int> pPages, int pProgressID, bool withLM, bool withOC,
                                             PDFContentCleanseOptions pPDFCleanseOptions, DocumentProcessReport pReport,
                                             CancellationToken pCancellationToken, out string pFailureMessage)
        {
            pFailureMessage = null;
            try
            {
                foreach (int pageIndex in pPages)
                {
                    if (pCancellationToken.IsCancellationRequested)
                    {
                        return false;
                    }

                    // Links found in the content are kept with the 1-based number of their page.
                    pPDFCleanseOptions.HyperlinkMgr.CurrentPage = pageIndex + 1;
                    pDoc.DocCatalog.Pages[pageIndex].CleansContent(pPDFCleanseOptions, pReport, pProgressID);
                }

                return !pCancellationToken.IsCancellationRequested;
            }
            catch (Exception ex)
            {
                pFailureMessage = ex.Message;
                return false;
            }
        }
    }
}
