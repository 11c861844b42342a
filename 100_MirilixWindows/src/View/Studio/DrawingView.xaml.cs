/*
 * Code-behind for a Studio drawings user control; the constructor only loads the layout defined in
 * the paired XAML and adds no logic.
 */
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Studio.Drawings;
using Mirilix.Revu.ViewModel.Core.Studio.Drawings.MenuItems;
using Mirilix.Studio.Client.SDK;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Tabs.Studio;
using System.Windows;
using System.Windows.Controls;

namespace Mirilix.Windows.View.Studio
{
    public partial class DrawingView : UserControl
    {
        public DrawingView()
        {
            InitializeComponent();
        }
    }
}
