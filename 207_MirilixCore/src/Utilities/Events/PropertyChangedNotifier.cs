using System.ComponentModel;
using System.Runtime.CompilerServices;
using JetBrains.Annotations;

namespace Mirilix.Core.Utilities.Events
{
    /// <summary>
    /// This class raises property change notifications to support two-way data binding scenarios.
    /// </summary>
    public class PropertyChangedNotifier : INotifyPropertyChanged
    {
        /// <summary>
        /// This event is raised when a property changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called when the value of a property in this object has changed.
        /// </summary>
        /// <param name="pPropertyName">Property name of the changed property</param>
        public virtual void NotifyPropertyChanged([CallerMemberName] [CanBeNull] string pPropertyName =  null)
        {
			// With CallerMemberName the caller's property name is filled in. The handler field is
			// read once, so an unsubscribe on another thread cannot null it between the check and
			// the call.
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(pPropertyName));
        }
    }
}
