using System;
using System.Windows.Forms;
using DradeZa;
using Mirilix.Core.Localization;
using Mirilix.Framework.Dialogs.Markup.Summary;

namespace Mirilix.Windows.Dialogs.PagesManagement.Flatten
{
    /// <summary>
    /// The options of the capture media report the flatten attaches to each flattened markup that
    /// carries captured media: the report's title ({0} stands for the markup's subject), whether the
    /// media are attached as linked files, and the report page's size, orientation, padding and
    /// margins. OK stores them in the preferences the flatten reads them from.
    /// </summary>
    public class DialogFlattenCaptureSummaryOptions : Form
    {
        private static readonly string[] PAGE_SIZES = { "Letter", "Tabloid", "Legal", "Executive", "A4", "A3" };

        private readonly TextBox _textBoxTitle;
        private readonly CheckBox _checkBoxAttachMediaAsLinked;
        private readonly ComboBox _comboBoxPageSize;
        private readonly RadioButton _radioButtonPortrait;
        private readonly RadioButton _radioButtonLandscape;
        private readonly NumericUpDown _numericPadding;

        public DialogFlattenCaptureSummaryOptions()
        {
            Text = CoreLoc.Translated.StrCaptureMediaSummary;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;

            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3, AutoSize = true, Padding = new Padding(8) };
            layout.Controls.Add(new Label { Text = CoreLoc.Translated.StrTitleColon, AutoSize = true, Anchor = AnchorStyles.Left }, 0, 0);
            _textBoxTitle = new TextBox { Width = 260, Text = APreferences.Keg.FlattenCaptureSummaryTitle };
            layout.Controls.Add(_textBoxTitle, 1, 0);
            layout.SetColumnSpan(_textBoxTitle, 2);

            _checkBoxAttachMediaAsLinked = new CheckBox { Text = CoreLoc.Translated.StrAttachMediaAsLinkedFiles, AutoSize = true, Checked = APreferences.Keg.MarkupSummaryAttachMediaAsLinked };
            layout.Controls.Add(_checkBoxAttachMediaAsLinked, 0, 1);
            layout.SetColumnSpan(_checkBoxAttachMediaAsLinked, 3);

            layout.Controls.Add(new Label { Text = CoreLoc.Translated.StrPageSizeColon, AutoSize = true, Anchor = AnchorStyles.Left }, 0, 2);
            _comboBoxPageSize = new ComboBox { Width = 140, DropDownStyle = ComboBoxStyle.DropDownList };
            _comboBoxPageSize.Items.AddRange(PAGE_SIZES);
            int pageSize = APreferences.Keg.MarkupSummaryPageSize;
            _comboBoxPageSize.SelectedIndex = pageSize >= 0 && pageSize < PAGE_SIZES.Length ? pageSize : 0;
            layout.Controls.Add(_comboBoxPageSize, 1, 2);

            layout.Controls.Add(new Label { Text = CoreLoc.Translated.StrOrientationColon, AutoSize = true, Anchor = AnchorStyles.Left }, 0, 3);
            bool landscape = APreferences.Keg.MarkupSummaryOrientation != 0;
            _radioButtonPortrait = new RadioButton { Text = CoreLoc.Translated.StrPortrait, AutoSize = true, Checked = !landscape };
            _radioButtonLandscape = new RadioButton { Text = CoreLoc.Translated.StrLandscape, AutoSize = true, Checked = landscape };
            var orientation = new FlowLayoutPanel { AutoSize = true };
            orientation.Controls.Add(_radioButtonPortrait);
            orientation.Controls.Add(_radioButtonLandscape);
            layout.Controls.Add(orientation, 1, 3);
            layout.SetColumnSpan(orientation, 2);

            layout.Controls.Add(new Label { Text = CoreLoc.Translated.StrPaddingColon, AutoSize = true, Anchor = AnchorStyles.Left }, 0, 4);
            _numericPadding = new NumericUpDown { Minimum = 0, Maximum = 100 };
            _numericPadding.Value = Math.Min(100, Math.Max(0, (decimal)(APreferences.Keg.MarkupSummaryContentPadding * 100.0F)));
            layout.Controls.Add(_numericPadding, 1, 4);
            var buttonMargins = new Button { Text = CoreLoc.Translated.StrSetMargins, AutoSize = true };
            buttonMargins.Click += ButtonMargins_Click;
            layout.Controls.Add(buttonMargins, 2, 4);

            var buttonOK = new Button { Text = CoreLoc.Translated.StrOK, DialogResult = DialogResult.OK };
            buttonOK.Click += ButtonOK_Click;
            var buttonCancel = new Button { Text = CoreLoc.Translated.StrCancel, DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill, AutoSize = true };
            buttons.Controls.Add(buttonCancel);
            buttons.Controls.Add(buttonOK);
            layout.Controls.Add(buttons, 0, 5);
            layout.SetColumnSpan(buttons, 3);

            Controls.Add(layout);
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
        }

        private void ButtonMargins_Click(object sender, EventArgs e)
        {
            APreferences.Keg.GetReportPageDimensions(_comboBoxPageSize.SelectedIndex, _radioButtonLandscape.Checked, out float width, out float height);
            using (var margins = new DialogPDFSummaryMargins(height))
            {
                margins.ShowDialog(this);
            }
        }

        private void ButtonOK_Click(object sender, EventArgs e)
        {
            APreferences.Keg.FlattenCaptureSummaryTitle = _textBoxTitle.Text;
            APreferences.Keg.MarkupSummaryAttachMediaAsLinked = _checkBoxAttachMediaAsLinked.Checked;
            APreferences.Keg.MarkupSummaryPageSize = _comboBoxPageSize.SelectedIndex;
            APreferences.Keg.MarkupSummaryOrientation = _radioButtonPortrait.Checked ? 0 : 1;
            APreferences.Keg.MarkupSummaryContentPadding = (float)_numericPadding.Value / 100.0F;
        }
    }
}
