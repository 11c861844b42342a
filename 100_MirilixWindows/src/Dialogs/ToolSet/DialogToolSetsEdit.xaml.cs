using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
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
            }
            ShowPreview();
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
        /// The selected item's preview is a GDI bitmap: it is shown through a PNG copy.
        /// </summary>
        private void ShowPreview()
        {
            imagePreview.Source = null;
            System.Drawing.Bitmap bitmap = _viewModel?.AnnotImageDetail;
            if (bitmap == null)
            {
                return;
            }

            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                stream.Position = 0;
                var image = new BitmapImage();
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = stream;
                image.EndInit();
                imagePreview.Source = image;
            }
        }
    }
}
