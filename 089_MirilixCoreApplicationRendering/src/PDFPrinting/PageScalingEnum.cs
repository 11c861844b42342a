namespace Mirilix.Core.Application.Rendering.PDFPrinting
{
    /// <summary>
    /// Describes how should we scale our pages when printing
    /// </summary>
    public enum PageScalingEnum
    {
        /// <summary>
        /// Prints page without scaling
        /// </summary>
        None = 0x00,

        /// <summary>
        /// Scales page to fit paper
        /// </summary>
        FitToPaper = 0x01,

        /// <summary>
        /// Scales page to fit paper, only if paper is smaller than the page.
        /// If paper is larger than the page, page is not scaled.
        /// </summary>
        ShrinkLargeImages = 0x02,

        /// <summary>
        /// Page is not scaled but prints in separate tiles if the page doesn't fit on one paper.
        /// </summary>
        TileLargePages = 0x03,

        /// <summary>
        /// Scales page to specified scale (default 100%), ignores if page doesn't fit paper.
        /// </summary>
        TileAllPages = 0x04,

        /// <summary>
        /// Page is scaled to custom percentage, prints in separate tiles if the page doesn't fit on one paper.
        /// </summary>
        CustomScalePages = 0x05,

        /// <summary>
        /// Scales page to fit the margins of the printer
        /// </summary>
        FitToMargins = 0x06,

        /// <summary>
        /// Scales page to fit the margins of the printer, only if printable area is smaller than the page.
        /// If printable area is larger than the page, page is not scaled.
        /// </summary>
        ShrinkLargeImagesToMargins = 0x07,

        /// <summary>
        /// Multiple pages per sheet
        /// </summary>
        MultiplePagesPerSheet = 0x08,

        /// <summary>
        /// Page is not scaled. A page larger than the paper is cropped around its center; a smaller page keeps its offset.
        /// </summary>
        CropOrLeaveCenter = 0x09,

        /// <summary>
        /// Page is not scaled. A page larger than the paper is cropped around its center; a smaller page is centered.
        /// </summary>
        CropOrCenter = 0x0A
    }
}
