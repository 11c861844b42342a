using System.Windows.Controls;

namespace Mirilix.Windows.View.Studio.Issues
{
    /// <summary>
    /// Interaction logic for IssueExplorerView.xaml
    /// </summary>
    public partial class IssueExplorerView : UserControl
    {
        /// <summary>
        /// Behaviour comes from the XAML.
        /// </summary>
        public IssueExplorerView()
        {
            InitializeComponent();
        }
    }
}
