using System;
using System.Text;

namespace Mirilix.Studio.API.Model
{
    /// <summary>
    /// The encoded form is Base64 with '+' turned into '-' and '/' turned into '_', and a leading
    /// "$". The "$" tells the decoder to decode it.
    /// </summary>
    public static class RestStringEncoding
    {
        /// <summary>
        /// Encodes a string in Base-64 so that it can contain UTF-8 characters.
        /// </summary>
        /// <param name="plainText">Plain text.</param>
        /// <returns>A Base-64 encoded string that starts with $.</returns>
        public static string RestStringEncode(string plainText)
        {
            // Throws if plainText is null. An empty string encodes to just "$".
            var plainTextBytes = Encoding.UTF8.GetBytes(plainText);
            // HTTP encoding for the Base64 add-on characters.
            return "$" + Convert.ToBase64String(plainTextBytes).Replace('+', '-').Replace('/', '_');
        }

        /// <summary>
        /// Decodes a Base-64 string so that it can contain UTF-8 characters.
        /// </summary>
        /// <param name="base64EncodedData">A Base-64 encoded string.</param>
        /// <returns>A UTF-8 string.</returns>
        public static string RestStringDecode(this string base64EncodedData)
        {
            // A value without the "$" prefix is returned as it is. Plain text that starts with "$"
            // would therefore be decoded by mistake.
            if (base64EncodedData.StartsWith("$"))
            {
                // Removes the $ character and performs HTTP to Base64 decoding.
                var base64String = base64EncodedData.Substring(1).Replace('-', '+').Replace('_', '/');
                // Padding '=' is kept by the encoder, so input from RestStringEncode decodes.
                // Malformed text throws FormatException.
                var base64EncodedBytes = Convert.FromBase64String(base64String);
                return Encoding.UTF8.GetString(base64EncodedBytes, 0, base64EncodedBytes.Length);
            }
            // Not starting with $, assuming that it does not need Base64 decoding
            return base64EncodedData;
        }
    }
}
