/*
 * Turns a byte count into short text, choosing the largest of GB, MB or KB that the count strictly
 * exceeds and showing two decimals.
 */
using System.Text;

namespace Mirilix.Studio.API.Model
{
    public class BytePrinter : IBytePrinter
    {
        public string Print(long pByteSize)
        {
            var lResult = new StringBuilder();

            const long ciG = 1073741824L;
            const long ciM = 1048576L;
            const long ciK = 1024L;
            // Comparisons are strict: 1024 prints "1024 bytes", 1073741824 prints "1024.00 MB" and
            // 1536 prints "1.50 KB". The decimal separator follows the current culture.
            if (pByteSize > ciG)
                lResult.AppendFormat("{0:0.00} GB", (double) pByteSize/ciG);
            else if (pByteSize > ciM)
                lResult.AppendFormat("{0:0.00} MB", (double) pByteSize/ciM);
            else if (pByteSize > ciK)
                lResult.AppendFormat("{0:0.00} KB", (double) pByteSize/ciK);
            else lResult.AppendFormat("{0} bytes", (double) pByteSize);

            return lResult.ToString();
        }
    }
}
