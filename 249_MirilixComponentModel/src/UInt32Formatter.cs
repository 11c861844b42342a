/*
 * Parses text into a uint under the current culture's integer rules, which allow surrounding
 * whitespace but no decimals, and formats through the numeric base. "4294967296" or "-1" fails
 * with the text quoted.
 */
namespace Mirilix.ComponentModel
{
    public class UInt32Formatter : NumericFormatter<uint>
    {
        public UInt32Formatter(string pFormatString = null)
            : base(pFormatString)
        {
        }

        public override bool TryParse(string pText, out uint pValue, out string pError)
        {
            if (uint.TryParse(pText, out pValue))
            {
                pError = null;
                return true;
            }

            pError = string.Format("{0} is not a valid numeric value.", pText);
            return false;
        }

        public static readonly UInt32Formatter Default = new UInt32Formatter(null);
    }
}
