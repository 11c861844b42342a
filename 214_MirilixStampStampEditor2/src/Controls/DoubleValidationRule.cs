/*
 * Checks that a bound input parses as a double and returns a failed result with a message when it
 * does not.
 */
using System.Windows.Controls;
using System.Globalization;

namespace Mirilix.Stamp.StampEditor2.Controls
{
    public class DoubleValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            string val = value.ToString();
            double valDbl = 0.0;

            // Parsing follows the thread's current culture, not the cultureInfo argument passed
            // in.
            if (!double.TryParse(val, out valDbl))
            {
                return new ValidationResult(false, "Value must be an number");
            }

            return new ValidationResult(true, null);
        }
    }
}
