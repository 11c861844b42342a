namespace Demeanor
{
    /// <summary>
    /// Utility class for internal string encryption
    /// </summary>
    internal static class StringEncryptor
    {
        /// <summary>
        /// Simple string encrypter
        /// </summary>
        /// <param name="originalString">string to be encrpyted/decrypted</param>
        /// <returns></returns>
        internal static string Encrypt(string originalString)
        {
            // A null originalString throws here.
            char[] chars = originalString.ToCharArray();
            // Each character is shifted by its own offset of (index + 1) * 23. With input "abc",
            // 'a' drops by 23, 'b' by 46 and 'c' by 69. The order of the loop does not affect the
            // result.
            for (var index = chars.Length - 1; index >= 0; index--)
            {
                // The cast wraps below zero modulo 65536 rather than throwing, because the default
                // context is unchecked.
                chars[index] = (char) (chars[index] - (index + 1)*23);
            }
            // The result is interned, so equal outputs share one instance for the life of the
            // process.
            return string.Intern(new string(chars));
        }

        // Hidden strings are not decoded here: the text is returned as it is given.
        internal static string ᐁ(string a)
        {
            return a;
        }
    }
}
