/*
 * Runs an async delegate on the main thread: when marshalling is required the delegate is started
 * inside Invoke and the task it returned is awaited afterwards; otherwise it is invoked and
 * awaited directly.
 */
using System;
using System.Threading.Tasks;
using Mirilix.Core.Utilities;

namespace Mirilix.Core.Application
{
    public static class MainThreadInvokerExtensions
    {
        public static async Task RunOnMainThreadAsync(this IMainThreadInvoker invoker, Func<Task> pAction)
        {
            if (invoker.InvokeRequired)
            {
                Task task = null;
                invoker.Invoke(() => task = pAction.Invoke());
                if (task != null)
                    await task;
            }
            else
            {
                await pAction.Invoke();
            }
        }
    }
}
