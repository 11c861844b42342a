/*
 * A WinForms label that takes its colors and font from a theme and draws its own text. The
 * constructor applies the global BBTheme.Theme and subscribes to BBTheme.ThemeChanged, so every
 * theme switch runs through the Theme setter into UpdateColors. The SunkenStyle and
 * UsePrimaryColor flags choose which theme colors UpdateColors applies. OnPaint draws an optional
 * top shadow strip and then the text, using ExtendedGraphics instead of the base Label drawing.
 * Dispose removes the ThemeChanged subscription.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Themes.Interfaces;
using Mirilix.Windows.UI.Utilities;
using Mirilix.Core.Utilities.UI.Support;

namespace Mirilix.Windows.UI.WinForms.Controls
{

    /// <summary>
    /// A themable label
    /// </summary>
    public class BBLabel : Label
    {
        /// <summary>
        /// Height in pixels of the sunken shadow strip: 3 passed through FormsUtil.ScaleUIHiRes. It
        /// is a static initializer, so it is computed once per process, not per control or per
        /// repaint.
        /// </summary>
        private static int SUNKEN_GRADIENT_LENGTH = FormsUtil.ScaleUIHiRes(3);

        /// <summary>
        /// Null until the constructor assigns BBTheme.Theme; while it is null, UpdateColors changes
        /// nothing.
        /// </summary>
        private ITheme _theme;
        /// <summary>
        /// Passed as the last argument of ExtendedGraphics.DrawText in OnPaint; nothing else reads
        /// it.
        /// </summary>
        private bool _wordbreak = true;
        private bool _sunkenStyle = false;
        private bool _usePrimaryColor = true;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Constructor
        /// </summary>
        public BBLabel()
        {
            // Goes through the Theme setter, so colors and font are set before the designer
            // container is created.
            UpdateToCurrentTheme();
            InitializeComponent();

            // The static event holds a reference to this label until Dispose removes the handler.
            BBTheme.ThemeChanged += BBTheme_ThemeChanged;
        }

        /// <summary>
        /// Handles a theme switch
        /// </summary>
        private void BBTheme_ThemeChanged(object sender, EventArgs args)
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

        #region Visual Properties

        /// <summary>
        /// Gets/Sets the Theme for the label
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ITheme Theme
        {
            get { return _theme; }
            set
            {
                // object.Equals handles a null on either side, and assigning the same theme again
                // skips the color, font and repaint work.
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
                // Sunken labels take the Sunken* background and text colors; others take
                // UIBackgroundColor with PrimaryTextColor or SecondaryTextColor.
                if (_sunkenStyle)
                {
                    this.BackColor = _theme.SunkenBackgroundColor;
                    this.ForeColor = _usePrimaryColor ? _theme.SunkenPrimaryTextColor : _theme.SunkenSecondaryTextColor;
                }
                else
                {
                    this.BackColor = _theme.UIBackgroundColor;
                    this.ForeColor = _usePrimaryColor ? _theme.PrimaryTextColor : _theme.SecondaryTextColor;
                }
                

                // The body font replaces any Font set earlier, each time the theme, SunkenStyle or
                // UsePrimaryColor changes.
                Font = _theme.FontFactory.CreateBodyFont();
            }
        }

        /// <summary>
        /// Gets/Sets the font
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
        
        /// <summary>
        /// Gets/Sets the word break property
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool WordBreak
        {
            get { return _wordbreak; }
            set
            {
                // The setter does not invalidate, so a new value first shows on the next repaint.
                _wordbreak = value;
            }
        }

        /// <summary>
        /// Should use the Primary Text color or Secondary Text color
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool UsePrimaryColor
        {
            get { return _usePrimaryColor; }
            set 
            {
                if (_usePrimaryColor != value)
                {
                    _usePrimaryColor = value;
                    // Only a real change reapplies colors, and with them the font.
                    UpdateColors();
                }
            }
        }

        /// <summary>
        /// The ForeColor is the sunken from BBTheme
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool SunkenStyle
        {
            get { return _sunkenStyle; }
            set
            {
                if (_sunkenStyle != value)
                {
                    _sunkenStyle = value;
                    UpdateColors();
                }
            }
        }

        #endregion

        #region OnPaint

        protected override void OnPaint(PaintEventArgs e)
        {
            // base.OnPaint is never called, so the stock Label text does not draw under this text.
            if (_sunkenStyle)
            {
                // Draw the shadow at the top part of the label
                e.Graphics.SmoothingMode = SmoothingMode.None;
                // A vertical gradient from black at alpha 90 to transparent over
                // SUNKEN_GRADIENT_LENGTH rows, across the full width. With a length of 3, the top
                // three rows fade from dark to the background color.
                using (LinearGradientBrush b = new LinearGradientBrush(new Point(0, 0), new Point(0, SUNKEN_GRADIENT_LENGTH), Color.FromArgb(90, 0, 0, 0), Color.Transparent))
                    e.Graphics.FillRectangle(b, 0, 0, this.Width, SUNKEN_GRADIENT_LENGTH);
            }

            // Set the rendering quality for this Graphics object.
            e.Graphics.SmoothingMode = SmoothingMode.HighQuality;

            // A disabled label ignores ForeColor and uses the theme's DisabledColor.
            Color color = Enabled ? ForeColor : Theme.DisabledColor;
            ExtendedGraphics.DrawText(e.Graphics, Text, this.ClientRectangle, Font, color, TextAlign, AutoEllipsis, _wordbreak);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Removing the handler lets the static event release the label, and stops theme
                // updates from reaching a disposed control.
                BBTheme.ThemeChanged -= BBTheme_ThemeChanged;
            }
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
