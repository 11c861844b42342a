/*
 * Builds a new string by lowering each character's code by 5225, and returns the interned copy of
 * the result.
 */
using System.Collections.Generic;
using System.Linq;

namespace Demeanor
{
    internal static class StringEncryptor
    {
        internal static string Apply(string input)
        {
			return string.Intern(new string((new List<char>(input.ToCharArray()).Select(c => (char)((int)c - 5225)).ToArray())));
        }
    }
}
