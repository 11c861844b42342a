using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DradeZa.Forms;
using Mirilix.Core.Localization;
using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs.AcroForms
{
    using Dock = System.Windows.Controls.Dock;

    /// <summary>
    /// The order in which the form's calculated fields are calculated: the fields are listed by
    /// name in their current order, and the selected one moves up or down. CalculationFields
    /// returns the fields in the order shown, which the form takes as its calculation order.
    /// </summary>
    public class DialogFormCalculationOrder : BBWindow
    {
        private readonly List<AcroFormField> _fields;
        private readonly ListBox _listBoxFields;

        public DialogFormCalculationOrder(IEnumerable<AcroFormField> pCalculationFields)
        {
            Title = CoreLoc.Translated.StrReorderCalculationFields;
            Width = 360;
            Height = 420;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            _fields = pCalculationFields != null ? new List<AcroFormField>(pCalculationFields) : new List<AcroFormField>();

            _listBoxFields = new ListBox { Margin = new Thickness(8, 8, 0, 8) };
            foreach (AcroFormField field in _fields)
            {
                _listBoxFields.Items.Add(field.NameFull);
            }
            if (_fields.Count > 0)
            {
                _listBoxFields.SelectedIndex = 0;
            }

            var buttonUp = new Button { Content = CoreLoc.Translated.StrMoveUp, MinWidth = 75, Margin = new Thickness(0, 0, 0, 4) };
            buttonUp.Click += (s, e) => MoveSelected(-1);
            var buttonDown = new Button { Content = CoreLoc.Translated.StrMoveDown, MinWidth = 75 };
            buttonDown.Click += (s, e) => MoveSelected(1);

            var moveButtons = new StackPanel { Margin = new Thickness(8) };
            moveButtons.Children.Add(buttonUp);
            moveButtons.Children.Add(buttonDown);

            var buttonOK = new Button { Content = CoreLoc.Translated.StrOK, IsDefault = true, MinWidth = 75, Margin = new Thickness(0, 0, 8, 0) };
            buttonOK.Click += (s, e) => DialogResult = true;
            var buttonCancel = new Button { Content = CoreLoc.Translated.StrCancelAccessText, IsCancel = true, MinWidth = 75 };

            var buttons = new DockPanel { Margin = new Thickness(0, 0, 8, 8), LastChildFill = false };
            DockPanel.SetDock(buttonCancel, Dock.Right);
            DockPanel.SetDock(buttonOK, Dock.Right);
            buttons.Children.Add(buttonCancel);
            buttons.Children.Add(buttonOK);

            var panel = new DockPanel();
            DockPanel.SetDock(buttons, Dock.Bottom);
            DockPanel.SetDock(moveButtons, Dock.Right);
            panel.Children.Add(buttons);
            panel.Children.Add(moveButtons);
            panel.Children.Add(_listBoxFields);
            Content = panel;
        }

        /// <summary>
        /// The calculated fields in the order shown.
        /// </summary>
        public IEnumerable<AcroFormField> CalculationFields
        {
            get { return _fields; }
        }

        /// <summary>
        /// Moves the selected field pOffset places (-1 up, 1 down) and keeps it selected; a move
        /// past either end does nothing.
        /// </summary>
        private void MoveSelected(int pOffset)
        {
            int index = _listBoxFields.SelectedIndex;
            int newIndex = index + pOffset;
            if (index < 0 || newIndex < 0 || newIndex >= _fields.Count)
            {
                return;
            }

            AcroFormField field = _fields[index];
            _fields.RemoveAt(index);
            _fields.Insert(newIndex, field);

            object item = _listBoxFields.Items[index];
            _listBoxFields.Items.RemoveAt(index);
            _listBoxFields.Items.Insert(newIndex, item);
            _listBoxFields.SelectedIndex = newIndex;
        }
    }
}
