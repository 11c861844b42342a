/*
 * Outcome codes for a conversion: 0 for success, 1 for cancel and a distinct negative value for
 * each failure kind. ApplyPageSettings raises UnknownConversionError wrapped in a
 * DistilleryException.
 */
namespace Mirilix.DistilleryMS
{
    public enum DistilleryResult
    {
        Success = 0,
        Canceled = 1,
        // note that these are negative numbers
        BadTargetFilename = -1,
        UnknownConversionError = -2,
        UnknownPostprocessingError = -3,
        MirilixPermissionsError = -4,
        AsposeLicensingError = -5, 
        PdfPermissionsError = -6,
        ErrorViewingPdf = -7,
        ErrorFinalizingPdf = -8,
        InvalidPageRanges = -9,
        UnsupportedFunctionality = -10,
        UnableToOverwrite = -11,
        CannotCreatePDFA = -12,
        MustSaveDocument = -13,
    }
}
