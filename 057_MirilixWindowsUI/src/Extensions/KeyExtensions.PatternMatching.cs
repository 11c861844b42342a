/*
 * Classifies keyboard keys as digits or letters.
 */
using System.Windows.Input;
using static System.Windows.Input.Key;

namespace Mirilix.Windows.UI.Extensions;

public static class KeyExtensions
{
    public static bool IsAlphaNumeric(this Key key)
    {
        // The ranges depend on contiguous Key enum values; shift and case are not considered.
        return key is 
            >= D0 and <= D9 
            or >= A and <= Z 
            or >= NumPad0 and <= NumPad9;
    }
}
