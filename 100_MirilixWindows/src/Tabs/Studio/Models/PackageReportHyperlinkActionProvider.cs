/*
 * Turns a hyperlink that targets a document ID into an action that opens the matching file
 * attachment, taken from the map passed at construction. The attachment's document is opened for
 * every matched link. The target page comes from the link's page position, or is the attachment's
 * first page when no position is given. Unmatched IDs give null.
 */
using System.Collections.Generic;

using DradeZa;
using DradeZa.Actions;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Models
{
    public class PackageReportHyperlinkActionProvider : IHyperlinkActionProvider
    {
        #region Fields

        private readonly Dictionary<string, DradeZa.FileAttachment> _MFileAttachmentMap;

        #endregion Fields

        #region Constructors

        public PackageReportHyperlinkActionProvider(Dictionary<string, DradeZa.FileAttachment> pFileAttachmentMap)
        {
            _MFileAttachmentMap = pFileAttachmentMap;
        }

        #endregion Constructors

        #region Public methods

        public AAction CreateAction(SessionReportOptions pOptions, DradeZa.Document pSourceDoc, string pDestDocumentID, string pDestPagePosition)
        {
            DradeZa.FileAttachment attachment;
            if (_MFileAttachmentMap.TryGetValue(pDestDocumentID, out attachment))
            {
                DradeZa.Document attachedDoc = attachment.OpenDocument();

                if (!string.IsNullOrEmpty(pDestPagePosition))
                {
                    Framework.View.DocumentContext.PagePosition position = new Framework.View.DocumentContext.PagePosition(null, pDestPagePosition);
                    // No offset is added here: the parsed page index addresses the attached
                    // document's own pages directly.
                    return position.CreateAction(pSourceDoc, attachedDoc, attachedDoc.DocCatalog.Pages[position.PageIndex]);
                }
                else
                {
                    DradeZa.Actions.ActionGoToE action = DradeZa.Actions.AAction.CreateAction(pSourceDoc, AAction.ActionTypeEnu.GotoE) as ActionGoToE;
                    // Page index 0 targets the attached document's first page.
                    action.EditFit(pSourceDoc, attachedDoc, 0, false);
                    return action;
                }
            }

            return null;
        }

        #endregion Public methods
    }
}
