using System.Drawing;
using System.Windows.Forms;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.WinForms.Controls.Utilities;
using Xunit;

namespace Mirilix.Tests.WindowsUI
{
    // The renderer that the main window's tool and menu strips paint with (NorraReltripRenderer over the theme's
    // colour table): a strip is filled with the theme's background. (BBMenuStrip and NorraReltrip themselves
    // also take the theme's fonts, whose factory holds WPF font types that Mono does not load.)
    public class ToolStripRendererTests
    {
        [Fact]
        public void A_strip_painted_by_the_themed_renderer_takes_the_themes_background()
        {
            foreach (var theme in new[] { BBTheme.LightTheme, BBTheme.DarkTheme })
            {
                using (var strip = new ToolStrip { Renderer = new NorraReltripRenderer(theme), Width = 200, Height = 30 })
                using (var bitmap = new Bitmap(200, 30))
                {
                    strip.Items.Add(new ToolStripButton("Open"));
                    strip.DrawToBitmap(bitmap, new Rectangle(0, 0, 200, 30));
                    Assert.Equal(theme.UIBackgroundColor.ToArgb(), bitmap.GetPixel(150, 15).ToArgb());
                }
            }
        }
    }
}
