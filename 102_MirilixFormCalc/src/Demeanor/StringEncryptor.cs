/*
 * Decodes a string by subtracting one fixed offset from each character, then interns the result.
 */
using System;

namespace Demeanor
{
    static class StringEncryptor
    {
        internal static String Decrypt(String b)
        {
            var t = b.ToCharArray();
            var bilto = t;
            for (var i = t.Length - 1; i >= 0; i--)
            {
                // Casting back to char wraps negative differences modulo 65536.
                t[i] = (char) (bilto[i] - (char) 0x1469);
                bilto = t;
            }
            return String.Intern(new String(t));
        }
    }
}
