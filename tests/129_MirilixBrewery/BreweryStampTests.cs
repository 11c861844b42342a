using System;
using System.Drawing;
using System.IO;
using System.Linq;
using Mirilix.Brewery.Stamp;
using Mirilix.Brewery.Stamp.Preview;
using Xunit;

namespace Mirilix.Tests.Part129
{
    // A stamp of the Brewery's own stamp classes: made with text, a line, a filled rectangle and
    // an ellipse, saved to a stamp file, loaded back, drawn onto a bitmap and shown in its preview.
    public class BreweryStampTests : IDisposable
    {
        private readonly string m_sFile = Path.Combine(Path.GetTempPath(), "brewery129-" + Guid.NewGuid().ToString("N") + ".brx");

        public void Dispose()
        {
            if (File.Exists(m_sFile)) File.Delete(m_sFile);
        }

        private static bool Any(Bitmap b, Rectangle r, Func<Color, bool> test)
        {
            for (int x = r.Left; x < r.Right; x++)
                for (int y = r.Top; y < r.Bottom; y++)
                    if (test(b.GetPixel(x, y))) return true;
            return false;
        }

        [Fact]
        public void SavesLoadsAndDrawsTheStamp()
        {
            TSAnnotation stamp = new TSAnnotation(new RectangleF(0, 0, 200, 100));
            stamp.Name = "Paid";
            stamp.AddObject(new TSText(stamp.NextAvailableIndex, new PointF(10, 70), "Arial", 24, "PAID", 1, 0, 0));
            stamp.AddObject(new TSLine(stamp.NextAvailableIndex, new PointF(5, 5), new PointF(195, 5), 3, 0, 0, 1, 0));
            TSRectangle box = new TSRectangle(stamp.NextAvailableIndex, new RectangleF(100, 20, 40, 30), true);
            box.FillColor = Color.FromArgb(0, 255, 0);
            stamp.AddObject(box);
            stamp.AddObject(new TSEllipse(stamp.NextAvailableIndex, new PointF(170, 60), 20, 15, 0, 4, false));
            Assert.True(stamp.SaveToFile(m_sFile));

            TSAnnotation back = TSAnnotation.LoadFromFile(m_sFile);
            try
            {
                Assert.Equal("Paid", back.Name);
                Assert.Equal(new Size(200, 100), back.Size);
                Assert.Equal(7, back.TSObjects.Count);
                TSText text = back.TSObjects.OfType<TSText>().Single();
                Assert.Equal("PAID", text.Text);
                Assert.Equal("Arial", text.FontName);
                Assert.Equal(new[] { 10, 70 }, new[] { text.X, text.Y });
                Assert.Equal(Color.FromArgb(255, 0, 0), text.StampColor);
                TSLine line = back.TSObjects.OfType<TSLine>().Single();
                Assert.Equal(new PointF(195, 5), line.Point2);
                Assert.Equal(3, line.PenWidth);
                Assert.Equal(Color.FromArgb(0, 0, 255), line.LineColor);
                TSRectangle rect = back.TSObjects.OfType<TSRectangle>().Single();
                Assert.Equal(new RectangleF(100, 20, 40, 30), rect.Rect);
                Assert.True(rect.Fill);
                Assert.Equal(Color.FromArgb(0, 255, 0), rect.FillColor);
                TSEllipse ellipse = back.TSObjects.OfType<TSEllipse>().Single();
                Assert.False(ellipse.Fill);
                Assert.Equal(1, ellipse.PenWidth);

                using (Bitmap bitmap = new Bitmap(200, 100))
                {
                    using (Graphics g = Graphics.FromImage(bitmap))
                    {
                        g.Clear(Color.White);
                        Assert.True(back.GDIWrite(g));
                    }
                    // y counts up from the bottom of the box: the line at y 5 is near the
                    // bitmap's foot, the rectangle's fill between rows 50 and 80.
                    Assert.True(Any(bitmap, new Rectangle(20, 93, 10, 4), c => c.B > 200 && c.R < 60));
                    Assert.Equal(Color.FromArgb(0, 255, 0).ToArgb(), bitmap.GetPixel(120, 65).ToArgb());
                    Assert.True(Any(bitmap, new Rectangle(187, 36, 6, 8), c => c.R < 100 && c.G < 100 && c.B < 100));
                    Assert.True(Any(bitmap, new Rectangle(10, 5, 80, 30), c => c.R > 200 && c.G < 80));
                    Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(60, 60).ToArgb());
                }

                // The stamp preview control renders it the same way.
                using (TSPreview preview = new TSPreview())
                {
                    preview.Annotation = back;
                    using (Bitmap shown = preview.PreviewBitmap)
                    {
                        Assert.Equal(new Size(200, 100), shown.Size);
                        Assert.Equal(Color.FromArgb(0, 255, 0).ToArgb(), shown.GetPixel(120, 65).ToArgb());
                    }
                }
            }
            finally
            {
                back.Close();
            }
        }

        // A colour that is no whole fraction of 255 reads back unchanged from the saved stamp.
        [Fact]
        public void LineAndEllipseColoursReadBackUnchanged()
        {
            Color c = Color.FromArgb(7, 2, 200);
            TSAnnotation stamp = new TSAnnotation(new RectangleF(0, 0, 50, 50));
            stamp.AddObject(new TSLine(stamp.NextAvailableIndex, new PointF(5, 5), new PointF(45, 5), 1, 0, 0, 0, 0) { LineColor = c });
            stamp.AddObject(new TSEllipse(stamp.NextAvailableIndex, new PointF(25, 25), 10, 10, 0, 4, true) { StrokeColor = c, FillColor = c });
            Assert.True(stamp.SaveToFile(m_sFile));

            TSAnnotation back = TSAnnotation.LoadFromFile(m_sFile);
            try
            {
                Assert.Equal(c.ToArgb(), back.TSObjects.OfType<TSLine>().Single().LineColor.ToArgb());
                TSEllipse ellipse = back.TSObjects.OfType<TSEllipse>().Single();
                Assert.Equal(c.ToArgb(), ellipse.StrokeColor.ToArgb());
                Assert.Equal(c.ToArgb(), ellipse.FillColor.ToArgb());
            }
            finally
            {
                back.Close();
            }
        }
    }
}
