/*
 * Wraps a task so that bindings can read its status, result and error as properties and hear when
 * it settles. The constructor takes one of two paths. An already finished task gets a completed
 * TaskCompleted and no notifications. A pending task is awaited in the background, and
 * PropertyChanged is raised once it ends. Result falls back to DefaultResult until the task runs
 * to completion.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;

namespace Mirilix.ComponentModel
{
    internal sealed class NotifyTaskImplementation<TResult> : INotifyTask<TResult>
    {
        public NotifyTaskImplementation(Task<TResult> task, TResult defaultResult)
        {
            DefaultResult = defaultResult;
            Task = task ?? throw new ArgumentNullException(nameof(task));
            TaskCompleted = task.IsCompleted ? FromResult() : AwaitResult();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public Task<TResult> Task { get; }
        Task INotifyTask.Task { get { return Task; } }
        public Task<TResult> TaskCompleted { get; }
        Task INotifyTask.TaskCompleted { get { return TaskCompleted; } }
        public TResult DefaultResult { get; }
        /// <summary>
        /// Checking the status first avoids Task.Result, which would block on a pending task and
        /// throw on a faulted or canceled one.
        /// </summary>
        public TResult Result { get { return Task.Status != TaskStatus.RanToCompletion ? DefaultResult : Task.Result; } }
        public TaskStatus Status { get { return Task.Status; } }
        public bool IsCompleted { get { return Task.IsCompleted; } }
        public bool IsNotCompleted { get { return !Task.IsCompleted; } }
        public bool IsSuccessfullyCompleted { get { return Task.Status == TaskStatus.RanToCompletion; } }
        public bool IsCanceled { get { return Task.IsCanceled; } }
        public bool IsFaulted { get { return Task.IsFaulted; } }
        public AggregateException Exception { get { return Task.Exception; } }
        /// <summary>
        /// The first wrapped exception, or null while the task has not faulted.
        /// </summary>
        public Exception InnerException { get { return Task.Exception?.InnerException; } }
        public string ErrorMessage { get { return Task.Exception?.InnerException?.Message; } }

        private Task<TResult> FromResult()
        {
            return System.Threading.Tasks.Task.FromResult(Result);
        }

        private async Task<TResult> AwaitResult()
        {
            try
            {
                // Faults and cancellation are swallowed, so TaskCompleted finishes with
                // DefaultResult instead of faulting; only a throwing PropertyChanged handler can
                // fault it.
                await Task;
            }
            catch
            {
            }
            // The handler is read once, after completion. The continuation runs on the
            // synchronization context captured at construction, if there was one.
            var change = PropertyChanged;
            if (change != null)
            {
                if (Task.IsCanceled)
                {
                    change(this, new PropertyChangedEventArgs(nameof(IsCanceled)));
                }
                else if (Task.IsFaulted)
                {
                    change(this, new PropertyChangedEventArgs(nameof(Exception)));
                    change(this, new PropertyChangedEventArgs(nameof(InnerException)));
                    change(this, new PropertyChangedEventArgs(nameof(ErrorMessage)));
                    change(this, new PropertyChangedEventArgs(nameof(IsFaulted)));
                }
                else
                {
                    change(this, new PropertyChangedEventArgs(nameof(Result)));
                    change(this, new PropertyChangedEventArgs(nameof(IsSuccessfullyCompleted)));
                }
                change(this, new PropertyChangedEventArgs(nameof(Status)));
                change(this, new PropertyChangedEventArgs(nameof(IsCompleted)));
                change(this, new PropertyChangedEventArgs(nameof(IsNotCompleted)));
            }
            return Result;
        }
    }
}
