/*
 * Declares four enums of integer options for append mode, color depth, compression and file type.
 */
namespace Mirilix.Brewery
{
    public enum pbAppendModeEnu
    {
        Overwrite,
        Append,
        Prepend,
    }

    public enum pbColorDepthEnu
    {
        cMonochrome,
        cGrayScale,
        c16Color,
        c256Color,
        c24BitColor,
    }

    public enum pbCompressionEnu
    {
        /// <summary>
        /// Default is -1, so Flate is 0 and JPEG is 1.
        /// </summary>
        Default = -1,
        Flate,
        JPEG
    }

    public enum pbFileTypeEnu
    {
        PDF,
        TIFF,
        JPEG,
        PNG,
        PNM,
        BMP,
        PCX,
        Postscript,
        EPS,
        PCLXL,
        HPGL,
        PSD,
        DWF,
        /// <summary>
        /// DWF is 12, so no member has the value 13, and EMF, EXIF and WMF are 15, 16 and 17.
        /// </summary>
        GIF = 14,
        EMF,
        EXIF,
        WMF
    }
}
