/*
 * XAML markup extension that returns WPFThemeHelper.ThemeProvider wherever markup uses it.
 */
using System;
using System.Windows.Markup;

namespace Mirilix.Windows.UI.Themes
{
    public class ThemeProvider : MarkupExtension
    {
        public override object ProvideValue(IServiceProvider serviceProvider)
            => WPFThemeHelper.ThemeProvider;
    }
}
