/*
 * Rejects null strings and strings that contain any character from a forbidden set given at
 * construction.
 */
using System;

namespace Mirilix.Revu.ViewModel.Core.Input
{
    public class StringCharacterValidator : IValidator<string>
    {
        public StringCharacterValidator(char[] pInvalidChars)
        {
            if (pInvalidChars == null)
            {
                throw new ArgumentNullException("pInvalidChars");
            }

            this.InvalidChars = pInvalidChars;
        }

        public char[] InvalidChars { get; }

        public virtual bool TryValidate(string pValue, out string pError)
        {
            if (pValue == null)
            {
                pError = "String cannot be null.";
                return false;
            }

            // IndexOfAny looks for any forbidden character; with an empty set nothing is found, so
            // every non-null string passes.
            if (pValue.IndexOfAny(this.InvalidChars) != -1)
            {
                // The message lists the whole forbidden set, not just the character that was
                // found.
                pError = string.Format("String cannot contain the following characters: \"{0}\".", new string(this.InvalidChars));
                return false;
            }

            pError = null;
            return true;
        }
    }
}
