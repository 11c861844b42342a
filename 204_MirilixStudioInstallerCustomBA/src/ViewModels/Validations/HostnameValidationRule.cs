/*
 * A WPF validation rule that accepts a machine name only when it is non-empty, at most 255
 * characters long and matches a dotted-label pattern; each failure returns its own user-facing
 * message.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Controls;

namespace Mirilix.Studio.Installer.CustomBA.ViewModels.Validations
{
    public class HostnameValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var hostname = value.ToString();

            if (string.IsNullOrEmpty(hostname))
            {
                return new ValidationResult(false, "Enter a machine name.");
            }

            if (hostname.Length > 255)
            {
                return new ValidationResult(false, "Machine name is too long.");
            }

            // allow for wildcards in the first label of a dotted name
            var pattern = @"^[A-Za-z*]([A-Za-z0-9\-]{0,61}[A-Za-z0-9])?(\.[A-Za-z0-9]([A-Za-z0-9\-]{0,61}[A-Za-z0-9])?)*$";

            // Each label is 1 to 63 letters, digits or inner hyphens, and only the first label may
            // start with '*'; it must not start with a digit, so "*.corp" and "*web" pass but
            // "1host" and "web-.corp" fail.
            if (!Regex.Match(hostname, pattern).Success)
            {
                return new ValidationResult(false, "Enter a valid machine name");
            }

            return ValidationResult.ValidResult;
        }
    }
}
