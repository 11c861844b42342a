/*
 * Lists document change permission levels; None is -1, so the remaining values run 0 to 3.
 */
namespace Mirilix.Windows.Dialogs.DocumentSecurity
{
    public enum AllowChangesEnum
    {
        None = -1,
        FillInFormFields,
        FillInFormFieldsAndAddMarkup,
        InsertReorderDeletePages,
        AllModificationsExceptExtractingPages
    }
}
