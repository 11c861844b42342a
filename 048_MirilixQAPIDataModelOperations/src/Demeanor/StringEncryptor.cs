/*
 * Restores text by subtracting a fixed offset from every character code, then interns the
 * resulting string.
 */
namespace Demeanor
{
    internal static class StringEncryptor
    {

        internal static string Decrypt(string encryptedString)
        {
            char[] simpleResult = encryptedString.ToCharArray();
            int i = simpleResult.Length;
            while (i-- > 0)
            {
                char t = simpleResult[i];
                simpleResult[i] = (char)(t - 5225);
            }

            // Interning makes equal results share one instance.
            return string.Intern(new string(simpleResult));
        }

    }
}
