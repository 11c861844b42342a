using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DradeZa.Forms;
using Mirilix.Core.Localization;
using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs.AcroForms
{
    using Dock = System.Windows.Controls.Dock;
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// Picks form fields of the active document by their full names, as a calculation uses them.
    /// The fields given to SetSelectedFields start checked; GetSelectedFields returns the checked
    /// ones in the document's field order.
    /// </summary>
    public class DialogSelectFormFields : BBWindow
    {
        private readonly ListBox _listBoxFields;
        private readonly List<CheckBox> _checkBoxes = new List<CheckBox>();

        public DialogSelectFormFields()
        {
            Title = CoreLoc.Translated.StrSelectFormFields;
            Width = 360;
            Height = 420;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            _listBoxFields = new ListBox { Margin = new Thickness(8) };

            AcroForm acroForm = Redline.Core.ActiveDocument?.DocCatalog?.AcroForm;
            if (acroForm != null)
            {
                var names = new List<string>();
                foreach (AcroFormField field in acroForm)
                {
                    if (!string.IsNullOrEmpty(field.NameFull) && !names.Contains(field.NameFull))
                    {
                        names.Add(field.NameFull);
                    }
                }

                foreach (string name in names)
                {
                    var checkBox = new CheckBox { Content = name, Margin = new Thickness(2) };
                    _checkBoxes.Add(checkBox);
                    _listBoxFields.Items.Add(checkBox);
                }
            }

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
            panel.Children.Add(buttons);
            panel.Children.Add(_listBoxFields);
            Content = panel;
        }

        public void SetSelectedFields(List<string> pSelectedFields)
        {
            foreach (CheckBox checkBox in _checkBoxes)
            {
                checkBox.IsChecked = pSelectedFields != null && pSelectedFields.Contains((string)checkBox.Content);
            }
        }

        public List<string> GetSelectedFields()
        {
            return _checkBoxes.Where(checkBox => checkBox.IsChecked == true).Select(checkBox => (string)checkBox.Content).ToList();
        }
    }
}
