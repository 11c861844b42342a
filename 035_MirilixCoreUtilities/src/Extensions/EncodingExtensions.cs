using System.Text;
using System.Diagnostics.CodeAnalysis;

namespace Mirilix.Core.Utilities.Extensions
{
    /// <summary>
    /// Extension methods for the Encoding Class
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "If the this value is null, there will be a null ref exception.")]
    public static class EncodingExtensions
    {
        /// <summary>
        /// Gets the string representation of the entire buffer.
        /// </summary>
        /// <param name="pEncoding">The encoding object to use</param>
        /// <param name="pBuffer">The buffer value to convert.</param>
        public static string GetString(this Encoding pEncoding, byte[] pBuffer)
        {
            return pEncoding.GetString(pBuffer, 0, pBuffer.Length);
        }
    }
}
