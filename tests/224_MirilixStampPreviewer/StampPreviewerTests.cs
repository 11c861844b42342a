using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Stamp;
using Mirilix.COM.Interfaces;
using Mirilix.Core.Application.Rendering.RenderServices;
using Mirilix.Stamp.Previewer;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.StampPreviewer
{
    // Previewing a stamp for a COM host (224 StampCOMPreviewer.GetGDIBitmap over 241's StampPreviewer): the stamp file
    // is opened as a StampWrapper, drawn by the render service's DrawStampWrapper into a locked 32 bpp bitmap at the
    // stamp's size, and handed to the host as BitmapCOMData. The two controls themselves cannot be created under Mono:
    // their BBToolTip takes its font from the theme's ThemeFontFactory, whose fields are WPF types (PresentationCore),
    // so here the same three steps are taken as StampPreviewer.LoadStamp and GetGDIBitmap take them.
    public class StampPreviewerTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "stamp-" + Guid.NewGuid().ToString("N"));

        public StampPreviewerTests()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        // A stamp is a one-page PDF: 120 x 60 points, a red box in its content, its author in the Info.
        private string WriteStamp()
        {
            string[] objects =
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 120 60] /Contents 4 0 R >>",
                "<< /Length 26 >>\nstream\n1 0 0 rg 10 10 50 30 re f\nendstream",
                "<< /Title (Approved) /Author (Tester) >>",
            };
            return SamplePdf.Write(Path.Combine(m_sDir, "approved.pdf"), objects, 0, " /Info 5 0 R");
        }

        // StampPreviewer.GetGDIBitmap's drawing, then StampCOMPreviewer.GetGDIBitmap's hand-over.
        private static IBitmapData Preview(StampWrapper pStamp, double pRotation)
        {
            int w = (int)pStamp.StampWidth, h = (int)pStamp.StampHeight;
            using (var bmp = new Bitmap(w, h, PixelFormat.Format32bppArgb))
            {
                BitmapData data = bmp.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
                using (IRenderSurface surface = PDFFactory.Worker.GetActiveGraphicsFactory().CreateRenderSurface(data.Width, data.Height, data.Stride, data.Scan0))
                {
                    bmp.SetResolution(96f, 96f);
                    using (APDFGraphics g = surface.PDFGraphicsFactory.CreatePDFGraphics(surface, APDFGraphicsType.Normal, 1f))
                    {
                        new RenderService().DrawStampWrapper(pStamp, g, surface.Width, surface.Height, pRotation, false);
                    }
                }
                bmp.UnlockBits(data);
                return new BitmapCOMData(bmp);
            }
        }

        private static Color PixelOf(IBitmapData pData, int pX, int pY)
        {
            byte[] b = pData.GetBuffer();
            int i = pY * pData.GetWidth() * 4 + pX * 4;   // 32 bpp: no row padding, bytes B G R A
            return Color.FromArgb(b[i + 3], b[i + 2], b[i + 1], b[i]);
        }

        private static StampWrapper Open(string pFile)
        {
            var stamp = new StampWrapper(pFile, null);
            Assert.True(stamp.Open("", "", "Tester", new System.Collections.Generic.Dictionary<string, string>(), out var result));
            return stamp;
        }

        [Fact]
        public void A_stamp_is_previewed_as_bitmap_data_for_a_COM_host()
        {
            StampWrapper stamp = Open(WriteStamp());
            Assert.Equal("Tester", stamp.StampAuthor);

            IBitmapData data = Preview(stamp, 0);
            Assert.Equal(120, data.GetWidth());
            Assert.Equal(60, data.GetHeight());
            Assert.Equal((int)PixelFormat.Format32bppArgb, data.GetPixelFormat());
            Assert.Equal(96f, data.GetDPIX());
            Assert.Equal(120 * 60 * 4, data.GetBuffer().Length);
            // The red box (x 10..60, y 10..40 from the bottom) lands at y 20..50 from the top; the page background is
            // left transparent (DrawStampWrapper's last argument false).
            Assert.Equal(Color.Red.ToArgb(), PixelOf(data, 30, 35).ToArgb());
            Assert.Equal(0, PixelOf(data, 90, 35).A);
            Assert.Equal(0, PixelOf(data, 30, 10).A);
            stamp.Close();
        }

        [Fact]
        public void A_rotated_stamp_is_fitted_and_centred_in_its_own_box()
        {
            StampWrapper stamp = Open(WriteStamp());
            // Turned a quarter, the 120 x 60 stamp is a 60 x 120 box: scaled by 0.5 to 30 x 60 and centred, x 45..75.
            IBitmapData data = Preview(stamp, 90);
            bool red = false;
            for (int y = 0; y < 60; y++)
            {
                for (int x = 0; x < 120; x++)
                {
                    Color c = PixelOf(data, x, y);
                    if (x < 44 || x > 76)
                    {
                        Assert.True(c.A == 0, $"({x},{y}) drawn outside the fitted box");
                    }
                    red |= c.ToArgb() == Color.Red.ToArgb();
                }
            }
            Assert.True(red);
            stamp.Close();
        }
    }
}
