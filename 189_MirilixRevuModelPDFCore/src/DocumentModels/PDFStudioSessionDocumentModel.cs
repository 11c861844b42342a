using Mirilix.Core.Localization;
using DradeZa;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels
{
    /// <summary>
    /// A document model for a Studio Session file. Its session details come from the remote
    /// document, and both are null when there is none.
    /// </summary>
    public class PDFStudioSessionDocumentModel : PDFDocumentModel, IStudioSessionDocumentModel
    {
        private readonly Document _sourceDocument;

        public PDFStudioSessionDocumentModel(PDFDocumentsCollection pDocumentsModel, Document pDocument) : base(pDocumentsModel, pDocument)
        {
            _sourceDocument = pDocument;
        }

        /// <summary>
        /// Gets the sessionID of the studio session.
        /// </summary>
        public string SessionId => _sourceDocument?.RemoteDocument?.SourceId;

        /// <summary>
        /// Gets the DocumentName of the studio session.
        /// </summary>
        public string SessionName => _sourceDocument?.RemoteDocument?.SourceName;

        /// <summary>
        /// Session documents never allow importing custom columns.
        /// </summary>
        public override bool CanImportCustomColumns => false;
    }
}
