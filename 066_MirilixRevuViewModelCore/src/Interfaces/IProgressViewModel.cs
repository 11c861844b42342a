/*
 * Combines a popup window and OK/Cancel view model with a progress value, three message texts and
 * a cancellation token that long-running work can observe to stop early.
 */
using System.Threading;

namespace Mirilix.Revu.ViewModel.Core.Interfaces
{
    //Interface used by popup dialogs from PW4
    public interface IProgressViewModel : IWindowViewModel, IOkCancelViewModel
    {
        double Progress { get; set; }
        string Message { get; set; }
        string SecondaryMessage { get; set; }
        string ProgressBarMessage { get; set; }

        CancellationToken CancellationToken { get; }
    }
}
