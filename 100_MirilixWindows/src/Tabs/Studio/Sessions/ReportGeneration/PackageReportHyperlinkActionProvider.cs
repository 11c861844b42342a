/*
 * Builds the action for a hyperlink in a package session report. The destination document ID is
 * looked up in a map of file attachments given at construction. On a match, the attachment's
 * document is opened. The action then targets the given page position, or, without one, is a go-to
 * action set up through EditFit. An ID that is not in the map produces null.
 */
using System.Collections.Generic;
using DradeZa;
using DradeZa.Actions;

namespace Mirilix.Windows.Tabs.Studio.Sessions.ReportGeneration
{
    //################################################################################################
    public class PackageReportHyperlinkActionProvider : IHyperlinkActionProvider
    {
        /// <summary>
        /// Keys are destination document IDs and values are the attachments holding those
        /// documents.
        /// </summary>
        private readonly Dictionary<string, FileAttachment> pFileAttachmentMap;

        //################################################################################################
        public PackageReportHyperlinkActionProvider(Dictionary<string, FileAttachment> pFileAttachmentMap)
        {
            this.pFileAttachmentMap = pFileAttachmentMap;
        }

        //################################################################################################
        public AAction CreateAction(SessionReportOptions pOptions, Document pSourceDoc, string pDestDocumentID, string pDestPagePosition)
        {
            FileAttachment destFileAttachnenent;
            // A missing ID skips to the final return null, so callers must handle getting no
            // action.
            if (pFileAttachmentMap.TryGetValue(pDestDocumentID, out destFileAttachnenent))
            {
                Document destDoc = destFileAttachnenent.OpenDocument();
                if (!string.IsNullOrEmpty(pDestPagePosition))
                {
                    // PagePosition is built from the position string. Its PageIndex picks the
                    // target page from the destination document's page catalog.
                    Mirilix.Framework.View.DocumentContext.PagePosition destPosition = new Mirilix.Framework.View.DocumentContext.PagePosition(null, pDestPagePosition);
                    return destPosition.CreateAction(pSourceDoc, destDoc, destDoc.DocCatalog.Pages[destPosition.PageIndex]);
                }
                else
                {                   
                    // The as cast yields null if the factory returns some other action type.
                    ActionGoToE goToAction = AAction.CreateAction(pSourceDoc, AAction.ActionTypeEnu.GotoE) as ActionGoToE;
                    goToAction.EditFit(pSourceDoc, destDoc, 0, false);
                    return goToAction;
                }
            }
            return null;
        }
    }
}
