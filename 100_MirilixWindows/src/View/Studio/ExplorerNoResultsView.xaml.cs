/*
 * Code-behind for the explorer's no-results view; it only loads the XAML.
 */
using System.Windows.Controls;
namespace Mirilix.Windows.View.Studio
{
    /// <summary>
    /// Interaction logic for ExplorerNoResultsView.xaml
    /// </summary>
    public partial class ExplorerNoResultsView : UserControl
    {
        public ExplorerNoResultsView()
        {
            InitializeComponent();

        }
    }
}
