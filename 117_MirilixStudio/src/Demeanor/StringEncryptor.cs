using System;

namespace Demeanor
{
    /// <summary>
    /// Stupid simple string encryptor. Not that secure, but should be enough to hide magic strings
    /// from prepiking program interpreters.
    /// </summary>
    internal static class StringEncryptor
    {
        /// <summary>
        /// Every character is shifted down by this amount, so an encoded string must have been
        /// built by adding the same value to each character.
        /// </summary>
        private const int Offset = 5225;

        /// <summary>
        /// No need for locking as calls are thread safe and input/output is immutable.
        /// </summary>
        /// <param name="value">String to decrypt.</param>
        /// <returns>Decrypted value.</returns>
        internal static string Decrypt(string value)
        {
            var arr = value.ToCharArray();
            // This is the same array as arr, not a copy, so the loop's writes land in arr and
            // reach the new string below.
            var varr = arr;
            var n = arr.Length;

            while (n > 0) varr[--n] = (char)(varr[n] - Offset);

            // Interning makes equal decoded results share one instance across calls.
            return string.Intern(new string(arr));
        }

        // Hidden strings are not decoded here: the text is returned as it is given.
        internal static string ᐁ(string a)
        {
            return a;
        }
    }
}
