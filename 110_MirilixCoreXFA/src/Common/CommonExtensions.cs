namespace Mirilix.Core.XFA.Common
{
    internal static class CommonExtensions
    {
        /// <summary>
        /// Checks to see if a string is made up solely of digits.
        /// </summary>
        /// <param name="input">The string to check.</param>
        /// <returns><em>True</em> if the string contains only digits. Otherwise <em>false</em>.</returns>
        public static bool IsAllDigits(this string input)
        {
            // Null, empty and whitespace-only input all count as all digits, so callers must check
            // emptiness themselves.
            if (string.IsNullOrWhiteSpace(input))
            {
                return true;
            }
            foreach (char c in input)
            {
                // char.IsDigit accepts any Unicode decimal digit, not just '0' to '9'.
                if (!char.IsDigit(c))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
