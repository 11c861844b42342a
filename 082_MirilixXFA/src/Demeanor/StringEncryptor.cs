/*
 * Restores a string by lowering every character code by a fixed 5225, working from the last
 * character back to the first. The result is interned, so equal outputs share one instance.
 */
namespace Demeanor
{
    static class StringEncryptor
    {
        internal static string Decrypt(string v)
        {
            char[] result = v.ToCharArray();
            char[] source = result;

            for (int length = result.Length; length > 0; length--)
            {
                int index = length - 1;
                int sourceIndex = index;

                result[index] = (char)(source[sourceIndex] - 5225);
                result = source;
            }

            return string.Intern(new string(result));
        }
    }
}
