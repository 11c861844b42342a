using DradeZa.PDFTypes;

namespace DradeZa.Forms.Signature
{
    /// <summary>
    /// The TransformMethodIdentity class handles the case where the TransformMethod Dictionary
    ///    contains the entry using the Identity transform method
    ///    The Identity transformation is defined in section 8.7.3.2, "Identity"
    /// </summary>
    internal class TransformMethodIdentity : TransformMethod
    {
        internal TransformMethodIdentity(Document pDoc, PDFDictionary pTransformParams)
            : base(pDoc, pTransformParams)
        {
        }

        /// <summary>
        /// Identity does not have a TransformParams dictionary
        /// </summary>
        protected override void ParseData()
        {
        }

        /// <summary>
        /// Identity has no additional dictionary
        /// </summary>
        protected void BuildData()
        {
        }

        /// <summary>
        /// Validate the digest of the transformation.
        /// </summary>
        /// <param name="pDigitalSignatureReference"></param>
        internal override MDPValidationResults ValidateDigest(DigestSignatureReference pDigitalSignatureReference)
        {
            // Identity imposes no modification restrictions, so the digest check always succeeds.
            return MDPValidationResults.Success;
        }
    }
}
