/*
 * An empty view model; the constructor accepts a parent but stores nothing.
 */
namespace Mirilix.Studio.Installer.CustomBA.ViewModels
{
    public class CanceledViewModel : ViewModelObject
    {
        public CanceledViewModel(MainWindowViewModel parent)
        {
        }
    }
}
