using System.Windows.Controls;

namespace Mirilix.Studio.Installer.CustomBA.Views
{
    /// <summary>
    /// Interaction logic for FailedView.xaml
    /// </summary>
    public partial class FailedView : UserControl
    {
        public FailedView()
        {
            // Builds the visual tree declared in FailedView.xaml for this control.
            InitializeComponent();
        }
    }
}
