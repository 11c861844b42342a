/*
 * Four print option enums, each starting at 0: what content to print, which engine to use, how
 * many pages go on a sheet and how they are laid out.
 */
namespace DradeZa.PDFPrinting
{
    public enum PrintContentEnum
    {
        DocumentAndMarkups=0,
       DocumentOnly, 
        MarkupsOnly
    }

    public enum PrintEngineEnum
    {
        Vector = 0,
        Image,
        GridFlattener,
        ImageVectorGridFlattener
    }

    /// <summary>
    /// Member values are positions, not page counts: num2 = 0, num8 = 5 and Custom = 14.
    /// </summary>
    public enum PagesPerSheetEnum
    {
        num2 = 0,
        num3,
        num4,
        num5,
        num6,
        num8,
        num9,
        num10,
        num12,
        num15,
        num16,
        num20,
        num24,
        num32,
        Custom
    }

    public enum PagesPerSheetLayoutEnum
    {
        Horizontal = 0,
        HorizontalReverse,
        Vertical,
        VerticalReverse,
        NegitiveHorizontal,
        NegitiveHorizontalReverse,
        NegitiveVertical,
        NegitiveVerticalReverse
    }    
}
