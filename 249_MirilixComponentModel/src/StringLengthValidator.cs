/*
 * Checks that a non-null string's length lies within inclusive bounds. By default any length is
 * allowed.
 */
namespace Mirilix.ComponentModel
{
    public class StringLengthValidator : IValidator<string>
    {
        public StringLengthValidator(int pMinLength = 0, int pMaxLength = int.MaxValue)
        {
            MinLength = pMinLength;
            MaxLength = pMaxLength;
        }

        public int MinLength { get; }
        public int MaxLength { get; }

        public virtual bool TryValidate(string pValue, out string pError)
        {
            if (pValue == null)
            {
                pError = "String cannot be null.";
                return false;
            }
            // Length counts UTF-16 code units. With bounds 2 and 5, "ab" and "abcde" pass and "a"
            // fails; null has already failed above with its own message.
            if (pValue.Length < MinLength || pValue.Length > MaxLength)
            {
                pError = string.Format("String must contain between {0} and {1} characters.", MinLength, MaxLength);
                return false;
            }

            pError = null;
            return true;
        }
    }
}
