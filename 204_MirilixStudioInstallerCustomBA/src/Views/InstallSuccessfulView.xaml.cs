/*
 * Code-behind for the successful-install control; its constructor only loads the matching XAML
 * through InitializeComponent.
 */
using System.Windows.Controls;

namespace Mirilix.Studio.Installer.CustomBA.Views
{
    /// <summary>
    /// Interaction logic for InstallSuccessfulView.xaml
    /// </summary>
    public partial class InstallSuccessfulView : UserControl
    {
        public InstallSuccessfulView()
        {
            InitializeComponent();
        }
    }
}
