/*
 * Recovers a string by subtracting a fixed offset from each character, then returns the interned
 * copy so equal results share one instance.
 */
namespace Demeanor
{
    internal static class StringEncryptor
    {
        internal static string Decrypt(string encrypted)
        {
            char[] charArray = encrypted.ToCharArray();
            // This aliases the same array, so each character is rewritten in place.
            var originalChars = charArray;
            var i = charArray.Length;
            while (i > 0)
            {
                i--;
                charArray[i] = (char)(originalChars[i] - '\u1469');
            }
            string result = new string(charArray);
            return string.Intern(result);
        }
    }
}
