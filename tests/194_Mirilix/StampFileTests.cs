using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using Mirilix.Utilities.Stamp;
using Xunit;

namespace Mirilix.Tests.Part194
{
    // The stamp file (.brx: a zip with Stamp.xml) that the WinForms stamp editor (149) writes and
    // reads through 194's TS stamp classes.
    public class StampFileTests : IDisposable
    {
        private readonly string m_sFile = Path.Combine(Path.GetTempPath(), "stamp194-" + Guid.NewGuid().ToString("N") + ".brx");

        public void Dispose()
        {
            if (File.Exists(m_sFile)) File.Delete(m_sFile);
        }

        [Fact]
        public void CreatesAStampSavesItAndReadsItBack()
        {
            TSAnnotation stamp = new TSAnnotation(new RectangleF(0, 0, 160, 60));
            stamp.Name = "Checked";
            stamp.Opacity = 80;
            TSText text = new TSText(stamp.NextAvailableIndex);
            text.Text = "CHECKED by QA";
            text.X = 12;
            text.Y = 20;
            text.StampColor = Color.FromArgb(255, 0, 0);
            stamp.AddObject(text);
            TSLinePath path = new TSLinePath(stamp.NextAvailableIndex, 2, 1, 1, Color.Blue, 5, 5);
            path.AddPoint(150, 5);
            path.AddPoint(150, 55);
            path.Close = true;
            stamp.AddObject(path);
            stamp.AddObject(new TSLine(stamp.NextAvailableIndex, new PointF(0, 0), new PointF(160, 60), 3, 0, 0.5, 0, 1));
            Assert.True(stamp.SaveToFile(m_sFile));

            TSAnnotation read = TSAnnotation.LoadFromFile(m_sFile);
            Assert.Equal("Checked", read.Name);
            Assert.Equal(80, read.Opacity);
            Assert.Equal(new Size(160, 60), read.Size);
            TSText readText = read.TSObjects.OfType<TSText>().Single();
            Assert.Equal("CHECKED by QA", readText.Text);
            Assert.Equal(12, readText.X);
            Assert.Equal(Color.FromArgb(255, 0, 0), readText.StampColor);
            TSLinePath readPath = read.TSObjects.OfType<TSLinePath>().Single();
            Assert.True(readPath.Close);
            Assert.Equal(new[] { new PointF(150, 5), new PointF(150, 55) }, readPath.GetPoints());
            Assert.Equal(3, read.TSObjects.OfType<TSLine>().Single().PenWidth);
        }

        // The editor's preview draws the stamp through the GDI channel: a filled rectangle's
        // commands (PenWidth, StrokeColor, FillColor, Rect, Fill) paint its colour into the bitmap.
        [Fact]
        public void DrawsTheStampThroughTheGdiChannel()
        {
            TSAnnotation stamp = new TSAnnotation(new RectangleF(0, 0, 40, 40));
            stamp.AddObject(new TSRectangle(stamp.NextAvailableIndex, new RectangleF(5, 5, 30, 30), 1, Color.Blue, Color.Red, true));
            using (Bitmap bitmap = new Bitmap(40, 40))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.Clear(Color.White);
                    Assert.True(stamp.TSChannelWrite(new TSGDIChannel(g)));
                }
                Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(20, 20).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(1, 1).ToArgb());
            }
        }

        // A stamp file that a zip tool has rewritten with an entry for a folder still opens.
        [Fact]
        public void ReadsAStampWhoseArchiveHoldsAFolderEntry()
        {
            TSAnnotation stamp = new TSAnnotation(new RectangleF(0, 0, 40, 40));
            stamp.AddObject(new TSRectangle(stamp.NextAvailableIndex, new RectangleF(5, 5, 30, 30), 1, Color.Blue, Color.Red, true));
            Assert.True(stamp.SaveToFile(m_sFile));
            using (ZipArchive zip = ZipFile.Open(m_sFile, ZipArchiveMode.Update))
            {
                zip.CreateEntry("images/");
            }

            TSAnnotation read = TSAnnotation.LoadFromFile(m_sFile);
            Assert.NotNull(read);
            Assert.Single(read.TSObjects.OfType<TSRectangle>());
        }

        // A path drawn with fractional coordinates on a machine whose culture writes decimal commas
        // keeps its start point and points.
        [Fact]
        public void KeepsFractionalPathPointsUnderACommaDecimalCulture()
        {
            CultureInfo before = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                TSLinePath path = new TSLinePath(0, 1, 0, 0, Color.Blue, 1.5f, 2.5f);
                path.AddPoint(30.5f, 40.25f);

                Assert.Equal(new PointF(1.5f, 2.5f), path.StartPoint);
                Assert.Equal(new[] { new PointF(30.5f, 40.25f) }, path.GetPoints());
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = before;
            }
        }
    }
}
