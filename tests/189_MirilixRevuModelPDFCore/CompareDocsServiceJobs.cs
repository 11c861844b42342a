using System;
using System.IO;
using DradeZa;
using DradeZa.Dependencies;
using Mirilix.Core.Graphics;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Revu.Model.PDF.Core;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.RevuModelPDFCore
{
    // Compare Documents reads the files it compares through CompareDocsServiceAPI: a file not open
    // in the host is opened apart from it, and each page comes back as a drawable that the compare
    // rasterizes into a graphics context the service makes.
    public class CompareDocsServiceJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "comparedocs-" + Guid.NewGuid().ToString("N"));

        public CompareDocsServiceJobs()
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
        public void APageOfAFileIsRasterizedForTheCompare()
        {
            // A 200x100 page with a red rectangle in its content.
            string path = SamplePdf.Write(Path.Combine(m_sDir, "revision.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Contents 4 0 R >>",
                "<< /Length 26 >>\nstream\n1 0 0 rg 10 10 50 30 re f\nendstream",
            });
            var service = new CompareDocsServiceAPI(new Documents(), null, PDFFactory.Worker.GetActiveGraphicsFactory(),
                new MainThreadInvokerDefault(), null, null, null);

            Assert.Equal(1, service.GetPageCount(path));
            IDrawable[] pages = service.GetDrawables(path);
            byte[] pixels;
            using (IGraphics context = service.CreateGraphicsContext(pages[0].Width, pages[0].Height, 1f))
            {
                pages[0].Draw(context, BBRectangleF.Empty, BBMatrix.Identity, 1f, false);
                pixels = context.GetBytes();
            }

            // 32-bit rows of 200 pixels, blue green red alpha.
            Assert.Equal(new byte[] { 0, 0, 255, 255 }, Pixel(pixels, 30, 75));     // the red rectangle
            Assert.Equal(new byte[] { 255, 255, 255, 255 }, Pixel(pixels, 150, 50));
        }

        private static byte[] Pixel(byte[] pPixels, int pX, int pY)
        {
            int at = (pY * 200 + pX) * 4;
            return new[] { pPixels[at], pPixels[at + 1], pPixels[at + 2], pPixels[at + 3] };
        }
    }
}
