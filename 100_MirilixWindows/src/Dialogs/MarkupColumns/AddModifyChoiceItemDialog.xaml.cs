/*
 * Code-behind for the choice-item dialog that ties the subject text box to its autocomplete
 * dropdown. When the DataContext changes, the handler is moved from the old view model's
 * SubjectDropdownVM to the new one, so only the current dropdown drives the view. A change of the
 * dropdown's selected item scrolls the list box to it. Pressing Return in SubjectField inserts the
 * selected term, moves the caret to the end of that term and hides the dropdown; every other key
 * passes through.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.Revu.ViewModel.Core.MarkupColumns.CustomColumns;
using Mirilix.Windows.UI.WPF.Controls;
using Key = System.Windows.Input.Key;

namespace Mirilix.Windows.Dialogs.MarkupColumns
{
    public partial class AddModifyChoiceItemDialog : BBWindow
    {
        private AddModifyChoiceItemViewModel _addModifyChoiceItemViewModel;

        public AddModifyChoiceItemDialog()
        {
            InitializeComponent();
            SubjectField.PreviewKeyDown += ExpressionTextBoxOnPreviewKeyDown;
            DataContextChanged += CustomColumnFormulaView_DataContextChanged;
        }

        private void CustomColumnFormulaView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Detaches only when the old context is this view model type with a dropdown, so a
            // replaced view model no longer triggers scrolling here.
            if (e.OldValue is AddModifyChoiceItemViewModel oldViewModel && oldViewModel.SubjectDropdownVM != null)
                oldViewModel.SubjectDropdownVM.PropertyChanged -=
                    AddModifyChoiceItemViewModelPropertyChanged;

            // A context of any other type leaves the field null, which the change handler checks
            // for.
            _addModifyChoiceItemViewModel = e.NewValue as AddModifyChoiceItemViewModel;
            if (_addModifyChoiceItemViewModel != null)
                _addModifyChoiceItemViewModel.SubjectDropdownVM.PropertyChanged +=
                    AddModifyChoiceItemViewModelPropertyChanged;
        }

        private void AddModifyChoiceItemViewModelPropertyChanged(object sender,
            PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Guards against events arriving while no matching view model is set.
            if (_addModifyChoiceItemViewModel == null)
                return;

            var changedProperty = propertyChangedEventArgs.PropertyName;
            switch (changedProperty)
            {
                // nameof yields just "SelectedItem", so any property of that name on the dropdown
                // matches.
                case nameof(_addModifyChoiceItemViewModel.SubjectDropdownVM.SelectedItem):
                    if (_addModifyChoiceItemViewModel.SubjectDropdownVM.SelectedItem != null)
                        DropdownListBox.ScrollIntoView(_addModifyChoiceItemViewModel.SubjectDropdownVM.SelectedItem);
                    break;
            }
        }

        private void ExpressionTextBoxOnPreviewKeyDown(object sender, KeyEventArgs keyEventArgs)
        {
            // Set first and reset under default, so Return is the only key swallowed before
            // reaching the text box.
            keyEventArgs.Handled = true;
            switch (keyEventArgs.Key)
            {
                case Key.Return:
                    if (_addModifyChoiceItemViewModel.SubjectDropdownVM.SelectedItem != null)
                    {
                        _addModifyChoiceItemViewModel.SubjectDropdownVM.AddTermToExpressionCommand.Execute(null);
                        // Read after the command runs, so the caret lands right after the term
                        // that was just inserted.
                        SubjectField.CaretIndex = _addModifyChoiceItemViewModel.SubjectDropdownVM
                            .EndOfRecentlyAddedTermIndex;
                    }

                    // The dropdown is hidden on Return even when nothing was selected.
                    _addModifyChoiceItemViewModel.HideAutoCompleteDropdownCommand.Execute(null);
                    break;
                default:
                    keyEventArgs.Handled = false;
                    break;
            }
        }
    }
}
