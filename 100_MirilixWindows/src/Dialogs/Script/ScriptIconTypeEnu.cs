/*
 * Lists script icons: eleven built-in shapes and symbols, plus Custom as the last value.
 */
namespace Mirilix.Windows.Dialogs.Script
{
    public enum ScriptIconTypeEnu
    {
        Email,
        Flatten,
        HeaderAndFooter,
        Lock,
        Page,
        Printer,
        Stamp,
        Square,
        Triangle,
        Circle,
        Checkmark,
        Custom
    }
}
