using DradeZa;

namespace Mirilix.Windows.Dialogs.PagesManagement
{
    /// <summary>
    /// Accepts a document for splitting when, beside the batch edits' checks, its security lets
    /// pages be extracted.
    /// </summary>
    public class SplitDocumentFileValidator : BaseEditActionFileValidator
    {
        public SplitDocumentFileValidator(BatchOperationEnu pOperation)
            : base(pOperation)
        {
        }

        protected override bool CheckFeatureSecurity(Document pDoc)
        {
            return !pDoc.DocSecurityFlags.CanExtract;
        }
    }
}
