using DradeZa.Forms.Signature;
using Mirilix.Core.Utilities.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Mirilix.Windows.PDF.Dependencies
{
    /// <summary>
    /// Validates CMS signatures through the engine's Windows signature processor. The certificate
    /// chain it builds is not handed on.
    /// </summary>
    public class WinSignatureProcessorDefault : ISignatureProcessor
    {
        #region ISignatureProcessor Implementation

        public DigitalSignature.CertificateStatus ValidateCms(DigitalSignature pSignature, byte[] pCertificate, byte[] pData, bool pDetached, out DistinguishedName pSubject, out DistinguishedName pIssuedBy, out ISignatureTimeStamp pTimeStamp)
        {
            X509Chain lChain;
            return DradeZa.Signature.WinSignatureProcessor.ValidateCms(pSignature, pCertificate, pData, pDetached, out pSubject, out pIssuedBy, out pTimeStamp, out lChain);
        }

        #endregion ISignatureProcessor Implementation
    }
}
