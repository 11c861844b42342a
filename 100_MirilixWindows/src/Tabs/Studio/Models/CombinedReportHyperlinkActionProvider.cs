/*
 * Turns a hyperlink that targets a document ID into an action that jumps into one combined summary
 * document. Each source document's pages start at a stored page offset inside the summary, so a
 * destination page is found by adding that offset to the page index within the original document.
 * IDs without a stored offset produce null.
 */
using System.Collections.Generic;

using DradeZa;
using DradeZa.Actions;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Models
{
    public class CombinedReportHyperlinkActionProvider : IHyperlinkActionProvider
    {
        #region Fields (2)

        private readonly Dictionary<string, int> _MDocPageOffsets;
        private readonly Document _MDocSummary;

        #endregion Fields

        #region Constructors (1)

        public CombinedReportHyperlinkActionProvider(Dictionary<string, int> pDocPageOffsets, Document pDocSummary)
        {
            _MDocPageOffsets = pDocPageOffsets;
            _MDocSummary = pDocSummary;
        }

        #endregion Constructors

        #region Methods (1)

        // Public Methods (1) 

        public AAction CreateAction(SessionReportOptions pOptions, Document pSourceDoc, string pDestDocumentID, string pDestPagePosition)
        {
            int offset;
            // Destination IDs with no offset entry fall through to the null return, and the caller
            // has to handle the unlinked target.
            if (_MDocPageOffsets.TryGetValue(pDestDocumentID, out offset))
            {
                if (!string.IsNullOrEmpty(pDestPagePosition))
                {
                    Framework.View.DocumentContext.PagePosition position = new Framework.View.DocumentContext.PagePosition(null, pDestPagePosition);
                    // The summary page is the stored offset plus the parsed page index: an offset
                    // of 10 and a page index of 2 select summary page 10 + 2 = 12.
                    return position.CreateAction(_MDocSummary, null, _MDocSummary.DocCatalog.Pages[offset + position.PageIndex]);
                }
                else
                {
                    ActionGoTo action = AAction.CreateAction(pSourceDoc, AAction.ActionTypeEnu.Goto) as ActionGoTo;
                    // With no page position, the jump goes to the first page that the destination
                    // document occupies in the summary.
                    action.EditFit(_MDocSummary.DocCatalog.Pages[offset]);
                    return action;
                }
            }

            return null;
        }

        #endregion Methods
    }
}
