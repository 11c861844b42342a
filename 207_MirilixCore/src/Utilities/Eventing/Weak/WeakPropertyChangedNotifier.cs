/*
 * Implements PropertyChanged by routing subscriptions and notifications through a WeakEventManager
 * under the single key "PropertyChanged", so listeners are held weakly and collected subscribers
 * are dropped on the next raise.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using JetBrains.Annotations;

namespace Mirilix.Core.Utilities.Eventing.Weak
{
    public class WeakPropertyChangedNotifier : INotifyPropertyChanged
    {
        protected readonly WeakEventManager _eventManager = new WeakEventManager();

        protected WeakPropertyChangedNotifier()
        {
        }

        /// <summary>
        /// Invokes the PropertyChanged event.
        /// </summary>
		protected virtual void RaisePropertyChanged([CallerMemberName] [CanBeNull] string pPropertyName = null)
        {
            // CallerMemberName supplies the calling property's name when none is passed.
            _eventManager.InvokeEvent("PropertyChanged", this, new PropertyChangedEventArgs(pPropertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            add { _eventManager.Subscribe<PropertyChangedEventArgs>("PropertyChanged", value); }
            remove { _eventManager.Unsubscribe<PropertyChangedEventArgs>("PropertyChanged", value); }
        }
    }
}
