/*
 * A tab header that raises OnTabSelected with itself when its grid is left-clicked. It is its own
 * DataContext, and Header is a plain auto-property that raises no change notification, so the
 * header should be set before it is shown.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace Mirilix.Windows.UI.Controls.CommandBar
{
    /// <summary>
    /// Interaction logic for CommandBarMenuTab.xaml
    /// </summary>
    public partial class CommandBarMenuTab : UserControl
    {
        public delegate void TabSelected(CommandBarMenuTab pSelectedTab);

        public event TabSelected OnTabSelected;

        public CommandBarMenuTab()
        {
            InitializeComponent();
            DataContext = this;
        }

        public string Header { get; set; }

        private void TabGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (OnTabSelected != null)
            {
                OnTabSelected(this);
            }
        }
    }

    
}
