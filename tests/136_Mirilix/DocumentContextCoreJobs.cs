using System;
using System.IO;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.Framework.View;
using Xunit;

namespace Mirilix.Tests.Framework
{
    // The framework's document context as the core framework's view context (022's
    // IDocumentContextCore): the view position that the newer history and the collaboration
    // sessions save through it, and the context taken back there.
    [Collection("Redline.Core")]
    public class DocumentContextCoreJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "t136-contextcore-" + Guid.NewGuid().ToString("N"));
        private readonly RedlineContainer m_oHost;

        public DocumentContextCoreJobs()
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
        public void A_position_saved_through_the_core_view_context_takes_the_context_back_to_its_page_and_turn()
        {
            DocumentContext ctx = m_oHost.Load(WriteSample());
            ctx.SetActivePageIndex(1);
            ctx.SetRotation(90, false);

            PagePosition saved = ((IDocumentContextCore)ctx).GetPagePosition();
            Assert.Equal(1, saved.PageIndex);
            Assert.Equal(90, saved.PageRotation);
            Assert.Equal(ctx.Scale, saved.Pagescale);

            ctx.SetActivePageIndex(0);
            ctx.SetRotation(0, false);
            ctx.ApplyPagePosition(saved, false);

            Assert.Equal(1, ctx.ActivePageIndex);
            Assert.Equal(90, ctx.Rotation);
            Assert.Equal(400f, ctx.ActivePageWidth);
        }
    }
}
