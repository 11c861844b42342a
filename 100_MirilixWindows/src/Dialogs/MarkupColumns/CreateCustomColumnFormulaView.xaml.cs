/*
 * Code-behind for the custom-column formula editor that links the expression text box to its
 * autocomplete dropdown. On each DataContext change, the property-change handler is moved from the
 * old view model's ExpressionDropdownVM to the new one. A change of the dropdown's selected item
 * scrolls the list box to that item. Return inserts the selected term, moves the caret past it and
 * hides the dropdown. Left and Right also hide the dropdown but still reach the text box.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.Revu.ViewModel.Core.MarkupColumns.CustomColumns;
using Key = System.Windows.Input.Key;

namespace Mirilix.Windows.Dialogs.MarkupColumns
{
    public partial class CreateCustomColumnFormulaView : UserControl
    {
        private CreateCustomColumnFormulaViewModel _formulaViewModel;

        public CreateCustomColumnFormulaView()
        {
            InitializeComponent();
            ExpressionTextBox.PreviewKeyDown += ExpressionTextBoxOnPreviewKeyDown;
            DataContextChanged += CustomColumnFormulaView_DataContextChanged;
        }

        private void CustomColumnFormulaView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The old context may be of any type; only this view model type has a dropdown to detach from.
            var oldDropdown = (e.OldValue as CreateCustomColumnFormulaViewModel)?.ExpressionDropdownVM as INotifyPropertyChanged;
            // The cast to INotifyPropertyChanged gives null when the dropdown does not raise
            // change events, so there is nothing to detach.
            if (oldDropdown != null)
                oldDropdown.PropertyChanged -=
                    FormulaViewModelPropertyChanged;

            _formulaViewModel = e.NewValue as CreateCustomColumnFormulaViewModel;
            // The null-conditional covers a new context that is not this view model type, leaving
            // no subscription.
            var newDropdown = _formulaViewModel?.ExpressionDropdownVM as INotifyPropertyChanged;
            if (newDropdown != null)
                newDropdown.PropertyChanged +=
                    FormulaViewModelPropertyChanged;
        }

        private void FormulaViewModelPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // The handler reads the current _formulaViewModel at event time, not the sender.
            var changedProperty = propertyChangedEventArgs.PropertyName;
            switch (changedProperty)
            {
                case nameof(_formulaViewModel.ExpressionDropdownVM.SelectedItem):
                    if (_formulaViewModel.ExpressionDropdownVM.SelectedItem != null)
                        DropdownListBox.ScrollIntoView(_formulaViewModel.ExpressionDropdownVM.SelectedItem);
                    break;
            }
        }

        private void ExpressionTextBoxOnPreviewKeyDown(object sender, KeyEventArgs keyEventArgs)
        {
            switch (keyEventArgs.Key)
            {
                case Key.Return:
                    // Marked handled only for Return, so the key adds no line break to the text
                    // box.
                    keyEventArgs.Handled = true;
                    if (_formulaViewModel.ExpressionDropdownVM.SelectedItem != null)
                    {
                        _formulaViewModel.ExpressionDropdownVM.AddTermToExpressionCommand.Execute(null);
                        ExpressionTextBox.CaretIndex =
                            _formulaViewModel.ExpressionDropdownVM.EndOfRecentlyAddedTermIndex;
                    }

                    // Runs whether or not a term was inserted.
                    _formulaViewModel.HideAutoCompleteDropdownCommand.Execute(null);
                    break;
                // Left and Right stay unhandled, so the caret still moves while the dropdown
                // closes.
                case Key.Left:
                case Key.Right:
                    _formulaViewModel.HideAutoCompleteDropdownCommand.Execute(null);
                    break;
            }
        }
    }
}
