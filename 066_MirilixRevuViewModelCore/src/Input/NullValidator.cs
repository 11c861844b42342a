/*
 * Accepts every string, null included, and always reports a null error, so it never marks a field
 * invalid.
 */
namespace Mirilix.Revu.ViewModel.Core.Input
{
    public class NullValidator : IValidator<string>
    {
        public static readonly NullValidator Default = new NullValidator();

        public virtual bool TryValidate(string pValue, out string pError)
        {
            pError = null;
            return true;
        }
    }
}
