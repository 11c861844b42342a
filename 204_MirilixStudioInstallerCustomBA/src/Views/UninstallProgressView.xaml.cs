/*
 * Code-behind for the uninstall progress control; its constructor only loads the matching XAML
 * through InitializeComponent.
 */
using System.Windows.Controls;

namespace Mirilix.Studio.Installer.CustomBA.Views
{
    /// <summary>
    /// Interaction logic for UninstallProgressView.xaml
    /// </summary>
    public partial class UninstallProgressView : UserControl
    {
        public UninstallProgressView()
        {
            InitializeComponent();
        }
    }
}
