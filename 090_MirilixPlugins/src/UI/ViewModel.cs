using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing.Weak;

namespace Mirilix.Plugins.UI
{
    /// <summary>Dialog box base class.</summary>
    public class ViewModel : WeakPropertyChangedNotifier, IViewModel
    {
        /// <summary>
        /// Process-wide defaults; they are copied into each view model only when it is constructed.
        /// </summary>
        private static IDialogService _defaultDialogService;
        private static IMainThreadInvoker _mainThreadInvoker;

        public ViewModel()
        {
            // on construction, default to the default dialog service
            DialogService = _defaultDialogService;
            MainThreadInvoker = _mainThreadInvoker;
        }


        /// <summary>
        /// Sets the dialog service to use for dialog boxes placed on the <see cref="IOkCancelViewModel"/> object.
        /// </summary>
        public static void SetDefaultDialogService(IDialogService pDialogService)
        {
            // Changing the default later does not affect view models that already exist.
            _defaultDialogService = pDialogService;
        }

        /// <summary>
        /// Sets the main thread invoker given to view models created afterwards.
        /// </summary>
        public static void SetthreadInvoker(IMainThreadInvoker pMainThreadInvoker)
        {
            _mainThreadInvoker = pMainThreadInvoker;
        }

        /// <summary>
        /// The dialog service that this Window uses to perform dialog displays on.
        /// </summary>
        public IDialogService DialogService { get; set; }

        /// <summary>
        /// Get-only, so it keeps the invoker that was set when the view model was created and can
        /// be null.
        /// </summary>
        protected IMainThreadInvoker MainThreadInvoker { get; }
    }
}
