extern alias revu100;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Spaces;
using Mirilix.Core.Graphics;
using Mirilix.Framework.View;
using Mirilix.Tests.Framework;
using Xunit;

namespace Mirilix.Tests.Part100
{
    // The stitching tab's regions and matchlines, placed on a sheet as the tab's Add Region and Add
    // Matchline place them (a space with its outline; a line of the engine's Matchline kind, named):
    // the tab's view model itself is WPF (its key filter takes PresentationCore's KeyEventArgs),
    // which Mono does not load.
    [Collection("Redline.Core")]
    public class StitchingTabJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "t100-stitching-" + Guid.NewGuid().ToString("N"));
        private readonly RedlineContainer m_oHost;

        public StitchingTabJobs()
        {
            m_oHost = RedlineContainer.Host;
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            m_oHost.Unload();
            Directory.Delete(m_sDir, true);
        }

        private static void AddRegionWithMatchline(Page pPage, string pRegion, float pLeft, float pRight, float pLineX)
        {
            Space space = pPage.AddSpace();
            space.Title = pRegion;
            space.Path = new[] { new BBPointF(pLeft, 0f), new BBPointF(pRight, 0f), new BBPointF(pRight, 200f), new BBPointF(pLeft, 200f) }
                .Select(p => new PolyPointItem(p)).ToList();
            space.Rebuild();
            var line = (AnnotationMatchline)pPage.Annotations.Add(AnnotationTypeEnu.Matchline);
            line.SetLinePoints(new BBPointF(pLineX, 20f), new BBPointF(pLineX, 180f));
            line.Subject = "A";
            line.Rebuild();
        }

        /// <summary>
        /// Two regions of a sheet, each holding one end of matchline A: each line falls in its own
        /// region (the pair that the stitch run joins), and the saved sheet reads them back as
        /// matchlines in their regions.
        /// </summary>
        [Fact]
        public void MatchlinesFallInTheirRegionsAndAreSavedAsMatchlines()
        {
            DocumentContext ctx = m_oHost.Load(SamplePdf.Write(Path.Combine(m_sDir, "sheet.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 400 200] >>",
            }));
            m_oHost.Activate(ctx);
            Page page = ctx.Document.Pages[0];
            ctx.Document.TransactionStart("regions", DocTransRebuildEnum.AnnotsNew, null);
            AddRegionWithMatchline(page, "West", 0f, 200f, 190f);
            AddRegionWithMatchline(page, "East", 200f, 400f, 210f);
            ctx.Document.TransactionEnd();

            List<AnnotationMatchline> lines = page.Annotations.OfType<AnnotationMatchline>().ToList();
            Assert.Equal(new[] { "West", "East" }, lines.Select(a => a.Space?.Title));

            string saved = Path.Combine(m_sDir, "saved.pdf");
            Assert.True(ctx.Document.SaveAs(saved, Document.SaveTypeEnum.Publish, -1));
            Document reopened = new Documents().Open(saved, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            reopened.Pages[0].Annotations.Load(false, true);
            lines = reopened.Pages[0].Annotations.OfType<AnnotationMatchline>().ToList();
            Assert.Equal(new[] { "A", "A" }, lines.Select(a => a.Subject));
            Assert.Equal(new[] { "West", "East" }, lines.Select(a => a.Space?.Title));
        }
    }
}
