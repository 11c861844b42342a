using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Mirilix.Core.Localization;
using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs.AcroForms
{
    using Dock = System.Windows.Controls.Dock;

    /// <summary>
    /// The submit-form action's options over a SubmitFormOptionsViewModel: the target URL, the
    /// fields sent (ticked), the export format and its switches. SetSubmitFormOptions fills it;
    /// GetSubmitFormOptions returns the options with the ticked fields written back.
    /// </summary>
    public class DialogSubmitFormOptions : BBWindow
    {
        private SubmitFormOptionsViewModel _viewModel;
        private readonly ListBox _listBoxFields;

        public DialogSubmitFormOptions()
        {
            Title = CoreLoc.Translated.StrSubmitFormOptions;
            Width = 420;
            Height = 560;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            var textBoxURL = new TextBox { Margin = new Thickness(8, 0, 8, 8) };
            textBoxURL.SetBinding(TextBox.TextProperty, new Binding(nameof(SubmitFormOptionsViewModel.URL)) { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

            _listBoxFields = new ListBox { Margin = new Thickness(8, 0, 8, 8) };

            var options = new StackPanel { Margin = new Thickness(8, 0, 8, 8) };
            options.Children.Add(new Label { Content = CoreLoc.Translated.StrExportFormat });
            options.Children.Add(MakeOption(new RadioButton { GroupName = "Format", Content = CoreLoc.Regional.StrFDF }, nameof(SubmitFormOptionsViewModel.ExportFDF)));
            options.Children.Add(MakeOption(new RadioButton { GroupName = "Format", Content = "HTML" }, nameof(SubmitFormOptionsViewModel.ExportHTML)));
            options.Children.Add(MakeOption(new RadioButton { GroupName = "Format", Content = CoreLoc.Regional.StrXFDF }, nameof(SubmitFormOptionsViewModel.ExportXFDF)));
            options.Children.Add(MakeOption(new RadioButton { GroupName = "Format", Content = CoreLoc.Regional.StrPDF }, nameof(SubmitFormOptionsViewModel.ExportPDF)));
            options.Children.Add(MakeOption(new CheckBox { Content = CoreLoc.Translated.StrIncludeEmptyFields }, nameof(SubmitFormOptionsViewModel.IncludeEmptyFields)));
            options.Children.Add(MakeOption(new CheckBox { Content = CoreLoc.Translated.StrIncludeIncrementalChanges }, nameof(SubmitFormOptionsViewModel.IncludeIncrementalChanges)));
            options.Children.Add(MakeOption(new CheckBox { Content = CoreLoc.Translated.StrIncludeAnnotations }, nameof(SubmitFormOptionsViewModel.IncludeAnnotations)));
            options.Children.Add(MakeOption(new CheckBox { Content = CoreLoc.Translated.StrConvertDatesToCanonicalForm }, nameof(SubmitFormOptionsViewModel.CanonicalFormat)));

            var buttonOK = new Button { Content = CoreLoc.Translated.StrOK, IsDefault = true, MinWidth = 75, Margin = new Thickness(0, 0, 8, 0) };
            buttonOK.Click += (s, e) => DialogResult = true;
            var buttonCancel = new Button { Content = CoreLoc.Translated.StrCancelAccessText, IsCancel = true, MinWidth = 75 };

            var buttons = new DockPanel { Margin = new Thickness(0, 0, 8, 8), LastChildFill = false };
            DockPanel.SetDock(buttonCancel, Dock.Right);
            DockPanel.SetDock(buttonOK, Dock.Right);
            buttons.Children.Add(buttonCancel);
            buttons.Children.Add(buttonOK);

            var labelURL = new Label { Content = CoreLoc.Translated.StrURLColon, Margin = new Thickness(8, 8, 8, 0) };
            var labelFields = new Label { Content = CoreLoc.Translated.StrFormFields, Margin = new Thickness(8, 0, 8, 0) };

            var panel = new DockPanel();
            DockPanel.SetDock(labelURL, Dock.Top);
            DockPanel.SetDock(textBoxURL, Dock.Top);
            DockPanel.SetDock(buttons, Dock.Bottom);
            DockPanel.SetDock(options, Dock.Bottom);
            DockPanel.SetDock(labelFields, Dock.Top);
            panel.Children.Add(labelURL);
            panel.Children.Add(textBoxURL);
            panel.Children.Add(buttons);
            panel.Children.Add(options);
            panel.Children.Add(labelFields);
            panel.Children.Add(_listBoxFields);
            Content = panel;
        }

        private static ToggleButton MakeOption(ToggleButton pButton, string pPath)
        {
            pButton.Margin = new Thickness(2);
            pButton.SetBinding(ToggleButton.IsCheckedProperty, new Binding(pPath) { Mode = BindingMode.TwoWay });
            return pButton;
        }

        public void SetSubmitFormOptions(SubmitFormOptions pOptions)
        {
            // The view model reads the options in every getter, so it is bound only once it holds them.
            _viewModel = new SubmitFormOptionsViewModel { SubmitFormOptions = pOptions };
            DataContext = _viewModel;

            _listBoxFields.Items.Clear();
            foreach (string field in _viewModel.FormFields)
            {
                var checkBox = new CheckBox { Content = field, Margin = new Thickness(2), IsChecked = _viewModel.SelectedFormFields.Contains(field) };
                checkBox.Checked += (s, e) =>
                {
                    if (!_viewModel.SelectedFormFields.Contains(field))
                    {
                        _viewModel.SelectedFormFields.Add(field);
                    }
                };
                checkBox.Unchecked += (s, e) => _viewModel.SelectedFormFields.Remove(field);
                _listBoxFields.Items.Add(checkBox);
            }
        }

        public SubmitFormOptions GetSubmitFormOptions()
        {
            return _viewModel.SubmitFormOptions;
        }
    }
}
