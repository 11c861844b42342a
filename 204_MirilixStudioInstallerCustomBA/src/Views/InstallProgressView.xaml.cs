/*
 * Code-behind for the install progress control; its constructor only loads the matching XAML
 * through InitializeComponent.
 */
using System.Windows.Controls;

namespace Mirilix.Studio.Installer.CustomBA.Views
{
    /// <summary>
    /// Interaction logic for InstallProgressView.xaml
    /// </summary>
    public partial class InstallProgressView : UserControl
    {
        public InstallProgressView()
        {
            InitializeComponent();
        }
    }
}
