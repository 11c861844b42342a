/*
 * Adds to ICommand a call that raises CanExecuteChanged on demand.
 */
using System.Windows.Input;

namespace Mirilix.Core.Utilities
{
	public interface IBBCommand : ICommand
	{
		void RaiseCanExecuteChanged();
	}
}
