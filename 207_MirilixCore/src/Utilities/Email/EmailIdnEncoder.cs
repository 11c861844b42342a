using System.Globalization;
using System.Text;

namespace Mirilix.Core.Utilities.Email
{
    /// <summary>
    /// This class converts email addresses using IDN mapping.
    /// </summary>
    public static class EmailIdnEncoder
    {
        //https://tools.ietf.org/html/rfc2047
        //https://msdn.microsoft.com/en-us/library/aef8matz(v=vs.110).aspx

        /// <summary>
        /// Encodes an email address
        /// </summary>
        /// <param name="pEmailAddress">The email address to encode.</param>
        /// <returns>The ASCII version of the email address</returns>
        public static string Encode(string pEmailAddress)
        {
            // Input that is null, empty or not exactly one '@' away from two parts comes back
            // unchanged.
            var parts = GetEmailParts(pEmailAddress);
            if (parts == null)
                return pEmailAddress;

            // Each side is mapped label by label, and the '@' is put back between them.
            string localPart = EncodeEmailPart(parts[0]);
            string domainPart = EncodeEmailPart(parts[1]);
            return string.Format("{0}@{1}", localPart, domainPart);
        }

        /// <summary>
        /// Decodes an email address
        /// </summary>
        /// <param name="pEncodedEmailAddress">The email address to decode.</param>
        /// <returns>The unicode version of the email address</returns>
        public static string Decode(string pEncodedEmailAddress)
        {
            var parts = GetEmailParts(pEncodedEmailAddress);
            if (parts == null)
                return pEncodedEmailAddress;

            string localPart = DecodeEmailPart(parts[0]);
            string domainPart = DecodeEmailPart(parts[1]);
            return string.Format("{0}@{1}", localPart, domainPart);
        }

        /// <summary>
        /// Divides a raw email address into its two parts: local and domain.
        /// </summary>
        /// <param name="pEmailAddress">The raw email address</param>
        private static string[] GetEmailParts(string pEmailAddress)
        {
            if (string.IsNullOrEmpty(pEmailAddress))
                return null;

            // Example: "a@b@c" splits into three parts and is returned unchanged.
            string[] parts = pEmailAddress.Split('@');

            if (parts.Length != 2)
                return null;

            return parts;
        }

        /// <summary>
        /// Encodes a part of the email address according to RFC3490
        /// </summary>
        /// <param name="pEmailAddressPart">The part of the email address to be encoded</param>
        /// <returns>The ASCII representation of the input</returns>
        private static string EncodeEmailPart(string pEmailAddressPart)
        {
            // Each dot-separated label is mapped on its own. IdnMapping throws ArgumentException
            // for a label it rejects, and that is not caught here.
            string[] emailParts = pEmailAddressPart.Split('.');
            var sb = new StringBuilder();

            foreach (var emailPart in emailParts)
            {
                sb.Append(new IdnMapping().GetAscii(emailPart));
                sb.Append('.');
            }

            // Trimming removes the dot appended after the last label. Any trailing dot already in
            // the input is lost too.
            return sb.ToString().TrimEnd('.');
        }

        /// <summary>
        /// Decodes a part of the email address according to RFC3490
        /// </summary>
        /// <param name="pEmailAddressPart">The punycoded part of the email address to be decoded</param>
        /// <returns>The unicode representation of the input</returns>
        private static string DecodeEmailPart(string pEmailAddressPart)
        {
            // Same label-by-label handling and exception behaviour as EncodeEmailPart.
            string[] emailParts = pEmailAddressPart.Split('.');
            var sb = new StringBuilder();

            foreach (var emailPart in emailParts)
            {
                sb.Append(new IdnMapping().GetUnicode(emailPart));
                sb.Append('.');
            }

            return sb.ToString().TrimEnd('.');
        }
    }
}
