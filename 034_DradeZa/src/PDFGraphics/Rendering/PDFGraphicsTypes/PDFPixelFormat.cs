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
        Format8bppIndexed,
        // The other 32-bit System.Drawing names, which AColorSpace.GetStreamFromBitmap writes as
        // DeviceRGB (after the first four so their values stay).
        Format32bppRgb,
        Format32bppXrgb,
        Format32bppPArgb,
        Format16bppRGB555
    }
}
