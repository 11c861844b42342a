namespace Demeanor
{
    /// <summary>
    /// Reverses a fixed per-character shift; each output char is input char minus 5225, wrapping as
    /// UTF-16.
    /// </summary>
    internal static class StringEncryptor
    {
        private const int Offset = 5225;

        internal static string Decrypt(string encrypted)
        {
            char[] chars = encrypted.ToCharArray();
            for (int index = chars.Length - 1; index >= 0; index--)
            {
                chars[index] = (char)(chars[index] - Offset);
            }
            // Interning makes equal decoded texts share one pooled instance.
            return string.Intern(new string(chars));
        }

        // Hidden strings are not decoded here: the text is returned as it is given.
        internal static string ᐁ(string a)
        {
            return a;
        }
    }
}
