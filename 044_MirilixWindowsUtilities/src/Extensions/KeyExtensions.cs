/*
 * Tells whether a WPF key is a letter A–Z, a top-row digit or a numeric-keypad digit, relying on
 * each of these groups being contiguous in the Key enum.
 */
using System.Windows.Input;

namespace Mirilix.Windows.Utilities.Extensions
{
    public static class KeyExtensions
    {
        public static bool IsAlphaNumeric(this Key key)
        {
            return (key >= Key.A && key <= Key.Z) ||
                   (key >= Key.D0 && key <= Key.D9) ||
                   (key >= Key.NumPad0 && key <= Key.NumPad9);
        }
    }
}
