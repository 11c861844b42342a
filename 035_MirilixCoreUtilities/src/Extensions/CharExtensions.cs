using System.Globalization;

namespace Mirilix.Core.Utilities.Extensions
{
    public static class CharExtensions
    {
        /// <summary>
        /// Checks if a character is visible
        /// </summary>
        /// <param name="value">The character to check</param>
        public static bool IsVisible(this char value)
        {
            var unicode = char.GetUnicodeCategory(value);

            if (unicode == UnicodeCategory.Control || unicode == UnicodeCategory.Format)
            {
                return false;
            }

            return true;
        }
    }
}
