/*
 * Wraps a document whose source object may be a Studio Project source, and exposes that source's
 * project name and ID by casting it again on every read; each of the three properties yields null
 * when the source is of another kind.
 */
using Mirilix.Core.Localization;
using DradeZa;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels
{
    public class PDFStudioProjectDocumentModel : PDFDocumentModel, IStudioProjectDocumentModel 
    {
        private Document _sourceDocument;

        public PDFStudioProjectDocumentModel(PDFDocumentsCollection pDocumentsModel, Document pDocument) : base(pDocumentsModel, pDocument)
        {
            _sourceDocument = pDocument;
        }

        /// <summary>
        /// Gets the name of the Studio Project.
        /// </summary>
        public string ProjectName => (_sourceDocument.DMSDocument as IStudioProjectDocumentSource)?.ProjectName;
        
        /// <summary>
        /// Gets the ID of the Studio Project.
        /// </summary>
        public string ProjectId => (_sourceDocument.DMSDocument as IStudioProjectDocumentSource)?.ProjectId;

        /// <summary>
        /// Returns null, not an exception, when the source is not a Studio Project source, so
        /// callers must check the result before use.
        /// </summary>
        public IStudioProjectDocumentSource DocumentSource => _sourceDocument.DMSDocument as IStudioProjectDocumentSource;
    }
}
