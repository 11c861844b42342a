namespace Mirilix.Studio.API.Model
{
    /// <summary>
    /// A byte count as the file lists show it: rounded to two decimals in the largest 1024-based unit (BytePrinter).
    /// </summary>
    public static class BytePrinterExtensions
    {
        public static string ApproximateFileSizeDisplay(this long pByteSize)
        {
            return new BytePrinter().Print(pByteSize);
        }
    }
}
