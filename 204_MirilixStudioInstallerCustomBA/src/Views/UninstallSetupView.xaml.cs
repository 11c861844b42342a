/*
 * Code-behind for the uninstall setup control; its constructor only loads the matching XAML
 * through InitializeComponent.
 */
using System.Windows.Controls;

namespace Mirilix.Studio.Installer.CustomBA.Views
{
    /// <summary>
    /// Interaction logic for UninstallSetupView.xaml
    /// </summary>
    public partial class UninstallSetupView : UserControl
    {
        public UninstallSetupView()
        {
            InitializeComponent();
        }
    }
}
