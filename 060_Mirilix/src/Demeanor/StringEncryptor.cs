/*
 * Subtracts 5225 from each character code of the input and returns the interned result, so equal
 * results share one instance.
 */
namespace Demeanor
{
    internal static class StringEncryptor
    {
        internal static string Decrypt(string value)
        {
            char[] chars = value.ToCharArray();
            for (int i = chars.Length - 1; i >= 0; i--)
            {
                chars[i] = (char)(chars[i] - 5225);
            }
            return string.Intern(new string(chars));
        }
    }

}
