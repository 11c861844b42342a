using System.Threading.Tasks;
using System.Windows.Input;

namespace Mirilix.Core.Utilities.Eventing
{
	/// <summary>
	/// Adds a task-returning execute alongside the synchronous ICommand members.
	/// </summary>
	public interface IAsyncCommand : IBBCommand, ICommand
	{
		/// <summary>
		/// Execute the command as an asynchronous operation that can be cancelled.
		/// </summary>
		/// <param name="parameter">A user-defined parameter to be passed to the command.</param>
		/// <param name="pValidateCanExecute">Raise <see cref="ICommand.CanExecuteChanged" /> event prior to execute.</param>
		/// <returns>Task that performs the command execution.</returns>
		Task ExecuteAsync(object parameter, bool pValidateCanExecute = false);
	}
}
