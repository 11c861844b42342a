internal static class StringDecoder
{
        /// <summary>
        /// Subtracts 5225 from every code unit. Null input throws NullReferenceException.
        /// </summary>
        internal static string Decode(string encoded)
        {
            char[] array = encoded.ToCharArray();
            char[] array2 = array;
            for (int i = array.Length; i > 0; i--)
            {
                array[i - 1] = (char)(array2[i - 1] - 5225);
                array2 = array;
            }
            // Interned, so equal results share one instance.
            return string.Intern(new string(array));
        }
}
