namespace DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes
{
    /// <summary>
    /// Names follow System.Drawing PixelFormat, but the values differ, so they need mapping rather
    /// than a cast.
    /// </summary>
    public enum PDFPixelFormat
    {
        Format24bppRgb,
        Format32bppArgb,
        Format1bppIndexed,
        Format8bppIndexed
    }
}
