/*
 * Formats a byte count as text by dividing it by the largest 1024-based unit it strictly exceeds
 * and showing two decimals. A count of 1024 or less is printed as a whole number of bytes.
 */
namespace Mirilix.Studio.API.Client.Model
{
    using System.Text;
    using Mirilix.Studio.API.Model;

    /// <summary>
    /// Provides a mechanism to pretty print a <see cref="System.Int64"/> byte size.
    /// </summary>
    public class BytePrinter
        : IBytePrinter
    {
        /// <inheritdoc />
        public string Print(long pByteSize)
        {
            var sb = new StringBuilder();

            const long ONE_GIG = 1024L * 1024L * 1024L;
            const long ONE_MEG = 1024L * 1024L;
            const long ONE_KILO = 1024L;

            // The comparisons are strict, so exactly 1024 prints as "1024 bytes" and 1536 prints
            // as "1.50 KB". Negative sizes fall through to the bytes branch.
            if (pByteSize > ONE_GIG)
            {
                sb.AppendFormat("{0:0.00} GB", ((double)pByteSize) / ONE_GIG);
            }
            else if (pByteSize > ONE_MEG)
            {
                sb.AppendFormat("{0:0.00} MB", ((double)pByteSize) / ONE_MEG);
            }
            else if (pByteSize > ONE_KILO)
            {
                sb.AppendFormat("{0:0.00} KB", ((double)pByteSize) / ONE_KILO);
            }
            else
            {
                sb.AppendFormat("{0} bytes", (double)pByteSize);
            }

            return sb.ToString();
        }
    }
}
