namespace Mirilix.Types.Core.Enums
{
    /// <summary>
    /// Digital Signature Type - Types of permitted changes
    /// </summary>
    public enum DigitalSignaturePermittedChanges
    {
        /// <summary>
        /// No changes
        /// </summary>
        NoChanges,

        /// <summary>
        /// Form signatures
        /// </summary>
        FormsSignatures,

        /// <summary>
        /// Markups, form and signatures
        /// </summary>
        MarkupsFormsSignatures
    }
}
