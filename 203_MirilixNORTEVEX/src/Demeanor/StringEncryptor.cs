namespace Demeanor
{
	internal static class StringEncryptor
	{
		internal static string ᐁ(string encrypted)
		{
			char[] chars = encrypted.ToCharArray();

			for (int i = chars.Length; i > 0; )
			{
				// Decrement happens first, so both sides index the same character; results wrap
				// below zero.
				chars[--i] = (char)(chars[i] - 5225);
			}
			// Interning makes repeated decodes return one shared instance.
			return string.Intern(new string(chars));
		}
	}
}
