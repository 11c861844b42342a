/*
 * Exposes a settable dialog service and main-thread invoker so callers can substitute them.
 */
using Mirilix.Core.Utilities;

namespace Mirilix.Revu.ViewModel.Core.Interfaces
{
    public interface ITestableViewModel
    {
        IDialogService DialogService { get; set; }

        IMainThreadInvoker MainThreadInvoker { get; set; }
    }
}
