using System;
using System.Threading.Tasks;

namespace Mirilix.Core.Application.Rendering
{
    /// <summary>
    /// Miminal interface for an object that can execute tasks
    /// </summary>
    internal interface ITaskRunner
    {
        /// <summary>
        /// Run a task
        /// </summary>
        /// <param name="action">The action containing the task</param>
        /// <returns>A task representing the current run</returns>
        Task RunTask(Action action);
    }
}
