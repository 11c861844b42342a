using DradeZa;
using DradeZa.Dependencies;

namespace Mirilix.Framework
{
    /// <summary>
    /// Opening a document that a document manager (SharePoint, ProjectWise, a page set) holds.
    /// </summary>
    public static class DocumentsDMSExtensions
    {
        /// <summary>
        /// Opens the local copy pFileName and binds the opened document to its document source
        /// pDMSDocument, so saving, check-in and the DMS menus reach the server copy.
        /// pOpenOverridePrompt is passed on by the callers; the open itself does not prompt.
        /// </summary>
        public static Document Open(this Documents pDocuments, string pFileName, bool pNoSetActive, ref Documents.DocumentOpenResultEnu pResult, bool pOpenOverridePrompt, IDocumentSource pDMSDocument)
        {
            return pDocuments.Open(pFileName, pNoSetActive, out pResult, pOpenOverridePrompt, pDMSDocument);
        }
    }
}
