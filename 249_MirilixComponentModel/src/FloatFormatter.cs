/*
 * Parses text into a float under the current culture's floating-point rules, which accept
 * decimals, exponents and group separators, and formats through the numeric base. Unparsable text
 * fails with an error quoting it.
 */
namespace Mirilix.ComponentModel
{
    public class FloatFormatter : NumericFormatter<float>
    {
        public FloatFormatter(string pFormatString = null)
            : base(pFormatString) { }

        public override bool TryParse(string pText, out float pValue, out string pError)
        {
            if (float.TryParse(pText, out pValue))
            {
                pError = null;
                return true;
            }

            pError = string.Format("{0} is not a valid numeric value.", pText);
            return false;
        }

        public static readonly FloatFormatter Default = new FloatFormatter(null);
    }
}
