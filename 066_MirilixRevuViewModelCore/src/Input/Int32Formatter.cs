/*
 * Parses text into an int with int.TryParse and formats it through the inherited format string;
 * out-of-range or non-numeric text fails with an error quoting it.
 */
namespace Mirilix.Revu.ViewModel.Core.Input
{
    public class Int32Formatter : NumericFormatter<int>
    {
        public static readonly Int32Formatter Default = new Int32Formatter();
        public Int32Formatter(string pFormatString = null) : base(pFormatString)
        {
        }

        public override bool TryParse(string pText, out int pValue, out string pError)
        {
            if (int.TryParse(pText, out pValue))
            {
                pError = null;
                return true;
            }

            pError = $"{pText} is not a valid numeric value.";
            return false;
        }
    }
}
