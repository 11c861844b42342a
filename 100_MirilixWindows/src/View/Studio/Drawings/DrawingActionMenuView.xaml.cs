/*
 * Code-behind for the drawing action menu control; the constructor only loads its XAML and adds no
 * behaviour of its own.
 */
using Mirilix.Revu.ViewModel.Core.Studio.Drawings;
using System.Windows.Controls;

namespace Mirilix.Windows.View.Studio.Drawings
{
    /// <summary>
    /// Interaction logic for DrawingActionMenuView.xaml
    /// </summary>
    public partial class DrawingActionMenuView : UserControl
    {
        public DrawingActionMenuView()
        {
            InitializeComponent();
        }
    }
}
