/*
 * Base view model holding a single busy flag that raises a plain event and a property-change
 * notification, but only when the value actually changes. Derived view models pass a main-thread
 * invoker to the base or use the parameterless constructor.
 */
using System;
using Mirilix.Core.Application.ViewModel;
using Mirilix.Core.Utilities;

namespace Mirilix.Core.Application.ViewModels
{
    public class ApplicationViewModel : BaseViewModel
    {
        public event Action IsBusyStatusUpdated;

        private bool _isBusy;
        public ApplicationViewModel(IMainThreadInvoker pMainThreadInvoker) : base(pMainThreadInvoker)
        {
        }

        /// <summary>
        /// Notifies through the main-thread invoker of the process's engine factory.
        /// </summary>
        public ApplicationViewModel()
        {
        }

        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                if (_isBusy != value)
                {
                    _isBusy = value;

                    // The event fires before the property notification, so event listeners see the
                    // new value first.
                    IsBusyStatusUpdated?.Invoke();

                    NotifyPropertyChanged(nameof(IsBusy));
                }
            }
        }
    }
}
