/*
 * Submission outcomes, from None at zero through failed checks to Ok and DataEncrypted.
 */
namespace Mirilix.Core.XFA.ServerInteraction{
    enum SubmissionResults
    {
        None,
        AbortAfterPreSubmit,
        ValidationFailed,
        NullTestsFailed,
        FormatTestsFailed,
        PreSubmitOK,
        SignatureFailed,
        Ok,
        DataEncrypted
    }
}
