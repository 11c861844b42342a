/*
 * Code-behind for the extract pages window. Once the window has loaded, it subscribes to its view
 * model's ShowDialogQuestion event. It answers that event with a Yes / Yes All / Cancel question
 * saying the selected path already exists. The chosen answer is written back into the event
 * arguments, which is how it returns to whoever raised the event.
 */
using System.Windows;
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Windows.UI.WPF.Controls;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Windows.UI.WPF;
using Mirilix.Framework.Dialogs;
namespace Mirilix.Windows.Dialogs.PagesManagement
{
    /// <summary>
    /// Interaction logic for DialogExtractPages.xaml
    /// </summary>
    public partial class DialogExtractPages : BBWindow
    {
        public DialogExtractPages()
        {
            InitializeComponent();
        }

        /// <summary>
        /// DataContext must already be a DialogExtractPagesViewModel when Loaded fires, or this
        /// cast throws.
        /// </summary>
        private void BBWindow_Loaded(object sender, RoutedEventArgs e)
        {
            ((DialogExtractPagesViewModel)DataContext).ShowDialogQuestion += ShowDialogQuestion;
        }

        private void ShowDialogQuestion(DialogExtractPagesViewModel.ShowDialogEventArgs pShowDialogEventArgs)
        {
            var dialog = new DialogQuestion();
            var question = string.Format(CoreLoc.Translated.StrTheFileAlreadyExists, pShowDialogEventArgs.SelectedPath);
            dialog.SetupQuestion(dialog.Text, question, DialogQuestion.DialogQuestionEnum.Yes_YesAll_Cancel);
            // The question dialog is owned by this window, and its result is converted with ToBB
            // before being stored in the arguments.
            pShowDialogEventArgs.DialogResult = dialog.ShowDialog(this).ToBB();
        }
    }
}
