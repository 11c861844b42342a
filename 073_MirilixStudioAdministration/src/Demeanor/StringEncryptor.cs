namespace Demeanor
{
    /// <summary>
    /// Decodes obfuscated string literals
    /// </summary>
    static internal class StringEncryptor
    {
        /// <summary>
        /// Decode an obfuscated string
        /// </summary>
        /// <param name="input">the obfuscated string</param>
        /// <returns>the decoded, interned string</returns>
        static internal string Decode(string input)
        {
            var result = input.ToCharArray();
            var originalCharSet = result;

            // Each index is read before it is written, going from the end towards the start.
            // Because originalCharSet and result are the same array, every character is read still
            // unchanged.
            for (int i = result.Length -1; i >= 0; i--) 
            {
                var j = i;
                // Each character is shifted down by 5225 code units.
                result[i] = (char)( originalCharSet[j] - 5225);
                originalCharSet = result;
            }

            // The result is interned, so repeated decodes of equal input share one string
            // instance.
            return string.Intern(new string(result));
        }

        // Hidden strings are not decoded here: the text is returned as it is given.
        internal static string ᐁ(string a)
        {
            return a;
        }

        // Hidden strings are not decoded here: the text is returned as it is given.
        internal static string Decrypt(string a)
        {
            return a;
        }
    }
}
