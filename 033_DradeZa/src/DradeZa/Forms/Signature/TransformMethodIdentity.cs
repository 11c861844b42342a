namespace DradeZa.Forms.Signature
{
    using DradeZa;
    using DradeZa.PDFTypes;

    /// <summary>
    /// Defines the <see cref="TransformMethodIdentity" />
    /// </summary>
    internal class TransformMethodIdentity : TransformMethod
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TransformMethodIdentity"/> class.
        /// </summary>
        /// <param name="pDoc">The <see cref="Document"/></param>
        /// <param name="pTransformParams">The <see cref="PDFDictionary"/></param>
        internal TransformMethodIdentity(Document pDoc, PDFDictionary pTransformParams)
            : base(pDoc, pTransformParams)
        {
        }

        /// <summary>
        /// The ParseData
        /// </summary>
        protected override void ParseData()
        {
        }

        /// <summary>
        /// The BuildData
        /// </summary>
        protected void BuildData()
        {
        }

        /// <summary>
        /// The ValidateDigest
        /// </summary>
        /// <param name="pDigitalSignatureReference">The <see cref="DigestSignatureReference"/></param>
        /// <returns>The <see cref="bool"/></returns>
        internal override bool ValidateDigest(DigestSignatureReference pDigitalSignatureReference)
        {
            // Identity is always valid
            return true;
        }
    }
}
