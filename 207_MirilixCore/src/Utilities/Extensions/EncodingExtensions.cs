using System.Text;

namespace Mirilix.Core.Utilities.Extensions
{
    /// <summary>
    /// Helpers on encoding-related activities
    /// </summary>
    public static class EncodingExtensions
    {
        /// <summary>
        /// Wrapper on byte[]-to-string conversion
        /// </summary>
        public static string GetString(this Encoding pEncoding, byte[] pBuffer)
        {
            return pEncoding.GetString(pBuffer, 0, pBuffer.Length);
        }
    }
}
