namespace Mirilix.Studio.Administration.Models.Commands
{
    /// <summary>
    /// Command to define installation actions
    /// </summary>
    public abstract class AInstallCommand : ICommand
    {
        /// <summary>
        /// Gets execute description
        /// </summary>
        public abstract string ExecuteDescription { get; }

        /// <summary>
        /// Gets un execute description
        /// </summary>
        public abstract string UnExecuteDescription { get; }

        /// <summary>
        /// Install the application
        /// </summary>
        public abstract void Install();

        /// <summary>
        /// Un install the application
        /// </summary>
        public abstract void Uninstall();

        /// <summary>
        /// Execute the command
        /// </summary>
        public void Execute()
        {
            // Execute and UnExecute only forward to Install and Uninstall, so a subclass defines
            // both directions and a command runner can undo an install by calling UnExecute.
            Install();
        }

        /// <summary>
        /// Undo Execution
        /// </summary>
        public void UnExecute()
        {
            // Undo runs Uninstall regardless of whether Install completed, so Uninstall should
            // tolerate a partly installed state.
            Uninstall();
        }
    }
}
