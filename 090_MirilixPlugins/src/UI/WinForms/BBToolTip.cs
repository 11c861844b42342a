/*
 * Owner-drawn WinForms tooltip that takes its colors and font from the current BBTheme and follows
 * theme changes through a static event. Init applies the theme and wires the draw and popup
 * handlers. OnPopup sizes the tip from the measured caption plus padding and suppresses quick
 * repeats, and OnDraw paints the background, border and text, rescaling the border width when the
 * drawing DPI changes. Dispose detaches from the static event and releases the owned font.
 */
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Plugins.UI.Themes;
using Mirilix.Plugins.UI.Themes.Interfaces;
using Mirilix.Plugins.UI.Utilities;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Mirilix.Plugins.UI.WinForms
{
    public class BBToolTip : ToolTip
    {
        private const float DEFAULT_DPI = 96.0f;
        private const int DEFAULT_BORDER_WIDTH = 1;
        private ITheme _theme;
        private Font _font;
        private IContainer components;
        
        /// <summary>
        /// Starts at 96 so that a first draw on a 96 DPI surface keeps the one-pixel default border
        /// without recomputing it.
        /// </summary>
        private float _currentCalculatedDpi = DEFAULT_DPI;
        private int _borderWidth = DEFAULT_BORDER_WIDTH;

        public BBToolTip()
        {
            Init();
        }

        public BBToolTip(IContainer pContainer) : base(pContainer)
        {
            Init();
        }

        private void Init()
        {
            UpdateToCurrentTheme();
            InitializeComponent();

            // Subscribing to the static ThemeChanged event makes BBTheme hold a reference to this
            // tooltip until Dispose removes the handler.
            BBTheme.ThemeChanged += OnThemeChanged;

            ShowAlways = true;
            OwnerDraw = true;
            Draw += OnDraw;
            Popup += OnPopup;
        }

        private void UpdateToCurrentTheme()
        {
            this.Theme = BBTheme.Theme;
        }

        private void OnThemeChanged(object sender, EventArgs args)
        {
            this.UpdateToCurrentTheme();
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ITheme Theme
        {
            get
            {
                return _theme;
            }
            set
            {
                // Assigning the same theme again is ignored, so no new body font is created and
                // the current one is not disposed.
                if (!object.Equals(value, this._theme))
                {
                    _theme = value;
                    UpdateColors();
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color BorderColor { get; set; }

        private void UpdateColors()
        {
            if (_theme != null)
            {
                ForeColor = _theme.PrimaryTextColor;
                BackColor = _theme.UIForegroundColor;
                BorderColor = _theme.RecessedUIColor;
                // Each call creates a new font from the theme's FontFactory; the Font setter
                // disposes the previous one, so the tooltip owns the font it holds.
                Font = _theme.FontFactory.CreateBodyFont();
            }
        }

        [RefreshProperties(RefreshProperties.All)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Font Font
        {
            get
            {
                return _font;
            }
            set
            {
                // The previously held font is disposed on every assignment, so a font passed in
                // belongs to the tooltip afterwards and must not be used elsewhere.
                if (_font != null)
                {
                    _font.Dispose();
                }

                this._font = value;
            }
        }

        private string _prevText = "";
        private DateTime _prevShow = DateTime.MinValue;

        private void OnPopup(object o, PopupEventArgs e)
        {
            string caption = GetToolTip(e.AssociatedControl);
            Size textSize = System.Windows.Forms.TextRenderer.MeasureText(caption, this._font);
            // Padding is three units scaled by FormsUtil and is added on both sides: an 80x16
            // caption with a padding of 3 gives an 86x22 tip.
            int padding = FormsUtil.ScaleUIHiRes(3);

            e.ToolTipSize = new Size(
                textSize.Width + (padding * 2),
                textSize.Height + (padding * 2));

            // avoid displaying the same tooltip repeatedly with shorter and shorter delays
            if (caption.Equals(_prevText))
            {
                // A repeat of the same caption within one second is cancelled, yet the timestamp
                // below still updates, so repeated requests keep being cancelled until a full
                // second passes without one.
                if ((DateTime.Now - _prevShow).TotalMilliseconds < 1000)
                {
                    e.Cancel = true;
                }
            }
            _prevText = caption;
            _prevShow = DateTime.Now;
        }

        private void OnDraw(object sender, DrawToolTipEventArgs e)
        {
            // The border width is recomputed only when the surface DPI differs from the last one
            // by more than GraphicsEpsilon, which avoids the work on every paint.
            if (Math.Abs(e.Graphics.DpiX - _currentCalculatedDpi) > ExtendedGraphics.GraphicsEpsilon)
            {
                UpdateSizes(e.Graphics.DpiX);
            }

            using (SolidBrush backgroundBrush = new SolidBrush(this.BackColor))
            {   // get fill color from theme, fill it
                using (Pen borderPen = new Pen(this.BorderColor, _borderWidth))
                {
                    e.Graphics.FillRectangle(backgroundBrush, e.Bounds);
                    // Width and height are reduced by one because DrawRectangle covers one pixel
                    // beyond its size, which would otherwise put the right and bottom lines
                    // outside the bounds.
                    e.Graphics.DrawRectangle(borderPen, new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width - 1, e.Bounds.Height - 1));
                }
            }

            TextFormatFlags flags = TextFormatFlags.VerticalCenter;
            int padding = FormsUtil.ScaleUIHiRes(3);
            Rectangle textRectangle = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height);
            // Text is shifted right by the padding and its width reduced by the same amount, so
            // the right edge stays at the bounds; VerticalCenter centres it across the full
            // height.
            textRectangle.X += padding;
            textRectangle.Width -= padding;
            System.Windows.Forms.TextRenderer.DrawText(e.Graphics, e.ToolTipText, this.Font, textRectangle, this.ForeColor, flags);
        }

        private void UpdateSizes(float pNewDpi)
        {
            _borderWidth = ExtendedGraphics.DPIScaling(DEFAULT_BORDER_WIDTH, DEFAULT_DPI, pNewDpi);

            _currentCalculatedDpi = pNewDpi;
        }

        #region Color Properties

        [RefreshProperties(RefreshProperties.All)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Color BackColor { get { return base.BackColor; } set { base.BackColor = value; } }

        [RefreshProperties(RefreshProperties.All)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Color ForeColor { get { return base.ForeColor; } set { base.ForeColor = value; } }

        #endregion Color Properties

        #region IDisposable

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                // Removing the static handler here lets the tooltip be collected, and the font is
                // set to null so a later Font assignment cannot dispose it a second time.
                BBTheme.ThemeChanged -= OnThemeChanged;
                if (_font != null)
                {
                    _font.Dispose();
                    _font = null;
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion
    }
}
