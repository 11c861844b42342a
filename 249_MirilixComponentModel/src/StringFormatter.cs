/*
 * String formatter that maps null to an empty string in both directions, so the text and the value
 * are never null; parsing never fails.
 */
namespace Mirilix.ComponentModel
{
    public class StringFormatter : IFormatter<string>
    {
        public StringFormatter() { }

        public virtual bool TryParse(string pText, out string pValue)
        {
            string e;
            return TryParse(pText, out pValue, out e);
        }

        public virtual bool TryParse(string pText, out string pValue, out string pError)
        {
            // Whitespace is kept as typed. The two-argument overload calls this one, so overriding
            // it changes both.
            pValue = pText ?? string.Empty;
            pError = null;
            return true;
        }

        public virtual string Format(string pValue)
        {
            return pValue ?? string.Empty;
        }

        public static readonly StringFormatter Default = new StringFormatter();
    }
}
