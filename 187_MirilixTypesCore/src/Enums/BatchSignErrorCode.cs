namespace Mirilix.Types.Core.Enums
{
    /// <summary>
    /// Batch sign error code
    /// </summary>
    public enum BatchSignErrorCode
    {
        /// <summary>
        /// success
        /// </summary>
        Success = 0,

        /// <summary>
        /// certification doesn't allow
        /// </summary>
        CertificationDoesntAllow,

        /// <summary>
        /// unspecified error
        /// </summary>
        UnspecifiedError,

        /// <summary>
        /// nothing found to sign
        /// </summary>
        NothingFoundToSign,

        /// <summary>
        /// exception encountered
        /// </summary>
        ExceptionEncountered,

        /// <summary>
        /// the certified seal's signature failed
        /// </summary>
        CertifiedSealSigError,

        /// <summary>
        /// applying changes failed
        /// </summary>
        ApplyingChanges,

        /// <summary>
        /// did not apply
        /// </summary>
        DidNotApply
    }
}
