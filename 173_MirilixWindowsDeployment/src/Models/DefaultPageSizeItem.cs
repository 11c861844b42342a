/*
 * Wraps a page-size value for display: ToString gives the localized A4 label only for exactly
 * "A4", and the localized default label for null or anything else.
 */
using Mirilix.Windows.Deployment.Localization.Properties;

namespace Mirilix.Windows.Deployment.Models
{
    public class DefaultPageSizeItem
    {
        public DefaultPageSizeItem(string value = null)
        {
            Value = value;
        }

        public string Value { get; }

        public override string ToString()
        {
            return Value == "A4" ? Resources.StrA4 : Resources.StrDefault;
        }
    }
}
