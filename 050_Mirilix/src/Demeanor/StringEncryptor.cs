/*
 * Subtracts 5225 from every character code of the input and returns the interned result, so equal
 * outputs share one string instance.
 */
using System.Runtime.CompilerServices;

namespace Demeanor
{
	internal static class StringEncryptor
	{
		internal static string Decrypt(string original)
		{
			char[] toReturn = original.ToCharArray();
			for (int i = toReturn.Length - 1; i >= 0; i--)
			{
				toReturn[i] = (char)((int)toReturn[i] - 5225);
			}
			return string.Intern(new string(toReturn));
		}
	}
}
