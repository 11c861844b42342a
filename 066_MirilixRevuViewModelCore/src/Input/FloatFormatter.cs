/*
 * Parses text into a float with float.TryParse under the current culture and formats values
 * through the inherited format string; text that fails to parse produces an error quoting it.
 */
namespace Mirilix.Revu.ViewModel.Core.Input
{
    public class FloatFormatter : NumericFormatter<float>
    {
        public static readonly FloatFormatter Default = new FloatFormatter();
        public FloatFormatter(string pFormatString = null) : base(pFormatString)
        {
        }

        public override bool TryParse(string pText, out float pValue, out string pError)
        {
            if (float.TryParse(pText, out pValue))
            {
                pError = null;
                return true;
            }

            pError = $"{pText} is not a valid numeric value.";
            return false;
        }
    }
}
