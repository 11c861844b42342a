/*
 * Turns a hyperlink aimed at another document into an action that jumps inside one combined
 * summary document. Each destination document ID maps to the summary page where that document
 * begins, and IDs not in the map give null.
 */
using System.Collections.Generic;
using Mirilix.Core.Framework.DocumentView;
using DradeZa;
using DradeZa.Actions;

namespace Mirilix.Core.Application.StudioRemote.Reporting
{
    public class CombinedReportHyperlinkActionProvider : IHyperlinkActionProvider
    {
        private readonly Dictionary<string, int> m_oDocPageOffsets;
        private readonly Document m_oDocSummary;

        public CombinedReportHyperlinkActionProvider(Dictionary<string, int> pDocPageOffsets, Document pDocSummary)
        {
            m_oDocPageOffsets = pDocPageOffsets;
            m_oDocSummary = pDocSummary;
        }

        public AAction CreateAction(SessionReportOptions pOptions, Document pSourceDoc, string pDestDocumentID, string pDestPagePosition)
        {
            int pageIndex;
            // The stored value is the start page of the destination document within the summary,
            // not a page of the destination itself.
            if (m_oDocPageOffsets.TryGetValue(pDestDocumentID, out pageIndex))
            {
                if (!string.IsNullOrEmpty(pDestPagePosition))
                {
                    var position = new PagePosition(null, pDestPagePosition);
                    // The position's page is offset by the document's start page, so a document
                    // starting at summary page 10 with a position on its page 2 targets Pages[12].
                    return position.CreateAction(m_oDocSummary, null, m_oDocSummary.DocCatalog.Pages[pageIndex + position.PageIndex]);
                }

                var action = AAction.CreateAction(pSourceDoc, AAction.ActionTypeEnu.Goto) as ActionGoTo;
                // With no position string, the link fits the first page of that document in the
                // summary.
                action.EditFit(m_oDocSummary.DocCatalog.Pages[pageIndex]);
                return action;
            }

            return null;
        }
    }
}
