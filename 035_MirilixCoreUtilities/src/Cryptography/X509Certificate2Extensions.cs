/*
 * Parses the subject distinguished name and returns its CN value, which is empty when the subject
 * has no CN.
 */
namespace Mirilix.Core.Utilities.Cryptography
{
    using System.Security.Cryptography.X509Certificates;
    public static class X509Certificate2Extensions
    {
        public static string GetAuthorityName(this X509Certificate2 certificate)
        {
            var distinguished = new DistinguishedName(certificate.SubjectName.Name);
            return distinguished.CommonName;
        }
    }
}
