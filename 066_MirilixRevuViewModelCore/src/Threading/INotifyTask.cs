namespace Mirilix.Revu.ViewModel.Core.Threading
{
    using System.ComponentModel;
    using Mirilix.ComponentModel;
    using System.Threading.Tasks;

    /// <summary>
    /// Generic TaskNotifier Interface.
    /// </summary>
    public interface INotifyTask<TResult> : INotifyTask, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the underlying task.
        /// </summary>
        /// <value>The task.</value>
        Task<TResult> Task { get; }

        /// <summary>
        /// Gets the task that represents future completion.
        /// This property is updated when the task completes.
        /// </summary>
        /// <value>The task completed.</value>
        Task<TResult> TaskCompleted { get; }

        /// <summary>
        /// The default Result value before the Task has Completed
        /// </summary>
        /// <value>The default result.</value>
        TResult DefaultResult { get; }

        /// <summary>
        /// Gets the Result of the task if the Task Succeeds.
        /// Otherwise it returns the default(TResult) value.
        /// Application can store the value in the DefaultResult property
        /// and will be returned.
        /// </summary>
        /// <value>The result.</value>
        TResult Result { get; }
    }
}
