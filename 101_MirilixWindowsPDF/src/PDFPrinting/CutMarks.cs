namespace Mirilix.Windows.PDF.PDFPrinting
{
    /// <summary>
    /// Defines what style of cropmarks print on each sheet and whether crop marks print at all.
    /// </summary>
    public enum CutMarks
    {
        /// <summary>
        /// No cut marks will be printed
        /// </summary>
        None,
        /// <summary>
        /// cutmarks printed to follow the Western Style, where cut marks point into the center of the page
        /// </summary>
        WesternStyle,
        /// <summary>
        /// cutmarks printed to follow the Eastern Style, where cut marks point outside the center of the sheet
        /// </summary>
        EasternStyle
    }
}
