using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Themes.Interfaces;
using Mirilix.Windows.UI.Utilities;

namespace Mirilix.Windows.UI.WinForms.Controls
{
    /// <summary>
    /// Revu version of a groupbox control.
    /// Differences from regular GroupBox:
    ///     AutoElipsis - auto makes the text elipses when there is not enough room
    ///     Fixed border between main content and group box text.
    /// </summary>
    public class BBGroupBox : GroupBox
    {
        private const int DEFAULT_BORDER_WIDTH = 1;
        private const int DEFAULT_TEXT_BUFFER = 10;

        private float _currentCalculatedDpi = 96;
        private int _borderWidth = DEFAULT_BORDER_WIDTH;
        private int _textBuffer = DEFAULT_TEXT_BUFFER;
        private ITheme _theme;
        private IContainer components;

        private string _tempText;
        private bool _isElipsisOn;

        /// <summary>
        /// Default constructor
        /// </summary>
        public BBGroupBox()
        {
            UpdateToCurrentTheme();
            InitializeComponent();

            BBTheme.ThemeChanged += OnThemeChanged;

            // The border width and text gap are scaled to the display DPI before the first paint,
            // not only when OnPaint runs.
            using (Graphics graphics = CreateGraphics())
            {
                UpdateSizes(graphics.DpiX);
            }

            // Set after the theme has already set Font, so the first UpdateText run from that Font
            // setter does nothing. Truncation starts with the next font change or paint.
            AutoElipsis = true;
            _tempText = string.Empty;
        }


        private void UpdateToCurrentTheme()
        {
            Theme = BBTheme.Theme;
        }

        private void OnThemeChanged(object sender, EventArgs args)
        {
            UpdateToCurrentTheme();
        }
    

        /// <summary>
        /// Theme related to a group box
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ITheme Theme
        {
            get => _theme;
            set
            {
                if (!Equals(value, _theme))
                {
                    _theme = value;
                    UpdateColors();
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Updates control's properties based on new theme.
        /// </summary>
        private void UpdateColors()
        {
            if (_theme != null)
            {
                BackColor = _theme.UIBackgroundColor;
                ForeColor = _theme.PrimaryTextColor;
                BorderPenColor = _theme.RecessedUIColor;
                Font = _theme.FontFactory.CreateBoldFont();
            }
        }

        /// <summary>
        /// Font of the control.
        /// Note: This property is only in browsable mode for the sake of preventing console error. The value is hidden.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [Browsable(true)]  //To enable to rebuilding of the *.designer.cs file.
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]  //To prevent Font property from appearing but still serializing. 
        public override Font Font
        {
            get => base.Font;
            set
            {
                base.Font = value;
                // A different font measures the title at a different width, so the ellipsis has to
                // be worked out again.
                UpdateText();
            }
        }

        /// <summary>
        /// BackColor of the control. This will fill in the textbox and main body.
        /// Note: This property is only in browsable mode for the sake of preventing console error. The value is hidden.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [Browsable(true)] //Needed to allow designer to build the designer.cs file for the control.
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]  //To prevent property from appearing but still serializing. 
        public override Color BackColor
        {
            get => base.BackColor;
            set => base.BackColor = value;
        }

        /// <summary>
        /// ForeColor of the control.
        /// Note: This property is only in browsable mode for the sake of preventing console error. The value is hidden.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [Browsable(true)] //Needed to allow designer to build the designer.cs file for the control.
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]  //To prevent property from appearing but still serializing. 
        public override Color ForeColor
        {
            get => base.ForeColor;
            set => base.ForeColor = value;
        }

        /// <summary>
        /// Color of the border pen used by the group box.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color BorderPenColor { get; set; }

        /// <summary>
        /// Text of the group box.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [Browsable(true)]
        public override string Text
        {
            // While the title is truncated, the shortened string is returned instead of the full
            // base.Text, so painting and measuring both use the version that fits.
            get => AutoElipsis && _isElipsisOn ? _tempText : base.Text;
            set
            {
                // While truncated, the assigned value is stored in base.Text and the display copy
                // is rebuilt from it.
                if (AutoElipsis && _isElipsisOn)
                {
                    base.Text = value;
                    UpdateText();
                }
                else
                {
                    //Not auto elipsis -> set it as usual
                    base.Text = value;
                }
            }
        }

