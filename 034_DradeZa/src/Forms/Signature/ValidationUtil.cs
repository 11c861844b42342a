/*
 * Checks a detached CMS signature against the content it signs. CheckSignature joins the data and
 * encoded signature into one CmsSignedData, and VerifySignatures verifies each signer with the
 * certificate the signature itself carries.
 */
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.X509.Store;
using Org.BouncyCastle.X509;
using X509Certificate = Org.BouncyCastle.X509.X509Certificate;

namespace DradeZa.Forms.Signature
{
    internal class ValidationUtil
    {
        public static bool CheckSignature(byte[] pData, byte[] pSignature)
        {
            CmsSignedData sp = new CmsSignedData(new CmsProcessableByteArray(pData), pSignature);
            return VerifySignatures(sp);
        }       
         
        /// <summary>
        /// Every signer must verify: &amp;= keeps looping after a failure, but one false result
        /// makes the whole result false.
        /// </summary>
        private static bool VerifySignatures(CmsSignedData sp)
	    {
            bool valid = true;
            bool anySigner = false;
		    IX509Store x509s = sp.GetCertificates("Collection");
		    foreach (SignerInformation signer in sp.GetSignerInfos().GetSigners())
		    {
			    anySigner = true;
			    System.Collections.IEnumerator certIt = x509s.GetMatches(signer.SignerID).GetEnumerator();
			    // A signer whose certificate is missing from the embedded store makes the whole
			    // check false at once.
			    if (!certIt.MoveNext())
			        return false;
			    X509Certificate cert = (X509Certificate)certIt.Current;
			    valid &= signer.Verify(cert);
		    }
            // anySigner makes a signature with zero signers fail even though valid starts true.
            return valid && anySigner;
	    }
    }
}
