/*
 * Exposes a document's security state by reading it from the DradeZa document behind the owning
 * PDFDocumentModel on each access, and re-announces HasSecurity and CanComment when the event
 * dispatcher reports a save or a project-state update.
 */
using DradeZa.Security;
using Mirilix.Revu.Model.Core;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels
{
    public class PDFDocumentSecurityModel : BasePDFModel, IDocumentSecurityModel
    {
        public IDocumentModel DocumentModel { get; }
        public PDFDocumentSecurityModel(IDocumentModel pDocumentModel)
        {
            DocumentModel = pDocumentModel;
        }

        /// <summary>
        /// Expression-bodied, so the document is looked up again on each read and no security value
        /// is cached here.
        /// </summary>
        private DradeZa.Document Document => (DocumentModel as PDFDocumentModel).GetInternalDocument();

        public bool HasSecurity => Document.HasSecurity;

        public bool CanComment => Document.DocSecurityFlags.CanComment;

        internal void OnDocSaved()
        {
            NotifyPropertyChanged(nameof(HasSecurity));
            NotifyPropertyChanged(nameof(CanComment));
        }
        
        
        public void OnUpdatedProjectDocumentState()
        {
            NotifyPropertyChanged(nameof(CanComment));
        }

        internal void ResSyncModel()
        {
            // Called without a property name.
            NotifyPropertyChanged();
        }
    }
}
