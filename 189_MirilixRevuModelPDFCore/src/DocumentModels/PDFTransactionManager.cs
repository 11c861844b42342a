/*
 * Forwards Begin, End and Cancel calls straight to the wrapped document's transaction methods,
 * adding only the choice of rebuild scope.
 */
using DradeZa;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels
{
    public class PDFTransactionManager : ITransactionManager
    {
        private readonly Document _document;

        public PDFTransactionManager(Document document)
        {
            _document = document;
        }

        public void Begin(string transactionText, TransactionType transactionType = TransactionType.Document)
        {			
            // Document-wide rebuild is the default; only Annotation transactions narrow it to page
            // scope, so every other TransactionType keeps the whole-document setting.
            var vDocRebuild = DocTransRebuildEnum.doc;
            if (transactionType == TransactionType.Annotation)
            {
                vDocRebuild = DocTransRebuildEnum.page;
            }
            _document.TransactionStart(transactionText, vDocRebuild, null);
        }

        public void End()
        {
            _document.TransactionEnd();
        }

        public void Cancel()
        {
            _document.TransactionCancel(true);
        }
    }
}
