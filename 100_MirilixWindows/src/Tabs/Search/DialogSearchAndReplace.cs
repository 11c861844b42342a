using System;
using System.Linq;
using System.Windows.Forms;
using DradeZa.Fonts;
using DradeZa.Fonts.Cache.FontItem;
using Mirilix.Core.Localization;

namespace Mirilix.Windows.Tabs.Search
{
    /// <summary>
    /// Asks for the text that replaces the search tab's search terms, and whether characters the
    /// document's font lacks are written in a fallback font (the one picked here). OK is refused,
    /// with an error message, while the replacement is empty or the same as the search terms.
    /// </summary>
    public class DialogSearchAndReplace : Form
    {
        public enum FontReplaceModeEnum
        {
            None,
            Use,
        }

        private readonly string _searchTerms;
        private readonly IShowMessage _messageManager;
        private readonly TextBox _textBoxReplacement;
        private readonly CheckBox _checkBoxFallbackFont;
        private readonly ComboBox _comboBoxFallbackFont;

        public DialogSearchAndReplace(string pSearchTerms, IShowMessage pMessageManager)
        {
            _searchTerms = pSearchTerms;
            _messageManager = pMessageManager;

            Text = CoreLoc.Translated.StrSearchAndReplace;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;

            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true, Padding = new Padding(8) };
            layout.Controls.Add(new Label { Text = CoreLoc.Translated.StrReplaceWithColon, AutoSize = true, Anchor = AnchorStyles.Left }, 0, 0);
            _textBoxReplacement = new TextBox { Width = 240 };
            layout.Controls.Add(_textBoxReplacement, 1, 0);

            _checkBoxFallbackFont = new CheckBox { Text = CoreLoc.Translated.StrFontColon, AutoSize = true };
            _checkBoxFallbackFont.CheckedChanged += (s, e) => _comboBoxFallbackFont.Enabled = _checkBoxFallbackFont.Checked;
            layout.Controls.Add(_checkBoxFallbackFont, 0, 1);
            _comboBoxFallbackFont = new ComboBox { Width = 240, DropDownStyle = ComboBoxStyle.DropDownList, Enabled = false, Sorted = true };
            layout.Controls.Add(_comboBoxFallbackFont, 1, 1);

            var buttonOK = new Button { Text = CoreLoc.Translated.StrOK };
            buttonOK.Click += ButtonOK_Click;
            var buttonCancel = new Button { Text = CoreLoc.Translated.StrCancel, DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill, AutoSize = true };
            buttons.Controls.Add(buttonCancel);
            buttons.Controls.Add(buttonOK);
            layout.Controls.Add(buttons, 0, 2);
            layout.SetColumnSpan(buttons, 2);

            Controls.Add(layout);
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;

            IFontCache fontCache = DradeZa.Dependencies.PDFFactory.Worker?.GetFontCache();
            if (fontCache != null)
            {
                _comboBoxFallbackFont.Items.AddRange(fontCache.AllSystemFonts.Cast<object>().ToArray());
            }
        }

        public string ReplacementText => _textBoxReplacement.Text;

        public FontReplaceModeEnum FontMode => _checkBoxFallbackFont.Checked && FallbackFont != null ? FontReplaceModeEnum.Use : FontReplaceModeEnum.None;

        public AFontItem FallbackFont => _comboBoxFallbackFont.SelectedItem as AFontItem;

        private void ButtonOK_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(ReplacementText))
            {
                _messageManager.DoErrorMessage(CoreLoc.Translated.ErrStrPleaseChooseReplacementText, this);
                return;
            }
            if (ReplacementText == _searchTerms)
            {
                _messageManager.DoErrorMessage(CoreLoc.Translated.ErrStrReplacementTextMustBeDifferent, this);
                return;
            }
            DialogResult = DialogResult.OK;
        }
    }
}
