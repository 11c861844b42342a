using System.Drawing;
using System.Windows.Forms;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.WinForms.Controls;
using Xunit;

namespace Mirilix.Tests.WindowsUI
{
    // The Studio light theme chosen as the current theme: the themed panels and list items take its colours.
    public class StudioThemeTests
    {
        [Fact]
        public void A_panel_and_list_items_take_the_studio_light_themes_colours()
        {
            var studio = new StudioLightTheme();
            try
            {
                BBTheme.Theme = studio;
                using (var panel = new BBPanel())
                {
                    Assert.Equal(Color.FromArgb(241, 242, 242), panel.BackColor);
                }

                // A selected item is tinted towards the focus blue; a disabled item's text is greyed.
                Color selected = BBListBox.GetItemBackColor(DrawItemState.Selected, studio);
                Assert.NotEqual(studio.UIBackgroundColor, selected);
                Assert.True(selected.B > selected.R);
                Assert.Equal(studio.UIBackgroundColor, BBListBox.GetItemBackColor(DrawItemState.None, studio));
                Assert.Equal(studio.DisabledColor, BBListBox.GetItemForeColor(DrawItemState.Disabled, studio));
                Assert.Equal(studio.PrimaryTextColor, BBListBox.GetItemForeColor(DrawItemState.Selected, studio));
            }
            finally
            {
                BBTheme.Theme = null;
            }
        }
    }
}
