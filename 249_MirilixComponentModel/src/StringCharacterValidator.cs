/*
 * Rejects strings that are null or that contain any character from a fixed set.
 */
using System;

namespace Mirilix.ComponentModel
{
    public class StringCharacterValidator : IValidator<string>
    {
        public StringCharacterValidator(char[] pInvalidChars)
        {
            if (pInvalidChars == null)
            {
                throw new ArgumentNullException(nameof(pInvalidChars));
            }
            InvalidChars = pInvalidChars;
        }

        public char[] InvalidChars { get; }

        public virtual bool TryValidate(string pValue, out string pError)
        {
            if (pValue == null)
            {
                pError = "String cannot be null.";
                return false;
            }
            // IndexOfAny finds any forbidden character. An empty set matches nothing, so every
            // non-null string then passes.
            if (pValue.IndexOfAny(InvalidChars) != -1)
            {
                // The message lists the whole forbidden set, not just the character that was
                // found.
                pError = string.Format("String cannot contain the following characters: \"{0}\".", new string(InvalidChars));
                return false;
            }

            pError = null;
            return true;
        }
    }
}
