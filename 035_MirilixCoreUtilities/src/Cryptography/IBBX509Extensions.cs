/*
 * Returns the CN value from the certificate's subject name, or empty when there is none.
 */
namespace Mirilix.Core.Utilities.Cryptography
{
    public static class IBBX509Extensions
    {
        public static string GetAuthorityName(this IBBX509Certificate2 certificate)
        {
            var distinguished = new DistinguishedName(certificate.SubjectName);
            return distinguished.CommonName;
        }
    }
}
