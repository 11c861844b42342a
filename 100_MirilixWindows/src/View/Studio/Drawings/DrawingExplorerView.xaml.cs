/*
 * Code-behind for the drawing explorer control; its constructor only loads the XAML layout.
 */
using System.Windows.Controls;

namespace Mirilix.Windows.View.Studio.Drawings
{
    /// <summary>
    /// Interaction logic for DrawingExplorerView.xaml
    /// </summary>
    public partial class DrawingExplorerView : UserControl
    {
        public DrawingExplorerView()
        {
            InitializeComponent();
        }
    }
}
