/*
 * Read-only view of a certificate's issuer, subject, thumbprint and NotBefore–NotAfter validity
 * window, plus export by content type and reset.
 */
using System;
using DradeZa.Dependencies.Cryptography;

namespace Mirilix.Core.Utilities.Cryptography
{
    public interface IBBX509Certificate2
    {
        string IssuerName { get; }
        DateTime NotAfter { get; }
        DateTime NotBefore { get; }
        string SubjectName { get; }
        string Thumbprint { get; }
        /// <summary>
        /// Resets the cert to a zero state.
        /// </summary>
        void Reset();
        byte[] Export(SOLDAZA509ContentType contentType);
    }
}
