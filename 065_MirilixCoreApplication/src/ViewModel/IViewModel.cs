// Written for the build: the IViewModel that BaseViewModel implements and Binder extends, in
// Mirilix.Core.Application.ViewModel, stands nowhere in the tree (066's and 090's IViewModel ask for a DialogService
// that BaseViewModel does not have). BaseViewModel implements no more than INotifyPropertyChanged, so that is all it holds.
using System.ComponentModel;

namespace Mirilix.Core.Application.ViewModel
{
    public interface IViewModel : INotifyPropertyChanged
    {
    }
}
