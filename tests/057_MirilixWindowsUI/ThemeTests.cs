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

        private class CountingCommand : System.Windows.Input.ICommand
        {
            public int Listeners;
            public event EventHandler CanExecuteChanged { add { Listeners++; } remove { Listeners--; } }
            public bool CanExecute(object parameter) => true;
            public void Execute(object parameter) { }
        }

        [Fact]
        public void A_disposed_switch_lets_go_of_its_command()
        {
            var command = new CountingCommand();
            var toggle = new BBSwitch { Command = command };
            Assert.Equal(1, command.Listeners);

            toggle.Dispose();
            Assert.Equal(0, command.Listeners);
        }

        private static Rectangle ThumbBounds(BBSlider slider)
        {
            using (var bitmap = new Bitmap(slider.Width, slider.Height))
            {
                slider.DrawToBitmap(bitmap, new Rectangle(0, 0, slider.Width, slider.Height));
                int thumb = slider.ThumbColor.ToArgb(), minX = int.MaxValue, minY = int.MaxValue, maxX = -1, maxY = -1;
                for (int x = 0; x < bitmap.Width; x++)
                    for (int y = 0; y < bitmap.Height; y++)
                        if (bitmap.GetPixel(x, y).ToArgb() == thumb)
                        {
                            minX = Math.Min(minX, x); maxX = Math.Max(maxX, x);
                            minY = Math.Min(minY, y); maxY = Math.Max(maxY, y);
                        }
                return maxX < 0 ? Rectangle.Empty : Rectangle.FromLTRB(minX, minY, maxX + 1, maxY + 1);
            }
        }

        [Fact]
        public void A_slider_whose_minimum_equals_its_maximum_draws_its_thumb_at_the_track_start()
        {
            using (var empty = new BBSlider { Minimum = 0, Maximum = 0, Width = 120, Height = 30 })
            using (var atStart = new BBSlider { Minimum = 0, Maximum = 10, Value = 0, Width = 120, Height = 30 })
            {
                Rectangle expected = ThumbBounds(atStart);
                Assert.NotEqual(Rectangle.Empty, expected);
                Assert.Equal(expected, ThumbBounds(empty));
            }
        }
    }
}
