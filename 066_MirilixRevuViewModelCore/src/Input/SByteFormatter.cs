namespace Mirilix.Revu.ViewModel.Core.Input
{
    public class SByteFormatter : NumericFormatter<sbyte>
    {
        /// <summary>
        /// Parses text into an sbyte with sbyte.TryParse and formats it through the inherited
        /// format string, so text outside -128 to 127 fails with an error quoting the text.
        /// </summary>
        public static readonly SByteFormatter Default = new SByteFormatter();
        public SByteFormatter(string pFormatString = null) : base(pFormatString)
        {
        }

        public override bool TryParse(string pText, out sbyte pValue, out string pError)
        {
            if (sbyte.TryParse(pText, out pValue))
            {
                pError = null;
                return true;
            }

            pError = $"{pText} is not a valid numeric value.";
            return false;
        }
    }
}
