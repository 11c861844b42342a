using static Mirilix.Framework.View.DocumentContext;
using DradeZa;
using DradeZa.Actions;
using System.Collections.Generic;

namespace Mirilix.Windows.Tabs.Studio.Sessions.ReportGeneration
{
    /// <summary>
    /// Hyperlink action provider for combined reports
    /// </summary>
    public class CombinedReportHyperlinkActionProvider : IHyperlinkActionProvider
    {
        #region Construction

        /// <summary>
        /// Creates an instance of the <see cref="CombinedReportHyperlinkActionProvider"/> class.
        /// </summary>
        /// <param name="pDocPageOffsets">Page offset of documents</param>
        /// <param name="pDocSummary">Summary document</param>
        public CombinedReportHyperlinkActionProvider(Dictionary<string, int> pDocPageOffsets, Document pDocSummary)
        {
            this.m_DocumentPageOffsets = pDocPageOffsets;
            this.m_SummaryDoc = pDocSummary;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns null when the destination document has no entry in the page offsets, leaving the
        /// link without an action.
        /// </summary>
        public AAction CreateAction(SessionReportOptions pOptions, Document pSourceDoc, string pDestDocumentID, string pDestPagePosition)
        {
            int pageOffset;

            if (this.m_DocumentPageOffsets.TryGetValue(pDestDocumentID, out pageOffset))
            {
                if (!string.IsNullOrEmpty(pDestPagePosition))
                {
                    // The position's page index is relative to its document; adding the offset
                    // gives the page in the combined summary. For example offset 10 and page index
                    // 2 gives summary page 12.
                    PagePosition pPosition = new PagePosition(null, pDestPagePosition);
                    return pPosition.CreateAction(this.m_SummaryDoc, null,
                        this.m_SummaryDoc.DocCatalog.Pages[pageOffset + pPosition.PageIndex]);
                }
                else
                {
                    // if no page position was specified (ie. hyperlinks in general markup text on the summary page of a comment session report)
                    // then just create an action that goes to the first page of the session document
                    ActionGoTo goToAction = AAction.CreateAction(pSourceDoc, AAction.ActionTypeEnu.Goto) as ActionGoTo;
                    // The action targets the summary document's page at the offset, the first page
                    // of that document in the combined report.
                    goToAction.EditFit(m_SummaryDoc.DocCatalog.Pages[pageOffset]);
                    return goToAction;
                }
            }

            return null;
        }
        #endregion

        #region Private Members

        private readonly Dictionary<string, int> m_DocumentPageOffsets;
        private readonly Document m_SummaryDoc;

        #endregion
    }
}
