using System;
using System.Collections.Generic;
using Mirilix.Core.Utilities.Cryptography;
using DradeZa;
using DradeZa.Forms.Signature;
using DradeZa.Forms.Signature.TrustedIdentities;
using DradeZa.Util;
using Mirilix.Utilities;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Pkcs;

namespace Mirilix.Windows.PDF.Signature
{
  /// <summary>
  /// Class for validating signatures using the .net cryptographic mechanisms available.
  /// Use this class in conjunction with the DradeZa.Forms.Signature.DigitalSignature class to validate signatures.
  /// </summary>
  public class WinSignatureProcessor : ISignatureProcessor
  {
    #region ISignatureProcessor Members

    /// <summary>
    /// Validates a Cryptographic Message Syntax (CMS) signature format, as described by PKCS#7
    /// </summary>
    /// <param name="pSignature">pSignature</param>
    /// <param name="pCertificate">The X509 certificate to be used, can be null</param>
    /// <param name="pData">The data to be validated</param>
    /// <param name="pDetached">Specifies whether the data has been modified in an external file</param>
    /// <param name="pSubject">The name of the entity identified by a certificate</param>
    /// <param name="pIssuedBy">The name of the authority that has signed and issued the certificate</param>
    /// <param name="pTimeStamp">The timestamp for the signature</param>
    /// <returns>One of the certificate options listed in the enumerator <see cref="DigitalSignature.CertificateStatus"/>
    /// indicating whether the validation succeeded</returns>
    public DigitalSignature.CertificateStatus ValidateCms(DigitalSignature pSignature, byte[] pCertificate,
        byte[] pData, bool pDetached, out DistinguishedName pSubject, out DistinguishedName pIssuedBy, out ISignatureTimeStamp pTimeStamp)
    {
      pSubject = null;
      pIssuedBy = null;
      pTimeStamp = null;

      try
      {
        // Compute the message digest and verify it matches that stored in the cms block
        ContentInfo lContent = new ContentInfo(pData);
        SignedCms lCMS = new SignedCms(lContent, pDetached);
        {
          try
          {
            lCMS.Decode(pCertificate);
            // If we've already decoded, we've got a couple ways to verify, use that one that found the error
            ISignatureTimeStamp lTsp = null;
            try
            {
              if (!TSPUtil.ValidateTimeStamp(lCMS, pCertificate, ref lTsp))
              {
                return DigitalSignature.CertificateStatus.NOT_TIMESTAMPED;
              }
            }
            finally
            {
              pTimeStamp = lTsp;
            }
          }
          catch (CryptographicException lException)
          {
            string lMessage = lException.Message.ToLower();
            if (lMessage.Contains("unknown cryptographic algorithm") || lMessage.Contains("invalid algorithm specified"))
            {
              // This is true if SHA256 and AES are being used and the OS doesn't support it
              bool lSuccess = ValidateXP(pData, pCertificate, out pSubject, out pIssuedBy);

              // Do not feel that this approach should be taken until we can test with Windows XP
              if (lSuccess)
              {
                return DigitalSignature.CertificateStatus.VALID;
              }
              // If we failed ValidateXP and we didn't fail because of lack of SHA256 and AES, and we're unable to
              // properly decode this signature, we can't recognize it. There are a couple ways the data could
              // be corrupt causing this error, but we should recognize the certificate.
              try
              {
                int lCount = lCMS.Certificates.Count;
                if (lCount > 0)
                {
                  pSubject = new DistinguishedName(lCMS.Certificates[lCount - 1].SubjectName.Name);
                  pIssuedBy = new DistinguishedName(lCMS.Certificates[lCount - 1].IssuerName.Name);
                }
              }
              catch (Exception x)
              {
                PDFUtil.Report.Err(x, "Unable to retreive certificate information");
              }
              return DigitalSignature.CertificateStatus.NOT_RECOGNIZED;
            }
            else
            {
              PDFUtil.Report.Err(lException);
              return DigitalSignature.CertificateStatus.NO_CERTIFICATE;
            }
          }

          int lCertificateCount = lCMS.Certificates.Count;
          // Check the validity of the data
          try
          {
            lCMS.CheckSignature(true);
          }
          catch (CryptographicException lException)
          {
            if (lException.Message.ToLower().Contains("the data is invalid"))
            {
              // Still may need to recognize the certificate
              if (lCertificateCount > 0)
              {
                pSubject = new DistinguishedName(lCMS.Certificates[lCertificateCount - 1].SubjectName.Name);
                pIssuedBy = new DistinguishedName(lCMS.Certificates[lCertificateCount - 1].IssuerName.Name);
              }
              return DigitalSignature.CertificateStatus.BROKEN;
            }
            else
            {
              return DigitalSignature.CertificateStatus.NO_CERTIFICATE;
            }
          }

          if (lCertificateCount > 0)
          {
            pSubject = new DistinguishedName(lCMS.Certificates[lCertificateCount - 1].SubjectName.Name);
            pIssuedBy = new DistinguishedName(lCMS.Certificates[lCertificateCount - 1].IssuerName.Name);
          }
          else
          {
            pSubject = null;
            pIssuedBy = null;
          }

          List<X509Certificate2> lListCertificates = new List<X509Certificate2>();
          foreach (X509Certificate2 lCertificate in lCMS.Certificates)
          {
            lListCertificates.Add(lCertificate);
          }

          if (!ValidTrustedIdentity(lListCertificates))
          {
            // Verify the signing certificate - This can take a while
            try
            {
              lCMS.CheckSignature(false);
            }
            catch (CryptographicException lException)
            {
              if (lException.HResult == unchecked((int)0x80092010) || lException.Message.ToLower().Contains("the certificate is revoked"))
              {
                return DigitalSignature.CertificateStatus.REVOKED;
              }
              return DigitalSignature.CertificateStatus.UNKNOWN_CERTIFICATE;
            }
          }
        }
      }
      catch (Exception lException)
      {
        PDFUtil.Report.Err(lException);
        return DigitalSignature.CertificateStatus.NO_CERTIFICATE;
      }

      return DigitalSignature.CertificateStatus.VALID;
    }

