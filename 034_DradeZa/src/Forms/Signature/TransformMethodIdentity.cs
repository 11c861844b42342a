using DradeZa;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Streams;

namespace DradeZa.Forms.Signature
{
    /// <summary>
    /// Identity transformation, unmodified document
    /// No data on signature dictionaries
    /// </summary>
    internal class TransformMethodIdentity : TransformMethod
    {
        /// <summary>
        /// Parse constructor.
        /// </summary>
        /// <param name="pDoc">The document.</param>
        /// <param name="pTransformParams">The transform parameters.</param>
        internal TransformMethodIdentity(Document pDoc, PDFDictionary pTransformParams) :
            base(pDoc, pTransformParams)
        {
        }

        /// <summary>
        /// Parses the data.
        /// </summary>
        /// <remarks>
        /// Only called in the parse constructor.
        /// </remarks>
        protected override void ParseData()
        {
        }

        /// <summary>
        /// Builds the data.
        /// </summary>
        /// <remarks>Only called in the build constructor.</remarks>
        protected void BuildData()
        {
        }

        /// <summary>
        /// Validates the digest.
        /// </summary>
        /// <param name="pDigitalSignatureReference">The digital signature reference.</param>
        /// <returns>Results of the validation against this transform method.</returns>
        internal override TransformMethod.MDPValidationResults ValidateDigest(DigestSignatureReference pDigitalSignatureReference)
        {
            return MDPValidationResults.Success;
        }
    }
}
