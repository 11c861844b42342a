/*
 * Parses text into a double with double.TryParse under the current culture and formats values
 * through the inherited format string; text that fails to parse produces an error quoting it.
 */
namespace Mirilix.Revu.ViewModel.Core.Input
{
    public class DoubleFormatter : NumericFormatter<double>
    {
        public static readonly DoubleFormatter Default = new DoubleFormatter();
        public DoubleFormatter(string pFormatString = null) : base(pFormatString)
        {
        }

        public override bool TryParse(string pText, out double pValue, out string pError)
        {
            if (double.TryParse(pText, out pValue))
            {
                pError = null;
                return true;
            }

            pError = $"{pText} is not a valid numeric value.";
            return false;
        }
    }
}
