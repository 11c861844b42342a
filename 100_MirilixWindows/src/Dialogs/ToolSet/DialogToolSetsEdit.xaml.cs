using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs.ToolSet
{
    /// <summary>
    /// The view of ToolSetsEditViewModel: the tool set's title and file, its items with the
    /// preview of the selected one, and the view model's commands over the selected items.
    /// </summary>
    public partial class DialogToolSetsEdit : BBWindow
    {
        private ToolSetsEditViewModel _viewModel;

        public DialogToolSetsEdit()
        {
            InitializeComponent();
        }

        private void DialogToolSetsEdit_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (_viewModel != null)
            {
                _viewModel.PropertyChanged -= ViewModel_PropertyChanged;
            }
            _viewModel = DataContext as ToolSetsEditViewModel;
            if (_viewModel != null)
            {
                _viewModel.PropertyChanged += ViewModel_PropertyChanged;
                // The list shows the view model's selection once its items are bound.
                var selected = _viewModel.SelectedItems.ToList();
                Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() => selected.ForEach(item => listViewItems.SelectedItems.Add(item))));
            }
            ShowPreview();
        }

        /// <summary>
        /// The view model draws the preview for the size of the area that shows it.
        /// </summary>
        private void borderPreview_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (_viewModel != null)
            {
                _viewModel.PreviewImageWidth = e.NewSize.Width;
                _viewModel.PreviewImageHeight = e.NewSize.Height;
            }
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ToolSetsEditViewModel.AnnotImageDetail))
            {
                ShowPreview();
            }
        }

        /// <summary>
        /// The view model takes the selection as an ObservableCollection of the selected items.
        /// </summary>
        private void listViewItems_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_viewModel != null)
            {
                _viewModel.SelectedItems = new ObservableCollection<object>(listViewItems.SelectedItems.Cast<object>());
            }
        }

        /// <summary>
        /// The selected item's preview is a GDI bitmap.
        /// </summary>
        private void ShowPreview()
        {
            imagePreview.Source = DialogToolsetUploadConfirmation.ToImageSource(_viewModel?.AnnotImageDetail);
        }
    }
}
