/*
 * Holds the colors, pens and brushes that the preview UI paints with, choosing a dark or light
 * palette in the constructor. The blue selected, hover and press brushes and the highlight pen are
 * the same in both palettes. Icon pens and brushes are reached through methods that take an
 * enabled flag and return gray stock objects for disabled buttons. Every value is fixed at
 * construction.
 */
using System.Drawing;

namespace Mirilix.Preview.View
{
    public class PreviewTheme
    {
        
        #region Private Properties
        private Pen _buttonIconPen;
        private Brush _buttonIconBrush;
        private Pen _buttonIconHighlightPen;
        #endregion

        #region Constructors
        public PreviewTheme(bool darkTheme, bool internalUse, Brush documentBackgroundBrush)
        {
            DocumentBackgroundBrush = documentBackgroundBrush;
            if (darkTheme)
            {
                MainViewColor = Color.FromArgb(50, 52, 54);
                ControlBackColor = Color.FromArgb(30, 32, 34);
                // Same color as ControlBackColor but with alpha 230 of 255, so the content behind
                // shows through slightly.
                ControlBrush = new SolidBrush(Color.FromArgb(230, ControlBackColor));
                ControlForeColor = Color.FromArgb(90, 92, 94);
                ControlPen = new Pen(ControlForeColor, 0.25f);
                FontColor = Color.FromArgb(255, 255, 255);
                _buttonIconPen = new Pen(FontColor);
                _buttonIconBrush = new SolidBrush(FontColor);
            }
            else
            {
                MainViewColor = Color.FromArgb(210, 210, 200);
                ControlBackColor = Color.FromArgb(240, 240, 230);
                ControlBrush = new SolidBrush(Color.FromArgb(230, ControlBackColor));
                ControlForeColor = Color.FromArgb(150, 150, 140);
                ControlPen = new Pen(ControlForeColor, 0.25f);
                FontColor = Color.FromArgb(0, 0, 0);
                _buttonIconPen = new Pen(FontColor);
                _buttonIconBrush = new SolidBrush(FontColor);
            }

            // Alpha rises from 128 for selected to 204 for hover to 230 for pressed, so a pressed
            // button is the most opaque.
            ButtonSelectedBrush = new SolidBrush(Color.FromArgb(128, 0, 131, 219));
            ButtonHoverBrush = new SolidBrush(Color.FromArgb(204, 0, 131, 219));
            ButtonPressBrush = new SolidBrush(Color.FromArgb(230, 0, 131, 219));

            _buttonIconHighlightPen = new Pen(Color.FromArgb(0, 131, 219));

            // A border around pages is drawn only when the theme is not built for internal use.
            DrawPageBorder = !internalUse;
        }

        #endregion Constructors

        #region Public properties

        public Color MainViewColor { get; }
        public Color ControlBackColor { get; }
        public Brush ControlBrush { get; }
        public Color ControlForeColor { get; }
        public Pen ControlPen { get; }
        public Color FontColor { get; }
        public Pen ButtonIconPen(bool enabled)
        {
            // Disabled buttons get the shared system stock pen, which cannot be modified or
            // disposed by callers.
            if (!enabled) return Pens.Gray;
            return _buttonIconPen;
        }
        public Brush ButtonIconBrush(bool enabled)
        {
            if (!enabled) return Brushes.Gray;
            return _buttonIconBrush;
        }
        public Pen ButtonIconHighlightPen(bool enabled)
        {
            if (!enabled) return Pens.LightGray;
            return _buttonIconHighlightPen;
        }
        public Brush ButtonPressBrush { get; }
        public Brush ButtonHoverBrush { get; }
        public Brush ButtonSelectedBrush { get; }
        public Brush DocumentBackgroundBrush { get; }
        public bool DrawPageBorder { get; }

        #endregion Public properties
    }
}
