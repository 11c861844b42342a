/*
 * Loads the forms highlight color and the single-key shortcut flag from preferences, exposes the
 * color's alpha as an opacity percent, and writes both back in UpdateSettings. Changing either the
 * color or the opacity re-derives the stored color's alpha from the opacity.
 */
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using DradeZa;
using Mirilix.Revu.ViewModel.Core;

namespace Mirilix.Windows.Dialogs.PreferencePanels
{
	public class PreferencePanelFormsViewModel : WindowViewModel
    {
        public PreferencePanelFormsViewModel()
        {
            LoadSettings();
        }

		private Color _highlightColor;
        public Color HighlightColor
        {
            get { return _highlightColor; }
            set
            {
                if (_highlightColor != value)
                {
                    _highlightColor = value;
                    HilightColorChanged();
                }
            }
        }
        private int _highlightOpacity;
        public int HighlightOpacity
        {
            get { return _highlightOpacity; }
            set
            {
                if (_highlightOpacity != value)
                {
                    _highlightOpacity = value;
                    HilightColorChanged();
                }
            }
        }
        public bool EnableSingleKeyShortcuts { get; set; }

        private void LoadSettings()
        {
            EnableSingleKeyShortcuts = APreferences.Keg.EnableSingleKeyShortcutsWithFormFields;
            Color c = Color.FromArgb(APreferences.Keg.FormsHighlightColor);
            // The color is set first. With opacity still 0 it briefly gets alpha 0, and setting
            // the opacity below restores the alpha.
            HighlightColor = c;
            // Uses the loaded alpha, not the altered property. For example, alpha 128 gives
            // 12800/255 = 50.19, which truncates to 50.
            HighlightOpacity = (int)(((float)c.A * 100f) / 255f);
        }
        public void UpdateSettings()
        {
            APreferences.Keg.EnableSingleKeyShortcutsWithFormFields = EnableSingleKeyShortcuts;
            APreferences.Keg.FormsHighlightColor = HighlightColor.ToArgb();
        }
        private void HilightColorChanged()
        {
            // For opacity 50, a = 50*255/100 = 127 after integer division, so the alpha is 128.
            // Writing the field directly avoids re-entering the setter.
            int a = ((100 - HighlightOpacity) * 255) / 100;
            Color c = Color.FromArgb(255 - a, HighlightColor);
            _highlightColor = c;
            RaisePropertyChanged(nameof(HighlightColor));
        }
    }
}
