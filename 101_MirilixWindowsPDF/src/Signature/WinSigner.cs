using System;
using System.Collections.Generic;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using Mirilix.Core.Utilities.Cryptography;
using DradeZa.APreferences;
using DradeZa.Forms.Signature;
using DradeZa.Util;
using RevocationStatusEnum = DradeZa.Forms.Signature.RevocationUtil.RevocationStatusEnum;

namespace Mirilix.Windows.PDF.Signature
{
  /// <summary>
  /// Class for signing documents using the .Net cryptographic API
  /// </summary>
  public class WinSigner : ISigner
  {
    private const int Sha256SignatureAlgorithm = 1;

    private X509Certificate2 _certificate;
    private bool _embedRevocation;
    private List<X509Certificate2> _crls;
    private List<byte[]> _ocsps;
    private List<byte[]> _crlBytes;

    public WinSigner(X509Certificate2 pCertificate)
    {
      _certificate = pCertificate;
      _embedRevocation = false;
      _crls = new List<X509Certificate2>();
      _crlBytes = new List<byte[]>();
      _ocsps = new List<byte[]>();
    }

    #region ISigner Members

    /// <summary>
    /// Retrieves a common name for the certificate
    /// </summary>
    public string CommonName
    {
      get
      {
        return new DistinguishedName(_certificate.SubjectName.Name).CommonName;
      }
    }

    /// <summary>
    /// Retrieves the distinguished name for the certificate
    /// </summary>
    public string DistinguishedName
    {
      get
      {
        return Mirilix.Core.Utilities.Cryptography.DistinguishedName.DecodeDistinguishedName(_certificate.Subject);
      }
    }

    /// <summary>
    /// Returns the predicted size of the signature size with a certain digest method, since different digests are different lengths.
    /// </summary>
    /// <param name="pPredictedLength">The length of the signature - Only valid if method has executed</param>
    /// <returns>True if we have reported a length estimate</returns>
    public bool PrecomputeSignature(out int pPredictedLength)
    {
      var certBytes = _certificate.RawData; // Don't remove this, Reset() in MuPDF seems to not work correctly
      var lChain = new X509Chain();
      lChain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
      lChain.ChainPolicy.VerificationFlags = X509VerificationFlags.IgnoreWrongUsage;
      lChain.Build(_certificate);
      int lCertCount = lChain.ChainElements.Count;
      // ok, 4k is just a wild guess.
      pPredictedLength = (int)Math.Max(lCertCount * 4000, 16000);

      string lTSAUrl;
      if (TSPUtil.TryExtractTSAUrl(_certificate, out lTSAUrl))
      {
        pPredictedLength += 5000;
      }

      try
      {
        for (int i = 0; i < lChain.ChainElements.Count; i++)
        {
          var lCert = lChain.ChainElements[i].Certificate;
          string lOCSPURL = null;
          if (RevocationUtil.TryExtractOCSPUrl(lCert, ref lOCSPURL))
          {
            var lIssuer = i < lChain.ChainElements.Count - 1 ? lChain.ChainElements[i + 1].Certificate : null;
            if (lIssuer == null)
            {
              continue;
            }
            byte[] lOCSPData = null;
            List<X509Certificate2> lCertificates = null;
            var lOCSPStatus = RevocationUtil.ProcessOCSP(lCert, lIssuer, lOCSPURL, ref lOCSPData, ref lCertificates);

            switch (lOCSPStatus)
            {
              case RevocationStatusEnum.Good:
                foreach (var lCertificate in lCertificates)
                {
                  _crls.Add(lCertificate);
                }
                _ocsps.Add(lOCSPData);
                pPredictedLength += lCertificates.Count * 4000;
                pPredictedLength += lOCSPData.Length;
                _embedRevocation = true;
                break;
              case RevocationStatusEnum.Revoked:
                PDFUtil.Report.Err("Signature cannot be created, certificate has been revoked");
                return false;
            }
          }

          List<string> lCrlUrls = null;

          if (RevocationUtil.TryExtractCRLURL(lCert, ref lCrlUrls))
          {
            foreach (var lCrlUrl in lCrlUrls)
            {
              byte[] lCRLData = null;
              var lCrlStatus = RevocationUtil.ProcessCRL(lCert, lCrlUrl, ref lCRLData);

              switch (lCrlStatus)
              {
                case RevocationStatusEnum.Good:
                  _crlBytes.Add(lCRLData);
                  pPredictedLength += lCRLData.Length * 2;
                  _embedRevocation = true;
                  break;
                case RevocationStatusEnum.Revoked:
                  PDFUtil.Report.Err("Signature cannot be created, certificate has been revoked");
                  return false;
              }
            }
          }
        }

        // round up. (SignDataWithTSA uses reflection and this needs an even number for the sig to be put in correctly)
        if (pPredictedLength % 2 == 1)
        {
          pPredictedLength += 1;
        }
      }
      catch (Exception x)
      {
        PDFUtil.Report.Err(x);
        return false;
      }
      finally
      {
        lChain.Dispose();
      }
      return true;
    }

    /// <summary>
    /// Using the record of all the data allocated for signing, digest and sign the data
    /// </summary>
    /// <param name="pDigest">The data that will be encoded in the CMS signature</param>
    /// <returns>The DER encoded data for this signature</returns>
    public byte[] ComputeSignature(byte[] pDigest)
    {
      var lSigner = new CmsSigner(_certificate);
      if (Keg.SignatureAlgorithm == Sha256SignatureAlgorithm)
      {
        lSigner.DigestAlgorithm = new System.Security.Cryptography.Oid("SHA256");
      }

      try
      {
        if (_embedRevocation)
        {
          foreach (var lCertificate in _crls)
          {
            lSigner.Certificates.Add(lCertificate);

          }
          lSigner.IncludeOption = X509IncludeOption.WholeChain;

          var lAEsData = RevocationUtil.EncodeRevocationInformationAsAttribute(_ocsps, _crlBytes);
          lSigner.SignedAttributes.Add(lAEsData);
        }
      }
      catch (Exception e)
      {
        PDFUtil.Report.Err(e);
      }

      var lContent = new ContentInfo(pDigest);
      var lCMS = new SignedCms(lContent, true);
      try
      {
        lCMS.ComputeSignature(lSigner, false);
      }
      catch (System.Security.Cryptography.CryptographicException e)
      {
        // 'Bad Parameters' - digest method might be used that current OS doesn't support,
        // likely due to using a 'Secure' e-sign certificate and a SHA256 digest on XP
        // revert to SHA1 signing
        if ((e.HResult == -1073741275 || e.HResult == -2146893792) &&
            Keg.SignatureAlgorithm == Sha256SignatureAlgorithm)
        {
          lSigner.DigestAlgorithm = new System.Security.Cryptography.Oid("SHA1");
          lCMS.ComputeSignature(lSigner, false);
        }
        else
        {
          PDFUtil.Report.Err(e, "ComputeSignature Failure: HRESULT = " + e.HResult.ToString());
          throw;
        }
      }

      var lEncodedCMS = lCMS.Encode();
      try
      {
        string lURL;
        if (TSPUtil.TryExtractTSAUrl(lSigner.Certificate, out lURL))
        {
          var lOutput = TSPUtil.TimestampSignature(lEncodedCMS, lURL);
          if (lOutput != null)
          {
            return lOutput;
          }
        }
      }
      catch (Exception x)
      {
        PDFUtil.Report.Err(x);
      }
      return lEncodedCMS;
    }

    #endregion
  }
}
