/*
 * Parses text into an sbyte under the current culture's integer rules, which allow a sign and
 * surrounding whitespace, and formats through the numeric base. "128" overflows and fails with an
 * error quoting the text.
 */
namespace Mirilix.ComponentModel
{
    public class SByteFormatter : NumericFormatter<sbyte>
    {
        public SByteFormatter(string pFormatString = null)
            : base(pFormatString)
        {
        }

        public override bool TryParse(string pText, out sbyte pValue, out string pError)
        {
            if (sbyte.TryParse(pText, out pValue))
            {
                pError = null;
                return true;
            }

            pError = string.Format("{0} is not a valid numeric value.", pText);
            return false;
        }

        public static readonly SByteFormatter Default = new SByteFormatter(null);
    }
}
