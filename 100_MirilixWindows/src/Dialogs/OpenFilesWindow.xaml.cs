using System.Linq;
using System.Windows.Controls;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs
{
    /// <summary>
    /// Interaction logic for OpenFilesWindow.xaml
    /// </summary>
    public partial class OpenFilesWindow : BBWindow
    {
        /// <summary>
        /// The list of files comes from the bound view model; the list's selection is handed back to it.
        /// </summary>
        public OpenFilesWindow()
        {
            InitializeComponent();
        }

        private void listBoxItems_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (DataContext is OpenFilesViewModel viewModel)
            {
                viewModel.SelectedObjects = listBoxItems.SelectedItems.Cast<object>().ToList();
            }
        }
    }
}
