namespace Mirilix.Types.Core.Enums
{
    /// <summary>
    /// Digital Signature Type - Types of permitted changes
    /// </summary>
    public enum DigitalSignatureType
    {
        /// <summary>
        /// None
        /// </summary>
        None,

        /// <summary>
        /// Digital Signature
        /// </summary>
        DigitalSignature,

        /// <summary>
        /// Cert Doc MDP - No Changes Allowed
        /// </summary>
        CertDocMDPNoChangesAllowed,

        /// <summary>
        /// Cert Doc MDP - Fill Form Fields
        /// </summary>
        CertDocMDPFillFormFields,

        /// <summary>
        /// Cert Doc MDP - Fill Form Fields and Markups
        /// </summary>
        CertDocMDPFillFormFieldsAndMarkup,

        /// <summary>
        /// Invalid: nothing signed
        /// </summary>
        Invalid
    }
}
