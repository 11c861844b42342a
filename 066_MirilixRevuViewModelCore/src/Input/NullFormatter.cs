/*
 * Passes strings through unchanged in both directions: TryParse always succeeds with no error and
 * returns the text as the value, even when it is null, and Format returns its argument.
 */
namespace Mirilix.Revu.ViewModel.Core.Input
{
    public class NullFormatter : IFormatter<string>
    {
        public static readonly NullFormatter Default = new NullFormatter();

        public virtual bool TryParse(string pText, out string pValue)
        {
            return TryParse(pText, out pValue, out string _);
        }

        public virtual bool TryParse(string pText, out string pValue, out string pError)
        {
            pValue = pText;
            pError = null;
            return true;
        }

        public virtual string Format(string pValue) => pValue;
    }
}
