namespace Mirilix.Windows.Dialogs.PagesManagement
{
    /// <summary>
    /// Checks a document before its markups are flattened: it must have opened and carry no
    /// unsaved changes.
    /// </summary>
    public class FlattenMarkupsFileValidator : BaseEditActionFileValidator
    {
        public FlattenMarkupsFileValidator(BatchOperationEnu pOperation)
            : base(pOperation)
        {
        }
    }
}
