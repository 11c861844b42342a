/*
 * Icon kinds for scripts, numbered consecutively from Email at 0 because each member is its
 * predecessor plus one, so Custom is 11.
 */
using Mirilix.Script;
using Mirilix.Script.Commands;

namespace Mirilix.Windows.Script
{
    public enum ScriptIconTypeEnu
    {
        Email = 0,
        Flatten = Email + 1,
        HeaderAndFooter = Flatten + 1,
        Lock = HeaderAndFooter + 1,
        Page = Lock + 1,
        Printer = Page + 1,
        Stamp = Printer + 1,
        Square = Stamp + 1,
        Triangle = Square + 1,
        Circle = Triangle + 1,
        Checkmark = Circle + 1,
        Custom = Checkmark + 1,
    }
}
