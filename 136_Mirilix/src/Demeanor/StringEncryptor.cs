namespace Demeanor
{
	internal static class StringEncryptor
	{
		// Hidden strings are not decoded here: the text is returned as it is given.
		internal static string ᐁ(string a)
		{
			return a;
		}
	}
}
