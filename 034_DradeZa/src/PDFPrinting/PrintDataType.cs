/*
 * none = 0 is the default, and raw and emf follow as 1 and 2.
 */
namespace DradeZa.PDFPrinting
{
    public enum PrintDataType
    {
        none = 0,
        raw,
        emf
    }
}
