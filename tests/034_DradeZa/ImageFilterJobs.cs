using System;
using System.Drawing;
using System.IO;
using System.Text;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphicsWin.GDI;
using DradeZa.PDFTypes;
using Mirilix.Core.Graphics;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.Engine
{
    // Images coded as JPEG (DCTDecode), JPEG 2000 (JPXDecode), JBIG2 (JBIG2Decode) and CCITT fax
    // (CCITTFaxDecode), decoded by the engine's native decoders (stubs/MirilixJpeg, MirilixJpx,
    // MirilixMonochromeFilters) as a page draws them through Page.Draw.
    public class ImageFilterJobs : IDisposable
    {
        // 8x8 images made with libjpeg (red), openjpeg (blue) and by hand (JBIG2: one MMR-coded
        // generic region, its left half black).
        private const string RED_JPEG = "/9j/2wBDAAMCAgMCAgMDAwMEAwMEBQgFBQQEBQoHBwYIDAoMDAsKCwsNDhIQDQ4RDgsLEBYQERMUFRUVDA8XGBYUGBIUFRT/2wBDAQMEBAUEBQkFBQkUDQsNFBQUFBQUFBQUFBQUFBQUFBQUFBQUFBQUFBQUFBQUFBQUFBQUFBQUFBQUFBQUFBQUFBT/wAARCAAIAAgDASIAAhEBAxEB/8QAFQABAQAAAAAAAAAAAAAAAAAAAAj/xAAUEAEAAAAAAAAAAAAAAAAAAAAA/8QAFQEBAQAAAAAAAAAAAAAAAAAABwn/xAAUEQEAAAAAAAAAAAAAAAAAAAAA/9oADAMBAAIRAxEAPwCdAAYqm//Z";
        private const string BLUE_JP2 = "AAAADGpQICANCocKAAAAFGZ0eXBqcDIgAAAAAGpwMiAAAAAtanAyaAAAABZpaGRyAAAACAAAAAgAAwcHAAAAAAAPY29scgEAAAAAABAAAACeanAyY/9P/1EALwAAAAAACAAAAAgAAAAAAAAAAAAAAAgAAAAIAAAAAAAAAAAAAwcBAQcBAQcBAf9SAAwAAAABAAAEBAAB/1wABEBA/2QAJQABQ3JlYXRlZCBieSBPcGVuSlBFRyB2ZXJzaW9uIDIuNS4w/5AACgAAAAAAJgAB/5PfgCgRUFSjb9+AKBFQVKNvz7QUFABcr4f/2Q==";
        // 8x8, made by hand: CCITT Group 3 one-dimensional rows (K 0) without EOLs, the top four black.
        private const string BLACK_TOP_CCITT_G3 = "NRTUU1FNRZznMA==";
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
            Bitmap bitmap = DrawPage(Open(path), 200, 100);
            Assert.Equal(Color.FromArgb(255, 0, 255, 0).ToArgb(), bitmap.GetPixel(30, 75).ToArgb());
            return bitmap;
        }

        private Document Open(string pPath)
        {
            Document doc = m_oDocuments.Open(pPath, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            return doc;
        }

        // The document's first page with its markups drawn through Page.Draw at scale 1.
        private static Bitmap DrawPage(Document pDoc, int pWidth, int pHeight)
        {
            IRenderSurface surface = PDFFactory.Worker.GetActiveGraphicsFactory().CreateRenderSurface(pWidth, pHeight);
            using (APDFGraphics g = APDFGraphics.FromImage(surface))
            {
                Assert.True(pDoc.Pages[0].Draw(g, -1, 1f, 1f, true, false));
            }
            return ((PDFBitmapGDI)surface).Bitmap;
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

        // scan-g4.pdf: a scanned page as img2pdf stores it, one 800x1000 CCITT G4 image with
        // BlackIs1 (a black bar across the top, a line of text, a diagonal line) over the page.
        [Fact]
        public void AScannedCcittG4PageDrawsItsBlackBar()
        {
            Bitmap bitmap = DrawPage(Open(SamplePdf.WriteEmbedded(m_sDir, "scan-g4.pdf")), 576, 720);

            Assert.Equal(Color.Black.ToArgb(), bitmap.GetPixel(288, 86).ToArgb());
            Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(288, 60).ToArgb());
        }

        [Fact]
        public void ACcittGroup3ImageIsDrawnBlackAndWhite()
        {
            Bitmap bitmap = DrawImagePage("/ColorSpace /DeviceGray /BitsPerComponent 1 /Filter /CCITTFaxDecode /DecodeParms << /K 0 /Columns 8 >>",
                Convert.FromBase64String(BLACK_TOP_CCITT_G3));

            Assert.Equal(Color.Black.ToArgb(), bitmap.GetPixel(160, 40).ToArgb());
            Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(160, 60).ToArgb());
        }

        // As the markup preference's "CCITT G4" image encoding stores a placed image: a 64x64
        // bilevel image (its top left quarter black) over 64x64 points at (120, 20).
        [Fact]
        public void ABilevelImageStoredAsCcittG4DrawsTheSamePixelsWhenReadBack()
        {
            int stride = PDFBitmap.StrideSize(64, PDFPixelFormat.Format1bppIndexed);
            byte[] rows = new byte[stride * 64];
            for (int i = 0; i < rows.Length; i++)
            {
                rows[i] = (byte)(i / stride < 32 && i % stride < 4 ? 0x00 : 0xFF);
            }
            Document doc = Open(SamplePdf.Write(Path.Combine(m_sDir, "blank.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
            }));
            AnnotationBBImage image = (AnnotationBBImage)doc.Pages[0].Annotations.Add(AnnotationTypeEnu.BBImage);
            image.PDFBitmap = new PDFBitmap(64, 64, PDFPixelFormat.Format1bppIndexed, new[] { Color.Black.ToArgb(), Color.White.ToArgb() }, rows);
            image.ImageType = ImageTypeEnum.BitmapMono;
            image.BorderWidth = 0;
            image.RectangleF = new BBRectangleF(120, 20, 64, 64);
            image.Rebuild();
            string saved = Path.Combine(m_sDir, "saved.pdf");
            Assert.True(doc.SaveAs(saved, Document.SaveTypeEnum.Publish, -1));
            Assert.Contains("/CCITTFaxDecode", File.ReadAllText(saved));

            Bitmap bitmap = DrawPage(Open(saved), 200, 100);
            for (int y = 0; y < 8; y++)
            {
                for (int x = 0; x < 8; x++)
                {
                    Assert.Equal((x < 4 && y < 4 ? Color.Black : Color.White).ToArgb(), bitmap.GetPixel(124 + 8 * x, 20 + 8 * y).ToArgb());
                }
            }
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
