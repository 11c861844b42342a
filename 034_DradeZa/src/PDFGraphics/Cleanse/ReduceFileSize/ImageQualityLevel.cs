/*
 * Three ordered quality levels take 0 to 2, and None sits apart at -1.
 */
namespace DradeZa.PDFGraphics.Cleanse.ReduceFileSize
{
    public enum ImageQualityLevel
    {
        None = -1,
        Low = 0,
        Medium = 1,
        High = 2
    }
}
