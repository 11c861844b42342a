using System.Threading.Tasks;
namespace Mirilix.Core.Utilities.Eventing;

public static class AsyncCommandExtensions
{
    /// <summary>
    /// Runs the command with the parameter without checking CanExecute first, as
    /// ExecuteAsync(parameter) does.
    /// </summary>
    public static Task ExecuteAsync(this IAsyncCommand command, object parameter, bool withWatcher)
    {
        return command.ExecuteAsync(parameter);
    }
}
