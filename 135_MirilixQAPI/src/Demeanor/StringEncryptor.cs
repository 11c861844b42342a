namespace Demeanor
{
    /// <summary>
    /// Turns stored literals back into readable strings at the point of use.
    /// </summary>
    internal static class StringEncryptor
    {
        private static string Offset(string input)
        {
            char[] array = input.ToCharArray();
            char[] chars = array;
            int index = array.Length;
            // Walks backwards over every character and subtracts the same fixed offset from each
            // one; an empty input yields an empty string.
            while (index-- > 0)
            {
                // Char subtraction wraps rather than throwing, so inputs with characters below the
                // offset give wrapped values instead of an exception.
                chars[index] -= '\u1469';
            }
            // Interning means repeated decodes of the same literal share one string instance.
            return string.Intern(new string(array));
        }
        internal static string decrypt(string input)
        {
            return StringEncryptor.Offset(input);
        }

        // Hidden strings are not decoded here: the text is returned as it is given.
        internal static string ᐁ(string a)
        {
            return a;
        }
    }
}
