/*
 * Parses text into a long under the current culture's integer rules, which allow a sign and
 * surrounding whitespace but no decimals, and formats through the numeric base.
 * "9223372036854775808" overflows and fails.
 */
namespace Mirilix.ComponentModel
{
    public class Int64Formatter : NumericFormatter<long>
    {
        public Int64Formatter(string pFormatString = null)
            : base(pFormatString)
        {
        }

        public override bool TryParse(string pText, out long pValue, out string pError)
        {
            if (long.TryParse(pText, out pValue))
            {
                pError = null;
                return true;
            }

            pError = string.Format("{0} is not a valid numeric value.", pText);
            return false;
        }

        public static readonly Int64Formatter Default = new Int64Formatter(null);
    }
}
