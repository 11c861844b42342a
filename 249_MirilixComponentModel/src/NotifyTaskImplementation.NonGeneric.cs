/*
 * Wraps a task so bindings can watch it: status and error properties read straight from the task,
 * and change notifications fire once it finishes. The constructor picks a completion path once. A
 * task that has already finished gets a completed placeholder and raises nothing. Otherwise an
 * async method awaits the task and then notifies the properties that moved.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Mirilix.ComponentModel
{
    // ReSharper disable MemberCanBePrivate.Global
    internal sealed class NotifyTaskImplementation : INotifyTask
    {
        public NotifyTaskImplementation(Task task)
        {
            Task = task ?? throw new ArgumentNullException(nameof(task));
            // Task must be assigned first because AwaitResult reads it; the finished-task path
            // raises no events.
            TaskCompleted = task.IsCompleted ? FromResult() : AwaitResult();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Task Task { get; }

        public Task TaskCompleted { get; }

        public TaskStatus Status => Task.Status;

        public bool IsCompleted => Task.IsCompleted;

        public bool IsNotCompleted => !Task.IsCompleted;

        public bool IsSuccessfullyCompleted => (Task.Status == TaskStatus.RanToCompletion);

        public bool IsCanceled => Task.IsCanceled;

        public bool IsFaulted => Task.IsFaulted;

        public AggregateException Exception => Task.Exception;

        /// <summary>
        /// Null when the task has not faulted, because Task.Exception is then null.
        /// </summary>
        public Exception InnerException => Task.Exception?.InnerException;

        public string ErrorMessage => Task.Exception?.InnerException?.Message;

        private Task FromResult()
        {
            return Task.FromResult(true);
        }

        /// <summary>
        /// Swallows the task's exception or cancellation so a faulted or canceled task does not
        /// fault TaskCompleted; its outcome is read from IsFaulted, Exception and IsCanceled
        /// instead.
        /// </summary>
        private async Task AwaitResult()
        {
            try
            {
                await Task;
            }
            catch
            {
                // ignored
            }

            // Copied to a local so an unsubscribe between the null check and the calls cannot make
            // it null.
            PropertyChangedEventHandler propertyChanged = PropertyChanged;
            if (propertyChanged != null)
            {
                if (Task.IsCanceled)
                {
                    propertyChanged(this, new PropertyChangedEventArgs(nameof(IsCanceled)));
                }
                else if (Task.IsFaulted)
                {
                    propertyChanged(this, new PropertyChangedEventArgs(nameof(Exception)));
                    propertyChanged(this, new PropertyChangedEventArgs(nameof(InnerException)));
                    propertyChanged(this, new PropertyChangedEventArgs(nameof(ErrorMessage)));
                    propertyChanged(this, new PropertyChangedEventArgs(nameof(IsFaulted)));
                }
                else
                {
                    propertyChanged(this, new PropertyChangedEventArgs(nameof(IsSuccessfullyCompleted)));
                }

                // Raised after the outcome-specific properties, whatever the outcome.
                propertyChanged(this, new PropertyChangedEventArgs(nameof(Status)));
                propertyChanged(this, new PropertyChangedEventArgs(nameof(IsCompleted)));
                propertyChanged(this, new PropertyChangedEventArgs(nameof(IsNotCompleted)));
            }
        }
    }
}
