/*
 * Code-behind for the explorer's thumbnails view, which does nothing beyond loading its XAML.
 */
using System.Windows;
using System.Windows.Controls;
namespace Mirilix.Windows.View.Studio
{
    /// <summary>
    /// Interaction logic for ExplorerThumbnailsView.xaml
    /// </summary>
    public partial class ExplorerThumbnailsView : UserControl
    {
        public ExplorerThumbnailsView()
        {
            InitializeComponent();
        }
    }
}
