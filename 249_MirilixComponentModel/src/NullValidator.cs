/*
 * Accepts every string, including null and empty, and always reports a null error.
 */
namespace Mirilix.ComponentModel
{
    public class NullValidator : IValidator<string>
    {
        public NullValidator() { }

        public virtual bool TryValidate(string pValue, out string pError)
        {
            pError = null;
            return true;
        }

        public static readonly NullValidator Default = new NullValidator();
    }
}
