namespace Mirilix.Core.Application.Rendering.PDFPrinting
{
    /// <summary>
    /// Valid options for page range when printing something.
    /// </summary>
    public enum PrintRange
    {
        /// <summary>
        /// Print all pages in the range.
        /// </summary>
        All = 0x01,
        /// <summary>
        /// Print current page in the control.
        /// </summary>
        CurrentPage = 0x02,
        /// <summary>
        /// Print selected pages in the control.  Selection through thumbnails
        /// </summary>
        SelectedPages = 0x04,
        /// <summary>
        /// Print custom range.
        /// </summary>
        Custom = 0x08,
        /// <summary>
        /// Print current view.
        /// </summary>
        CurrentView = 0x10,
        /// <summary>
        /// Range the printer supports. This is a read-only option, it should not be set explicitly.
        /// </summary>
        PageRange = 0x80
    }
}
