extern alias revu100;
using System.Drawing;
using revu100::Mirilix.Windows.Tabs.Studio.Views.Services;
using Xunit;

namespace Mirilix.Tests.Part100
{
    /// <summary>
    /// The faded icon of a cut or copied item in the project tree (Views.Services.TransparentImageConverter).
    /// </summary>
    public class TransparentImageConverterTests
    {
        [Fact]
        public void The_copy_keeps_the_size_and_colour_at_half_the_opacity()
        {
            using (Bitmap icon = new Bitmap(4, 3))
            {
                for (int y = 0; y < icon.Height; y++)
                    for (int x = 0; x < icon.Width; x++)
                        icon.SetPixel(x, y, Color.FromArgb(255, 200, 40, 10));
                icon.SetPixel(0, 0, Color.FromArgb(0, 0, 0, 0));

                using (Bitmap copy = (Bitmap)new TransparentImageConverter().GetTransparentCopy(icon))
                {
                    Assert.Equal(icon.Size, copy.Size);
                    Color pixel = copy.GetPixel(2, 1);
                    Assert.InRange(pixel.A, 126, 129);
                    Assert.InRange(pixel.R, 198, 202);
                    Assert.Equal(0, copy.GetPixel(0, 0).A);
                    Assert.Equal(255, icon.GetPixel(2, 1).A);
                }
            }
        }
    }
}
