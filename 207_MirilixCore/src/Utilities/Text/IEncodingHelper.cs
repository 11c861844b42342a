/*
 * Declares a default encoding, ASCII and code-page encodings, and conversion of strings between
 * Unicode and ASCII IDN forms.
 */
using System.Text;

namespace Mirilix.Core.Utilities.Text
{
    public interface IEncodingHelper
    {
        Encoding Default { get; }

        Encoding GetASCIIEncoding();

        Encoding GetEncoding(int pCodePage);

        string GetIdnMappingUnicode(string pData);

        string GetIdnMappingAscii(string pData);
    }
}
