/*
 * Exposes BBTheme's current, light and dark themes through one lazily created instance that raises
 * PropertyChanged. The static constructor forwards BBTheme.ThemeChanged to listeners as a change
 * of Theme, and setting Theme writes through to BBTheme.
 */
using System;
using System.ComponentModel;
using Mirilix.Windows.UI.Themes.Interfaces;

#pragma warning disable CA2211 // Non-constant fields should not be visible

namespace Mirilix.Windows.UI.Themes
{
    public class WPFThemeHelper : INotifyPropertyChanged
    {
        private static WPFThemeHelper _themeHelper;
        public event PropertyChangedEventHandler PropertyChanged;

        static WPFThemeHelper()
        {
            BBTheme.ThemeChanged += BBTheme_ThemeChanged;
        }

        private static void BBTheme_ThemeChanged(object sender, EventArgs e)
        {
            // Reading ThemeProvider here creates the shared instance if none exists yet.
            ThemeProvider.PropertyChanged?.Invoke(ThemeProvider, new PropertyChangedEventArgs(nameof(Theme)));
        }

        public static WPFThemeHelper ThemeProvider
        {
            get
            {
                if (_themeHelper == null)
                {
                    _themeHelper = new WPFThemeHelper();
                }

                return _themeHelper;
            }
        }

        public ITheme Theme
        {
            get => BBTheme.Theme;
            set
            {
                BBTheme.Theme = value;
                // A null property name signals that every property may have changed, so LightTheme
                // and DarkTheme are refreshed as well.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(null));
            }
        }

        public ITheme LightTheme => BBTheme.LightTheme;

        public ITheme DarkTheme => BBTheme.DarkTheme;
    }
}
