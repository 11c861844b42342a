using System;
using System.Drawing;
using System.IO;
using System.Text;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphicsWin.GDI;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.Engine
{
    // Images coded as JPEG (DCTDecode), JPEG 2000 (JPXDecode) and JBIG2 (JBIG2Decode), decoded by the
    // engine's native decoders (stubs/MirilixJpeg, MirilixJpx, MirilixMonochromeFilters) as a page
    // draws them through Page.Draw.
    public class ImageFilterJobs : IDisposable
    {
        // 8x8 images made with libjpeg (red), openjpeg (blue) and by hand (JBIG2: one MMR-coded
        // generic region, its left half black).
        private const string RED_JPEG = "/9j/2wBDAAMCAgMCAgMDAwMEAwMEBQgFBQQEBQoHBwYIDAoMDAsKCwsNDhIQDQ4RDgsLEBYQERMUFRUVDA8XGBYUGBIUFRT/2wBDAQMEBAUEBQkFBQkUDQsNFBQUFBQUFBQUFBQUFBQUFBQUFBQUFBQUFBQUFBQUFBQUFBQUFBQUFBQUFBQUFBQUFBT/wAARCAAIAAgDASIAAhEBAxEB/8QAFQABAQAAAAAAAAAAAAAAAAAAAAj/xAAUEAEAAAAAAAAAAAAAAAAAAAAA/8QAFQEBAQAAAAAAAAAAAAAAAAAABwn/xAAUEQEAAAAAAAAAAAAAAAAAAAAA/9oADAMBAAIRAxEAPwCdAAYqm//Z";
        private const string BLUE_JP2 = "AAAADGpQICANCocKAAAAFGZ0eXBqcDIgAAAAAGpwMiAAAAAtanAyaAAAABZpaGRyAAAACAAAAAgAAwcHAAAAAAAPY29scgEAAAAAABAAAACeanAyY/9P/1EALwAAAAAACAAAAAgAAAAAAAAAAAAAAAgAAAAIAAAAAAAAAAAAAwcBAQcBAQcBAf9SAAwAAAABAAAEBAAB/1wABEBA/2QAJQABQ3JlYXRlZCBieSBPcGVuSlBFRyB2ZXJzaW9uIDIuNS4w/5AACgAAAAAAJgAB/5PfgCgRUFSjb9+AKBFQVKNvz7QUFABcr4f/2Q==";
        private const string HALF_BLACK_JBIG2 = "AAAAADAAAQAAABMAAAAIAAAACAAAAAAAAAAAAAAAAAAAASYAAQAAABcAAAAIAAAACAAAAAAAAAAAAAEmr///8AAAAAIxAAEAAAAA";

        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "imagefilter-" + Guid.NewGuid().ToString("N"));
        private readonly Documents m_oDocuments;

        public ImageFilterJobs()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            Directory.CreateDirectory(m_sDir);
            m_oDocuments = new Documents();
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        // A 200x100 page: a green rectangle at the left, the image over 40x40 points at (140, 30),
        // drawn through Page.Draw.
        private Bitmap DrawImagePage(string pImageEntries, byte[] pData)
        {
            string content = "0 1 0 rg 10 10 50 30 re f q 40 0 0 40 140 30 cm /Im1 Do Q";
            string path = SamplePdf.Write(Path.Combine(m_sDir, "image.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Contents 4 0 R /Resources << /XObject << /Im1 5 0 R >> >> >>",
                "<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream",
                "<< /Type /XObject /Subtype /Image /Width 8 /Height 8 " + pImageEntries + " /Length " + pData.Length + " >>\nstream\n"
                    + Encoding.GetEncoding("iso-8859-1").GetString(pData) + "\nendstream",
            });
            Document doc = m_oDocuments.Open(path, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);

            IRenderSurface surface = PDFFactory.Worker.GetActiveGraphicsFactory().CreateRenderSurface(200, 100);
            using (APDFGraphics g = APDFGraphics.FromImage(surface))
            {
                Assert.True(doc.Pages[0].Draw(g, -1, 1f, 1f, false, false));
            }
            Bitmap bitmap = ((PDFBitmapGDI)surface).Bitmap;
            Assert.Equal(Color.FromArgb(255, 0, 255, 0).ToArgb(), bitmap.GetPixel(30, 75).ToArgb());
            return bitmap;
        }

        private static void AssertNear(Color pExpected, Color pActual)
        {
            Assert.True(Math.Abs(pExpected.R - pActual.R) < 24 && Math.Abs(pExpected.G - pActual.G) < 24 && Math.Abs(pExpected.B - pActual.B) < 24,
                "expected about " + pExpected + ", found " + pActual);
        }

        [Fact]
        public void AJpegImageIsDrawnInItsColour()
        {
            Bitmap bitmap = DrawImagePage("/ColorSpace /DeviceRGB /BitsPerComponent 8 /Filter /DCTDecode", Convert.FromBase64String(RED_JPEG));

            AssertNear(Color.Red, bitmap.GetPixel(160, 50));
        }

        [Fact]
        public void AJpeg2000ImageIsDrawnInItsColour()
        {
            Bitmap bitmap = DrawImagePage("/ColorSpace /DeviceRGB /BitsPerComponent 8 /Filter /JPXDecode", Convert.FromBase64String(BLUE_JP2));

            AssertNear(Color.Blue, bitmap.GetPixel(160, 50));
        }

        [Fact]
        public void AJbig2ImageIsDrawnBlackAndWhite()
        {
            Bitmap bitmap = DrawImagePage("/ColorSpace /DeviceGray /BitsPerComponent 1 /Filter /JBIG2Decode", Convert.FromBase64String(HALF_BLACK_JBIG2));

            Assert.Equal(Color.Black.ToArgb(), bitmap.GetPixel(150, 50).ToArgb());
            Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(170, 50).ToArgb());
        }

        [Fact]
        public void ACutShortJpegLeavesTheRestOfThePageDrawn()
        {
            // Cut inside its header: the decoder refuses it and the stream holds no rows, which the
            // image reports as not matching its colour space; the image is built from no data (black)
            // and the page draws on.
            byte[] jpeg = Convert.FromBase64String(RED_JPEG);
            Array.Resize(ref jpeg, jpeg.Length / 2);

            Bitmap bitmap = DrawImagePage("/ColorSpace /DeviceRGB /BitsPerComponent 8 /Filter /DCTDecode", jpeg);

            Assert.Equal(Color.Black.ToArgb(), bitmap.GetPixel(160, 50).ToArgb());
        }
    }
}
