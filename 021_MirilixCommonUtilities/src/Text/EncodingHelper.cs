/*
 * Exposes text encodings and internationalized domain name conversion through IEncodingHelper,
 * delegating to System.Text and System.Globalization.
 */
using System.Text;
using Mirilix.Core.Utilities.Text;
using System.Globalization;

namespace Mirilix.Common.Utilities.Text
{
    public class EncodingHelper : IEncodingHelper
    {
        public Encoding Default
        {
            // On .NET Framework this is the system's ANSI code page, so the result can differ
            // between machines.
            get{ return System.Text.Encoding.Default; }
        }

        /// <summary>
        /// Throws for code page numbers the runtime does not support.
        /// </summary>
        public Encoding GetEncoding(int pCodePage)
        {
            return System.Text.Encoding.GetEncoding(pCodePage);
        }

        public Encoding GetASCIIEncoding()
        {
            return System.Text.Encoding.ASCII;
        }

        /// <summary>
        /// A new IdnMapping with default options is used per call. GetUnicode turns "xn--" punycode
        /// labels back into Unicode, and GetAscii does the reverse; both throw ArgumentException on
        /// invalid domain names.
        /// </summary>
        public string GetIdnMappingUnicode(string pData)
        {
            IdnMapping mapping = new IdnMapping();
            return mapping.GetUnicode(pData);
        }

        public string GetIdnMappingAscii(string pData)
        {
            IdnMapping mapping = new IdnMapping();
            return mapping.GetAscii(pData);
        }
    }
}
