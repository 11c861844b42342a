/*
 * Parses text into a ulong under the current culture's integer rules, which allow surrounding
 * whitespace but no decimals, and formats through the numeric base. "-1" and overflowing text
 * fail, with the text quoted.
 */
namespace Mirilix.ComponentModel
{
    public class UInt64Formatter : NumericFormatter<ulong>
    {
        public UInt64Formatter(string pFormatString = null)
            : base(pFormatString)
        {
        }

        public override bool TryParse(string pText, out ulong pValue, out string pError)
        {
            if (ulong.TryParse(pText, out pValue))
            {
                pError = null;
                return true;
            }

            pError = string.Format("{0} is not a valid numeric value.", pText);
            return false;
        }

        public static readonly UInt64Formatter Default = new UInt64Formatter(null);
    }
}
