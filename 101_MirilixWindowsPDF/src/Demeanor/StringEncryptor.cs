/*
 * Recovers a string by subtracting a fixed offset from each character, then interning the result.
 */
using System.Runtime.CompilerServices;

namespace Demeanor
{
    internal static class StringEncryptor
	{
		internal static string Decrypt(string encoded)
		{
			var chars = encoded.ToCharArray();
			for (var index = chars.Length; index-- > 0; chars[index] =(char)(chars[index]-5225));
			return string.Intern(new string(chars));
		}
	}
}
