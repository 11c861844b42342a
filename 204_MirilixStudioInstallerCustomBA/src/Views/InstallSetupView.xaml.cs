using System.Windows.Controls;

namespace Mirilix.Studio.Installer.CustomBA.Views
{
    /// <summary>
    /// Interaction logic for InstallSetupView.xaml
    /// </summary>
    public partial class InstallSetupView : UserControl
    {
        public InstallSetupView()
        {
            // Builds the visual tree declared in InstallSetupView.xaml for this control.
            InitializeComponent();
        }
    }
}
