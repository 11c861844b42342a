/*
 * Uses ProgressViewModel's behavior unchanged, only passing the parent to the base constructor.
 */
namespace Mirilix.Studio.Installer.CustomBA.ViewModels
{
    public class UninstallProgressViewModel : ProgressViewModel
    {
        public UninstallProgressViewModel(MainWindowViewModel parent) : base(parent) { }
    }
}
