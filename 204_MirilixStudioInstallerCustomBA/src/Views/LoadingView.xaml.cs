using System.Windows.Controls;

namespace Mirilix.Studio.Installer.CustomBA.Views
{
    /// <summary>
    /// Interaction logic for LoadingView.xaml
    /// </summary>
    public partial class LoadingView : UserControl
    {
        public LoadingView()
        {
            // Builds the visual tree declared in LoadingView.xaml for this control.
            InitializeComponent();
        }
    }
}
