/*
 * Turns an encoded string into readable text by shifting every character code down by a fixed
 * offset.
 */
using System;

internal sealed class LookupStrings
{
    private LookupStrings()
    {
    }

    internal static string DecodeString(string s)
    {
        char[] arr = s.ToCharArray();
        char[] sArr = arr;
        for (int i = arr.Length; i-- > 0; )
        {
            // sArr aliases arr, so each character is read just before being overwritten; codes
            // below 5225 wrap around, since the cast to char keeps only the low 16 bits.
            arr[i] = (char)(sArr[i] - 5225);
        }
        // Interning makes repeated decodes of equal text return the same string instance.
        return String.Intern(new string(arr));
    }
}