        /// <summary>
        /// True if the text should be elipsed when it is too big to fit in the group box.
        /// </summary>
        public bool AutoElipsis { get; set; }

        /// <summary>
        /// Overridden OnPaint handling by manually painting the borders.
        /// </summary>
        /// <param name="e">PaintEventArgs</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            UpdateSizes(e.Graphics.DpiX);
            // Clears the whole client area first, because the frame and title are drawn by hand
            // and nothing from the base GroupBox painting is kept.
            e.Graphics.Clear(BackColor);

            UpdateText();

            using (var borderPen = new Pen(BorderPenColor, _borderWidth))
            {
                Size textSize = TextRenderer.MeasureText(Text, Font);

                // The top edge of the frame runs through the vertical middle of the title. Width
                // and height are reduced by 1 so the right and bottom edges stay inside the
                // control.
                e.Graphics.DrawRectangle(borderPen, 0, textSize.Height / 2,
                    Bounds.Width - 1, Bounds.Height - 1 - (textSize.Height / 2));

                // Fills over the border line behind the title, starting half a gap to the left and
                // ending half a gap past the text. With a gap of 10 and text 80 wide, this covers
                // x = 5 to 95 around text drawn from 10 to 90.
                Rectangle backgroundRectangle = new Rectangle(_textBuffer / 2, textSize.Height / 2,
                    textSize.Width + _textBuffer, textSize.Height);
                using (var sb = new SolidBrush(BackColor))
                {
                    e.Graphics.FillRectangle(sb, backgroundRectangle);
                }

                ExtendedGraphics.DrawText(e.Graphics, Text, new Rectangle(_textBuffer, 0, textSize.Width, textSize.Height),
                    Font, ForeColor, ContentAlignment.MiddleLeft, false, true);
            }
        }

        /// <summary>
        /// Updates all size related parameters with the new dpi setting
        /// </summary>
        /// <param name="pNewDpi">New display setting</param>
        private void UpdateSizes(float pNewDpi)
        {
            // Sizes are recalculated only when the DPI really changes. At the starting DPI of 96
            // they keep their default values of 1 and 10.
            if (Math.Abs(pNewDpi - _currentCalculatedDpi) > ExtendedGraphics.GraphicsEpsilon)
            {
                _borderWidth = ExtendedGraphics.DPIScaling(DEFAULT_BORDER_WIDTH, pNewDpi);
                _textBuffer = ExtendedGraphics.DPIScaling(DEFAULT_TEXT_BUFFER, pNewDpi);
                _currentCalculatedDpi = pNewDpi;
            }
        }
    
        /// <summary>
        /// Updates text depending on its size and elipsing setting.
        /// </summary>
        private void UpdateText()
        {
            if (AutoElipsis)
            {
                _tempText = base.Text;
                // An empty title or a zero-width control is left as it is, and any earlier
                // truncation flag stays set.
                if (_tempText.Length == 0 || Width == 0)
                {
                    return;
                }

                int pos = _tempText.Length;
                string str = _tempText;
                _isElipsisOn = false;
                // Leaves one text gap on each side. A 200-pixel-wide box with a gap of 10 allows
                // 180 pixels for the title.
                int actualWidth = Width - 2 * _textBuffer;

                while (TextRenderer.MeasureText(str, Font).Width > actualWidth)
                {
                    _isElipsisOn = true;
                    // Removes one character at a time from the full text and adds "..." after it,
                    // until the result fits or no characters are left.
                    str = base.Text.Substring(0, pos -= 1) + "...";
                    // At zero the result is "..." alone, even if that still does not fit.
                    if (pos == 0)
                    {
                        break;
                    }
                }

                if (_isElipsisOn)
                {
                    _tempText = str;
                }
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                BBTheme.ThemeChanged -= OnThemeChanged;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Initializes the fields of the control
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
    }
}
