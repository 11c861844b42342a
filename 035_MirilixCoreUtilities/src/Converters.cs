namespace Mirilix.Core.Utilities
{
    /// <summary>
    /// Append mode enumeration for converter operations.
    /// </summary>
    public enum ConverterAppendMode
    {
        /// <summary>
        /// Indicates a file should be completely overwritten.
        /// </summary>
        Overwrite,

        /// <summary>
        /// Indicates that new content should be appended to a file.
        /// </summary>
        Append,

        /// <summary>
        /// Indicates that new content should be prepended to a file.
        /// </summary>
        Prepend
    }

    /// <summary>
    /// Specifies color depth for converter operations.
    /// </summary>
    public enum ConverterColorDepth
    {
        /// <summary>
        /// Indicates the output should be monochrome (1 bit) black and white.
        /// </summary>
        cMonochrome,

        /// <summary>
        /// Indicates the output should be grey scale.
        /// </summary>
        cGrayScale,

        /// <summary>
        /// Indicates the output should be 16 color.
        /// </summary>
        c16Color,

        /// <summary>
        /// Indicates the output should be a palletized 256 color.
        /// </summary>
        c256Color,

        /// <summary>
        /// Indicates the output should contain 24 bit color information.
        /// </summary>
        c24BitColor
    }

    /// <summary>
    /// File types available for conversion operations.
    /// </summary>
    public enum ConverterFileType
    {
        /// <summary>PDF format</summary>
        PDF,
        
        /// <summary>TIFF format</summary>
        TIFF,
        
        /// <summary>JPEG format</summary>
        JPEG,
        
        /// <summary>PNG format</summary>
        PNG,
        
        /// <summary>PNM format</summary>
        PNM,
        
        /// <summary>BMP format</summary>
        BMP,
        
        /// <summary>PCX format</summary>
        PCX,
        
        /// <summary>Postscript format</summary>
        Postscript,
        
        /// <summary>EPS format</summary>
        EPS,
        
        /// <summary>PCLXL format</summary>
        PCLXL,
        
        /// <summary>HPGL format</summary>
        HPGL,
        
        /// <summary>PSD format</summary>
        PSD,
        
        /// <summary>DWF format</summary>
        DWF,
        
        /// <summary>GIF format</summary>
        GIF = 14,
        
        /// <summary>EMF format</summary>
        EMF,
        
        /// <summary>EXIF format</summary>
        EXIF,
        
        /// <summary>WMF format</summary>
        WMF
    }

    /// <summary>
    /// Image compression types for converter operations.
    /// </summary>
    public enum ConverterImageCompression
    {
        /// <summary>Default compression</summary>
        Default = -1,
        
        /// <summary>Flate compression</summary>
        Flate = 0,
        
        /// <summary>JPEG compression</summary>
        JPEG = 1
    }
}
