/*
 * Parses text into a short under the current culture's integer rules, which allow a sign and
 * surrounding whitespace but no decimals, and formats through the numeric base. "32768" overflows
 * and fails, quoting the text.
 */
namespace Mirilix.ComponentModel
{
    public class Int16Formatter : NumericFormatter<short>
    {
        public Int16Formatter(string pFormatString = null)
            : base(pFormatString)
        {
        }

        public override bool TryParse(string pText, out short pValue, out string pError)
        {
            if (short.TryParse(pText, out pValue))
            {
                pError = null;
                return true;
            }

            pError = string.Format("{0} is not a valid numeric value.", pText);
            return false;
        }

        public static readonly Int16Formatter Default = new Int16Formatter(null);
    }
}
