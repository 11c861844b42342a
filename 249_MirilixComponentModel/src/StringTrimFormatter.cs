/*
 * Parses text with leading and trailing whitespace removed, so "  ab " becomes "ab". Formatting is
 * inherited, so values are shown untrimmed.
 */
namespace Mirilix.ComponentModel
{
    public class StringTrimFormatter : StringFormatter
    {
        public StringTrimFormatter() { }

        public override bool TryParse(string pText, out string pValue, out string pError)
        {
            pValue = pText?.Trim() ?? string.Empty;
            pError = null;
            return true;
        }

        public new static readonly StringTrimFormatter Default = new StringTrimFormatter();
    }
}
