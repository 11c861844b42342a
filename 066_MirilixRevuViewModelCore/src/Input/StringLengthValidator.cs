/*
 * Rejects null strings and strings whose length falls outside an inclusive range; the defaults
 * accept any non-null string, empty included.
 */
namespace Mirilix.Revu.ViewModel.Core.Input
{
    public class StringLengthValidator : IValidator<string>
    {
        public StringLengthValidator(int pMinLength = 0, int pMaxLength = int.MaxValue)
        {
            this.MinLength = pMinLength;
            this.MaxLength = pMaxLength;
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

            // Example: with bounds 2 and 5, "ab" and "abcde" pass, while "a" and "abcdef" fail
            // with the range message.
            if ((pValue.Length < this.MinLength) || (pValue.Length > this.MaxLength))
            {
                pError = string.Format("String must contain between {0} and {1} characters.", this.MinLength, this.MaxLength);
                return false;
            }

            pError = null;
            return true;
        }
    }
}
