/*
 * Decodes a string by lowering every character code by a fixed amount, then interns the result.
 */
namespace Demeanor {
	internal static class StringEncryptor {
		internal static string Decode(string encoded) {
			char[] chars = encoded.ToCharArray();
			char[] result = chars;
			// Runs from the last character to the first, editing the shared array in place.
			for (int index = chars.Length; --index >= 0;)
				result[index] = (char)((int)(chars[index]) - 5225);
			// Equal decoded strings return one shared instance.
			return string.Intern(new string(result));
		}
	}
}
