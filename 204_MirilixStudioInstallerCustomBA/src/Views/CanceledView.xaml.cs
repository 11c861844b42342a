using System.Windows.Controls;

namespace Mirilix.Studio.Installer.CustomBA.Views
{
    /// <summary>
    /// Interaction logic for CanceledView.xaml
    /// </summary>
    public partial class CanceledView : UserControl
    {
        public CanceledView()
        {
            // Builds the visual tree declared in CanceledView.xaml for this control.
            InitializeComponent();
        }
    }
}
