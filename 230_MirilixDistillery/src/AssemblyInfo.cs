namespace Mirilix.Distillery
{
    /// <summary>
    /// Supported PDF versions by PDFA files
    /// </summary>
    public enum PDFVersion
    {
        /// <summary>PDF 1.4</summary>
        v1_4,
        /// <summary>PDF 1.5</summary>
        v1_5,
        /// <summary>PDF-A 1b</summary>
        vA_1b,
        /// <summary>PDF 1.6</summary>
        v1_6,
        /// <summary>PDF 1.7</summary>
        v1_7
    }

    /// <summary>
    /// Supported JPEG qualities
    /// </summary>
    public enum JPEGQuality
    {
        /// <summary>Low quality settings (only for memory-constrained systems!)</summary>
        Low,
        /// <summary>Medium quality settings</summary>
        Medium,
        /// <summary>High quality settings</summary>
        High,
        /// <summary>Maximum quality settings</summary>
        Maximum
    }

    /// <summary>
    /// Anti-Aliasing Level
    /// </summary>
    public enum AliasLevel
    {
        /// <summary>None</summary>
        None = 0,
        /// <summary>Low</summary>
        Low = 1,
        /// <summary>High</summary>
        Hight = 2
    }

    /// <summary>
    /// Result of the Distillery conversion
    /// </summary>
    public enum DistilleryResult
    {
        /// <summary>Successful conversion</summary>
        Success = 0,
        /// <summary>Canceled by user</summary>
        Canceled = 1,
        /// <summary>Bad output filename</summary>
        BadTargetFilename = -1,
        /// <summary>Unknown error during conversion</summary>
        UnknownConversionError = -2,
        /// <summary>Unknown error during postprocessing</summary>
        UnknownPostprocessingError = -3,
        /// <summary>Could not retrieve all necessary Mirilix permissions</summary>
        MirilixPermissionsError = -4,
        /// <summary>Could not initialize Aspose with a valid license</summary>
        AsposeLicensingError = -5,
        /// <summary>Not enough permissions for conversion</summary>
        PdfPermissionsError = -6,
        /// <summary>Error while trying to open resultant PDF file</summary>
        ErrorViewingPdf = -7,
        /// <summary>Error while trying to finalize resultant PDF file</summary>
        ErrorFinalizingPdf = -8,
        /// <summary>A page range starting from or greater than the number of pages was selected and as a result no pages were exported</summary>
        InvalidPageRanges = -9,
        /// <summary>Attempted to convert a file that requires unsupported functionality</summary>
        UnsupportedFunctionality = -10,
        /// <summary>The target file was unable to be overwritten for Excel and PowerPoint converting</summary>
        UnableToOverwrite = -11,
        /// <summary>Unable to create a PDFA compliant output file</summary>
        CannotCreatePDFA = -12,
        /// <summary>Unable to convert the output file to the chosen PDF version</summary>
        ErrorPdfVersionConversion = -13
    }

    /// <summary>
    /// Settings for which pages to include in the final PDF
    /// </summary>
    public enum PageRangeSettingType
    {
        /// <summary>Only a single page</summary>
        Page,
        /// <summary>All pages</summary>
        All,
        /// <summary>Many custom page ranges</summary>
        Ranges
    }
}
