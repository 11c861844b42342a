/*
 * Formats a byte count as text using 1024-based units, with two decimals for GB, MB and KB and a
 * whole number for bytes.
 */
using System.Text;

namespace Mirilix.Windows.Tabs.Studio.Extensions
{
    public static class LongExtensions
    {
        public static string ToByteString(this long pByteSize)
        {
            const long d = 1024L;

            var builder = new StringBuilder();

            const long gB = d * d * d;
            const long mB = d * d;
            const long kB = d;

            // The comparisons are strict, so exactly 1024 prints "1024 bytes" while 1536 prints
            // "1.50 KB"; zero and negative values also fall to the bytes branch.
            if (pByteSize > gB)
            {
                builder.AppendFormat("{0:0.00} GB", pByteSize / (double)gB);
            }
            else if (pByteSize > mB)
            {
                builder.AppendFormat("{0:0.00} MB", pByteSize / (double)mB);
            }
            else if (pByteSize > kB)
            {
                builder.AppendFormat("{0:0.00} KB", pByteSize / (double)kB);
            }
            else
            {
                builder.AppendFormat("{0} bytes", pByteSize);
            }

            return builder.ToString();
        }
    }
}
