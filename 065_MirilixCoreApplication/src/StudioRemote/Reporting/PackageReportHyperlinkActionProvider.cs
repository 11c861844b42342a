/*
 * Turns a hyperlink aimed at another document into an action that opens that document as an
 * embedded file attachment. Destination IDs that are unmapped or map to a null attachment give
 * null.
 */
using System.Collections.Generic;
using Mirilix.Core.Framework.DocumentView;
using DradeZa;
using DradeZa.Actions;

namespace Mirilix.Core.Application.StudioRemote.Reporting
{
    public class PackageReportHyperlinkActionProvider : IHyperlinkActionProvider
    {
        private readonly Dictionary<string, FileAttachment> m_oFileAttachmentMap;

        public PackageReportHyperlinkActionProvider(Dictionary<string, FileAttachment> pFileAttachmentMap)
        {
            m_oFileAttachmentMap = pFileAttachmentMap;
        }

        public AAction CreateAction(SessionReportOptions pOptions, Document pSourceDoc, string pDestDocumentID, string pDestPagePosition)
        {
            if (m_oFileAttachmentMap.TryGetValue(pDestDocumentID, out var fileAttachment) && fileAttachment != null)
            {
                // The attachment is opened anew on every call and becomes the target document of
                // the action.
                var destDoc = fileAttachment.OpenDocument();
                if (!string.IsNullOrEmpty(pDestPagePosition))
                {
                    var position = new PagePosition(null, pDestPagePosition);
                    // Unlike the combined report, the position's page index is used directly
                    // within the attached document with no offset.
                    return position.CreateAction(pSourceDoc, destDoc, destDoc.DocCatalog.Pages[position.PageIndex]);
                }

                var action = AAction.CreateAction(pSourceDoc, AAction.ActionTypeEnu.GotoE) as ActionGoToE;
                // Without a position string, the link goes to the attached document's page 0.
                action.EditFit(pSourceDoc, destDoc, 0, false);
                return action;
            }

            return null;
        }
    }
}
