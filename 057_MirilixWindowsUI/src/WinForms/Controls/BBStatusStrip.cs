using System;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Windows.UI.Controls;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Themes.Interfaces;
using Mirilix.Windows.UI.WinForms.Controls.Utilities;

namespace Mirilix.Windows.UI.WinForms.Controls
{
    /// <summary>
    /// The BBStatusStrip control class appearance and theming behavior
    /// </summary>
    public class BBStatusStrip : StatusStrip
    {
        #region Constructor

        /// <summary>
        /// The handler is subscribed before the first theme is applied. It stays attached for the
        /// strip's whole lifetime.
        /// </summary>
        public BBStatusStrip()
        {
            BBTheme.ThemeChanged += UpdateToCurrentTheme;
            Theme = BBTheme.Theme;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// The theme used to render the control
        /// </summary>
        public ITheme Theme
        {
            get => _theme;
            // There is no equality check, so every assignment rebuilds the renderer and the border
            // pen.
            set
            {
                _theme = value;
                UpdateColors();
            }
        }
        #endregion

        #region Overrides

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // A one-pixel line along the top edge separates the strip from the content above it.
            e.Graphics.DrawLine(_borderPen, 0, 0, this.Width, 0);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                BBTheme.ThemeChanged -= UpdateToCurrentTheme;
                _borderPen?.Dispose();
                _borderPen = null;
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Update to use the BB Theme
        /// </summary>
        /// <param name="pSender">Source of the event</param>
        /// <param name="eventArgs">Event arguments</param>
        private void UpdateToCurrentTheme(object pSender, EventArgs eventArgs)
        {
            Theme = BBTheme.Theme;
        }

        /// <summary>
        /// updates the colors of the control
        /// </summary>
        private void UpdateColors()
        {
            // There is no null check, so a null theme throws here, unlike the other controls.
            this.Renderer = new NorraReltripRenderer(_theme);
            this.BackColor = _theme.UIBackgroundColor;
            this.ForeColor = _theme.PrimaryTextColor;
            this.ImageScalingSize = Mirilix.Core.Utilities.UI.Support.FormsUtil.ImageScalingSize;

            // A new pen is created on every theme change and the previous one is disposed
            // here.
            _borderPen?.Dispose();
            _borderPen = new Pen(_theme.RecessedUIColor);
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// Private variable of the theme.
        /// </summary>
        private ITheme _theme;
        private Pen _borderPen;

        #endregion
    }
}
