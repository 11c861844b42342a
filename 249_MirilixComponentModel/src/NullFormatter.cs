/*
 * Identity formatter for strings: text becomes the value and the value becomes the text unchanged,
 * null included, and parsing never fails.
 */
namespace Mirilix.ComponentModel
{
    public class NullFormatter : IFormatter<string>
    {
        public NullFormatter() { }

        /// <summary>
        /// This overload discards the error, which is always null.
        /// </summary>
        public virtual bool TryParse(string pText, out string pValue)
        {
            string e;
            return TryParse(pText, out pValue, out e);
        }

        public virtual bool TryParse(string pText, out string pValue, out string pError)
        {
            pValue = pText;
            pError = null;
            return true;
        }

        public virtual string Format(string pValue)
        {
            return pValue;
        }

        public static readonly NullFormatter Default = new NullFormatter();
    }
}
