namespace Demeanor
{
    internal static class StringEncryptor
    {
        /// <summary>
        /// Shifts every character down by 5225. An empty input gives an empty string.
        /// </summary>
        internal static string Decrypt(string v)
        {
            char[] array = v.ToCharArray();
            char[] array2 = array;
            for (int i = array.Length - 1; i >= 0; i--)
            {
                int num = i;
                int num2 = num;
                array[num] = (char)(array2[num2] - 5225);
            }
            // Interning makes equal results share one string instance.
            return string.Intern(new string(array));
        }

        // Hidden strings are not decoded here: the text is returned as it is given.
        internal static string ᐁ(string a)
        {
            return a;
        }
    }
}
