using System;
using Mirilix.ComponentModel;
using System.ComponentModel;
using System.Threading.Tasks;
namespace Mirilix.Revu.ViewModel.Core.Threading
{
    /// <summary>
    /// Represents a notifiable and wrappable exception-safe task.<para />
    /// Useful to display the binding change when the task completes and to call an async function from the constructor.
    /// </summary>
    public static class NotifyTask
    {
        /// <summary>
        /// Creates a new notifiable task with the specified <paramref name="task"/>.
        /// </summary>
        /// <param name="task">The task being encapsulated by the <see cref="INotifyTask"/>.</param>
        public static INotifyTask Create(Task task)
        {
            return new NotifyTaskImplementation(task);
        }

        /// <summary>
        /// Creates a new notifiable task with the specified <paramref name="task"/> that caches its result.
        /// </summary>
        /// <typeparam name="TResult">The type of the value returned by the <see cref="Mirilix.Revu.ViewModel.Core.Threading.INotifyTask{TResult}.Task" /> task being encapsulated.</typeparam>
        /// <param name="task">The task being encapsulated by the <see cref="Mirilix.Revu.ViewModel.Core.Threading.INotifyTask{TResult}"/>.</param>
        /// <param name="defaultResult">
        /// If specified, the <paramref name="defaultResult"/> to be returned when <see cref="Mirilix.Revu.ViewModel.Core.Threading.INotifyTask{TResult}.Task" /> has not completed successfully</param>.
        /// If no <paramref name="defaultResult"/> is specified, any access to the <see cref="Mirilix.Revu.ViewModel.Core.Threading.INotifyTask{TResult}.Result" /> property before completion returns the default value of the <typeparamref name="TResult"/>.
        /// </param>
        public static INotifyTask<TResult> Create<TResult>(Task<TResult> task, TResult defaultResult = default(TResult))
        {
            return new NotifyTaskImplementation<TResult>(task, defaultResult);
        }

        /// <summary>
        /// Creates a new notifiable task with the specified function <paramref name="task"/> that does not cache its result.<para />
        /// The function is executed and bound immediately to this task.
        /// </summary>
        /// <param name="task">The task being encapsulated by the <see cref="Mirilix.Revu.ViewModel.Core.Threading.INotifyTask"/>.</param>
        public static INotifyTask Create(Func<Task> task)
        {
            // The delegate runs now, on the caller's thread, up to its first await. An exception
            // thrown before it returns a task reaches the caller instead of becoming a faulted
            // task.
            return new NotifyTaskImplementation(task.Invoke());
        }

        /// <summary>
        /// Creates a new notifiable task with the specified function <paramref name="task"/> that caches its result.<para />
        /// The function is executed and bound immediately to this task.
        /// </summary>
        /// <typeparam name="TResult">The type of the value returned by the <see cref="Mirilix.Revu.ViewModel.Core.Threading.INotifyTask{TResult}.Task" /> task being encapsulated.</typeparam>
        /// <param name="task">The task being encapsulated by the <see cref="Mirilix.Revu.ViewModel.Core.Threading.INotifyTask{TResult}"/>.</param>
        /// <param name="defaultResult">
        /// If specified, the <paramref name="defaultResult"/> to be returned when <see cref="Mirilix.Revu.ViewModel.Core.Threading.INotifyTask{TResult}.Task" /> has not completed successfully</param>.
        /// If no <paramref name="defaultResult"/> is specified, any access to the <see cref="Mirilix.Revu.ViewModel.Core.Threading.INotifyTask{TResult}.Result" /> property before completion returns the default value of the <typeparamref name="TResult"/>.
        /// </param>
        public static INotifyTask<TResult> Create<TResult>(Func<Task<TResult>> task, TResult defaultResult = default(TResult))
        {
            return new NotifyTaskImplementation<TResult>(task.Invoke(), defaultResult);
        }

        /// <summary>
        /// Creates a new notifiable task with the specified <paramref name="result"/> value.
        /// </summary>
        /// <typeparam name="TResult">The type of the value returned by the <see cref="Mirilix.Revu.ViewModel.Core.Threading.INotifyTask{TResult}.Task" /> task being encapsulated.</typeparam>
        /// <param name="result">The result value represented by this notifiable wrapped task.</param>
        public static INotifyTask<TResult> FromResult<TResult>(TResult result = default(TResult))
        {
            // The value is also the default, so Result gives it whatever happens. The task is
            // already complete, so no change notifications are raised.
            return new NotifyTaskImplementation<TResult>(Task.FromResult(result), result);
        }
    }

