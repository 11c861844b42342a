/// <summary>
/// Subtracts 5225 from every character code and returns the interned result, so equal decoded
/// strings share one instance.
/// </summary>
internal static class StringDecoder
{
        internal static string Decode(string encoded)
        {
            char[] chars = encoded.ToCharArray();
            char[] source = chars;
            for (int i = chars.Length; i > 0; i--)
            {
                chars[i - 1] = (char)(source[i - 1] - 5225);
                source = chars;
            }
            return string.Intern(new string(chars));
        }
}
