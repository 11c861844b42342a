/*
 * Parses text into a ushort under the current culture's integer rules, which allow surrounding
 * whitespace but no decimals, and formats through the numeric base. "65536" or "-1" fails with the
 * text quoted.
 */
namespace Mirilix.ComponentModel
{
    public class UInt16Formatter : NumericFormatter<ushort>
    {
        public UInt16Formatter(string pFormatString = null)
            : base(pFormatString)
        {
        }

        public override bool TryParse(string pText, out ushort pValue, out string pError)
        {
            if (ushort.TryParse(pText, out pValue))
            {
                pError = null;
                return true;
            }

            pError = string.Format("{0} is not a valid numeric value.", pText);
            return false;
        }

        public static readonly UInt16Formatter Default = new UInt16Formatter(null);
    }
}
