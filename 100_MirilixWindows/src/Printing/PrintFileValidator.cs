using DradeZa;
using Mirilix.Windows.Dialogs.PagesManagement;

namespace Mirilix.Windows.Printing
{
    /// <summary>
    /// Accepts a document for the batch print when, beside the batch edits' checks, its security
    /// lets it be printed.
    /// </summary>
    public class PrintFileValidator : BaseEditActionFileValidator
    {
        public PrintFileValidator()
            : base(BatchOperationEnu.Print)
        {
        }

        protected override bool CheckFeatureSecurity(Document pDoc)
        {
            return !pDoc.DocSecurityFlags.CanPrint;
        }
    }
}
