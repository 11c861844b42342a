/*
 * Extends the task contract with a typed result, plus a fallback result value for use alongside
 * the typed tasks.
 */
using System.Threading.Tasks;

namespace Mirilix.ComponentModel
{
    public interface INotifyTask<TResult> : INotifyTask
    {
#pragma warning disable CS0108 // Member hides inherited member; missing new keyword
        /// <summary>
        /// Redeclared with new so the base tasks appear typed.
        /// </summary>
        new Task<TResult> Task { get; }
        new Task<TResult> TaskCompleted { get; }
#pragma warning restore CS0108 // Member hides inherited member; missing new keyword

        TResult DefaultResult { get; }

        TResult Result { get; }
    }
}
