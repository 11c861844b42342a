using System;

namespace Demeanor
{
    internal static class StringEncryptor
    {
        internal static string Decrypt(string argString)
        {
            char[] chrArray = argString.ToCharArray();
            char[] chrArray1 = chrArray;
            int num = chrArray.Length;
            while (num > 0)
            {
                int num1 = num - 1;
                int num2 = num1;
                int num3 = num2;
                char chr = chrArray[num2];
                // Each code drops by 5225 and the cast wraps modulo 65536, so 5290 becomes 65 and
                // codes below 5225 wrap high.
                chrArray[num3] = (char)(chr - 5225);
                chrArray = chrArray1;
                num = num1;
            }
            // Interning means equal results share one instance; empty input yields the interned
            // empty string.
            return String.Intern(new string(chrArray));
        }
    }
}
