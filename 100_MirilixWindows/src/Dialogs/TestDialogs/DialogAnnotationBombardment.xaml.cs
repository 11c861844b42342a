using System;
using System.ComponentModel;
using System.Windows;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Revu.ViewModel.Core.EventArgs;
using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs.TestDialogs
{
    /// <summary>
    /// Interaction logic for DialogAnnotationBombardment.xaml: the debug Annotation Bombarder over
    /// AnnotationBombardmentViewModel. Files opens the run's file list; Start closes the window and
    /// starts the run on the chosen files with the options shown (BombardmentProcess); Cancel closes
    /// the documents the file list opened.
    /// </summary>
    public partial class DialogAnnotationBombardment : BBWindow
    {
        private readonly AnnotationBombardmentViewModel _viewModel;

        public DialogAnnotationBombardment()
        {
            InitializeComponent();

            comboBoxSave.ItemsSource = Enum.GetValues(typeof(BombardmentSaveOptionEnum));
            comboBoxClose.ItemsSource = Enum.GetValues(typeof(BombardmentCloseOptionEnum));

            _viewModel = new AnnotationBombardmentViewModel(Revu.Application?.DMSManager);
            comboBoxSave.SelectedItem = _viewModel.SaveOption;
            comboBoxClose.SelectedItem = _viewModel.CloseOption;

            // Bound as the dialog service binds a window to its view model: the view model's close
            // request closes the window, and the window's lifetime reaches the view model.
            DataContext = _viewModel;
            _viewModel.RequestedClose += ViewModel_RequestedClose;
            Loaded += (s, e) => _viewModel.OnWindowOpened();
            Closing += (s, e) => _viewModel.OnWindowClosing(e);
            Closed += DialogAnnotationBombardment_Closed;
        }

        private void ViewModel_RequestedClose(object sender, RequestedCloseEventArgs e)
        {
            Close();
        }

        private void ButtonFiles_Click(object sender, RoutedEventArgs e)
        {
            _viewModel.DialogService.ShowModal(_viewModel.AnnotationBombardmentFileSelectorVM, this);
        }

        /// <summary>
        /// The run needs at least one file and a grid of at least one column and one row.
        /// </summary>
        private void ButtonStart_Click(object sender, RoutedEventArgs e)
        {
            if (_viewModel.AnnotationBombardmentFileSelectorVM.FilesViewModel.DocItems.Count == 0 || _viewModel.AnnotationsPerColumn < 1 || _viewModel.AnnotationsPerRow < 1)
            {
                _viewModel.DialogService.ShowAlert(Title, "Choose the files, and at least one markup per column and per row.");
                return;
            }

            _viewModel.SaveOption = (BombardmentSaveOptionEnum)comboBoxSave.SelectedItem;
            _viewModel.CloseOption = (BombardmentCloseOptionEnum)comboBoxClose.SelectedItem;
            _viewModel.OkCommand.Execute(null);
        }

        /// <summary>
        /// The run starts once the window is gone, on the program's thread, so the markups are
        /// drawn as they are added; a cancelled window closes the documents the file list opened.
        /// </summary>
        private void DialogAnnotationBombardment_Closed(object sender, EventArgs e)
        {
            _viewModel.RequestedClose -= ViewModel_RequestedClose;
            _viewModel.OnWindowClosed();

            if (_viewModel.Result == BBDialogResult.OK)
            {
                _viewModel.StartBombardmentProcess();
            }
            else
            {
                _viewModel.OnClose();
            }
        }
    }
}
