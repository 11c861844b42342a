/*
 * Blocks the caller until a task finishes. Task.Run unwraps the task, and GetResult rethrows its
 * original exception rather than an AggregateException.
 */
using System.Threading.Tasks;

namespace Mirilix.Licensing.Client.Helpers
{
    public static class AsyncExensions
    {
        public static T RunSync<T>(this Task<T> asyncTask)
        {
            return Task.Run(() => asyncTask).ConfigureAwait(false).GetAwaiter().GetResult();
        }

        public static void RunSync(this Task asyncTask)
        {
            Task.Run(() => asyncTask).ConfigureAwait(false).GetAwaiter().GetResult();
        }
    }
}
