/*
 * Base view model that raises property-change and command-requery events by passing each raise to
 * the main-thread invoker's BeginInvoke instead of calling handlers directly.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;
using Mirilix.Core.Framework;
using Mirilix.Core.Utilities;

namespace Mirilix.Core.Application.ViewModel
{
    public class BaseViewModel : INotifyPropertyChanged, ICommandManager, IViewModel
    {
        protected readonly IMainThreadInvoker _mainThreadInvoker;

        public BaseViewModel(IMainThreadInvoker pMainThreadInvoker)
        {
            _mainThreadInvoker = pMainThreadInvoker;
        }

        /// <summary>
        /// Notifies through the main-thread invoker of the process's engine factory.
        /// </summary>
        public BaseViewModel() : this(DradeZa.Dependencies.Factory.Worker.GetInvoker())
        {
        }

        public event EventHandler RequerySuggested;

        public virtual ICommandManager CommandManager
        {
            // The view model acts as its own command manager, so commands listening to
            // RequerySuggested are requeried on each property notification.
            get { return this; }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged([CallerMemberName] string property = "")
        {
            _mainThreadInvoker.BeginInvoke(() =>
            {
                // The event is read inside the queued delegate, so only handlers subscribed when
                // it runs are called.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(property));
                    // Requery fires only if PropertyChanged had a subscriber; otherwise command
                    // listeners hear nothing either.
                    if (RequerySuggested != null)
                    {
                        RequerySuggested(this, EventArgs.Empty);
                    }
                }
            });
        }

        /// <summary>
        /// Requeries commands without naming a changed property.
        /// </summary>
        public void DoRequerySuggested()
        {
            _mainThreadInvoker.BeginInvoke(() =>
            {
                if (RequerySuggested != null)
                {
                    RequerySuggested(this, EventArgs.Empty);
                }
            });
        }
    }
}
