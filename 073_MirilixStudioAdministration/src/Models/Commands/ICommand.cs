using System.Diagnostics.CodeAnalysis;

namespace Mirilix.Studio.Administration.Models.Commands
{
    /// <summary>
    ///     A custom anonymous method for creating shim commands to interact with the GUI
    /// </summary>
    public delegate void AnonymousExecute();

    /// <summary>
    ///     A custom anonymous method for creating shim commands to interact with the GUI
    /// </summary>
    public delegate void AnonymousUnExecute();

    /// <summary>
    ///     Defines an ICommand for exeuction and reverting actions performed in the settings panels.
    /// </summary>
    public interface ICommand
    {
        /// <summary>
        ///     Returns a tooltip explanation of what this command will do
        /// </summary>
        /// <returns></returns>
        string ExecuteDescription { [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")] get; }

        /// <summary>
        ///     Returns a tooltip explanation of what this command will do upon performing the unexecute action
        /// </summary>
        /// <returns></returns>
        string UnExecuteDescription { [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")] get; }

        /// <summary>
        ///     The action behind this command
        /// </summary>
        /// <returns></returns>
        void Execute();

        /// <summary>
        ///     The action behind the revert
        /// </summary>
        /// <returns></returns>
        void UnExecute();
    }
}
