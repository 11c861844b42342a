namespace Demeanor
{
    internal static class StringEncryptor
    {
        /// <summary>
        /// Decrypt
        /// </summary>
        /// <param name="p"><see cref="string"/></param>
        /// <returns><see cref="string"/></returns>
        internal static string Decrypt(string p)
        {
            // Each UTF-16 code unit is shifted down by 5225.
            var s = p.ToCharArray();
            for (int i = s.Length; --i >= 0;)
            {
                s[i] = (char)(p[i] - 5225);
            }

            // Interning makes repeated calls with the same input return one shared instance.
            return string.Intern(new string(s));
        }

        // Hidden strings are not decoded here: the text is returned as it is given.
        internal static string ᐁ(string a)
        {
            return a;
        }
    }
}
