using System.Windows;
using System.Windows.Controls;
using Mirilix.Core.Localization;
using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs.AcroForms
{
    using Dock = System.Windows.Controls.Dock;

    /// <summary>
    /// Edits one of the document's scripts: its name and its code. The caller checks the name
    /// when the dialog closes with OK.
    /// </summary>
    public class DialogJavascriptEditor2 : BBWindow
    {
        private readonly TextBox _textBoxName;
        private readonly TextBox _textBoxCode;

        public DialogJavascriptEditor2()
        {
            Title = CoreLoc.Translated.StrScriptEditor;
            Width = 520;
            Height = 440;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            var labelName = new TextBlock { Text = CoreLoc.Translated.StrName, Margin = new Thickness(8, 8, 8, 2) };
            _textBoxName = new TextBox { Margin = new Thickness(8, 0, 8, 4) };
            var labelCode = new TextBlock { Text = CoreLoc.Translated.StrScriptCode, Margin = new Thickness(8, 4, 8, 2) };
            _textBoxCode = new TextBox
            {
                AcceptsReturn = true,
                AcceptsTab = true,
                TextWrapping = TextWrapping.NoWrap,
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Auto,
                Margin = new Thickness(8, 0, 8, 8)
            };

            var buttonOK = new Button { Content = CoreLoc.Translated.StrOK, IsDefault = true, MinWidth = 75, Margin = new Thickness(0, 0, 8, 0) };
            buttonOK.Click += (s, e) => DialogResult = true;
            var buttonCancel = new Button { Content = CoreLoc.Translated.StrCancelAccessText, IsCancel = true, MinWidth = 75 };

            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 0, 8, 8) };
            buttons.Children.Add(buttonOK);
            buttons.Children.Add(buttonCancel);

            var header = new StackPanel();
            header.Children.Add(labelName);
            header.Children.Add(_textBoxName);
            header.Children.Add(labelCode);

            var panel = new DockPanel();
            DockPanel.SetDock(header, Dock.Top);
            DockPanel.SetDock(buttons, Dock.Bottom);
            panel.Children.Add(header);
            panel.Children.Add(buttons);
            panel.Children.Add(_textBoxCode);
            Content = panel;
        }

        public string ScriptName
        {
            get { return _textBoxName.Text; }
            set { _textBoxName.Text = value ?? string.Empty; }
        }

        public string ScriptCode
        {
            get { return _textBoxCode.Text; }
            set { _textBoxCode.Text = value ?? string.Empty; }
        }
    }
}
