/*
 * Parses text into a long with long.TryParse and formats it through the inherited format string;
 * out-of-range or non-numeric text fails with an error quoting the text.
 */
namespace Mirilix.Revu.ViewModel.Core.Input
{
    public class Int64Formatter : NumericFormatter<long>
    {
        public static readonly Int64Formatter Default = new Int64Formatter();
        public Int64Formatter(string pFormatString = null) : base(pFormatString)
        {
        }

        public override bool TryParse(string pText, out long pValue, out string pError)
        {
            if (long.TryParse(pText, out pValue))
            {
                pError = null;
                return true;
            }

            pError = $"{pText} is not a valid numeric value.";
            return false;
        }
    }
}
