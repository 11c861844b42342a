/*
 * Declares signature types: a renderer that draws a validation state, the kinds of signature or
 * certification a field carries, and a processor that checks CMS data. ValidateCms returns a
 * certificate status and hands back the subject, issuer and time stamp through out parameters.
 */
using Mirilix.Core.Utilities.Cryptography;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.Dependencies.Cryptography;
using DradeZa.PDFGraphics.PathBuilder;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Filters;

namespace DradeZa.Forms.Signature
{
    public interface ISignatureValidationRenderer
    {
        void Render(APDFGraphics pGraphics, DigitalSignature.ValidationEnum pValidation);
    }

    /// <summary>
    /// None is 0, so an unset value means no signature.
    /// </summary>
    public enum DigitalSignatureType
    {
        None,
        DigitalSignature,
        CertDocMDPNoChangesAllowed,
        CertDocMDPFillFormFields,
        CertDocMDPFillFormFieldsAndMarkup,
        // a DocMDP permission level outside 1-3, and a plain signature without a transform method
        Invalid,
        PKCS7Detached
    }

    public interface ISignatureProcessor
    {
        /// <summary>
        /// pDetached says whether pData is signed content held outside the CMS structure in
        /// pCertificate.
        /// </summary>
        DigitalSignature.CertificateStatus ValidateCms(DigitalSignature pSignature, byte[] pCertificate, byte[] pData, bool pDetached, out DistinguishedName pSubject, out DistinguishedName pIssuedBy, out ISignatureTimeStamp pTimeStamp);
    }
}
