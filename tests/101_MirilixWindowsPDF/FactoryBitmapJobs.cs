using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Core.Graphics;
using Mirilix.Windows.PDF.Dependencies;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.WindowsPDF
{
    /// <summary>The Windows factory's bitmaps: a page drawn into one through the factory's own graphics, and saved.</summary>
    public class FactoryBitmapJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "factorybitmap-" + Guid.NewGuid().ToString("N"));

        public FactoryBitmapJobs()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        [Fact]
        public void APageIsDrawnIntoTheFactorysBitmapAndSaved()
        {
            Factory.Create(new WinFactoryBase());
            string path = SamplePdf.Write(Path.Combine(m_sDir, "sample.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Contents 4 0 R >>",
                "<< /Length 26 >>\nstream\n1 0 0 rg 10 10 50 30 re f\nendstream",
            });
            Document doc = new Documents().Open(path, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            Page page = doc.Pages[0];
            page.LoadPage(-1);
            var content = new PDFContent(default(IImageCache));
            Assert.True(new PDFContentParse(page.PageContentStream).ParsePage(content, null, page.CropBox, CancellationToken.None));
            string png = Path.Combine(m_sDir, "page.png");

            using (IPDFBitmap bitmap = Factory.Worker.CreatePDFBitmap(200, 100, PDFPixelFormat.Format24bppRgb, 1f))
            {
                bitmap.Clear(BBColor.White);
                using (APDFGraphics g = Factory.Worker.CreatePDFGraphics(bitmap, APDFGraphicsType.Normal))
                {
                    Assert.True(page.GetPageDrawInfo(content).Draw(g, BBRectangleF.Empty, CancellationToken.None, -1, 1f, 1f, new DrawParams { DrawAnnotations = false }));
                }
                Assert.False(bitmap.IsSolidColor(out BBColor solid));
                bitmap.Save(png, PDFImageFormat.Png);
            }

            using (var saved = new Bitmap(png))
            {
                Assert.Equal(Color.FromArgb(255, 255, 0, 0).ToArgb(), saved.GetPixel(30, 75).ToArgb());   // the red rectangle (y 10..40 from the bottom)
                Assert.Equal(Color.White.ToArgb(), saved.GetPixel(150, 50).ToArgb());
            }
        }

        // An image the engine hands over as bytes keeps its pixels after a collection: GDI+ holds
        // the address of the bitmap's copy, so the copy must not move.
        [Fact]
        public void AnImageMadeFromBytesKeepsItsPixelsAfterACollection()
        {
            Factory.Create(new WinFactoryBase());
            using (IPDFBitmap bitmap = RedImage())
            {
                List<byte[]> churn = CollectAndAllocate();
                Assert.True(bitmap.IsSolidColor(out BBColor colour));
                Assert.Equal(BBColor.FromArgb(255, 255, 0, 0).ToArgb(), colour.ToArgb());
                GC.KeepAlive(churn);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<byte[]> CollectAndAllocate()
        {
            GC.Collect();
            var blocks = new List<byte[]>();
            for (int i = 0; i < 20000; i++)
            {
                byte[] block = new byte[400];
                for (int j = 0; j < block.Length; j++)
                    block[j] = 0x11;
                blocks.Add(block);
            }
            return blocks;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static IPDFBitmap RedImage()
        {
            byte[] pixels = new byte[10 * 10 * 4];
            for (int i = 0; i < pixels.Length; i += 4)
            {
                pixels[i + 2] = 255;
                pixels[i + 3] = 255;
            }
            return Factory.Worker.CreatePDFBitmap(10, 10, PDFPixelFormat.Format32bppArgb, pixels, null);
        }
    }
}
