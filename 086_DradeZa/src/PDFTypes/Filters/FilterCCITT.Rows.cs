using System.IO;
using Mirilix.Core.Utilities.IO;

namespace DradeZa.PDFTypes.Filters
{
    /// <summary>
    /// The CCITT decode for a stream whose Rows entry is known and that has no EndOfBlock marker
    /// (FilterCCITT.Decode calls it): exactly pRows rows are decoded.
    /// </summary>
    internal partial class FilterCCITT
    {
        unsafe public static Stream Decode(
            MonochromeFilters.Buffer input,
            MonochromeFiltersAPI.Ccitt.Params ccitt,
            int columns,
            int rows)
        {
            BBMemoryStream decodedBitmap = new BBMemoryStream();

            fixed (byte* buffer = input.Data)
            {
                MonochromeFiltersAPI.Ccitt.FaxDecode(
                    (System.IntPtr)buffer,
                    input.Position,
                    input.Count,
                    columns,
                    rows,
                    ccitt,
                    decodedBitmap.AppendRawBytes
                    );
            }

            decodedBitmap.Seek(0, SeekOrigin.Begin);
            return decodedBitmap;
        }
    }
}