    /// <summary>
    /// TaskCompleted finishes after Task does, once change notifications have been raised. It never
    /// faults; any failure stays readable through IsFaulted, Exception and ErrorMessage.
    /// </summary>
    internal sealed class NotifyTaskImplementation : INotifyTask
    {
        public NotifyTaskImplementation(Task task)
        {
            Task = task ?? throw new ArgumentNullException(nameof(task));
            // A task that is already complete needs no notifications, since no handler can be
            // attached yet. Otherwise AwaitResult yields at its await, so handlers added any time
            // before completion are notified.
            TaskCompleted = task.IsCompleted ? FromResult() : AwaitResult();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public Task Task { get; }
        public Task TaskCompleted { get; }

        public TaskStatus Status => Task.Status;
        public bool IsCompleted => Task.IsCompleted;
        public bool IsNotCompleted => !Task.IsCompleted;
        public bool IsSuccessfullyCompleted => Task.Status == TaskStatus.RanToCompletion;
        public bool IsCanceled => Task.IsCanceled;
        public bool IsFaulted => Task.IsFaulted;
        public AggregateException Exception => Task.Exception;
        public Exception InnerException => Task.Exception?.InnerException;
        public string ErrorMessage => Task.Exception?.InnerException?.Message;

        private Task FromResult()
        {
            return Task.FromResult(true);
        }

        private async Task AwaitResult()
        {
            // The exception is swallowed so that TaskCompleted never faults. The continuation
            // resumes on the captured synchronization context, so a wrapper created on the UI
            // thread raises its notifications there.
            try { await Task; } catch { /* Task exceptions  */ }
            // The handler is copied to a local so that an unsubscribe between the null check and
            // the calls cannot cause a null dereference.
            var propertyChanged = PropertyChanged;

            if (propertyChanged != null)
            {
                // Properties specific to the outcome are raised first, then the three state
                // properties every outcome shares.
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

                propertyChanged(this, new PropertyChangedEventArgs(nameof(Status)));
                propertyChanged(this, new PropertyChangedEventArgs(nameof(IsCompleted)));
                propertyChanged(this, new PropertyChangedEventArgs(nameof(IsNotCompleted)));
            }
        }
    }

    internal sealed class NotifyTaskImplementation<TResult> : INotifyTask<TResult>
    {
        public NotifyTaskImplementation(Task<TResult> task, TResult defaultResult)
        {
            DefaultResult = defaultResult;
            Task = task ?? throw new ArgumentNullException(nameof(task));
            // When the task is already complete, TaskCompleted carries Result. That means
            // DefaultResult for a faulted or canceled task, never a fault.
            TaskCompleted = task.IsCompleted ? FromResult() : AwaitResult();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public Task<TResult> Task { get; }
        /// <summary>
        /// The explicit members let non-generic INotifyTask consumers see the same tasks.
        /// </summary>
        Task INotifyTask.Task => Task;
        public Task<TResult> TaskCompleted { get; }
        Task INotifyTask.TaskCompleted => TaskCompleted;
        public TResult DefaultResult { get; }
        /// <summary>
        /// This never blocks or throws the way Task.Result can: anything other than RanToCompletion
        /// yields DefaultResult.
        /// </summary>
        public TResult Result => Task.Status != TaskStatus.RanToCompletion ? DefaultResult : Task.Result;
        public TaskStatus Status => Task.Status;
        public bool IsCompleted => Task.IsCompleted;
        public bool IsNotCompleted => !Task.IsCompleted;
        public bool IsSuccessfullyCompleted => Task.Status == TaskStatus.RanToCompletion;
        public bool IsCanceled => Task.IsCanceled;
        public bool IsFaulted => Task.IsFaulted;
        public AggregateException Exception => Task.Exception;
        public Exception InnerException => Task.Exception?.InnerException;
        public string ErrorMessage => Task.Exception?.InnerException?.Message;

        private Task<TResult> FromResult()
        {
            return System.Threading.Tasks.Task.FromResult(Result);
        }

        private async Task<TResult> AwaitResult()
        {
            try { await Task; } catch { /* Task exceptions  */ }
            var propertyChanged = PropertyChanged;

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
                    // Result is raised only on success. After a fault or cancel it still returns
                    // DefaultResult, so its value has not changed.
                    propertyChanged(this, new PropertyChangedEventArgs(nameof(Result)));
                    propertyChanged(this, new PropertyChangedEventArgs(nameof(IsSuccessfullyCompleted)));
                }

                propertyChanged(this, new PropertyChangedEventArgs(nameof(Status)));
                propertyChanged(this, new PropertyChangedEventArgs(nameof(IsCompleted)));
                propertyChanged(this, new PropertyChangedEventArgs(nameof(IsNotCompleted)));
            }

            // This is the value or DefaultResult, so awaiting TaskCompleted never throws.
            return Result;
        }
    }
}
