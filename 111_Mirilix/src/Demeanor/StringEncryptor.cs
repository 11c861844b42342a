/*
 * Decodes a string by subtracting 5225 from each character code and returns the interned result,
 * so equal decoded texts share one instance.
 */
namespace Demeanor {
    internal static class StringEncryptor {
        internal static string Decrypt(string __encrypted)
        {
            char[] __buffer = __encrypted.ToCharArray();
            // __original and __buffer are the same array, so each character is rewritten in place,
            // from the last index down to zero.
            char[] __original = __buffer;
            int __length = __buffer.Length;
            while (--__length >= 0)
            {
                __buffer[__length] = (char)(__original[__length] - 5225);
            }
            string ret_val = new string(__buffer);
            string intern_str = string.Intern(ret_val);
            return intern_str;
        }
    }
}
