/*
 * Parses text into a ushort with ushort.TryParse and formats it through the inherited format
 * string, so text outside 0 to 65535, such as "-1", fails with an error quoting it.
 */
namespace Mirilix.Revu.ViewModel.Core.Input
{
    public class UInt16Formatter : NumericFormatter<ushort>
    {
        public static readonly UInt16Formatter Default = new UInt16Formatter();
        public UInt16Formatter(string pFormatString = null) : base(pFormatString)
        {
        }

        public override bool TryParse(string pText, out ushort pValue, out string pError)
        {
            if (ushort.TryParse(pText, out pValue))
            {
                pError = null;
                return true;
            }

            pError = $"{pText} is not a valid numeric value.";
            return false;
        }
    }
}
