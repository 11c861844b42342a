namespace DradeZa.Forms.Signature
{
    using DradeZa;
    using DradeZa.PDFTypes;

    /// <summary>
    /// Defines the <see cref="TransformMethodUR" />
    /// </summary>
    internal class TransformMethodUR : TransformMethod
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TransformMethodUR"/> class.
        /// </summary>
        /// <param name="pDoc">The <see cref="Document"/></param>
        /// <param name="pTransformParams">The <see cref="PDFDictionary"/></param>
        internal TransformMethodUR(Document pDoc, PDFDictionary pTransformParams)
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
            return true;
        }
    }
}
