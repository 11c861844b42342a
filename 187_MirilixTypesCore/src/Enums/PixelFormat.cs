namespace Mirilix.Types.Core.Enums
{
    /// <summary>
    /// PixelFormat
    /// </summary>
    public enum PixelFormat
    {
        /// <summary>
        /// 4 bytes per pixel. 32-bit RGBA color
        /// </summary>
        Format32 = 4,

        /// <summary>
        /// 3 bytes per pixel. 24-bit RGB color.
        /// </summary>
        Format24 = 3,

        /// <summary>
        /// 1 byte per pixel. 8-bit grayscale.
        /// </summary>
        Format8 = 1,

        /// <summary>
        /// 1-bit per pixel. 1-bit monochrome. Used when a document only
        /// contains monochrome image data.
        /// </summary>
        Format1 = 1
    }
}
