using System.Text;

namespace Mirilix.Studio.API.Client.Model.Utilities
{
    /// <summary>
    /// Properly encodes and decodes strings for Studio REST APIs
    /// </summary>
    public static class RestStringEncoding
    {
        /// <summary>
        /// Encodes by converting the string into UTF-8 encoded bytes, then into a base 64 encoded
        /// string using replacement characters, and prepending a sentinel value of '$.'
        /// </summary>
        /// <param name="plainText">The string to encode.</param>
        /// <returns>Properly base 64 encoded string for usage with REST services.</returns>
        public static string RestStringEncode(string plainText)
        {
            // UTF-8 encode the string for correctness
            var plainTextBytes = Encoding.UTF8.GetBytes(plainText);

            // Replace invalid base 64 URI characters with base 64 URI safe encoded characters
            return "$" + System.Convert.ToBase64String(plainTextBytes).Replace('+', '-').Replace('/', '_');
        }

        /// <summary>
        /// Decodes by first ensuring the sentinel value of '$' has been found,
        /// and then undoing the encoding operation by base 64 decoding the base64Data with proper
        /// replacement of base 64 URI encoded characters back into their native form and finally
        /// converting UTF-8 encoded bytes back into a .NET string.
        /// </summary>
        /// <param name="base64EncodedData">
        /// A base 64 encoded string with a sentinel value of '$.'
        /// </param>
        /// <returns>
        /// Decoded string of the base64EncodedData assuming that it is properly encoded; if not,
        /// this method will provide its input assuming it is already decoded.
        /// </returns>
        public static string RestStringDecode(string base64EncodedData)
        {
            // Ensure '$' sentinel is found.
            if (base64EncodedData.StartsWith("$"))
            {
                // Convert the replacement characters back into their in-situ form, then decode it
                // and convert into UTF-8 content.
                var plainTextBytes = System.Convert.FromBase64String(base64EncodedData.Substring(1).Replace('-', '+').Replace('_', '/'));
                // Only the first character is stripped, so the encoded form carries a single "$"
                // before the base 64 text. For example, "hi" encodes to "$aGk=". Padding "=" is
                // kept in both directions. Text that starts with "$" but is not valid base 64
                // makes FromBase64String throw a FormatException.
                return System.Text.Encoding.UTF8.GetString(plainTextBytes, 0, plainTextBytes.Length);
            }
            else
            {
                // Input without the leading "$" is returned as is and treated as already decoded.
                // A null input throws before this point.
                return base64EncodedData;
            }
        }
    }
}
