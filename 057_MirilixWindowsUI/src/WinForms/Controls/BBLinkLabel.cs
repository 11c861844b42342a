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
    /// A themable link label.  Like a label, and completely transparent, but underlined and with the blue Mirilix color.
    /// When the mouse is over it, the color becomes lightblue.
    /// </summary>    
    public class BBLinkLabel : LinkLabel
    {
        private ITheme _theme;
        /// <summary>
        /// Set on mouse enter and cleared on leave. It only selects the hover colour in
        /// CalculateTextColor.
        /// </summary>
        bool _isMouseOver;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Constructor
        /// </summary>
        public BBLinkLabel()
        {
            // The theme is applied before InitializeComponent, as in the other themed controls.
            UpdateToCurrentTheme();
            InitializeComponent();
            BBTheme.ThemeChanged += OnThemeChanged;
        }

        private void OnThemeChanged(object sender, EventArgs args)
        {
            UpdateToCurrentTheme();
        }

        /// <summary>
        /// Update to the currently active theme
        /// </summary>
        private void UpdateToCurrentTheme()
        {
            Theme = BBTheme.Theme;
        }

        #region Visuals
        /// <summary>
        /// Gets/Sets the Theme for the link label
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ITheme Theme
        {
            get { return _theme; }
            set
            {
                if (!object.Equals(value, _theme))
                {
                    _theme = value;
                    UpdateColors();
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Update the control colors based on the theme
        /// </summary>
        private void UpdateColors()
        {
            if (_theme != null)
            {
                // The background copies the parent's colour, or is Transparent when there is no
                // parent yet. OnPaint re-syncs it later.
                this.BackColor = this.Parent?.BackColor ?? Color.Transparent;
                this.ForeColor = _theme.MirilixBlueColor;
                // HoverColor is a plain property; assigning it does not repaint.
                this.HoverColor = _theme.LightBlueColor;

                // An underlined font is reapplied on every theme change, replacing any font set by
                // hand.
                this.Font = _theme.FontFactory.CreateUnderlineFont();
            }
        }

        /// <summary>
        /// Gets/Sets the font.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Font Font
        {
            get { return base.Font; }
            set
            {
                base.Font = value;
            }
        }

        /// <summary>
        /// The color when the mouse is over the link
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color HoverColor { get; set; }

        /// <summary>
        /// Gets/sets the background color.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BackColor
        {
            get { return base.BackColor; }
            set
            {
                base.BackColor = value;
            }
        }

        /// <summary>
        /// Gets/sets the text color
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color ForeColor
        {
            get { return base.ForeColor; }
            set
            {
                base.ForeColor = value;
            }
        }
        #endregion

        #region OnLayout Handling

        /// <summary>
        /// We need to handle the control painting ourselves so we can draw with antialiasing.
        /// </summary>    
        /// <param name="e">An instance of <see cref="System.Windows.Forms.PaintEventArgs"/> containing the event argument.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Each paint re-copies the parent's BackColor. The BackColor change requests another
            // paint, which then finds the colours equal and stops. If BackColor is not fully
            // opaque, the clear below uses the theme background instead, so _theme must be set by
            // then.
            if ((this.Parent?.BackColor ?? Color.Transparent) != this.BackColor)
                BackColor = this.Parent?.BackColor ?? Color.Transparent;

            //Make sure anything underneath this control that has been drawn does not peek through this control
            //when it finished drawing
            e.Graphics.Clear(BackColor.A == 255 ? BackColor : _theme.UIBackgroundColor);                
            //Set the rendering quality for this Graphics object.
            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

            // Priority: disabled wins over hover, and hover wins over the normal colour.
            var textColor = CalculateTextColor();
            ExtendedGraphics.DrawText(e.Graphics, this.Text, this.ClientRectangle, this.Font,
                textColor, this.TextAlign, this.AutoEllipsis, true);
        }

        private Color CalculateTextColor()
        {
            // Disabled text is PrimaryTextColor blended toward the current BackColor by
            // DisabledTextOpacity, not a fixed theme colour.
            if (!this.Enabled)
                return ExtendedGraphics.CalculateColorBlend(this.BackColor, this.Theme.PrimaryTextColor, this.Theme.DisabledTextOpacity);

            if (this._isMouseOver)
                return HoverColor;

            return ForeColor;
        }


        /// <summary>
        /// The mouse has entered the control.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseEnter(EventArgs e)
        {
            // The flag is set before the MouseEnter handlers run, so they already see the hover
            // state. Invalidate repaints with HoverColor.
            _isMouseOver = true;
            base.OnMouseEnter(e);
            Invalidate();
        }

        /// <summary>
        /// The mouse has left the control.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseLeave(EventArgs e)
        {
            // The flag is cleared before the MouseLeave handlers run. Invalidate restores the
            // normal colour.
            _isMouseOver = false;
            base.OnMouseLeave(e);
            Invalidate();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                BBTheme.ThemeChanged -= OnThemeChanged;
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion
        #endregion
    }
}
