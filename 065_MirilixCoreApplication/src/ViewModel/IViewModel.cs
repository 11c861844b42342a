// The view model interface that BaseViewModel implements and Binder extends: change notification only.
using System.ComponentModel;

namespace Mirilix.Core.Application.ViewModel
{
    public interface IViewModel : INotifyPropertyChanged
    {
    }
}
