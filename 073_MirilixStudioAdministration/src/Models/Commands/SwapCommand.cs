namespace Mirilix.Studio.Administration.Models.Commands
{
    /// <summary>
    /// Swap execute and unexecute of a command
    /// </summary>
    public class SwapCommand : ICommand
    {

        /// <summary>
        /// Private command holder
        /// </summary>
        private ICommand _command;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pCommand">command to swap execution</param>
        public SwapCommand(ICommand pCommand)
        {
            // The wrapped command is not checked for null, so a null argument fails only on first
            // use.
            _command = pCommand;
        }

        /// <summary>
        /// Get execute description
        /// </summary>
        public string ExecuteDescription
        { get { return _command.UnExecuteDescription; } }

        /// <summary>
        /// Gets un execute description
        /// </summary>
        public string UnExecuteDescription
        { get { return _command.ExecuteDescription; } }

        /// <summary>
        /// Un execute command
        /// </summary>
        public void Execute()
        {
            // Runs the inner undo as the forward step, e.g. wrapping a start command gives a stop
            // step that can itself be undone by restarting.
            _command.UnExecute();
        }

        /// <summary>
        /// Execute command
        /// </summary>
        public void UnExecute()
        {
            // Undoing the swap re-runs the inner command's forward action.
            _command.Execute();
        }
    }
}
