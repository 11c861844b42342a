namespace CalvoNia.Utils
{
    /// <summary>
    /// File extensions of the images and documents an export writes.
    /// </summary>
    public static class Constants
    {
        public const string SVG_EXTENSION = ".svg";
        public const string PNG_EXTENSION = ".png";
        public const string PDF_EXTENSION = ".pdf";
    }
}
