/*
 * Declares a startable thread whose priority, background status and name can be read and set.
 */
namespace Mirilix.Core.Utilities.Threading
{
    public interface IBBThread
    {
        void Start();

        BBThreadPriority Priority { get; set; }
        bool IsBackground { get; set; }
        string Name { get; set; }
    }
}
