namespace Mirilix.Types.Core.Enums
{
    /// <summary>
    /// Digital Signature - Digital ID type
    /// </summary>
    public enum DigitalSignatureDigitalIDType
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
        /// Certified Invisible
        /// </summary>
        CertifyInvisible,

        /// <summary>
        /// Appearance only, no digital ID
        /// </summary>
        AppearanceOnly
    }
}
