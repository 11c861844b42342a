using System.Drawing;
using System.Drawing.Drawing2D;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphicsWin;
using DradeZa.PDFGraphicsWin.GDI;
using Mirilix.Core.Graphics;
using Xunit;

namespace Mirilix.Tests.WindowsPDF
{
    /// <summary>The grid flattener that the print job draws a page through (a letter page at 100 dpi, half-inch cells).</summary>
    public class PrintFlattenerTests
    {
        [Fact]
        public void AGradientFillIsTakenWithoutAnError()
        {
            using (var page = new Bitmap(850, 1100))
            using (Graphics g = Graphics.FromImage(page))
            using (var gradient = new LinearGradientBrush(new Point(0, 0), new Point(100, 0), Color.Red, Color.Blue))
            {
                APDFGraphics flattener = PDFGraphicsGDIFlattener.FromGraphicsFlattened(g, APDFGraphicsType.Print, 0.5f, 850, 1100, 100, 100);

                Assert.Null(Record.Exception(() => flattener.FillRectangle(new PDFBrushGDI(gradient), new BBRectangleF(10, 10, 100, 100))));
            }
        }
    }
}
