/*
 * Base for studio view models: it reaches the owning StudioViewModel through a weak reference and
 * passes that model's main-thread invoker to the base class.
 */
using System;
using Mirilix.Core.Localization;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    public abstract class AStudioBaseViewModel : ApplicationViewModel
    {
        private readonly WeakReference<StudioViewModel> _studioViewModelRef;

        public StudioViewModel StudioViewModel
        {
            get
            {
                StudioViewModel vm;
                // Yields null once the StudioViewModel has been collected.
                _studioViewModelRef.TryGetTarget(out vm);
                return vm;
            }
        }

        protected AStudioBaseViewModel(StudioViewModel pViewModel) : base(pViewModel.Descriptor.MainThreadInvoker)
        {
            _studioViewModelRef = new WeakReference<StudioViewModel>(pViewModel);
        }
    }
}
