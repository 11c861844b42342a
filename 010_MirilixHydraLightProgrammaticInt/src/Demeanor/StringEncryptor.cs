/*
 * Lowers every character by a fixed offset in a copied array and returns the interned result; the
 * input string is left unchanged.
 */
namespace Demeanor
{
    internal static  class StringEncryptor
    {
        internal  static string Decrypt(string input)
        {
            char[] array = input.ToCharArray();

            char[] value = array;
            for (int i = value.Length - 1; i >= 0; i--)
                value[i] -= (char)5225;

            return string.Intern(new string(array));
        }
    }
}
