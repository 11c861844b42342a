namespace Demeanor
{
    /// <summary>
    /// This class provides a static string decryption method
    /// </summary>
    internal static class StringEncryptor
    {
        /// <summary>
        /// take an encrypted string and return the decrypted string
        /// </summary>
        /// <param name="s">The string to be decrypted</param>
        /// <returns>a decrypted string</returns>
		internal static string Decrypt(string s)
		{
		    char[] arr = s.ToCharArray();

			char[] borrowed = arr;
			int length = arr.Length;

		    while (length > 0)
		    {
		        int count = length - 1;
		        int index = count;
		        arr[count] -= (char) 5225;
		        arr = borrowed;
		        length = index;
		    }

		    return string.Intern(new string(arr));
		}
    }
}
