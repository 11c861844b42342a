namespace DradeZa.Forms.Signature
{
    /// <summary>
    /// Class to implements an interface to allow for creating a signature.
    /// </summary>
    public interface ISigner
    {
        /// <summary>
        /// Gets the common name of the signer.
        /// </summary>
        string CommonName { get; }

        /// <summary>
        /// Gets the distinguished name of the signer.
        /// </summary>
        string DistinguishedName { get; }

        /// <summary>
        /// Ensures we can compute a signature.
        /// </summary>
        /// <returns>Success.</returns>
        bool PrecomputeSignature();

        /// <summary>
        /// Computes the signature.
        /// </summary>
        /// <param name="pDigest">Based on the hash algorithm.</param>
        /// <returns>The signature.</returns>
        byte[] ComputeSignature(byte[] pDigest);

        /// <summary>
        /// Returns the thumbprint as a string, the same form UpdateUserPreferencesSignatureSize
        /// takes.
        /// </summary>
        string GetSignatureThumbprint();

        /// <summary>
        /// The thumbprint is passed explicitly, so the size is stored against that value rather
        /// than implied by this signer.
        /// </summary>
        void UpdateUserPreferencesSignatureSize(int pSize, string pSignatureThumbprint);
    }
}
