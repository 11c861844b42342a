/*
 * Parses text into an int under the current culture's integer rules, which allow a sign and
 * surrounding whitespace but no decimals, and formats through the numeric base. "2147483648"
 * overflows and fails.
 */
namespace Mirilix.ComponentModel
{
    public class Int32Formatter : NumericFormatter<int>
    {
        public Int32Formatter(string pFormatString = null)
            : base(pFormatString)
        {
        }

        public override bool TryParse(string pText, out int pValue, out string pError)
        {
            if (int.TryParse(pText, out pValue))
            {
                pError = null;
                return true;
            }

            pError = string.Format("{0} is not a valid numeric value.", pText);
            return false;
        }

        public static readonly Int32Formatter Default = new Int32Formatter(null);
    }
}
