namespace Demeanor
{
	/// <summary>
	/// A stupid simple string obfuscator.  It uses a simple reverse-order,
	/// addition with overflow cipher.  Should keep the riff-raff away.
	/// </summary>
	internal static class StringEncryptor
	{
		private static char[] key = "KEY_PLACEHOLDER".ToCharArray();

		/// <summary>
		/// Decrypts the given string.
		/// </summary>
		/// <param name="input">The string to be decrypted.</param>
		/// <returns>The decrypted input string.</returns>
		internal static string Decrypt(string input)
		{
			char[] retVal = input.ToCharArray();
			// A copy is read because retVal is overwritten in place. Each output char i is input
			// char i+1, with the last one taken from index 0, minus the key char at i modulo the
			// key length.
			char[] oCopy = (char[])retVal.Clone();
			
			for (int i = retVal.Length - 1; i >= 0; --i)
				retVal[i] = (char)((int)oCopy[(i + 1) % oCopy.Length] - (int)key[i % key.Length]);

			// Interning returns one shared instance for equal results.
			return string.Intern(new string(retVal));
		}
	}
}
