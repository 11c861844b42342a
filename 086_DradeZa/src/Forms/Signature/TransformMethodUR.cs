using DradeZa.PDFTypes;

namespace DradeZa.Forms.Signature
{
    /// <summary>
    /// The TransformMethodUR class handles the case where the TransformMethod Dictionary
    ///    contains the entry using the UR transform method
    /// The UR transformation is defined in Adobe's ADBE_RuntimeExtensionsAsPartOfUR
    /// </summary>
    internal class TransformMethodUR : TransformMethod
    {
        internal TransformMethodUR(Document pDoc, PDFDictionary pTransformParams)
            : base(pDoc, pTransformParams)
        {
        }

        /// <summary>
        /// There is an optional Transform Params dictionary
        /// </summary>
        protected override void ParseData()
        {
        }

        /// <summary>
        /// The UR transform method  has an optional transform params dictionary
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
            // No UR restrictions are evaluated here. This check always succeeds.
            return MDPValidationResults.Success;
        }
    }
}
