using System;

namespace Demeanor
{
	internal static class StringEncryptor
	{
		/// <summary>
		/// Subtracts 5225 from every char, wrapping through the char cast in unchecked context,
		/// then interns the result.
		/// </summary>
		internal static string Decrypt(string encrypted)
		{
			char[] chrArray = encrypted.ToCharArray();
			for (int j = (int)chrArray.Length - 1; j >= 0; j--)
			{
				chrArray[j] = (char)(chrArray[j] - 5225);
			}
			return String.Intern(new string(chrArray));
		}
	}
}
