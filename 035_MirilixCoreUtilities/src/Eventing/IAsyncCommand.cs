using System.Threading.Tasks;

namespace Mirilix.Core.Utilities.Eventing
{
    /// <summary>
    /// Describes a command that can be executed asynchronously and generally performs some app action.
    /// <para>Inherits from <see cref="IBBCommand"/>.</para>
    /// <para>Allows callsite to know that an execution is done and, for example, show a progress meter in the meantime.</para>
    /// <para>Derived classes in <see cref="Eventing.EventAggregatorCommands"/>.</para>
    /// </summary>
    public interface IAsyncCommand : IBBCommand
    {
        /// <summary>
        /// Executes the command asynchronously.
        /// <para>Typical use cases: Command is triggered, command is executed asynchronously but in a ViewModel, callsite wants to know that the command is complete and dequeue itself from this viewmodel.</para>
        /// </summary>
        Task ExecuteAsync(object parameter, bool pValidateCanExecute = false);
    }
}
