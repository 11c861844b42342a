namespace DradeZa.PDFTypes
{
    /// <summary>
    /// Image encoding types, numbered from 1; None = 0.
    /// </summary>
    public enum ImageTypeEnum
    {
        None = 0,
        Bitmap = 1,
        JPEG = 2,
        JPEG2000 = 3,
        BitmapMono = 4,
        Bitmap_TIFF = 5,
        Bitmap_PNG = 6,
        Bitmap_ZIP = 7,
        JBIG2 = 8,
        // Unencoded samples
        Raw = 9,
        // Encodings an image markup can be given (Auto follows the source image)
        Auto = 10,
        JpegWithMask = 11,
        Png = 12,
        NativeCompressed = 13,
        FlateLossless = 14,
        JpegFlateLossless = 15
    }
}
