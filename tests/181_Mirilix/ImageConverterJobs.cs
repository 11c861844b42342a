using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Mirilix.Converters;
using Xunit;

namespace Mirilix.Tests.Converters
{
    // The image converter as the conversion service gets it from its factory: a raster image turned
    // into PostScript (its page in points from the image's resolution) or into another raster format,
    // with no outside program.
    public class ImageConverterJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "imageconv-" + Guid.NewGuid().ToString("N"));

        public ImageConverterJobs()
        {
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        // 4 x 2 pixels at 144 dpi: red on the left half, blue on the right.
        private string WritePng()
        {
            string path = Path.Combine(m_sDir, "in.png");
            using (var bmp = new Bitmap(4, 2, PixelFormat.Format24bppRgb))
            {
                bmp.SetResolution(144, 144);
                for (int x = 0; x < 4; x++)
                    for (int y = 0; y < 2; y++)
                        bmp.SetPixel(x, y, x < 2 ? Color.Red : Color.Blue);
                bmp.Save(path, ImageFormat.Png);
            }
            return path;
        }

        [Fact]
        public void APngBecomesAPostScriptPageSizedFromItsResolution()
        {
            var factory = new ImageConverterFactory();
            Assert.True(factory.SupportsInputType("png"));
            Assert.False(factory.SupportsInputType("PNG"));     // the factory matches lower-case names only
            Assert.True(factory.SupportsOutputType("ps"));

            using (IConverter converter = factory.CreateConverter())
            {
                Assert.True(converter.SupportsInputType("PNG"));  // the converter lower-cases first
                string input = WritePng();
                float dpi;
                using (var img = Image.FromFile(input))
                    dpi = img.VerticalResolution;                  // 144, or the reader's default where it drops it
                string output = Path.Combine(m_sDir, "out.ps");
                var written = converter.Convert(input, output, null, 0);

                Assert.Equal(new[] { output }, written);
                string ps = File.ReadAllText(output);
                // the page in points: 72 / dpi points a pixel (4 x 2 pixels at 144 dpi: 2 x 1 points)
                Assert.Contains("/PageSize [" + (int)(4 * (72.0 / dpi)) + " " + (int)(2 * (72.0 / dpi)) + "]", ps);
                Assert.Contains("/Width 4", ps);
                Assert.Contains("/Height 2", ps);
                Assert.Contains("/DeviceRGB setcolorspace", ps);
                Assert.EndsWith("showpage\n%%EOF", ps);
            }
        }

        [Fact]
        public void APngIsWrittenAsABitmapAndAFileThatIsNoImageGivesNothing()
        {
            using (IConverter converter = new ImageConverterFactory().CreateConverter())
            {
                string output = Path.Combine(m_sDir, "out.bmp");
                Assert.Equal(new[] { output }, converter.Convert(WritePng(), output, null, 0));
                using (var bmp = new Bitmap(output))
                {
                    Assert.Equal(ImageFormat.Bmp, bmp.RawFormat);
                    Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(0, 0).ToArgb());
                    Assert.Equal(Color.Blue.ToArgb(), bmp.GetPixel(3, 1).ToArgb());
                }

                string notAnImage = Path.Combine(m_sDir, "note.png");
                File.WriteAllText(notAnImage, "not an image");
                Assert.Empty(converter.Convert(notAnImage, Path.Combine(m_sDir, "note.bmp"), null, 0));
            }
        }
    }
}
