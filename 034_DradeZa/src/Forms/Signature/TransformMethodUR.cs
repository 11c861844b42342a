using DradeZa;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Streams;
using System.Collections.Generic;

namespace DradeZa.Forms.Signature
{
    /// <summary>
    /// usage rights
    /// Pdf.TransformParams -> Dictionary
    /// </summary>
    internal class TransformMethodUR : TransformMethod
    {
        /// <summary>
        /// Parse constructor.
        /// </summary>
        /// <param name="pDoc">The document.</param>
        /// <param name="pTransformParams">The transform parameters.</param>
        internal TransformMethodUR(Document pDoc, PDFDictionary pTransformParams) :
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
        { }

        /// <summary>
        /// Builds the data.
        /// </summary>
        /// <remarks>
        /// Only called in the build constructor.
        /// </remarks>
        protected void BuildData()
        { }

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
