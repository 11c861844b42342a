/*
 * Decodes a string by subtracting a fixed value from each character, then returns the interned
 * result.
 */
using System;

namespace Demeanor
{
   internal static class StringEncryptor
   {
       internal static String Decrypt(String m)
        {
            char[] c = m.ToCharArray();
            // ng and c share one array, so characters are rewritten in place from last to first.
            char[] ng=c; int l=c.Length; while(l>0)
            {
            l--; int l4=l; c[l]=(char)(ng[l4]-5225);
            c=ng; l=l4;
            }

            return String.Intern(new string(c));
        }
   }
}
