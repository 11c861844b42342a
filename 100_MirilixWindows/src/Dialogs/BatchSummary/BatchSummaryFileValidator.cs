using Mirilix.Windows.Dialogs.PagesManagement;

namespace Mirilix.Windows.Dialogs.BatchSummary
{
    /// <summary>
    /// Checks a document before the summary reads its markups: it must have opened and carry no
    /// unsaved changes. The summary edits nothing, so no security flag blocks it.
    /// </summary>
    public class BatchSummaryFileValidator : BaseEditActionFileValidator
    {
        public BatchSummaryFileValidator()
            : base(BatchOperationEnu.Summary)
        { }
    }
}
