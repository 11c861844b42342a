/*
 * Parses text into a byte with byte.TryParse and formats it through the inherited format string,
 * so text outside 0 to 255 such as "256" fails with an error naming the text.
 */
namespace Mirilix.Revu.ViewModel.Core.Input
{
    public class ByteFormatter : NumericFormatter<byte>
    {
        public static readonly ByteFormatter Default = new ByteFormatter();
        public ByteFormatter(string pFormatString = null) : base(pFormatString)
        {
        }

        public override bool TryParse(string pText, out byte pValue, out string pError)
        {
            if (byte.TryParse(pText, out pValue))
            {
                pError = null;
                return true;
            }

            pError = $"{pText} is not a valid numeric value.";
            return false;
        }
    }
}
