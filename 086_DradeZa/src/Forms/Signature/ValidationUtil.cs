/*
 * Checks a detached CMS signature over given content and reports whether every signer verifies
 * against a certificate carried in the signature.
 */
using System.Collections.Generic;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Utilities.Collections;
using Org.BouncyCastle.X509;

namespace DradeZa.Forms.Signature
{
    class ValidationUtil
    {
        public static bool CheckSignature(byte[] pData, byte[] pSignature)
        {
            // The content is supplied separately from the signature bytes, and Verify checks each
            // signer against it.
            return VerifySignatures(new CmsSignedData(new CmsProcessableByteArray(pData), pSignature));
        }

        /// <summary>Verify all the signers.</summary>
        /// <returns>True if all signers are verified.</returns>
        private static bool VerifySignatures(CmsSignedData sp)
        {
            bool verifies = true;
            bool anySigner = false;

            IStore<X509Certificate> X509Certs = sp.GetCertificates();
            foreach (SignerInformation signer in sp.GetSignerInfos().GetSigners())
            {
                // Takes the first certificate matching the signer; if none matches, the
                // signature is not valid.
                anySigner = true;
                IEnumerator<X509Certificate> certEnumerator = X509Certs.EnumerateMatches(signer.SignerID).GetEnumerator();
                if (!certEnumerator.MoveNext())
                    return false;
                X509Certificate cert = certEnumerator.Current;
                verifies &= signer.Verify(cert);
            }
            // No signers gives false, and one failing signer makes the result false even though
            // the loop goes on to check the rest.
            return verifies && anySigner;
        }
    }
}
