using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Mirilix.Core.Utilities.Extensions
{
    /// <summary>
    /// Contains extension methods for the <see cref="string"/> class.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Determines whether the path ends with the PDF file extension.
        /// </summary>
        /// <param name="path">The Path in question</param>
        public static bool IsPdfFileName(this string path)
        {
            return path.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Indicates whether the specified string is null or an empty string ("").
        /// </summary>
        /// <param name="pStr">The String to Check</param>
        /// <returns>True if the parameter is null or an empty string (""); otherwise, false.</returns>
        public static bool IsNullOrEmpty(this string pStr)
        {
            return string.IsNullOrEmpty(pStr);
        }

        /// <summary>
        /// Truncates the current string.
        /// </summary>
        /// <param name="value">The string to truncate.</param>
        /// <param name="maxLength">The maximum length of the result.</param>
        /// <returns>The truncated string.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "An exception will be thrown if the value is null.")]
        public static string Truncate(this string value, int maxLength)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            return value.Length > maxLength ? value.Substring(0, maxLength) : value;
        }

        /// <summary>
        /// Returns the specified number of characters located at the end of this instance.
        /// </summary>
        /// <param name="value">The string to truncate.</param>
        /// <param name="count">The requested count of characters</param>
        /// <returns>The portion of the string described by <paramref name="count"/>, starting from the right hand side. If <paramref name="count"/> is greater than the length of the string, the entire string is returned.</returns>
        public static string LastNCharacters(this string value, int count)
        {
            if (count < 0)
            {
                throw new ArgumentException("count");
            }

            if (value == null)
            {
                return string.Empty;
            }

            return value.Length <= count ? value : value.Substring(value.Length - count);
        }

        /// <summary>
        /// Strips all hidden/control characters from the string.
        /// </summary>
        public static string CleanHiddenCharacters(this string value)
        {
            return new string(value.Where(CharExtensions.IsVisible).ToArray());
        }
    }
}
