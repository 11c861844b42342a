/*
 * Declares sleeping for an interval and reading the current managed thread's ID.
 */
namespace Mirilix.Core.Utilities.Threading
{
    public interface IThreadHelper
    {
        void Sleep(int pInterval);

        int GetCurrentManagedThreadID();
    }
}
