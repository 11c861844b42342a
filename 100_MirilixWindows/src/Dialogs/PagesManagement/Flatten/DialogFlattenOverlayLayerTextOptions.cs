using System;
using System.Linq;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Fonts;
using DradeZa.Fonts.Cache.FontItem;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Types.Core.Enums;

namespace Mirilix.Windows.Dialogs.PagesManagement.Flatten
{
    /// <summary>
    /// The flatten dialog's layer text options: whether the layer the markups are flattened to has
    /// its name written on the page, and the font, size, colour, underline and place of that text.
    /// OK writes the choices into the flatten options it was given; Cancel leaves them as they were.
    /// </summary>
    public class DialogFlattenOverlayLayerTextOptions : Form
    {
        private readonly FlattenMarkupOptions _options;
        private readonly CheckBox _checkBoxOverlay;
        private readonly ComboBox _comboBoxFont;
        private readonly NumericUpDown _numericSize;
        private readonly Button _buttonColor;
        private readonly CheckBox _checkBoxUnderline;
        private readonly ComboBox _comboBoxOrigin;
        private readonly NumericUpDown _numericX;
        private readonly NumericUpDown _numericY;
        private BBColor _color;

        public DialogFlattenOverlayLayerTextOptions(FlattenMarkupOptions pOptions)
        {
            _options = pOptions;
            _color = pOptions.OverlayFontColor;

            Text = CoreLoc.Translated.StrFlattenToLayerOptions;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;

            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3, AutoSize = true, Padding = new Padding(8) };
            _checkBoxOverlay = new CheckBox { Text = CoreLoc.Translated.StrOverlay, AutoSize = true, Checked = pOptions.OverlayLayerText };
            layout.Controls.Add(_checkBoxOverlay, 0, 0);
            layout.SetColumnSpan(_checkBoxOverlay, 3);

            layout.Controls.Add(new Label { Text = CoreLoc.Translated.StrFontColon, AutoSize = true, Anchor = AnchorStyles.Left }, 0, 1);
            _comboBoxFont = new ComboBox { Width = 220, DropDownStyle = ComboBoxStyle.DropDownList, Sorted = true };
            layout.Controls.Add(_comboBoxFont, 1, 1);
            layout.SetColumnSpan(_comboBoxFont, 2);

            layout.Controls.Add(new Label { Text = CoreLoc.Translated.StrSizeColon, AutoSize = true, Anchor = AnchorStyles.Left }, 0, 2);
            _numericSize = new NumericUpDown { Minimum = 1, Maximum = 1000, DecimalPlaces = 1, Value = ToDecimal(pOptions.OverlayFontSize, 1, 1000) };
            layout.Controls.Add(_numericSize, 1, 2);
            _checkBoxUnderline = new CheckBox { Text = CoreLoc.Translated.StrUnderline, AutoSize = true, Checked = pOptions.OverlayUnderline };
            layout.Controls.Add(_checkBoxUnderline, 2, 2);

            layout.Controls.Add(new Label { Text = CoreLoc.Translated.StrColorColon, AutoSize = true, Anchor = AnchorStyles.Left }, 0, 3);
            _buttonColor = new Button { Width = 60, BackColor = _color.Color };
            _buttonColor.Click += ButtonColor_Click;
            layout.Controls.Add(_buttonColor, 1, 3);

            layout.Controls.Add(new Label { Text = CoreLoc.Translated.StrPositionColon, AutoSize = true, Anchor = AnchorStyles.Left }, 0, 4);
            _comboBoxOrigin = new ComboBox { Width = 220, DropDownStyle = ComboBoxStyle.DropDownList };
            _comboBoxOrigin.Items.AddRange(Enum.GetValues(typeof(AnchorPosition)).Cast<object>().ToArray());
            _comboBoxOrigin.SelectedItem = pOptions.OverlayOrigin;
            layout.Controls.Add(_comboBoxOrigin, 1, 4);
            layout.SetColumnSpan(_comboBoxOrigin, 2);

            layout.Controls.Add(new Label { Text = CoreLoc.Translated.StrOffsetColon, AutoSize = true, Anchor = AnchorStyles.Left }, 0, 5);
            _numericX = new NumericUpDown { Minimum = -100000, Maximum = 100000, DecimalPlaces = 2, Value = ToDecimal(pOptions.OverlayX, -100000, 100000) };
            layout.Controls.Add(_numericX, 1, 5);
            _numericY = new NumericUpDown { Minimum = -100000, Maximum = 100000, DecimalPlaces = 2, Value = ToDecimal(pOptions.OverlayY, -100000, 100000) };
            layout.Controls.Add(_numericY, 2, 5);

            var buttonOK = new Button { Text = CoreLoc.Translated.StrOK, DialogResult = DialogResult.OK };
            buttonOK.Click += ButtonOK_Click;
            var buttonCancel = new Button { Text = CoreLoc.Translated.StrCancel, DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill, AutoSize = true };
            buttons.Controls.Add(buttonCancel);
            buttons.Controls.Add(buttonOK);
            layout.Controls.Add(buttons, 0, 6);
            layout.SetColumnSpan(buttons, 3);

            Controls.Add(layout);
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;

            IFontCache fontCache = DradeZa.Dependencies.PDFFactory.Worker?.GetFontCache();
            if (fontCache != null)
            {
                _comboBoxFont.Items.AddRange(fontCache.AllSystemFonts.Cast<object>().ToArray());
            }
            if (pOptions.OverlayFont != null && !_comboBoxFont.Items.Contains(pOptions.OverlayFont))
            {
                _comboBoxFont.Items.Add(pOptions.OverlayFont);
            }
            _comboBoxFont.SelectedItem = pOptions.OverlayFont;
        }

        private static decimal ToDecimal(float pValue, decimal pMin, decimal pMax)
        {
            return Math.Min(pMax, Math.Max(pMin, (decimal)pValue));
        }

        private void ButtonColor_Click(object sender, EventArgs e)
        {
            using (var dialog = new ColorDialog { Color = _color.Color })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    _color = new BBColor(dialog.Color);
                    _buttonColor.BackColor = dialog.Color;
                }
            }
        }

        private void ButtonOK_Click(object sender, EventArgs e)
        {
            _options.OverlayLayerText = _checkBoxOverlay.Checked;
            if (_comboBoxFont.SelectedItem is AFontItem font)
            {
                _options.OverlayFont = font;
            }
            _options.OverlayFontSize = (float)_numericSize.Value;
            _options.OverlayFontColor = _color;
            _options.OverlayUnderline = _checkBoxUnderline.Checked;
            if (_comboBoxOrigin.SelectedItem is AnchorPosition origin)
            {
                _options.OverlayOrigin = origin;
            }
            _options.OverlayX = (float)_numericX.Value;
            _options.OverlayY = (float)_numericY.Value;
        }
    }
}
