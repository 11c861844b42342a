using System;
using System.Drawing;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.WinForms.Controls;
using Xunit;

namespace Mirilix.Tests.WindowsUI
{
    // The theme switch that every themed control of 057 follows (BBToolTip, BBButton ... read BBTheme.Theme and
    // listen to ThemeChanged): the light theme until one is chosen, the event only on a real change.
    public class ThemeTests
    {
        [Fact]
        public void The_current_theme_changes_and_notifies_only_on_a_new_theme()
        {
            int raised = 0;
            EventHandler onChange = (s, e) => raised++;
            BBTheme.ThemeChanged += onChange;
            try
            {
                Assert.Same(BBTheme.LightTheme, BBTheme.Theme);

                BBTheme.Theme = BBTheme.DarkTheme;
                Assert.Same(BBTheme.DarkTheme, BBTheme.Theme);
                Assert.Equal(1, raised);

                BBTheme.Theme = BBTheme.DarkTheme;   // the same theme again: nothing to tell
                Assert.Equal(1, raised);

                BBTheme.Theme = null;                // back to the default
                Assert.Same(BBTheme.LightTheme, BBTheme.Theme);
                Assert.Equal(2, raised);
                Assert.NotEqual(BBTheme.LightTheme.UIBackgroundColor, BBTheme.DarkTheme.UIBackgroundColor);
            }
            finally
            {
                BBTheme.ThemeChanged -= onChange;
                BBTheme.Theme = null;
            }
        }

        [Fact]
        public void A_panel_takes_the_current_theme_follows_a_change_and_else_its_parents_colour()
        {
            try
            {
                using (var parent = new BBPanel { TakeParentBackColor = false })
                using (var panel = new BBPanel())
                {
                    Assert.Equal(BBTheme.LightTheme.UIBackgroundColor, panel.BackColor); // no parent yet: the theme's colour

                    BBTheme.Theme = BBTheme.DarkTheme;
                    Assert.Equal(BBTheme.DarkTheme.UIBackgroundColor, panel.BackColor);

                    parent.BackColor = Color.FromArgb(12, 34, 56);
                    parent.Controls.Add(panel);
                    Assert.Equal(Color.FromArgb(12, 34, 56), panel.BackColor);

                    panel.TakeParentBackColor = false;
                    BBTheme.Theme = null;
                    Assert.Equal(BBTheme.LightTheme.UIBackgroundColor, panel.BackColor);
                }
            }
            finally
            {
                BBTheme.Theme = null;
            }
        }
    }
}