    /// <summary>
    /// Validates a signature on Windows XP operating systems, which don't support
    /// the SHA256 algorithm or the AES encryption algorithm.
    /// </summary>
    /// <param name="pData">The raw content data of the signature</param>
    /// <param name="pCertificate">The certificate that will be used for validation, can be null</param>
    /// <param name="pSubject">The name of the entity identified by a certificate</param>
    /// <param name="pIssuedBy">The name of the authority that has signed and issued the certificate</param>
    /// <returns></returns>
    private bool ValidateXP(byte[] pData, byte[] pCertificate, out DistinguishedName pSubject,
        out DistinguishedName pIssuedBy)
    {
      pSubject = null;
      pIssuedBy = null;

      Version lOSVersion = Environment.OSVersion.Version;
      bool lIsWindowsXP = lOSVersion.Major == 5 && lOSVersion.Minor >= 1;
      if (lIsWindowsXP)
      {
        PDFUtil.Report.Msg("Using Signature Fallback Mechanism for Windows XP");
        try
        {
          List<X509Certificate2> lList = CertUtil.ValidateAESForXP(pData, pCertificate);

          // Get the signers certificate and check trusted identities list.
          int lCount = lList.Count;
          if (lCount > 0)
          {
            pSubject = new DistinguishedName(lList[lCount - 1].SubjectName.Name);
            pIssuedBy = new DistinguishedName(lList[lCount - 1].IssuerName.Name);

            bool lValid = ValidTrustedIdentity(lList);

            // Signers certificate not trusted, proceed to manually validating.
            if (!lValid)
            {
              lValid = lList[lCount - 1].Verify();
            }

            if (lValid)
            {
              return true; //successfully validated.
            }
          }
        }
        catch (Exception x)
        {
          PDFUtil.Report.Err(x, "Windows XP Signature Fallback Mechanism Failed");
        }
      }
      return false;
    }

