/*
 * Exposes a session's title to a view, plus a settings command and an awaitable command to finish
 * the session.
 */
namespace Mirilix.Revu.ViewModel.Core.Studio.Interfaces
{
    using Mirilix.Core.Utilities;
    using Mirilix.Core.Utilities.Eventing;

    public interface IStudioSessionViewModel
    {
        string SessionTitle
        {
            get;
        }

        IBBCommand LaunchSettingsCommand
        {
            get;
        }

        IAsyncCommand FinishSessionCommand
        {
            get;
        }
    }
}
