/*
 * Lists five thread priority levels in ascending order, with implicit values 0 to 4.
 */
namespace Mirilix.Core.Utilities.Threading
{
    public enum BBThreadPriority
    {
        Lowest,
        BelowNormal,
        Normal,
        AboveNormal,
        Highest
    }
}