    /// <summary>
    /// Look up the certificate's thumbprint in order to validate whether this certificate
    /// is a trusted identity
    /// </summary>
    /// <param name="pCertificates">The list of certificates in the certificate chain</param>
    /// <returns>True if the certificate is found and validated in the list of trusted identities</returns>
    private bool ValidTrustedIdentity(List<X509Certificate2> pCertificates)
    {
      if (pCertificates.Count == 1)
      {
        // Check the Trusted Identity list, readonly operation to keep CPU
        // usage to a minimum
        if (Identities.Open(TrustedIdentityOpenMode.READONLY))
        {
          try
          {
            TrustedID lID = Identities.Lookup(pCertificates[0].Thumbprint);
            if (lID != null && lID.ValidateThumbprint())
            {
              // Yup, found in the list, and validated, we trust it.
              return true;
            }
          }
          finally
          {
            Identities.Close();
          }
        }
      }

      // Validation failed, verify signing certificate and entire chain
      // to ensure no certificates have been tampered with.
      try
      {
        X509Chain lChain = new X509Chain();
        // Certificate chain must be complete and be without revocation errors
        // CheckSignature(false) doesn't actually do a revocation check thus removing this will not bypass revocation errors
        lChain.ChainPolicy.RevocationFlag = X509RevocationFlag.EntireChain;
        lChain.ChainPolicy.RevocationMode = X509RevocationMode.Offline;
        lChain.ChainPolicy.VerificationFlags = X509VerificationFlags.IgnoreNotTimeValid;
        for (int lIndex = 0; lIndex < pCertificates.Count - 1; ++lIndex)
        {
          lChain.ChainPolicy.ExtraStore.Add(pCertificates[lIndex]);
        }

        if (lChain.Build(pCertificates[pCertificates.Count - 1]))
        {
          return true; // certificate chain build was successful
        }
      }
      catch
      {
      }

      // The signing certificate could not be found in Trusted Identities,
      // complete certificate chain was not in the signature info,
      // and the signing certificate could not be found in the system certificate store.

      // At this point, check the user's certificate stores for the signing cert
      if (pCertificates.Count == 1)
      {
        if (FindCertificate(pCertificates[0], StoreName.My))
        {
          return true;
        }

        if (FindCertificate(pCertificates[0], StoreName.TrustedPeople))
        {
          return true;
        }
      }

      // Validation failed unfortunately.
      return false;
    }

    /// <summary>
    /// Helper function to validate a certificate in a given certificate store
    /// </summary>
    /// <param name="pCertificate">The certificate to find in the store</param>
    /// <param name="pStore">The desired store to search for the certificate</param>
    /// <returns>True if the certificate is located in the store</returns>
    private bool FindCertificate(X509Certificate2 pCertificate, StoreName pStore)
    {
      bool lIdentityFound = false;
      X509Store lStore = new X509Store(pStore, StoreLocation.CurrentUser);
      lStore.Open(OpenFlags.ReadOnly);
      foreach (X509Certificate2 lCert in lStore.Certificates)
      {
        if (lCert.Thumbprint == pCertificate.Thumbprint)
        {
          lIdentityFound = true;
          break;
        }
      }
      lStore.Close();
      return lIdentityFound;
    }

    /// <summary>
    /// Displays the certificate data in a modal dialog.
    /// </summary>
    /// <param name="pSignature">The signature containing the certificate display</param>
    public void ShowCertificate(IntPtr pHwnd, DigitalSignature pSignature)
    {
      try
      {
        byte[] lCert = pSignature.Certificate;
        if (lCert != null)
        {
          X509Certificate2 lCertInfo = new X509Certificate2(lCert);
          X509Certificate2UI.DisplayCertificate(lCertInfo, pHwnd);
          lCertInfo.Reset();
        }
      }
      catch (Exception lException)
      {
        PDFUtil.Report.Err(lException);
      }
    }

    /// <summary>
    /// Load the certificate so that it can be Asserted as trusted
    /// </summary>
    /// <param name="pSignature">The signature containing the certificate</param>
    public X509Certificate2 LoadCertificate(DigitalSignature pSignature)
    {
      try
      {
        byte[] lCert = pSignature.Certificate;
        if (lCert != null)
        {
          return new X509Certificate2(lCert);
        }
      }
      catch (Exception lException)
      {
        PDFUtil.Report.Err(lException);
      }
      return null;
    }
    #endregion ISignatureProcessor Members
  }
}
