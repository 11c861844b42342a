/*
 * Describes a task wrapper whose status, outcome and error can be watched through property change
 * notifications for data binding.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;

namespace Mirilix.ComponentModel
{
    // ReSharper disable UnusedAutoPropertyAccessor.Global
    public interface INotifyTask : INotifyPropertyChanged
    {
        Task Task { get; }
        Task TaskCompleted { get; }

        TaskStatus Status { get; }

        bool IsCompleted { get; }

        /// <summary>
        /// Inverse of IsCompleted, kept as its own property for binding.
        /// </summary>
        bool IsNotCompleted { get; }

        bool IsSuccessfullyCompleted { get; }

        bool IsCanceled { get; }

        bool IsFaulted { get; }

        AggregateException Exception { get; }

        Exception InnerException { get; }

        string ErrorMessage { get; }
    }
}
