/*
 * Accepts any string except null, so an empty string passes, while null fails with an error
 * message.
 */
namespace Mirilix.ComponentModel
{
    public class StringValidator : IValidator<string>
    {
        public StringValidator() { }

        public virtual bool TryValidate(string pValue, out string pError)
        {
            if (pValue == null)
            {
                pError = "String cannot be null.";
                return false;
            }
            pError = null;
            return true;
        }

        public static readonly StringValidator Default = new StringValidator();
    }
}
