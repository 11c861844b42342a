using System.ComponentModel;
using System.Windows.Forms;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Themes.Interfaces;

namespace Mirilix.Windows.UI.WinForms.Controls
{
    /// <summary>
    /// A themable numeric up/down box of the property panels and tool tables
    /// </summary>
    public class BBNumericUpDown : NumericUpDown
    {
        private ITheme _theme;

        /// <summary>
        /// Constructor
        /// </summary>
        public BBNumericUpDown()
        {
            UpdateToCurrentTheme();

            // Every theme switch sets the new theme again, which reapplies colours and font.
            BBTheme.ThemeChanged += BBTheme_ThemeChanged;
        }

        private void BBTheme_ThemeChanged(object sender, System.EventArgs args)
        {
            UpdateToCurrentTheme();
        }

        private void UpdateToCurrentTheme()
        {
            Theme = BBTheme.Theme;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                BBTheme.ThemeChanged -= BBTheme_ThemeChanged;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Gets/Sets the Theme for the box
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ITheme Theme
        {
            get { return _theme; }
            set
            {
                if (!object.Equals(value, _theme))
                {
                    _theme = value;
                    UpdateColors();
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Writes the value into the box through UpdateText, which subclasses override to show
        /// the value in their own format.
        /// </summary>
        protected override void UpdateEditText()
        {
            UpdateText();
        }

        /// <summary>
        /// Takes the typed text as the value (kept within Minimum and Maximum), as leaving the box
        /// does.
        /// </summary>
        public void ValidateTextInBox()
        {
            ValidateEditText();
        }

        /// <summary>
        /// Shows the value as a plain number with the box's decimal places.
        /// </summary>
        protected virtual void UpdateText()
        {
            base.UpdateEditText();
        }

        /// <summary>
        /// Update the control colors based on the theme; with no theme, nothing is changed.
        /// </summary>
        private void UpdateColors()
        {
            if (_theme != null)
            {
                BackColor = _theme.UIBackgroundColor;
                ForeColor = _theme.PrimaryTextColor;
                Font = _theme.FontFactory.CreateBodyFont();
            }
        }
    }
}
