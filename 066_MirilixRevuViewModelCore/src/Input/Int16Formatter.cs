/*
 * Parses text into a short with short.TryParse and formats it through the inherited format string,
 * so text outside -32768 to 32767 fails with an error quoting the text.
 */
namespace Mirilix.Revu.ViewModel.Core.Input
{
    public class Int16Formatter : NumericFormatter<short>
    {
        public static readonly Int16Formatter Default = new Int16Formatter();
        public Int16Formatter(string pFormatString = null) : base(pFormatString)
        {
        }

        public override bool TryParse(string pText, out short pValue, out string pError)
        {
            if (short.TryParse(pText, out pValue))
            {
                pError = null;
                return true;
            }

            pError = $"{pText} is not a valid numeric value.";
            return false;
        }
    }
}
