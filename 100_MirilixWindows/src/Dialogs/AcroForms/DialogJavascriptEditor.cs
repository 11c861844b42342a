using System.Windows;
using System.Windows.Controls;
using DradeZa.Actions;
using Mirilix.Core.Localization;
using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs.AcroForms
{
    using Dock = System.Windows.Controls.Dock;

    /// <summary>
    /// Edits the code of one JavaScript action (a field's or an action's script). It starts from the
    /// action's code, or from Code when set; the document's scripts can be opened from it when the
    /// caller shows that button.
    /// </summary>
    public class DialogJavascriptEditor : BBWindow
    {
        private readonly IShowMessage _messageManager;
        private readonly TextBox _textBoxCode;
        private readonly Button _buttonDocumentJavascript;
        private ActionJavaScript _javascriptAction;

        public DialogJavascriptEditor(IShowMessage messageManager)
        {
            _messageManager = messageManager;

            Title = CoreLoc.Translated.StrJavaScriptEditor;
            Width = 520;
            Height = 420;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            _textBoxCode = new TextBox
            {
                AcceptsReturn = true,
                AcceptsTab = true,
                TextWrapping = TextWrapping.NoWrap,
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Auto,
                Margin = new Thickness(8)
            };

            _buttonDocumentJavascript = new Button
            {
                Content = CoreLoc.Translated.StrGlobalScripts,
                Margin = new Thickness(8, 0, 0, 0),
                Padding = new Thickness(8, 2, 8, 2),
                Visibility = Visibility.Collapsed
            };
            _buttonDocumentJavascript.Click += ButtonDocumentJavascript_Click;

            var buttonOK = new Button { Content = CoreLoc.Translated.StrOK, IsDefault = true, MinWidth = 75, Margin = new Thickness(0, 0, 8, 0) };
            buttonOK.Click += (s, e) => DialogResult = true;
            var buttonCancel = new Button { Content = CoreLoc.Translated.StrCancelAccessText, IsCancel = true, MinWidth = 75 };

            var buttons = new DockPanel { Margin = new Thickness(0, 0, 8, 8), LastChildFill = false };
            DockPanel.SetDock(_buttonDocumentJavascript, Dock.Left);
            DockPanel.SetDock(buttonCancel, Dock.Right);
            DockPanel.SetDock(buttonOK, Dock.Right);
            buttons.Children.Add(_buttonDocumentJavascript);
            buttons.Children.Add(buttonCancel);
            buttons.Children.Add(buttonOK);

            var panel = new DockPanel();
            DockPanel.SetDock(buttons, Dock.Bottom);
            panel.Children.Add(buttons);
            panel.Children.Add(_textBoxCode);
            Content = panel;
        }

        /// <summary>
        /// The action whose code is edited; setting it shows its code.
        /// </summary>
        public ActionJavaScript JavascriptAction
        {
            get { return _javascriptAction; }
            set
            {
                _javascriptAction = value;
                Code = value?.Code?.Script ?? string.Empty;
            }
        }

        /// <summary>
        /// The code as edited.
        /// </summary>
        public string Code
        {
            get { return _textBoxCode.Text; }
            set { _textBoxCode.Text = value ?? string.Empty; }
        }

        public void ShowDocumentJavascriptButton(bool pShow)
        {
            _buttonDocumentJavascript.Visibility = pShow ? Visibility.Visible : Visibility.Collapsed;
        }

        private void ButtonDocumentJavascript_Click(object sender, RoutedEventArgs e)
        {
            new DialogDocumentJavascript(_messageManager).ShowDialog(this);
        }
    }
}
