using System;
using System.IO;
using Mirilix.Core.Graphics;
using Mirilix.Framework.View;
using Xunit;

namespace Mirilix.Tests.Framework
{
    // The document context's screen position as the main program's views and units read it:
    // where the active page starts on the canvas and how large it shows, turned with the view.
    [Collection("Redline.Core")]
    public class DocumentContextScreenJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "t136-context-" + Guid.NewGuid().ToString("N"));
        private readonly RedlineContainer m_oHost;

        public DocumentContextScreenJobs()
        {
            m_oHost = RedlineContainer.Host;
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            m_oHost.Unload();
            Directory.Delete(m_sDir, true);
        }

        // Two pages: 200x100 and 300x400.
        private string WriteSample()
        {
            return SamplePdf.Write(Path.Combine(m_sDir, "two.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R 4 0 R] /Count 2 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 300 400] >>",
            });
        }

        [Fact]
        public void The_active_page_is_placed_by_its_pixel_offset_and_shows_turned_with_the_view()
        {
            DocumentContext ctx = m_oHost.Load(WriteSample());

            ctx.SetPixelOffset(new BBPointF(12, 34));
            Assert.Equal(12f, ctx.ScreenOffset.X);
            Assert.Equal(34f, ctx.ScreenOffset.Y);
            Assert.True(ctx.ActivePageTopVisible);

            ctx.SetActivePageIndex(1);
            Assert.Same(ctx.Document.Pages[1], ctx.ActivePage);
            Assert.Equal(300f, ctx.ActivePageWidth);
            Assert.Equal(400f, ctx.ActivePageHeight);

            // A quarter turn shows the page's height across.
            ctx.SetRotation(90, false);
            Assert.Equal(400f, ctx.ActivePageWidth);
            Assert.Equal(300f, ctx.ActivePageHeight);
            Assert.Equal(ctx.ActivePageWidth * ctx.Scale * Mirilix.Framework.Redline.BaseScaleX, ctx.GetScaledWidth());
        }

        [Fact]
        public void A_point_the_view_refuses_to_show_leaves_its_scale_and_offset()
        {
            DocumentContext ctx = m_oHost.Load(WriteSample());
            ctx.SetScale(1f, ZoomFitEnu.Custom, false);
            ctx.SetPixelOffset(new BBPointF(12, 34));

            // Far outside the page: refused at the asked scale of 2, the view stays as it was.
            Assert.False(ctx.PageShowPoint(new BBPointF(100000, 100000), 2f, false));
            Assert.Equal(1f, ctx.Scale);
            Assert.Equal(new BBPointF(12, 34), ctx.Offset);
        }
    }
}
