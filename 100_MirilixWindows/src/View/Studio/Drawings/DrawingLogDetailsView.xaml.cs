/*
 * Shows a drawing log grid in which rows never stay selected, because every selection change is
 * undone at once.
 */
using System.Windows.Controls;

namespace Mirilix.Windows.View.Studio.Drawings
{
    /// <summary>
    /// Interaction logic for DrawingLogDetailsView.xaml
    /// </summary>
    public partial class DrawingLogDetailsView : UserControl
    {
        public DrawingLogDetailsView()
        {
            InitializeComponent();
            dataGrid.SelectionChanged += (s, e) => { dataGrid.UnselectAll(); };
        }
    }
}
