/*
 * Holds the result of checking a signature's timestamp: its status, signing time, certificate and
 * chain, all fixed by the constructor and read-only afterwards. It derives display text from these
 * values: a localized status message, a formatted signing time and the authority name read from
 * the certificate.
 */
using DradeZa.PDFTypes.Extended;
using DradeZa.Properties;
using DradeZa.Util;
using Mirilix.Types.Core.Enums;
using Mirilix.Core.Utilities.Cryptography;
using System;
using System.Security.Cryptography.X509Certificates;

namespace DradeZa.Forms.Signature
{
    /// <summary>
    /// Simple read-only implementation of the ISignatureTimeStamp interface
    /// </summary>
    public class SignatureTimeStamp : ISignatureTimeStamp
    {
        public SignatureTimeStamp(DigitalSignature.TimeStampStatus pStatus,
            DateTime pSigningTime, X509Certificate2 pCert, X509Chain pChain)
        {
            this.Status = pStatus;
            this.SigningTime = pSigningTime;
            this.Certificate = pCert;
            this.CertificateChain = pChain;
        }

        public DigitalSignature.TimeStampStatus Status { get; private set; }
        public DateTime SigningTime { get; private set; }

        public String SigningTimeFormatted
        {
            // The stored time is converted to local time before formatting, so the text depends on
            // the time zone of the machine.
            get { return new PDFDate(this.SigningTime.ToLocalTime()).ToDigitalSignatureFormat(); }
        }
        public X509Certificate2 Certificate { get; private set; }
        public X509Chain CertificateChain { get; private set; }
        public String StatusMessage
        {
            get
            {
                // Statuses other than Valid, Invalid and NotTrusted reach the default branch and
                // yield null, so callers must handle a null message.
                switch (this.Status)
                {
                    case (DigitalSignature.TimeStampStatus.Valid):
                        return Resources.StrSignatureValid;
                    case (DigitalSignature.TimeStampStatus.Invalid):
                        return Resources.StrSignatureInvalid;
                    case (DigitalSignature.TimeStampStatus.NotTrusted):
                        return Resources.StrSignatureNotTrusted;
                    default:
                        break;
                }
                return null;
            }
        }

        public String Authority
        {
            // Read from the certificate on each call rather than stored.
            get { return this.Certificate.GetAuthorityName(); }
        }
    }
}
