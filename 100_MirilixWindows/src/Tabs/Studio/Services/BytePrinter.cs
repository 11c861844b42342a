/*
 * Formats a byte count as text in GB, MB or KB with two decimals, or as plain bytes.
 */
using System.Text;

namespace Mirilix.Windows.Tabs.Studio.Services
{
	public class BytePrinter : IBytePrinter
	{
		public string Print(long pByteSize)
		{
			const long GigBytes = 1024*1024*1024;
			const long MegaBytes = 1048576;
			const long KiloBytes = 1024;

			StringBuilder sb = new StringBuilder();

			// The comparisons are strict, so exactly 1024 bytes prints "1024 bytes" and exactly
			// 1048576 prints "1024.00 KB". Zero and negative sizes fall through to the bytes
			// branch.
			if (pByteSize > GigBytes)
			{
				sb.AppendFormat("{0:0.00} GB", ((double) pByteSize/GigBytes));
			}
			else if (pByteSize > MegaBytes)
			{
				sb.AppendFormat("{0:0.00} MB", ((double) pByteSize/MegaBytes));
			}
			else if (pByteSize > KiloBytes)
			{
				sb.AppendFormat("{0:0.00} KB", ((double) pByteSize/KiloBytes));
			}
			else
			{
				sb.AppendFormat("{0} bytes", ((double) pByteSize));
			}
			return sb.ToString();
		}
	}
}
