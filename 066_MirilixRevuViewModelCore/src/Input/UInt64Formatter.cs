/*
 * Formatter for ulong that parses with ulong.TryParse under the current culture; negative text,
 * overflowing text or null fails with a message quoting the text.
 */
namespace Mirilix.Revu.ViewModel.Core.Input
{
    public class UInt64Formatter : NumericFormatter<ulong>
    {
        public static readonly UInt64Formatter Default = new UInt64Formatter();

        public UInt64Formatter(string pFormatString = null) : base(pFormatString)
        {
        }

        public override bool TryParse(string pText, out ulong pValue, out string pError)
        {
            if (ulong.TryParse(pText, out pValue))
            {
                pError = null;
                return true;
            }

            pError = string.Format("{0} is not a valid numeric value.", pText);
            return false;
        }
    }
}
