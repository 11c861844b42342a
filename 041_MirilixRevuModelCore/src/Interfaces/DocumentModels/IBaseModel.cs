// The model interfaces of this part derive from it and 189's BasePDFModel (a PropertyChangedNotifier) implements
// it; IDocumentLocator.Find takes any model element as it. No caller reads a member through it, so it carries
// none of its own.
using System.ComponentModel;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels
{
    public interface IBaseModel : INotifyPropertyChanged
    {
    }
}
