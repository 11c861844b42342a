/*
 * Formatter for uint that parses with uint.TryParse under the current culture; text such as "-1",
 * text above uint.MaxValue, or null fails with a message quoting the text.
 */
namespace Mirilix.Revu.ViewModel.Core.Input
{
    public class UInt32Formatter : NumericFormatter<uint>
    {
        public static readonly UInt32Formatter Default = new UInt32Formatter();

        public UInt32Formatter(string pFormatString = null) : base(pFormatString)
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
    }
}
