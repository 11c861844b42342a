/*
 * Converts email addresses between Unicode and the ASCII form used for internationalized domain
 * names, using IdnMapping. Encode and Decode split at '@' and convert both sides label by label,
 * so the local part goes through IdnMapping as well as the domain. An address that is null, empty
 * or without exactly one '@' comes back unchanged.
 */
using System.Globalization;
using System.Text;

namespace Mirilix.Utilities
{
    public static class EmailIdnEncoder
    {
        public static string Encode(string pEmailAddress)
        {
            string[] parts = Split(pEmailAddress);

            // IdnMapping can throw ArgumentException for a label it rejects, such as the empty
            // label in '@x' or 'a@b..c', so such input throws instead of coming back unchanged.
            return parts == null ? pEmailAddress : $"{EncodeDomain(parts[0])}@{EncodeDomain(parts[1])}";
        }

        public static string Decode(string pEncodedEmailAddress)
        {
            string[] parts = Split(pEncodedEmailAddress);

            return parts == null ? pEncodedEmailAddress : $"{DecodeDomain(parts[0])}@{DecodeDomain(parts[1])}";
        }

        #region Implementation

        /// <summary>
        /// Splits the email address into two pieces, the first being the name
        /// and seconds being the domain.
        /// </summary>
        private static string[] Split(string pEmailAddress)
        {
            if (string.IsNullOrEmpty(pEmailAddress))
                return null;

            string[] parts = pEmailAddress.Split('@');

            // More than one '@' yields three or more pieces, so the address is left as is.
            if (parts.Length != 2)
                return null;

            return parts;
        }

        /// <summary>
        /// Encodes a idn account
        /// </summary>
        private static string EncodeDomain(string pDomain)
        {
            // Splitting on '.' keeps empty labels, so leading, doubled or trailing dots reach
            // GetAscii as empty strings.
            string[] parts = pDomain.Split('.');

            StringBuilder builder = new StringBuilder();

            IdnMapping map = new IdnMapping();

            foreach (string part in parts)
            {
                builder.Append(map.GetAscii(part));

                builder.Append('.');
            }

            // Remove the trailing '.'
            return builder.ToString().TrimEnd('.');
        }

        /// <summary>
        /// Decodes a idn account
        /// </summary>
        private static string DecodeDomain(string pDomain)
        {
            string[] parts = pDomain.Split('.');

            StringBuilder builder = new StringBuilder();

            IdnMapping map = new IdnMapping();

            foreach (string part in parts)
            {
                builder.Append(map.GetUnicode(part));

                builder.Append('.');
            }

            // Remove the trailing '.'
            return builder.ToString().TrimEnd('.');
        }
        #endregion
    }
}
