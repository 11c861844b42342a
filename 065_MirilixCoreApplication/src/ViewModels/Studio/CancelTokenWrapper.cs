using System.Threading;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// A cancellation shared between a task and the progress view models it hands it to: the
    /// task requests it when its own token is cancelled, and whoever holds the wrapper sees it.
    /// </summary>
    public class CancelTokenWrapper
    {
        public CancelTokenWrapper()
        {
            CancellationTokenSource = new CancellationTokenSource();
        }

        public CancellationTokenSource CancellationTokenSource { get; }

        public void RequestCancellation()
        {
            CancellationTokenSource.Cancel();
        }
    }
}
