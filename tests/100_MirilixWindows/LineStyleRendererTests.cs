extern alias revu100;
using System.Drawing;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Line;
using Mirilix.Types.Core.Enums;
using revu100::Mirilix.Windows.Support.Annotations.ComboBoxItems.LineStyle;
using Xunit;

namespace Mirilix.Tests.Part100
{
    public class LineStyleRendererTests
    {
        private static Bitmap Draw(LineStyleBuiltIn pStyle, LineEndEnum pEnd)
        {
            var bitmap = new Bitmap(100, 16);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.White);
                ALineStyleRenderer.CreateRenderer(pStyle).DrawItem(g, new BBRectangle(0, 0, 100, 16), new BBPoint(5, 8), new BBPoint(95, 8),
                    false, false, LineEndEnum.None, pEnd, Color.Black);
            }
            return bitmap;
        }

        private static int DarkPixels(Bitmap pBitmap, int pLeft, int pTop, int pRight, int pBottom)
        {
            int count = 0;
            for (int x = pLeft; x <= pRight; x++)
                for (int y = pTop; y <= pBottom; y++)
                    if (pBitmap.GetPixel(x, y).GetBrightness() < 0.5f)
                        count++;
            return count;
        }

        /// <summary>
        /// A line style picker row previews a built-in dashed style as a broken line; the solid style's line has no gaps.
        /// </summary>
        [Fact]
        public void TheDashedStylePreviewLeavesGapsInTheLine()
        {
            using (Bitmap dashed = Draw(new LineStyleBuiltIn(LineStyleBuiltIn.KEY_DASHED1, "Dashed", new[] { 3f, 3f }, -1f), LineEndEnum.None))
            using (Bitmap solid = Draw(new LineStyleBuiltIn(LineStyleBuiltIn.KEY_SOLID, "Solid", null, -1f), LineEndEnum.None))
            {
                int dashedInk = DarkPixels(dashed, 10, 8, 89, 8);
                Assert.InRange(dashedInk, 1, 79);
                Assert.Equal(80, DarkPixels(solid, 10, 8, 89, 8));
            }
        }

        /// <summary>
        /// An end decoration asked for is drawn at the line's end, off the line itself; without one only the line is there.
        /// </summary>
        [Fact]
        public void AnArrowEndIsDrawnAroundTheLineEnd()
        {
            var style = new LineStyleBuiltIn(LineStyleBuiltIn.KEY_SOLID, "Solid", null, -1f);
            using (Bitmap arrow = Draw(style, LineEndEnum.ClosedArrow))
            using (Bitmap plain = Draw(style, LineEndEnum.None))
            {
                Assert.True(DarkPixels(arrow, 86, 3, 95, 5) > 0);
                Assert.True(DarkPixels(arrow, 86, 11, 95, 13) > 0);
                Assert.Equal(0, DarkPixels(plain, 86, 3, 95, 5) + DarkPixels(plain, 86, 11, 95, 13));
            }
        }
    }
}
