/*
 * Classifies WPF keys as alphanumeric by enum range.
 */
using System.Windows.Input;

namespace Mirilix.Windows.UI.Extensions
{
    public static class KeyExtensions
    {
        public static bool IsAlphaNumeric(this Key key)
        {
            // Digit row, numpad digits and letters, each a contiguous Key enum range.
            if (key >= Key.D0 && key <= Key.D9
                || key >= Key.NumPad0 && key <= Key.NumPad9
                || key >= Key.A && key <= Key.Z)
            {
                return true;
            }

            return false;
        }
    }
}
