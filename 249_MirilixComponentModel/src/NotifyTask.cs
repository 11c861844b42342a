/*
 * Factory methods that wrap a task, or the task a delegate returns, in an observable object that
 * reports the task's state and result as properties.
 */
using System;
using System.Threading.Tasks;

namespace Mirilix.ComponentModel
{
    public static class NotifyTask
    {
        public static INotifyTask Create(Task task)
        {
            return new NotifyTaskImplementation(task);
        }

        public static INotifyTask<TResult> Create<TResult>(Task<TResult> task, TResult defaultResult = default(TResult))
        {
            return new NotifyTaskImplementation<TResult>(task, defaultResult);
        }

        public static INotifyTask Create(Func<Task> task)
        {
            // The delegate is invoked here, so the work starts at once, and anything it throws
            // before returning a task reaches the caller.
            return new NotifyTaskImplementation(task());
        }

        public static INotifyTask<TResult> Create<TResult>(Func<Task<TResult>> task, TResult defaultResult = default(TResult))
        {
            return new NotifyTaskImplementation<TResult>(task(), defaultResult);
        }

        public static INotifyTask<TResult> FromResult<TResult>(TResult result = default(TResult))
        {
            // The result doubles as the default, and because the task has already finished, no
            // change notifications follow.
            return new NotifyTaskImplementation<TResult>(Task.FromResult(result), result);
        }
    }
}
