/*
 * Code-behind for a Studio issues user control; the constructor only loads the layout defined in
 * the paired XAML.
 */
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Studio.Issues;
using Mirilix.Revu.ViewModel.Core.Studio.Issues.MenuItems;
using Mirilix.Studio.Client.SDK;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Tabs.Studio;
using System.Windows.Controls;

namespace Mirilix.Windows.View.Studio
{
    public partial class IssueView : UserControl
    {
        public IssueView()
        {
            InitializeComponent();
        }
    }
}
