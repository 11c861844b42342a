/*
 * Parses text into a byte under the current culture's integer rules and formats it through the
 * numeric base. Out-of-range text such as "256" fails with an error quoting the text.
 */
namespace Mirilix.ComponentModel
{
    public class ByteFormatter : NumericFormatter<byte>
    {
        public ByteFormatter(string pFormatString = null)
            : base(pFormatString)
        {
        }

        public override bool TryParse(string pText, out byte pValue, out string pError)
        {
            if (byte.TryParse(pText, out pValue))
            {
                pError = null;
                return true;
            }

            pError = string.Format("{0} is not a valid numeric value.", pText);
            return false;
        }

        public static readonly ByteFormatter Default = new ByteFormatter(null);
    }
}
