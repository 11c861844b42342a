namespace Demeanor
{
    /// <summary>
    /// Turns stored strings back into readable text with a fixed per-character shift.
    /// </summary>
    internal static class StringEncryptor
    {
        /// <summary>
        /// Each char has 5225 subtracted from it. The cast to char wraps within 16 bits, so a code
        /// below 5225 wraps around instead of throwing. A null str throws on ToCharArray.
        /// </summary>
        internal static string Decrypt(string str)
        {
            char[] chars = str.ToCharArray();
            for (int index = chars.Length - 1; index >= 0; index--)
            {
                chars[index] = (char) (chars[index] - 5225);
            }
            // Interning means that repeated decodes of the same text share one string instance.
            return string.Intern(new string(chars));
        }

        // Hidden strings are not decoded here: the text is returned as it is given.
        internal static string ᐁ(string a)
        {
            return a;
        }
    }
}
