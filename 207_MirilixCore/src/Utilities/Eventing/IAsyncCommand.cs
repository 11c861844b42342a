using System.Threading.Tasks;
namespace Mirilix.Core.Utilities.Eventing;
public interface IAsyncCommand : IBBCommand
{
    /// <summary>
    /// pValidateCanExecute defaults to false, so validation happens only when the caller opts in; a
    /// command run without a parameter gets null.
    /// </summary>
    Task ExecuteAsync(object parameter = null, bool pValidateCanExecute = false);
}
